/*
 * Signs in to the UStream service on a worker thread and fills a streaming preset with the
 * channels the account can broadcast to. AuthenticatePreset posts the username and password for an
 * OAuth token, lists the account's channels, and asks for each channel's broadcasting key. It then
 * marshals the resulting channel list back to the calling thread's dispatcher, where the preset's
 * collection and selection are rebuilt before the callback runs. The random Pin and StreamId it
 * stores are later read by GenerateConnectionString. PostInitializeChanges copies the selected
 * channel's URLs and stream id onto the preset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Threading;

using Framework.UI.Localization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// Plugin that allows only one selected channel per preset; every network call happens inside
    /// AuthenticatePreset, which Refresh also uses.
    /// </summary>
    public sealed class UStreamPlugin : Plugin
    {
        #region Constants

        /// <summary>
        /// String used when authenticating via OAuth
        /// </summary>
        private const string ClientID = "YOUR_CLIENT_ID";

        /// <summary>
        /// Used when OAuth requests a token
        /// </summary>
        private const string ClientSecret = "YOUR_CLIENT_SECRET";

        #endregion  // Constants

        #region Overridden Properties

        /// <summary>
        /// Gets the name of the plugin
        /// </summary>

        public override string Name { get { return "UStream"; } }

        /// <summary>
        /// Gets the string displayed on the Check Button
        /// </summary>

        public override string SelectableItemName { get { return "Select Channel"; } }

        /// <summary>
        /// Gets the label that provides intructions for the connection form
        /// </summary>

        public override string InfoText { get { return string.Format(LocalizedString.GetStringResource("SP_Msg_Sign_Up"), Name); } }

        /// <summary>
        /// Indicates if the platform's media items can be filtered using a media group
        /// </summary>

        public override bool AllowMultiChannelSelections { get { return false; } }

        /// <summary>
        /// Gets the URI used to sign up for an Account
        /// </summary>

        public override string SignUpUrl
        {
            get
            {
                return "http://www.ustream.tv/";
            }
        }

        /// <summary>
        /// Returns this plugins identifier
        /// </summary>

        public override Guid Identifier { get { return new Guid("DB9A9F6E-3686-4417-B776-D9935ACAD6D9"); } }

        /// <summary>
        /// Gets a collection of selectable items for this plugin
        /// </summary>
        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }

        #endregion  // Overridden Properties

        /// <summary>
        /// Initialize a new instance of the UStreamPlugin class
        /// </summary>

        public UStreamPlugin()
        {
            // The collection is created once here and is only replaced through the protected
            // setter.
            try
            {
                this.SelectableItemCollection = new ObservableCollection<SelectableItem>();
            }
            catch
            {
            }
        }

        #region Public Methods

        /// <summary>
        /// Authenticates a window with the specified connection using the specified callback 
        /// </summary>
        /// <param name="preset">Authentication Preset</param>
        /// <param name="callback">Async Callback Method</param>

        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            StreamConnectionPreset connection = preset;
                        
            // The worker is started only when the calling thread's dispatcher is not shutting down
            // and a callback was given; otherwise the method returns without calling back.
            if ((Dispatcher.CurrentDispatcher != null) && (Dispatcher.CurrentDispatcher.HasShutdownStarted == false) && callback != null)
            {
                bool isAuthenticated = false;
                string errorMessage = string.Empty;
                Random rnd = new Random((int)DateTime.Now.Ticks);
                List<PluginChannel> channelsCollection = new List<PluginChannel>();
                // Captured on the calling thread so the worker can hand its result back to this
                // same dispatcher.
                Dispatcher dispatch = Dispatcher.CurrentDispatcher;
                // This sets the protocol for the whole process, so every later
                // ServicePointManager-based connection also uses TLS 1.2, not just these requests.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;


                // The lambda writes isAuthenticated, errorMessage and channelsCollection, which
                // are captured locals, and the dispatched callback reads them afterwards.
                Thread worker = new Thread(() =>
                {
                    // Supplies both the preset's Pin and each channel's numeric StreamId suffix.
                    Random rand = new Random();

                    // Both username and password must be non-empty; otherwise no request is made
                    // and the result carries an error with isAuthenticated left false.
                    if (string.IsNullOrEmpty(connection.Username) == false && string.IsNullOrEmpty(connection.Password) == false)
                    {
                        try
                        {
                            using (WebClient clientHandler = new WebClient())
                            {
                                clientHandler.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                                clientHandler.Headers.Add(String.Format("Authorization: Basic {0}\r\n", ClientSecret));
                                clientHandler.Encoding = System.Text.Encoding.UTF8;

                                // The username and password are escaped with Uri.EscapeDataString,
                                // so characters such as '&' or '=' cannot split the form fields.
                                string dataToPost = string.Format("grant_type=password&client_id={0}&username={1}&password={2}&scope=broadcaster+offline", ClientID, Uri.EscapeDataString(connection.Username), Uri.EscapeDataString(connection.Password));
                                // Posts the password-grant form to the token endpoint; any HTTP or
                                // parse failure here or below jumps to the catch.
                                string RespText = clientHandler.UploadString("https://www.ustream.tv/oauth2/token", dataToPost);
                                JObject response = JObject.Parse(RespText);

                                if (response != null)
                                {
                                    string sToken = string.Empty;
                                    string sType = "bearer";

                                    // Without an access_token nothing is listed,
                                    // channelsCollection stays empty and the sign-in counts as
                                    // failed.
                                    if (StreamingConfiguration.TryGetValue<string>(response, "access_token", out sToken))
                                    {
                                        StreamingConfiguration.TryGetValue<string>(response, "token_type", out sType);

                                        // Overwrites the Authorization header used for the token
                                        // request, so every later GET on this same client carries
                                        // "<token_type> <access_token>".
                                        clientHandler.Headers[HttpRequestHeader.Authorization] = string.Format("{0} {1}", sType, sToken);

                                        JToken channelList = JObject.Parse(clientHandler.DownloadString("https://api.ustream.tv/users/self/channels.json"))["channels"];

                                        // The Pin is replaced on every successful token fetch,
                                        // even if no channel qualifies later.
                                        connection.Pin = rand.NextDouble().ToString();

                                        // The loop treats "channels" as an object whose children
                                        // are properties, each value holding the channel's id,
                                        // title and optional broadcast_urls.
                                        foreach (JToken result in channelList.Children())
                                        {
                                            JProperty jProperty      = (JProperty)result;
                                            string    sChannelId     = jProperty.Value["id"].ToString();
                                            string    sChannelName   = jProperty.Value["title"].ToString();
                                            string    sStreamingKey  = string.Empty;
                                            string    sPrimaryURI    = string.Empty;
                                            string    sBackupURI     = string.Empty;

                                            // One extra request per channel fetches its
                                            // broadcasting authorization; a channel without a
                                            // streaming_key is skipped.
                                            JObject chResult = JObject.Parse(clientHandler.DownloadString(string.Format("https://api.ustream.tv/channels/{0}/authorizations/broadcasting.json", sChannelId)));

                                            if (StreamingConfiguration.TryGetValue<string>(chResult, "streaming_key", out sStreamingKey))
                                            {
                                                StreamingConfiguration.TryGetValue<string>(chResult, "broadcast_url", out sPrimaryURI);

                                                // broadcast_urls is read from the channel list
                                                // entry, and when it exists it takes precedence over
                                                // the broadcast_url from the authorization reply.
                                                JToken urls = jProperty.Value["broadcast_urls"];

                                                // For example, with broadcast_urls holding U0 and U1
                                                // and key K, the primary becomes "U0?StreamingKey=K"
                                                // and the backup becomes "U1?StreamingKey=K"; any
                                                // further entries are ignored.
                                                if (urls != null && urls.Count() > 0)
                                                {
                                                    sPrimaryURI = string.Format("{0}?StreamingKey={1}", urls[0].ToString(), sStreamingKey);

                                                    if (urls.Count() > 1)
                                                    {
                                                        sBackupURI = string.Format("{0}?StreamingKey={1}", urls[1].ToString(), sStreamingKey);
                                                    }
                                                }
                                                else if(string.IsNullOrEmpty(sPrimaryURI) == false)
                                                {
                                                    // Used only when there is no broadcast_urls list;
                                                    // the backup then stays empty.
                                                    sPrimaryURI += string.Format("?StreamingKey={0}", sStreamingKey);
                                                }

                                                // A channel with no primary URI from either source
                                                // is dropped.
                                                if (string.IsNullOrEmpty(sPrimaryURI) == false)
                                                {
                                                    PluginChannel pluginChannel = new PluginChannel()
                                                    {
                                                        ID = sChannelId.ToString(),
                                                        Name = sChannelName,
                                                        PrimaryUrl = sPrimaryURI,
                                                        BackupUrl = sBackupURI,
                                                    };

                                                    // Random.Next excludes its upper bound, so the
                                                    // suffix ranges from 1 to 9998, for example
                                                    // "broadcaster/live_42"; GenerateConnectionString
                                                    // strips the prefix again.
                                                    pluginChannel.StreamId = "broadcaster/live_" + rand.Next(1, 9999).ToString();

                                                    channelsCollection.Add(pluginChannel);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Update the Authentication result...

                            isAuthenticated = (channelsCollection.Count > 0);
                        }
                        catch
                        {
                            // An exception skips the success assignment, so isAuthenticated stays
                            // false, and any channels already gathered are discarded by the
                            // dispatched action.
                            errorMessage = "Failed while Authenticating";
                        }
                    }
                    else
                    {
                        errorMessage = "No Credentials were supplied";
                    }

                    // Runs on the dispatcher thread, so the preset's bound collections are changed
                    // only there.
                    Action<AuthenticationResultArgs> execute = (AuthenticationResultArgs result) =>
                    {
                        // The old selection is read before the collection is cleared so it can be
                        // matched again by name.
                        PluginChannel selection = connection.SelectedChannel;

                        connection.PluginChannelCollection.Clear();

                        if (result.IsSuccessful)
                        {
                            if (channelsCollection.Count > 0)
                            {
                                foreach (PluginChannel item in channelsCollection)
                                {
                                    connection.PluginChannelCollection.Add(item);
                                }

                                if (selection != null)
                                {
                                    // Names are compared case-insensitively; if the previously
                                    // selected channel no longer exists, the first channel is
                                    // selected.
                                    connection.SelectedChannel = connection.PluginChannelCollection.Where(item => string.Compare(item.Name, selection.Name, ignoreCase: true) == 0).FirstOrDefault() ?? connection.PluginChannelCollection.FirstOrDefault();
                                }
                                else
                                {
                                    connection.SelectedChannel = connection.PluginChannelCollection.FirstOrDefault();
                                }
                            }
                        }
                        else
                        {
                            // On failure the list stays empty and the selection is removed.
                            connection.SelectedChannel = null;
                        }

                        callback(this, result);
                    };

                    // Invoke is synchronous, so the worker thread blocks at Background priority
                    // until the collection update and the callback have finished.
                    dispatch.Invoke(execute, System.Windows.Threading.DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
                })
                {
                    // A background thread does not keep the process alive if the application exits
                    // during sign-in.
                    IsBackground = true,
                    Name = "UStreamSignin:Thread"
                };

                // Set the aparment state before starting...

                worker.SetApartmentState(ApartmentState.STA);

                // Start the background thread

                worker.Start();
            }
        }

        /// <summary>
        /// Refresh the preset
        /// </summary>
        /// <param name="preset">Preset Instance</param>
        /// <param name="callback">Async Callback</param>

        public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            // A refresh signs in again from scratch, using the credentials stored in the preset.
            this.AuthenticatePreset(preset, callback);
        }

        /// <summary>
        /// Removes the channels retrieved for the preset
        /// </summary>
        /// <param name="preset">Preset Instance</param>
        /// <param name="bOpenBrowser">Whether a browser should be opened</param>
        /// <returns>Always true</returns>

        public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
        {
            // Only the channel list is emptied; SelectedChannel and Pin are left as they are, and
            // bOpenBrowser is not used.
            preset.PluginChannelCollection.Clear();

            return true;
        }

        /// <summary>
        /// This method is used to generate the proper output in the event that the service provider requires a specific output stream
        /// </summary>
        /// <param name="preset">Current Preset Instance</param>
        /// <returns>Optional Connection String</returns>

        public override string GenerateConnectionString(StreamConnectionPreset preset)
        {
            // An empty string is returned when there is no preset or no selected channel.
            string connString = string.Empty;

            if (preset != null && preset.SelectedChannel != null)
            {
                // The stream id without its "broadcaster/live_" prefix becomes streamNamePrefix,
                // and the preset's Pin becomes rpin, so both must come from the same sign-in; for
                // StreamId "broadcaster/live_42" the prefix value is 42.
                connString = string.Format("flashver=ZennoniaTricaster1.0.0.0/LNX10,0,32,18 " +
                                           "conn=O:1 " +
                                           "conn=NS:application:broadcaster " +
                                           "conn=NS:streamNamePrefix:{0} " +
                                           "conn=NS:deviceType:camcorder " +
                                           "conn=NS:rpin:{1} " +
                                           "conn=NS:deviceDescription:ZennoniaTricaster " +
                                           "conn=NS:deviceOS:Windows " +
                                           "conn=O:0 " +
                                           "ustreamAPI=1", preset.SelectedChannel.StreamId.Replace("broadcaster/live_", ""), preset.Pin);
            }

            return connString;
        }

        /// <summary>
        /// Post Initialized
        /// </summary>
        /// <param name="preset">Preset Instance</param>

        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            // Copies the selected channel's endpoints onto the preset, and its stream id as well.
            if (preset.SelectedChannel != null)
            {
                preset.BroadcastURL = preset.SelectedChannel.PrimaryUrl;
                preset.AlternateBroadcastURL = preset.SelectedChannel.BackupUrl;
                preset.StreamID = preset.SelectedChannel.StreamId;
            }
            else
            {
                // Without a selection both URLs are blanked, but StreamID keeps its previous
                // value.
                preset.BroadcastURL = preset.AlternateBroadcastURL = string.Empty;
            }
        }

        #endregion // Public Methods
    }
}
