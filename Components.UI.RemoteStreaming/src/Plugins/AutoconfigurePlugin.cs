/*
 * Configures a stream preset from a profile file that a service provides. Autoconfigure stores the
 * caller's callback and opens the service page in a browser on a separate STA thread. AutoDownload
 * fetches a file into the temp folder while a progress dialog tracks it, and ProgressChanged and
 * Completed are the download's event handlers. Completed parses the XML for the RTMP URL, the
 * stream name and the metadata credentials, then deletes the file. It then writes those values
 * into the preset being edited and reports to the stored callback. m_progressdialog and webClient
 * hold the one download in flight, so a second AutoDownload cancels the first.
 */
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.WindowedControls;
using FrameWork.Win32Utilities;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Framework.UI.Localization;
using Components.UI.RemoteStreaming.Items;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Net.Security;
using System.IO;
using System.Net;
using Components.UI.OAuthBrowser;

namespace Components.UI.RemoteStreaming.Plugins
{
    public abstract class AutoconfigurePlugin : Plugin
    {
        /// <summary>
        /// Holds the WebClient, or the cookie-aware subclass, of the current download; it is stored
        /// as object and cast at each use, and every AutoDownload call replaces it.
        /// </summary>
        private object webClient;
        /// <summary>
        /// Non-null while a download is in progress: AutoDownload treats a non-null value as a
        /// duplicate request, and Completed closes the dialog and clears the field.
        /// </summary>
        private ProgressDialog m_progressdialog;

        public abstract string AutoConfigURL { get; }

        public override string InfoText
        {
            get
            {
                return string.Format(LocalizedString.GetStringResource("SP_Msg_Sign_Up"), Name);
            }
        }

        public override bool AllowMultiChannelSelections
        {
            get
            {
                return true;
            }
        }

        public override string UsernameLabel
        {
            get { return "Stream Username"; }
        }

        public override string PasswordLabel
        {
            get { return "Stream Password"; }
        }

        public override System.Collections.ObjectModel.ObservableCollection<Items.SelectableItem> SelectableItemCollection
        {
            get;
            protected set;

        }

        public AuthenticationResultEvent AutoconfigCallback { get; set; }


        /// <summary>
        /// The same name is used for the download target and for the path Completed reads and
        /// deletes, so both stay in step only while they share this constant.
        /// </summary>
        private const string m_defaultDownloadFilename = "tricaster.xml";

        public AutoconfigurePlugin()
        {
            SelectableItemCollection = new System.Collections.ObjectModel.ObservableCollection<Items.SelectableItem>();
        }

        /// <summary>
        /// Only stores the callback and opens the browser; no result is reported here. The stored
        /// AutoconfigCallback is what Completed invokes once a later download has been parsed. With
        /// a null callback nothing is launched, but AutoconfigCallback is still overwritten with
        /// null.
        /// </summary>
        public override void Autoconfigure(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            AutoconfigCallback = callback;

            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
            {
                if (callback != null)
                {
                    Thread background = new Thread(new ThreadStart(delegate
                    {
                        Browser.LaunchOrShowBrowser(AutoConfigURL);
                    }));

                    background.IsBackground = true;
                    background.Name = "Autoconfig";

                    // The apartment state must be set before Start. IsBackground keeps this thread
                    // from holding the process open.
                    background.SetApartmentState(ApartmentState.STA);
                    background.Start();
                }
            }
        }

        public override bool PostStartAPIExec(StreamConnectionPreset preset)
        {
            return true;
        }


        public override bool PostStopAPIExec(StreamConnectionPreset preset, bool StopResult)
        {
            return true;
        }

        public override void AutoDownload(string DownloadURL, string UserAgent, string Headers, string CookieData)
        {
            string downloadpath = GetDownloadPath();

            // Handlers are detached before CancelAsync so the cancelled download's completion
            // never reaches Completed, which would otherwise close the new dialog that is created
            // below.
            if (m_progressdialog != null)
            {
                Utilities.FrameworkDebugOutput("WebAPI: duplicate request. Canceling first request.", "AUTODL");

                if (webClient != null)
                {
                    ((WebClient)webClient).DownloadFileCompleted -= new AsyncCompletedEventHandler(Completed);
                    ((WebClient)webClient).DownloadProgressChanged -= new System.Net.DownloadProgressChangedEventHandler(ProgressChanged);
                    ((WebClient)webClient).CancelAsync();
                }

                m_progressdialog.Close();
                m_progressdialog = null;
            }

            Uri _URL = new Uri(DownloadURL);

            System.Net.CookieContainer cookie_container = null;

            // The cookies arrive as one header-style string, and CookieContainer.SetCookies
            // expects commas between cookies, so "a=1; b=2" is passed as "a=1, b=2", scoped to the
            // download URL.
            if (CookieData.Length > 0)
            {
                cookie_container = new System.Net.CookieContainer();

                string unparsedCookies = CookieData.ToString();

                cookie_container.SetCookies(_URL, unparsedCookies.Replace(';', ','));
            }

            // With cookies, the cookie-aware client sends them with the request; without cookies,
            // a plain WebClient is used.
            if (cookie_container != null)
            {
                webClient = new Plugin.CookieAwareWebClient(cookie_container);
            }
            else
            {
                webClient = new WebClient();
            }

            // The certificate callback is added to the process-wide ServicePointManager. Both
            // handlers are attached before DownloadFileAsync runs, so no progress or completion
            // event is missed.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(bypassAllCertificateStuff);
            ((WebClient)webClient).DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            ((WebClient)webClient).DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(ProgressChanged);

            // The dialog is shown modeless and topmost; ProgressChanged polls its cancel flag.
            m_progressdialog = new ProgressDialog();
            m_progressdialog.Width = 400;
            m_progressdialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            m_progressdialog.Title = Framework.UI.Localization.LocalizedString.GetStringResource("Downloading");
            m_progressdialog.Message = Framework.UI.Localization.LocalizedString.GetStringResource("Downloading") + " \"" + m_defaultDownloadFilename + "\"";
            m_progressdialog.ProgressVisibility = System.Windows.Visibility.Visible;
            m_progressdialog.Topmost = true;
            m_progressdialog.Show();

            ((WebClient)webClient).Headers.Add("Accept: text/html, application/xhtml+xml, */*");

            // A user-agent header is sent only when a non-empty value is given.
            if (!string.IsNullOrEmpty(UserAgent))
                ((WebClient)webClient).Headers.Add("user-agent", UserAgent);

            ((WebClient)webClient).DownloadFileAsync(new Uri(DownloadURL), downloadpath + "\\" + m_defaultDownloadFilename);
        }

        /// <summary>
        /// Returns true only when the platform reported SslPolicyErrors.None, so any name mismatch
        /// or chain error rejects the server certificate.
        /// </summary>
        private static bool bypassAllCertificateStuff(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Runs for each progress report and sets the percentage through the application
        /// dispatcher, because the dialog is a window. The null check inside the delegate covers a
        /// dialog that was cleared before the delegate ran.
        /// </summary>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                if (m_progressdialog != null)
                {
                    m_progressdialog.Percent = e.ProgressPercentage;
                }
            }));

            // Once the user asks to cancel, CancelAsync ends the download, and Completed then sees
            // Cancelled and returns without parsing or calling back.
            if (m_progressdialog != null && m_progressdialog.cancel)
            {
                ((WebClient)sender).CancelAsync();
            }
        }

        /// <summary>
        /// Detaches both handlers first. A new delegate for the same method and instance compares
        /// equal, so -= removes the ones AutoDownload added.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).DownloadFileCompleted -= new AsyncCompletedEventHandler(Completed);
            ((WebClient)sender).DownloadProgressChanged -= new System.Net.DownloadProgressChangedEventHandler(ProgressChanged);

            if (m_progressdialog != null)
            {
                // Holds the dialog open for half a second on the thread that raised the event
                // before closing it.
                System.Threading.Thread.Sleep(500);
                m_progressdialog.Close();
                m_progressdialog = null;
            }

            // A cancelled download ends here: nothing is parsed and no callback is made.
            if (e.Cancelled)
                return;

            Utilities.FrameworkDebugOutput("WebAPI: Download complete.", "AUTODL");

            string Username = string.Empty;
            string Password = string.Empty;
            string Message = string.Empty;
            string streamURL = string.Empty, streamID = string.Empty;
            bool bSucceeded = true;
            string streamstarturl = string.Empty, streamstopurl = string.Empty;
            string xmlPath = this.GetDownloadPath() + "\\" + m_defaultDownloadFilename;

            // An error while downloading, loading or parsing is reported as a failure. Fields not
            // found stay empty.
            try
            {
                // Rethrowing a download error sends it to the catch, so its message becomes the
                // failure message passed to the callback.
                if (e.Error != null)
                    throw e.Error;

                XElement xmlConfigFile = XElement.Load(xmlPath);

                // Only two roots qualify for the RTMP fields: flashmedialiveencoder_profile, or
                // encoder_profile whose source attribute is wowza_v1, both compared
                // case-insensitively. Any other root leaves streamURL and streamID empty, but the
                // metadata below is still read.
                bool bParsed = false;
                if (string.Compare(xmlConfigFile.Name.LocalName, "flashmedialiveencoder_profile", true) == 0)
                {
                    bParsed = true;
                }
                else if (string.Compare(xmlConfigFile.Name.LocalName, "encoder_profile", true) == 0 && xmlConfigFile.Attribute("source") != null)
                {
                    if (string.Compare(xmlConfigFile.Attribute("source").Value.ToString(), "wowza_v1", true) == 0)
                    {
                        bParsed = true;
                    }
                }

                if ((bParsed) && (xmlConfigFile.Element("output") != null))
                {
                    XElement outputElement = xmlConfigFile.Element("output");
                    if ((outputElement != null) && (outputElement.Element("rtmp") != null))
                    {
                        XElement rtmpElement = outputElement.Element("rtmp");
                        if (rtmpElement != null)
                        {
                            if (rtmpElement.Element("url") != null)
                            {
                                streamURL = rtmpElement.Element("url").Value.ToString();
                            }
                            if (rtmpElement.Element("stream") != null)
                            {
                                streamID = rtmpElement.Element("stream").Value.ToString();
                            }
                        }
                    }
                }

                // Metadata is read for any root. Every entry under any metadata element that has
                // both a key and a value is checked, and a later entry with the same key
                // overwrites an earlier one. Keys match case-insensitively, so TRICASTER_USER also
                // sets Username.
                var tags = xmlConfigFile.Descendants("metadata").Descendants("entry").Select(p => p);

                foreach (XElement tag in tags)
                {
                    if ((tag.Element("key") != null) && (tag.Element("value") != null))
                    {
                        string itemKey = tag.Element("key").Value.ToString().ToLower();
                        string itemValue = tag.Element("value").Value.ToString();

                        if (string.Compare(itemKey, "tricaster_user", true) == 0)
                        {
                            Username = itemValue;
                        }
                        else if (string.Compare(itemKey, "tricaster_auth", true) == 0)
                        {
                            Password = itemValue;
                        }
                        else if (string.Compare(itemKey, "tricaster_start_stream_url", true) == 0)
                        {
                            streamstarturl = itemValue;
                        }
                        else if (string.Compare(itemKey, "tricaster_stop_stream_url", true) == 0)
                        {
                            streamstopurl = itemValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bSucceeded = false;
                Message = ex.Message;
            }
            finally
            {
                // The downloaded file is removed whether parsing succeeded or failed.
                if (File.Exists(xmlPath))
                    File.Delete(xmlPath);
            }

            // Takes the dispatcher of the thread running Completed; Invoke runs the action on it
            // and waits for it to finish.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            Action<AuthenticationResultArgs> action = delegate (AuthenticationResultArgs result)
            {
                // Nothing is written, and the callback is not called, unless a preset is marked as
                // being edited. When one is, the callback runs on both success and failure. The
                // preset's fields are overwritten only on success and only when the identifier
                // matches a preset in the collection, and values missing from the file are written
                // as empty strings.
                if (StreamingConfiguration.EditedPresetIdentifier != Guid.Empty)
                {
                    StreamConnectionPreset connectionPreset =
                                    (from item in StreamingConfiguration.ConnectionPresetCollection where item.Identifier == StreamingConfiguration.EditedPresetIdentifier
                                     select item).FirstOrDefault();

                    if (result.IsSuccessful &&  connectionPreset != null)
                    {
                        connectionPreset.Username = Username;
                        connectionPreset.Password = Password;
                        connectionPreset.StreamID = streamID;
                        connectionPreset.BroadcastURL = streamURL;
                        connectionPreset.StartStreamURL = streamstarturl;
                        connectionPreset.StopStreamURL = streamstopurl;
                    }
                    AutoconfigCallback(this, result);
                }
            };
            dispatcher.Invoke(action,DispatcherPriority.Background, new AuthenticationResultArgs(Message, bSucceeded));
        }

        /// <summary>
        /// Returns the temp folder. If that is empty, it returns the Download Directory value from
        /// the current user's Internet Explorer registry key. A trailing backslash is added, so
        /// "C:\Temp" becomes "C:\Temp\". Any exception is swallowed, and the path as far as it got
        /// is returned.
        /// </summary>
        private string GetDownloadPath()
        {
            string downloadpath = string.Empty;

            try
            {
                downloadpath = System.IO.Path.GetTempPath();
                if (string.IsNullOrEmpty(downloadpath))
                {

                    RegistryKey registry = Registry.CurrentUser;
                    registry = registry.OpenSubKey(@"Software\Microsoft\Internet Explorer", true);

                    if (registry != null)
                    {
                        downloadpath = (string)registry.GetValue("Download Directory");
                    }
                }
                if (!downloadpath.EndsWith("\\"))
                    downloadpath = downloadpath + "\\";
            }
            catch { }

            return downloadpath;

        }
    }
}
