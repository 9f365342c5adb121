/*
 * Raises events before and after a source changes and when NDI capabilities change, and maps
 * switcher input indexes to sources.
 */
using Components.UI.Services.Interfaces.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Components.UI.Services.Interfaces.Services
{
    public interface ISourceNotifier : INotifyPropertyChanged
    {
        event EventHandler<SourceChangedEventArgs> BeforeSourceChanging;
        event EventHandler<SourceChangedEventArgs> SourceChanged;
        event EventHandler<SourceChangedEventArgs> NdiCapabilitiesChanged;

        ISourceBase GetSourceOnSwitcher(int inputIndex);

        /// <summary>
        /// One source may sit on several switcher inputs, so a sequence comes back.
        /// </summary>
        IEnumerable<int> GetSwitcherIndeciesBySource(ISourceBase source);
    }
}
