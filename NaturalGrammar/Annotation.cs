namespace NaturalGrammar
{
    /// <summary>
    /// Annotation for a symbol in the sentence, e.g. "symbol -> annotation"
    /// Annotation can be generic or concrete.
    /// Genereic annotations have no condition part, but are normal definitions.
    /// </summary>
    public class Annotation
    {
        private string _condition;          // the condition part of the annotation (left part of the -> )
        private string _conclusion;         // the conclusion part of the annotation (. right part of the -> )

        /// <summary>
        /// The condition part of the annotation (left part of the -> ).
        /// If there is no condition the annotation condition is empty or null and the annotation is a generic one.
        /// </summary>
        public string Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }

        /// <summary>
        /// The conclusion part of the annotation (. right part of the -> )
        /// </summary>
        public string Conclusion
        {
            get { return _conclusion; }
            set { _conclusion = value; }
        }

        public override string ToString()
        {
            // Only a null condition prints the bare conclusion; an empty condition still yields "
            // -> " followed by the conclusion.
            if (_condition == null)
                return _conclusion;
            else
                return _condition + " -> " + _conclusion;
        }

        /// <summary>
        /// Copies both parts into a new annotation; because strings are immutable, later changes to
        /// either annotation never affect the other.
        /// </summary>
        public Annotation Clone()
        {
            Annotation annotation = new Annotation();
            annotation._condition = _condition;
            annotation._conclusion = _conclusion;
            return annotation;
        }
    }
}
