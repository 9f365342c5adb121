/*
 * Describes a recordable source by title, name, tag, and remote and can-record flags, plus warning
 * display.
 */
namespace Components.UI.Services.Interfaces.Services
{
    public interface IRecordSource
    {
        string Title { get; }
        object Tag { get; }
        string Name { get; }
        bool CanRecord { get; }
        bool IsRemote { get; }
        bool ShowWarnings(bool isChecked);
    }
}
