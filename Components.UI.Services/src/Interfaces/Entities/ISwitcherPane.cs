/*
 * Exposes a switcher pane's mix mode, transition presets and selection, T-bar position and speed,
 * background transition, and the program, preview and pane column indexes. It also lets callers
 * set rows A and B, run auto play, and watch the main T-bar, with change events for each row.
 */
using System;
using System.ComponentModel;

namespace Components.UI.Services.Interfaces.Entities
{
    public interface ISwitcherPane : INotifyPropertyChanged
    {
        bool MixMode { get; }

        string[] TransitionPresets { get; }
        int SelectedTransitionIndex { get; }

        double TBarPosition { get; }
        double TBarSpeed { get; }

        bool BackgroundTransitionIsTaking { get; }
        double BackgroundTransitionSpeed { get; }


        int ColumnIndexOnProgramRow { get; }
        int ColumnIndexOnPreviewRow { get; }
		int SwitcherPaneColumnIndex { get; }

        void SetAutoPlayTransition(int transitionIndex);
        void SetRowA(string sourceForPreview);
        void SetRowB(string sourceForPreview);
        /// <summary>
        /// Every parameter is optional, so DoAutoPlay() runs with an empty source name, no cut and
        /// no completion callback.
        /// </summary>
        void DoAutoPlay(string sourceForPreview = "", bool cut = false, Action done = null);

        bool IsMainTBarMoving { get; }
        bool IsMainTBarAtTop { get; }

        void AddMainTBarStatusWatcher(PropertyChangedEventHandler watcher);
        void RemoveMainTBarStatusWatcher(PropertyChangedEventHandler watcher);

        event EventHandler<SourceChangeArgs> SourceAChanged;
        event EventHandler<SourceChangeArgs> SourceBChanged;
    }
}
