/*
 * Connects a streaming preset to a Restream account through an OAuth authorization-code flow, then
 * fills in the preset's broadcast URL and stream key. The constructor, AuthenticatePreset and
 * Refresh load the ingest server list into SelectableItemCollection, and the RTMP URL of the
 * chosen server becomes the preset's BroadcastURL. AuthenticatePreset opens a browser at the
 * authorize page and waits on a local HttpListener for the redirect that carries the code.
 * ExchangeCode trades that code for an access token, which is held only in memory, and a refresh
 * token, which is stored in preset.AuthToken. GetUserStreamKey reads the stream key with the
 * access token and refreshes it once after an Unauthorized reply. The worker thread, the cancel
 * handlers and PostInitializeChanges all share the listener field, and each of them stops, closes
 * and nulls it; ClearSettings wipes both tokens and the preset's stream fields whenever a step
 * fails.
 */
using Components.UI.OAuthBrowser;
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Win32Utilities;
using Framework.UI.Localization;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class RestreamPlugin : SDKPlugin
    {
        /// <summary>
        /// Holds Base64 text that is decoded as UTF-8 to form the client_id value of the authorize
        /// link.
        /// </summary>
        private const string ClientID = "";
        /// <summary>
        /// Sent after "basic " as the Authorization header of both token requests, the code
        /// exchange and the refresh.
        /// </summary>
        private const string Auth = "YOUR_RESTREAM_BASIC_AUTH";
        /// <summary>
        /// Sent as redirect_uri in the authorize link and in both token requests, so the same value
        /// appears at every step of the OAuth flow.
        /// </summary>
        private const string RedirectUrl = @"https://www.zennonia.com/oauth/";

        public override string Name
        {
            get { return LocalizedString.GetStringResource("RestreamPeriodio"); }
        }

        public override string SelectableItemName
        {
            get { return LocalizedString.GetStringResource("SelectServer"); }
        }

        public override string OptionName
        {
            get { return LocalizedString.GetStringResource("Option"); }
        }

        public override string InfoText
        {
            // Inserts the localized Name into the sign-up message through its format placeholder.
            get { return string.Format(LocalizedString.GetStringResource("SP_Msg_Sign_Up2"), Name); }
        }

        public override string InfoText2
        {
            get { return LocalizedString.GetStringResource("SelectTtheClosestServer"); }
        }

        public override bool BrowserPompt
        {
            get { return false; }
        }

        /// <summary>
        /// Only one channel may be selected for this service.
        /// </summary>
        public override bool AllowMultiChannelSelections
        {
            get { return false; }
        }

        public override string SignUpUrl
        {
            get { return @"https://restream.io/signup"; }
        }

        public override string ManageUrl
        {
            get { return @"https://restream.io/"; }
        }

        /// <summary>
        /// A constant value, so every instance reports the same identifier.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("A6DD94D3-C3EC-4E2E-A3AB-32BEDD1A0289"); }
        }

        /// <summary>
        /// Holds one RestreamSelectableItem per ingest server. It is filled by the constructor, and
        /// by AuthenticatePreset and Refresh only while it is still empty. Other members cast its
        /// entries back to RestreamSelectableItem to read the URL.
        /// </summary>
        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }
        /// <summary>
        /// Catches the OAuth redirect. It is non-null only while an authentication attempt is
        /// waiting, and whichever code shuts it down sets it back to null.
        /// </summary>
        private HttpListener listener;

        /// <summary>
        /// Held in memory only, not on the preset. A new instance starts with no token, so
        /// PostInitializeChanges and Refresh obtain one from the refresh token in preset.AuthToken.
        /// </summary>
        private string AccessToken { get; set; }

        /// <summary>
        /// Every failure here is swallowed, so construction never throws. An offline or failed
        /// start leaves the collection empty, and AuthenticatePreset or Refresh fill it later.
        /// </summary>
        public RestreamPlugin()
            : base()
        {
            try
            {
                SelectableItemCollection = new ObservableCollection<SelectableItem>();

                PingReply reply = null;

                try
                {
                    // A one-second ping with a 32-byte buffer acts as a connectivity check: the
                    // blocking server request runs only if the ping succeeds.
                    Ping pinger = new Ping();
                    string hostname = "8.8.8.8";
                    byte[] buffer = new byte[32];
                    int timeout = 1000;
                    PingOptions options = new PingOptions();
                    reply = pinger.Send(hostname, timeout, buffer, options);
                }
                catch { }

                // A ping that throws leaves reply null, which skips the server request in the same
                // way as a failed ping.
                if (reply != null && reply.Status == IPStatus.Success)
                {
                    // Each element must carry "name" and "rtmpUrl". A missing key makes the
                    // indexer return null, ToString then throws, and the outer catch stops loading
                    // while keeping the items already added.
                    foreach (var jServer in GetIngestServers())
                    {
                        string name = jServer["name"].ToString();
                        string url = jServer["rtmpUrl"].ToString();

                        RestreamSelectableItem item = new RestreamSelectableItem()
                        {
                            Name = name,
                            Value = url
                        };

                        SelectableItemCollection.Add(item);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Name is the text shown in the server list, and Value holds the RTMP ingest URL that is
        /// copied into the preset's BroadcastURL.
        /// </summary>
        internal class RestreamSelectableItem : SelectableItem
        {
            public override string Name
            {
                get;
                set;
            }

            public string Value
            {
                get;
                set;
            }

            public override bool IsSelected
            {
                get
                {
                    return base.IsSelected;
                }
                set
                {
                    base.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Subscribes the preset to the browser's open-state event and this plugin to the preset's
        /// event. When the preset reports the browser closed, OnBrowserOpenchanged stops a waiting
        /// listener.
        /// </summary>
        public override void InitializeConnection(StreamConnectionPreset preset)
        {
            preset.IsChannelChanged += OnChannelSelectionChanged;
            Browser.IsBrowserOpenChanged += preset.OnBrowserOpenChanged;
            preset.IsBrowserOpenChanged += OnBrowserOpenchanged;
        }

        /// <summary>
        /// Restores a loaded preset. It copies the server URL and, for an authenticated preset,
        /// obtains an access token from the stored refresh token when none is held, then reads the
        /// stream key. Any failure, or a preset that is not authenticated, clears the settings.
        /// Finally it shuts down any listener left over from an earlier attempt.
        /// </summary>
        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            if (preset != null && preset.SelectableItem != null)
            {
                // The cast assumes the item came from SelectableItemCollection. It runs outside
                // the try, so a different item type throws to the caller.
                preset.BroadcastURL = ((RestreamSelectableItem)preset.SelectableItem).Value;

                if (preset.IsAuthenticated)
                {
                    try
                    {
                        // When both tokens are empty, no refresh is tried; GetUserStreamKey then
                        // throws "No AccessToken set!" and the catch clears the settings.
                        if (string.IsNullOrEmpty(this.AccessToken))
                        {
                            if (!string.IsNullOrEmpty(preset.AuthToken))
                                this.RefreshAccessToken(preset);
                        }

                        preset.StreamID = this.GetUserStreamKey(preset);
                    }
                    catch
                    {
                        this.ClearSettings(preset);
                    }
                }
                else
                {
                    this.ClearSettings(preset);
                }
            }

            // ObjectDisposedException is ignored because another path, such as the using block in
            // AuthenticatePreset, may already have disposed the listener.
            if (listener != null)
            {
                try
                {
                    if (listener.IsListening)
                        listener.Stop();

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

        /// <summary>
        /// Returns at once for a null preset. Nothing starts without a callback or when the
        /// dispatcher is shutting down. The OAuth flow runs on a background STA thread, and the
        /// result reaches the callback through the dispatcher captured on the calling thread.
        /// </summary>
        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            if (preset == null)
                return;

            StreamConnectionPreset connectionPreset = preset;

            string errorMessage = string.Empty;
            bool isAuthenticated = false;
            // ServicePointManager settings are process-wide, so every later HttpWebRequest in the
            // process also uses TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            preset.IsAuthenticating = true;

            // Attached to the browser process's Exited event. Stopping the listener unblocks the
            // waiting GetContext call with an exception, so the wait ends with no code and the
            // exchange below reports failure.
            EventHandler OnCancelRequested = delegate(object sendeer, EventArgs Args)
            {
                try
                {
                    if (listener != null)
                    {
                        if (listener.IsListening)
                            listener.Stop();

                        listener.Close();
                    }
                }
                catch (System.ObjectDisposedException)
                {
                }
                finally
                {
                    listener = null;
                }
            };

            // Dispatcher.CurrentDispatcher creates a dispatcher for the calling thread if it has
            // none, so the dispatcher taken here belongs to the caller's thread.
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted && callback != null)
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

                //Authenticate Async due to blocking PNL threaded menu call
                Thread configurationThread = new Thread(() =>
                {
                    try
                    {
                        string code = string.Empty;

                        errorMessage = string.Empty;
                        List<PluginChannel> selectableChannels = null;

                        // The scopes are separated by spaces and placed inside literal quotes in
                        // the scope parameter.
                        string scopes = "profile.default.read channels.default.read channels.toggle chat.default.read stream.default.read";
                        // 32 hex characters, sent as state and compared with the returned state,
                        // so a redirect that did not come from this request yields no code.
                        string nonce = Guid.NewGuid().ToString().Replace("-", "");
                        // Listens on every host name at port 8080 under /oauth/. On Windows a
                        // wildcard prefix usually needs a URL reservation or elevation; without
                        // one, Start throws HttpListenerException, which the catch below logs.
                        string prefixes = "http://+:8080/oauth/";

                        string tmpAuth = UTF8Encoding.UTF8.GetString(Convert.FromBase64String(ClientID));
                        string signinMagicLink = string.Format("https://api.restream.io/oauth/authorize?client_id={0}&redirect_uri={1}&scope=\"{2}\"&response_type=code&state={3}",
                                tmpAuth,
                                RedirectUrl,
                                scopes,
                                nonce);

                        // redirectHTML answers requests that have no query string, and closeHTML
                        // answers the request that carries the code.
                        string redirectHTML = Browser.GetRedirectHTML();
                        string closeHTML = Browser.GetPageCloseHTML(Components.UI.OAuthBrowser.OAuthBrowser.eBrowser.Internal);

                        //start listener
                        using (listener = new HttpListener())
                        {
                            try
                            {
                                listener.Prefixes.Add(prefixes);
                                listener.Start();

                                // Launched only after Start, so the listener is already accepting
                                // requests when the redirect arrives.
                                Browser.LaunchOrShowBrowser(signinMagicLink, false, Components.UI.OAuthBrowser.OAuthBrowser.eBrowser.Internal, true, true);

                                Browser.BrowserProc.Exited += OnCancelRequested;

                                // At most two requests are handled. For example, a bare request is
                                // answered with redirectHTML and then a request with a query
                                // supplies the code. Two bare requests end the loop with code
                                // still empty.
                                var loopCount = 2;
                                while (loopCount-- > 0)
                                {
                                    if (listener == null || !listener.IsListening)
                                        break;

                                    // Blocks until a request arrives or the listener is stopped.
                                    HttpListenerContext context = listener.GetContext();

                                    if (context != null)
                                    {
                                        var request = context.Request;
                                        var coll = request.QueryString;

                                        // A request without query parameters gets the redirect
                                        // page, and the loop waits for the next request.
                                        if (coll.Count == 0)
                                        {
                                            using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                                            {
                                                writer.WriteLine(redirectHTML);
                                                writer.Flush();
                                                context.Response.OutputStream.Close();
                                            }

                                            continue;
                                        }
                                        else
                                        {
                                            // When there is no close page, the browser's main
                                            // window is closed and no response body is written.
                                            if (string.IsNullOrEmpty(closeHTML))
                                            {
                                                Browser.BrowserProc.CloseMainWindow();
                                            }
                                            else
                                            {
                                                using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                                                {
                                                    writer.WriteLine(closeHTML);
                                                    writer.Flush();

                                                    Thread.Sleep(500);
                                                    context.Response.OutputStream.Close();
                                                }
                                            }
                                        }

                                        // Only the part of state before any '?' is compared; for
                                        // example, "abc?x=1" is checked as "abc". A mismatch
                                        // leaves code empty. A matching state with no "code" key
                                        // throws, which reaches the outer catch.
                                        var dict = coll.AllKeys.ToDictionary(k => k, k => coll[k]);
                                        code = string.Equals((coll["state"] ?? string.Empty).Split('?')[0], nonce, StringComparison.Ordinal)
                                            ? dict["code"]
                                            : string.Empty;
                                        break;
                                    }
                                }

                                // Balances the Exited subscription so that a later browser exit
                                // does not act on this finished attempt.
                                if (Browser.BrowserProc != null)
                                {
                                    Browser.BrowserProc.Exited -= OnCancelRequested;
                                }
                            }
                            catch (HttpListenerException ex)
                            {
                                // The failure is only logged. code stays empty, so ExchangeCode
                                // below throws and the attempt is reported as failed.
                                if (ex.Message != null)
                                {
                                    Utilities.FrameworkDebugOutput("Http Listener: " + ex.Message, "STREAMING");
                                }
                            }
                            finally
                            {
                                // Shuts the listener down on every exit from the wait, so that
                                // port 8080 is released before the token exchange.
                                if (listener != null)
                                {
                                    try
                                    {
                                        if (listener.IsListening)
                                            listener.Stop();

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

                        //exchange the code for an accessToken and RefreshToken
                        //POST https://api.restream.io/oauth/token
                        try
                        {
                            // Throws on an empty code or an HTTP error. Any throw clears the
                            // settings and sets the localized failure message.
                            ExchangeCode(connectionPreset, code);

                            isAuthenticated = true;

                            // The server list is fetched only if still empty. Items are added
                            // through the dispatcher because an ObservableCollection bound to WPF
                            // must be changed on its owning thread. A failure here does not undo
                            // the successful authentication.
                            if (this.SelectableItemCollection.Count < 1)
                            {
                                try
                                {
                                    foreach (var jServer in GetIngestServers())
                                    {
                                        var name = jServer["name"].ToString();
                                        var url = jServer["rtmpUrl"].ToString();

                                        var item = new RestreamSelectableItem()
                                        {
                                            Name = name,
                                            Value = url
                                        };

                                        dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                        {
                                            SelectableItemCollection.Add(item);
                                        }));
                                    }
                                }
                                catch { }
                            }
                        }
                        catch
                        {
                            this.ClearSettings(connectionPreset);

                            errorMessage = LocalizedString.GetStringResource("UnableToConnectYourRestreamAccountCommaPleaseTryAgainExclaimation");
                            isAuthenticated = false;
                        }

                        // Runs on the dispatcher thread, so changes to the channel collection and
                        // the callback happen on the caller's thread.
                        Action<AuthenticationResultArgs> finalCallback = new Action<AuthenticationResultArgs>((result) =>
                        {
                            connectionPreset.PluginChannelCollection.Clear();

                            if (selectableChannels != null)
                            {
                                foreach (PluginChannel item in selectableChannels)
                                {
                                    connectionPreset.PluginChannelCollection.Add(item);
                                }

                                connectionPreset.SelectedChannel = connectionPreset.PluginChannelCollection.FirstOrDefault();
                            }

                            callback(this, result);
                        });
                        // Invoke is synchronous: the worker thread waits here until the callback
                        // returns.
                        dispatcher.Invoke(finalCallback, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                    }
                    catch (Exception ex)
                    {
                        // Reports errorMessage and isAuthenticated as they stood when the
                        // exception was thrown; for a missing "code" key they are empty and false.
                        this.ClearSettings(connectionPreset);

                        Utilities.FrameworkDebugOutput(Name + " Authentication Failed: " + ex.Message, "STREAMING");
                        Action<AuthenticationResultArgs> finalCallback = new Action<AuthenticationResultArgs>((result) =>
                        {
                            callback(this, result);
                        });
                        dispatcher.Invoke(finalCallback, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                    }
                });
                // A background thread does not keep the process alive. The apartment state must be
                // set before Start.
                configurationThread.IsBackground = true;
                configurationThread.Name = "Plugin:Configuration";
                configurationThread.SetApartmentState(ApartmentState.STA);
                configurationThread.Start();
            }
        }

        /// <summary>
        /// When the preset reports the browser closed, this stops the listener just as
        /// OnCancelRequested does, ending the wait for a redirect.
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
                            listener.Stop();

                        listener.Close();
                    }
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

        /// <summary>
        /// An unauthenticated GET. GetResponse already throws WebException for error statuses, so
        /// the check covers other non-OK codes. JArray.Parse throws if the body is not a JSON
        /// array.
        /// </summary>
        private JArray GetIngestServers()
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(@"https://api.restream.io/v2/server/all");
            httpWebRequest.Method = "GET";

            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new Exception("Could not obtain server list!");

                using (var sr = new StreamReader(response.GetResponseStream()))
                {
                    return JArray.Parse(sr.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Needs AccessToken. On the first attempt, a WebException with Unauthorized status
        /// refreshes the token and retries exactly once with wasRefreshed set; any failure on the
        /// retry propagates. Returns the "streamKey" value, or null when the key is absent.
        /// </summary>
        private string GetUserStreamKey(StreamConnectionPreset preset, bool wasRefreshed = false)
        {
            if (string.IsNullOrEmpty(this.AccessToken))
                throw new Exception("No AccessToken set!");

            HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(@"https://api.restream.io/v2/user/streamKey");
            httpWebRequest.Headers.Add("Authorization", "Bearer " + this.AccessToken);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/json";

            try
            {
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                // Both branches read the body the same way; only the retry also rejects a non-OK
                // status.
                if (wasRefreshed)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception("Refresh token expired, please reauthenticate!");

                    using (var sr = new StreamReader(response.GetResponseStream()))
                    {
                        return (string)JObject.Parse(sr.ReadToEnd()).SelectToken("streamKey");
                    }
                }
                else
                {
                    using (var sr = new StreamReader(response.GetResponseStream()))
                    {
                        return (string)JObject.Parse(sr.ReadToEnd()).SelectToken("streamKey");
                    }
                }
            }
            catch (WebException ex)
            {
                try
                {
                    // When the request failed without any response, ex.Response is null and
                    // reading StatusCode throws, and that exception propagates like any other
                    // failure.
                    if (!wasRefreshed && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized)
                    {
                        RefreshAccessToken(preset);

                        // The retry passes wasRefreshed, so the recursion goes one level deep at
                        // most.
                        return GetUserStreamKey(preset, wasRefreshed: true);
                    }
                    else
                    {
                        throw ex;
                    }
                }
                catch (Exception ex2)
                {
                    throw ex2;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //exchange the code for an accessToken and RefreshToken
        //POST https://api.restream.io/oauth/token
        private void ExchangeCode(StreamConnectionPreset preset, string code)
        {
            // An empty code is caught here before any request, so a cancelled or mismatched
            // redirect fails at this point.
            if (string.IsNullOrEmpty(code))
                throw new Exception("No `code` was provided!");

            HttpWebRequest tokenRequest = (HttpWebRequest)HttpWebRequest.Create(@"https://api.restream.io/oauth/token");
            // The form body carries the grant type, the redirect URI and the code received on the
            // listener.
            string content = string.Format("grant_type=authorization_code&redirect_uri={0}&code={1}", RedirectUrl, code);
            var byteData = Encoding.UTF8.GetBytes(content);

            tokenRequest.Headers.Add("Authorization", "basic " + Auth);
            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";

            // ContentLength must be set before GetRequestStream is called.
            tokenRequest.ContentLength = byteData.Length;
            using (Stream stream = tokenRequest.GetRequestStream())
            {
                stream.Write(byteData, 0, byteData.Length);
                stream.Close();
            }

            using (WebResponse response = tokenRequest.GetResponse())
            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                // GetResponse throws WebException on an error status, so parsing runs only for a
                // successful reply.
                JObject jResult = JObject.Parse(sr.ReadToEnd());

                JToken accessJToken = null;
                // A reply without access_token leaves the previous AccessToken unchanged;
                // likewise, a reply without refresh_token leaves preset.AuthToken unchanged.
                if (jResult.TryGetValue("access_token", out accessJToken))
                {
                    this.AccessToken = accessJToken.ToString();
                }

                JToken refreshJToken = null;
                if (jResult.TryGetValue("refresh_token", out refreshJToken))
                {
                    preset.AuthToken = refreshJToken.ToString();
                }
            }
        }

        /// <summary>
        /// Sends the stored refresh token with grant_type refresh_token. If the reply includes a
        /// new refresh token, it replaces preset.AuthToken, so the next refresh uses the newest
        /// one.
        /// </summary>
        private void RefreshAccessToken(StreamConnectionPreset preset)
        {
            if (string.IsNullOrEmpty(preset.AuthToken))
                throw new Exception("No RefreshToken set!");

            HttpWebRequest tokenRequest = (HttpWebRequest)HttpWebRequest.Create(@"https://api.restream.io/oauth/token");
            string content = string.Format("grant_type=refresh_token&redirect_uri={0}&refresh_token={1}", RedirectUrl, preset.AuthToken);
            var byteData = Encoding.UTF8.GetBytes(content);

            tokenRequest.Headers.Add("Authorization", "basic " + Auth);
            tokenRequest.Method = "POST";
            tokenRequest.ContentType = "application/x-www-form-urlencoded";

            tokenRequest.ContentLength = byteData.Length;
            using (Stream stream = tokenRequest.GetRequestStream())
            {
                stream.Write(byteData, 0, byteData.Length);
                stream.Close();
            }

            using (WebResponse response = tokenRequest.GetResponse())
            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                JObject jResult = JObject.Parse(sr.ReadToEnd());

                JToken accessJToken = null;
                if (jResult.TryGetValue("access_token", out accessJToken))
                {
                    this.AccessToken = accessJToken.ToString();
                }

                JToken refreshJToken = null;
                // Rotates the stored token only when the reply includes one; otherwise the old
                // refresh token stays in use.
                if (jResult.TryGetValue("refresh_token", out refreshJToken))
                {
                    preset.AuthToken = refreshJToken.ToString();
                }
            }
        }

        /// <summary>
        /// On a background thread it loads servers if none are listed, obtains an access token if
        /// none is held, and reads the stream key when the preset was authenticated. Each failure
        /// clears the settings and sets a localized message. The callback then picks a default
        /// server when none is selected.
        /// </summary>
        public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            StreamConnectionPreset connectionPreset = preset;

            string errorMessage = string.Empty;
            bool isAuthenticated = connectionPreset.IsAuthenticated;

            //Authenticate Async due to blocking PNL dialog
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted && callback != null)
            {
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

                Thread refreshThread = new Thread(() =>
                {
                    if (SelectableItemCollection.Count < 1)
                    {
                        try
                        {
                            foreach (var jServer in GetIngestServers())
                            {
                                var name = jServer["name"].ToString();
                                var url = jServer["rtmpUrl"].ToString();

                                var item = new RestreamSelectableItem()
                                {
                                    Name = name,
                                    Value = url
                                };

                                dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                                {
                                    SelectableItemCollection.Add(item);
                                }));
                            }
                        }
                        catch { }
                    }

                    // The refresh is tried even for a preset that is not authenticated. Failing
                    // then only clears the settings and sets the message, while isAuthenticated
                    // stays false.
                    if (string.IsNullOrEmpty(this.AccessToken))
                    {
                        try
                        {
                            this.RefreshAccessToken(preset);
                        }
                        catch
                        {
                            this.ClearSettings(preset);
                            isAuthenticated = false;
                            errorMessage = LocalizedString.GetStringResource("CannotRefreshAccessTokenPeriodPleaseSignInAgainPeriod");
                        }
                    }

                    // Starts from the preset's state at the time of the call, and a failed token
                    // refresh above turns it false, which skips the stream key request.
                    if (isAuthenticated)
                    { 
                        try
                        {
                            preset.StreamID = GetUserStreamKey(preset);
                        }
                        catch
                        {
                            this.ClearSettings(preset);
                            isAuthenticated = false;
                            errorMessage = LocalizedString.GetStringResource("CannotGetStreamKeyPeriodPleaseSignInAgainPeriod");
                        }
                    }

                    Action<AuthenticationResultArgs> finalCallback = new Action<AuthenticationResultArgs>((result) =>
                    {
                        if (preset.SelectableItem == null)
                        {
                            // Prefers an item whose IsDefault property is true, otherwise the
                            // first item; with an empty collection the selection stays null.
                            preset.SelectableItem = this.SelectableItemCollection.Where(item => item.GetPropertyValue<bool>("IsDefault") == true).FirstOrDefault() ?? this.SelectableItemCollection.FirstOrDefault();
                        }

                        callback(this, result);
                    });
                    dispatcher.Invoke(finalCallback, DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                });
                refreshThread.IsBackground = true;
                refreshThread.Name = "Plugin:Configuration";
                refreshThread.SetApartmentState(ApartmentState.STA);
                refreshThread.Start();
            }
        }

        /// <summary>
        /// Resets the authentication flags, channels, text fields, URLs, the stored refresh token
        /// and the in-memory access token, so the next use must authenticate again.
        /// </summary>
        private void ClearSettings(StreamConnectionPreset preset)
        {
            preset.IsAuthenticated = false;
            preset.IsAuthenticating = false;

            preset.PluginChannelCollection.Clear();
            preset.SelectedChannel = null;

            preset.Title = string.Empty;
            preset.Description = string.Empty;
            preset.AuthToken = string.Empty;
            preset.BroadcastURL = string.Empty;
            preset.StreamID = string.Empty;

            AccessToken = string.Empty;
        }

        /// <summary>
        /// Optionally opens the service site in the internal browser, then clears all settings; it
        /// always returns true.
        /// </summary>
        public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
        {
            if (bOpenBrowser)
            {
                Browser.LaunchOrShowBrowser(@"https://restream.io", bAllowLocationOverride: false, eBrowserToUse: Components.UI.OAuthBrowser.OAuthBrowser.eBrowser.Internal, OpenNewProcess: false, topmost: true);
            }

            ClearSettings(preset);

            return true;
        }

        /// <summary>
        /// Sets BroadcastURL to the selected server's URL and leaves AlternateBroadcastURL empty.
        /// Returns an empty string when there is no preset or no selected item.
        /// </summary>
        public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
        {
            if (preset != null && preset.SelectableItem != null)
            {
                preset.BroadcastURL = string.Empty;
                preset.AlternateBroadcastURL = string.Empty;

                preset.BroadcastURL = ((RestreamSelectableItem)preset.SelectableItem).Value;
                return preset.BroadcastURL;
            }

            return string.Empty;
        }

        /// <summary>
        /// Subscribed in InitializeConnection; a channel change has no effect on this plugin's
        /// state.
        /// </summary>
        private void OnChannelSelectionChanged(object sender, ChannelSelectionChangedEventArgs e)
        {
        }
    }
}
