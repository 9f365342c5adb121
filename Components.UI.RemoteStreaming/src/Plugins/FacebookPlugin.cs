/*
 * Connects a streaming preset to Facebook Live: it signs the user in through a browser OAuth
 * dialog, turns the account, its pages and its administered groups into selectable channels,
 * creates a live video to get a stream address, and ends that video when streaming stops.
 * AuthenticatePreset and Refresh start a worker thread that runs GetAccessToken,
 * ReadTopAccountInfo and GetAccountList, then use the calling thread's dispatcher to fill the
 * preset's channel list and invoke the callback. GetAccessToken blocks on a local HttpListener
 * held in a shared field. The browser-exit handler, OnBrowserOpenchanged and PostInitializeChanges
 * each close that listener to end the wait. GenerateBroadcastUrl stores the live video id in the
 * preset's Pin, and PostStopAPIExec reads it back to end the broadcast.
 */
namespace Components.UI.RemoteStreaming.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using FrameWork.Win32Utilities;

    using Components.UI.OAuthBrowser;
    using Components.UI.RemoteStreaming.ViewModels;
    using Framework.UI.Localization;
    using Items;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Plugin for Facebook Live; the overridden properties feed the streaming UI, and the
    /// overridden methods run sign-in, channel listing and the live video lifecycle.
    /// </summary>
    public sealed class FacebookPlugin : Plugin
    {
        /// <summary>
        /// Sent as client_id in the OAuth dialog URL built by GetAccessToken.
        /// </summary>
        private const string ClientID = "YOUR_FACEBOOK_APP_ID";
        private const string ClientSecret = "YOUR_FACEBOOK_APP_SECRET";
        /// <summary>
        /// Passed as redirect_uri in the dialog URL; the token itself is read from requests that
        /// arrive at the local listener on port 8080.
        /// </summary>
        private const string RedirectUrl = "https://www.zennonia.com/oauth/";

        /// <summary>
        /// Written on the sign-in worker thread and closed and set to null from other threads: the
        /// browser-exit handler, OnBrowserOpenchanged and PostInitializeChanges. Closing it while
        /// GetContext waits makes that call throw, which ends the sign-in.
        /// </summary>
        private System.Net.HttpListener listener;

        public override string Name
        {
            get
            {
                return "Facebook";
            }
        }

        public override bool IsTCDefault
        {
            get
            {
                 return true;
            }
        }

        public override bool IsFacebook
        {
            get
            {
                return true;
            }
        }

        public override string SelectableItemName
        {
            get
            {
                return "Post live to";
            }
        }

        public override string OptionName
        {
            get
            {
                return LocalizedString.GetStringResource("Secure");
            }
        }

        public override string InfoText
        {
            get
            {
                // The localized resource is a format string, and the plugin name is inserted as
                // its {0} argument.
                return string.Format(LocalizedString.GetStringResource("SP_Msg_Sign_Up2"), Name);
            }
        }

        public override string InfoText2
        {
            get
            {
                return LocalizedString.GetStringResource("SP_Msg_FacebookPrivacy"); 
            }
        }
        public override bool BrowserPompt
        {
            get { return true; }
        }

        /// <summary>
        /// Three subscriptions: a channel change updates PrivacyEnabled, Browser open/close changes
        /// are forwarded to the preset, and the preset's change reaches OnBrowserOpenchanged, which
        /// closes the listener when the browser closes. Each call adds another subscription, and
        /// nothing here removes them.
        /// </summary>
        public override void InitializeConnection(StreamConnectionPreset preset)
        {
            preset.IsChannelChanged += OnChannelSelectionChanged;
            Browser.IsBrowserOpenChanged += preset.OnBrowserOpenChanged;
            preset.IsBrowserOpenChanged += OnBrowserOpenchanged;
        }

        public override bool AllowMultiChannelSelections
        {
            get
            {
                return false;
            }
        }

        public override string SignUpUrl
        {
            get
            {
                return "http://www.facebook.com/";
            }
        }

        public override Guid Identifier
        {
            get
            {
                return new Guid("88C41CB0-FB53-4188-979F-B6D0EAA53E49");
            }
        }

        /// <summary>
        /// Holds the privacy choices built in the constructor; GenerateBroadcastUrl reads the
        /// preset's chosen item as a FacebookSelectableItem.
        /// </summary>
        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }

        public FacebookPlugin()
            : base()
        {
            try
            {
                // Each Value keeps its own quotes because GenerateBroadcastUrl places it unchanged
                // into a JSON object. For example, Friends gives privacy={"value":"ALL_FRIENDS"}.
                SelectableItemCollection = new ObservableCollection<SelectableItem>()
                {
                    new FacebookSelectableItem(){ Name="Public", Value="\"EVERYONE\"" },
                    new FacebookSelectableItem(){ Name="Friends", Value="\"ALL_FRIENDS\"" },
                    new FacebookSelectableItem(){ Name="Private", Value="\"SELF\"" }
                };
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the browser sign-in and channel lookup on a worker thread, then reports the outcome
        /// through callback on the calling thread's dispatcher. The method returns without calling
        /// callback when preset or callback is null or the dispatcher is shutting down. Because of
        /// this, a caller that passes no callback gets no sign-in.
        /// </summary>
        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback )
        {
            if (preset == null)
                return;
            var connectionPreset = preset;
            string errorMessage = string.Empty;
            bool isAuthenticated = false;

            //1000 feet: we are going to kick off the browser with the necessary parameters. After the user 
            //           has logged in, we will get a token, which allows us to configure as if we already owned the account
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // The calling thread's dispatcher is captured here. The collection changes and the
            // callback must run on it, because the worker thread cannot touch UI-bound
            // collections.
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted && callback != null)
            {
                var d = Dispatcher.CurrentDispatcher;
                // A separate thread is used because GetAccessToken blocks until the browser sends
                // its redirect or is closed.
                var t = new Thread(() =>
                {
                    try
                    {
                        List<PluginChannel> selectableChannels = null;
                        string token = string.Empty;
                        // The result is true only when the returned state matches the value
                        // generated for this request. A token alone without that match is not
                        // used.
                        bool tokenVerified = GetAccessToken(ref token, ref errorMessage);

                        try
                        {
                            if (!string.IsNullOrEmpty(token) && tokenVerified)
                            {
                                connectionPreset.AuthToken = token;
                                // ReadTopAccountInfo returns null if the /me request fails.
                                // GetAccountList then returns an empty list, so the check below
                                // reports a permissions error.
                                var TopAccountResponse = ReadTopAccountInfo(token);
                                selectableChannels = GetAccountList(token, TopAccountResponse, ref errorMessage);
                            }

                            // A successful /me call always puts the user's own entry first in the
                            // list. So a non-empty list means the token worked, even when the
                            // account has no pages or groups.
                            if (selectableChannels == null || selectableChannels.Count <= 0)
                            {
                                if (string.IsNullOrEmpty(errorMessage))
                                    errorMessage = "Unable to verify application permissions";
                            }
                            else
                            {
                                isAuthenticated = true;
                            }
                            //force the UI updates on the main thread to avoid cross-thread exceptions
                            d.Invoke((Action<AuthenticationResultArgs>)((result) =>
                            {
                                //update the presets information on the main thread as the first step
                                connectionPreset.PluginChannelCollection.Clear();
                                // The collection is cleared even when no channels were found, so a
                                // failed sign-in leaves the preset with no channels rather than
                                // stale ones.
                                if (selectableChannels != null)
                                {
                                    foreach (PluginChannel p in selectableChannels)
                                    {
                                        connectionPreset.PluginChannelCollection.Add(p);
                                    }
                                    // The first entry is the user's own timeline, because
                                    // GetAccountList adds it before any page or group.
                                    connectionPreset.SelectedChannel = connectionPreset.PluginChannelCollection.FirstOrDefault();
                                }
                                //Notify the UI that the authentication has completed on the main thread
                                callback.Invoke(this, result);
                            }), DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                        }
                        catch
                        {

                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from GetAccessToken land here, except the
                        // HttpListenerException it handles itself. Examples are writing the temp
                        // page or a bad query. The callback still runs, with whatever errorMessage
                        // was set and isAuthenticated false.
                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Facebook Authentication Failed: " + ex.Message, "STREAMING");
                        d.Invoke((Action<AuthenticationResultArgs>)((result) =>
                        {
                            callback.Invoke(this, result);
                        }), DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));

                    }
                });
                // Background makes sure a pending sign-in does not keep the process alive when the
                // application exits.
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Name = "FacebookPlugin:Configuration";
                t.Start();
            }
        }

        /// <summary>
        /// Opens the OAuth dialog in a browser and blocks on a local listener until the redirect
        /// arrives or the browser closes. It fills token and errorMessage from the query string. It
        /// returns true only when the returned state equals the random value sent in the dialog
        /// URL.
        /// </summary>
        private bool GetAccessToken(ref string token, ref string errorMessage)
        {
            bool ret = false;
            // Show Our App Dialog
            var scopes = string.Format("publish_video,publish_pages,publish_to_groups");
            // This gives 32 hex characters, sent as state and compared with the state returned in
            // the redirect. The comparison ties the returned token to this request.
            var securityToken = System.Guid.NewGuid().ToString().Replace("-","");
            // The "+" prefix listens on every host name on port 8080 under /oauth/. If Start or
            // GetContext throws HttpListenerException, the catch below reports "User canceled.".
            string httpUrl = "http://+:8080/oauth/";
            // response_type=token makes the token come back directly in the redirect, so no code
            // exchange with the client secret happens here.
            string url = string.Format("https://www.facebook.com/v2.10/dialog/oauth?client_id={0}&redirect_uri={1}&scope={2}&response_type=token&display=popup&auth_type=reauthenticate&state={3}", ClientID, RedirectUrl, scopes, securityToken);

            string autoCloseBackgroundHTML = Browser.GetRedirectHTML();
            string pageCloseHTML = Browser.GetPageCloseHTML(OAuthBrowser.eBrowser.Auto);
            // When Browser supplies this wrapper page, the browser opens it from a temp file
            // instead of opening the dialog URL directly. The page is given the dialog URL and the
            // sizes 600 and 800.
            string autoResizeBackgroundHtml = Browser.GetOpenResizeHTML(url, 600, 800, OAuthBrowser.eBrowser.Auto);
            // A fixed file name in the temp folder, deleted again at the end of this method.
            string tempFile = Path.GetTempPath() + "temp.htm";
            if(!string.IsNullOrEmpty(autoResizeBackgroundHtml))
            {
                File.WriteAllText(tempFile, autoResizeBackgroundHtml);
            }

            // The using statement keeps its own reference to the listener it created and disposes
            // that object. This holds even if another thread has already set the field to null.
            using (this.listener = new HttpListener())
            {
                System.Net.HttpListenerContext context = null;
                try
                {
                    listener.Prefixes.Add(httpUrl);
                    listener.Start();

                    // Runs when the browser process exits. Stopping the listener makes a waiting
                    // GetContext throw, so the method stops waiting for a redirect that will not
                    // come.
                    EventHandler callback = new EventHandler((object sendeer, EventArgs Args) =>
                    {
                        try
                        {
                            if (this.listener != null)
                            {
                                if (listener.IsListening)
                                    listener.Stop();
                                listener.Close();
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        finally
                        {
                            this.listener = null;
                        }
                    });

                    // The browser is launched up to three times until a process is available.
                    // retryCount goes 3, 2, 1, 0, so the loop body runs three times at most.
                    int retryCount = 3;
                    do
                    {
                        if (!string.IsNullOrEmpty(autoResizeBackgroundHtml))
                        {
                            Browser.LaunchOrShowBrowser(tempFile, true, OAuthBrowser.eBrowser.Auto, true, true);

                        }

                        else
                            Browser.LaunchOrShowBrowser(url, true, OAuthBrowser.eBrowser.Auto, true, true);
                        if (Browser.BrowserProc != null)
                            break;
                    } while (--retryCount > 0);
                    // Without a browser process no request is awaited, so the method returns false
                    // with errorMessage unchanged.
                    if (Browser.BrowserProc != null)
                    {

                        Browser.BrowserProc.Exited += callback;
                        // At most two requests are served. The countdown goes 2 to 1 to 0, and the
                        // third test 0 > 0 fails. A first request without a query gets the
                        // redirect page, and a request with a query is parsed and ends the loop.
                        int browserCount = 2;
                        while (browserCount-- > 0)
                        {
                            // Checked again on each pass because the exit handler may already have
                            // closed the listener and set the field to null on another thread.
                            if (listener == null || !listener.IsListening)
                                break;
                            context = listener.GetContext();
                            if (context != null)
                            {
                                var coll = context.Request.QueryString;
                                // A request with no query parameters receives the page from
                                // Browser.GetRedirectHTML, and the loop waits for the next
                                // request.
                                if (coll.Count == 0)
                                {
                                    using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                                    {
                                        writer.WriteLine(autoCloseBackgroundHTML);
                                        writer.Flush();
                                        context.Response.OutputStream.Close();

                                    }
                                }
                                else
                                {
                                    // The browser tab is closed either by the page Browser
                                    // supplies or, when there is none, by closing the browser's
                                    // main window.
                                    if (!string.IsNullOrEmpty(pageCloseHTML))
                                    {
                                        using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                                        {
                                            writer.WriteLine(pageCloseHTML);
                                            writer.Flush();
                                            System.Threading.Thread.Sleep(500);
                                            context.Response.OutputStream.Close();
                                        }
                                    }
                                    else
                                        Browser.BrowserProc.CloseMainWindow();

                                    var values = coll.AllKeys.ToDictionary(k => k, k => coll[k]);
                                    if (values.ContainsKey("access_token"))
                                    {
                                        token = values["access_token"];
                                    }
                                    string state = string.Empty;
                                    if (values.ContainsKey("state"))
                                    {
                                        state = values["state"];
                                    }
                                    // The comparison is case-sensitive. A missing state compares
                                    // an empty string against the 32-character value and yields
                                    // false.
                                    ret = string.Compare(state, securityToken, false) == 0;

                                    // error_reason takes precedence over error_message when both
                                    // are present.
                                    if (values.ContainsKey("error_reason"))
                                    {
                                        errorMessage = values["error_reason"];
                                    }
                                    else if (values.ContainsKey("error_message"))
                                    {
                                        errorMessage = values["error_message"];
                                    }
                                    // Only the text before the first comma is kept. For example,
                                    // "a,b" becomes "a".
                                    if (errorMessage.Contains(','))
                                    {
                                        var tmp = errorMessage.Split(',');
                                        errorMessage = tmp[0];

                                    }
                                    break;
                                }
                            }
                        }
                        // The handler is detached so a later browser exit does not touch a
                        // listener owned by a newer sign-in.
                        Browser.BrowserProc.Exited -= callback;
                    }

                }
                catch (HttpListenerException ex)
                {
                    // Every HttpListenerException is reported as a cancellation. This includes the
                    // one raised when the browser closes during GetContext and a failure to start
                    // on the prefix.
                    errorMessage = "User canceled.";

                    if (ex.Message != null)
                    {
                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Http Listener: " + ex.Message, "STREAMING");
                    }
                }

                finally
                {
                    // The listener is closed here only if no other handler has already done so and
                    // set the field to null.
                    if (this.listener != null)
                    {
                        try
                        {
                            if (listener.IsListening)
                                listener.Stop();
                            listener.Close();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        finally
                        {
                            this.listener = null;
                        }
                    }
                }
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
            return ret;
        }

        /// <summary>
        /// This method is called if the configuration change does not cause a reconnection. Cleanup any of the authentication sockets etc here
        /// </summary>
        /// <param name="preset"></param>
        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            if (this.listener != null)
            {
                try
                {
                    if (listener.IsListening)
                        listener.Stop();
                    listener.Close();
                }
                catch (ObjectDisposedException)
                {
                    
                }
                finally
                {
                    this.listener = null;
                }
            }
        }

        /// <summary>
        /// Checks the stored token with a synchronous /me request on the calling thread. When the
        /// request succeeds, the method reports success and reloads channels only for a preset
        /// marked IsNewInstance. When it fails, the method falls back to a full browser sign-in.
        /// </summary>
        public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            var connectionPreset = preset;
            string errorMessage = string.Empty;
            bool isAuthenticated = false;
            // If this condition fails, IsAuthenticated keeps its earlier value, and the check at
            // the end decides whether AuthenticatePreset runs.
            if (!string.IsNullOrEmpty(preset.AuthToken) && Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted && callback != null)
            {
                var d = Dispatcher.CurrentDispatcher;

                var accntResponse = ReadTopAccountInfo(preset.AuthToken);
                if (!string.IsNullOrEmpty(accntResponse))
                {
                    preset.IsAuthenticated = true;
                    var t = new Thread(() =>
                    {
                        List<PluginChannel> selectableChannels = new List<PluginChannel>();
                        // Assumed true because the /me call above already succeeded; it becomes
                        // false only when a new channel list comes back empty.
                        isAuthenticated = true;

                        // Presets that are not new keep their existing channels; only their token
                        // is checked.
                        if (preset.IsNewInstance)
                        {
                            selectableChannels = GetAccountList(preset.AuthToken, accntResponse, ref errorMessage);

                            if (selectableChannels.Count <= 0)
                            {
                                if (string.IsNullOrEmpty(errorMessage))
                                    errorMessage = "Unable to verify application permissions";
                                isAuthenticated = false;
                            }
                        }

                        d.Invoke((Action<AuthenticationResultArgs>)((result) =>
                        {
                            //update the presets information on the main thread as the first step
                            if (preset.IsNewInstance)
                            {
                                // The previous selection is restored by name, compared without
                                // regard to case. For example, "My Page" matches "my page". If no
                                // name matches, the first entry, the user's timeline, is selected.
                                var currentSelectedChannel = connectionPreset.SelectedChannel;

                                connectionPreset.PluginChannelCollection.Clear();
                                if (selectableChannels.Count > 0)
                                {
                                    foreach (PluginChannel p in selectableChannels)
                                    {
                                        connectionPreset.PluginChannelCollection.Add(p);
                                    }
                                    connectionPreset.SelectedChannel = connectionPreset.PluginChannelCollection.Where(item => currentSelectedChannel != null && string.Compare(item.Name, currentSelectedChannel.Name, true) == 0).FirstOrDefault() ?? connectionPreset.PluginChannelCollection.FirstOrDefault();
                                }

                                // Cleared so later refreshes skip reloading the channel list.
                                preset.IsNewInstance = false;
                            }

                            //Notify the UI that the authentication has completed on the main thread
                            callback.Invoke(this, result);
                        }), DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));

                    });
                    t.SetApartmentState(ApartmentState.STA);
                    t.IsBackground = true;
                    t.Name = "FacebookPlugin:Configuration";
                    t.Start();
                }
                else
                {
                    preset.IsAuthenticated = false;
                }
            }

            // Checked on return. A worker started above has set the flag first, so only a failed
            // read leads to a browser sign-in.
            if (!preset.IsAuthenticated)
            {
                AuthenticatePreset(preset, callback);
            }
        }

        /// <summary>
        /// The method optionally opens the Facebook home page. It clears the channel list, the
        /// selection, the title and the description, and it always returns true.
        /// </summary>
        public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
        {
            if (bOpenBrowser)
            {
                Browser.LaunchOrShowBrowser("http://www.facebook.com", false, OAuthBrowser.eBrowser.Auto, false, true);
            }
            preset.PluginChannelCollection.Clear();
            preset.SelectedChannel = null;
            preset.Title = string.Empty;
            preset.Description = string.Empty;
            return true;
        }

        /// <summary>
        /// Creates a live video on the selected channel. It stores the video id in Pin, the stream
        /// key in StreamID and the server part of secure_stream_url in AlternateBroadcastURL, and
        /// returns that server part. Failures are reported through Error, and the method then
        /// returns an empty string because both URLs were cleared first.
        /// </summary>
        public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
        {
            if (preset != null && preset.SelectedChannel != null && preset.SelectableItem != null)
            {
                preset.BroadcastURL = string.Empty;
                preset.AlternateBroadcastURL = string.Empty;
                // Returns early only when both the channel id and its token are empty.
                if (string.IsNullOrEmpty(preset.SelectedChannel.ID) && string.IsNullOrEmpty(preset.SelectedChannel.AccessToken))
                    return string.Empty;

                var URL = string.Format("https://graph.facebook.com/v2.10/{0}/live_videos?fields=status,stream_url,secure_stream_url,id,creation_time", preset.SelectedChannel.ID);
                // Form body example: access_token=T&privacy={"value":"SELF"}. A missing privacy
                // item leaves the value empty.
                var PostValues = string.Format("access_token={0}&privacy={{\"value\":{1}}}", preset.SelectedChannel.AccessToken, (preset.SelectableItem as FacebookSelectableItem)?.Value ?? "");

                if (!string.IsNullOrEmpty(preset.Title))
                {
                    // Only '&' is escaped, as %26, so a title containing it does not split into a
                    // new form field; other characters are sent as typed.
                    PostValues += string.Format("&title={0}", preset.Title.Replace("&", "%26"));
                }

                if (!string.IsNullOrEmpty(preset.Description))
                {
                    PostValues += string.Format("&description={0}", preset.Description.Replace("&", "%26"));
                }

                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        client.Encoding = System.Text.Encoding.UTF8 ;
                        // Error is reset before the request because the finally block below reads
                        // the response only while Error stays empty.
                        Error = string.Empty;
                        #region Post Request
                        string url = string.Empty;
                        JObject obj = null;
                        try
                        {
                            obj = JObject.Parse(client.UploadString(URL, PostValues));
                        }
                        catch (WebException ex)
                        {
                            // The error body of the failed POST is parsed as JSON. Its error.code,
                            // error.error_subcode and error.message choose among a new sign-in, a
                            // group-settings message or a rethrow.
                            using (var stream = ex.Response.GetResponseStream())
                            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                            {
                                JObject o = JObject.Parse(reader.ReadToEnd());
                                var code = string.Empty;
                                var subcode = string.Empty;
                                var message = string.Empty;

                                var localVal = (o["error"]["error_subcode"]);
                                if (localVal != null)
                                    subcode = localVal.ToString();

                                localVal = (o["error"]["code"]);
                                if (localVal != null)
                                    code = localVal.ToString();

                                localVal = (o["error"]["message"]);
                                if (localVal != null)
                                    message = localVal.ToString();

                                // Subcode 463 triggers a new browser sign-in on the current
                                // thread, blocking until it ends. The channel token is then
                                // replaced, the change saved, the form body rebuilt with the new
                                // token and the POST sent once more.
                                if (subcode == "463")
                                {
                                    var token = preset.SelectedChannel.AccessToken;
                                    var refreshTokenError = string.Empty;
                                    // token starts as the old channel token and is replaced only
                                    // if the redirect carries access_token.
                                    if (GetAccessToken(ref token, ref refreshTokenError))
                                    {
                                        Error = string.Empty;
                                        // A page carries its own token, so it is looked up again
                                        // from the new user token by the channel id.
                                        var refreshedChannel = GetAccountList(token, ReadTopAccountInfo(token), ref refreshTokenError).FirstOrDefault(c => c.ID == preset.SelectedChannel.ID);
                                        // The user entry and group entries carry the user token,
                                        // so they match by id and take the new user token. A page
                                        // takes its own page token. With no match, the new user
                                        // token is used.
                                        preset.SelectedChannel.AccessToken = refreshedChannel?.AccessToken ?? token;
                                        // Saves the new token into the stored configuration so
                                        // later broadcasts use it.
                                        StreamingConfiguration.ApplyStreamConnectionChanges(preset);
                                        PostValues = string.Format("access_token={0}&privacy={{\"value\":{1}}}", preset.SelectedChannel.AccessToken, (preset.SelectableItem as FacebookSelectableItem)?.Value ?? "");
                                        if (!string.IsNullOrEmpty(preset.Title))
                                        {
                                            PostValues += string.Format("&title={0}", preset.Title.Replace("&", "%26"));
                                        }

                                        if (!string.IsNullOrEmpty(preset.Description))
                                        {
                                            PostValues += string.Format("&description={0}", preset.Description.Replace("&", "%26"));
                                        }
                                        // If this second POST also fails, its exception passes to
                                        // the catch below and becomes "error getting stream ID".
                                        obj = JObject.Parse(client.UploadString(URL, PostValues));
                                    }
                                    else
                                    {
                                        // obj stays null here, so the finally block skips reading
                                        // a response.
                                        Error = string.Format("{0}: error getting new access token: {1}", Name, refreshTokenError);
                                    }
                                }
                                else if (code == "200")
                                {
                                    // Error code 200 is reported as a request to add the app in
                                    // the group's settings, with no retry.
                                    Error = string.Format("{0}: Please add Zennonia Share App in your group settings.", Name);
                                }
                                else
                                    throw new Exception(message);
                            }
                        }
                        catch (Exception ex)
                        {
                            // This also catches JSON parsing failures of the success or error
                            // body.
                            Error = string.Format("{0}: error getting stream ID: {1}", Name, ex.Message);
                        }
                        finally
                        {
                            // Runs whether or not the POST succeeded, but reads the response only
                            // when a body was parsed and no error was recorded.
                            if (obj != null  && string.IsNullOrEmpty(Error))
                            {
                                string error = String.Empty;
                                // An "error" field sets Error but does not stop id and stream URL
                                // from being read.
                                if ( StreamingConfiguration.TryGetValue<string>(obj, "error", out error) )
                                {
                                    Error = error;
                                }
                                string id = string.Empty;
                                if (StreamingConfiguration.TryGetValue<string>(obj, "id", out id))
                                {
                                    // The live video id is kept in Pin so that PostStopAPIExec can
                                    // end this broadcast.
                                    preset.Pin = id;
                                }

                                if (StreamingConfiguration.TryGetValue<string>(obj, "secure_stream_url", out url))
                                {
                                    var idx = url.LastIndexOf("/");
                                    var sTmp = url.Substring(0, idx);
                                    var streamId = url.Substring(idx + 1);

                                    preset.AlternateBroadcastURL = sTmp;
                                    preset.StreamID = Uri.EscapeUriString(streamId);
                                }
                            }
                        }
                        #endregion
                    }
                    }
                    catch (Exception ex)
                {
                    Error = string.Format("{0}: error getting stream ID: {1}", Name, ex.Message);
                }
                // BroadcastURL stays empty; callers receive the server address from
                // AlternateBroadcastURL.
                return preset.AlternateBroadcastURL;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the raw /me JSON for the token. It returns null when the token is empty or the
        /// request fails for any reason. Callers treat null or empty as not signed in.
        /// </summary>
        private string ReadTopAccountInfo(string authToken)
        {
            if (string.IsNullOrEmpty(authToken))
            {
                return null;
            }

            string getAccount = string.Format("https://graph.facebook.com/v2.10/me?access_token={0}", authToken);
            string getAccountResponse = null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    getAccountResponse = client.DownloadString(getAccount);
                }
            }
            catch //accout does not allow auto management
            {
            }
            return getAccountResponse;
        }

        /// <summary>
        /// Builds the channel list in this order: the user's own timeline, then pages whose tasks
        /// include CREATE_CONTENT, then groups where the user is administrator. Each list follows
        /// paging.next until no next link is given. Errors in the pages or groups phase stop that
        /// phase silently and keep what was collected. The result is empty when the token or /me
        /// response is empty.
        /// </summary>
        private List<PluginChannel> GetAccountList(string authToken, string TopAccountResponse, ref string errorMessage)
        {
            List<PluginChannel> selectableChannels = new List<PluginChannel>();
            if (!string.IsNullOrEmpty(authToken) && !string.IsNullOrEmpty(TopAccountResponse))
            {
                string ID = string.Empty;
                string Name = string.Empty;
                string token = authToken;

                JObject jsonobj =  JObject.Parse(TopAccountResponse);
                if (jsonobj["id"] != null)
                {
                    ID = jsonobj["id"].ToString();
                }
                if (jsonobj["name"] != null)
                {
                    Name = jsonobj["name"].ToString();
                }
                // Only this entry gets a non-empty PrimaryUrl. OnChannelSelectionChanged uses that
                // to enable the privacy choice, so the choice is enabled for the user timeline and
                // disabled for pages and groups.
                selectableChannels.Add(new PluginChannel() { Name = Name, ID = ID, AccessToken = authToken, PrimaryUrl = "string" });

                string nextPageAccntQuery = string.Empty;
                // Pages come from /me/accounts, and each page carries its own access token in the
                // response.
                string getAccount = string.Format("https://graph.facebook.com/v2.10/me/accounts?access_token={0}", authToken);
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        do
                        {
                            ID = string.Empty;
                            Name = string.Empty;
                            token = string.Empty;
                            string jsonResponse = string.Empty;

                            client.Encoding = System.Text.Encoding.UTF8;
                            if (string.IsNullOrEmpty(nextPageAccntQuery))
                            {
                                jsonResponse = client.DownloadString(getAccount);
                            }
                            else
                            {
                                jsonResponse = client.DownloadString(nextPageAccntQuery);
                            }
                            var jsonObject = JObject.Parse(jsonResponse);

                            var jsonElements = jsonObject["data"].Children();
                            if (jsonObject["error_reason"] != null)
                            {
                                errorMessage = jsonObject["error_reason"].ToString();
                            }
                            if (jsonObject["paging"]["next"] != null)
                            {
                                // paging.next is a complete URL for the next page, requested as is
                                // on the next pass.
                                nextPageAccntQuery = jsonObject["paging"]["next"].ToString();
                            }
                            else
                            {
                                nextPageAccntQuery = string.Empty;
                            }

                            foreach (var jsonElement in jsonElements)
                            {
                                try
                                {
                                    if (jsonElement["id"] != null)
                                    {
                                        ID = jsonElement["id"].ToString();
                                    }
                                    if (jsonElement["name"] != null)
                                    {
                                        Name = jsonElement["name"].ToString();
                                    }
                                    if (jsonElement["access_token"] != null)
                                    {
                                        token = jsonElement["access_token"].ToString();
                                    }

                                    // An element without a tasks array throws here. The
                                    // per-element catch then skips it, so such a page is never
                                    // offered.
                                    var jsonTasks = jsonElement["tasks"].Children();

                                    foreach (var jsonTask in jsonTasks)
                                    {
                                        // The task name is compared without regard to case; the
                                        // first CREATE_CONTENT match adds the page once and stops
                                        // scanning its tasks.
                                        if (string.Compare(jsonTask.Value<string>(), "CREATE_CONTENT", true) == 0)
                                        {
                                            selectableChannels.Add(new PluginChannel() { Name = Name, ID = ID, AccessToken = token});
                                            break;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        while (!string.IsNullOrEmpty(nextPageAccntQuery));
                    }
                    catch
                    {
                        // should not call error message here because account node is optional
                        //transferring to next query...
                    }
                }

                // Groups are requested with the administrator field so the loop below can keep
                // only groups the user administers.
                getAccount = string.Format("https://graph.facebook.com/v2.10/me/groups?fields=administrator,name,id&access_token={0}", authToken);
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        do
                        {
                            ID = string.Empty;
                            Name = string.Empty;
                            // Groups have no token of their own, so each group channel is posted
                            // with the user's token.
                            token = authToken;
                            string jsonResponse = string.Empty;

                            if (string.IsNullOrEmpty(nextPageAccntQuery))
                            {
                                jsonResponse = client.DownloadString(getAccount);
                            }
                            else
                            {
                                jsonResponse = client.DownloadString(nextPageAccntQuery);
                            }
                            var jsonObject = JObject.Parse(jsonResponse);

                            var jsonElements = jsonObject["data"].Children();
                            if (jsonObject["error_reason"] != null)
                            {
                                errorMessage = jsonObject["error_reason"].ToString();
                            }
                            if (jsonObject["paging"]["next"] != null)
                            {
                                nextPageAccntQuery = jsonObject["paging"]["next"].ToString();
                            }
                            else
                            {
                                nextPageAccntQuery = string.Empty;
                            }

                            foreach (var jsonElement in jsonElements)
                            {
                                try
                                {
                                    string admin = string.Empty;

                                    if (jsonElement["id"] != null)
                                    {
                                        ID = jsonElement["id"].ToString();
                                    }
                                    if (jsonElement["name"] != null)
                                    {
                                        Name = jsonElement["name"].ToString();
                                    }
                                    if (jsonElement["administrator"] != null)
                                    {
                                        admin = jsonElement["administrator"].ToString();
                                    }
                                    // The comparison ignores case because a JSON boolean true
                                    // becomes "True" when converted with ToString.
                                    if (string.Compare(admin, "true", true) == 0)
                                    {
                                        selectableChannels.Add(new PluginChannel() { Name = Name, ID = ID, AccessToken = token });
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        while (!string.IsNullOrEmpty(nextPageAccntQuery));
                    }
                    catch
                    {
                        // should not call error message here because account node is optional
                    }

                }
 
            }
            return selectableChannels;
        }



        /// <summary>
        /// Enables the privacy selector only for a channel with a PrimaryUrl, which in
        /// GetAccountList is the user's own timeline. sender must be a StreamConnectionPreset,
        /// because it is cast without a check.
        /// </summary>
        private void OnChannelSelectionChanged(object sender, ChannelSelectionChangedEventArgs e)
        {
            if (((StreamConnectionPreset)sender).SelectedChannel != null)
            {
                PrivacyEnabled = !string.IsNullOrEmpty(((StreamConnectionPreset)sender).SelectedChannel.PrimaryUrl);
                NotifyPropertyChanged(nameof(PrivacyEnabled));
            }
        }

        private void OnBrowserOpenchanged(object sender, BoolSelectionChangedEventArgs e)
        {
            // Only a close (false) matters: closing the listener makes a waiting GetAccessToken
            // return through its cancellation path.
            if (!e.NewValue)
            {
                try
                {
                    if (this.listener != null)
                    {
                        if (listener.IsListening)
                            listener.Stop();
                        listener.Close();
                    }
                }
                catch (ObjectDisposedException)
                {

                }
                finally
                {
                    this.listener = null;
                }
            }
        }

        /// <summary>
        /// Ends the live video stored in Pin by POSTing end_live_video=true with the channel token.
        /// It returns true only when a response is read without an exception. Whatever the outcome,
        /// it clears both URLs and Pin, so the next GenerateBroadcastUrl creates a new video.
        /// </summary>
        public override bool PostStopAPIExec(StreamConnectionPreset preset, bool StopResult)
        {
            bool Result = false;
            if (preset != null && preset.SelectedChannel != null && !string.IsNullOrEmpty(preset.Pin))
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format("https://graph.facebook.com/v2.10/{0}",preset.Pin));
                var PostValues = string.Format("access_token={0}", preset.SelectedChannel.AccessToken);
                PostValues += "&end_live_video=true";
                Byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(PostValues);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = string.Format("{0}","application/x-www-form-urlencoded");
                // ContentLength is set to the encoded byte count before the request stream is
                // opened.
                httpWebRequest.ContentLength = byteArray.Length;

                try
                {
                    
                    Stream dataStream = httpWebRequest.GetRequestStream();
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    dataStream.Close();

                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        using (StreamReader reader = new StreamReader(((WebResponse)response).GetResponseStream()))
                        {
                            var msg = reader.ReadToEnd();
                            // Any readable response counts as success and its body is not
                            // inspected; an HTTP error status throws from GetResponse and yields
                            // false.
                            Result = true;
                        }
                    }
                }
                catch
                {
                    Result = false;
                }
            }

            if (preset != null)
            {
                preset.BroadcastURL = string.Empty;
                preset.AlternateBroadcastURL = string.Empty;
                preset.Pin = string.Empty;
            }
            return Result;
        }
    }
}
