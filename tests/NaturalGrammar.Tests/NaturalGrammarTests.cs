/*
 * Tests the grammar reader, the start-symbol files, the tokenizer, the parser and the result
 * presenter, each against small grammars written to fresh temporary folders. Load and Parse chain
 * the reader and Program.ParseSentence, so a test can start from grammar text and a sentence.
 * Names turns symbols into sorted "name from to" strings, so asserts don't depend on order. The
 * end-to-end test swaps standard input and output around Program.Main and restores them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NatLan5;
using Xunit;

namespace NaturalGrammar.Tests
{
    public class NaturalGrammarTests
    {
        /// <summary>
        /// Groups are separated by blank lines, each being a head line followed by one alternative
        /// per line: here $s : $n $v, $n : dog | $n dog, $v : barks and $t : $s.
        /// </summary>
        private const string DogGrammar = "$s\n$n $v\n\n$n\ndog\n$n dog\n\n$v\nbarks\n\n$t\n$s\n";

        private class ListLogger : ILogger
        {
            private List<string> _messages = new List<string>();

            public List<string> Messages { get { return _messages; } }

            public void Write(string s)
            {
                _messages.Add(s);
            }
        }

        private static string NewFolder()
        {
            // A GUID in the name gives each test its own folder, so grammar and start-symbol files
            // from one test never reach another.
            string folder = Path.Combine(Path.GetTempPath(), "natlan5-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static Grammar Load(string grm)
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "g.grm"), grm);
            Grammar grammar = new Grammar(new ListLogger());
            GrammarReader.ReadGrammarFiles(folder, grammar);
            // The start symbol is given in upper case while the grammar writes $s; the
            // start-symbol test shows that the lookup ignores case.
            grammar.SetStartSymbols(new List<string> { "$S" });
            return grammar;
        }

        private static Parser Parse(Grammar grammar, string sentence)
        {
            return Program.ParseSentence(grammar, new ListLogger(), new SentenceTokenizer().Split(sentence));
        }

        private static List<string> Names(IEnumerable<Symbol> symbols)
        {
            List<string> names = new List<string>();
            foreach (Symbol symbol in symbols)
                names.Add(symbol.NameWithPlace);
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        [Fact]
        public void NatLan5_ParsesTypedSentences()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "g.grm"), DogGrammar);
            File.WriteAllText(Path.Combine(folder, "StartSymbolsAll.txt"), "$s\n");
            File.WriteAllText(Path.Combine(folder, "StartSymbolsActive.txt"), "$s\n");
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                // The first sentence parses as $s over words 0..1 after Dog is lower-cased; the
                // second leaves meows unknown at 1..1.
                Console.SetIn(new StringReader("Dog barks\ndog meows\n"));
                Console.SetOut(output);
                Program.Main(new string[] { folder });
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            string text = output.ToString();
            Assert.Contains("Start Symbols" + Environment.NewLine + "=============" + Environment.NewLine + "$s 0 1  dog barks", text);
            Assert.Contains("Unknown Symbols" + Environment.NewLine + "===============" + Environment.NewLine + "meows 1 1  meows", text);
        }

        [Fact]
        public void GrammarReader_ReadsGroupsBracketHeadsAnnotationsAndSubfolders()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "a.GRM"),
                "$S\n$n $v\n$n $v\n thing\n thing -> object\n\nBig Dog\nlarge dog\n");
            // This file has no .grm extension, so its rule for y is never read.
            File.WriteAllText(Path.Combine(folder, "b.txt"), "$x\ny\n");
            ListLogger logger = new ListLogger();
            Grammar grammar = new Grammar(logger);

            GrammarReader.ReadGrammarFiles(folder, grammar);

            List<string> rules = new List<string>();
            foreach (Rule rule in grammar.Rules)
                rules.Add(rule.ToString());
            // The .GRM file in the subfolder is read despite its case, names are lower-cased, and
            // the repeated $n $v line yields one rule plus a logged error.
            Assert.Equal(new List<string> { "$s : $n $v", "[big dog] : big dog", "[big dog] : large dog" }, rules);
            Assert.Equal(new List<string> { "Error: duplicate rule $s : $n $v" + Environment.NewLine }, logger.Messages);
            Assert.IsType<Nonterminal>(grammar.Rules[0].RightSide[0]);
            Assert.IsType<Terminal>(grammar.Rules[1].RightSide[0]);
            List<Annotation> annotations = grammar.Rules[0].LeftSide.Annotations;
            Assert.Equal(2, annotations.Count);
            // An annotation without an arrow has a null condition; "thing -> object" has the
            // condition thing and the conclusion object.
            Assert.Null(annotations[0].Condition);
            Assert.Equal("thing", annotations[0].Conclusion);
            Assert.Equal("thing", annotations[1].Condition);
            Assert.Equal("object", annotations[1].Conclusion);
            Assert.Empty(grammar.GetRulesForSymbol("y"));
        }

        [Fact]
        public void StartSymbols_SaveLoadNormalizeAndReportMissingFile()
        {
            string folder = NewFolder();
            StartSymbols saved = new StartSymbols(new ListLogger());
            // On reload, names are to come back trimmed and upper-cased, and the All list sorted.
            saved.All.AddRange(new string[] { " $b ", "$a" });
            saved.Active.Add("$s\t");
            saved.SaveToFile(folder);

            StartSymbols loaded = new StartSymbols(new ListLogger());
            loaded.LoadFromFile(folder);
            Assert.Equal(new List<string> { "$A", "$B" }, loaded.All);
            Assert.Equal(new List<string> { "$S" }, loaded.Active);
            Grammar grammar = new Grammar();
            grammar.SetStartSymbols(loaded.Active);
            Assert.True(grammar.IsStartSymbol("$s"));
            Assert.False(grammar.IsStartSymbol("$a"));

            ListLogger logger = new ListLogger();
            // A folder with no start-symbol files logs a not-found message and the load returns
            // without throwing.
            string empty = NewFolder();
            new StartSymbols(logger).LoadFromFile(empty);
            Assert.Contains("File <" + Path.Combine(empty, "StartSymbolsAll.txt") + "> not found.", logger.Messages);
        }

        [Fact]
        public void SentenceTokenizer_SplitsPunctuationAndKeepsWordInnerSpecialChars()
        {
            // Punctuation is split off at the end of a word while inner characters stay. z.B.
            // gives z.B plus a final dot, US$5 and kostet-nichts stay whole, and the tab separates
            // words like a space.
            List<string> words = new SentenceTokenizer().Split("Der Hund, z.B. US$5 kostet-nichts:\tGröße!");
            Assert.Equal(new List<string> { "Der", "Hund", ",", "z.B", ".", "US$5", "kostet-nichts", ":", "Größe", "!" }, words);
        }

        [Fact]
        public void Parser_FindsStartSymbolsSymbolsOnTopAndUnknownWords()
        {
            Grammar grammar = Load(DogGrammar);

            Parser parser = Parse(grammar, "dog dog barks");
            ResultOfParsing result = parser.Result;
            Assert.Equal(new List<string> { "$s 0 2" }, Names(result.StartSymbolsUsed));
            // $t is on top because its only alternative is $s, so it spans the same 0..2; $n 0 1
            // comes from $n : $n dog.
            Assert.Equal(new List<string> { "$s 0 2", "$t 0 2" }, Names(result.SymbolsOnTop));
            Assert.Contains("$n 0 1", Names(parser.AllSymbols));
            Assert.Empty(result.UnknownTerminals);

            result = Parse(grammar, "dog meows").Result;
            Assert.Equal(new List<string> { "meows 1 1" }, Names(result.UnknownTerminals));
            Assert.Empty(result.StartSymbolsUsed);

            // This grammar is built in code. $Noun is written in mixed case, yet the $s rule that
            // refers to it still matches the single word, giving $s 0 0.
            grammar = new Grammar(new ListLogger());
            Rule noun = new Rule();
            noun.LeftSide = new Nonterminal("$Noun");
            noun.RightSide.Add(new Terminal("dog"));
            grammar.Add(noun);
            Rule sentence = new Rule();
            sentence.LeftSide = new Nonterminal("$s");
            sentence.RightSide.Add(new Nonterminal("$Noun"));
            grammar.Add(sentence);
            Assert.Contains("$s 0 0", Names(Parse(grammar, "dog").AllSymbols));
        }

        [Fact]
        public void Parser_PropagatesAnnotationsAndKeepsTheOutermost()
        {
            // The unconditional annotation animal on $s lets $n's rule animal -> alive apply,
            // giving alive over $n's span 0..1. Nothing concludes sound, so loud never appears,
            // and animal is listed only at the outer span 0..2.
            Grammar grammar = Load("$s\n$n $v\n animal\n\n$n\nthe dog\n animal -> alive\n\n$v\nbarks\n sound -> loud\n");

            ResultOfParsing result = Parse(grammar, "the dog barks").Result;

            Assert.Equal(new List<string> { "alive 0 1", "animal 0 2" }, Names(result.Annotations));
        }

        [Fact]
        public void ResultPresenter_ShowsReasonsAndListsSymbolsByInterval()
        {
            Parser parser = Parse(Load(DogGrammar), "dog dog barks");
            ResultPresenter presenter = new ResultPresenter(parser.Result, parser);

            StringBuilder sb = new StringBuilder();
            presenter.ShowConcludedSymbols(sb);
            // A concluded symbol is followed by the rule used and its children with their spans:
            // $n 0 1 comes from $n : $n dog over $n 0 0 and dog 1 1.
            Assert.Contains("$n 0 1" + Environment.NewLine + "    $n : $n dog" + Environment.NewLine + "    $n 0 0 dog 1 1 ", sb.ToString());

            sb = new StringBuilder();
            presenter.ShowAllSymbols_ByInterval(sb);
            string[] lines = sb.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // Entries 0 and 1 are the title and its underline, so the first symbol entry is the
            // widest span, 0 2.
            Assert.EndsWith("0 2", lines[2]);
            int lastFrom = 0;
            int lastTo = int.MaxValue;
            // Spans must come by ascending start and, for equal starts, by descending end; lastTo
            // starts at int.MaxValue so the first entry always passes.
            for (int i = 2; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split(' ');
                int from = int.Parse(parts[parts.Length - 2]);
                int to = int.Parse(parts[parts.Length - 1]);
                Assert.True(from > lastFrom || (from == lastFrom && to <= lastTo), lines[i]);
                lastFrom = from;
                lastTo = to;
            }
        }
    }
}
