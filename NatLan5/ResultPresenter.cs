/*
 * Turns a finished parse into readable text sections appended to a caller-supplied StringBuilder.
 * Each Show method reads one symbol list, taken either from the ResultOfParsing or from the
 * Parser. For each symbol it rebuilds the covered words by indexing the parser's Sentence over the
 * symbol's inclusive IdxFrom..IdxTo range. Both sources must belong to the same parse, or those
 * indexes point at the wrong words or out of range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NaturalGrammar;

namespace NatLan5
{
    public class ResultPresenter
    {
        /// <summary>
        /// Both fields start as fresh objects, so a presenter made with the parameterless
        /// constructor reports whatever those new instances hold.
        /// </summary>
        ResultOfParsing _resultOfParsing = new ResultOfParsing();
        Parser _parser = new Parser();

        /// <summary>
        /// Stores both references as given; the result and parser should come from the same run so
        /// symbol indexes match the sentence.
        /// </summary>
        public ResultPresenter(ResultOfParsing resultOfParsing, Parser parser)
        {
            _resultOfParsing = resultOfParsing;
            _parser = parser;
        }
        public ResultPresenter()
        {
        }
        /// <summary>
        /// Prints the unrecognised terminals, each with its place-tagged name followed by the words
        /// it spans.
        /// </summary>
        public void ShowUnknownSymbols(StringBuilder sb)
        {
            sb.AppendLine("Unknown Symbols");
            sb.AppendLine("===============");

            List<Symbol> unknownSymbols = _resultOfParsing.UnknownTerminals;

            string sentence;
            foreach (Symbol symbol in unknownSymbols)
            {
                sentence = "";
                // The range is inclusive: a symbol with IdxFrom 2 and IdxTo 4 yields words 2, 3
                // and 4, each followed by a space, so the text ends in a trailing space.
                for (int idx = symbol.IdxFrom; idx <= symbol.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(symbol.NameWithPlace + "  " + sentence);
            }
        }
        /// <summary>
        /// Same layout as the unknown-symbol list, applied to the start symbols the parse used.
        /// </summary>
        public void ShowStartSymbols(StringBuilder sb)
        {
            sb.AppendLine("Start Symbols");
            sb.AppendLine("=============");

            List<Symbol> topSymbols = _resultOfParsing.StartSymbolsUsed;

            string sentence;
            foreach (Symbol symbol in topSymbols)
            {
                sentence = "";
                for (int idx = symbol.IdxFrom; idx <= symbol.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(symbol.NameWithPlace + "  " + sentence);
            }
        }
        /// <summary>
        /// Lists the symbols in SymbolsOnTop, in the order that list holds them.
        /// </summary>
        public void ShowGeneratingSymbols(StringBuilder sb)
        {
            sb.AppendLine("Generating Symbols");
            sb.AppendLine("==================");

            List<Symbol> topSymbols = _resultOfParsing.SymbolsOnTop;

            string sentence;
            foreach (Symbol symbol in topSymbols)
            {
                sentence = "";
                for (int idx = symbol.IdxFrom; idx <= symbol.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(symbol.NameWithPlace + "  " + sentence);
            }
        }
        public void ShowTime(StringBuilder sb)
        {
            // Converts milliseconds to seconds with four decimals, so 1234 ms prints as 1.2340 s;
            // N4 also inserts the current culture's group and decimal separators.
            sb.AppendLine("Time: " + (_resultOfParsing.TimeMs / 1000.0).ToString("N4") + " s ");
            sb.AppendLine();
        }
        /// <summary>
        /// Puts the spanned words first and the symbol name after, so equal spans line up at the
        /// start of each line.
        /// </summary>
        public void ShowAllSymbols_ByInterval(StringBuilder sb)
        {
            sb.AppendLine("All Symbols");
            sb.AppendLine("===========");

            List<Symbol> allSymbols = _parser.AllSymbols;
            // Sorts the list returned by AllSymbols in place before printing, ordered by start
            // index and then longer span first.
            allSymbols.Sort(CmpSymbolsByInterval);

            string sentence;
            foreach (Symbol symbol in allSymbols)
            {
                sentence = "";
                for (int idx = symbol.IdxFrom; idx <= symbol.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(sentence + "   " + symbol.NameWithPlace);
            }
        }
        /// <summary>
        /// Uses the same interval ordering as the previous method and differs only in printing the
        /// name before the words.
        /// </summary>
        public void ShowAllSymbols_BySymbolName(StringBuilder sb)
        {
            sb.AppendLine("All Symbols");
            sb.AppendLine("===========");

            List<Symbol> allSymbols = _parser.AllSymbols;
            allSymbols.Sort(CmpSymbolsByInterval);

            string sentence;
            foreach (Symbol symbol in allSymbols)
            {
                sentence = "";
                for (int idx = symbol.IdxFrom; idx <= symbol.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(symbol.NameWithPlace + "   " + sentence);
            }
        }
        /// <summary>
        /// For each symbol, prints the rule that produced it and the right-side symbols it was
        /// built from, skipping either when null, with a blank line between entries.
        /// </summary>
        public void ShowConcludedSymbols(StringBuilder sb)
        {
            sb.AppendLine("Concluded Symbols");
            sb.AppendLine("=================");

            List<Symbol> allSymbols = _parser.AllSymbols;

            foreach (Symbol symbol in allSymbols)
            {
                sb.AppendLine(symbol.NameWithPlace);
                if (symbol.ReasonRule != null)
                {
                    sb.AppendLine("    " + symbol.ReasonRule.ToString());
                }
                if (symbol.ReasonRightSideOfRuleInstance != null)
                {
                    sb.Append("    ");
                    foreach (Symbol s in symbol.ReasonRightSideOfRuleInstance)
                    {
                        sb.Append(s.NameWithPlace + " ");
                    }
                    sb.AppendLine();
                }
                sb.AppendLine();
            }
        }
        public void ShowAnnotations(StringBuilder sb)
        {
            sb.AppendLine("Annotations");
            sb.AppendLine("===========");

            List<Symbol> annotations = _resultOfParsing.Annotations;

            string sentence;
            foreach (Symbol annotation in annotations)
            {
                sentence = "";
                for (int idx = annotation.IdxFrom; idx <= annotation.IdxTo; idx++)
                {
                    sentence += _parser.Sentence[idx].Name + " ";
                }

                sb.AppendLine(annotation.NameWithPlace + "  " + sentence);
            }
        }
        /// <summary>
        /// Orders by IdxFrom ascending; on equal starts the larger IdxTo comes first, so a 2..5
        /// symbol precedes a 2..3 one, and identical spans compare as 0 with no further order kept
        /// by the sort.
        /// </summary>
        int CmpSymbolsByInterval(Symbol a, Symbol b)
        {
            if (a.IdxFrom < b.IdxFrom)
            {
                return -1;
            }
            else if (a.IdxFrom > b.IdxFrom)
            {
                return +1;
            }
            else
            {
                if (a.IdxTo > b.IdxTo)
                {
                    return -1;
                }
                else if (a.IdxTo < b.IdxTo)
                {
                    return +1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
