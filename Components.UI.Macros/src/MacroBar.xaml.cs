/*
 * Shows the favorite controllers from ConfigurationManager.Favorites as a bindable DataCollection,
 * using one read-only placeholder entry when there are none. It also exposes playback and
 * recording state for a Stop All button. The constructor subscribes to favorite changes, and
 * OnInitialized adds the state handlers, fills the initial list in Favorites order and applies the
 * macros feature setting. Every later favorites change rebuilds the list sorted by name on the UI
 * thread. Stop All is sent as a small XML command.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Framework.UI;
using Framework.UI.Localization;
using FrameWork.Communication3.CLR;
using FrameWork.Versions.CLR;

namespace Components.UI.Macros
{
    public partial class MacroBar : UserControl, INotifyPropertyChanged
    {
        #region Events (1)
        /// <summary>
        /// Private backing event; the explicit INotifyPropertyChanged implementation below forwards
        /// subscriptions to it, so bindings still see changes.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }
        #endregion //Events
        #region Fields (2)
        
        private Action CollectionModifierAction;
        private MacroController _EmptyData;
        private ObservableCollection<MacroController> _DataCollection;

        #endregion //Fields
        #region DependencyProperties

        public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register("IsPlaying", typeof(bool), typeof(MacroBar), new PropertyMetadata(false));

        #endregion // DependencyProperties

        #region Properties (2)
        /// <summary>
        /// Observed by Controller to prevent reentrancy in editing of properties on the checkbox. 
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return (bool)GetValue(MacroBar.IsPlayingProperty);
            }
            set
            {
                NetUtilities.InvokeIfNecessary(() => this.SetValue(MacroBar.IsPlayingProperty, value));
            }
        }

        /// <summary>
        /// True while recording or playing; both state handlers raise a change for it, and assigned
        /// values are ignored.
        /// </summary>
        public bool CanStopAll
        {
            get
            {
                return _IsRecording || IsPlaying;
            }
            set
            {
            }
        }

        public ObservableCollection<MacroController> DataCollection
        {
            get
            {
                return _DataCollection;
            }
            // Raises a change only when the new reference differs from the previous one.
            private set
            {
                var old = DataCollection;
                _DataCollection = value;
                if (old != DataCollection)
                {
                    NotifyPropertyChanged("DataCollection");
                }
            }
        }
        #endregion //Properties
        #region Constructors
        public MacroBar()
        {
            // Nothing is created or subscribed when the main window or this control is in design
            // mode.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
            {
                DataCollection = new ObservableCollection<MacroController>();
                ConfigurationManager.Favorites.CollectionChanged += OnFavoritesCollectionChanged;
            
                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    Initialized += OnInitialized;
                }
            }
            InitializeComponent();
        }
        #endregion //Constructors
        #region Methods

        private void OnInitialized(object sender, EventArgs e)
        {
            Initialized -= OnInitialized;
            ConfigurationManager.IsPlayingChanged += OnIsPlayingChanged;

            ConfigurationManager.IsRecordingChanged += OnIsRecordingChanged;

            string invalidMessage = LocalizedString.GetStringResource("NoStarredMacros");
            // Any setting value other than exactly "true" switches to the commands wording, hides
            // the Stop All border and collapses grid row 1 to zero height.
            string view = Access.Setting("/features/enable_macros");
            if (!view.Equals("true"))
            {
                // replace Macros with Commands
                invalidMessage = LocalizedString.GetStringResource("NoStarredCommands");
                // If macro are disabled, then we disable stop all 
                StopAllBorder.Visibility = Visibility.Collapsed;
                LayoutRoot.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
            }
            // Deal with addressing the "No Starred Macros" item
            if (_EmptyData == null)
            {
                _EmptyData = new MacroController()
                {
                    Name = $"({invalidMessage})",
                    IsReadOnly = true,
                };
            }

            // The initial fill keeps Favorites order; only later changes sort by name.
            if (ConfigurationManager.Favorites.Count == 0)
            {
                DataCollection.Add(_EmptyData);
            }
            else
            {
                foreach (var item in ConfigurationManager.Favorites)
                {
                    DataCollection.Add(item);
                }
            }

            StopAll_Button.Click += OnStopAllButtonClicked;
        }

        private bool _IsRecording = false;
        private void OnIsRecordingChanged(object sender, EventArgs e)
        {
            _IsRecording = ConfigurationManager.IsRecording;
            NotifyPropertyChanged("CanStopAll");
        }

        private void OnIsPlayingChanged(object sender, EventArgs e)
        {
            IsPlaying = ConfigurationManager.IsPlaying;
            NotifyPropertyChanged("CanStopAll");
        }

        private void OnStopAllButtonClicked(object sender, RoutedEventArgs e)
        {
            // Sends <configuration cmd="stopall"/> to the "Macros|input:listener" target; the Xml
            // object is disposed once the send returns.
            using (Xml xml = new Xml(new System.Xml.Linq.XElement("configuration", new System.Xml.Linq.XAttribute("cmd", "stopall")).ToString()))
            {
                xml.Send("Macros|input:listener", 500);
            }
        }

        private void OnFavoritesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The rebuild delegate is created on the first change and reused. It clears
            // DataCollection, then adds all favorites sorted by Name, or the placeholder when none
            // remain. For example, favorites B then A yield [A, B], and removing both yields just
            // the placeholder.
            if (CollectionModifierAction == null)
            {
                CollectionModifierAction = () =>
                {
                    // "(No Starred Macros)"
                    if (_EmptyData == null)
                    {
                        _EmptyData = new MacroController()
                        {
                            Name = "(No Starred Macros)",
                            IsReadOnly = true,
                        };
                    }

                    DataCollection.Clear();
                    if (ConfigurationManager.Favorites.Count > 0)
                    {
                        var items = ConfigurationManager.Favorites.OrderBy((item) => item.Name);

                        if (DataCollection.Contains(_EmptyData))
                        {
                            DataCollection.Remove(_EmptyData);
                        }

                        DataCollection.AddRange(items);
                    }
                    else
                    {
                        if (!DataCollection.Contains(_EmptyData))
                        {
                            DataCollection.Add(_EmptyData);
                        }
                    }
                };
            }

            // Runs inline on the UI thread and is otherwise queued there; a queued run reads
            // Favorites when it executes, so it reflects the latest state.
            if (this.Dispatcher.CheckAccess())
            {
                CollectionModifierAction();
            }
            else
            {
                this.Dispatcher.BeginInvoke(CollectionModifierAction);
            }
        }
        
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
