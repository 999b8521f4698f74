using System;
using System.Collections.Generic;

namespace NaturalGrammar
{
    /// <summary>
    /// One block of grammar lines separated from the next by blank lines; lines that begin with
    /// whitespace are annotations, the others are rule lines.
    /// </summary>
    public class Group
    {
        static private char[] delimiters = new char[] { ' ', '\t' };

        private List<string> _lines = new List<string>();

        private List<Annotation> _annotations = new List<Annotation>();     // annotations
        
        public List<string> Lines { get { return _lines; } }                // all grammar as string

        public List<Annotation> Annotations { get { return _annotations; } }        // all annotations

        /// <summary>
        /// Add an annotation
        /// </summary>
        public void AddAnnotation(string line)
        {
            // annotation could be: precondition -> annotation or just annotation
            Annotation annotation = new Annotation();
            
            // Empty entries are dropped, so the leading indentation does not count as a section; "
            // a -> b" gives three sections.
            string[] sections = line.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);       // split into sections
            
            // Any other number of sections leaves both fields unset, yet the annotation is still
            // added below.
            if (sections.Length == 1)                 // no precondition
                annotation.Conclusion = sections[0];
            else if (sections.Length == 3)            // with precondition
            {
                annotation.Condition = sections[0];
                annotation.Conclusion = sections[2];
                if (sections[1] != "->")
                { /* Error */ }
            }
            else
            { /* Error */ }
            _annotations.Add(annotation);
        }
    }
}
