/*
 * Represents one border file as a selectable thumbnail item with change notifications for binding.
 * Setting Filename clears the loading and error flags, derives Title, hands the item to
 * ThumbnailGenerator and calls CheckStream. CheckStream uses a one-shot Timer to look, once a
 * second, for a stream name from FileStreamSearcher.GetStreams that starts with
 * DefaultBorderFilename. IsLoading stays true while that search runs, and HasError is set if the
 * search gives up. The _isLoadingTimer field is the token every callback checks, so work from a
 * superseded timer is dropped.
 */
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;
using Framework.UI;
using Components.UI.Styles;

namespace Components.UI.VideoControls
{
    public class BorderPreset : IThumbnail, INotifyPropertyChanged
    {
        public event EventHandler<SetEventArgs> Set;
        public class SetEventArgs : EventArgs
        {
            public Popup Popup {  get; set;  }
        }

        public BorderPreset()
        {
        }

        private string _filename;
        private bool _isSelected;

        private bool _isLoading = false;
        private string _title;
        private bool _hasError = false;
        private int _number;
        private ImageSource _iconImageSource;
        private Timer _isLoadingTimer;

        public string Filename
        {
            get { return _filename; }
            set
            {
                if (_filename == value) return;
                // Swapping the field to null first makes callbacks of the previous file's timer
                // fail their identity checks, even if they are already running.
                var oldTimer = Interlocked.Exchange(ref _isLoadingTimer, null);
                if (oldTimer != null)
                {
                    oldTimer.Dispose();
                }
                IsLoading = false;
                HasError = false;
                _filename = value;
                OnPropertyChanged("Path");
                try
                {
                    // Example: "borders\gold.png" gives the title "gold"; a path that Path rejects
                    // lands in the catch and leaves the title empty.
                    Title = String.IsNullOrEmpty(value) ? "" : Path.GetFileNameWithoutExtension(value);
                }
                catch (Exception ex) { Title = "";  }
                ThumbnailGenerator.Add(this);
                CheckStream();
            }
        }

        /// <summary>
        /// Setting ThumbnailFile runs the whole Filename setter, including the reset and the new
        /// stream check.
        /// </summary>
        public string ThumbnailFile { get { return _filename; } set { Filename = value; } }

        public ImageSource IconImageSource
        {
            get { return _iconImageSource; }
            set
            {
                // The object casts force a reference comparison, so any different ImageSource
                // instance is stored and announced.
                if ((Object)value != (Object)_iconImageSource)
                {
                    _iconImageSource = value;
                    OnPropertyChanged("IconImageSource");
                }
            }
        }

        public bool CacheThumbnails
        {
            get
            {
                return true;
            }
        }

        public bool HasCustomRender
        {
            get
            {
                return false;
            }
        }

        public bool CustomRender(int xres, int yres)
        {
            // we don't do this for the border thumbnails
            return false;
        }

        /// <summary>
        /// Static, so every preset searches for the same stream prefix; while it is null,
        /// StartsWith throws, and FindStream reports false.
        /// </summary>
        public static string DefaultBorderFilename { get; set; }

        /// <summary>
        /// Returns true when any stream name of the file starts with DefaultBorderFilename; a null
        /// list or any exception gives false.
        /// </summary>
        private bool FindStream(String path)
        {
            try
            {
                var streamNames = FileStreamSearcher.GetStreams(path);
                if (streamNames != null)
                {
                    if (streamNames.Any(x => x.StartsWith(DefaultBorderFilename)))
                        return true;
                }
            }
            catch (Exception ex) { }

            return false;
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public bool HasError
        {
            get
            {
                return _hasError;
            }

            set
            {
                if (_hasError == value) return;
                _hasError = value;
                OnPropertyChanged("HasError");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public int Number
        {
            get { return _number; }
            set
            {
                if (_number == value) return;
                _number = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Can be called again at any time: it cancels the running search and starts over from a
        /// cleared state.
        /// </summary>
        public void CheckStream()
        {
            var oldTimer = Interlocked.Exchange(ref _isLoadingTimer, null);
            if (oldTimer != null)
            {
                oldTimer.Dispose();
            }
            IsLoading = false;
            HasError = false;

            var value = Filename;

            // The search starts only for an existing file that lacks the stream; an empty name or
            // a missing file leaves both flags false.
            if (!String.IsNullOrEmpty(value) &&
                File.Exists(value) &&
                !FindStream(value))
            {
                IsLoading = true;
                int loadTry = 0;
                // The timer is declared before it is assigned so the callback can capture it and
                // compare it with the field.
                Timer timer = null;
                _isLoadingTimer = timer = new Timer((wez) =>
                {
                    // A callback from a timer that has been replaced or cancelled returns without
                    // touching any state.
                    if (_isLoadingTimer != timer) return;
                    if(FindStream(value))
                    {
                        // Only the callback that swaps the field from its own timer to null goes
                        // on, so a concurrent Filename change or CheckStream wins.
                        if (Interlocked.CompareExchange(ref _isLoadingTimer, null, timer) != timer) return;
                        timer.Dispose();
                        NetUtilities.InvokeIfNecessary(() =>
                        {
                            // Checked again at dispatch time because a new search or a new
                            // filename may have started after the swap.
                            if (_isLoadingTimer != null || _filename != value) return;
                            IsLoading = false;
                        });
                    }
                    else
                    {
                        // loadTry counts failed checks; the 16th failure, about 16 seconds after
                        // the start, ends the search with HasError set.
                        if(++loadTry > 15)
                        {
                            if (Interlocked.CompareExchange(ref _isLoadingTimer, null, timer) != timer) return;
                            timer.Dispose();
                            NetUtilities.InvokeIfNecessary(() =>
                            {
                                if (_isLoadingTimer != null || _filename != value) return;
                                IsLoading = false;
                                HasError = true;
                            });
                        }
                        else
                        {
                            // The timer is rearmed once per check with no period, so callbacks
                            // never overlap; a timer disposed meanwhile throws
                            // ObjectDisposedException, which is ignored.
                            try { timer.Change(1000, Timeout.Infinite); }
                            catch (ObjectDisposedException) { }
                        }
                    }
                }, null, 1000, Timeout.Infinite);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String name)
        {
            if (PropertyChanged == null) return;
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raises Set with the popup that handlers receive in SetEventArgs.
        /// </summary>
        public void OnSet(Popup popup)
        {
            if (Set != null)
            {
                Set( this, new SetEventArgs() {Popup = popup });
            }
        }
    }
}
