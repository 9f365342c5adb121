namespace Components.UI.Switcher.Interfaces.Entities
{
    /// <summary>A switcher column seen as a source: the names the user gave it.</summary>
    public interface IColumn
    {
        string ShortName { get; }

        string LongName { get; }
    }
}
