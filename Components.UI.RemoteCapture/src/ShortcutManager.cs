/*
 * Maps named shortcuts onto actions for each input channel of the capture app: play, stop, loop
 * and autoplay toggles, recording, still grabs, adding media files, audio gain, and choosing a
 * workspace. The constructor takes the window and its app, and Initialize must be called next; it
 * hooks the window's Closed event and registers every handler. It also builds the prefixes
 * "input1", "input2" and so on, which handlers later match against the shortcut name to find the
 * 0-based channel. Closing the window clears both references, and each handler checks the
 * references it uses, so late shortcut events do nothing. Playback and network-output recording
 * edits run in a ChangeBlock loop that repeats until the owner's ChangedAndSync returns true. NDI
 * recording is serialized under a lock, and most handlers echo the applied value back through
 * SetState so the shortcut's state matches the model.
 */
using Components.UI.Ext;
using Components.UI.RemoteCapture.Workspaces;
using Components.UI.Shortcuts;
using Framework.UI.Admin;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.AudioControl;
using Framework.UI.Video.Network.Output;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Components.UI.RemoteCapture
{
    public class ShortcutManager
    {
        #region PrivateVariables

        /// <summary>
        /// Set from the window in the constructor and set to null when the window closes; handlers
        /// test it before use.
        /// </summary>
        private RemoteCaptureApp _App;
        private RemoteCaptureWindow _Window;
        /// <summary>
        /// Takes a 1-based channel number, so channel index 0 gets the prefix "input1".
        /// </summary>
        private static string _InputPrefixFormat = "input{0}";
        /// <summary>
        /// The list position of each prefix is its 0-based channel index, and GetInputChannelIndex
        /// relies on this order; the list is empty until Initialize runs.
        /// </summary>
        private List<string> _InputChannelPrefixes = new List<string>();
        /// <summary>
        /// Guards only the NDI start and stop loops, so two triggers cannot interleave their calls
        /// on the recorders; the network-output path relies on its change block instead.
        /// </summary>
        private object _RecordLock = new object();

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Registers the two app-wide shortcuts, then the per-channel set for each of NumInputs
        /// channels. Gain shortcuts come last, one per entry in that input's AudioLevel list.
        /// </summary>
        private void initialized()
        {
            Shortcuts.Shortcuts shortcuts = Shortcuts.Shortcuts.GetShortcuts();

            shortcuts.AttachToShortcut("record_all", OnRecordTriggered);
            shortcuts.AttachToShortcut("select_workspace", OnSelectWorkspaceTriggered);
            for (int i = 0; i < _App.NumInputs; i++)
            {
                // Channel index 0 gives "input1", so for that channel the play shortcut is
                // "input1_play".
                string prefix = string.Format(InputPrefixFormat, i + 1);
                _InputChannelPrefixes.Add(prefix);
                
                shortcuts.AttachToShortcut($"{prefix}_play", OnPlayTriggered);
                // The initial states are play off and stop on, so each channel starts out reported
                // as stopped.
                shortcuts.SetState($"{prefix}_play", false);
                shortcuts.AttachToShortcut($"{prefix}_stop", OnStopTriggered);
                shortcuts.SetState($"{prefix}_stop", true);
                shortcuts.AttachToShortcut($"{prefix}_loop_mode_toggle", OnToggleLoopTriggered);
                shortcuts.AttachToShortcut($"{prefix}_autoplay_mode_toggle", OnAutoPlayTriggered);
                shortcuts.AttachToShortcut($"{prefix}_record", OnRecordChannelTriggered);
                shortcuts.AttachToShortcut($"{prefix}_grab_still", OnGrabChannelTriggered);
                shortcuts.AttachToShortcut($"{prefix}_add_media", OnAddMediaChannelTriggered);

                //listen for changes in all gain levels
                for (int g = 0; g < _App.AudioControlConfiguration.Input[i].AudioLevel.Count; g++)
                {
                    // There is one gain shortcut per audio level, seeded with the current level in
                    // dB, as the handler reads and echoes it.
                    shortcuts.AttachToShortcut($"{prefix}_gain_{g}", OnGainShortcutTriggered);
                    // A stored level of 1.0 is seeded as 0 dB, and a level of 0 is seeded as -60.
                    shortcuts.SetState($"{prefix}_gain_{g}", ToDecibels(_App.AudioControlConfiguration.Input[i].AudioLevel[g]));
                }
            }
        }

        /// <summary>
        /// After this runs, the handlers return early. Public methods that do not check, such as
        /// StartStopRecording, GrabStill and OnSelectWorkspace, need the window to still be open.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            _Window = null;
            _App = null;
        }

        #endregion

        /// <summary>
        /// Only stores the references; no shortcut is attached until Initialize is called.
        /// </summary>
        public ShortcutManager(RemoteCaptureWindow window)
        {
            _App = window.theApp;
            _Window = window;
        }

        public void Initialize()
        {
            // Removing the handler before adding it keeps a single Closed subscription if
            // Initialize is called more than once.
            _Window.Closed -= OnWindowClosed;
            _Window.Closed += OnWindowClosed;

            initialized();
        }

        #region Record

        public RemoteCaptureApp theApp
        {
            get { return _App; }
        }

        public RemoteCaptureWindow theWindow
        {
            get { return _Window; }
        }

        public static string InputPrefixFormat
        {
            get { return _InputPrefixFormat; }
        }

        /// <summary>
        /// A channel of -1, the default, applies the change to every recorder; 0 or higher targets
        /// that one recorder. UsingNDIRecorder decides which backend gets the call. Callers are
        /// expected to range-check the channel, as OnRecordChannelTriggered does.
        /// </summary>
        public void StartStopRecording(bool record, int channel = -1)
        {
            if (_App.UsingNDIRecorder)
            {
                StartStopNDIRecord(record, channel);
            }
            else
            {
                StartStopNetworkOutputRecord(record, channel);
            }
        }

        /// <summary>
        /// Sets IsRecording only on recorders that report CanRecord and have a non-empty Path; the
        /// others keep their state without notice. The whole edit is repeated while ChangedAndSync
        /// returns false, so a failed sync reapplies the same values.
        /// </summary>
        private void StartStopNetworkOutputRecord(bool record, int channel = -1)
        {
            using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(_App.RecordConfiguration))
            {
                do
                {
                    if (channel >= 0)
                    {
                        if (_App.RecordConfiguration.Recorders[channel].CanRecord &&
                            _App.RecordConfiguration.Recorders[channel].Path != string.Empty)
                        {
                            _App.RecordConfiguration.Recorders[channel].IsRecording = record;
                        }
                    }
                    else
                    {
                        for (int ch = 0; ch < _App.RecordConfiguration.Recorders.Count; ch++)
                        {
                            if (_App.RecordConfiguration.Recorders[ch].CanRecord &&
                                _App.RecordConfiguration.Recorders[ch].Path != string.Empty)
                            {
                                _App.RecordConfiguration.Recorders[ch].IsRecording = record;
                            }
                        }
                    }
                } while (!_App.RecordConfiguration.Owner.ChangedAndSync(changeBlock));
            }
        }


        /// <summary>
        /// Calls StartRecording or StopRecording directly instead of editing a model. A recorder
        /// whose NDIRecordModel is null fails the "?. == true" test and is skipped before
        /// RecordPath is read.
        /// </summary>
        private void StartStopNDIRecord(bool record, int channel = -1)
        {
            lock(_RecordLock)
            {
                if (channel >= 0)
                {
                    if (_App.NDIRecorderList[channel].NDIRecordModel?.CanRecord == true &&
                        _App.NDIRecorderList[channel].NDIRecordModel.RecordPath != string.Empty)
                    {
                        if (record)
                        {
                            _App.NDIRecorderList[channel].StartRecording();
                        }
                        else
                        {
                            _App.NDIRecorderList[channel].StopRecording();
                        }

                    }
                }
                else
                {
                    for (int ch = 0; ch < _App.NDIRecorderList.Count; ch++)
                    {
                        if (_App.NDIRecorderList[ch].NDIRecordModel?.CanRecord == true &&
                            _App.NDIRecorderList[ch].NDIRecordModel.RecordPath != string.Empty)
                        {
                            if (record)
                            {
                                _App.NDIRecorderList[ch].StartRecording();
                            }
                            else
                            {
                                _App.NDIRecorderList[ch].StopRecording();
                            }
                        }
                    }
                }
            }
        }

        #endregion


        #region SnapShot

        /// <summary>
        /// Builds a snapshot request for a channel. The file name comes from the input view model,
        /// falling back to the output Id, and the grab path comes from the window. The same index
        /// is used into the outputs, the view models and the source controllers.
        /// </summary>
        public void GrabStill(int channel)
        {
            Output output = _App.NetworkOutputConfiguration.Outputs[channel];
            string grabFileName = _Window.ExternalInputViewModels[channel].GrabFileName;
            if(string.IsNullOrEmpty(grabFileName))
            {
                grabFileName = output.Id;
            }
            string grabPath = _Window.GetGrabPath(channel, grabFileName, false);

            // With no grab path, the user is warned and nothing is grabbed.
            if(string.IsNullOrEmpty(grabPath))
            {
                _Window.ShowGrabPathNotSetWarningDialog(output.Id);
                return;
            }
            string url = string.Empty;
            string fileName = string.Empty;

            object externalSource = _App.ExtInputVideoSourceControllerList[channel].CurrentExternalSource;

            // A null current source ends the method with no snapshot request.
            if (externalSource != null)
            {
                // The match is on the exact type, so a subclass of either model falls through. In
                // that case url and fileName stay empty, yet the request is still sent.
                if (externalSource.GetType() == typeof(NDISourceModel))
                {
                    NDISourceModel mdl = (externalSource as NDISourceModel);
                    url = mdl.Type == NDISourceModel.TypeEnum.Network ? mdl.URL : $"127.0.0.1:{output.PortNum}";
                    fileName = mdl.Type == NDISourceModel.TypeEnum.Network ? mdl.Name : output.Name;
                }
                else if (externalSource.GetType() == typeof(ExternalInputModel))
                {
                    url = $"127.0.0.1:{output.PortNum}";
                    fileName = output.Name;
                }
            
                _Window.SetNetworkSnapShotFC4Settings(url, fileName, grabPath);
            }
        }

        #endregion


        #region SelectWorkspace

        /// <summary>
        /// Compares the tag with each workspace's Tag as a string and makes the first match primary
        /// and visible. Even with no match, the full-frame preview is turned off and a refresh is
        /// deferred. Only a null workspace list skips those steps.
        /// </summary>
        public void OnSelectWorkspace(string tag)
        {
            List<WorkspaceBase> items = _Window.InputWorkspaces;

            if (items == null) { return; }
            foreach (WorkspaceBase item in items)
            {
                if (tag != item.Tag.ToString()) { continue; }

                item.IsPrimaryWorkspace = true;
                _Window.PrimaryInputContainer.Content = item;                
                break;
            }

            _Window.ShowFullFramePreview = false;
            _Window.DeferRefresh();
        }

        #endregion

        /// <summary>
        /// Returns the position of the name's prefix in _InputChannelPrefixes, so "input3_stop"
        /// gives 2. An empty name, an unknown prefix or a call before Initialize gives -1.
        /// </summary>
        public int GetInputChannelIndex(string name)
        {
            int channel = -1;
            if(string.IsNullOrEmpty(name))
            {
                return channel;
            }
             
            // The prefix is the name up to its first '_': "input12_play" gives "input12".
            string prefix = name.Split('_')[0];
            
            for(int i = 0; i < _InputChannelPrefixes.Count; i++)
            {
                if(prefix == _InputChannelPrefixes[i])
                {
                    channel = i;
                    break;
                }
            }

            return channel;
        }

        /// <summary>
        /// Works out the channel from the digits instead of the prefix list. A first token with no
        /// trailing digits fails TryParse. Numbers outside 1..NumInputs are rejected, so
        /// "input0_play" fails, and so does "input12_play" when there are 8 inputs.
        /// </summary>
        public bool FindInputChannelIndex(string name, out int channel)
        {
            channel = -1;
            if (string.IsNullOrEmpty(name)) { return false; }

            string[] tokens = name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if(tokens != null && tokens.Length > 0) { name = tokens[0]; }

            // The channel number is the digits that end the first token: "input12_play" gives 12.
            if (!int.TryParse(new string(name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray()), out int ch))
            {
                return false;
            }

            if (ch <= 0 || ch > _App.NumInputs) { return false; }

            channel = ch-1; // 1-based to 0-based conversion

            return channel >= 0;
        }

        /// <summary>
        /// Converts dB to a linear ratio, 10^(dB/20): 0 dB gives 1.0 and -6 dB gives about 0.501.
        /// </summary>
        public double ToRatio(double dB)
        {
            return Math.Pow(10, dB * 0.05);
        }

        /// <summary>
        /// A ratio of zero is clamped to -60 instead of negative infinity; 0.5 gives about -6.02.
        /// </summary>
        public double ToDecibels(double ratio)
        {
            if (ratio == 0.0) { return -60; }
            return 20.0 * Math.Log10(ratio);
        }

        /// <summary>
        /// For a name such as "input2_gain_3", this sets level 3 of channel index 1. The value
        /// arrives in dB and is stored as a float ratio, and the dB value is echoed back as the
        /// shortcut state.
        /// </summary>
        private void OnGainShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            if (e.Value == null || _Window == null || _App == null) { return; }
            int channel = GetInputChannelIndex(e.ShortcutName);
            if (channel >= 0 && channel < _App.AudioControlConfiguration.Input.Count)
            {
                InputStream inputStream = _App.AudioControlConfiguration.Input[channel];
                if (inputStream == null) { return; }
                // The level id is the last '_' token, so a name that does not end in a number is
                // ignored.
                string levelToken = e.ShortcutName.Split('_').Last();
                int audioLevelId = -1;
                if (!int.TryParse(levelToken, out audioLevelId)) { return; }
                if (audioLevelId >=0 && audioLevelId < inputStream.AudioLevel.Count)
                {
                    // change audio gain value is db
                    double ratio = ToRatio((double)e.Value);
                    inputStream.AudioLevel[audioLevelId] = (float)ratio;
                    //update shortcut value                
                    Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, e.Value);
                }
            }
        }
        
        /// <summary>
        /// The value is a '|'-separated list of paths, so "a.mp4|b.mp4" adds two media sources to
        /// the channel's controller in order.
        /// </summary>
        private void OnAddMediaChannelTriggered(object sender, ShortcutEventArgs e)
        {
            if (!(e.Value is string) || _Window == null || _App == null) { return; }
            int channel = GetInputChannelIndex(e.ShortcutName);
            if (channel >= 0 && channel < _App.ExtInputVideoSourceControllerList.Count)
            {
                ExternalInputSourceController controller = _App.ExtInputVideoSourceControllerList[channel];
                if (controller == null) { return; }
                string[] value = e.Value.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < value.Length; i++)
                {
                    string path = value[i];
                    if (string.IsNullOrEmpty(path)) { return; }
                    if (controller.ExternalSources == null) { return; }
                    // A path already present, compared case-insensitively, ends the whole handler.
                    // Paths added earlier in the same list stay, but the activation step below is
                    // skipped.
                    if (controller.ExternalSources.Any(elem => (elem is MediaFileModel) && (elem as MediaFileModel).Path.Equals(path, StringComparison.OrdinalIgnoreCase))) { return; }
                    Framework.UI.Video.Playback.Player playbackSettings = _App.PlaybackSettings.Players[controller.SwitcherIn];
                    // create the media file source
                    controller.ExternalSources.Add(new MediaFileModel(path));
                }
                // Only when the newest source is a media file does it become the current source.
                // The window then gets the list to prune.
                if (controller.ExternalSources.Last() is MediaFileModel)
                {
                    //make the last source on the list as active.
                    controller.CurrentExternalSource = controller.ExternalSources.Last();

                    _Window.RemoveMediaFileIfNecessary(controller.ExternalSources);
                }
            }
        }

        private void OnSelectWorkspaceTriggered(object sender, ShortcutEventArgs e)
        {
            if (!(e.Value is string) || _Window == null) { return; }
            // Keeps the text after the first '_', so "a_b_c" gives "b_c". A value with no '_' is
            // kept whole, because IndexOf returns -1 and the removal count becomes 0.
            string _value = (e.Value as string).Remove(0, (e.Value as string).IndexOf('_') + 1); // get the input channel portion
            if (!string.IsNullOrEmpty(_value))
            {
                OnSelectWorkspace(_value);
            }
        }

        /// <summary>
        /// If the player is running, it is stopped; otherwise it is recued, so a second press after
        /// stopping recues. The flag is set inside the change-block retry loop.
        /// </summary>
        private void OnStopTriggered(object sender, ShortcutEventArgs e)
        {
            if (_App != null && _Window != null)
            {
                int channel = GetInputChannelIndex(e.ShortcutName);
                if (channel >= 0 && channel < _App.PlaybackControllerList.Count)
                {
                    PlaybackController controller = _App.PlaybackControllerList[channel];
                    if (controller == null) { return; }
                    using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(controller.Player.Owner))
                    {
                        do
                        {
                            if (controller.Player.State.IsPlaying)
                            {
                                controller.Player.Stop = true;
                            }
                            else
                            {
                                controller.Player.Recue = true;    
                            }
                        } while (!controller.Player.Owner.ChangedAndSync(changeBlock));
                    }
                }
            }
        }

        /// <summary>
        /// Only raises the Play flag, and repeats until the owner syncs; it never clears Play or
        /// Stop.
        /// </summary>
        private void OnPlayTriggered(object sender, ShortcutEventArgs e)
        {
            if (_App != null && _Window != null)
            {
                int channel = GetInputChannelIndex(e.ShortcutName);
                if (channel >= 0 && channel < _App.PlaybackControllerList.Count)
                {
                    PlaybackController controller = _App.PlaybackControllerList[channel];
                    if(controller == null) { return; }
                    using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(controller.Player.Owner))
                    {
                        do
                        {
                            controller.Player.Play = true;                        
                        } while (!controller.Player.Owner.ChangedAndSync(changeBlock));
                    }
                }
            }
        }

        /// <summary>
        /// A null value toggles autoplay. Any other value goes through Convert.ToBoolean, so true,
        /// "True" and 1 all enable it. The result is written back as the shortcut state on each
        /// pass of the retry loop.
        /// </summary>
        private void OnAutoPlayTriggered(object sender, ShortcutEventArgs e)
        {
            if (_App != null && _Window != null)
            {
                int channel = GetInputChannelIndex(e.ShortcutName);
                if (channel >= 0 && channel < _App.PlaybackControllerList.Count)
                {
                    PlaybackController controller = _App.PlaybackControllerList[channel];
                    if (controller == null) { return; }
                    using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(controller.Player.Owner))
                    {
                        do
                        {
                            bool _IsAutoPlayEnabled = controller.IsAutoPlayEnabled;
                            if (e.Value == null)
                            {
                                _IsAutoPlayEnabled = !_IsAutoPlayEnabled;
                            }
                            else
                            {
                                _IsAutoPlayEnabled = Convert.ToBoolean(e.Value);
                            }

                            controller.IsAutoPlayEnabled = _IsAutoPlayEnabled;

                            Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, _IsAutoPlayEnabled);
                        } while (!controller.Player.Owner.ChangedAndSync(changeBlock));
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same toggle-or-set rule as autoplay. It keeps Player.Loop and the
        /// controller's IsLoopEnabled equal, and echoes the value as the shortcut state.
        /// </summary>
        private void OnToggleLoopTriggered(object sender, ShortcutEventArgs e)
        {
            if (_App != null && _Window != null)
            {
                int channel = GetInputChannelIndex(e.ShortcutName);
                if (channel >= 0 && channel < _App.PlaybackControllerList.Count)
                {
                    PlaybackController controller = _App.PlaybackControllerList[channel];
                    if (controller == null) { return; }
                    using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(controller.Player.Owner))
                    {
                        do
                        {
                            bool _Loop = controller.Player.Loop;
                            if (e.Value == null)
                            {
                                _Loop = !_Loop;
                            }
                            else
                            {
                                _Loop = Convert.ToBoolean(e.Value);
                            }

                            controller.Player.Loop = _Loop;
                            controller.IsLoopEnabled = _Loop;

                            Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, _Loop);
                        } while (!controller.Player.Owner.ChangedAndSync(changeBlock));
                    }
                }
            }
        }

        /// <summary>
        /// The index is range-checked only against the network outputs before GrabStill runs.
        /// </summary>
        private void OnGrabChannelTriggered(object sender, ShortcutEventArgs e)
        {
            if (_Window == null || _App == null) { return; }
            int channel = -1;
            if (e.Value is int)
            {
                // A boxed int value is the channel index, and the shortcut name is then ignored;
                // any other value leaves the channel to the shortcut name.
                channel = (int)e.Value;
            }
            else
            {
                channel = GetInputChannelIndex(e.ShortcutName);
            }

            if (channel >= 0 && channel < _App.NetworkOutputConfiguration.Outputs.Count)
            {
                GrabStill(channel);
            }
        }

        /// <summary>
        /// Acts only on a boolean value, so a null or other type is ignored. The resulting value is
        /// echoed as the shortcut state only after the recording call for that channel.
        /// </summary>
        private void OnRecordChannelTriggered(object sender, ShortcutEventArgs e)
        {
            bool? record = e.Value as bool?;
            if (record.HasValue && _App != null && _Window != null)
            {
                int channel = GetInputChannelIndex(e.ShortcutName);
                // The channel is checked against the recorder list in use.
                if (channel >= 0 && channel < (_App.UsingNDIRecorder ? _App.NDIRecorderList.Count : _App.RecordConfiguration.Recorders.Count))
                {
                    StartStopRecording(record.Value, channel);

                    Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, record);
                }
            }
        }


        /// <summary>
        /// Starts or stops every recorder. When starting with the NDI backend while any recorder
        /// lacks a model or a record path, a warning dialog asks first. A null or true answer
        /// records, and false skips recording.
        /// </summary>
        private void OnRecordTriggered(object sender, ShortcutEventArgs e)
        {
            bool? record = e.Value as bool?;
            if (record.HasValue && _App != null && _Window != null)
            {
                if (_App.UsingNDIRecorder && !_App.NDIRecorderList.All(o => o.NDIRecordModel != null && o.NDIRecordModel.RecordPath != string.Empty)
                    && record.Value)
                {
                    bool? recordAnyway = _Window.ShowRecordPathNotSetWarningDialog(-1);
                    if (recordAnyway == null || (bool)recordAnyway)
                    {
                        StartStopRecording(record.Value);
                    }
                }
                else
                {
                    StartStopRecording(record.Value);
                }
                // The state is set to the requested value even when the dialog answer skipped
                // recording.
                Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, record.Value);
            }
        }
    }
}
