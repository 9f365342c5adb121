/*
 * A view model that mirrors ConfigurationManager's playing and recording states, whether anything
 * can be stopped, and its favorite macros. Property values live in the base class's store under
 * string keys. FavoritesCollection is filled in the constructor and rebuilt, sorted by Name, each
 * time ConfigurationManager.Favorites changes. When there are no favorites it holds one read-only
 * placeholder item instead. Rebuilds are queued on the dispatcher of the constructing thread, and
 * the collection is registered for cross-thread binding access under a private lock object.
 */
using Framework.UI.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Components.UI.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Linq;
using System.Windows.Threading;

namespace Components.UI.Macros.ViewModels
{
    public sealed class Macrobar : DynamicBindableObject
    {
        #region Fields
        object collectionSyncContext = new object();
        Dispatcher m_Dispatcher;
        /// <summary>
        /// Placeholder shown when there are no favorites; the same instance is reused across
        /// rebuilds.
        /// </summary>
        private MacroController m_EmptyData;
        private Action m_UpdateFavoritesCollectionDelegate;
        #endregion

        #region Properties
        public bool CanStopAll
        {
            get { return GetPropertyValue<bool>("CanStopAll"); }
            set { SetPropertyValue("CanStopAll", value); }
        }
        public bool IsRecording
        {
            get { return GetPropertyValue<bool>("IsRecording"); }
            set { SetPropertyValue("IsRecording", value); }
        }
        public bool IsPlaying
        {
            get { return GetPropertyValue<bool>("IsPlaying"); }
            set { SetPropertyValue("IsPlaying", value); }
        }
        public ICommand StopAll
        {
            // Stored under the key StopAllCommand rather than under the property name.
            get { return GetPropertyValue<ICommand>("StopAllCommand"); }
            private set { SetPropertyValue("StopAllCommand", value); }
        }
        public ObservableCollection<MacroController> FavoritesCollection
        {
            get { return GetPropertyValue<ObservableCollection<MacroController>>("FavoritesCollection"); }
            private set { SetPropertyValue("FavoritesCollection", value); }
        }
        #endregion

        public Macrobar()
        {
            // Init properties.
            CanStopAll = false;
            IsRecording = false;
            IsPlaying = false;

            StopAll = new BindableCommand(() => StopAll_Implementation());
            FavoritesCollection = new ObservableCollection<MacroController>();
            // Registers collectionSyncContext as the lock WPF takes when it accesses
            // FavoritesCollection across threads.
            BindingOperations.EnableCollectionSynchronization(FavoritesCollection, collectionSyncContext);
            m_EmptyData = new MacroController()
            {
                Name = "(No Starred Macros)",
                IsReadOnly = true
            };
            m_Dispatcher = Dispatcher.CurrentDispatcher;

            // See if favorites were found, if so, insert them accordingly.
            if (ConfigurationManager.Favorites.Count > 0)
            {
                // The initial fill keeps ConfigurationManager's order; only later rebuilds sort by
                // Name.
                foreach (var _Macro in ConfigurationManager.Favorites)
                {
                    FavoritesCollection.Add(_Macro);
                }
            }
            else
            {
                FavoritesCollection.Add(m_EmptyData);
            }

            // Listen for state changes.
            ConfigurationManager.IsPlayingChanged += OnIsPlayingChanged;
            ConfigurationManager.IsRecordingChanged += OnIsRecordingChanged;
            ConfigurationManager.Favorites.CollectionChanged += OnFavoritesCollectionChanged;
        }

        private void StopAll_Implementation()
        {
            ConfigurationManager.StopAll();
        }
        private void OnIsPlayingChanged(object sender, EventArgs e)
        {
            IsPlaying = ConfigurationManager.IsPlaying;
            // Stopping is possible while either activity runs; for example, recording true and
            // playing false gives true.
            CanStopAll = (IsRecording || IsPlaying);
        }
        private void OnIsRecordingChanged(object sender, EventArgs e)
        {
            Dispatcher.Invoke(
                () =>
                {
                    IsRecording = ConfigurationManager.IsRecording;
                }
            );
            CanStopAll = (IsRecording || IsPlaying);
        }

        private void OnFavoritesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_UpdateFavoritesCollectionDelegate == null)
            {
                // The rebuild delegate is created once and cached. It reads
                // ConfigurationManager.Favorites when it runs, not when the event fired, so each
                // queued rebuild reflects the list at that moment.
                m_UpdateFavoritesCollectionDelegate = () =>
                {
                    FavoritesCollection.Clear();

                    if (ConfigurationManager.Favorites.Count > 0)
                    {

                        // OrderBy sorts by Name with the default string comparer, so a macro with
                        // a null Name sorts first.
                        var favorites = ConfigurationManager.Favorites.OrderBy((MacroController Item) => { return Item.Name; });
                        FavoritesCollection.Clear();
                        if (FavoritesCollection.Contains(m_EmptyData))
                        {
                            FavoritesCollection.Remove(m_EmptyData);
                        }
                        FavoritesCollection.AddRange(favorites);
                    }
                    else
                    {
                        FavoritesCollection.Add(m_EmptyData);
                    }
                };
            }

            // Marshal to the UI thread.
            m_Dispatcher.BeginInvoke(m_UpdateFavoritesCollectionDelegate);
        }

        #region Nested type: BindableCommand

        /// <summary>
        /// A minimal ICommand that always reports it can execute and runs the wrapped action,
        /// ignoring the parameter; nothing runs when the action is null.
        /// </summary>
        private class BindableCommand : ICommand
        {
            private event EventHandler m_CanExecuteChanged;
            private Action m_CommandAction;

            public BindableCommand(Action action)
            {
                m_CommandAction = action;
            }
            bool ICommand.CanExecute(object parameter)
            {
                return true;
            }
            event EventHandler ICommand.CanExecuteChanged
            {
                add { m_CanExecuteChanged += value; }
                remove { m_CanExecuteChanged -= value; }
            }
            void ICommand.Execute(object parameter)
            {
                if (m_CommandAction != null)
                    m_CommandAction();
            }
        }
        #endregion
    }
}
