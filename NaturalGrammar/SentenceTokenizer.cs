/*
 * Splits text into word and punctuation tokens: runs of ASCII letters, digits, umlauts, ß and
 * underscores form words, every other non-space character becomes its own token, and spaces only
 * separate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NaturalGrammar
{
    public class SentenceTokenizer
    {
        /// <summary>
        /// Split a sentence into words
        /// </summary>
        public List<string> Split(string sentence)
        {
            sentence = sentence.Replace('\r', ' ');
            sentence = sentence.Replace('\n', ' ');
            sentence = sentence.Replace('\t', ' ');
            // The padding space at index 0 is skipped because the loop starts at 1, and the
            // trailing space ensures sentence[i+1] exists whenever a special character is checked.
            sentence = " " + sentence + " ";    // safety spaces

            return SplitIntoWords(sentence);
        }

        private List<string> SplitIntoWords(string sentence)
        {
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < sentence.Length; i++)
            {
                char c = sentence[i];
                // '-', '.', ':' or '$' stays inside a word only with a letter or digit on both
                // sides, e.g. " a-b c. " yields "a-b", "c" and ".".
                if ((c >= '0' && c <= '9') ||
                    (c >= 'a' && c <= 'z') ||
                    (c >= 'A' && c <= 'Z') ||
                    "ßäöüÄÖÜ".Contains(c) || c == '_' ||
                    NormalCharBeforeSpecialChar(sentence[i-1]) && SpecialCharThatCanBeWithinWord(sentence[i]) && NormalCharAfterSpecialChar(sentence[i+1]))
                    sb.Append(c);
                else
                {
                    if (sb.Length > 0)
                    {
                        list.Add(sb.ToString());
                        sb = new StringBuilder();
                    }
                    // A non-space delimiter is emitted as a one-character token right after the
                    // word it ended.
                    if (!IsSpace(c))
                    {
                        sb.Append(c);
                        list.Add(sb.ToString());
                        sb = new StringBuilder();
                    }
                }
            }
            // Flushes a pending word; the trailing padding space normally does this already.
            if (sb.Length > 0)
                list.Add(sb.ToString());
            return list;
        }

        private static bool IsSpace(char c)
        {
            if (c == ' ')
                return true;
            return false;
        }

        private bool NormalCharBeforeSpecialChar(char c)
        {
            if ((c >= '0' && c <= '9') ||
                (c >= 'a' && c <= 'z') ||
                (c >= 'A' && c <= 'Z') ||
                "ßäöüÄÖÜ".Contains(c))
                return true;
            return false;
        }

        private bool NormalCharAfterSpecialChar(char c)
        {
            return NormalCharBeforeSpecialChar(c);
        }

        private bool SpecialCharThatCanBeWithinWord(char c)
        {
            return c == '-' || c == '.' || c == ':' || c == '$';
        }
    }
}
