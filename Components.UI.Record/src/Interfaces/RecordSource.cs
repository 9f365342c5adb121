/*
 * Record source objects that raise PropertyChanged for data binding. SourceState wraps a current
 * IRecordRow. RecordSource mirrors its WPF Title dependency property into a plain field, and the
 * explicit IRecordSource.Title returns that field. Setters notify only when the value actually
 * changes. IsRemote and AllowsSettingRemoteLocation also notify AllowsSettingLocation, because
 * that property is derived from both. A single shared Empty instance stands for no source.
 */
using Components.UI.Record.Interfaces;
using Components.UI.Services.Interfaces.Services;
using System.ComponentModel;
using System.Windows;

namespace Components.UI.Record.Interfaces
{
    public class SourceState : INotifyPropertyChanged
    {
        private IRecordRow _row;

        public event PropertyChangedEventHandler PropertyChanged;
        public IRecordRow Row
        {
            get
            {
                return _row;
            }
            set
            {
                // Compares by reference, so assigning the same row again raises no event.
                if (_row == value)
                    return;

                _row = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Row"));
            }
        }
    }

    public class RecordSource : DependencyObject, IRecordSource, INotifyPropertyChanged
    {
        /// <summary>
        /// Default is string.Empty; TitleChanged copies each new value into _title.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                "Title", typeof(string),
                typeof(RecordSource),
                new PropertyMetadata(string.Empty, TitleChanged));

        private object _tag;
        private string _title;
        private bool _isRemote;
        private bool _AllowsSettingRemoteLocation;


        /// <summary>
        /// Created once with the type; IsEmpty compares against this exact instance.
        /// </summary>
        private static IRecordSource _empty = new RecordSource();
        public event PropertyChangedEventHandler PropertyChanged;
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Returns the mirrored field, which stays null until Title is first set to something other
        /// than its default, since WPF does not run the change callback for the default value.
        /// </summary>
        string IRecordSource.Title
        {
            get
            {
                return _title;
            }
        }

        public object Tag
        {
            get { return _tag; }
            set
            {
                if (_tag == value)
                    return;

                _tag = value;
                NotifyPropertyChanged("Tag");
            }
        }
        private static void TitleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores senders of any other type before casting.
            if (!(sender is RecordSource))
                return;

            (sender as RecordSource)._title = (sender as RecordSource).Title;
        }
        public virtual string Name
        {
            get { return null; }
        }

        private bool _canRecord = true;

        public virtual bool CanRecord
        {
            get { return _canRecord; }
            set
            {
                if (value == _canRecord)
                    return;

                _canRecord = value;
                NotifyPropertyChanged("CanRecord");
            }
        }
        public virtual bool IsRemote
        {
            get { return _isRemote; }
            set
            {
                if (value == _isRemote)
                    return;

                _isRemote = value;
                NotifyPropertyChanged("IsRemote");
                // AllowsSettingLocation is computed from IsRemote, so its bindings must refresh
                // too.
                NotifyPropertyChanged("AllowsSettingLocation");
            }
        }
        public bool AllowsSettingLocation
        {
            // Example: a local source always allows it; a remote source allows it only when
            // AllowsSettingRemoteLocation is true.
            get { return !IsRemote || AllowsSettingRemoteLocation; }

        }
        public bool AllowsSettingRemoteLocation
        {
            get { return _AllowsSettingRemoteLocation; }
            set
            {
                if (value != _AllowsSettingRemoteLocation)
                {
                    _AllowsSettingRemoteLocation = value;
                    NotifyPropertyChanged("AllowsSettingLocation");
                    NotifyPropertyChanged("AllowsSettingRemoteLocation");
                }
            }
        }

        /// <summary>
        /// Only this assembly can assign it, and it reads null until it does.
        /// </summary>
        public SourceState State
        {
            get;
            internal set;
        }

        public static IRecordSource Empty
        {
            get
            {
                return _empty;
            }
        }
        /// <summary>
        /// Null and the shared Empty instance both count as empty; any other source, even a new
        /// RecordSource, does not.
        /// </summary>
        public static bool IsEmpty(IRecordSource source)
        {
            return source == null || source == Empty;
        }

        /// <summary>
        /// Ignores isChecked and always returns false.
        /// </summary>
        public bool ShowWarnings(bool isChecked)
        {
            return false;
        }

        protected void NotifyPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
    }
}
