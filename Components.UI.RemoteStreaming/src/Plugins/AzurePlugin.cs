/*
 * Lists the RTMP live channels of an Azure Media Services account for a stream preset. The
 * preset's Username field is used as the Azure AD tenant domain and its Password field as the REST
 * API endpoint. AuthenticatePreset does the network work on a pool thread, then on the caller's
 * dispatcher refills the preset's channel list, restores or picks the selected channel and calls
 * the callback; Refresh repeats it. PostInitializeChanges copies the chosen channel's URL and
 * stream id into the preset, and DeleteAuthentication empties the list.
 */
using Components.UI.RemoteStreaming.ViewModels;
using Microsoft.WindowsAzure.MediaServices.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Framework.UI.Localization;
using Components.UI.RemoteStreaming.Items;
using System.Windows;
using System.Windows.Threading;
using System.Net.Sockets;
using System.Net.Security;
using System.Diagnostics;
using Components.UI.OAuthBrowser;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class AzurePlugin : Plugin
    {
        public override string Name
        {
            get { return "Microsoft Azure"; }
        }

        public override string SelectableItemName
        {
            get { return "Select Channel"; }
        }

        public override string UsernameLabel
        {
            get { return "Tenent Domain"; }
        }

        public override string PasswordLabel
        {
            get { return "API Endpoint"; }
        }

        public override string SignUpUrl
        {
            get { return "http://azure.microsoft.com/"; }
        }

        public override string ManageUrl
        {
            get { return "http://azure.microsoft.com/"; }
        }

        public override string InfoText
        {
            get
            {
                return string.Format(LocalizedString.GetStringResource("SP_Msg_Azure_Sign_Up"), Name);
            }
        }

        public override bool AllowMultiChannelSelections
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A new Guid is built on each get, but always with the same value, so identifiers compare
        /// equal.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("C51C5C61-B2F2-4A80-A858-3F7483101571"); }
        }

        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }

        public AzurePlugin()
        {
            try
            {
                SelectableItemCollection = new ObservableCollection<SelectableItem>();
            }
            catch { }
        }

        public override void InitializeConnection(StreamConnectionPreset preset)
        {
            // Subscribes the preset's handler to the static Browser's open-state event.
            Browser.IsBrowserOpenChanged += preset.OnBrowserOpenChanged;
        }

        /// <summary>
        /// Returns at once, and the result arrives later through callback on the dispatcher that
        /// was current at call time. No work starts, and the callback never runs, if callback or
        /// preset is null or that dispatcher is shutting down.
        /// </summary>
        public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
            {
                if (callback != null)
                {
                    if (preset != null)
                    {           
                        string AADTenentDomain = preset.Username;
                        string ApiEndpoint = preset.Password;                

                        var connectionPreset = preset;
                        var dispatcher = Dispatcher.CurrentDispatcher;

                        // Sets TLS 1.2 for the whole process before any request is made.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                        Task.Run(() =>
                        {
                            bool bSucceeded = true;
                            string message = string.Empty;
                            List<PluginChannel> channelsCollection = new List<PluginChannel>();
                           
                            // Both fields must be filled in; otherwise the attempt fails with a
                            // prompt message and no request is made.
                            if (!string.IsNullOrEmpty(AADTenentDomain) &&
                                !string.IsNullOrEmpty(ApiEndpoint))
                            {
                                try
                                {
                                    // Token credentials target the given tenant in the public
                                    // Azure cloud. A malformed endpoint makes the Uri constructor
                                    // throw into the catch below.
                                    AzureAdTokenCredentials tokenCredentials =
                                    new AzureAdTokenCredentials(AADTenentDomain, AzureEnvironments.AzureCloudEnvironment);

                                    AzureAdTokenProvider tokenProvider = new AzureAdTokenProvider(tokenCredentials);

                                    Debug.Print("CloudMediaContext");

                                    CloudMediaContext context = new CloudMediaContext(new Uri(ApiEndpoint), tokenProvider);

                                    Debug.Print("List Channels");

                                    foreach (IChannel channel in context.Channels)
                                    {
                                        // Only channels that are running or starting, have RTMP
                                        // input and have at least one endpoint are listed. Each
                                        // takes its first endpoint's URL and the preset's current
                                        // StreamID.
                                        if (channel.State == ChannelState.Running ||
                                            channel.State == ChannelState.Starting)
                                        {
                                            if (channel.Input.StreamingProtocol == StreamingProtocol.RTMP)
                                            {
                                                ChannelEndpoint endpoint = channel.Input.Endpoints.FirstOrDefault();
                                                if (endpoint != null)
                                                {
                                                    channelsCollection.Add(new PluginChannel()
                                                    {
                                                        Name = channel.Name,
                                                        StreamId = preset.StreamID,
                                                        Protocol = channel.Input.StreamingProtocol.ToString(),
                                                        PrimaryUrl = endpoint.Url.ToString(),
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    bSucceeded = false;
                                    message = string.Format(LocalizedString.GetStringResource("ErrorLoggingInPeriodPleaseCheckCredentials"), ex.Message);
                                }

                            }
                            else
                            {
                                bSucceeded = false;
                                message = LocalizedString.GetStringResource("PleaseEnterAADTenentDomainAndRESTapiEndpointFromTheAzurePortalPagePeriodClickOnSignInToOpenTheBrowserPeriod");
                            }

                            // A placeholder named by the No_Channels resource is added whenever
                            // nothing was found, failures included, so First() in the dispatcher
                            // action never meets an empty list.
                            if (channelsCollection.Count == 0)
                            {
                                channelsCollection.Add(new PluginChannel() { Name = Framework.UI.Localization.LocalizedString.GetStringResource("No_Channels"), StreamId = String.Empty, Protocol = String.Empty, PrimaryUrl = String.Empty });
                            }

                            // The selection is read before the list is cleared, so it can be
                            // matched against the new channels.
                            PluginChannel selectedPreset = connectionPreset.SelectedChannel;

                            Action<AuthenticationResultArgs> action = delegate (AuthenticationResultArgs result)
                            {
                                // A previous selection is kept by taking the first new channel
                                // with the same name, protocol and URL. Without a match, or
                                // without a previous selection, the first channel is selected. On
                                // failure the list stays empty and the selection is cleared.
                                PluginChannel newSelection = null;

                                connectionPreset.PluginChannelCollection.Clear();

                                if (result.IsSuccessful)
                                {
                                    foreach (PluginChannel item in channelsCollection)
                                    {
                                        if (selectedPreset != null)
                                        {
                                            if (newSelection == null &&
                                                item.Name == selectedPreset.Name &&
                                                item.Protocol == selectedPreset.Protocol &&
                                                item.PrimaryUrl == selectedPreset.PrimaryUrl)
                                            {
                                                newSelection = item;
                                            }
                                        }

                                        connectionPreset.PluginChannelCollection.Add(item);
                                    }

                                    if (newSelection == null)
                                    {
                                        connectionPreset.SelectedChannel = channelsCollection.First();
                                    }
                                    else
                                    {
                                        connectionPreset.SelectedChannel = newSelection;
                                    }
                                }
                                else
                                {
                                    connectionPreset.SelectedChannel = null;
                                }

                                //needs to be executed after connectionPreset.SelectedChannel changes
                                callback(this, result);

                            };
                            // Invoke blocks the pool thread until the dispatcher has run the
                            // action.
                            dispatcher.Invoke(action, DispatcherPriority.Background, new AuthenticationResultArgs(message, bSucceeded));
                        }).ConfigureAwait(false);
                    }
                }
            }
        }

        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            // With no channel selected, both broadcast URLs are cleared, while StreamID keeps its
            // value.
            if (preset.SelectedChannel != null)
            {
                preset.BroadcastURL = preset.SelectedChannel.PrimaryUrl;
                preset.StreamID = preset.SelectedChannel.StreamId;
            }
            else
            {
                preset.BroadcastURL = preset.AlternateBroadcastURL = string.Empty;
            }

        }

        public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
        {
            // Only the channel list is cleared; the credential fields stay on the preset, and true
            // is always returned.
            preset.PluginChannelCollection.Clear();
            return true;
        }

        public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            AuthenticatePreset(preset, callback);
        }
        
        /// <summary>
        /// Builds a query string from the profile's bit rates: video 4000 and audio 128 give
        /// "?videodatarate=4000&amp;audiodatarate=128".
        /// </summary>
        public override string GenerateStreamIDArgs(StreamConnectionPreset preset, StreamingProfile encoderProfile)
        {
            return string.Format("?videodatarate={0}&audiodatarate={1}", encoderProfile.VideoBitrate, encoderProfile.AudioBitrate);
        }

    }
}
