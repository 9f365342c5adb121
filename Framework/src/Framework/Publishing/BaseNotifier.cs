/*
 * Base for objects that raise PropertyChanged on the dispatcher of the thread that created them.
 * Subscribers added through the INotifyPropertyChanged event are tracked in a list, which drops
 * duplicate subscriptions and lets RemoveNotificationHandlers detach them all at once when
 * RemoveHandlers is set; the finalizer sets that flag and detaches. NotifyPropertyChanged calls
 * handlers directly on the owning thread and queues them with BeginInvoke from any other thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;

namespace Framework.Publishing {
    public abstract class BaseNotifier : INotifyPropertyChanged {
        #region Members
        /// <summary>
        /// Handlers added through the interface event, mirrored in PropertyChanged and guarded by
        /// SyncContext.
        /// </summary>
        List<PropertyChangedEventHandler> Handlers;
        #endregion Members

        #region Properties
        /// <summary>
        /// A public delegate field, so code that assigns to it directly bypasses the Handlers list
        /// and its duplicate check.
        /// </summary>
        public PropertyChangedEventHandler PropertyChanged;

        public Dispatcher Dispatcher { get; private set; }
        public bool ForceNotifications { get; set; }
        public bool IgnoreNotifications { get; set; }

        public bool RemoveHandlers { get; set; }

        public object SyncContext { get; set; }

        /// <summary>
        /// A handler already listed is ignored on add, and remove detaches only handlers that were
        /// added here.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add {
                lock (SyncContext) {
                    if (!Handlers.Contains(value)) {
                        Handlers.Add(value);
                        this.PropertyChanged += value;
                    }
                }
            }

            remove {
                lock (SyncContext) {
                    if (Handlers.Remove(value)) {
                        this.PropertyChanged -= value;
                    }
                }
            }
        }
        #endregion Properties

        #region Constructors
        protected BaseNotifier() {
            SyncContext = new object();
            // Captured once at construction; notifications raised on other threads are marshalled
            // to this dispatcher.
            Dispatcher = Dispatcher.CurrentDispatcher;
            RemoveHandlers = false;
            ForceNotifications = false;
            Handlers = new List<PropertyChangedEventHandler>();
        }
        #endregion Constructors

        #region Destructor
        ~BaseNotifier() {
            RemoveHandlers = true;

            RemoveNotificationHandlers();
        }
        #endregion Destructor

        #region Methods
        /// <summary>
        /// Does nothing when IgnoreNotifications is set, no handler is attached, or the name is
        /// null or empty; calls from other threads return before the handlers run.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null && !IgnoreNotifications) {
                if (!string.IsNullOrEmpty(propertyName)) {
                    var args = new PropertyChangedEventArgs(propertyName);

                    if (Dispatcher.CheckAccess()) {
                        this.PropertyChanged(this, args);
                    } else {
                        Dispatcher.BeginInvoke(this.PropertyChanged, this, args);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when RemoveHandlers is true; otherwise the call changes nothing.
        /// </summary>
        public virtual void RemoveNotificationHandlers() {
            if (RemoveHandlers) {
                lock (SyncContext) {
                    foreach (PropertyChangedEventHandler item in Handlers) {
                        this.PropertyChanged -= item;
                    }

                    Handlers.Clear();
                }
            }
        }
        #endregion Methods
    }
}
