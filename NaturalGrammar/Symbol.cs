using System.Collections.Generic;
using System.Linq;

namespace NaturalGrammar
{
    /// <summary>
    /// Symbol of a grammar rule (either a nonterminal or a terminal).
    /// </summary>
    public class Symbol
    {
        private string  _name;          // name
        /// <summary>
        /// Both indices are inclusive; a one-word symbol has IdxFrom equal to IdxTo.
        /// </summary>
        private int     _idxFrom;       // from index in a sentence counting from 0
        private int     _idxTo;         // to index

        private Rule    _reasonRule;       // reason to introduce a this symbol is a grammar rule (Rule)
        /// <summary>
        /// The concrete symbols that matched the rule's right side, in order; null for input
        /// terminals.
        /// </summary>
        private List<Symbol> _reasonRightSideOfRuleInstance;     // reason to introduce a this symbol is a grammar rule, rule can have more than 1 element in the right side because there can be more combinations as a reason
        
        public string _nameWithPlace;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// For example "$np 0 2".
        /// </summary>
        public string NameWithPlace
        {
            get { return _name + " " + _idxFrom + " " + _idxTo; }
        }

        /// <summary>
        /// 0-based index from where begins the symbol in a sentence
        /// </summary>
        public int IdxFrom
        {
            get { return _idxFrom; }
            set { _idxFrom = value; }
        }

        /// <summary>
        /// 0-based index where the symbols ends in a sentence
        /// </summary>
        public int IdxTo
        {
            get { return _idxTo; }
            set { _idxTo = value; }
        }

        #region annotations
        private List<Annotation> _annotations = new List<Annotation>();

        public List<Annotation> Annotations { get { return _annotations; }}

        /// <summary>
        /// Clones are stored because AddUpdateAnnotation clears conditions in place; without the
        /// copy that change would reach the rule's annotations and every symbol made from it.
        /// </summary>
        public void AddAnnotations(List<Annotation> annotations)
        {
            foreach (Annotation a in annotations)
                _annotations.Add(a.Clone());
        }

        /// <summary>
        /// Equal when both condition and conclusion match; here null and "" are different
        /// conditions.
        /// </summary>
        private bool HasAnnotation(Annotation annotation)
        {
            foreach (Annotation a in _annotations)
                if (annotation.Condition == a.Condition && annotation.Conclusion == a.Conclusion)
                    return true;
            return false;
        }

        /// <summary>
        /// A generic annotation (no condition) is added once and fulfils every held "condition
        /// -&gt; conclusion" whose condition is its conclusion: holding "a -&gt; b" and receiving
        /// "a" gives "a" and "b". A conditional annotation is stored, without its condition, only
        /// when its condition is already held; otherwise it is not stored. Returns true on any
        /// change.
        /// </summary>
        public bool AddUpdateAnnotation(Annotation annotationToInsert)
        {
            bool changes = false;

            if (string.IsNullOrEmpty(annotationToInsert.Condition))           // is a generic annotation?
            {
                // insert the annotation unless an equal generic annotation (empty condition) already exists
                bool found = false;
                foreach (Annotation a in _annotations)
                    if (string.IsNullOrEmpty(a.Condition) && annotationToInsert.Conclusion == a.Conclusion)
                    {
                        found = true;
                        break;
                    }

                if (!found)
                {
                    _annotations.Add(annotationToInsert.Clone());
                    changes = true;
                }

                // update the existing annotations as follows:
                // if an existing annotation has this annotation as its condition we remove that condition
                foreach (Annotation a in _annotations)
                    if (a.Condition != null && a.Condition == annotationToInsert.Conclusion)
                    {
                        // Changed in place; this symbol owns its annotation objects.
                        a.Condition = null;
                        changes = true;
                    }
            }
            else                // it is a concrete annotation!
            {
                // if there is an existing generic annotation matching the condition we insert the conclusion without condition
                bool found = false;
                foreach (Annotation a in _annotations)
                    if (string.IsNullOrEmpty(a.Condition) && a.Conclusion == annotationToInsert.Condition)
                    {
                        found = true;
                        break;
                    }

                if (found)
                {
                    // Stored as a copy, so the incoming annotation object is never altered.
                    Annotation x = annotationToInsert.Clone();
                    x.Condition = null;
                    if (!HasAnnotation(x))
                    {
                        _annotations.Add(x);
                        changes = true;
                    }
                }
            }
            return changes;
        }
        #endregion

        #region rule reasons
        public Rule ReasonRule
        {
            get { return _reasonRule; }
            set { _reasonRule = value; }
        }

        public List<Symbol> ReasonRightSideOfRuleInstance
        {
            get { return _reasonRightSideOfRuleInstance; }
            set { _reasonRightSideOfRuleInstance = value; }
        }
        #endregion

        /// <summary>
        /// Inclusive containment, so equal intervals contain each other: 1..3 contains both 2..3
        /// and 1..3.
        /// </summary>
        public bool Contains(Symbol other)
        {
            // check if "other" is within this symbol
            return IdxFrom <= other.IdxFrom && IdxTo >= other.IdxTo;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
