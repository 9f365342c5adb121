using System;

namespace Processing.FuzzyCommands.CLR
{
    /// <summary>
    /// A named comp of the switcher (or M/E) whose shortcuts start with Prefix.
    /// </summary>
    public class CompData
    {
        public CompData(String alias, String comment, int index, String prefix)
        {
            Alias = alias;
            Comment = comment;
            Index = index;
            Prefix = prefix;
        }

        public String Alias { get; }
        public String Comment { get; }
        public int Index { get; }
        public String Prefix { get; }
    }
}
