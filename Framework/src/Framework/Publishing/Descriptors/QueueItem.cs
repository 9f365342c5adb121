using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A file in the publish queue with its title, comment and the accounts it goes to, plus the
    /// row state the queue window shows (selection, cell highlight, editing, drop bars). Saved as
    /// a "queue_item" element; the row state is not saved.
    /// </summary>
    public sealed class QueueItem : BaseNotifier {
        string _Title, _Comment, _TitleBeforeEditing, _CommentBeforeEditing;
        ProcessingState _State = ProcessingState.Idle;
        double _Progress;
        bool _IsSelected, _IsTitleSelected, _IsCommentSelected, _IsTitleEditing, _IsCommentEditing;
        bool _IsTopbarVisible, _IsBottombarVisible, _IsRecording, _IsInitialized, _IsQueued, _IsPublishing, _HasAccountError;
        MediaInfo _MediaInfo;

        /// <summary>
        /// Raised with the account whose choice changed, so the choice can be copied to the other
        /// selected items.
        /// </summary>
        public event EventHandler<AccountInfo> SelectionsChanged;
        /// <summary>Raised once the media has been read, when the accounts can be matched to it.</summary>
        public event EventHandler Initialized;
        /// <summary>Asks the row to commit the text still in its edit box.</summary>
        public event EventHandler FinalizeInputText;

        public QueueItem() {
            ID = Guid.NewGuid();
            Accounts = new ObservableCollection<AccountInfo>();
            Accounts.CollectionChanged += OnAccountsChanged;
        }

        public Guid ID { get; set; }
        public ObservableCollection<AccountInfo> Accounts { get; private set; }

        public MediaInfo MediaInfo { get { return (_MediaInfo); } set { _MediaInfo = value; NotifyPropertyChanged("MediaInfo"); } }
        public string Title { get { return (_Title); } set { _Title = value; NotifyPropertyChanged("Title"); } }
        public string Comment { get { return (_Comment); } set { _Comment = value; NotifyPropertyChanged("Comment"); } }
        public ProcessingState State { get { return (_State); } set { _State = value; NotifyPropertyChanged("State"); } }
        public double Progress { get { return (_Progress); } set { _Progress = value; NotifyPropertyChanged("Progress"); } }
        public bool IsSelected { get { return (_IsSelected); } set { _IsSelected = value; NotifyPropertyChanged("IsSelected"); } }
        public bool IsTitleSelected { get { return (_IsTitleSelected); } set { _IsTitleSelected = value; NotifyPropertyChanged("IsTitleSelected"); } }
        public bool IsCommentSelected { get { return (_IsCommentSelected); } set { _IsCommentSelected = value; NotifyPropertyChanged("IsCommentSelected"); } }
        public bool IsTopbarVisible { get { return (_IsTopbarVisible); } set { _IsTopbarVisible = value; NotifyPropertyChanged("IsTopbarVisible"); } }
        public bool IsBottombarVisible { get { return (_IsBottombarVisible); } set { _IsBottombarVisible = value; NotifyPropertyChanged("IsBottombarVisible"); } }
        public bool IsRecording { get { return (_IsRecording); } set { _IsRecording = value; NotifyPropertyChanged("IsRecording"); } }
        public bool IsQueued { get { return (_IsQueued); } set { _IsQueued = value; NotifyPropertyChanged("IsQueued"); } }
        public bool IsPublishing { get { return (_IsPublishing); } set { _IsPublishing = value; NotifyPropertyChanged("IsPublishing"); } }
        public bool HasAccountError { get { return (_HasAccountError); } set { _HasAccountError = value; NotifyPropertyChanged("HasAccountError"); } }

        public bool IsInitialized {
            get { return (_IsInitialized); }
            set {
                _IsInitialized = value;
                NotifyPropertyChanged("IsInitialized");

                if (value && Initialized != null) {
                    Initialized(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starting an edit keeps the text it starts from, for UndoTitleChanges.
        /// </summary>
        public bool IsTitleEditing {
            get { return (_IsTitleEditing); }
            set {
                if (value && !_IsTitleEditing) {
                    _TitleBeforeEditing = Title;
                }

                _IsTitleEditing = value;
                NotifyPropertyChanged("IsTitleEditing");
            }
        }

        public bool IsCommentEditing {
            get { return (_IsCommentEditing); }
            set {
                if (value && !_IsCommentEditing) {
                    _CommentBeforeEditing = Comment;
                }

                _IsCommentEditing = value;
                NotifyPropertyChanged("IsCommentEditing");
            }
        }

        public void UndoTitleChanges() {
            Title = _TitleBeforeEditing;
        }

        public void UndoCommentChanges() {
            Comment = _CommentBeforeEditing;
        }

        public void TriggerFinalizeInputText() {
            if (FinalizeInputText != null) {
                FinalizeInputText(this, EventArgs.Empty);
            }
        }

        public void CheckForAccountErrors() {
            HasAccountError = Accounts.Any(account => account.HasError);
        }

        void OnAccountsChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (AccountInfo account in e.NewItems) {
                    account.PropertyChanged += OnAccountPropertyChanged;
                }
            }

            if (e.OldItems != null) {
                foreach (AccountInfo account in e.OldItems) {
                    account.PropertyChanged -= OnAccountPropertyChanged;
                }
            }
        }

        void OnAccountPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsSelected" && SelectionsChanged != null) {
                SelectionsChanged(this, (AccountInfo)sender);
            }
        }

        /// <summary>
        /// Takes the saved data of an element (as written by Serialize), ID included.
        /// </summary>
        public void Reload(XElement element) {
            ID = element.GetValueFromAttribute<Guid>("id");
            Title = element.GetValueFromAttribute<string>("title");
            Comment = element.GetValueFromAttribute<string>("comment");
            State = element.GetValueFromAttribute<ProcessingState>("state");
            MediaInfo = MediaInfo.Create(element.Element("media") ?? new XElement("media"));
            Accounts.Clear();

            foreach (XElement account in element.Elements("account")) {
                Accounts.Add(AccountInfo.Create(account));
            }
        }

        public XElement Serialize() {
            return new XElement("queue_item",
                new XAttribute("id", ID),
                new XAttribute("title", Title ?? string.Empty),
                new XAttribute("comment", Comment ?? string.Empty),
                new XAttribute("state", State),
                MediaInfo != null ? MediaInfo.Serialize() : null,
                Accounts.Select(account => account.Serialize()));
        }
    }
}
