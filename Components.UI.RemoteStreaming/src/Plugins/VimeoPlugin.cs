/*
 * Connects a streaming preset to Vimeo live events: it signs the user in through a browser OAuth
 * flow, lists the account's live videos as channels, and turns the chosen channel into an RTMP
 * broadcast URL and stream key. AuthenticatePreset and Refresh run their network work on
 * background STA threads and hand results back through the caller's Dispatcher, so channel
 * collections are only changed on that thread. GenerateBroadcastUrl creates or reuses a live
 * video, pushes the preset's title, description and privacy to it, then readies it and polls until
 * Vimeo reports it ready. PostStopAPIExec marks the video done and clears its ID, so the next
 * "Stream now" broadcast creates a fresh video. The listener field is shared between the sign-in
 * thread and the browser-close handlers, which close it to end a pending wait.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

using Components.UI.Config;
using Components.UI.OAuthBrowser;
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Win32Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// Vimeo plugin. Every API call sends the token as a bearer header and asks for one fixed API
    /// version through the Accept header, so the response shapes read here stay stable.
    /// </summary>
    public sealed class VimeoPlugin : ViewModels.Plugin
    {
        /// <summary>
        /// Live quota numbers read by GetUserQuota from the live_quota object of the /me response.
        /// A failed or empty response leaves every field at zero.
        /// </summary>
        private class UserQuota
        {
            public long Streams_max;
            /// <summary>
            /// The callers check this field first, then Time_month_remaining; a value of zero or
            /// below counts as exhausted.
            /// </summary>
            public long Streams_remaining;
            public long Time_event_max;
            public long Time_month_max;
            public long Time_month_remaining;
        }

        /// <summary>
        /// Body of the authorization-code exchange. The property names are kept in lower case
        /// because JsonConvert serializes them as the JSON field names the token endpoint reads.
        /// </summary>
        class TokenRequest
        {
            public string grant_type { get; set; }
            public string code { get; set; }
            public string redirect_uri { get; set; }
        }

        /// <summary>
        /// Both flags are reset at the start of every GetUserQuota call and then set from its
        /// result, so they describe only the most recent quota check.
        /// </summary>
        private bool QuotaExceeded = false;
        private bool NoLiveAccess = false;

        /// <summary>
        /// The client ID goes into the authorize URL, and together with the secret it forms the
        /// Basic authorization header of the token exchange.
        /// </summary>
        private const string ClientID = @"YOUR_VIMEO_CLIENT_ID";
        private const string ClientSecret = @"YOUR_VIMEO_CLIENT_SECRET";
        /// <summary>
        /// The same redirect URI is sent to the authorize endpoint and again in the token request;
        /// the token exchange depends on the two matching.
        /// </summary>
        private const string RedirectUrl = @"https://www.vendor.example/oauth/";
        /// <summary>
        /// Relative resource URIs returned by the API, such as "/videos/123", are appended to this
        /// root to build request URLs.
        /// </summary>
        private const string APIRoot = @"https://api.vimeo.com";

        /// <summary>
        /// Local HTTP listener that receives the OAuth redirect. It is set only while a sign-in is
        /// running, and any of the close handlers may stop and null it to unblock the waiting
        /// sign-in thread.
        /// </summary>
        private HttpListener listener = null;

        #region Plugin Implementation

        public override string Name
        {
            get { return "Vimeo"; }
        }

        /// <summary>
        /// Always reports this plugin as a default choice.
        /// </summary>
        public override bool IsTCDefault
        {
            get { return true; }
        }

        public override string SelectableItemName
        {
            get { return "Select an event"; }
        }

        public override string InfoText
        {
            get { return string.Format(Framework.UI.Localization.LocalizedString.GetStringResource("SP_Msg_Sign_Up2"), Name); }
        }

        /// <summary>
        /// Only one channel can be selected per preset.
        /// </summary>
        public override bool AllowMultiChannelSelections
        {
            get { return false; }
        }

        public override string SignUpUrl
        {
            get { return "http://www.vimeo.com/"; }
        }

        /// <summary>
        /// A new Guid is built on every call, but from the same string, so every instance compares
        /// equal.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("38CC4BAF-90EF-45D2-B0F5-856C2399B827"); }
        }

        public override System.Collections.ObjectModel.ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }
        /// <summary>
        /// Always asks for a browser prompt, because sign-in runs through an external browser.
        /// </summary>
        public override bool BrowserPompt
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fills the privacy choices. Each Value is sent unchanged as the privacy.view field by
        /// UpdateVideoFields, and the Name of the password entry is what OnSelectableItemChanged
        /// compares against.
        /// </summary>
        public VimeoPlugin()
                :
            base()
        {
            try
            {

                SelectableItemCollection = new System.Collections.ObjectModel.ObservableCollection<Items.SelectableItem>
                    {
                        new Items.VimeoSelectableItem(){Name = "Anyone can see this", Value = "anybody"},
                        new Items.VimeoSelectableItem(){Name = "Only people I follow", Value = "contacts"},
                        new Items.VimeoSelectableItem(){Name = "Only people with a password", Value = "password"},
                        new Items.VimeoSelectableItem(){Name = "Only I can see this", Value = "nobody"}                        
                    };

            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Subscribes the plugin to the preset's channel, privacy-item and browser-state events.
        /// The browser's open state is forwarded to the preset, and from the preset back to
        /// OnBrowserOpenchanged, so closing the browser stops a pending OAuth listener.
        /// </summary>
        public override void InitializeConnection(StreamConnectionPreset preset)
        {
            preset.IsChannelChanged += OnChannelSelectionChanged;
            preset.IsSelectableItemChanged += OnSelectableItemChanged;
            Browser.IsBrowserOpenChanged += preset.OnBrowserOpenChanged;
            preset.IsBrowserOpenChanged += OnBrowserOpenchanged;
        }

        /// <summary>
        /// In GetVideoList, RefreshToken holds the event name and Foramt holds its description, so
        /// picking a channel copies the event's name and description into the preset's Title and
        /// Description.
        /// </summary>
        private void OnChannelSelectionChanged(object sender, ChannelSelectionChangedEventArgs e)
        {
            if (((StreamConnectionPreset)sender).SelectedChannel != null)
            {
                ((StreamConnectionPreset)sender).Title = e.NewValue.RefreshToken;
                ((StreamConnectionPreset)sender).Description = e.NewValue.Foramt;
            }
        }

        /// <summary>
        /// Shows the password control only while the selected privacy option is the password entry;
        /// the comparison is on the exact display name.
        /// </summary>
        private void OnSelectableItemChanged(object sender, SelectableItemChangedEventArgs e)
        {
            ((StreamConnectionPreset)sender).IsCtrlVisible = e.NewValue.Name == "Only people with a password";
        }

        /// <summary>
        /// Runs the OAuth authorization-code flow on a background thread. It opens the browser at
        /// the authorize URL, waits on a local listener for the redirect, exchanges the code for a
        /// token, checks the live quota, then loads the channel list and calls back on the caller's
        /// dispatcher. A null preset or a null callback means nothing runs and the callback is
        /// never called.
        /// </summary>
        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            if (preset == null)
            {
                return;
            }
            StreamConnectionPreset connectionPreset = preset;
            string errorMessage = string.Empty;
            bool isAuthenticated = false;
            // The dispatcher of the calling thread is captured here so the worker thread can later
            // run the result action back on it.
            if ((Dispatcher.CurrentDispatcher != null) && (!Dispatcher.CurrentDispatcher.HasShutdownStarted) && (callback != null))
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

                // ServicePointManager settings are process-wide, so this protocol choice applies
                // to every later web request in the process, not only to Vimeo calls.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // STA background thread named for the plugin; being a background thread, it does
                // not keep the process alive while it is blocked waiting for the redirect.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        string code = string.Empty;

                        string response;

                        List<PluginChannel> selectableChannels = null;

                        // Uri.EscapeDataString turns the spaces between scope names into %20, so
                        // the four scopes travel as one query value.
                        string scope = Uri.EscapeDataString("public private edit upload");
                        // A fresh random state per sign-in: a Guid with its dashes removed leaves
                        // 32 hex characters. The redirect is accepted only if it echoes this value
                        // back.
                        string state = Guid.NewGuid().ToString().Replace("-", "");

                        // Listens on port 8080 under /oauth/ for any host name; the "+" wildcard
                        // needs the matching URL reservation to start.
                        string prefix = string.Format("http://+:{0}/oauth/", 8080);

                        string authUrl = "https://api.vimeo.com/oauth/authorize?client_id=" + ClientID + "&response_type=code&redirect_uri=" + RedirectUrl + "&scope=" + scope + "&state=" + state;

                        // HTML sent back when the redirect arrives without a query string; the
                        // two-pass loop below expects it to lead the browser to a second request
                        // that carries the parameters.
                        string channelHTML = Browser.GetRedirectHTML();

                        // Page shown after the code is received; when it is empty, the browser
                        // window is closed instead.
                        string doneHTML = Browser.GetPageCloseHTML(OAuthBrowser.OAuthBrowser.eBrowser.Chrome);

                        // Assigned to the shared field so the browser-close handlers can stop it;
                        // the finally block nulls it again.
                        using (listener = new HttpListener())
                        {
                            try
                            {
                                listener.Prefixes.Add(prefix);
                                listener.Start();

                                // Kept in a local so exactly the same delegate can be removed from
                                // Exited after the loop.
                                EventHandler handler = OnBrowserClosed;

                                // Launched before subscribing to Exited, so the browser process
                                // exists when the handler is attached.
                                Browser.LaunchOrShowBrowser(authUrl, false, OAuthBrowser.OAuthBrowser.eBrowser.Chrome, true, true);

                                Browser.BrowserProc.Exited += handler;

                                // At most two requests are served: for example, a first request
                                // with no query gets channelHTML and continues, and a second
                                // carrying code and state ends the loop. A third request is never
                                // read.
                                int retries = 2;

                                while (retries-- > 0)
                                {
                                    if (listener == null || !listener.IsListening)
                                        break;

                                    // Blocks until a request arrives. When a close handler stops
                                    // the listener, this call throws and the outer catch ends the
                                    // wait with code still empty.
                                    HttpListenerContext ctx = listener.GetContext();
                                    if (ctx != null)
                                    {
                                        NameValueCollection coll = ctx.Request.QueryString;

                                        // An empty query string means the parameters have not
                                        // reached the listener yet, so only the redirect page is
                                        // returned and the loop waits again.
                                        if (coll.Count == 0)
                                        {
                                            using (StreamWriter writer = new StreamWriter(ctx.Response.OutputStream))
                                            {
                                                writer.WriteLine(channelHTML);
                                                writer.Flush();
                                                ctx.Response.OutputStream.Close();

                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(doneHTML))
                                            {
                                                using (StreamWriter writer = new StreamWriter(ctx.Response.OutputStream))
                                                {
                                                    writer.WriteLine(doneHTML);
                                                    writer.Flush();

                                                    try
                                                    {
                                                        // The short pause gives the browser time to read the
                                                        // closing page before the response stream is closed;
                                                        // an error while closing is ignored.
                                                        Thread.Sleep(500);

                                                        ctx.Response.OutputStream.Close();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Browser.BrowserProc.CloseMainWindow();
                                            }

                                            // The code is taken only when the returned state, cut
                                            // at its first "?", equals the state that was sent.
                                            // For example, a returned state "abc?x" is compared as
                                            // "abc". A state mismatch leaves code empty.
                                            code = string.Equals((coll["state"] ?? string.Empty).Split('?')[0], state, StringComparison.Ordinal)
                                                ? coll.AllKeys.ToDictionary(k => k, k => coll[k])["code"]
                                                : string.Empty;

                                            // Anything from a "?" onward is cut off the code too:
                                            // "xyz?foo" becomes "xyz".
                                            if (!string.IsNullOrEmpty(code) && code.Contains("?"))
                                            {
                                                int index = code.IndexOf("?");
                                                    code = code.Substring(0, index);
                                            }

                                            // Any request that carries a query ends the loop,
                                            // whether or not a code was accepted.
                                            break;
                                        }
                                    }
                                }

                                // Detaches the exit handler so a later browser exit cannot close a
                                // listener that belongs to another sign-in.
                                if (Browser.BrowserProc != null)
                                {
                                    Browser.BrowserProc.Exited -= handler;
                                }
                            }
                            catch 
                            {
                            }
                            finally
                            {
                                // Stops and closes the listener on every path, then nulls the
                                // shared field. An ObjectDisposedException means a close handler
                                // has already closed it.
                                if (listener != null)
                                {
                                    try
                                    {
                                        if (listener.IsListening)
                                        {
                                            listener.Stop();
                                        }

                                        listener.Close();
                                    }
                                    catch (System.ObjectDisposedException)
                                    {
                                    }
                                    finally
                                    {
                                        listener = null;
                                    }
                                }
                            }
                        }

                        // Exchanges the authorization code for an access token with a JSON POST
                        // that carries the same redirect URI and Basic client credentials.
                        if (!string.IsNullOrEmpty(code))
                        {
                            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://api.vimeo.com/oauth/access_token");

                            var jsonRequest = new TokenRequest { grant_type = "authorization_code", code = code, redirect_uri = RedirectUrl };
                            var input = JsonConvert.SerializeObject(jsonRequest);
                            var data = new UTF8Encoding().GetBytes(input);

                            // HTTP Basic credentials: the Base64 of "clientId:clientSecret"
                            // encoded as UTF-8.
                            request.Headers.Add("Authorization", "basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(ClientID + ":" + ClientSecret)));
                            request.Method = "POST";
                            request.ContentType = "application/json";
                            request.ContentLength = data.Length;

                            // The request body is written and closed before GetResponse sends the
                            // request; ContentLength must match the byte count written.
                            var stream = request.GetRequestStream();
                            stream.Write(data, 0, data.Length);

                            stream.Close();

                            try
                            {
                                using (WebResponse authResponse = request.GetResponse())
                                {
                                    string resultString = string.Empty;

                                    using (var reader = new StreamReader(authResponse.GetResponseStream()))
                                    {
                                        JObject validateToken;
                                        response = reader.ReadToEnd();

                                        validateToken = JObject.Parse(response);

                                        // The token is stored on the preset straight away; the
                                        // preset counts as authenticated only when the token is
                                        // not empty.
                                        preset.AuthToken = validateToken["access_token"].ToString();

                                        if (!string.IsNullOrEmpty(preset.AuthToken))
                                            isAuthenticated = true;
                                    }
                                }
                            }
                            catch
                            {
                                // Any failure in the exchange or in parsing reports the same
                                // message and leaves the preset unauthenticated.
                                errorMessage = "Unable to get access token.";
                            }
                        }
                        else if (string.IsNullOrEmpty(errorMessage))
                        {
                            // With no code (the browser was closed, the state did not match, or
                            // the listener failed), a generic connection error is reported unless
                            // an earlier one is already set.
                            errorMessage = string.Format("Unable to connect to {0}", Name);
                        }

                        // Quota problems only set an error message; isAuthenticated stays true, so
                        // the channel list is still loaded.
                        if (isAuthenticated)
                        {
                            //Check for remaining streams
                            UserQuota quota = GetUserQuota(preset.AuthToken);

                            if (quota.Streams_remaining <= 0)
                            {
                                QuotaExceeded = true;
                                errorMessage = "Max streams already Active.";
                            }
                            else if (quota.Time_month_remaining <= 0)
                            {
                                QuotaExceeded = true;
                                errorMessage = "Account quota has been reached.";
                            }

                            // A basic account combined with an exceeded quota gets the
                            // no-live-access message in place of the quota message.
                            if (QuotaExceeded && NoLiveAccess)
                            {
                                errorMessage = "This account does not support live streaming.";
                            }
                        }

                        // Runs on the captured dispatcher. It clears the channel list, loads the
                        // videos when authenticated, selects the first one, and then hands the
                        // result to the callback.
                        Action<AuthenticationResultArgs> action = result =>
                        {
                            connectionPreset.PluginChannelCollection.Clear();

                            if (isAuthenticated)
                            {
                                // GetVideoList makes blocking web requests while running on the
                                // dispatcher thread.
                                selectableChannels = GetVideoList(preset);
                            }

                            if (selectableChannels != null)
                            {
                                foreach (PluginChannel item in selectableChannels)
                                {
                                    connectionPreset.PluginChannelCollection.Add(item);
                                }

                                connectionPreset.SelectedChannel = connectionPreset.PluginChannelCollection.FirstOrDefault();
                            }

                            callback(this, result);
                        };

                        // Invoke blocks the worker until the action has run, with Background
                        // priority, so the callback sees the filled channel collection.
                        dispatcher.Invoke(action, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                    }
                    catch (Exception err)
                    {
                        // Any unexpected failure is logged and still reported through the callback
                        // on the dispatcher, so the caller always gets an answer.
                        Utilities.FrameworkDebugOutput("Vimeo Authentication Failed: " + err.Message, "STREAMING");
                        errorMessage = "Vimeo Authentication Failed: " + err.Message;
                        Action<AuthenticationResultArgs> action = result =>
                        {
                            callback(this, result);
                        };

                        dispatcher.Invoke(action, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                    }
                })
                {
                    IsBackground = true,
                    Name = "VimeoPlugin:Configuration"
                };

                // The apartment state must be set before Start; the thread runs as STA.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
        }

        /// <summary>
        /// Stops any OAuth listener still open once configuration is done, which ends a pending
        /// sign-in wait. It returns early if the listener was already disposed, and the finally
        /// block nulls the field in either case.
        /// </summary>
        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            if (listener != null)
            {
                try
                {
                    if (listener.IsListening)
                    {
                        listener.Stop();
                    }

                    listener.Close();
                }
                catch (System.ObjectDisposedException)
                {
                    return;
                }
                finally
                {
                    listener = null;
                }
            }
        }

        /// <summary>
        /// Checks a saved token with a light /me request. If the token works, it checks the quota
        /// and reloads the channel list on a background thread while keeping the current selection.
        /// If there is no token or the check fails, it falls back to a full AuthenticatePreset.
        /// </summary>
        public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            StreamConnectionPreset connectionPreset = preset;
            string errorMessage = string.Empty;
            bool isAuthenticated = false;

            // An empty token can never be valid, so the preset is marked unauthenticated and the
            // re-authentication at the end runs.
            if (string.IsNullOrEmpty(preset.AuthToken))
            {
                preset.IsAuthenticated = false;
            }

            // Without a callback the token is not checked at all; IsAuthenticated keeps its
            // previous value unless the token is empty.
            if (!string.IsNullOrEmpty(preset.AuthToken) && (Dispatcher.CurrentDispatcher != null) && (!Dispatcher.CurrentDispatcher.HasShutdownStarted) && (callback != null))
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                string response = string.Empty;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://api.vimeo.com/me?fields=uri");
                request.Method = "GET";
                request.Headers.Clear();
                request.Headers.Add("Authorization", ("bearer " + preset.AuthToken));
                // Pins the response format to one API version, as every request in this plugin
                // does.
                request.Accept = "application/vnd.vimeo.*+json;version=3.3.12";

                try
                {
                    using (WebResponse authResponse = request.GetResponse())
                    {
                        using (var reader = new StreamReader(authResponse.GetResponseStream()))
                        {
                            response = reader.ReadToEnd();
                        }
                    }
                }
                catch
                {
                }

                // A failed request leaves response empty, which is treated as an invalid token.
                if (!string.IsNullOrEmpty(response))
                {
                    //Check for remaining streams
                    UserQuota quota = GetUserQuota(preset.AuthToken);

                    if (quota.Streams_remaining <= 0)
                    {
                        QuotaExceeded = true;
                        errorMessage = "Max streams already Active.";
                    }
                    else if (quota.Time_month_remaining <= 0)
                    {
                        QuotaExceeded = true;
                        errorMessage = "Account quota has been reached.";
                    }

                    if (QuotaExceeded && NoLiveAccess)
                    {
                        errorMessage = "This account does not support live streaming.";
                    }

                    // Set before the thread starts so the check at the end of Refresh does not
                    // also start AuthenticatePreset.
                    preset.IsAuthenticated = true;
                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        List<PluginChannel> selectableChannels = GetVideoList(preset);

                        isAuthenticated = true;
                        preset.IsAuthenticated = true;
                        Action<AuthenticationResultArgs> action = result =>
                        {
                            // Remembers the current selection before the list is cleared, so it
                            // can be found again by name in the new list.
                            var selectedItem = connectionPreset.SelectedChannel;
                            connectionPreset.PluginChannelCollection.Clear();

                            if (selectableChannels.Count > 0)
                            {
                                foreach (PluginChannel item in selectableChannels)
                                {
                                    connectionPreset.PluginChannelCollection.Add(item);
                                }

                                if (selectedItem == null)
                                    selectedItem = connectionPreset.PluginChannelCollection.FirstOrDefault();

                                // Reselects by name with a case-insensitive match; if the old name
                                // is gone, the first channel is chosen. For example, "Stream now"
                                // matches "stream now".
                                connectionPreset.SelectedChannel = connectionPreset.PluginChannelCollection.FirstOrDefault(item => string.Compare(item.Name, selectedItem?.Name, StringComparison.OrdinalIgnoreCase) == 0) ?? connectionPreset.PluginChannelCollection.FirstOrDefault();
                            }
                            
                            callback(this, result);
                        };

                        dispatcher.Invoke(action, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));

                    })
                    {
                        IsBackground = true,
                        Name = "VimeoPlugin:Configuration"
                    };
                    thread.SetApartmentState(System.Threading.ApartmentState.STA);
                    thread.Start();
                }
                else
                {
                    preset.IsAuthenticated = false;
                }
            }

            // Reached both when no token was present and when the token check failed, so either
            // case ends in the interactive sign-in.
            if (!preset.IsAuthenticated)
            {
                AuthenticatePreset(preset, callback);
            }
        }

        /// <summary>
        /// Revokes the token with a DELETE to /tokens, ignoring any failure, optionally opens the
        /// sign-up page, and always clears the preset's channels, selection, title, description and
        /// token. It always returns true.
        /// </summary>
        public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://api.vimeo.com/tokens");
            request.Method = "DELETE";
            request.Headers.Clear();
            request.Headers.Add("Authorization", ("bearer " + preset.AuthToken));
            request.Accept = "application/vnd.vimeo.*+json;version=3.3.12";

            try
            {
                request.GetResponse();
            }
            catch
            {
            }

            if (bOpenBrowser)
                Signup("http://www.vimeo.com");

            // Local state is cleared whether or not the revoke call succeeded.
            preset.PluginChannelCollection.Clear();
            preset.SelectedChannel = null;
            preset.Title = string.Empty;
            preset.Description = string.Empty;
            preset.AuthToken = string.Empty;
            return true;
        }
        
        /// <summary>
        /// Builds the RTMP URL for the selected channel: checks the quota, creates a live video for
        /// an empty "Stream now" channel, pushes title, description and privacy, readies the stream
        /// and polls its status. It returns an empty string when there is no preset or token or
        /// when the quota is exceeded, null when a Vimeo step fails, and otherwise
        /// preset.BroadcastURL, which also carries over unchanged when no channel or privacy item
        /// is selected.
        /// </summary>
        public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
        {
            if ((preset == null) || (string.IsNullOrEmpty(preset.AuthToken)))
            {
                return string.Empty;
            }

            // Cleared first so Error reflects only this attempt; the helpers below may set it
            // again.
            Error = string.Empty;

            UserQuota quota = GetUserQuota(preset.AuthToken);

            if (quota.Streams_remaining <= 0)
            {
                QuotaExceeded = true;
                Error = "Max streams already Active.";
            }
            else if (quota.Time_month_remaining <= 0)
            {
                QuotaExceeded = true;
                Error = "Account quota has been reached.";
            }

            if (QuotaExceeded && NoLiveAccess)
            {
                Error = "This account does not support live streaming.";
            }

            // Any quota problem, or a basic account, stops here with a user notice before any
            // video is created.
            if (QuotaExceeded)
            {
                const string errorMessage = "Account quota exceeded or, max streams running.";

                NotificationSystem.Instance.AddMessage(errorMessage, PriorityLevel.Medium);

                return string.Empty;
            }

            if ((preset.SelectedChannel != null) && (preset.SelectableItem != null))
            {
                string postURL; 
                string video_id;

                bool bNewVideo = false;

                    // A "Stream now" channel with no ID has no video yet, so one is created and
                    // its URI is written into the channel ID.
                    if (preset.SelectedChannel.Name == @"Stream now" && string.IsNullOrEmpty(preset.SelectedChannel.ID))
                    {
                        if (!GenerateUploadTicket(preset))
                        {
                            return null;
                        }

                        bNewVideo = true;
                    }
                // A failed field update on an existing "Stream now" video clears its ID and
                // reapplies the connection, so the next attempt creates a new video instead of
                // reusing this one.
                if (!UpdateVideoFields(preset))
                {
                    if (preset.SelectedChannel.Name == @"Stream now" && !string.IsNullOrEmpty(preset.SelectedChannel.ID))
                    {
                        //Reset live ID to update previous/canceled Stream
                        preset.SelectedChannel.ID = string.Empty;
                        // Forcing resend of existing 'Stream now'
                        StreamingConfiguration.ApplyStreamConnectionChanges(preset);
                    }
                    return null;
                }
                    // At this point, we should always have a selected channel with either
                    // a channel ID (video_id) of a 'stream now' OR a URI in the channel ID
                video_id = preset.SelectedChannel.ID;
                // The channel ID is a relative URI, so "/videos/123" gives the URL of that video
                // with only its live fields requested.
                postURL = APIRoot + video_id + @"?fields=live";

                if (!string.IsNullOrEmpty(video_id))
                {
                    string status = string.Empty;

                    // An existing video is read first to get its live status, link and key; a
                    // video created just now skips this and is readied directly.
                    if (!bNewVideo)
                    {
                        using (WebClient web_client = new WebClient())
                        {
                            web_client.Headers.Clear();
                            web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                            web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                            web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                            web_client.Encoding = Encoding.UTF8;
                            try
                            {
                                string response;
                                response = web_client.DownloadString(postURL);
                                if (!string.IsNullOrEmpty(response))
                                {
                                    JObject responseJO;
                                    responseJO = JObject.Parse(response);
                                    // Missing live fields throw here and are swallowed, leaving
                                    // status empty, which aborts on the next check.
                                    status = responseJO["live"]["status"].ToString();
                                    preset.BroadcastURL = responseJO["live"]["link"].ToString();
                                    preset.StreamID = Uri.EscapeUriString(responseJO["live"]["key"].ToString());
                                }
                            }
                            catch
                            {
                                // nop, not valid but will see later that broadcast url is null and return to fail the start
                            }
                        } //using web_client
                        // An unreadable status or one of "done" returns null, since a finished
                        // stream cannot be readied again.
                        if (string.IsNullOrEmpty(status) || status == "done")
                        {
                            // The stream must be enabled by preparing it (PATCH live.status='ready')
                            //  even to retrieve the broadcast URI. If status == done, this is not possible
                            //  (we can only prepare=ready from STATE idle or ready) - abort
                            return null;
                        }
                    } // if !bNewVideo

                    // Setting live.status to ready exposes the link and key. This runs for a newly
                    // created video (status empty) and for a stream still reported as unavailable.
                    if (string.IsNullOrEmpty(status) || status == "unavailable")
                    {
                        // simple streams are always in status = 'unavailable' until the first request to live.status=ready is made
                        // Activating the STREAM here exposes the rtmp link so it can be sent to OME
                        string patchBody = @"live.status=ready";

                        using (WebClient web_client = new WebClient())
                        {
                            web_client.Headers.Clear();
                            web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                            web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                            web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                            web_client.Encoding = Encoding.UTF8;
                            try
                            {
                                string response;
                                // launch the stream
                                response = web_client.UploadString(postURL, "PATCH", patchBody);
                                // The key is URI-escaped before it is stored as the stream ID.
                                if (!string.IsNullOrEmpty(response))
                                {
                                    JObject responseJO;
                                    responseJO = JObject.Parse(response);
                                    preset.BroadcastURL = responseJO["live"]["link"].ToString();
                                    preset.StreamID = Uri.EscapeUriString(responseJO["live"]["key"].ToString());
                                }
                            }
                            catch
                            {
                                // nop
                            }
                        } //using web_client
                    } // if status == unavailable

                    // Without a link there is nothing to stream to, so null tells the caller the
                    // start failed.
                    if (string.IsNullOrEmpty(preset.BroadcastURL))
                    {
                        return null;
                    }

                    // Polls at most 64 times with a 250 ms pause, so about 16 seconds at least,
                    // and posts each status as a notification. When all tries are used, the
                    // post-decrement leaves MaxTries at -1.
                    int MaxTries = 64;
                    // Retry for a while because the 'live.link' property is not immediately available in the response
                    while (status != "ready" && MaxTries-- > 0)
                    {
                        using (WebClient web_client = new WebClient())
                        {
                            web_client.Headers.Clear();
                            web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                            web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                            web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                            web_client.Encoding = Encoding.UTF8;
                            try
                            {
                                string response;
                                //pull new value of live.status
                                response = web_client.DownloadString(postURL);
                                if (!string.IsNullOrEmpty(response))
                                {
                                    JObject responseJO;
                                    responseJO = JObject.Parse(response);
                                    status = responseJO["live"]["status"].ToString();
                                }
                            }
                            catch
                            {
                                break;
                            }
                        } //using web_client
                        string message = @"Vimeo stream status: " + @status;
                        NotificationSystem.Instance.AddMessage(message, PriorityLevel.Medium);
                        System.Threading.Thread.Sleep(250);
                    } 
                    // A value below zero means the loop ran out of tries without reaching "ready",
                    // so the URL is cleared and an empty string is returned.
                    if (MaxTries<0)
                    {
                        // failed to set live.status='ready' in the required time
                        preset.BroadcastURL = string.Empty;
                    }
                } // if video_id
            }

            return preset.BroadcastURL;
        }

        /// <summary>
        /// Ends the live event by setting live.status to done with a PATCH. The result is only
        /// logged, and StopResult is not read. The URL and the channel ID are always cleared, so a
        /// later "Stream now" start creates a new video, and it always returns true.
        /// </summary>
        public override bool PostStopAPIExec(StreamConnectionPreset preset, bool StopResult)
        {
            string video_id = preset.SelectedChannel.ID;

            if (!string.IsNullOrEmpty(video_id))
            {
                // No fields query is added here; the PATCH goes to the video resource itself.
                string postURL = APIRoot + video_id;
                string postBody = @"live.status=done";

                using (WebClient web_client = new WebClient())
                {
                    web_client.Headers.Clear();
                    web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                    web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                    web_client.Encoding = Encoding.UTF8;

                    // log output
                    Utilities.FrameworkDebugOutput("setting Vimeo status=done", "VIMEO");

                    try
                    {
                        string response;
                        response = web_client.UploadString(postURL, "PATCH", postBody);
                        Utilities.FrameworkDebugOutput("patch request resopose: " + response, "VIMEO");

                    }
                    catch
                    {
                        Utilities.FrameworkDebugOutput("Vimeo patch request failed.", "VIMEO");
                    }
                } //using web_client
            }
            // Cleared even when the PATCH failed, so a failed stop never leaves a URL or video ID
            // behind.
            preset.BroadcastURL = string.Empty;
            preset.SelectedChannel.ID = string.Empty;
            return true;
        }

        #endregion

        #region Vimeo Specific

        /// <summary>
        /// Exit handler for the browser process. It stops and closes the OAuth listener so the
        /// blocked GetContext call in the sign-in thread returns, then nulls the field.
        /// </summary>
        private void OnBrowserClosed(object sender, EventArgs args)
        {
            if (listener != null)
            {
                try
                {
                    if (listener.IsListening)
                    {
                        listener.Stop();
                    }

                    listener.Close();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                finally
                {
                    listener = null;
                }
            }
        }

        /// <summary>
        /// Runs when the preset reports the browser closed (NewValue false) and stops the OAuth
        /// listener the same way as OnBrowserClosed; an open notice does nothing.
        /// </summary>
        private void OnBrowserOpenchanged(object sender, BoolSelectionChangedEventArgs e)
        {
            if (!e.NewValue)
            {
                try
                {
                    if (listener != null)
                    {
                        if (listener.IsListening)
                        {
                            listener.Stop();
                        }

                        listener.Close();
                    }
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                finally
                {
                    listener = null;
                }
            }
        }

        /// <summary>
        /// Reads the account type and live quota from /me, sets NoLiveAccess for basic accounts,
        /// and returns the quota. Any failure, including missing quota fields, is swallowed and
        /// returns whatever was filled, which is all zeros when nothing was.
        /// </summary>
        private UserQuota GetUserQuota(string authToken)
        {
            UserQuota quota = new UserQuota();
            string response = string.Empty;
            string account;

            // Reset before the request so a failed call never leaves flags from an earlier check.
            NoLiveAccess = false;
            QuotaExceeded = false;

            // Asks only for the uri, live_quota and account fields; "%2C" is a URL-encoded comma.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"https://api.vimeo.com/me?fields=uri%2Clive_quota%2Caccount");
            request.Method = "GET";
            request.Headers.Clear();
            request.Headers.Add("Authorization", ("bearer " + authToken));
            request.Accept = "application/vnd.vimeo.*+json;version=3.3.12";

            try
            {
                using (WebResponse authResponse = request.GetResponse())
                {
                    using (var reader = new StreamReader(authResponse.GetResponseStream()))
                    {
                        response = reader.ReadToEnd();

                        if (!string.IsNullOrEmpty(response))
                        {
                            JObject jObj;
                            jObj = JObject.Parse(response);

                            account = (string)jObj["account"];

                            // Only the exact account type "basic" sets the flag.
                            if (account == "basic")
                            {
                                NoLiveAccess = true;
                            }

                            // The explicit long casts throw if a field is missing or null, which
                            // lands in the catch below and leaves the later fields at zero.
                            quota.Streams_max = (long)jObj["live_quota"]["streams"]["maximum"];
                            quota.Streams_remaining = (long)jObj["live_quota"]["streams"]["remaining"];
                            quota.Time_event_max = (long)jObj["live_quota"]["time"]["event_maximum"];
                            quota.Time_month_max = (long)jObj["live_quota"]["time"]["monthly_maximum"];
                            quota.Time_month_remaining = (long)jObj["live_quota"]["time"]["monthly_remaining"];

                            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("account '{0}'  streams_remaining = {1}  month_remaining = {2}", account, quota.Streams_remaining, quota.Time_month_remaining), @"VIMEO");
                        }
                    }
                }
            }
            catch
            {
            }

            return quota;
        }

        /// <summary>
        /// Creates a new live video with a POST of type=live to /me/videos and writes the returned
        /// URI into the "Stream now" channel, or into the first channel when there is none by that
        /// name, then reapplies the connection. It returns false on any error; for a web error with
        /// a response body, the body's error text, or otherwise the exception message, goes into
        /// Error.
        /// </summary>
        private bool GenerateUploadTicket(StreamConnectionPreset preset)
        {
            bool status = true;
            string postURL = @"https://api.vimeo.com/me/videos";

            WebClient web_client = new WebClient();

            //'create' return the URI in the body
            string uri = string.Empty;

            using (web_client)
            {
                // Form-encoded body with a single field that asks for a live video.
                string postBody = string.Format(@"type=live");

                web_client.Headers.Clear();
                web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                web_client.Encoding = Encoding.UTF8;
                try
                {
                    string response;
                    response = web_client.UploadString(postURL, "POST", postBody);
                    JObject responseJO;
                    responseJO = JObject.Parse(response);
                    // The returned uri has the "/videos/..." form used as the channel ID
                    // everywhere else.
                    uri = responseJO["uri"].ToString();
                }
                catch (WebException err)
                {
                    // Error responses from the API carry a JSON body whose "error" text is
                    // preferred over the generic exception message.
                    if (err.Response != null)
                    {
                        using (WebResponse response = err.Response)
                        {
                            JObject responseJO;
                            responseJO = JObject.Parse(new StreamReader(response.GetResponseStream()).ReadToEnd());
                            if (responseJO["error"] != null)
                            {
                                Error = responseJO["error"].ToString();
                            }
                            else
                            {
                                Error = err.Message;
                            }
                        }
                    }
                    else
                    {
                        Error = err.Message;
                    }

                        status = false;
                }
                catch
                {
                    status = false;
                }
            } //using web_client

            // Only a successful create changes the channels; on failure the preset is left as it
            // was.
            if (!string.IsNullOrEmpty(uri))
            {
                // The channel name is matched case-insensitively.
                PluginChannel upload_channel = preset.PluginChannelCollection.Where(item => string.Compare(item.Name, @"Stream now", StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault()
                                               ?? preset.PluginChannelCollection.FirstOrDefault();
                // Setting the ID here is what makes the later steps in GenerateBroadcastUrl treat
                // the channel as an existing video.
                if (upload_channel != null)
                    {
                        // update accompanying data during broadcast
                        upload_channel.ID = uri;
                    }

                // set the channels dropdown box to the polled selection above - streaming will
                // not work without it.
                StreamingConfiguration.ApplyStreamConnectionChanges(preset);
            }
            // False only when an exception was caught.
            return status;
        }

        /// <summary>
        /// PATCHes the selected video with the preset's title, description, privacy and password as
        /// a form-encoded body. It returns false when there is no preset, no selected channel, no
        /// channel ID, or when the request fails.
        /// </summary>
        private bool UpdateVideoFields(StreamConnectionPreset preset)
        {
            bool status = true;
            string postURL = @"https://api.vimeo.com/me/videos";

            WebClient web_client = new WebClient();

            // The video URI comes from the channel ID, so nothing can be updated before
            // GenerateUploadTicket or GetVideoList has set it.
            if (preset == null || preset.SelectedChannel == null || string.IsNullOrEmpty(preset.SelectedChannel.ID))
            {
                return false;
            }

            string video_id = preset.SelectedChannel.ID;

            if (!string.IsNullOrEmpty(video_id))
            {
                postURL = APIRoot + video_id;
                using (web_client)
                {
                    StringBuilder sb = new StringBuilder();

                    // Only non-empty values are added, joined by "&". For example, title "My
                    // show", an empty description, privacy "password" and password "pw" give
                    // "name=My%20show&privacy.view=password&password=pw".
                    if (!string.IsNullOrEmpty(preset.Title))
                    {
                        sb.Append(@"name=" + Uri.EscapeDataString(preset.Title));
                    }

                    if (!string.IsNullOrEmpty(preset.Description))
                    {
                        if (sb.Length > 0)
                            sb.Append(@"&");

                        sb.Append(@"description=" + Uri.EscapeDataString(preset.Description));
                    }

                    if (!string.IsNullOrEmpty((preset.SelectableItem as VimeoSelectableItem)?.Value))
                    {
                        if (sb.Length > 0)
                            sb.Append(@"&");

                        // The privacy value is added without escaping; the values set in the
                        // constructor are plain words.
                        sb.Append(@"privacy.view=" + (preset.SelectableItem as VimeoSelectableItem)?.Value);
                    }

                    //Password could be empty, but checkbox selects password feature
                    if (!string.IsNullOrEmpty(preset.Password))
                    {
                        if (sb.Length > 0)
                            sb.Append(@"&");

                        sb.Append(@"password=" + Uri.EscapeDataString(preset.Password));
                    }
                   
                        web_client.Headers.Clear();
                        web_client.Headers.Add("Authorization", string.Format("bearer {0}", preset.AuthToken));
                        web_client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                        web_client.Headers.Add("Accept", "application/vnd.vimeo.*+json;version=3.3.12");
                        web_client.Encoding = Encoding.UTF8;
                        try
                        {
                            // The response body is not read; only an exception marks the update as
                            // failed.
                            web_client.UploadString(postURL, "PATCH", sb.ToString());
                        }
                        catch
                        {
                            status = false;
                        }
                } //using web_client
            }
            return status;
        }

        /// <summary>
        /// Builds the channel list. Index 0 is always the saved "Stream now" channel (or the first
        /// saved channel, or a new one with an empty ID), refreshed with the preset's title and
        /// description, followed by every live video that is not done, page by page. It also keeps
        /// or clears index 0's ID to match that video's live state, and returns whatever was
        /// gathered if a request fails.
        /// </summary>
        private List<PluginChannel> GetVideoList(StreamConnectionPreset preset)
        {
            List<PluginChannel> selectableChannels = new List<PluginChannel>();
            
            // Vimeo doesn't have a one to one relationship between stream keys and broadcasts.  A single stream key can
            // do multiple shows.  For this reason the "Stream Now" channel was created that will stream to any event
            // that is currently live, or any event that allows multiple simultaneous live channels
            PluginChannel item = preset.PluginChannelCollection.Where(channel => string.Compare(channel.Name, @"Stream now", true) == 0).FirstOrDefault()
                                 ?? preset.PluginChannelCollection.FirstOrDefault();
            // With nothing saved, a placeholder "Stream now" channel with an empty ID is added, so
            // GenerateBroadcastUrl will create its video on the first start.
            if (item==null)
                    {
                    // no item saved in the streaming config, add new item to the list and get its ID the next time the 
                    //  broadcast starts - do not disable live!
                        selectableChannels.Add(new PluginChannel
                        {
                            Name = @"Stream now",
                            ID = @"",
                            RefreshToken = preset.Title,
                            Foramt = preset.Description
                        });
                    }
            else
                    {
                        // the format of the ID is '/videos/(id)'
                        item.RefreshToken = preset.Title;
                        item.Foramt = preset.Description;
                        selectableChannels.Add(item);
                    }

            // Saved video URI of channel 0, compared with each listed video below to find out
            // whether that video is still usable.
            string persistChannelURI = selectableChannels[0].ID;

            // Asks only for the name, description, live and uri fields of each video.
            WebRequest webRequest = WebRequest.Create(@"https://api.vimeo.com/me/videos?fields=name%2Cdescription%2Clive%2Curi");            

            HttpWebRequest request = (HttpWebRequest)webRequest;
            string next = string.Empty;

            /*
             * this method gets a list of the users Vimeo 'events' and compiles
             * them to a PluginChannel item - a member of the selectableChannel 
             * list.  The PluginChannel.ID contains the URI for the channel
             */
            try
            {
                // One request per page; the request object is replaced by the next-page URL at the
                // end of each pass.
                do
                {
                    request.Method = "GET";
                    request.Headers.Clear();
                    request.Headers.Add("Authorization", @"bearer " + preset.AuthToken);
                    request.Accept = "application/vnd.vimeo.*+json;version=3.3.12";

                    using (WebResponse authResponse = request.GetResponse())
                    {
                        using (var reader = new StreamReader(authResponse.GetResponseStream()))
                        {
                            string response = reader.ReadToEnd();

                            if (!string.IsNullOrEmpty(response))
                            {
                                JObject responseJO;
                                responseJO = JObject.Parse( response);

                                JEnumerable<JToken> children;
                                // Each entry of "data" is one video; a failure on a single entry
                                // is caught inside the loop and skips only that entry.
                                children = responseJO["data"].Children();


                                foreach (JToken value in children)
                                {
                                    try
                                    {
                                        // loop accross all live event in the list
                                        string videoURI = value["uri"].ToString(); // "/videos/########"
                                        string videoEventName = value["name"].ToString();
                                        string videoDescription = value["description"].ToString();
                                        string videoEventStatus;

                                        // Videos without a live object are ordinary uploads and
                                        // are not listed.
                                        if (value["live"]==null)
                                        {
                                            // not a live event, ignore
                                            continue;
                                        }
                                        else
                                        {
                                            videoEventStatus = value["live"]["status"].ToString();

                                            // Only events not yet marked done, compared
                                            // case-insensitively, can be streamed to.
                                            if (string.Compare(videoEventStatus, @"done", true) != 0)
                                            {
                                                // OME doesn't know how to communicate the state back to the Vimeo service
                                                // dont list broadcasts that have already been run.
                                                string videoEventStartTime = value["live"]["scheduled_start_time"].ToString();

                                                // valid start time
                                                if (!string.IsNullOrEmpty(videoEventStartTime))
                                                {
                                                    // Only channels with a start time no more than one day in the past
                                                    // are inserted into the collection.
                                                    if (Convert.ToDateTime(videoEventStartTime) > DateTime.Now - TimeSpan.FromDays(1))
                                                    {
                                                        // The start time is added to the display name to
                                                        // tell events with the same name apart; an event
                                                        // scheduled two days ago fails the one-day check and
                                                        // is left out.
                                                        selectableChannels.Add(new PluginChannel
                                                        {
                                                            Name = videoEventName + " " + videoEventStartTime,
                                                            RefreshToken = videoEventName,
                                                            ID = videoURI,
                                                            Foramt = videoDescription
                                                        });
                                                    }
                                                }
                                                else
                                                {
                                                    // no start time, always add away
                                                    selectableChannels.Add(new PluginChannel
                                                    {
                                                        Name = videoEventName,
                                                        RefreshToken = videoEventName,
                                                        ID = videoURI,
                                                        Foramt = videoDescription
                                                    });
                                                }

                                                // The saved channel still points to a live event
                                                // that is not done, so its ID is kept.
                                                if (videoURI == persistChannelURI)
                                                {
                                                    // update accompanying data during broadcast
                                                    selectableChannels[0].ID = videoURI;
                                                }
                                            }
                                            // if forced to ready > done, last event wont have a Event listed
                                            // to show that the current saved URI is now dead, remove it...
                                            else if (videoURI == persistChannelURI)
                                            {
                                                // The saved channel's video has finished, so its ID
                                                // is cleared and the next start creates a new video.
                                                selectableChannels[0].ID = string.Empty;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // When there is no further page, the next link is JSON null, which
                                // gives an empty string here and ends the loop.
                                next = responseJO["paging"]["next"].ToString();
                            }
                        }
                    }

                    // The next link is a relative path that already includes "/me/videos" and its
                    // query, so only the API root is put in front.
                    if (!string.IsNullOrEmpty(next))
                    {
                        // already contains /videos/
                        request = (HttpWebRequest)WebRequest.Create(APIRoot + next);
                    }
                }
                while (!string.IsNullOrEmpty(next));
            }
            catch
            {
            }
            // Never null: it holds at least the channel at index 0, even when the listing failed.
            return selectableChannels;
        }
        #endregion
    }
}
