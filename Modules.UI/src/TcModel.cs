/*
 * Holds view-model state for the switcher UI: display and output settings objects, lists of
 * network output and recorder entries, and state-data channels for launcher and tally-watermark
 * configuration. SendCommandNDI queues per-input commands into a builder held in static fields, so
 * every instance shares it, and one static lock guards it. Each change of the Skype overlay flag
 * is pushed into the watermark configuration through UpdateSkypeTallyImage, which also chooses the
 * tally image file. A shortcut attached in the constructor fires random mouse clicks anywhere on
 * the combined screen area, and Dispose releases the state-data objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Framework.UI.Video;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Switcher.DisplaySettings;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Launcher;
using FrameWork.Data.Network;

namespace Modules.UI {
  /*================================================================*\
   *  class TcModel
  \*================================================================*/
  public partial class TcModel : INotifyPropertyChanged, IDisposable {
    /// <summary>
    /// Set once by Dispose(bool) so that a second Dispose call, or the finalizer after an explicit
    /// Dispose, does nothing more.
    /// </summary>
    private bool                                _Disposed                                   = false;
    /// <summary>
    /// Static, so every TcModel shares this builder and its command list; it is created lazily
    /// inside SendCommandNDI under _record_command_lock.
    /// </summary>
    internal static inputs_ui.Builder           _inputui;
    internal static StateDataNonblocking<inputs_ui.Builder>
      _network_inputui_state;

    private DisplaySettings                     _DisplaySettings                            = new DisplaySettings();
    private Framework.UI.Video.SettingsUI       _SettingsUi                                 = new Framework.UI.Video.SettingsUI("Switcher.settings_ui");

    internal Configuration                      _NetworkOutputConfiguration                 = new Configuration("Network.Output.configuration");
    internal Framework.UI.Video.Network.Output.Record _RecordConfiguration                         = new Framework.UI.Video.Network.Output.Record("Network.Output.Record.configuration");

    /// <summary>
    /// Backing field for IsSkypeTXOverlayEnabled; it starts false, and its value is what
    /// UpdateSkypeTallyImage writes as the watermark-enabled flag.
    /// </summary>
    private bool m_isSkypeTXOverlayEnabled = false;
    public event PropertyChangedEventHandler PropertyChanged;

    // Raise the PropertyChanged event
    private void NotifyPropertyChanged( String property) {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(property));
    }


    /* Switchers settings */

    public DisplaySettings DisplaySettings {
      get {
        return _DisplaySettings;
      }
    }
    public Framework.UI.Video.SettingsUI SettingsUi {
      get {
        return _SettingsUi;
      }
    }

    /* Output */
    public Configuration NetworkOutputConfiguration {
      get {
        return _NetworkOutputConfiguration;
      }
    }
    public Framework.UI.Video.Network.Output.Record RecordConfiguration {
      get {
        return _RecordConfiguration;
      }
    }
    private List<Framework.UI.Video.Network.Output.Output> _NetoutHwInputs                     = new List<Framework.UI.Video.Network.Output.Output>();
    private List<Framework.UI.Video.Network.Output.Output> _NetoutDdrInputs                    = new List<Framework.UI.Video.Network.Output.Output>();
    private List<Framework.UI.Video.Network.Output.Output> _NetoutBfrInputs                    = new List<Framework.UI.Video.Network.Output.Output>();
    private List<Framework.UI.Video.Network.Output.Output> _NetOutOutputClones                 = new List<Framework.UI.Video.Network.Output.Output>();
    private List<Framework.UI.Video.Network.Output.Recorder> _RecorderHwInputs                   = new List<Framework.UI.Video.Network.Output.Recorder>();
    private List<Framework.UI.Video.Network.Output.Recorder> _RecorderOutputClones               = new List<Framework.UI.Video.Network.Output.Recorder>();


    public TcModel() {
      // The handler is attached here and is not detached in Dispose.
      Shortcuts.GetShortcuts().AttachToShortcut("send_random_mouse_click", OnRandomMouseClickRequested);
    }


    /// <summary>
    /// Static lock object, matching the static builder and state fields it guards across all
    /// instances.
    /// </summary>
    private static object _record_command_lock = new object();
    /// <summary>
    /// Appends one command entry per switcher input index, each carrying the same command string,
    /// then signals the shared state once for the whole batch. For example, command "start" with
    /// indices 2 and 5 adds two entries, (2, "start") and (5, "start"), followed by a single
    /// Changed call.
    /// </summary>
    public void SendCommandNDI(string command, params int[] switcherInputIndecies) {
      // A null or empty index array returns before the lock is taken, so no state object is
      // created and no Changed is sent.
      if (
        null == switcherInputIndecies ||
        1 > switcherInputIndecies.Length) {
        return;
      }
      lock (_record_command_lock) {
        // Lazy creation under the lock keeps concurrent callers from building two separate
        // builders or state objects.
        if (null == _inputui) {
          _inputui = inputs_ui.CreateBuilder();
        }
        if (null == _network_inputui_state) {
          _network_inputui_state = new StateDataNonblocking<inputs_ui.Builder>("Network.inputs_ui", _inputui);
        }
        // The shared state is synchronised before new entries are appended, so they are added to
        // the current data rather than to stale data.
        if (_network_inputui_state.SyncNeeded()) {
          _network_inputui_state.Sync();
        }
        foreach (int i in switcherInputIndecies) {
          inputs_ui.Types.ndi_send_command_type.Builder r = inputs_ui.Types.ndi_send_command_type.CreateBuilder();
          r.SetSwitcherInput(i);
          r.SetCommand(command);
          _inputui.NdiSendCommandList.Add(r.Build());
        }
        // Called once after the loop, so a multi-index call produces a single change notification.
        _network_inputui_state.Changed();
      }
    }

    public List<Framework.UI.Video.Network.Output.Output> NetoutHwInputs { get { return _NetoutHwInputs; } }
    public List<Framework.UI.Video.Network.Output.Output> NetoutDdrInputs { get { return _NetoutDdrInputs; } }
    public List<Framework.UI.Video.Network.Output.Output> NetoutBfrInputs { get { return _NetoutBfrInputs; } }
    public List<Framework.UI.Video.Network.Output.Output> NetOutOutputClones { get { return _NetOutOutputClones; } }
    public List<Framework.UI.Video.Network.Output.Recorder> RecorderHwInputs { get { return _RecorderHwInputs; } }
    public List<Framework.UI.Video.Network.Output.Recorder> RecorderOutputClones { get { return _RecorderOutputClones; } }

    private StateData<configuration.Builder> _LauncherFc4                                          = new StateData<configuration.Builder>("Launcher.configuration", configuration.CreateBuilder());

    public StateData<configuration.Builder> LauncherFc4 {
      get { return _LauncherFc4; }
    }

    /// <summary>
    /// State-data channel for the watermark settings that hold the tally image path and its enabled
    /// flag.
    /// </summary>
    private StateData<FrameWork.Data.WDM.Settings.configuration.Builder> _SkypeTallyFc4               =
      new StateData<FrameWork.Data.WDM.Settings.configuration.Builder>("WDM.Settings.configuration", FrameWork.Data.WDM.Settings.configuration.CreateBuilder());

    /// <summary>
    /// Chooses a tally watermark image, then writes the path and the overlay flag into the
    /// watermark configuration. The product type selects the file name: for the two FX product
    /// types the name is "Skype\OnAirSelroto.png", and for all others it is "Skype\OnAir_32.png".
    /// </summary>
    public void UpdateSkypeTallyImage() {
      var currentTallyImagePath = _SkypeTallyFc4.GetData().TallyWatermarkPath;
      var newTallyImagePath = currentTallyImagePath;
      var productType = FrameWork.Versions.CLR.Access.ProductType();
      var skype1080p30FXor1080p25FX = productType == FrameWork.Versions.Base.CLR.ProductType.skype_1080p30_fx ||
                                      productType == FrameWork.Versions.Base.CLR.ProductType.skype_1080p25_fx;
      var onAirImageFileName = "Skype\\" + (skype1080p30FXor1080p25FX ? "OnAirSelroto.png" : "OnAir_32.png");
      // Because && binds tighter than ||, a search runs when the current file does not exist, or
      // when the product is one of the two FX types and the path does not end with the expected
      // name. A null or empty path fails File.Exists, so it also triggers a search.
      if (!System.IO.File.Exists(currentTallyImagePath) ||
          !string.IsNullOrEmpty(currentTallyImagePath) && skype1080p30FXor1080p25FX &&
          !currentTallyImagePath.EndsWith(onAirImageFileName))
      {
        var outputGraphicsShortcutDirectories = DirectoryProperties.GetDirectories(
          DirectoryProperties.ShortcutType.OUTPUT_GRAPHICS);
        foreach (var outputGraphicsShortcutDirectory in outputGraphicsShortcutDirectories)
        {
          // The directory string is joined directly to the relative name with no separator added.
          // The first existing match wins, and if nothing is found the current path is kept.
          var tryFileName = outputGraphicsShortcutDirectory + onAirImageFileName;
          if (System.IO.File.Exists(tryFileName))
          {
            newTallyImagePath = tryFileName;
            break;
          }
        }
      }
      // An empty result means nothing is written, which leaves the configuration and the enabled
      // flag unchanged.
      if (!string.IsNullOrEmpty(newTallyImagePath)) {
        _SkypeTallyFc4.Sync();
        // Both values are reapplied on every pass, and the loop repeats until ChangedAndSync
        // returns true. The path is written only when it differs from the value read at the start.
        do {
          if (currentTallyImagePath != newTallyImagePath)
            _SkypeTallyFc4.GetData().TallyWatermarkPath = newTallyImagePath;
          _SkypeTallyFc4.GetData().TallyWatermarkEnabled = IsSkypeTXOverlayEnabled;
        } while (!_SkypeTallyFc4.ChangedAndSync());
      }
    }

    public bool IsSkypeTXOverlayEnabled {
      get {
        return m_isSkypeTXOverlayEnabled;
      }
      set {
        // Setting the same value returns early, so no notification is raised and the watermark
        // configuration is not rewritten.
        if (m_isSkypeTXOverlayEnabled == value) return;
        m_isSkypeTXOverlayEnabled = value;
        NotifyPropertyChanged("IsSkypeTXOverlayEnabled");
        UpdateSkypeTallyImage();
      }
    }
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// On the disposing path the state-data objects are released; the finalizer path only marks the
    /// instance as disposed. The _network_inputui_state field is static, so it is null-checked
    /// because it exists only after SendCommandNDI has run.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_Disposed)
      {
        if (disposing)
        {
          _SkypeTallyFc4.Dispose();
          if (null != _network_inputui_state)
            _network_inputui_state.Dispose();
          _LauncherFc4.Dispose();
        }

        _Disposed = true;
      }
    }
    ~TcModel() {
      Dispose(false);
    }

    private Random _randomGen= new Random();

    private void OnRandomMouseClickRequested(
      object sender, ShortcutEventArgs args) {
      // The bounds of all screens are merged with Rectangle.Union into a single rectangle that
      // covers every monitor.
      Rectangle totalBoundingRectangle = Screen.AllScreens
        .Select(screen => screen.Bounds)
        .Aggregate(Rectangle.Union);
      // Random.Next treats its upper bound as exclusive, so x falls within [Left, Right) and y
      // within [Top, Bottom).
      int x = _randomGen.Next(totalBoundingRectangle.Left, totalBoundingRectangle.Right);
      int y = _randomGen.Next(totalBoundingRectangle.Top, totalBoundingRectangle.Bottom);
      // r lies between 0 and 9, so the choices come out as 1 in 10 for a right click, 1 in 10 for
      // a left click with true, and 8 in 10 for a left click with false.
      int r = _randomGen.Next(0, 10);
      if (0 == r) {
        Framework.UI.MouseUtilities.RightMouseClick(x, y);
      }
      else if (1 == r) {
        Framework.UI.MouseUtilities.LeftMouseClick(x, y, true);
      }
      else {
        Framework.UI.MouseUtilities.LeftMouseClick(x, y, false);
      }
    }
  }
}
