/*
 * Loads and saves two lists of start symbol names, all and active, as UTF-8 text files in a given
 * directory, one name per line. Loading trims, upper-cases and sorts each list and records its
 * names in lookup dictionaries; saving writes the lists back under the same file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NaturalGrammar
{
    public class StartSymbols
    {
        private Grammar _grammar;
        private Grammar _grammarCNF;
        private ILogger _logger;
        private List<string> _all = new List<string>();     // all start symbols (excluding active symbols)
        private List<string> _active = new List<string>();  // all active start symbols
        private Dictionary<string, int> _allDict = new Dictionary<string, int>();  // all start symbols (excluding active symbols)
        private Dictionary<string, int> _activeDict = new Dictionary<string, int>();  // all active start symbols

        public StartSymbols(ILogger logger)
        {
            _logger = logger;
        }

        public List<string> All { get { return _all; } }

        public List<string> Active { get { return _active; } }

        public void LoadFromFile(string databasePath)
        {
            string[] allLines;
            try
            {
                // Only a missing file is caught; other I/O errors propagate to the caller.
                allLines = File.ReadAllLines(Path.Combine(databasePath, "StartSymbolsAll.txt"), Encoding.UTF8);
            }
            catch (FileNotFoundException e)
            {
                // File not found
                string s = "File <" + e.FileName + "> not found.";
                _logger.Write(s);
                // The error message itself becomes the single line of the list, so after
                // normalizing it appears as an upper-case entry.
                allLines = new string[] { s };
            }
            string[] activeLines;
            try
            {
                activeLines = File.ReadAllLines(Path.Combine(databasePath, "StartSymbolsActive.txt"), Encoding.UTF8);
            }
            catch (FileNotFoundException e)
            {
                // File not found
                string s = "File <" + e.FileName + "> not found.";
                _logger.Write(s);
                activeLines = new string[] { s };
            }

            // The lists are replaced, but the dictionaries below are only added to, so names from
            // an earlier load stay in them.
            _all = new List<string>(allLines);
            _active = new List<string>(activeLines);
            Normalize(_all);
            Normalize(_active);

            // update dictionaries
            foreach (string s in _all)          // init dictionary
                _allDict[s] = 1;

            foreach (string s in _active)       // init dictionary
                _activeDict[s] = 1;
        }

        /// <summary>
        /// Upper-casing matches the form Grammar.SetStartSymbols stores, e.g. " np " becomes "NP";
        /// sorting keeps the saved files ordered.
        /// </summary>
        private void Normalize(List<string> list)
        {
            for (int i = 0; i < list.Count; i++)
                list[i] = list[i].Trim().ToUpper();
            list.Sort();
        }

        public void SaveToFile(string databasePath)
        {
            File.WriteAllLines(Path.Combine(databasePath, "StartSymbolsAll.txt"), _all, Encoding.UTF8);
            File.WriteAllLines(Path.Combine(databasePath, "StartSymbolsActive.txt"), _active, Encoding.UTF8);
        }
    }
}
