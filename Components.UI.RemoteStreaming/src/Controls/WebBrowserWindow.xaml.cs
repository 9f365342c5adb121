namespace Components.UI.RemoteStreaming.Controls
{
    using FrameWork.Win32Utilities;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for WebBrowserWindow.xaml
    /// Simple web browser for authentication purposes.
    /// </summary>
    public partial class WebBrowserWindow : Window
    {
        [DllImport("urlmon.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int URLDownloadToFile([MarshalAs(UnmanagedType.IUnknown)] object callerPointer,
            [MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPWStr)] string filePathWithName,
            int reserved, IntPtr callBack);

        private const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        #region Dummy Events

        /// <summary>
        /// Handlers added here are discarded, so subscribers are never called.
        /// </summary>
        public event NavigatedEventHandler NavigationEvent
        {
            add
            {
            }
            remove 
            { 
            }
        }

        /// <summary>
        /// Raised once the browser content has loaded and the title has been read
        /// </summary>
        public event LoadCompletedEventHandler LoadCompletedEvent;
        #endregion

        public WebBrowserWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Skipped in the designer, where the native call and event wiring are not wanted.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // clear cookies - otherwise WebBrowser is persisting login info
                ClearCookies();
                // LoadCompleted is attached only once the window has loaded.
                Loaded += OnLoaded;
            }
            
            base.OnInitialized(e);
        }

        /// <summary>
        /// Dispatch user defined navigation targets to the browser control.
        /// </summary>
        public void NavigateToUri(string uri)
        {
            Browser.Navigate(uri);
        }

        /// <summary>
        /// Passes a 4-byte int as the option buffer. A zero handle applies the option to the whole
        /// process, not only to this browser.
        /// </summary>
        public static unsafe bool ClearCookies()
        {
            int dwBufLen = (int)3;
            int optToClear = INTERNET_OPTION_SUPPRESS_BEHAVIOR;
            // Taking the local's address needs the unsafe context. The pointer is only valid for
            // the duration of this call.
            IntPtr ptrBuf = new IntPtr(&dwBufLen);
            return InternetSetOption(IntPtr.Zero, optToClear, ptrBuf, 4);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Browser.LoadCompleted += OnBrowserDocLoaded;
        }

        /// <summary>
        /// Event handler which fires when the content on the web browser is loaded,
        /// extracts our javascript title and sets our local value as well.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBrowserDocLoaded(object sender, NavigationEventArgs e)
        {
            // clear previous title
            Title = string.Empty;
            // The title is reset first, so a failed read leaves it empty rather than showing the
            // previous page's title.
            if (Browser != null && Browser.Document != null)
            {
                try
                {
                    // Reads the title through script in the page.
                    Title = (string)Browser.InvokeScript("eval", new object[] { "document.title.toString()" });
                }
                catch (Exception ex)
                {
                    Utilities.FrameworkDebugOutput("BroswerWindow - excption: " + ex.Message, "youtube");
                }
                try
                {
                    // For some documents, the above call simply won't work... but the .title property works, although
                    // it does not work in the query above.  Why?  Who knows, it just doesn't.  God does not play dice, indeed.
                    if (string.IsNullOrEmpty(Title) == true)
                    {
                        var t = Browser.Document.GetType();
                        t.GetProperties();
                        PropertyInfo outerHtml = t.GetProperty("title");

                        if (outerHtml != null)
                            Title = (string)outerHtml.GetValue(Browser.Document);
                    }
                }
                catch (Exception ex)
                {
                    Utilities.FrameworkDebugOutput("BroswerWindow - excption: " + ex.Message, "youtube");
                }
            }

            //fire event if anyone is connected
            LoadCompletedEvent?.Invoke(sender, e);
        }
    }
}
