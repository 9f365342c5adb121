/*
 * Holds the bound state of one pan-tilt-zoom camera and turns user actions, macro shortcuts and
 * preset dock events into camera commands. Commands go one of two ways. When NDI is true, they are
 * written as an XML element and handed to the switcher, either straight to the input's frame
 * channel or through the Network.inputs_ui state. Otherwise they become a command_message sent on
 * "PTZ.command", tagged with this camera's Index. SetShortcutPrefix builds the preset pages and
 * registers every "ptz_<column>_" handler, and until it runs ShortcutPrefix is null, so several
 * setters skip their shortcut state updates. The capability properties are computed from
 * ProtocolId and the caps the NDI source reports, so NotifyCapabilities is raised whenever either
 * of those changes.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using System.Linq;

using Framework.UI.Video;

using FrameWork.Data.PTZ;
using static FrameWork.Data.PTZ.config;
using static FrameWork.Data.PTZ.config.Types;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Switcher;


using FrameWork.Data.Network;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using Google.ProtocolBuffers;
using Framework.UI.Localization;
using Framework.UI;
using static FrameWork.Data.Network.inputs_ui.Types;
using System.Xml;
using System.Threading;
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls.PresetDock;

namespace Components.UI.PTZ.Models
{
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;

    public class Camera : ViewModel<camera.Builder>
    {
        /// <summary>
        /// Protocol ids that ProtocolId is compared against. NDI_PROTOCOL_ID is the starting value
        /// and also replaces any null or empty id assigned later. The other two make IsLorvolin or
        /// IsSony true without asking the NDI source.
        /// </summary>
        private readonly static string NDI_PROTOCOL_ID = "84D4B708-6C3B-4CF4-8D38-07A47B086BBC";
        private readonly static string Lorvolin_PROTOCOL_ID = "7EA00BA3-E7CC-4478-B437-1840430B0AA0";
        private readonly static string Sony_PROTOCOL_ID = "F15C7C9D-47BE-42A0-AA6E-8EDA0AB0EDD6";
        #region Members

        /// <summary>
        /// Starts as the NDI id, so a new camera takes the NDI command path until another protocol
        /// is assigned.
        /// </summary>
        private string _protocolId = NDI_PROTOCOL_ID;
        private Connection _connection;
        private bool _enabled;
        private bool _connected;
        private bool _moving;
        private bool _flip;
        private bool _selected;
        private bool _tally_program = false;
        private bool _tally_preview = false;
        private bool _use_speed = false;
        private double _pan_speed = 0;
        private double _tilt_speed = 0;
        private double _zoom_speed = 0;
        private double _focus_speed = 0;
        private double _preset_speed = 0;
        private camera_specs _specs;
        private bool _invert_pan = false;
        private bool _invert_tilt = false;
        private bool _invert_zoom = false;
        private double _rgain = 0;
        private double _bgain = 0;
        private double _pan = 0;
        private double _tilt = 0;
        private double _zoom = 0;
        private bool _auto_focus = false;
        private double _focus = 0.75;
        private bool _auto_iris = false;
        private double _iris = 0.75;
        private white_balance_enum _wb = white_balance_enum.AUTO;
        private bool _animating = false;
        /// <summary>
        /// Moments when SetAutoFocus or SetAutoIris last switched auto mode on. Switching it off
        /// resets them to DateTime's default value, which is far enough in the past that the 1000
        /// ms guard never holds back a request made after that.
        /// </summary>
        private DateTime _last_auto_focus_time = new DateTime();
        private DateTime _last_auto_iris_time = new DateTime();
        /// <summary>
        /// Window in milliseconds during which a repeated "off" request, arriving while the mode is
        /// already off, is ignored by SetAutoFocus and SetAutoIris.
        /// </summary>
        private int _auto_focus_iris_timeout = 1000;
        private Auth _credentials = null;
        /// <summary>
        /// -1 means no switcher input is assigned. In that state NonInput is true and
        /// SendCommandNDI returns without sending anything.
        /// </summary>
        private int _inputIndex = -1;
        /// <summary>
        /// Index of the hardware preset last recalled through CallHWPreset; UpdateDatalink reads it
        /// to pick the preset whose alias and comment are published.
        /// </summary>
        private int _selectedPresetIndex;
        private ISourceBase _switcherSource;
        private IRemoteSource _ndiSource;
        /// <summary>
        /// Stamped when NDISource changes to a source whose URL and name differ from the previous
        /// one. NotifyNDISourceChanged accepts an unforced repeat of the same source only within
        /// 300 ms of this time.
        /// </summary>
        private DateTime _protocol_source_set_time;
        /// <summary>
        /// Last pan and tilt speeds sent over NDI, already sign-flipped. They are resent for the
        /// axis a MoveSpeed call leaves out, so moving one axis does not stop the other.
        /// </summary>
        private float _currentPanSpeed;
        private float _currentTiltSpeed;
        /// <summary>
        /// Used only by the HLC100 focus path in SetFocusValueDeltaHandler. speedValue accumulates
        /// the deltas, and stopTimer brings it back to zero once deltas stop arriving for 150 ms.
        /// </summary>
        private DispatcherTimer stopTimer;
        private double speedValue;
        /// <summary>
        /// One-shot timer that ends preset cycling after 3000 ms without a step. Its callback runs
        /// on a thread pool thread, so creating and disposing it is done under
        /// _presetCycleTimerLock.
        /// </summary>
        private Timer _presetCycleTimer;
        private object _presetCycleTimerLock = new object();
        /// <summary>
        /// Created on the first non-virtual NDI command and reused afterwards; commands are queued
        /// into _inputui's NdiSendCommandList and pushed through _network_inputui_state.
        /// </summary>
        private FrameWork.Data.Network.inputs_ui.Builder _inputui;
        private StateDataNonblocking<FrameWork.Data.Network.inputs_ui.Builder> _network_inputui_state;
        private FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.Builder _ndicommand;

        // Variable to know whether the camera is a HLC100
        private bool _isHLC100 = false;
        #endregion

        public Camera(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
            // Index is the number of cameras the parent Config holds at construction time.
            // SendCommand stamps it on every command_message, and GlobalId uses it for cameras
            // without PTZ.
            Index = Model.Cameras.Count;
            // Check if it's a HLC100
            ProductType type = Access.ProductType();
            // The product type is read once here. Later checks of _isHLC100 do not look it up
            // again.
            _isHLC100 = (type == ProductType.HLC100);
        }

        public string ShortcutPrefix
        {
            get;
            private set;
        }

        /// <summary>
        /// Must run before the shortcut handlers, preset docks and shortcut state updates are
        /// usable. It builds every preset page, publishes the datalink, attaches all command
        /// shortcuts and pushes the initial shortcut states.
        /// </summary>
        public void SetShortcutPrefix(string col_name)
        {
            // Example: column name "a" gives the prefix "ptz_a_". Each command shortcut below is
            // then named "ptz_a_" followed by the command constant.
            ShortcutPrefix = "ptz_" + col_name + "_";
            // One dock model per preset page. Each holds NUM_PRESETS_PER_PAGE MemPreset entries
            // created by the factory lambda and bound to this camera.
            MemPresetDockModels = new VideoControls.PresetDock.MemPresetDockModel[Config.NUM_PRESET_PAGES];
            for (int page = 0; page < MemPresetDockModels.Length; ++page)
            {
                // The dock name is the prefix without its trailing underscores, for example
                // "ptz_a".
                var model = new VideoControls.PresetDock.MemPresetDockModel(ShortcutPrefix.TrimEnd('_'), string.Empty,
                    Config.NUM_PRESETS_PER_PAGE, (index, name) => new MemPreset(Config.NUM_PRESETS_PER_PAGE * page + index, name, this)
                );
                // The gear button opens a comment dialog at the mouse position, with the preset's
                // number (Index + 1) in the header. Whatever alias and comment the dialog returns
                // are written back onto the preset.
                model.MemPresetGearRequest += (sender, e) =>
                {
                    var preset = e.MemPreset as MemPreset;
                    if (preset == null)
                        return;

                    var dlg = new CommentDialogModel(preset.Alias, preset.Comment)
                    {
                        Header = string.Format(Strings.PTZDataLinkHeaderPattern, preset.Index + 1)
                    };
                    dlg = DialogModel.OpenDialog(dlg, Application.Current.MainWindow,
                        ClickAwayMode.Positive, Mouse.GetPosition(Application.Current.MainWindow)) as CommentDialogModel;

                    preset.Alias = dlg.Alias;
                    preset.Comment = dlg.Comment;
                };
                model.MemPresetSaveRequest += (sender, e) =>
                {
                    var preset = e.MemPreset as MemPreset;
                    if (preset == null)
                        return;

                    // Without Shift, a save stores the hardware preset, and SaveHWPreset also
                    // takes the snapshot. With Shift held, only the snapshot is refreshed and the
                    // camera is not told to store anything.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                    {
                        SaveHWPreset(preset.Index);
                    }
                    else
                    {
                        preset.SaveSnapshot();
                    }
                };
                model.MemPresetLoadRequest += (sender, e) =>
                {
                    var preset = e.MemPreset as MemPreset;
                    if (preset == null)
                        return;

                    // Loading an empty slot stores the current position into it instead of
                    // recalling it, so the first press on an unused preset fills it.
                    if (preset.IsEmpty)
                    {
                        SaveHWPreset(preset.Index);
                    }
                    else
                    {
                        CallHWPreset(preset.Index);
                    }
                };
                MemPresetDockModels[page] = model;
            }
            // Runs after every page exists, because UpdateDatalink reads MemPresetDockModels to
            // find the selected preset.
            UpdateDatalink();

            // Each command name is joined to the prefix, so shortcuts for different columns reach
            // different Camera instances.
            var shortcuts = Shortcuts.GetShortcuts();
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetPanValue, SetPanValueHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetTiltValue, SetTiltValueHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetZoomValue, SetZoomValueHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetPanSpeed, SetPanSpeedHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetTiltSpeed, SetTiltSpeedHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetZoomSpeed, SetZoomSpeedHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetPanTiltZoomFocusSpeed, SetPanTiltZoomFocusSpeedHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetResetSpeeds, SetResetSpeedsHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SelectPreset, SelectPresetHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SavePreset, SavePresetHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetPresetSpeed, SetPresetSpeedHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.ToggleAutoFocus, ToggleAutoFocusHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetAutoFocus, SetAutoFocusHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetFocusDelta, SetFocusDeltaHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetFocusValueDelta, SetFocusValueDeltaHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetFocusValue, SetFocusHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetAutoIris, SetAutoIrisHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetIrisValue, SetIrisHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetIrisValueDelta, SetIrisValueDeltaHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetWhiteBalance, SetWhiteBalanceHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetEnabled, SetEnabledHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetFlipped, SetFlipHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetInput, SetInputHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetProtocol, SetProtocolHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetSerialPort, SetSerialPortHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetChainIndex, SetChainIndexHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetSerialBaudrate, SetSerialBaudrateHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetIPAddress, SetIPAddressHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.SetIPPort, SetIPPortHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.CycleThroughPresetByIndex, CycleThroughPresetByIndexHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.CallCallingPreset, CallCallingPresetHandler);
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.ShowOSD, (sender, e) => SetOSDVisibility(Convert.ToBoolean(e.Value)));
            // The cursor direction arrives as text and is parsed without regard to case, so "left"
            // and "Left" both give OSDCursorMoveEnum.Left. Any other text throws inside the
            // handler.
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.MoveOSDCursor, (sender, e) => MoveOSDCursor((OSDCursorMoveEnum)Enum.Parse(typeof(OSDCursorMoveEnum), (string)e.Value, true)));
            shortcuts.AttachToShortcut(ShortcutPrefix + Constants.Commands.OSDCursorSelect, (sender, e) => OSDCursorSelect());

            shortcuts.AttachToShortcut(ShortcutPrefix + "x_value", (e, n) =>
            {
            });

            // Thumbnails are refreshed first. Then the shortcut store receives the current preset
            // speed as a percent and both auto flags, so that toggles and macros start from the
            // camera's actual state.
            UpdateThumbnailPaths();

            Shortcuts.GetShortcuts().SetState(ShortcutPrefix + Constants.Commands.SetPresetSpeed, (int)(PresetSpeed * 100));
            Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_focus", AutoFocus);
            Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_iris", AutoIris);
        }

        /// <summary>
        /// The parent view model cast to Config. It is null if the parent is some other type, and
        /// UpdateDatalink checks for that.
        /// </summary>
        public Config Model { get { return _parent as Config; } }
        public int Index { get; private set; }
        public Switcher.Column Column { get; internal set; }

        [VmBinding]
        public string ProtocolId
        {
            get { return _protocolId; }
            set
            {
                // Null or empty becomes the NDI id, so once set ProtocolId is never empty.
                if (string.IsNullOrEmpty(value))
                    value = NDI_PROTOCOL_ID;
                if (value == _protocolId)
                    return;

                _protocolId = value;
                // Looks the id up in the Config's protocol list; an id that is not listed leaves
                // Protocol null.
                Protocol = string.IsNullOrEmpty(value) ? null : Model.Protocols.FirstOrDefault(p => p.Id == value);
                if (Connection != null)
                {
                    // The connection type follows the protocol, or 0 when none was found. The
                    // protocol's default IP port is applied only when it is non-zero, so a port
                    // the user chose is kept for protocols that declare none.
                    Connection.Type = (Protocol != null) ? Protocol.Type : 0;
                    if (Protocol != null && Protocol.DefaultIpPort != 0)
                        Connection.IP.Port = Protocol.DefaultIpPort;
                }

                NotifyPropertyChanged("ProtocolId");
                NotifyPropertyChanged("Protocol");
                NotifyCapabilities();
                UpdateThumbnailPaths();

                // The macro receives the id after normalisation, so an empty request is recorded
                // as the NDI id.
                Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + Constants.Commands.SetProtocol, value);

                ///save over XMLPage binding
                Config.UpdateXmlPage();
            }
        }

        public Protocol Protocol { get; private set; }

        [VmBinding]
        public Connection Connection
        {
            get { return _connection; }
            set
            {
                if (value == _connection)
                    return;
                _connection = value;
                NotifyPropertyChanged("Connection");
            }
        }

        [VmBinding("Enabled")]
        public bool IsEnabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                    return;
                _enabled = value;
                NotifyPropertyChanged("IsEnabled");

                // Only actual changes are forwarded to macros, because equal values return early
                // above.
                SendToMacros(Constants.Commands.SetEnabled, value);
            }
        }

        [VmBinding("Connected")]
        public bool IsConnected
        {
            get { return _connected; }
            set
            {
                if (value == _connected)
                    return;
                _connected = value;
                NotifyPropertyChanged("IsConnected");
            }
        }

        [VmBinding("Moving")]
        public bool IsMoving
        {
            get { return _moving; }
            set
            {
                // While speed mode is off, IsAnimating mirrors every IsMoving assignment,
                // including ones that leave IsMoving unchanged.
                if (!UseSpeed)
                    IsAnimating = value;

                if (value == _moving)
                    return;
                _moving = value;
                NotifyPropertyChanged("IsMoving");
            }
        }

        [VmBinding]
        public bool Flip
        {
            get { return _flip; }
            set
            {
                if (value == _flip)
                    return;
                _flip = value;
                NotifyPropertyChanged("Flip");

                SendToMacros(Constants.Commands.SetFlipped, value);
            }
        }

        internal Tally TallyObject { get; set; }

        [VmBinding]
        public bool TallyProgram
        {
            get { return _tally_program; }
            set
            {
                if (value == _tally_program)
                    return;
                _tally_program = value;
                NotifyPropertyChanged("TallyProgram");
            }
        }

        [VmBinding]
        public bool TallyPreview
        {
            get { return _tally_preview; }
            set
            {
                if (value == _tally_preview)
                    return;
                _tally_preview = value;
                NotifyPropertyChanged("TallyPreview");
            }
        }

        public camera_specs Specs
        {
            get { return _specs; }
            set
            {
                if (value == _specs)
                    return;
                _specs = value;
                NotifyPropertyChanged("Specs");

                // HwPresets lists the preset numbers the specs allow. Example: NumberOfHwPresets
                // 10 gives 0 through 9. Null specs clear the list.
                HwPresets = (value != null) ? Enumerable.Range(0, value.NumberOfHwPresets).ToArray() : null;
                NotifyPropertyChanged("HwPresets");
            }
        }

        [VmBinding]
        public bool UseSpeed
        {
            get { return _use_speed; }
            set
            {
                if (value == _use_speed)
                    return;
                _use_speed = value;
                NotifyPropertyChanged("UseSpeed");
            }
        }

        [VmBinding]
        public double PanSpeed
        {
            get { return _pan_speed; }
            set
            {
                if (value == _pan_speed)
                    return;
                _pan_speed = value;
                NotifyPropertyChanged("PanSpeed");
            }
        }

        [VmBinding]
        public double TiltSpeed
        {
            get { return _tilt_speed; }
            set
            {
                if (value == _tilt_speed)
                    return;
                _tilt_speed = value;
                NotifyPropertyChanged("TiltSpeed");
            }
        }

        [VmBinding]
        public double ZoomSpeed
        {
            get { return _zoom_speed; }
            set
            {
                if (value == _zoom_speed)
                    return;
                _zoom_speed = value;
                NotifyPropertyChanged("ZoomSpeed");
            }
        }

        [VmBinding]
        public double FocusSpeed
        {
            get { return _focus_speed; }
            set
            {
                if (value == _focus_speed)
                    return;
                _focus_speed = value;
                NotifyPropertyChanged("FocusSpeed");
            }
        }

        [VmBinding]
        public double PresetSpeed
        {
            get { return _preset_speed; }
            set
            {
                if (value == _preset_speed)
                    return;
                _preset_speed = value;
                NotifyPropertyChanged("PresetSpeed");

                // Macros and the shortcut store hold the speed as a truncated percent. Example:
                // 0.755 becomes 75. SetPresetSpeedHandler divides by 100 on the way back.
                SendToMacros(Constants.Commands.SetPresetSpeed, (int)(value * 100));
                if (!string.IsNullOrEmpty(ShortcutPrefix))
                    Shortcuts.GetShortcuts().SetState(ShortcutPrefix + Constants.Commands.SetPresetSpeed, (int)(value * 100));
            }
        }

        [VmBinding]
        public double RGain
        {
            get { return _rgain; }
            set
            {
                if (value == _rgain)
                    return;
                _rgain = value;
                NotifyPropertyChanged("RGain");
            }
        }

        [VmBinding]
        public double BGain
        {
            get { return _bgain; }
            set
            {
                if (value == _bgain)
                    return;
                _bgain = value;
                NotifyPropertyChanged("BGain");
            }
        }

        [VmBinding]
        public bool InvertPan
        {
            get { return _invert_pan; }
            set
            {
                if (value == _invert_pan)
                    return;
                _invert_pan = value;
                NotifyPropertyChanged("InvertPan");
            }
        }

        [VmBinding]
        public bool InvertTilt
        {
            get { return _invert_tilt; }
            set
            {
                if (value == _invert_tilt)
                    return;
                _invert_tilt = value;
                NotifyPropertyChanged("InvertTilt");
            }
        }

        [VmBinding]
        public bool InvertZoom
        {
            get { return _invert_zoom; }
            set
            {
                if (value == _invert_zoom)
                    return;
                _invert_zoom = value;
                NotifyPropertyChanged("InvertZoom");
            }
        }

        public ISourceBase SwitcherSource
        {
            get
            {
                return _switcherSource;
            }
            private set
            {
                if (_switcherSource == value)
                {
                    return;
                }
                // The previous source is kept to tell a first assignment apart from a replacement.
                var originSourceBase = _switcherSource;
                _switcherSource = value;
                // A switcher source that is not an IRemoteSource sets NDISource to null, which
                // clears the NDI capabilities.
                NDISource = value as IRemoteSource;

                if (originSourceBase != null) //source change triggered, but not source assignment and  the current application is software, so aj reset
                {
                    // A reset is sent only when an existing source is replaced and virtual PTZ is
                    // supported; the first assignment sends nothing. It is forced onto the virtual
                    // frame channel whatever Virtual reports at that moment.
                    if (Config.SupportsVirtualPTZ)

                    {
                        SendCommandNDI("<ntk_ptz_reset />", true);
                    }
                }
            }
        }

        public IRemoteSource NDISource
        {
            get { return _ndiSource; }
            private set
            {
                if (_ndiSource == value)
                    return;
                // The handler is taken off the old source before the swap, so an old source can no
                // longer push capability changes into this camera.
                if (_ndiSource != null)
                    (_ndiSource as INotifyPropertyChanged).PropertyChanged -= NDISourcePropertyChanged;
                // The set time is stamped when there was no previous source, or when the
                // "URL,Name" text of the two sources differs, ignoring case. A null value never
                // stamps it.
                if (value is ISourceBase && (_ndiSource == null || string.Compare(
                    $"{(_ndiSource as ISourceBase).URL},{(_ndiSource as ISourceBase).Name}",
                    $"{(value as ISourceBase).URL},{(value as ISourceBase).Name}", true) != 0))
                    _protocol_source_set_time = DateTime.Now;
                _ndiSource = value;
                if (_ndiSource != null)
                    (_ndiSource as INotifyPropertyChanged).PropertyChanged += NDISourcePropertyChanged;

                // NDI and every capability property depend on the source, so all of them are
                // re-announced.
                NotifyPropertyChanged("NDISource");
                NotifyPropertyChanged("NDI");
                NotifyCapabilities();

                if (ProtocolId == NDI_PROTOCOL_ID)
                    UpdateThumbnailPaths();
            }
        }
        private void NDISourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IRemoteSource))
                return;

            // Only a change of the source's "PTZ" property matters here. Thumbnail paths are
            // refreshed through BeginInvokeIfNecessary, because this event may be raised off the
            // dispatcher thread.
            if (e.PropertyName == "PTZ")
            {
                NotifyPropertyChanged("NDI");
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    UpdateThumbnailPaths();
                });
                NotifyCapabilities();
            }
        }

        [VmBinding]
        public int InputIndex
        {
            get { return _inputIndex; }
            set
            {
                if (value == _inputIndex)
                    return;
                // The old index is kept so the listener on that input's video-source shortcut can
                // be detached below.
                var old = _inputIndex;
                _inputIndex = value;
                NotifyPropertyChanged("InputIndex");
                // Tally is recomputed for the whole Config, since which input each camera watches
                // has changed.
                Model.UpdateTally();

                Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + Constants.Commands.SetInput, value);

                // Once the source service is available, the switcher source for the new index is
                // looked up. The SourceChanged handler compares against _inputIndex at the time
                // the event fires, so only changes for the camera's current input are taken.
                ServiceResolver.AddServiceNotifier<ISourceService>(service =>
                {
                    ISourceNotifier notifier = service.GetNotifierForExternalInputViewModel("Video");
                    if (notifier != null)
                    {
                        SwitcherSource = notifier.GetSourceOnSwitcher(_inputIndex);
                        notifier.SourceChanged += (s, e) =>
                        {
                            if (e.SwitcherIndex != _inputIndex)
                                return;
                            SwitcherSource = e.Source;
                        };
                    }
                });

                // Shortcut names count inputs from 1. Example: moving from index 1 to index 2
                // detaches from "input2_video_source" and attaches to "input3_video_source".
                if (old >= 0)
                {
                    Shortcuts.GetShortcuts().RemoveFromShortcut(
                            $"input{old + 1}_video_source",
                                    SourceChangeEventHandler);
                }
                Shortcuts.GetShortcuts().AttachToShortcut(
                    $"input{value + 1}_video_source",
                            SourceChangeEventHandler);
            }
        }

        /// <summary>
        /// Passes the current NDISource, not forced. NotifyNDISourceChanged therefore acts only
        /// when this fires within 300 ms of that source being set.
        /// </summary>
        private void SourceChangeEventHandler(object sender, EventArgs e)
        {
            NotifyNDISourceChanged(NDISource);
        }

        public bool IsAnimating
        {
            get { return _animating; }
            set
            {
                if (value == _animating)
                    return;
                _animating = value;
                NotifyPropertyChanged("IsAnimating");
            }
        }

        [VmBinding]
        public double Pan
        {
            get { return _pan; }
            set
            {
                // Pan, Tilt and Zoom skip the equality check, so every assignment raises a change
                // notification.
                _pan = value;
                NotifyPropertyChanged("Pan");
            }
        }

        [VmBinding]
        public double Tilt
        {
            get { return _tilt; }
            set
            {
                _tilt = value;
                NotifyPropertyChanged("Tilt");
            }
        }

        [VmBinding]
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        [VmBinding]
        public bool AutoFocus
        {
            get { return _auto_focus; }
            set
            {
                if (value == _auto_focus)
                    return;
                _auto_focus = value;
                NotifyPropertyChanged("AutoFocus");

                if (!string.IsNullOrEmpty(ShortcutPrefix))
                    Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_focus", value);

                SendToMacros(Constants.Commands.SetAutoFocus, value);
            }
        }

        [VmBinding]
        public double Focus
        {
            get { return _focus; }
            set
            {
                // Manual focus values are ignored while AutoFocus is on. Accepted values are
                // clamped to 0..1; example: 1.2 is stored as 1.
                if (AutoFocus)
                    return;
                value = Math.Min(1, Math.Max(0, value));
                if (value == _focus)
                    return;
                _focus = value;
                NotifyPropertyChanged("Focus");

                SendToMacros(Constants.Commands.SetFocusValue, value);
            }
        }

        [VmBinding]
        public bool AutoIris
        {
            get { return _auto_iris; }
            set
            {
                if (value == _auto_iris)
                    return;
                _auto_iris = value;
                NotifyPropertyChanged("AutoIris");

                if (!string.IsNullOrEmpty(ShortcutPrefix))
                    Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_iris", value);

                SendToMacros(Constants.Commands.SetAutoIris, value);
            }
        }

        [VmBinding]
        public double Iris
        {
            get { return _iris; }
            set
            {
                if (AutoIris)
                    return;
                // Iris is clamped to -1..1, wider than the 0..1 that SetIrisValueDeltaHandler and
                // MoveSpeed apply before calling in.
                value = Math.Min(1, Math.Max(-1, value));
                if (value == _iris)
                    return;
                _iris = value;
                NotifyPropertyChanged("Iris");

                SendToMacros(Constants.Commands.SetIrisValue, value);
            }
        }

        [VmBinding("Wb")]
        public white_balance_enum WhiteBalance
        {
            get { return _wb; }
            set
            {
                if (value == _wb)
                    return;
                _wb = value;
                NotifyPropertyChanged("WhiteBalance");

                // Macros receive the white balance as its integer value, which is the form
                // SetWhiteBalanceHandler reads back.
                SendToMacros(Constants.Commands.SetWhiteBalance, (int)value);
            }
        }

        [VmBinding]
        public Auth Credentials
        {
            get { return _credentials; }
            set
            {
                if (value == _credentials)
                    return;
                _credentials = value;
                NotifyPropertyChanged("Credentials");
            }
        }

        public int[] HwPresets { get; private set; }
        public bool PresetCycling { get; set; }
        public int PresetCyclingIndex { get; set; }
        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                if (value == _selected)
                    return;
                _selected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// True when no valid input column is selected, or when the selected column is a DDR or DVE
        /// column rather than a camera input.
        /// </summary>
        public bool NonInput { get { return InputIndex < 0 || InputIndex >= Config.InputColumns.Length || Config.InputColumns[InputIndex].Type == Switcher.Interfaces.Constants.ColumnType.DDR || Config.InputColumns[InputIndex].Type == Switcher.Interfaces.Constants.ColumnType.DVE; } }
        /// <summary>
        /// An empty id also counts as NDI, matching the way the ProtocolId setter normalises empty
        /// values.
        /// </summary>
        public bool NDI { get { return string.IsNullOrEmpty(ProtocolId) || ProtocolId == NDI_PROTOCOL_ID; } }

        public bool Virtual
        {
            get
            {
                // Virtual applies only to the NDI protocol on a Config that supports virtual PTZ.
                // Non-camera columns, missing sources and sources without PTZ are treated as
                // virtual. A real source counts as virtual only when both its pan/tilt and zoom
                // caps read "virtual", ignoring case.
                if (!Config.SupportsVirtualPTZ || ProtocolId != NDI_PROTOCOL_ID)
                    return false;
                if (NonInput)
                    return true;
                if (NDISource == null || !PTZ)
                    return true;
                string pan_tilt_mode = NDISource.GetCaps("ntk_pan_tilt");
                string zoom_mode = NDISource.GetCaps("ntk_zoom");
                return string.Compare(pan_tilt_mode, "virtual", true) == 0
                    && string.Compare(zoom_mode, "virtual", true) == 0;
            }
        }
        /// <summary>
        /// Any protocol other than NDI is assumed to have PTZ. For NDI, the source must report the
        /// "ntk_ptz" cap exactly as "true".
        /// </summary>
        public bool PTZ { get { return ProtocolId != NDI_PROTOCOL_ID || (NDISource != null && NDISource.GetCaps("ntk_ptz") == "true"); } }

        /// <summary>
        /// The same pattern holds for white balance, exposure, focus and autofocus. Other protocols
        /// always support the feature. An NDI source supports it when it reports the cap as "true",
        /// or when it has PTZ and reports nothing for that cap. Exposure also accepts
        /// "ntk_exposure".
        /// </summary>
        public bool SupportsWhiteBalance { get { return ProtocolId != NDI_PROTOCOL_ID || (NDISource != null && ((NDISource.GetCaps("ntk_white_balance") == "true") || (PTZ && string.IsNullOrEmpty(NDISource.GetCaps("ntk_white_balance"))))); } }
        public bool SupportsExposure { get { return ProtocolId != NDI_PROTOCOL_ID || (NDISource != null && ((NDISource.GetCaps("ntk_iris") == "true") || (NDISource.GetCaps("ntk_exposure") == "true") || (PTZ && string.IsNullOrEmpty(NDISource.GetCaps("ntk_iris"))))); } }
        /// <summary>
        /// On the NDI protocol, PTZ is true only with a non-null NDISource. The second GetCaps call
        /// is therefore reached only when a source exists.
        /// </summary>
        public bool SupportsFocus { get { return ProtocolId != NDI_PROTOCOL_ID || ((NDISource != null && NDISource.GetCaps("ntk_focus") == "true") || (PTZ && string.IsNullOrEmpty(NDISource.GetCaps("ntk_focus")))); } }
        public bool SupportsAutoFocus { get { return ProtocolId != NDI_PROTOCOL_ID || ((NDISource != null && NDISource.GetCaps("ntk_autofocus") == "true") || (PTZ && string.IsNullOrEmpty(NDISource.GetCaps("ntk_autofocus")))); } }
        public bool SupportsPresetSpeed { get { return true; } }
        public bool SupportsFlip { get { return PTZ && !IsSony; } }
        /// <summary>
        /// Besides the fixed protocol id, an NDI source whose "ntk_ptz_custom" cap reads "lorvolin"
        /// also counts.
        /// </summary>
        public bool IsLorvolin { get { return ProtocolId == Lorvolin_PROTOCOL_ID || (ProtocolId == NDI_PROTOCOL_ID && NDISource != null && NDISource.GetCaps("ntk_ptz_custom") == "lorvolin"); } }
        public bool IsSony { get { return ProtocolId == Sony_PROTOCOL_ID || (ProtocolId == NDI_PROTOCOL_ID && NDISource != null && NDISource.GetCaps("ntk_ptz_custom") == "sony"); } }
        /// <summary>
        /// True only for the one fixed protocol id compared here. NotifyCapabilities re-announces
        /// it whenever the protocol changes.
        /// </summary>
        public bool NeedsLogin { get { return ProtocolId == "92233D89-2A8E-445F-BFCE-00ADA39B71C0"; } }

        public void CallHWPreset(int n)
        {
            // A preset speed of 0 is sent as full speed 1.0. Full speed on a virtual NDI camera is
            // sent as 0.999 instead of 1.
            double speed = PresetSpeed;
            if (speed == 0.0)
            {
                speed = 1.0f;
            }
            else if (speed == 1.0f && NDI && Virtual)
            {
                speed = 0.999;
            }

            if (NDI)
            {
                SendCommandNDI("ntk_ptz_recall_preset", new Dictionary<string, object>() { { "index", n }, { "speed", (float)speed } });
            }
            else
            {
                // Non-NDI protocols get the preset number and the speed percent packed into one
                // value: (n << 8) | percent, with the percent clamped to 0..100. Example: preset 3
                // at speed 0.5 gives 768 | 50 = 818.
                SendCommand(command_enum.PRESET_CALL, (n << 8 | Math.Max(0, Math.Min(100, (int)(speed * 100)))));
            }
            // The recalled preset becomes the one whose alias and comment UpdateDatalink
            // publishes.
            _selectedPresetIndex = n;
            UpdateDatalink();
        }

        public void SaveHWPreset(int n)
        {
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_store_preset", new Dictionary<string, object>() { { "index", n } });
            }
            else
            {
                SendCommand(command_enum.PRESET_STORE, n);
            }
            // Macros record the absolute preset number, which SavePresetHandler passes straight
            // back here.
            Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + Constants.Commands.SavePreset, n);

            // The page is n / NUM_PRESETS_PER_PAGE and the slot is n % NUM_PRESETS_PER_PAGE.
            // Numbers past the last page store the hardware preset but take no snapshot.
            if (n / Config.NUM_PRESETS_PER_PAGE < MemPresetDockModels.Length)
            {
                var model = MemPresetDockModels[n / Config.NUM_PRESETS_PER_PAGE];
                if (model != null)
                {
                    var preset = model.MemPresets[n % Config.NUM_PRESETS_PER_PAGE] as MemPreset;
                    if (preset != null)
                        preset.SaveSnapshot();
                }
            }
        }

        public VideoControls.PresetDock.MemPresetDockModel[] MemPresetDockModels { get; private set; }

        /// <summary>
        /// A request to turn auto focus off while it is already off, with check_time set, is
        /// dropped within _auto_focus_iris_timeout of the last time this method turned it on. This
        /// can only happen when AutoFocus became false without going through this method.
        /// </summary>
        public void SetAutoFocus(bool value, bool check_time = true)
        {
            if (!value && AutoFocus == value && check_time)
            {
                if ((DateTime.Now - _last_auto_focus_time).TotalMilliseconds < _auto_focus_iris_timeout)
                    return;
            }
            AutoFocus = value;
            // The mode command is sent in every case except turning auto focus off on a Lorvolin
            // camera on an HLC100. In that case only a brief focus-speed pulse followed by zero is
            // sent.
            if (AutoFocus
                || !_isHLC100 || !IsLorvolin) // Lorvolin hotfix for HLC100
            {
                if (NDI)
                {
                    SendCommandNDI("ntk_ptz_focus", new Dictionary<string, object>() { { "mode", value ? "auto" : "manual" } });
                }
                else
                {
                    // For non-NDI protocols, -1 selects auto focus; manual mode sends the current
                    // Focus value.
                    SendCommand(command_enum.FOCUS_SET, value ? -1 : Focus);
                }
            }
            else // Lorvolin hotfix for HLC100
            {
                // Stop the focus movement
                MoveSpeed(focus: 0.001, log: false);
                MoveSpeed(focus: 0, log: false);
            }

            if (!string.IsNullOrEmpty(ShortcutPrefix))
                Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_focus", value);
            // The shortcut state is updated here as well as in the AutoFocus setter, because the
            // setter returns early when the value did not change.
            _last_auto_focus_time = value ? DateTime.Now : new DateTime();
        }
        public void SetFocusValue(double value)
        {
            // Ignored while auto focus is on, so a manual value never overrides auto mode.
            if (AutoFocus)
                return;
            Focus = value;
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_focus", new Dictionary<string, object>() { { "mode", "manual" }, { "distance", (float)value } });
            }
            else
            {
                SendCommand(command_enum.FOCUS_SET1, value);
            }
        }
        /// <summary>
        /// Follows the same timing rule as SetAutoFocus. The NDI exposure command carries the
        /// current Iris in both modes. Non-NDI protocols get IRIS_SET (-1 for auto, Iris for
        /// manual), and in manual mode also IRIS_SET1 with the value.
        /// </summary>
        public void SetAutoIris(bool value, bool check_time = true)
        {
            if (!value && AutoIris == value && check_time)
            {
                if ((DateTime.Now - _last_auto_iris_time).TotalMilliseconds < _auto_focus_iris_timeout)
                    return;
            }
            AutoIris = value;
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_exposure", new Dictionary<string, object>() { { "mode", value ? "auto" : "manual" }, { "value", (float)Iris } });
            }
            else
            {
                SendCommand(command_enum.IRIS_SET, value ? -1 : Iris);
                if (!value)
                    SendCommand(command_enum.IRIS_SET1, Iris);
            }
            if (!string.IsNullOrEmpty(ShortcutPrefix))
                Shortcuts.GetShortcuts().SetState(ShortcutPrefix + "set_auto_iris", value);
            _last_auto_iris_time = value ? DateTime.Now : new DateTime();
        }

        public void ToggleAutoFocus()
        {
            // The current state comes from the shortcut store rather than AutoFocus. A missing or
            // non-bool state counts as false, so the toggle then turns auto focus on.
            bool state = (Shortcuts.GetShortcuts().GetState(ShortcutPrefix + "set_auto_focus") as bool?) ?? false;
            SetAutoFocus(!state, true);
        }
        public void ToggleAutoIris()
        {
            bool state = (Shortcuts.GetShortcuts().GetState(ShortcutPrefix + "set_auto_iris") as bool?) ?? false;
            SetAutoIris(!state, true);
        }
        public void SetIrisValue(double value)
        {
            // Ignored while auto iris is on. Iris stores the value clamped, and the command then
            // sends it.
            if (AutoIris)
                return;
            Iris = value;
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_exposure", new Dictionary<string, object>() { { "mode", "manual" }, { "value", (float)value } });
            }
            else
            {
                SendCommand(command_enum.IRIS_SET1, value);
            }
        }

        public void SetWB(int value)
        {
            // The enum is stored before sending, so macros and bindings see the new mode even if
            // the send does nothing.
            WhiteBalance = (white_balance_enum)value;
            if (NDI)
            {
                bool custom_mode = false;
                string mode = "auto";
                // Values not listed below, AUTO among them, send "auto". AWB_A and AWB_B are sent
                // as an "ntk_ptz_custom" element wrapping "lorvolin_ptz_white_balance"; every
                // other mode uses "ntk_ptz_white_balance" together with the current RGain and
                // BGain.
                switch (value)
                {
                    case (int)white_balance_enum.INDOOR:
                        mode = "indoor"; break;
                    case (int)white_balance_enum.OUTDOOR:
                        mode = "outdoor"; break;
                    case (int)white_balance_enum.ONE_PUSH_TRIGGER_PENDING:
                        mode = "one_push"; break;
                    case (int)white_balance_enum.MANUAL:
                        mode = "manual"; break;
                    case (int)white_balance_enum.AWB_A:
                        mode = "awb_a"; custom_mode = true; break;
                    case (int)white_balance_enum.AWB_B:
                        mode = "awb_b"; custom_mode = true; break;
                }
                if (custom_mode)
                {
                    SendCommandNDI(new XElement("ntk_ptz_custom",
                        new XElement("lorvolin_ptz_white_balance", new XAttribute("mode", mode))).ToString());
                }
                else
                {
                    SendCommandNDI("ntk_ptz_white_balance", new Dictionary<string, object>()
                {
                    { "mode", mode },
                    { "red", RGain },
                    { "blue", BGain },
                });
                }
            }
            else
            {
                SendCommand(command_enum.WB_SET, value);
            }
        }
        /// <summary>
        /// Triggers a one-push white balance on the camera without changing the stored
        /// WhiteBalance.
        /// </summary>
        public void AWBExecute()
        {
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_white_balance", new Dictionary<string, object>()
                {
                    { "mode", "one_push" },
                });
            }
            else
            {
                SendCommand(command_enum.WB_SET, (int)white_balance_enum.ONE_PUSH_TRIGGER_PENDING);
            }
        }

        public void SetFlip(bool value)
        {
            // Only the NDI path sends a flip command here; other protocols send nothing from this
            // method.
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_flip",
                    new Dictionary<string, object>() { { "enabled", value } }
                );
            }
        }

        public void SetOSDVisibility(bool visible)
        {
            // OSD commands are sent only to cameras for which IsLorvolin is true. Non-NDI
            // protocols get PT10X_OSD with 1 for visible and 0 for hidden.
            if (!IsLorvolin)
                return;
            if (!NDI)
            {
                SendCommand(command_enum.PT10X_OSD, visible ? 1 : 0);
                return;
            }

            // Over NDI, the source's model name must start with "AW-" and be at least 8 characters
            // long, and Substring(5, 3) must parse to a number of at least 130. Example: "130" or
            // "150" in those positions passes, while "120" or non-digits return without sending.
            if (NDISource == null || string.IsNullOrEmpty(NDISource.NDIModelName) || !NDISource.NDIModelName.StartsWith("AW-") || NDISource.NDIModelName.Length < 8)
                return;
            int model_num = 0;
            if (!int.TryParse(NDISource.NDIModelName.Substring(5, 3), out model_num) || model_num < 130)
                return;

            SendCommandNDI(new XElement("ntk_ptz_custom",
                new XElement("lorvolin_ptz_osd", new XAttribute("visible", visible), new XAttribute("ignore_priority", true))).ToString());
        }

        public void MoveOSDCursor(OSDCursorMoveEnum move)
        {
            if (!IsLorvolin)
                return;

            if (NDI)
            {
                // Over NDI, the direction is sent as the lower-case enum name, for example "up".
                // Other protocols receive the enum's integer value, 0 to 3.
                SendCommandNDI(new XElement("ntk_ptz_custom",
                    new XElement("lorvolin_ptz_osd", new XAttribute("cursor_move", move.ToString().ToLower()))).ToString());
            }
            else
            {
                SendCommand(command_enum.PT10X_OSD_CURSOR_MOVE, (int)move);
            }
        }

        public void OSDCursorSelect()
        {
            if (!IsLorvolin)
                return;

            if (NDI)
            {
                SendCommandNDI(new XElement("ntk_ptz_custom",
                    new XElement("lorvolin_ptz_osd", new XAttribute("cursor_select", true))).ToString());
            }
            else
            {
                SendCommand(command_enum.PT10X_SELECT_OSD_CURSOR);
            }
        }

        public void SetRBGain(double rgain, double bgain)
        {
            // Gains are applied only in MANUAL white balance mode; in every other mode the call
            // returns without storing them.
            if (WhiteBalance != white_balance_enum.MANUAL)
                return;

            RGain = rgain;
            BGain = bgain;
            if (NDI)
            {
                SendCommandNDI("ntk_ptz_white_balance", new Dictionary<string, object>()
                {
                    { "mode", "manual" },
                    { "red", rgain },
                    { "blue", bgain },
                });
            }
            else
            {
                // The two gains are scaled to percent and combined into one value. Example: rgain
                // 0.5 and bgain 0.25 give 50 + (25 << 8) = 6450.
                SendCommand(command_enum.WB_GAIN, (int)(rgain * 100) + ((int)(bgain * 100) << 8));
            }
        }

        /// <summary>
        /// Each argument left null leaves that axis or setting alone, and a call with all of them
        /// null does nothing. The Invert flags flip the sign before either path runs. log controls
        /// whether a combined speed shortcut is sent to macros afterwards.
        /// </summary>
        public void MoveSpeed(double? pan = null, double? tilt = null, double? zoom = null, double? focus = null, double? focus_value = null, double? iris_value = null, bool log = true)
        {
            if (pan == null && tilt == null && zoom == null && focus == null && focus_value == null && iris_value == null)
                return;

            if (InvertPan && pan != null) pan = -pan;
            if (InvertTilt && tilt != null) tilt = -tilt;
            if (InvertZoom && zoom != null) zoom = -zoom;

            if (NDI)
            {
                // The NDI pan/tilt command sends both speeds, with signs flipped. The axis not
                // given reuses its remembered speed. Example: pan 0.5 alone sends pan_speed -0.5
                // together with the last tilt speed, then remembers -0.5.
                if (pan != null || tilt != null)
                {
                    SendCommandNDI("ntk_ptz_pan_tilt_speed", new Dictionary<string, object>()
                    {
                        { "pan_speed", pan != null ? -(float)pan : _currentPanSpeed },
                        { "tilt_speed", tilt != null ? -(float)tilt : _currentTiltSpeed },
                    });
                    if (pan != null)
                        _currentPanSpeed = -(float)pan;
                    if (tilt != null)
                        _currentTiltSpeed = -(float)tilt;
                }
                if (zoom != null)
                {
                    SendCommandNDI("ntk_ptz_zoom_speed", new Dictionary<string, object>() { { "zoom_speed", (float)zoom } });
                }
                if (focus != null)
                {
                    SendCommandNDI("ntk_ptz_focus_speed", new Dictionary<string, object>() { { "distance", (float)focus } });
                }
                // Absolute focus and iris values go out as manual-mode commands, after Focus and
                // Iris are updated through their setters, which clamp and ignore auto mode.
                if (focus_value != null)
                {
                    Focus = (double)focus_value;
                    SendCommandNDI("ntk_ptz_focus", new Dictionary<string, object>() { { "mode", "manual" }, { "distance", (float)focus_value } });
                }
                if (iris_value != null)
                {
                    Iris = (double)iris_value;
                    SendCommandNDI("ntk_ptz_exposure", new Dictionary<string, object>() { { "mode", "manual" }, { "value", (float)iris_value } });
                }
            }
            else
            {
                if (pan != null || tilt != null || zoom != null || focus != null)
                {
                    // Speeds are set inside a change block on the Config and retried until
                    // ChangedAndSync reports success. Values are clamped to -1..1, and tilt is
                    // stored with its sign flipped. Example: tilt 2.0 becomes TiltSpeed -1.
                    using (var change_block = new RootViewModel.ChangeBlock(Model))
					{
						do
						{
							UseSpeed = true;
							if (pan != null) PanSpeed = Math.Max(-1.0, Math.Min(1.0, (double)pan));
							if (tilt != null) TiltSpeed = -Math.Max(-1.0, Math.Min(1.0, (double)tilt));
							if (zoom != null) ZoomSpeed = Math.Max(-1.0, Math.Min(1.0, (double)zoom));
							if (focus != null) FocusSpeed = Math.Max(-1.0, Math.Min(1.0, (double)focus));
						} while (!Model.ChangedAndSync(change_block));
					}
                }
                if (focus_value != null || iris_value != null)
                {
                    // Absolute focus and iris values switch UseSpeed off and are clamped to 0..1
                    // before the setters run. Example: focus_value -0.2 is sent as 0.
                    using (var change_block = new RootViewModel.ChangeBlock(Model))
					{
						do
						{
							UseSpeed = false;
							if (focus_value != null) SetFocusValue(Math.Max(0.0, Math.Min(1.0, (double)focus_value)));
							if (iris_value != null) SetIrisValue(Math.Max(0.0, Math.Min(1.0, (double)iris_value)));
						} while (!Model.ChangedAndSync(change_block));
					}
                }
            }

            if (log)
            {
                // Focus is logged only when UseSpeed is on, which is the case after the non-NDI
                // speed branch above. The logged values are the ones after inversion.
                if (pan != null || tilt != null || zoom != null || (focus != null && UseSpeed))
                {
                    var args = new ShortcutEventArgs() { ShortcutName = ShortcutPrefix + Constants.Commands.SetPanTiltZoomFocusSpeed };
                    if (pan != null) args.SetValue("pan", (double)pan);
                    if (tilt != null) args.SetValue("tilt", (double)tilt);
                    if (zoom != null) args.SetValue("zoom", (double)zoom);
                    if (focus != null && UseSpeed)
                        args.SetValue("focus", (double)focus);
                    Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + Constants.Commands.SetPanTiltZoomFocusSpeed, args);
                }
            }
        }

        /// <summary>
        /// The capability properties have no backing fields, so bindings learn of changes only
        /// through these notifications.
        /// </summary>
        private void NotifyCapabilities()
        {
            NotifyPropertyChanged("PTZ");
            NotifyPropertyChanged("NonInput");
            NotifyPropertyChanged("Virtual");
            NotifyPropertyChanged("SupportsWhiteBalance");
            NotifyPropertyChanged("SupportsExposure");
            NotifyPropertyChanged("SupportsFocus");
            NotifyPropertyChanged("SupportsAutoFocus");
            NotifyPropertyChanged("SupportsPresetSpeed");
            NotifyPropertyChanged("SupportsFlip");
            NotifyPropertyChanged("NeedsLogin");
        }

        internal void SendToMacros(string state, object value)
        {
            // Macro names use the same prefix as the shortcuts. SendToMacros does not check for a
            // missing prefix, unlike the setters that guard their SetState calls.
            Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutPrefix + state, value);
        }

        #region Shortcus

        private void SetPanValueHandler(object sender, ShortcutEventArgs state)
        {
            // Absolute pan is ignored while speed mode is on. Bad input throws inside the try and
            // is swallowed, and so is everything in the handlers below.
            if (UseSpeed)
                return;
            try
            {
                double val = Convert.ToDouble(state.Value);
                Pan = val;
                // sending the command
                if (NDI)
                {
                    // Pan and tilt always travel together in one "ntk_ptz_pan_tilt" command, so
                    // the tilt already stored is resent with the new pan.
                    SendCommandNDI("ntk_ptz_pan_tilt", new Dictionary<string, object>()
                    {
                        { "pan", (float)Pan },
                        { "tilt", (float)Tilt },
                    });
                }
            }
            catch { }
        }

        private void SetTiltValueHandler(object sender, ShortcutEventArgs state)
        {
            if (UseSpeed)
                return;
            try
            {
                double val = Convert.ToDouble(state.Value);
                Tilt = val;
                if (NDI)
                {
                    SendCommandNDI("ntk_ptz_pan_tilt", new Dictionary<string, object>()
                    {
                        { "pan", (float)Pan },
                        { "tilt", (float)Tilt },
                    });
                }
            }
            catch { }
        }

        private void SetZoomValueHandler(object sender, ShortcutEventArgs state)
        {
            if (UseSpeed)
                return;
            try
            {
                double val = Convert.ToDouble(state.Value);
                // Over NDI the zoom value goes straight to the camera without updating Zoom; other
                // protocols only store Zoom.
                if (NDI)
                {
                    SendCommandNDI("ntk_ptz_zoom", new Dictionary<string, object>()
                    {
                        { "zoom", (float)val }
                    });
                }
                else
                {
                    Zoom = val;
                }
            }
            catch { }
        }

        private void SetPanSpeedHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Convert.ToDouble(state.Value);
                MoveSpeed(pan: Convert.ToDouble(state.Value), log: false);
            }
            catch { }
        }

        private void SetTiltSpeedHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                MoveSpeed(tilt: Convert.ToDouble(state.Value), log: false);
            }
            catch { }
        }

        private void SetZoomSpeedHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                double v = Convert.ToDouble(state.Value);
                // Values closer to zero than 0.0001 are snapped to exactly 0, so tiny values from
                // a control stop zoom rather than creep.
                if (Math.Abs(v) < 0.0001)
                    v = 0;
                MoveSpeed(zoom: v, log: false);
            }
            catch { }
        }

        private void SetPanTiltZoomFocusSpeedHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // Only the keys present in the event become MoveSpeed arguments; missing keys stay
                // null and leave that axis untouched.
                MoveSpeed(
                    pan: state.HasValue("pan") ? Convert.ToDouble(state.GetValue("pan")) : (double?)null,
                    tilt: state.HasValue("tilt") ? Convert.ToDouble(state.GetValue("tilt")) : (double?)null,
                    zoom: state.HasValue("zoom") ? Convert.ToDouble(state.GetValue("zoom")) : (double?)null,
                    focus: state.HasValue("focus") ? Convert.ToDouble(state.GetValue("focus")) : (double?)null,
                    log: false);
            }
            catch { }
        }

        private void SetResetSpeedsHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // Sends zero speed on every axis and on focus.
                MoveSpeed(pan: 0, tilt: 0, zoom: 0, focus: 0, log: false);
            }
            catch { }
        }

        private void SelectPresetHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                int n = Convert.ToInt32(state.Value);
                CallHWPreset(n);
            }
            catch { }
        }

        private void SavePresetHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                int n = Convert.ToInt32(state.Value);
                SaveHWPreset(n);
            }
            catch { }
        }
        private void SetPresetSpeedHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                int val = Convert.ToInt32(state.Value);
                // The shortcut value is a percent. Example: 50 gives a PresetSpeed of 0.5.
                PresetSpeed = val / 100.0;
            }
            catch { }
        }

        private void SendCommandNDI(string command, Dictionary<string, object> values, bool force_virtual = false)
        {
            // Each dictionary entry becomes an attribute of one element. Example: "ntk_ptz_zoom"
            // with zoom 0.5 gives <ntk_ptz_zoom zoom="0.5" />. Commands built here are never
            // forced to the virtual path.
            SendCommandNDI(new XElement(command, values.Select(x => new XAttribute(x.Key, x.Value))).ToString(), false);
        }

        private void SendCommandNDI(string xml, bool force_virtual = false)
        {
            // Nothing is sent unless InputIndex names an input column that has a switcher input
            // number.
            if (InputIndex < 0 || InputIndex >= Config.InputColumns.Length || Config.InputColumns[InputIndex].SwitcherInputNumber == null)
                return;
            int input = (int)Config.InputColumns[InputIndex].SwitcherInputNumber;
            int? input2 = null;
            // Virtual cameras, and forced sends, write the XML straight to the input's frame
            // channel. Example: input 4 uses "switcher|input|4:frame". DDR columns send to both
            // their A and B sources instead.
            if (force_virtual || Virtual)
            {
                if (Config.InputColumns[InputIndex].Type == Switcher.Interfaces.Constants.ColumnType.DDR)
                {
                    input = (int)Config.InputColumns[InputIndex].DdrSourceA;
                    input2 = (int)Config.InputColumns[InputIndex].DdrSourceB;
                }
                var sender = new FrameWork.Communication3.CLR.Xml(xml);
                sender.Send(string.Format("switcher|input|{0}:frame", input));
                if (input2 != null)
                {
                    sender.Send(string.Format("switcher|input|{0}:frame", (int)input2));
                }
            }
            else
            {
                if (_inputui == null)
                    _inputui = FrameWork.Data.Network.inputs_ui.CreateBuilder();
                if (_network_inputui_state == null)
                    _network_inputui_state = new StateDataNonblocking<FrameWork.Data.Network.inputs_ui.Builder>("Network.inputs_ui", _inputui);
                // Otherwise the command is queued on the Network.inputs_ui state. It syncs first
                // when a sync is needed, then appends the command, and stops once Changed()
                // reports success. There are at most 11 attempts, i from 0 to 10, and each attempt
                // appends another copy of the command.
                for (int i = 0; i <= 10; ++i)
                {
                    if (_network_inputui_state.SyncNeeded())
                        _network_inputui_state.Sync();
                    if (_ndicommand == null)
                        _ndicommand = FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.CreateBuilder();
                    // The shared builder is cleared before reuse so no field from the previous
                    // command remains.
                    _ndicommand.Clear();
                    _ndicommand.SetSwitcherInput(input);
                    _ndicommand.SetCommand(xml);
                    _inputui.NdiSendCommandList.Add(_ndicommand.Build());
                    if (_network_inputui_state.Changed())
                        break;
                }
            }
        }

        private void SendCommand(command_enum command, double? value = null)
        {
            // Non-NDI commands carry this camera's Index and an optional value. Packed values such
            // as preset calls and gains are built by the callers.
            command_message.Builder ev = command_message.CreateBuilder();
            ev.SetCameraIndex(Index);
            ev.SetCommand(command);
            if (value != null)
                ev.SetValue((double)value);
            Messenger.Send(ev, "PTZ.command");
        }
        private void ToggleAutoFocusHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // The conversion result is discarded, but a value that cannot become a bool throws
                // and is swallowed, so nothing toggles. A valid value switches UseSpeed on and
                // then flips AutoFocus.
                Convert.ToBoolean(state.Value);
                UseSpeed = true;
                SetAutoFocus(!AutoFocus);
            }
            catch { }
        }
        
        private void SetAutoFocusHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                bool old = AutoFocus;
                // A null value toggles using the shortcut store's state. Any other value sets auto
                // focus directly.
                if (state.Value == null)
                    ToggleAutoFocus();
                else
                    SetAutoFocus(Convert.ToBoolean(state.Value));
                // When the mode changed, the AutoFocus setter has already sent SetAutoFocus to
                // macros, so the incoming event is marked as not logged.
                if (old != AutoFocus)
                    state.IsLogged = false;
            }
            catch { }
        }        
        private void SetFocusDeltaHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                double val = Convert.ToDouble(state.Value);
                // The delta is scaled down by 128 into a focus speed. Example: 64 gives 0.5, and
                // MoveSpeed then clamps it to -1..1 on non-NDI protocols.
                MoveSpeed(focus: val / 128, log: false);
            }
            catch { }
        }
        private void SetFocusValueDeltaHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // A manual focus delta first switches auto focus off, except on the HLC100 path,
                // where it is ignored while auto focus is on.
                if (AutoFocus)
                {
                    // Lorvolin hotfix for HLC100
                    if (_isHLC100 && IsLorvolin)
                        return;
                    SetAutoFocus(false);
                }

                // Lorvolin hotfix for HLC100
                if (_isHLC100 && IsLorvolin)
                {
                    // I have to use speed
                    double val = Convert.ToDouble(state.Value) * 5;
                    // Deltas are scaled by 5 and accumulated. Example: two deltas of 0.01 within
                    // the window send 0.05 and then 0.1 as focus_value. Each call replaces the
                    // timer, so the 150 ms window restarts, and when it expires the total and the
                    // sent value both return to 0.
                    speedValue += val;
                    // Check the values again
                    val = speedValue;

                    // Using this way allow more fine control over the movement
                    MoveSpeed(focus_value: val, log: false);

                    if (stopTimer != null && stopTimer.IsEnabled)
                        stopTimer.Stop();

                    stopTimer = new DispatcherTimer(DispatcherPriority.Background);
                    stopTimer.Interval = TimeSpan.FromMilliseconds(150);
                    stopTimer.Tick += (sndr, ee) =>
                    {
                        speedValue = 0;
                        MoveSpeed(focus_value: 0, log: false);
                        (sndr as DispatcherTimer).Stop();
                    };

                    stopTimer.Start();
                }
                else
                {
                    // Outside that path, the delta is added to Focus and clamped to 0..1. Example:
                    // Focus 0.75 plus 0.3 gives 1.0. A result equal to the current Focus sends
                    // nothing.
                    double val = Math.Max(0, Math.Min(1, Focus + Convert.ToDouble(state.Value)));
                    if (Focus == val)
                        return;
                    SetFocusValue(val);
                }
            }
            catch { }
        }
        private void SetFocusHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                double val = Convert.ToDouble(state.Value);
                SetFocusValue(val);
            }
            catch { }
        }
        private void SetAutoIrisHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // Follows the same null-toggles and unlogged-on-change rules as
                // SetAutoFocusHandler, here for the iris.
                bool old = AutoIris;
                if (state.Value == null)
                    ToggleAutoIris();
                else
                    SetAutoIris(Convert.ToBoolean(state.Value));

                if (old != AutoIris)
                    state.IsLogged = false;
            }
            catch { }
        }
        private void SetIrisHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                double val = Convert.ToDouble(state.Value);
                SetIrisValue(val);
            }
            catch { }
        }
        private void SetIrisValueDeltaHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // Mirrors the focus delta handling. Auto iris is switched off first, unless on the
                // HLC100 path, and the new value is Iris plus the delta clamped to 0..1.
                if (AutoIris)
                {
                    // Lorvolin hotfix for HLC100
                    if (_isHLC100 && IsLorvolin)
                        return;
                    SetAutoIris(false);
                }
                double val = Math.Max(0, Math.Min(1, Iris + Convert.ToDouble(state.Value)));
                if (Iris == val)
                    return;
                SetIrisValue(val);
            }
            catch { }
        }
        private void SetWhiteBalanceHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // The shortcut carries the enum's integer value, the same form the WhiteBalance
                // setter sends to macros.
                SetWB(Convert.ToInt32(state.Value));
            }
            catch { }
        }
        private void SetEnabledHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                IsEnabled = Convert.ToBoolean(state.Value);
            }
            catch { }
        }

        private void SetProtocolHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // A non-string value becomes null, which the ProtocolId setter turns into the NDI
                // id.
                ProtocolId = (state.Value as string);
            }
            catch { }
        }

        private void SetInputHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                InputIndex = Convert.ToInt32(state.Value);
            }
            catch { }
        }
        private void SetSerialPortHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                // These connection handlers write into Connection's serial or IP settings. If
                // Connection is null, the exception is caught and nothing changes.
                Connection.Serial.Port = (state.Value as string);
            }
            catch { }
        }

        private void SetChainIndexHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Connection.Serial.ChainIndex = Convert.ToInt32(state.Value);
            }
            catch { }
        }

        private void SetSerialBaudrateHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Connection.Serial.Speed = Convert.ToInt32(state.Value);
            }
            catch { }
        }

        private void SetIPAddressHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Connection.IP.Address = (state.Value as string);
            }
            catch { }
        }

        private void SetIPPortHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Connection.IP.Port = Convert.ToInt32(state.Value);
            }
            catch { }
        }

        private void SetFlipHandler(object sender, ShortcutEventArgs state)
        {
            try
            {
                Flip = Convert.ToBoolean(state.Value);
            }
            catch { }
        }

        private void CycleThroughPresetByIndexHandler(object sender, ShortcutEventArgs state)
        {
            // Cycling uses the page that already has a highlighted preset, or the first page when
            // none does.
            var model = MemPresetDockModels.FirstOrDefault(x => x.MemPresets.Any(y => y.IsHighlighted)) ?? MemPresetDockModels.First();
            try
            {
                lock (_presetCycleTimerLock)
                {
                    // The first step starts the 3000 ms timer, turns cycling on and starts from
                    // slot 0. When the timer fires, it disposes itself, turns cycling off and
                    // clears the highlights on that page.
                    if (_presetCycleTimer == null)
                    {
                        _presetCycleTimer = new Timer((e) =>
                        {
                            lock (_presetCycleTimerLock)
                            {
                                if (_presetCycleTimer != null)
                                {
                                    _presetCycleTimer.Dispose();
                                    _presetCycleTimer = null;
                                }
                            }
                            PresetCycling = false;
                            NotifyPropertyChanged("PresetCycling");
                            foreach (var item in model.MemPresets)
                            {
                                item.IsHighlighted = false;
                            }
                        }, null, 3000, Timeout.Infinite);
                        PresetCycling = true;
                        NotifyPropertyChanged("PresetCycling");
                        PresetCyclingIndex = 0;
                    }
                    else
                    {
                        // Later steps restart the 3000 ms window and move the index by the
                        // shortcut value. Going past the last slot wraps to 0, and going below 0
                        // wraps to 15.
                        _presetCycleTimer.Change(3000, Timeout.Infinite);
                        PresetCyclingIndex += Convert.ToInt32(state.Value);
                        if (PresetCyclingIndex >= Config.NUM_PRESETS_PER_PAGE)
                            PresetCyclingIndex = 0;
                        if (PresetCyclingIndex < 0)
                            PresetCyclingIndex = 15;
                    }
                }
                NotifyPropertyChanged("PresetCyclingIndex");

                // Exactly the preset whose Index equals PresetCyclingIndex is highlighted while
                // cycling is on. After that, the top console service, if one is registered, is
                // asked to show this column's PTZ presets.
                foreach (var item in model.MemPresets)
                {
                    item.IsHighlighted = PresetCycling && item.Index == PresetCyclingIndex;
                }
                var topConsole = ServiceResolver.ResolveService<ITCHDLiveService>();
                if (topConsole != null)
                {
                    topConsole.ShowPTZPresets(Column, true);
                }
            }
            catch { }
        }

        private void CallCallingPresetHandler(object sender, ShortcutEventArgs state)
        {
            // Does nothing unless a cycle is running. The timer is disposed under the lock, so its
            // own expiry callback cannot also clear it.
            lock (_presetCycleTimerLock)
            {
                if (_presetCycleTimer == null)
                    return;
                _presetCycleTimer.Dispose();
                _presetCycleTimer = null;
            }

            // Recalls the preset the cycle stopped on, then clears the highlights on every page,
            // not only on the one being cycled.
            CallHWPreset(PresetCyclingIndex);
            
            PresetCycling = false;
            NotifyPropertyChanged("PresetCycling");
            foreach (var m in MemPresetDockModels)
            {
                foreach (var item in m.MemPresets)
                {
                    item.IsHighlighted = false;
                }
            }
        }

        internal void UpdateDatalink(MemPreset from_preset = null)
        {
            // Needs a Config with datalink state, an assigned Column and at least one switcher
            // pane; otherwise nothing is published.
            if (Model == null || Model.DataLinkStateData == null || Column == null)
                return;
            var column_map = ServiceResolver.ResolveService<ISwitcherPanesCollection>();
            if (column_map == null || column_map.Count == 0 || column_map[0] == null)
                return;

            var rows = new List<string>();
            // The column can match both the program and the preview row of the first pane, in
            // which case both key sets are written.
            if (Column.ColumnIndex == column_map[0].ColumnIndexOnProgramRow) rows.Add("PGM");
            if (Column.ColumnIndex == column_map[0].ColumnIndexOnPreviewRow) rows.Add("PREV");

            // The index is clamped to the presets of the one page, 0..15.
            int selected_preset = Math.Max(0, Math.Min(15, _selectedPresetIndex));
            int page = selected_preset / Config.NUM_PRESETS_PER_PAGE;
            int idx = selected_preset % Config.NUM_PRESETS_PER_PAGE;
            var selected_mem_preset = MemPresetDockModels?[page]?.MemPresets?[idx] as MemPreset;

            // When called for a specific preset, the keys are rewritten only if that preset is the
            // selected one, so edits to other presets leave the datalink untouched.
            if (from_preset != null && selected_mem_preset != from_preset)
                return;

            foreach (string row in rows)
            {
                // Keys take the form "PTZ PGM Alias" and "PTZ PREV Comment". A missing preset,
                // alias or comment writes an empty string.
                Model.DataLinkStateData.SetKey("PTZ " + row + " Alias", selected_mem_preset == null || string.IsNullOrEmpty(selected_mem_preset.Alias) ? string.Empty : selected_mem_preset.Alias);
                Model.DataLinkStateData.SetKey("PTZ " + row + " Comment", selected_mem_preset == null || string.IsNullOrEmpty(selected_mem_preset.Comment) ? string.Empty : selected_mem_preset.Comment);
            }
        }

        public string[] GlobalId
        {
            get
            {
                // For NDI with a source, the id is the NDI protocol id, then an empty string when
                // the source has PTZ or this camera's Index when it does not, then the source
                // name.
                if (NDI && NDISource != null)
                    return new string[] {
                        NDI_PROTOCOL_ID,
                        PTZ ? string.Empty : Index.ToString(),
                        NDISource is ISourceBase ? (NDISource as ISourceBase).Name : "unknow ndi source",
                    };
                // Otherwise the result is null unless there is a protocol with an id and a
                // non-zero type, plus an IP address for IP protocols or a port for serial ones.
                if (Protocol == null || string.IsNullOrEmpty(Protocol.Id) || Protocol.Type == 0
                    || (Protocol.Type == connection_type_enum.IP && string.IsNullOrEmpty(Connection.IP.Address))
                    || (Protocol.Type == connection_type_enum.SERIAL && string.IsNullOrEmpty(Connection.Serial.Port)))
                    return null;
                // Example: an IP protocol gives [id, address, port], with the port null when it is
                // 0. A serial protocol gives [id, "s" + port name, chain index].
                return new string[] {
                        Protocol.Id,
                        Protocol.Type == connection_type_enum.IP ? Connection.IP.Address : ("s" + Connection.Serial.Port),
                        Protocol.Type == connection_type_enum.IP ? (Connection.IP.Port == 0 ? null : Connection.IP.Port.ToString()) : Connection.Serial.ChainIndex.ToString() };
            }
        }
        /// <summary>
        /// Refreshes every preset's thumbnail on every page, then republishes the datalink. It does
        /// nothing before SetShortcutPrefix has built the pages.
        /// </summary>
        internal void UpdateThumbnailPaths()
        {
            if (MemPresetDockModels == null)
                return;
            foreach (var mem_model in MemPresetDockModels)
            {
                foreach (var preset in mem_model.MemPresets)
                {
                    ((preset as MemPreset) as MemPreset).UpdateThumbnail();
                }
            }
            UpdateDatalink();
        }

        /// <summary>
        /// The integer values are what PT10X_OSD_CURSOR_MOVE carries on non-NDI protocols.
        /// </summary>
        public enum OSDCursorMoveEnum
        {
            Left = 0,
            Right = 1,
            Up = 2,
            Down = 3,
        }

        internal static string GetExistingThumbnailPath(string thumbnail_path)
        {
            if (string.IsNullOrEmpty(thumbnail_path))
                return string.Empty;
            if (thumbnail_path.StartsWith("file://"))
                thumbnail_path = thumbnail_path.Substring(7);
            try
            {
                if (!File.Exists(thumbnail_path))
                    return string.Empty;
            }
            catch { }
            return thumbnail_path;
        }

        #endregion

        public void NotifyNDISourceChanged(IRemoteSource source, bool force = false)
        {
            // A null source is ignored. An unforced call with the current source is ignored once
            // more than 300 ms have passed since the source was set. Anything else makes sure NDI
            // is the protocol and refreshes the thumbnails.
            if (source == null || !force && source == NDISource
                && (DateTime.Now - _protocol_source_set_time).TotalMilliseconds > 300)
                return;
            ProtocolId = NDI_PROTOCOL_ID;
            if (ProtocolId == NDI_PROTOCOL_ID)
                UpdateThumbnailPaths();
        }

        internal XElement GetXmlPage()
        {
            // Writes a "presets" element with one "preset" entry per slot of the first page,
            // carrying its index and its thumbnail path if the file exists. Before the pages
            // exist, it writes NUM_PRESETS_PER_PAGE entries with empty thumbnails.
            return new XElement("presets",
                (MemPresetDockModels != null && MemPresetDockModels.Length > 0 && (MemPresetDockModels[0] != null)) ?
                    MemPresetDockModels[0].MemPresets.Select((preset, index) => new XElement("preset",
                        new XAttribute("index", index),
                        new XAttribute("thumbnail", (preset != null) ? GetExistingThumbnailPath(preset.DefaultThumbUri) : string.Empty))) :
                    Enumerable.Range(0, Config.NUM_PRESETS_PER_PAGE).Select((index) => new XElement("preset",
                        new XAttribute("index", index),
                        new XAttribute("thumbnail", string.Empty)))
            );
        }
    }
}
