/*
 * Reads a grammar from the folder named on the command line and sets its active start symbols. It
 * then parses each line from standard input until the input ends. Each line is split into words
 * and parsed by a fresh parser. A report of unknown words, start symbols, annotations, symbols and
 * timing is written to the console.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NaturalGrammar;

namespace NatLan5
{
    /// <summary>
    /// Console program: loads a grammar folder and parses the sentences typed on standard input.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: NatLan5 <grammar folder>");
                return;
            }
            string folder = args[0];
            ILogger logger = new ConsoleLogger();

            Grammar grammar = new Grammar(logger);
            GrammarReader.ReadGrammarFiles(folder, grammar);
            // The active start symbols are set on the grammar before the input loop starts, so
            // every sentence is parsed against the same set.
            StartSymbols startSymbols = new StartSymbols(logger);
            startSymbols.LoadFromFile(folder);
            grammar.SetStartSymbols(startSymbols.Active);

            SentenceTokenizer tokenizer = new SentenceTokenizer();
            string line;
            // Console.ReadLine returns null at the end of input, which ends the loop; an empty
            // line is still tokenized and parsed.
            while ((line = Console.ReadLine()) != null)
            {
                // A new parser is made for every line, so nothing found in one sentence carries
                // over to the next.
                Parser parser = ParseSentence(grammar, logger, tokenizer.Split(line));
                ResultPresenter presenter = new ResultPresenter(parser.Result, parser);
                StringBuilder sb = new StringBuilder();
                presenter.ShowUnknownSymbols(sb);
                presenter.ShowStartSymbols(sb);
                presenter.ShowGeneratingSymbols(sb);
                presenter.ShowAnnotations(sb);
                presenter.ShowAllSymbols_ByInterval(sb);
                presenter.ShowAllSymbols_BySymbolName(sb);
                presenter.ShowConcludedSymbols(sb);
                presenter.ShowTime(sb);
                Console.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Parse the words of one sentence with a new parser; each word becomes a terminal in lower case.
        /// </summary>
        public static Parser ParseSentence(Grammar grammar, ILogger logger, List<string> words)
        {
            Parser parser = new Parser(grammar, logger);
            for (int i = 0; i < words.Count; i++)
            {
                // Each terminal covers exactly one word, so IdxFrom and IdxTo are both the word's
                // position; for "Dog barks" they are dog 0..0 and barks 1..1.
                Terminal terminal = new Terminal(words[i].ToLower());
                terminal.IdxFrom = i;
                terminal.IdxTo = i;
                parser.Sentence.Add(terminal);
            }
            foreach (Terminal terminal in parser.Sentence)
                parser.Insert(terminal);
            parser.Parse();
            return parser;
        }
    }

    /// <summary>
    /// Logger that writes each message to the console.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Write(string s)
        {
            Console.WriteLine(s);
        }
    }
}
