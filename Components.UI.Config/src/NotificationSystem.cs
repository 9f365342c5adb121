using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace Components.UI.Config {
    /// <summary>
    /// The notification centre: messages from any thread are queued, newest first, in
    /// MessageQueue, which the notification views show. The queue is changed on the
    /// application's thread when there is one.
    /// </summary>
    public class NotificationSystem {
        public static NotificationSystem Instance { get; } = new NotificationSystem();

        public ObservableCollection<NotificationMessage> MessageQueue { get; } = new ObservableCollection<NotificationMessage>();

        public void AddMessage(string message, PriorityLevel priority = PriorityLevel.Normal, object imageThumb = null) {
            Queue(new NotificationMessage(message, priority, null, imageThumb), false);
        }

        /// <summary>
        /// Adds a message about a file, with its thumbnail. With removeExisting, earlier messages
        /// about the same file go. A file without a thumbnail is of a type the views cannot show
        /// and is only reported with showUnsupportedFileType.
        /// </summary>
        public void AddMessage(string message, string filePath, object imageThumb, bool removeExisting = true, bool showUnsupportedFileType = false) {
            if (imageThumb == null && !showUnsupportedFileType)
                return;
            Queue(new NotificationMessage(message, PriorityLevel.Normal, filePath, imageThumb), removeExisting);
        }

        /// <summary>Reports how long the start-up took, with the product and its versions.</summary>
        public void StartBootTimer(DateTime startupTime, string productName, string version, string ndiVersion, string brand) {
            TimeSpan bootTime = DateTime.Now - startupTime;
            AddMessage(string.Format("{0} {1} {2} (NDI {3}) started in {4:0.0} s", brand, productName, version, ndiVersion, bootTime.TotalSeconds),
                       PriorityLevel.About);
        }

        public void RemoveMessage(int index) {
            OnQueueThread(() => MessageQueue.RemoveAt(index));
        }

        public void ClearMessageQueue() {
            OnQueueThread(() => MessageQueue.Clear());
        }

        public void MarkAllRead() {
            OnQueueThread(() => {
                foreach (NotificationMessage message in MessageQueue)
                    message.IsRead = true;
            });
        }

        void Queue(NotificationMessage message, bool removeExisting) {
            OnQueueThread(() => {
                if (removeExisting && message.FilePath != null) {
                    foreach (NotificationMessage old in MessageQueue.Where(m => string.Equals(m.FilePath, message.FilePath, StringComparison.OrdinalIgnoreCase)).ToList())
                        MessageQueue.Remove(old);
                }
                MessageQueue.Insert(0, message);
            });
        }

        void OnQueueThread(Action action) {
            Dispatcher dispatcher = WpfApplication.Dispatcher();
            if (dispatcher == null || dispatcher.CheckAccess()) {
                lock (MessageQueue)
                    action();
            }
            else
                dispatcher.BeginInvoke(action);
        }
    }

    /// <summary>One message of the notification centre.</summary>
    public class NotificationMessage {
        public NotificationMessage(string message, PriorityLevel priority, string filePath, object thumbnail) {
            Message = message;
            Priority = priority;
            FilePath = filePath;
            Thumbnail = thumbnail;
        }

        public string Message { get; }
        public PriorityLevel Priority { get; }
        /// <summary>The file the message is about, or null.</summary>
        public string FilePath { get; }
        public object Thumbnail { get; }
        public bool IsRead { get; set; }

        public override string ToString() {
            return Message;
        }
    }
}
