using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Framework.Publishing.Descriptors;

namespace Framework.Publishing {
    /// <summary>
    /// Static publish queue: the items in queue order, the selected ones, the highlighted cell
    /// (title or comment of a selected item) and the copied items waiting to be pasted.
    /// </summary>
    public static class QueueManager {
        #region Members
        static readonly List<Guid> UniqueIdentifiers = new List<Guid>();
        static readonly List<XElement> _ClipboardItems = new List<XElement>();
        static QueueItem _LastSelectedItem;

        /// <summary>
        /// The dispatcher of the thread that first used the queue (the window's); items are
        /// added to the queue on it.
        /// </summary>
        public static Dispatcher gDispatcher = Dispatcher.CurrentDispatcher;
        #endregion Members

        #region Properties
        public static ObservableCollection<QueueItem> QueueItems { get; private set; } = new ObservableCollection<QueueItem>();
        public static ObservableCollection<QueueItem> SelectedItems { get; private set; } = new ObservableCollection<QueueItem>();
        public static IList<XElement> ClipboardItems { get { return (_ClipboardItems); } }
        public static bool AutoUploadClips { get; set; }
        public static bool AutoUploadStills { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Records the id; an id already taken is first replaced by a new one.
        /// </summary>
        public static void TryAddID(ref Guid value) {
            while (value == Guid.Empty || UniqueIdentifiers.Contains(value)) {
                value = Guid.NewGuid();
            }

            UniqueIdentifiers.Add(value);
        }

        public static List<QueueItem> GetQueueCollection() {
            return (new List<QueueItem>(QueueItems));
        }

        public static QueueItem GetFirstSelectedItemByIndex() {
            return (QueueItems.FirstOrDefault(item => item.IsSelected));
        }

        public static void SelectItem(QueueItem item) {
            ClearSelections();
            MultiselectItem(item);
        }

        public static void MultiselectItem(QueueItem item) {
            if (item == null) {
                return;
            }

            if (!item.IsSelected) {
                item.IsSelected = true;
                SelectedItems.Add(item);
            }

            _LastSelectedItem = item;
        }

        public static void ForceSelectedItems(IEnumerable<QueueItem> items) {
            ClearSelections();

            foreach (QueueItem item in items.ToList()) {
                MultiselectItem(item);
            }
        }

        public static void SelectAll() {
            ForceSelectedItems(QueueItems);
        }

        public static void SelectFirstItem() {
            SelectCell(QueueItems.FirstOrDefault(), true);
        }

        public static void SelectLastItem() {
            SelectCell(QueueItems.LastOrDefault(), true);
        }

        public static void ClearSelections() {
            foreach (QueueItem item in SelectedItems.ToList()) {
                item.IsSelected = false;
            }

            SelectedItems.Clear();
        }

        public static void ResetHighlightSelections() {
            foreach (QueueItem item in QueueItems) {
                item.IsTitleSelected = item.IsCommentSelected = false;
            }
        }

        public static void ResetLastSelectedItem() {
            _LastSelectedItem = null;
        }

        /// <summary>
        /// The item whose cell is highlighted, else the one selected last.
        /// </summary>
        static QueueItem CurrentItem {
            get { return (SelectedItems.FirstOrDefault(item => item.IsTitleSelected || item.IsCommentSelected) ?? _LastSelectedItem); }
        }

        /// <summary>
        /// Ends any edit, selects only the item and highlights its title or comment.
        /// </summary>
        static void SelectCell(QueueItem item, bool title) {
            if (item == null) {
                return;
            }

            foreach (QueueItem editing in QueueItems.Where(i => i.IsTitleEditing || i.IsCommentEditing).ToList()) {
                editing.IsTitleEditing = editing.IsCommentEditing = false;
            }

            SelectItem(item);
            ResetHighlightSelections();
            item.IsTitleSelected = title;
            item.IsCommentSelected = !title;
        }

        /// <summary>
        /// The item step rows from the current one, kept within the queue; the first item when
        /// there is no current one.
        /// </summary>
        static QueueItem Neighbour(int step) {
            if (QueueItems.Count == 0) {
                return (null);
            }

            int index = QueueItems.IndexOf(CurrentItem);

            if (index < 0) {
                return (QueueItems[0]);
            }

            return (QueueItems[Math.Max(0, Math.Min(QueueItems.Count - 1, index + step))]);
        }

        public static void SelectNextTitle() { SelectCell(Neighbour(1), true); }
        public static void SelectPreviousTitle() { SelectCell(Neighbour(-1), true); }
        public static void SelectNextComment() { SelectCell(Neighbour(1), false); }
        public static void SelectPreviousComment() { SelectCell(Neighbour(-1), false); }

        /// <summary>
        /// Title, then comment, then the next item's title.
        /// </summary>
        public static void SelectNextCell() {
            QueueItem current = CurrentItem;

            if (current != null && current.IsTitleSelected) {
                SelectCell(current, false);
            } else {
                SelectCell(Neighbour(current != null && current.IsCommentSelected ? 1 : 0), true);
            }
        }

        public static void SelectPreviousCell() {
            QueueItem current = CurrentItem;

            if (current != null && current.IsCommentSelected) {
                SelectCell(current, true);
            } else {
                SelectCell(Neighbour(-1), false);
            }
        }

        public static void DeleteSelections() {
            foreach (QueueItem item in SelectedItems.ToList()) {
                QueueItems.Remove(item);
                UniqueIdentifiers.Remove(item.ID);
            }

            ClearSelections();
            _LastSelectedItem = null;
            PublishingServices.Save();
        }

        public static void CopySelections() {
            _ClipboardItems.Clear();
            _ClipboardItems.AddRange(QueueItems.Where(item => item.IsSelected).Select(item => item.Serialize()));
        }

        public static void CutSelections() {
            CopySelections();
            DeleteSelections();
        }

        /// <summary>
        /// Pastes the copied items at the end of the queue.
        /// </summary>
        public static void AddCopiedItems() {
            Paste(QueueItems.Count);
        }

        public static void PasteSelectionsAbove(QueueItem item) {
            Paste(item == null ? QueueItems.Count : QueueItems.IndexOf(item));
        }

        public static void PasteSelectionsBelow(QueueItem item) {
            Paste(item == null ? QueueItems.Count : QueueItems.IndexOf(item) + 1);
        }

        /// <summary>
        /// Each paste makes new items (new ids, idle, not yet published) and selects them.
        /// </summary>
        static void Paste(int index) {
            List<QueueItem> pasted = new List<QueueItem>();

            foreach (XElement element in _ClipboardItems) {
                QueueItem item = new QueueItem();
                Guid id = item.ID;

                item.Reload(element);
                TryAddID(ref id);
                item.ID = id;
                item.State = ProcessingState.Idle;
                QueueItems.Insert(Math.Max(0, Math.Min(index + pasted.Count, QueueItems.Count)), item);
                pasted.Add(item);
            }

            ForceSelectedItems(pasted);
            PublishingServices.Save();
        }

        public static void SetTitle(string title) {
            foreach (QueueItem item in SelectedItems) {
                item.Title = title;
            }
        }

        public static void SetComment(string comment) {
            foreach (QueueItem item in SelectedItems) {
                item.Comment = comment;
            }
        }

        /// <summary>
        /// A choice of account made on one selected item is copied to the other selected items.
        /// </summary>
        public static void SetDestinations(AccountInfo accountInfo) {
            if (!SelectedItems.Any(item => item.Accounts.Contains(accountInfo))) {
                return;
            }

            foreach (QueueItem item in SelectedItems) {
                foreach (AccountInfo account in item.Accounts.Where(a => a.ID == accountInfo.ID && !a.IsReadOnly)) {
                    account.IsSelected = accountInfo.IsSelected;
                }
            }
        }

        public static void Load(XElement element) {
            if (element == null || element.Name.LocalName != "QueueItems") {
                return;
            }

            ClearSelections();
            QueueItems.Clear();

            foreach (XElement elem in element.Elements("queue_item")) {
                QueueItem item = new QueueItem();

                item.Reload(elem);

                Guid id = item.ID;
                TryAddID(ref id);
                item.ID = id;
                QueueItems.Add(item);
            }
        }

        public static XElement Serialize() {
            return (new XElement("QueueItems", QueueItems.Select(item => item.Serialize())));
        }
        #endregion Methods
    }
}
