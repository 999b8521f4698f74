/*
 * Builds a grammar from ".grm" files found under a directory. Each file is read as UTF-8 and split
 * into groups of non-blank lines separated by blank lines. Within a group, lines that start with
 * whitespace become annotations and the rest become rule lines. The first rule line names the left
 * side for every other line in the group. ResultOfParsing is a holder whose lists are created up
 * front and filled by callers through the read-only properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NaturalGrammar
{
    public class ResultOfParsing
    {
        public List<Symbol> StartSymbolsUsed
        {
            get { return _startSymbolsUsed; }
        }

        public List<Symbol> SymbolsOnTop
        {
            get { return _symbolsOnTop; }
        }

        private List<Symbol> _startSymbolsUsed = new List<Symbol>();
        private List<Symbol> _symbolsOnTop = new List<Symbol>();

        /// <summary>
        /// Holds whatever value callers assign, since nothing in this class measures time.
        /// </summary>
        private int _timeMs;

        public int TimeMs
        {
            get { return _timeMs; }
            set { _timeMs = value; }
        }

        public List<Symbol> UnknownTerminals
        {
            get { return _unknownTerminals; }
        }

        private List<Symbol> _unknownTerminals = new List<Symbol>();

        public List<Symbol> Annotations
        {
            get { return _annotations; }
        }

        private List<Symbol> _annotations = new List<Symbol>();
    }

    public class GrammarReader
    {
        public const string EXTENSION_FOR_GRAMMAR_FILE = ".grm";

        /// <summary>
        /// Tokens are split on spaces and tabs only, and empty entries are dropped, so runs of
        /// mixed whitespace count as one separator.
        /// </summary>
        private static char[] delimiters = { ' ', '\t' };
        
        #region ReadGrammarFiles

        public static void ReadGrammarFiles(string directory, Grammar grammar)
        {
            List<string> fileNames = DirectoryReader.ReadDirectoryRecursive(directory);
            foreach (string s in fileNames)
            {
                // Lowercasing makes the extension match case-insensitive, and the File.Exists
                // check skips entries that are not existing files.
                if (!s.ToLower().EndsWith(EXTENSION_FOR_GRAMMAR_FILE) || !File.Exists(s)) continue;
                AddFileToGrammar(s, grammar);
            }
        }

        private static void AddFileToGrammar(string fileName, Grammar grammar)
        {
            string[] allLines = File.ReadAllLines(fileName, Encoding.UTF8);
            List<string> buffer = new List<string>();
            // Starts true so that the first non-blank line opens a group; flushing the still-empty
            // buffer at that point does nothing.
            bool bufferIsEmpty = true;
            int lineOfGroupHeader = 0;
            for (int i = 0; i < allLines.Length; i++)
            {
                string line = allLines[i];
                if (string.IsNullOrWhiteSpace(line))
                {
                    bufferIsEmpty = true;
                }
                else
                {
                    if (bufferIsEmpty)
                    {
                        bufferIsEmpty = false;
                        // Each blank-to-text transition flushes the previous group before its
                        // first line is buffered, so groups never merge across blank lines.
                        StoreGroup(grammar, buffer, lineOfGroupHeader);
                        lineOfGroupHeader = i;
                    }
                    buffer.Add(line);
                }
            }
            // Flushes the last group, which has no blank line after it to trigger a store.
            StoreGroup(grammar, buffer, lineOfGroupHeader);
        }

        private static void StoreGroup(Grammar grammar, List<string> buffer, int lineOfGroupHeader)
        {
            if (buffer.Count == 0) return;
            Group group = new Group();
            for (int i = 0; i < buffer.Count; i++)
            {
                string line = buffer[i].ToLower();
                // Lines in the buffer always contain a non-whitespace character, so line[0]
                // exists; indentation alone marks an annotation.
                if (char.IsWhiteSpace(line[0]))
                {
                    group.AddAnnotation(line);
                }
                else
                {
                    group.Lines.Add(line);
                }
            }
            AddGroupToGrammar(grammar, group);
            // Clearing here lets the caller reuse the same buffer for the next group.
            buffer.Clear();
        }

        private static void AddGroupToGrammar(Grammar grammar, Group group)
        {
            if (group.Lines.Count == 0) return;
            string groupHeadLine = group.Lines[0].Trim();
            string[] rightSide = groupHeadLine.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            // A multi-token header such as "big dog" becomes the left side "[big dog]" with its
            // own rule to the terminals "big" and "dog". A single-token header such as "$animal"
            // gets no rule of its own and only names the left side for the following lines.
            if (rightSide.Length > 1)
            {
                // bracket expression by default
                groupHeadLine = '[' + groupHeadLine + ']';
                Rule r1 = CreateRule(groupHeadLine, rightSide, group.Annotations);
                grammar.Add(r1);
            }
            for (int i = 1; i < group.Lines.Count; i++)
            {
                rightSide = group.Lines[i].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                Rule r = CreateRule(groupHeadLine, rightSide, group.Annotations);
                grammar.Add(r);
            }
        }

        private static Rule CreateRule(string groupHeadLine, string[] rightSide, List<Annotation> annotations)
        {
            Rule r = new Rule();
            r.LeftSide = new Nonterminal(groupHeadLine);
            r.LeftSide.AddAnnotations(annotations);
            foreach (string s in rightSide)
            {
                // Tokens prefixed with "$" are nonterminals, and every other token is a terminal.
                // Tokens were already lowercased in StoreGroup.
                if (s.StartsWith("$"))
                {
                    Nonterminal nonterminal = new Nonterminal(s);
                    r.RightSide.Add(nonterminal);
                }
                else
                {
                    Terminal terminal = new Terminal(s);
                    r.RightSide.Add(terminal);
                }
            }
            return r;
        }

        #endregion
    }

    /// <summary>
    /// Accepts a string for output.
    /// </summary>
    public interface ILogger
    {
        void Write(string s);
    }
}
