// Stand-in for Components.UI.OAuthBrowser.OAuthBrowser (the sign-in browser): opens a page in the
// system's browser as its own process, reports when that process is open or gone, and gives the
// small helper pages the sign-in flows write (redirect the URL fragment to the local listener as
// a query, close the page, size the window then go to a page). It has no browser of its own.
using System;
using System.Diagnostics;

namespace Components.UI.OAuthBrowser
{
    public class OAuthBrowser
    {
        public enum eBrowser { Auto, Chrome, Internal, Periscope }

        public class BoolSelectionChangedEventArgs : EventArgs
        {
            public bool NewValue { get; private set; }

            public BoolSelectionChangedEventArgs(bool newValue)
            {
                NewValue = newValue;
            }
        }

        public event EventHandler<BoolSelectionChangedEventArgs> IsBrowserOpenChanged;

        /// <summary>
        /// The browser process of the last launch; null when the system handed the page to a
        /// browser that was already running.
        /// </summary>
        public Process BrowserProc { get; private set; }

        public void LaunchOrShowBrowser(string url, bool bAllowLocationOverride = false, eBrowser eBrowserToUse = eBrowser.Auto, bool OpenNewProcess = false, bool topmost = false)
        {
            if (!OpenNewProcess && BrowserProc != null && !BrowserProc.HasExited)
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                return;
            }
            Process proc = Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            BrowserProc = proc;
            if (proc == null)
                return;
            proc.EnableRaisingEvents = true;
            proc.Exited += (s, e) => IsBrowserOpenChanged?.Invoke(this, new BoolSelectionChangedEventArgs(false));
            IsBrowserOpenChanged?.Invoke(this, new BoolSelectionChangedEventArgs(true));
        }

        /// <summary>
        /// A page that sends the values of its URL fragment back to the same address as a query,
        /// so a local listener can read them.
        /// </summary>
        public string GetRedirectHTML()
        {
            return "<html><body><script>if (location.hash.length > 1) location.replace(location.pathname + '?' + location.hash.substring(1));</script></body></html>";
        }

        public string GetPageCloseHTML(eBrowser browser)
        {
            return "<html><body><script>window.open('', '_self', ''); window.close();</script></body></html>";
        }

        public string GetOpenResizeHTML(string url, int width, int height, eBrowser browser)
        {
            return string.Format("<html><body><script>window.resizeTo({0}, {1}); location.replace('{2}');</script></body></html>", width, height, url.Replace("'", "%27"));
        }
    }
}
