/*
 * A sentence word symbol, created from its name, with a separate settable Value string.
 */
namespace NaturalGrammar
{
    /// <summary>
    /// Terminal
    /// </summary>
    public class Terminal : Symbol
    {
        private string _value;
        public Terminal(string name)
        {
            Name = name;
        }
        public string Value 
        { 
            get { return _value; } 
            set { _value = value; }
        }
    }
}
