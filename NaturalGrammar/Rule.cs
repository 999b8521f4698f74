/*
 * A production with one nonterminal left side and an ordered list of right-side symbols.
 */
using System.Collections.Generic;

namespace NaturalGrammar
{
    public class Rule
    {
        private List<Symbol> _rightSide = new List<Symbol>();     // right side of the rule

        private Nonterminal _leftSide;

        public Nonterminal LeftSide
        {
            get { return _leftSide; }
            set { _leftSide = value; }
        }

        public List<Symbol> RightSide
        {
            get { return _rightSide; }
        }

        /// <summary>
        /// Gives e.g. "S : NP VP", the string Grammar.Add uses to detect duplicate rules; LeftSide
        /// must be set first.
        /// </summary>
        public override string ToString()
        {
            return _leftSide.ToString() + " : " + Join(_rightSide);
        }

        /// <summary>
        /// Empty right side yields an empty string.
        /// </summary>
        private string Join(List<Symbol> list)
        {
            string s = "";
            for (int i = 0; i < list.Count; i++)
                if (i < list.Count-1)
                    s += list[i] + " ";
                else
                    s += list[i];
            return s;
        }
    }
}
