using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace Components.UI.Macros
{
    /// <summary>
    /// Base of the macro model objects: guarded fields (SyncObject) and PropertyChanged raised on
    /// the dispatcher of the thread that built the object.
    /// </summary>
    public abstract class BaseNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public object SyncObject { get; private set; }
        public bool ForceNotification { get; set; }
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Set while the object only moves within a collection: RemoveNotificationHandler then
        /// keeps the handlers.
        /// </summary>
        public bool IgnoreRemoveHandlers { get; set; }

        protected BaseNotifier()
        {
            this.SyncObject = new object();
            this.Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler == null || string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            var args = new PropertyChangedEventArgs(propertyName);
            if (this.Dispatcher.CheckAccess())
            {
                handler(this, args);
            }
            else
            {
                this.Dispatcher.BeginInvoke(handler, this, args);
            }
        }

        /// <summary>
        /// Detaches every PropertyChanged handler, unless IgnoreRemoveHandlers is set.
        /// </summary>
        public void RemoveNotificationHandler()
        {
            if (this.IgnoreRemoveHandlers)
            {
                return;
            }
            this.PropertyChanged = null;
        }
    }
}
