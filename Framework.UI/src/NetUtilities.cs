using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Framework.UI
{
    /// <summary>
    /// Runs work on the application's UI thread, and small network and locale helpers.
    /// </summary>
    public static class NetUtilities
    {
        /// <summary>
        /// Set when the application is shutting down, so long-running loops can stop.
        /// </summary>
        public static bool ApplicationExited { get; set; }

        /// <summary>
        /// The application's dispatcher, or null when there is no application (or it is the
        /// calling thread's, so the work can run directly).
        /// </summary>
        private static Dispatcher OtherDispatcher
        {
            get
            {
                Application app = Application.Current;
                Dispatcher dispatcher = app != null ? app.Dispatcher : null;
                return dispatcher == null || dispatcher.CheckAccess() ? null : dispatcher;
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public static void InvokeIfNecessary(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = OtherDispatcher;
            if (dispatcher == null)
                action();
            else
                dispatcher.Invoke(action, priority);
        }

        public static void InvokeIfNecessary<T>(Action<T> action, T arg)
        {
            InvokeIfNecessary(() => action(arg));
        }

        public static void InvokeIfNecessary<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            InvokeIfNecessary(() => action(arg1, arg2));
        }

        public static void InvokeIfNecessary<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokeIfNecessary(() => action(arg1, arg2, arg3));
        }

        /// <summary>
        /// Runs the action now on the UI thread, or queues it there from another thread.
        /// </summary>
        public static void BeginInvokeIfNecessary(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Dispatcher dispatcher = OtherDispatcher;
            if (dispatcher == null)
                action();
            else
                dispatcher.BeginInvoke(action, priority);
        }

        public static void BeginInvokeIfNecessary<T>(Action<T> action, T arg)
        {
            BeginInvokeIfNecessary(() => action(arg));
        }

        /// <summary>
        /// This machine's first IPv4 address that is not loopback, or null.
        /// </summary>
        public static string GetLocalIPAddressString()
        {
            try
            {
                IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(x));
                return address != null ? address.ToString() : null;
            }
            catch (SocketException)
            {
                return null;
            }
        }

        /// <summary>
        /// Makes the culture named (e.g. "en-US") the current and default culture of the
        /// application's threads.
        /// </summary>
        public static void SetApplicationLocale(string locale)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(locale);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// Parses "address:port" (an IPv6 address in brackets) into an end point; null when the
        /// text is not one.
        /// </summary>
        public static IPEndPoint CreateIPEndPoint(string endPoint)
        {
            if (string.IsNullOrEmpty(endPoint))
                return null;
            int colon = endPoint.LastIndexOf(':');
            if (colon <= 0)
                return null;
            IPAddress address;
            int port;
            if (!IPAddress.TryParse(endPoint.Substring(0, colon).Trim('[', ']'), out address)
                || !int.TryParse(endPoint.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port)
                || port > IPEndPoint.MaxPort)
                return null;
            return new IPEndPoint(address, port);
        }
    }
}
