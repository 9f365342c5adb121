/*
 * Turns a StreamConnectionPreset into SRT addresses, using its Title as the port and its
 * Description as the host text. A selectable item picks between hosting on the first local
 * Ethernet IPv4 address and connecting to a remote host given in Description. InitializeConnection
 * and OnSelectableItemChanged refresh the cached mode, listener suffix, port and host, while
 * OptionChanged refreshes only the suffix. All three then rebuild UserMessage through
 * UpdateUserString. GenerateBroadcastUrl works straight from the preset and does not read those
 * cached fields.
 */
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;
using Framework.UI.Commands;
using Framework.UI.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class SRTPlugin : Plugin
    {
        public override string Name
        {
            get { return "SRT Stream"; }
        }

        public override bool AllowMultiChannelSelections
        {
            get { return false; }
        }

        public override Guid Identifier
        {
            // A new Guid is built from the same fixed string on each read, so every call returns
            // an equal value.
            get { return new Guid("C707EBE1-71A5-4918-BA53-1D4F4B4F414F"); }
        }

        public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }

        public override string InfoText
        {
            get { return LocalizedString.GetStringResource("SRT_ServerNameDescription"); }
        }

        public override string InfoText2
        {
            get { return LocalizedString.GetStringResource("InSRTListenerModeCommaTheStreamWillWaitUntilTheOtherSideConnectsComaaThenBeginsSendingPeriod"); }
        }

        public override string OptionName
        {
            get { return "Listener Mode"; }
        }

        public string CurrentUrl { get; set; }

        /// <summary>
        /// Copy of preset.Title, the port text; UpdateUserString replaces it with empty when it is
        /// null.
        /// </summary>
        public string CurrentPort { get; set; }

        /// <summary>
        /// Result of GetAllLocalIPv4_v2 for Ethernet; it is fetched again right before each use,
        /// and only its first entry is read.
        /// </summary>
        private String[] iplist;

        private string _description;

        /// <summary>
        /// Mirrors preset.IsCtrlVisible: true when connecting to a remote host, false when hosting
        /// locally; it picks the branch in UpdateUserString.
        /// </summary>
        private bool _isRemoteStream = false;

        /// <summary>
        /// Either empty or "?mode=listener"; UpdateUserString puts it straight after the port and,
        /// when it is not empty, chains any other query parameters with &amp;.
        /// </summary>
        private string _listen_opt = string.Empty;

        public SRTPlugin()
        {
            // If building the items throws, the exception is swallowed and
            // SelectableItemCollection stays null.
            try
            {
                // OnSelectableItemChanged compares Value with CONNECTREMOTE and treats any other
                // value, HOSTLOCAL included, as local hosting.
                SelectableItemCollection = new ObservableCollection<SelectableItem>
                {
                    new SRTSelectableItem
                    {
                        Name = LocalizedString.GetStringResource("HostSRTStream"),
                        Value = "HOSTLOCAL"
                    },
                    new SRTSelectableItem
                    {
                        Name = LocalizedString.GetStringResource("ConnectRemoteSRT"),
                        Value = "CONNECTREMOTE"
                    }
                };
            }
            catch { }
        }

        /// <summary>
        /// A null preset is ignored; otherwise this fills defaults into the preset, records the
        /// mode and suffix, and refreshes UserMessage. OpenInitialize also routes here.
        /// </summary>
        public override void InitializeConnection(StreamConnectionPreset preset)
        {
            if (preset == null)
            {
                return;
            }

            _isRemoteStream = preset.IsCtrlVisible;

            // Removing before adding keeps one subscription when this runs again for the same
            // preset.
            preset.IsSelectableItemChanged -= OnSelectableItemChanged;
            preset.IsSelectableItemChanged += OnSelectableItemChanged;

            // An empty port defaults to 10000, the same default PostInitializeChanges applies.
            if (String.IsNullOrEmpty(preset.Title))
            {
                preset.Title = "10000";
            }

            // An empty host defaults to the first local Ethernet IPv4 address; if none is found,
            // Description stays empty.
            if (String.IsNullOrEmpty(preset.Description))
            {
                iplist = GetAllLocalIPv4_v2(NetworkInterfaceType.Ethernet);
                if (iplist.Length > 0)
                {
                    preset.Description = iplist[0];
                }
            }

            // The suffix is empty when hosting locally or when Option is set; only a remote
            // connection with Option clear gets "?mode=listener".
            if (!preset.IsCtrlVisible || preset.Option)
            {
                _listen_opt = "";
            }
            else
            {
                _listen_opt = "?mode=listener";
            }

            CurrentPort = preset.Title;
            CurrentUrl = preset.Description;

            //Dispatcher.CurrentDispatcher is used to avoid throw exception
			//The calling thread cannot access this object because a different thread owns it.
			Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                UserMessage = UpdateUserString();
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// sender must be a StreamConnectionPreset and e.NewValue an SRTSelectableItem;
        /// CONNECTREMOTE shows the remote controls and every other value hides them.
        /// </summary>
        private void OnSelectableItemChanged(object sender, SelectableItemChangedEventArgs e)
        {
            var preset = (StreamConnectionPreset)sender;

            if ((e.NewValue as SRTSelectableItem).Value == "CONNECTREMOTE")
            {
                preset.IsCtrlVisible = true;
            }
            else
            {
                preset.IsCtrlVisible = false;
            }

            _isRemoteStream = preset.IsCtrlVisible;

            // Same suffix rule as InitializeConnection, applied to the new visibility.
            if (!preset.IsCtrlVisible || preset.Option)
            {
                _listen_opt = "";
            }
            else
            {
                _listen_opt = "?mode=listener";
            }

            CurrentPort = preset.Title;
            CurrentUrl = preset.Description;

            //Dispatcher.CurrentDispatcher is used to avoid throw exception
			//The calling thread cannot access this object because a different thread owns it.
			Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                UserMessage = UpdateUserString();
            }), DispatcherPriority.Background);
        }

        public override void OpenInitialize(StreamConnectionPreset preset)
        {
            InitializeConnection(preset);
        }

        /// <summary>
        /// Clears any stored BroadcastURL and reapplies the 10000 port default; a null preset is
        /// ignored.
        /// </summary>
        public override void PostInitializeChanges(StreamConnectionPreset preset)
        {
            if (preset == null)
            {
                return;
            }

            preset.BroadcastURL = string.Empty;

            if (String.IsNullOrEmpty(preset.Title))
            {
                preset.Title = "10000";
            }
        }

        /// <summary>
        /// Returns empty for a null preset, for a remote preset without a host, or for a local
        /// preset when no Ethernet IPv4 address is found.
        /// </summary>
        public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
        {
            if (preset == null)
            {
                return string.Empty;
            }

            string url = string.Empty;
            string domain = preset.Description;
            string port = preset.Title;
            string opt = string.Empty;

            // Here the listener suffix is added when hosting locally or when Option is set, and
            // left off only for a remote connection with Option clear.
            if (!preset.IsCtrlVisible || preset.Option)
            {
                opt = "?mode=listener";
            }

            if (preset.IsCtrlVisible)
            {
                if (String.IsNullOrEmpty(preset.Description))
                {
                    return string.Empty;
                }

                if (domain.ToLower().Contains("srt://"))
                {
                    domain = domain.Replace("srt://", "");
                }

                // Only the text between the first and second '?' is kept as the query; anything
                // after a second '?' is dropped.
                string[] results = domain.Split('?');
                string querystr = results.Length > 1 ? results[1] : "";

                if (!string.IsNullOrEmpty(querystr))
                {
                    //remove duplicate string
                    if (querystr.ToLower().Contains("mode=listener"))
                    {
                        querystr = querystr.Replace("mode=listener", "");
                    }

                    if (querystr.ToLower().Contains("&mode=listener"))
                    {
                        querystr = querystr.Replace("&mode=listener", "");
                    }

                    // Inside this branch IsCtrlVisible is true, so this test reduces to Option.
                    // With the listener suffix present the query is chained with &; otherwise it
                    // must open the query with ?.
                    if (!preset.IsCtrlVisible || preset.Option)
                    {
                        if (!querystr.StartsWith("&"))
                        {
                            querystr = "&" + querystr;
                        }
                    }
                    else
                    {
                        if (querystr.StartsWith("&") && querystr.Length > 1)
                        {
                            querystr = querystr.Substring(1);
                        }

                        if (!querystr.StartsWith("?"))
                        {
                            querystr = "?" + querystr;
                        }
                    }

                    // Removing mode=listener from a later parameter leaves a stray &, as
                    // "a=1&mode=listener" becomes "a=1&"; this trims that trailing one. A leading
                    // one, as in "&a=1", is handled by the prefix steps above.
                    if (querystr.EndsWith("&"))
                    {
                        querystr = querystr.Remove(querystr.Length - 1);
                    }
                }

                // Any port written in the host text is cut off at the first colon, so the port in
                // the URL comes from Title.
                int pos = results[0].IndexOf(":");
                if (pos != -1)
                {
                    results[0] = results[0].Remove(pos);
                }


                url = string.Format("srt://{0}:{1}{2}{3}", results[0], port, opt, querystr);
            }
            else
            {
                iplist = GetAllLocalIPv4_v2(NetworkInterfaceType.Ethernet);

                if (iplist.Length == 0)
                {
                    return string.Empty;
                }

                url = string.Format("srt://{0}:{1}{2}", iplist[0], port, opt);
            }

            return url;
        }

        /// <summary>
        /// Each read creates a new command that passes its parameter on to OptionChanged.
        /// </summary>
        public ICommand OptionCommand
        {
            get
            {
                return new DelegateCommandWithParameter(OptionChanged);
            }
        }

        /// <summary>
        /// The parameter must be a CheckBox whose IsChecked is not null, since Value throws on
        /// null. Checked clears the listener suffix and unchecked sets it, whatever the mode; the
        /// cached mode, port and host are left unchanged.
        /// </summary>
        public void OptionChanged(object sender)
        {
            bool chkdIsChecked = ((CheckBox)sender).IsChecked.Value;

            if (chkdIsChecked)
            {
                _listen_opt = "";
            }
            else
            {
                _listen_opt = "?mode=listener";
            }

            //Dispatcher.CurrentDispatcher is used to avoid throw exception
			//The calling thread cannot access this object because a different thread owns it.
			Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                UserMessage = UpdateUserString();
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Builds the UserMessage text from the cached fields rather than from the preset, stores
        /// it in _description and returns it.
        /// </summary>
        public string UpdateUserString()
        {
            //avoid update usermessage as NULL
            if (CurrentPort == null)
            {
                CurrentPort = string.Empty;
            }

            if (CurrentUrl == null)
            {
                CurrentUrl = string.Empty;
            }

            //handle UserMessage
            if (_isRemoteStream)
            {
                // The scheme is stripped from CurrentUrl itself, so later calls see the shortened
                // host text.
                if (CurrentUrl.ToLower().Contains("srt://"))
                {
                    CurrentUrl = CurrentUrl.Replace("srt://", "");
                }

                string[] results = CurrentUrl.Split('?');
                string querystr = results.Length > 1 ? results[1] : "";

                if (!string.IsNullOrEmpty(querystr))
                {
                    //remove duplicate string
                    if (querystr.ToLower().Contains("mode=listener"))
                    {
                        querystr = querystr.Replace("mode=listener", "");
                    }

                    if (querystr.ToLower().Contains("&mode=listener"))
                    {
                        querystr = querystr.Replace("&mode=listener", "");
                    }

                    // Here the cached suffix decides the joiner, where GenerateBroadcastUrl tests
                    // preset.Option instead.
                    if (!string.IsNullOrEmpty(_listen_opt))
                    {
                        if (!querystr.StartsWith("&"))
                        {
                            querystr = "&" + querystr;
                        }
                    }
                    else
                    {
                        if (querystr.StartsWith("&") && querystr.Length > 1)
                        {
                            querystr = querystr.Substring(1);
                        }

                        if (!querystr.StartsWith("?"))
                        {
                            querystr = "?" + querystr;
                        }
                    }

                    if (querystr.EndsWith("&"))
                    {
                        querystr = querystr.Remove(querystr.Length - 1);
                    }
                }

                int pos = results[0].IndexOf(":");
                if (pos != -1)
                {
                    results[0] = results[0].Remove(pos);
                }

                _description = string.Format("srt://{0}:{1}{2}{3}", results[0], CurrentPort, _listen_opt, querystr);
            }
            else
            {
                iplist = GetAllLocalIPv4_v2(NetworkInterfaceType.Ethernet);

                // When no Ethernet IPv4 address is found, a plain sentence is returned instead of
                // a URL.
                if (iplist.Length == 0)
                {
                    _description = "Unable to find the local machine's IP address!";
                }
                else
                {
                    _description = string.Format("srt://{0}:{1}{2}", iplist[0], CurrentPort, _listen_opt);
                }
            }

            return _description;
        }
    }
}
