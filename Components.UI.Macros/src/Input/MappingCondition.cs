/*
 * Holds one condition of a key mapping: a key, path, value and comparison type.
 */
namespace Components.UI.Macros.Input
{
    public sealed class MappingCondition
    {
        public string Key { get; set; }
        public string Path { get; set; }
        public string Value { get; set; }
        public ConditionComparisonType ComparerType { get; set; }
    }
}
