using System;
using System.Collections.Generic;
using System.Linq;

namespace NaturalGrammar
{
    /// <summary>
    /// Bottom-up parser: every symbol instance covers a word interval, and a rule produces its left
    /// side when adjacent instances match its right side, repeated until no new symbol appears.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Each list holds the instances of one name at different intervals.
        /// </summary>
        private Dictionary<string, List<Symbol>> _dictionarySymbols = new Dictionary<string, List<Symbol>>();       // check if symbol already exist, uses lower case
        /// <summary>
        /// Used as a set of rules to try in the next pass; the value is never read.
        /// </summary>
        private Dictionary<Rule, int> _dictionaryRules = new Dictionary<Rule, int>();     // check if rule is already scheduled in queue
        private Dictionary<Symbol, int> _dictStartSymbolCandidates = new Dictionary<Symbol, int>();
        private List<Symbol> _allSymbols = new List<Symbol>();          // all symbols

        private Random _rnd = new Random();

        private Grammar _grammar;
        private ILogger _logger;

        private List<Terminal> _sentence = new List<Terminal>();

        private ResultOfParsing _resultOfParsing = new ResultOfParsing();

        public List<Terminal> Sentence
        {
            get { return _sentence; }
        }

        public List<Symbol> AllSymbols
        {
            get { return _allSymbols; }
        }

        public ResultOfParsing Result
        {
            get
            {
                // Both lists are cleared first, so repeated reads do not collect duplicates.
                _resultOfParsing.SymbolsOnTop.Clear();
                _resultOfParsing.StartSymbolsUsed.Clear();
                _resultOfParsing.SymbolsOnTop.AddRange(_dictStartSymbolCandidates.Keys);
                // Only whole-sentence symbols whose name the grammar lists as a start symbol are
                // counted as used.
                foreach (Symbol symbol in _resultOfParsing.SymbolsOnTop)     // check if needed as start symbol
                    if (_grammar.IsStartSymbol(symbol.Name))
                        _resultOfParsing.StartSymbolsUsed.Add(symbol);
                return _resultOfParsing;
            }
        }

        public Parser(Grammar grammar, ILogger logger)
        {
            _grammar = grammar;
            _logger = logger;
        }

        public Parser()
        {
        }

        public void Parse()
        {
            int tbegin = Environment.TickCount;

            _dictStartSymbolCandidates.Clear();

            bool changed = true;
            // Ends after a pass that inserts nothing; a name and interval is inserted only once,
            // so the number of possible insertions is finite.
            while (changed)
            {
                changed = false;
                // The pending rules are copied and the set emptied before the pass, because Insert
                // schedules rules into the same dictionary while the pass runs; rules scheduled
                // now are tried in the next pass.
                List<Rule> rules = new List<Rule>(_dictionaryRules.Keys);
                _dictionaryRules.Clear();

                foreach (Rule rule in rules)
                    changed |= TryRule(rule);
            }
            _dictionaryRules.Clear();

            // process annotations
            UpdateAnnotations();

            // The measured time also covers the annotation step.
            _resultOfParsing.TimeMs = Environment.TickCount - tbegin;
        }

        /// <summary>
        /// Check if the symbol generates a complete sentence
        /// </summary>
        private bool GeneratesCompleteSentence(Symbol symbol)
        {
            // With 5 words, only a symbol spanning 0..4 covers the whole sentence.
            return (symbol.IdxFrom == 0 && symbol.IdxTo == Sentence.Count-1);
        }

        /// <summary>
        /// Insert a new symbol to the parser
        /// Insert new symbol, so rules, can work with this symbol if its indeces fits.
        /// Returns true if the symbol was not known before and false otherwise.
        /// </summary>
        public bool Insert(Symbol symbol)
        {
            // check if this is the first entry of this symbol -> insert it
            string s = symbol.Name.ToLower();

            // The key is the lower-cased name, but duplicates below are judged by the exact Name,
            // so names that differ only in case share one list as separate entries.
            List<Symbol> list;
            if (!_dictionarySymbols.TryGetValue(s, out list))
            {
                list = new List<Symbol>();              // create a new list for a hash entry
                _dictionarySymbols.Add(s, list);
            }

            // insert symbol if it is not yet in the list
            if (!ListContainsSymbol(list, symbol))
            {
                // A symbol with the same name and interval as a known one is dropped, so the first
                // derivation's reason is the one kept.
                list.Add(symbol);
                _allSymbols.Add(symbol);

                // tell the searcher to look for rules that have this symbol within
                List<Rule> rules = _grammar.GetRulesForSymbol(symbol.Name);
                // Every rule that uses this name is queued; the value 1 is only a marker.
                foreach (Rule rule in rules)
                    _dictionaryRules[rule] = 1;           // check it as soon as possible

                if (GeneratesCompleteSentence(symbol))      // start symbol candidate?
                    _dictStartSymbolCandidates[symbol] = 1;         // insert

                // unknown terminal?
                if (rules.Count == 0 && symbol is Terminal)
                {
                    // A terminal with no rule in the grammar is reported as unknown, once per name
                    // and interval.
                    if (!ListContainsSymbol(_resultOfParsing.UnknownTerminals, symbol))      // already in list?
                        _resultOfParsing.UnknownTerminals.Add(symbol);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Symbols are equal here by name and interval, not by reference.
        /// </summary>
        private bool ListContainsSymbol(List<Symbol> list, Symbol symbol)
        {
            string name = symbol.Name;
            int idxFrom = symbol.IdxFrom;
            int idxTo = symbol.IdxTo;
            foreach (Symbol s in list)
                if (s.Name == name && s.IdxFrom == idxFrom && s.IdxTo == idxTo)
                    return true;
            return false;
        }

        /// <summary>
        /// Update all annotations.
        /// </summary>
        private void UpdateAnnotations()
        {
            // phase 1: Propagate annotations from reason nodes to child nodes
            bool changed = true;
            // Repeated until no symbol gains or changes an annotation, so annotations travel down
            // through several levels of reasons.
            while (changed)
            {
                changed = false;
                foreach (Symbol symbol in _allSymbols)      // over all symbols
                {
                    List<Annotation> annotations = symbol.Annotations;
                    if (annotations.Count == 0)             // no annotations?
                        continue;
                    // Input terminals have no reason list, so propagation stops at them.
                    if (symbol.ReasonRightSideOfRuleInstance == null)         // no reason given
                        continue;
                   
                    // Each annotation of a derived symbol is offered to every symbol that matched
                    // its rule's right side.
                    foreach (Annotation annotation in annotations)      // annotation from symbol
                        foreach (Symbol other in symbol.ReasonRightSideOfRuleInstance) // over reasons
                            changed |= other.AddUpdateAnnotation(annotation);
                }
            }

            // phase 2: Collect the generic annotations as symbols and keep only the outermost ones

            // fill results with all symbols and their annotations and the annotation itself
            foreach (Symbol s in _allSymbols)
            {
                List<Annotation> annotations = s.Annotations;
                foreach (Annotation annotation in annotations)
                {
                    // Only annotations without a condition are reported; conditional ones are
                    // still waiting for their condition.
                    if (!string.IsNullOrEmpty(annotation.Condition))        // concrete/large annotation?
                        continue;

                    // The annotation is reported as a new symbol named after its conclusion,
                    // spanning the same words as the symbol that carries it.
                    Symbol x = new Symbol();
                    x.Name = annotation.Conclusion;
                    x.IdxFrom = s.IdxFrom;
                    x.IdxTo = s.IdxTo;
                    _resultOfParsing.Annotations.Add(x);
                }
            }

            // check all symbols and throw those symbols off that are within other symbols
            changed = true;
            // Repeats until a pass removes nothing, so at least one extra pass runs after any
            // removal.
            while (changed)
            {
                changed = false;
                // Works on a copy in which removed entries become null; among same-named entries,
                // one lying inside another is removed, so "x 0..3" and "x 1..2" keep only 0..3. Of
                // two equal intervals, one survives.
                List<Symbol> all = new List<Symbol>(_resultOfParsing.Annotations);
                for (int i = 0; i < all.Count; i++)
                {
                    Symbol s = all[i];
                    for (int j = 0; j < all.Count; j++)
                    {
                        Symbol other = all[j];
                        if (s != other && s != null && other != null && s.Name == other.Name && s.Contains(other))
                        {
                            all[j] = null;
                            changed = true;
                        }
                        else if (s != other && s != null && other != null && s.Name == other.Name && other.Contains(s))
                        {
                            all[i] = null;
                            changed = true;
                        }
                    }
                }
                _resultOfParsing.Annotations.Clear();
                for (int i = 0; i < all.Count; i++)
                    if (all[i] != null)
                    {
                        Symbol s = all[i];
                        _resultOfParsing.Annotations.Add(s);
                        // An annotation spanning the whole sentence also becomes a start symbol
                        // candidate.
                        if (GeneratesCompleteSentence(s))      // start symbol candidate?
                            _dictStartSymbolCandidates[s] = 1;         // insert
                    }
            }
        }

        /// <summary>
        /// check if a rule was successfull
        /// </summary>
        public bool TryRule(Rule rule)
        {
            // Collects every instance of the left side this rule can produce now, then inserts
            // them; returns true if any of them was new.
            List<Symbol> result = new List<Symbol>();

            // based on pattern matching with goal symbols - match all patterns
            Symbol[] concreteInstancesForRightSide = new Symbol[rule.RightSide.Count];
            // -1 means that no symbol has been matched yet, so the first right side element may
            // start anywhere. The array is reused by the whole recursion and holds the current
            // match.
            DoForAll(rule, 0, -1, -1, result, concreteInstancesForRightSide);

            bool changed = false;
            foreach (Symbol symbol in result)
                changed |= Insert(symbol);          // insert -> rule was successfull
            return changed;
        }

        /// <summary>
        /// Do for all combinations within the right side of the rule.
        /// </summary>
        private void DoForAll(Rule rule, int idxInRightSide, int idxFrom, int idxTo, List<Symbol> result, Symbol[] concreteInstancesForRightSide)
        {
            List<Symbol> right_side = rule.RightSide;

            if (idxInRightSide < right_side.Count)      // try to find a match of the symbol within the right side
            {
                // Terminals and nonterminals on the right side are both matched by name only.
                string nonterminalName = right_side[idxInRightSide].Name;

                // After the first element, only instances that start right after idxTo are taken.
                IEnumerable<Symbol> symbols = FindAllAdjacentSymbols(nonterminalName, idxTo);
                foreach (Symbol symbol in symbols)      // over all found symbols with the same name (more than one place/rule is possible)
                {
                    concreteInstancesForRightSide[idxInRightSide] = symbol;

                    // Reassigning idxTo does not change the running enumeration; the iterator kept
                    // its own copy of the argument when it was called.
                    idxTo = symbol.IdxTo;

                    // continue search for more symbols in left->right direction starting from idxTo+1
                    DoForAll(rule, idxInRightSide + 1, idxFrom < 0 ? symbol.IdxFrom : idxFrom, idxTo, result, concreteInstancesForRightSide);
                }
                return;
            }

            // all symbols in right size have a concrete instance and can proceed
            Nonterminal newNonterminal = new Nonterminal(rule.LeftSide.Name);
            // The start comes from the first matched element and the end from the last; A at 2..2
            // and B at 3..4 give a left side 2..4.
            newNonterminal.IdxFrom = idxFrom;
            newNonterminal.IdxTo = idxTo;
            newNonterminal.AddAnnotations(rule.LeftSide.Annotations);
            newNonterminal.ReasonRule = rule;
            // Copied because the shared array is overwritten by the next combination.
            newNonterminal.ReasonRightSideOfRuleInstance = new List<Symbol>(concreteInstancesForRightSide);
            result.Add(newNonterminal);
        }

        /// <summary>
        /// Yields the instances of a name that start at oldIdxTo + 1, or all of them when oldIdxTo
        /// is negative.
        /// </summary>
        private IEnumerable<Symbol> FindAllAdjacentSymbols(string symbolName, int oldIdxTo)
        {
            List<Symbol> all;
            if (!_dictionarySymbols.TryGetValue(symbolName.ToLower(), out all))
                yield break;

            // The count is read once; instances added to the list after the enumeration starts are
            // not visited.
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                Symbol symbol = all[i];

                if (oldIdxTo >= 0 && symbol.IdxFrom != oldIdxTo + 1)      // are symbols adjacent?
                    continue;
                
                yield return symbol;                // is adjacent
            }
        }
    }
}
