/*
 * Holds grammar rules and indexes each one under the names of its right-side symbols, so
 * Parser.Insert can fetch the rules a newly found symbol may complete. Duplicate rules are
 * rejected by their text form and reported through the logger, and start symbols are compared
 * case-insensitively.
 */
using System;
using System.Collections.Generic;

namespace NaturalGrammar
{
    public class Grammar : ILogger
    {
        private ILogger _logger;

        public List<Rule> Rules { get { return _rules; }}
        
        private List<Rule> _rules = new List<Rule>();
        private Dictionary<string, List<Rule>> _dictSymbolToRules = new Dictionary<string, List<Rule>>();
        private Dictionary<string, int> _dictStartSymbols = new Dictionary<string, int>();      // start nonterminals
        private Dictionary<string, int> _dictDoublettes = new Dictionary<string, int>();        // check doublettes
        
        public Grammar(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Without a logger the grammar logs to itself, and its Write discards the text, so
        /// duplicate-rule messages are lost.
        /// </summary>
        public Grammar()
        {
            _logger = this;
        }

        /// <summary>
        /// Add a rule to the grammar
        /// </summary>
        public void Add(Rule rule)
        {
            // The text form, e.g. "S : NP VP", is the duplicate key, so two rules with equal
            // symbol names count as one even if their annotations differ.
            string rule_as_string = rule.ToString();
            if (_dictDoublettes.ContainsKey(rule_as_string))
            {
                _logger.Write("Error: duplicate rule " + rule_as_string + Environment.NewLine);
                return;
            }
            _dictDoublettes.Add(rule_as_string, 1);

            _rules.Add(rule);

            // Only right-side symbols are indexed; the left side is reached when the parser builds
            // it from a matched right side.
            List<Symbol> list = rule.RightSide;
            foreach (Symbol symbol in list)
            {
                string s = symbol.Name;

                List<Rule> v;
                if (!_dictSymbolToRules.TryGetValue(s, out v))
                {   
                    v = new List<Rule>();
                    _dictSymbolToRules.Add(s, v);
                }
                v.Add(rule);
            }
        }

        /// <summary>
        /// Get all rules that have a given symbol within
        /// </summary>
        public List<Rule> GetRulesForSymbol(string symbolName)
        {
            // An unknown name gets an empty list stored under it, so the caller always receives a
            // live list that later Add calls append to.
            List<Rule> list;
            if (!_dictSymbolToRules.TryGetValue(symbolName, out list))
            {
                list = new List<Rule>();
                _dictSymbolToRules.Add(symbolName, list);
            }
            return list;
        }

        /// <summary>
        /// Set the start symbols of the grammar
        /// </summary>
        public void SetStartSymbols(List<string> startSymbols)
        {
            _dictStartSymbols.Clear();
            foreach (string symbol in startSymbols)
                _dictStartSymbols[symbol.ToUpper()] = 1;
        }

        /// <summary>
        /// Check if the symbol is a start symbol.
        /// </summary>
        public bool IsStartSymbol(string symbolName)
        {
            return _dictStartSymbols.ContainsKey(symbolName.ToUpper());
        }        

        #region ILogger support
        void ILogger.Write(string s)
        {
            // pass through
        }
        #endregion
    }
}
