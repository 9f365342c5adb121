/*
 * Exposes a record row's checked, instant-replay and recording flags and its source, with change
 * notification.
 */
using System.ComponentModel;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IRecordRow : INotifyPropertyChanged
    {
        bool IsChecked { get; }
        bool InstantReplay { get; }
        bool IsRecording { get; }
        IRecordSource Source { get; }
    }
}
