/*
 * Symbol for a rule's left side, created from its name.
 */
namespace NaturalGrammar
{
    /// <summary>
    /// Nonterminal
    /// </summary>
    public class Nonterminal : Symbol
    {
        public Nonterminal(string name)
        {
            Name = name;
        }
    }
}
