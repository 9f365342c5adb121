/*
 * Hosts a teleprompter display and routes the named "livestory" shortcuts to it: loading,
 * reloading and unloading a Word script, play/stop, segment jumps, and jog, shuttle and absolute
 * speed control. Buttons and the speed slider do not act on the display directly; they fire the
 * same shortcuts, so on-screen and external triggers share one path. It also drives downstream
 * keyers (DSKs), either by direct directional shortcuts or through one TimedDsk worker per DSK
 * prefix, and picks an animated-title sequence when the keyer's selected input is a frame buffer
 * holding an animated title. Script-title data-link keys are cleared whenever a script is unloaded
 * or loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml.Linq;

using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.DDR;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Services;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Localization;
using FrameWork.Versions.CLR;
using Microsoft.Win32;

namespace Components.UI.LiveStory
{
  using Shortcuts = Components.UI.Shortcuts.Shortcuts;
  using DDR = Components.UI.DDR.DDR;

  /// <summary>
  /// Interaction logic for LiveStoryControl.xaml
  /// </summary>
  public partial class LiveStoryControl : UserControl, IAutomationLateInit
  {
    /// <summary>
    /// Runs keyer on/off sequences for one DSK prefix on a long-running background task; each new
    /// sequence first stops the previous one, so a prefix has at most one sequence the object still
    /// tracks.
    /// </summary>
    private class TimedDsk
    {
      /// <summary>
      /// Polling step in milliseconds for the sleep loops, and also the iteration budget of
      /// StopAndReset's wait loop.
      /// </summary>
      private const int DelayInterval = 100;
      private string _dskPrefix;
      private Task _task = null;
      /// <summary>
      /// Set by StopAndReset and read by the running loops, which finish their current step early
      /// when it turns true.
      /// </summary>
      private bool _exit;

      public TimedDsk(string dskPrefix)
      {
        _dskPrefix = dskPrefix;
      }

      /// <summary>
      /// Signals the running sequence to end, then waits in 5 ms slices for at most 100 slices
      /// (about 500 ms) before dropping the task reference whether or not it finished.
      /// </summary>
      public void StopAndReset()
      {
        _exit = true;
        int timeout = DelayInterval;
        while (_task != null && !_task.IsCompleted && timeout > 0)
        {
          _task.Wait(5);
          timeout--;
        }
        _task = null;
      }

      /// <summary>
      /// Starts a plain timed keyer sequence; the previous sequence is stopped first so two tasks
      /// never drive the same prefix, and the exit flag is cleared only after that stop.
      /// </summary>
      public void PerformTimedDsk(bool auto, int mSeconds)
      {
        StopAndReset();

        _exit = false;

        _task = Task.Factory.StartNew(() =>
        {
          PerformTimedDskAsync(auto, mSeconds);
        }, TaskCreationOptions.LongRunning);
      }

      /// <summary>
      /// Starts the animated-title sequence; mSeconds of -1 means stay on until a later call with
      /// goOn false.
      /// </summary>
      public void PerformAnimatedTitleDsk(string bfrPrefix, int bufferIndex, int mSeconds, bool goOn = true)
      {
        StopAndReset();

        _exit = false;

        _task = Task.Factory.StartNew(() =>
        {
          PerformAnimatedTitleDskAsync(bfrPrefix, bufferIndex, mSeconds, goOn);
        }, TaskCreationOptions.LongRunning);
      }

      /// <summary>
      /// Resets the DSK value to 0, waits one step, switches the keyer on, then holds for mSeconds
      /// in 100 ms steps before switching it off. For example, 8000 ms gives up to 80 polls; an
      /// earlier stop ends the hold and the off command is still sent.
      /// </summary>
      private void PerformTimedDskAsync(bool auto, int mSeconds)
      {
        string onoff = _dskPrefix + (auto ? "_auto_directional" : "_take_directional");
        var _shortcuts = Shortcuts.GetShortcuts();

        // Any exception from the shortcut system ends the sequence silently, leaving the keyer in
        // whatever state the last command set.
        try
        {
          _shortcuts.TriggerShortcutNoLog(_dskPrefix + "_value", new ShortcutEventArgs(_dskPrefix + "_value", 0.0));
          System.Threading.Thread.Sleep(DelayInterval);
          _shortcuts.TriggerShortcutNoLog(onoff, new ShortcutEventArgs(onoff, true));

          while (!_exit && mSeconds > 0)
          {
            System.Threading.Thread.Sleep(DelayInterval);
            mSeconds -= DelayInterval;
          }

          if (_exit)
          {
            _shortcuts.TriggerShortcutNoLog(onoff, new ShortcutEventArgs(_dskPrefix + "_take_directional", false));
          }
          else
          {
            _shortcuts.TriggerShortcutNoLog(onoff, new ShortcutEventArgs(onoff, false));
          }
        }
        catch
        {
        }
      }

      /// <summary>
      /// Plays an animated title in up to two phases chosen by mSeconds and goOn. With a positive
      /// duration both phases run: on plus preset 10, hold, then preset 12, a fixed 3 s wait and
      /// off. With mSeconds -1 and goOn true only the first phase runs and the title stays up; with
      /// -1 and goOn false only the second phase runs.
      /// </summary>
      private void PerformAnimatedTitleDskAsync(string bfrPrefix, int bufferIndex, int mSeconds, bool goOn = true)
      {
        string onoff = _dskPrefix + "_take_directional";
        var onOffEvent = new ShortcutEventArgs(onoff, false);
        string presetCmd = bfrPrefix + "_title_select_anim_preset";
        var presetEvent = new ShortcutEventArgs();
        presetEvent.ShortcutName = presetCmd;
        bool doForever = (mSeconds == -1);
        var _shortcuts = Shortcuts.GetShortcuts();

        try
        {
          // turn on and select animated preset
          if (!doForever || goOn)
          {
            // The keyer is switched off, then on after one step, so the take always starts from an
            // off state before the preset is sent.
            onOffEvent.SetValue(false);
            _shortcuts.TriggerShortcutNoLog(onoff, onOffEvent);
            System.Threading.Thread.Sleep(DelayInterval);
            onOffEvent.SetValue(true);
            _shortcuts.TriggerShortcutNoLog(onoff, onOffEvent);
            presetEvent.SetValue("preset", 10);
            _shortcuts.TriggerShortcutNoLog(presetCmd, presetEvent);

            // A forever request never waits here; it returns after the first phase because the
            // second phase is skipped for it.
            while (!doForever && !_exit && mSeconds > 0)
            {
              System.Threading.Thread.Sleep(DelayInterval);
              mSeconds -= DelayInterval;
            }
          }

          if (!doForever || !goOn)
          {
            // reverse animation
            presetEvent.SetValue("preset", 12);
            _shortcuts.TriggerShortcutNoLog(presetCmd, presetEvent);
            // The reverse phase uses its own fixed 3000 ms wait, replacing whatever remained of
            // the requested duration.
            mSeconds = 3000;

            while (!_exit && mSeconds > 0)
            {
              System.Threading.Thread.Sleep(DelayInterval);
              mSeconds -= DelayInterval;
            }

            //turn off
            onOffEvent.SetValue(false);
            _shortcuts.TriggerShortcutNoLog(onoff, onOffEvent);
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Changes are forwarded to the prompter display by OnAudioMixerChanged.
    /// </summary>
    public static readonly DependencyProperty AudioMixerProperty =
        DependencyProperty.Register("AudioMixer", typeof(AudioMixer4), typeof(LiveStoryControl), new PropertyMetadata(null, new PropertyChangedCallback(OnAudioMixerChanged)));

    /// <summary>
    /// The default collection in the metadata is one instance shared by every control that does not
    /// set its own value.
    /// </summary>
    public static readonly DependencyProperty FrameBuffersProperty =
        DependencyProperty.Register("FrameBuffers", typeof(ObservableCollection<FrameBufferItem>), typeof(LiveStoryControl), new PropertyMetadata(new ObservableCollection<FrameBufferItem>()));

    /// <summary>
    /// Bound brush for the T-bar glow; SetTbarLighting computes it from the scroll speed.
    /// </summary>
    public static readonly DependencyProperty TBarLightingProperty =
        DependencyProperty.Register("TBarLighting", typeof(Brush), typeof(LiveStoryControl), new PropertyMetadata(Brushes.Black));

    public AudioMixer4 AudioMixer
    {
      get
      {
        return (AudioMixer4)GetValue(AudioMixerProperty);
      }
      set
      {
        SetValue(AudioMixerProperty, value);
      }
    }

    public ObservableCollection<FrameBufferItem> FrameBuffers
    {
      get
      {
        return (ObservableCollection<FrameBufferItem>)GetValue(FrameBuffersProperty);
      }
      set
      {
        SetValue(FrameBuffersProperty, value);
      }
    }

    public Brush TBarLighting
    {
      get
      {
        return (Brush)GetValue(TBarLightingProperty);
      }
      set
      {
        SetValue(TBarLightingProperty, value);
      }
    }

    /// <summary>
    /// One entry per DDR added through AddDDR, each holding that DDR's play-state and progress
    /// callbacks.
    /// </summary>
    public List<DDRInfo> DDRs { get; private set; } = new List<DDRInfo>();

    /// <summary>
    /// Wraps a DDR with callbacks that pass its play state to the prompter, and its clip progress
    /// only while its index equals the prompter's DDR pause index.
    /// </summary>
    public void AddDDR(DDR ddr)
    {
      DDRs.Add(new DDRInfo(ddr, (_ddr, isPlaying) =>
      {
        ThePrompterDisplay.SetDdrPlayState(_ddr.DDRIndex, isPlaying);
      }, (_ddr, progress) =>
      {
        if(_ddr.DDRIndex == ThePrompterDisplay.DdrPauseIndex)
        {
          ThePrompterDisplay.ClipProgress = progress;
        }
      })
      );
    }

    private const string _scutPrefix = "livestory";
    /// <summary>
    /// Keyed by DSK prefix; entries are created on first use and kept, so repeated shortcuts for a
    /// prefix reuse and restart the same TimedDsk.
    /// </summary>
    private Dictionary<string, TimedDsk> _dskTimers = new Dictionary<string, TimedDsk>();
    /// <summary>
    /// Guards _dskTimers and the start/stop calls on its entries, which may come from shortcut
    /// handlers on different threads.
    /// </summary>
    private object _timedDskLock = new object();
    private bool _shortcutsAttached;
    /// <summary>
    /// Checked by OnFontComboChanged, which returns early while it is set.
    /// </summary>
    private bool _ignoreFontCombo;
    private string _lastScriptDir = string.Empty;

    /// <summary>
    /// Read once per instance; only the exact text "true", in any letter case, enables the
    /// automation features.
    /// </summary>
    private bool _supports_automation = Access.Setting("/features/word_automation").Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Data-link keys are cleared in either mode; shortcut attachment and the last-directory lookup
    /// happen only when automation is enabled.
    /// </summary>
    public LiveStoryControl() : base()
    {
      InitializeComponent();
      FontCombobox.ItemsSource = ThePrompterDisplay.allfonts;
      AttachToShortcuts();

      ClearDataLink();

      if (!_supports_automation)
      {
        return;
      }

      var sh = SessionHandler.GetSessionHandler();
      _lastScriptDir = sh.GetAttribute("last_script_dir", "word_automation");
      // With no saved directory the browse dialog starts in a fixed program-data folder if it
      // exists, otherwise in the user's documents folder.
      if (string.IsNullOrEmpty(_lastScriptDir))
      {
        if (Directory.Exists(@"c:\ProgramData\ZennoNia\LiveStory"))
        {
          _lastScriptDir = @"c:\ProgramData\ZennoNia\LiveStory";
        }
        else
        {
          _lastScriptDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
      }
    }

    /// <summary>
    /// Passes the late-initialization call to the display only when automation is enabled and the
    /// display exists.
    /// </summary>
    public void LateInit()
    {
      if (_supports_automation && ThePrompterDisplay != null)
      {
        ThePrompterDisplay.LateInit();
      }
    }

    /// <summary>
    /// Empties the script data-link keys so no text from a previous script stays visible. Without
    /// automation the keys are removed; with automation each is set to an empty value instead.
    /// </summary>
    private void ClearDataLink()
    {
      var clearKeys = new[] {
        "SCRIPT_ShowTitle",
        "SCRIPT_Title",
        "SCRIPT_ShowDescription",
        "SCRIPT_Heading1",
        "SCRIPT_ShowSegment",
        "SCRIPT_Heading2",
        "SCRIPT_CueName",
        "SCRIPT_Heading3",
        "SCRIPT_Info",
        "SCRIPT_Subtitle",
        "SCRIPT_CueDescription",
        "SCRIPT_Heading4",
        "SCRIPT_Heading5",
        "SCRIPT_Heading6",
        "SCRIPT_Emphasis",
      };

      if (!_supports_automation)
      {
        foreach (string s in clearKeys)
        {
          Shortcuts.GetShortcuts().TriggerShortcutNoLog("remove_datalink_key", s);
        }
      }
      else
      {
        foreach (string s in clearKeys)
        {
          var args = new ShortcutEventArgs();
          args.ShortcutName = "set_datalink";
          args.SetValue("datalink_key", s);
          args.SetValue("datalink_value", "");
          Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcutNoLog("set_datalink", args);
        }
      }
    }

    #region Config
    /// <summary>
    /// Overwrites val only when the session attribute is present and parses; on a missing or
    /// malformed value val keeps its default and the method returns false.
    /// </summary>
    private bool DeserializeBool(string attribute, string element, ref bool val)
    {
      bool bVal = false;
      var sval = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
      if (!string.IsNullOrEmpty(sval) && bool.TryParse(sval, out bVal))
      {
        val = bVal;
        return true;
      }
      return false;
    }
    private bool DeserializeInt(string attribute, string element, ref int val)
    {
      int iVal;
      var sval = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
      if (!string.IsNullOrEmpty(sval) && int.TryParse(sval, out iVal))
      {
        val = iVal;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Parsing goes through FixedConvert rather than double.TryParse, so the accepted number format
    /// is whatever that helper applies.
    /// </summary>
    private bool DeserializeDouble(string attribute, string element, ref double val)
    {
      double dVal;
      var sval = SessionHandler.GetSessionHandler().GetAttribute(attribute, element);
      if (!string.IsNullOrEmpty(sval) && FixedConvert.ToDoubleTry(sval, out dVal))
      {
        val = dVal;
        return true;
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Registers every livestory shortcut handler exactly once; if the shortcut service is not
    /// available yet the flag stays false so a later call can still attach.
    /// </summary>
    public void AttachToShortcuts()
    {
      if (_shortcutsAttached || !_supports_automation)
      {
        return;
      }

      var shortcuts = Shortcuts.GetShortcuts();
      if (shortcuts == null) return;
      shortcuts.AttachToShortcut("livestory_load_script", new EventHandler<ShortcutEventArgs>(OnLoadScriptShortcut));
      shortcuts.AttachToShortcut("livestory_reload_script", new EventHandler<ShortcutEventArgs>(OnReloadScriptShortcut));
      shortcuts.AttachToShortcut("livestory_unload_script", new EventHandler<ShortcutEventArgs>(OnUnloadScriptShortcut));
      shortcuts.AttachToShortcut("livestory_timed_dsk", new EventHandler<ShortcutEventArgs>(OnTimedDskShortcut));
      shortcuts.AttachToShortcut("livestory_dsk_directional", new EventHandler<ShortcutEventArgs>(OnDskDirectionalShortcut));
      shortcuts.AttachToShortcut("livestory_stop_all_dsk_timers", new EventHandler<ShortcutEventArgs>(OnStopAllDskTimersShortcut));
      shortcuts.AttachToShortcut("livestory_play", new EventHandler<ShortcutEventArgs>(OnPlayShortcut));
      shortcuts.AttachToShortcut("livestory_stop", new EventHandler<ShortcutEventArgs>(OnStopShortcut));
      shortcuts.AttachToShortcut("livestory_prev_segment", new EventHandler<ShortcutEventArgs>(OnPrevSegmentShortcut));
      shortcuts.AttachToShortcut("livestory_next_segment", new EventHandler<ShortcutEventArgs>(OnNextSegmentShortcut));
      shortcuts.AttachToShortcut("livestory_jog", new EventHandler<ShortcutEventArgs>(OnJogShortcut));
      shortcuts.AttachToShortcut("livestory_shuttle_zone", new EventHandler<ShortcutEventArgs>(OnShuttleZoneShortcut));
      shortcuts.AttachToShortcut("livestory_teleprompter_speed", new EventHandler<ShortcutEventArgs>(OnTeleprompterSpeedShortcut));

      _shortcutsAttached = true;
    }

    #region UI Handling
    /// <summary>
    /// Marked handled so the press is not processed further; the action itself runs through the
    /// livestory_stop handler.
    /// </summary>
    private void StopButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_stop");
      e.Handled = true;
    }

    private void PlayButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_play");
      e.Handled = true;
    }

    private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
    {
      OutputConfigPopup.IsOpen = false;
    }

    private void OnLoadScriptButtonClicked(object sender, RoutedEventArgs e)
    {
      BrowseScript();
    }
    private void OnReloadButtonClick(object sender, RoutedEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_reload_script");
    }

    private void OnUnLoadScriptButtonClicked(object sender, RoutedEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_unload_script");
    }

    private void OnNextButtonClick(object sender, RoutedEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_next_segment");
    }

    private void OnPrevButtonClick(object sender, RoutedEventArgs e)
    {
      Shortcuts.GetShortcuts().TriggerShortcut("livestory_prev_segment");
    }

    #endregion

    #region Script I/O

    /// <summary>
    /// Opens a single-file Word picker starting in the last script directory; only the first
    /// returned path is used, and an empty result loads nothing.
    /// </summary>
    private void BrowseScript()
    {
      string selectedFile = string.Empty;
      Window win = Application.Current.MainWindow;
      string filter = "Word Documents|*.docx";

      Action<List<string>> onSuccess = delegate (List<string> uriList)
      {
        if (uriList.Count > 0)
        {
          selectedFile = uriList.First();
        }

        if (!string.IsNullOrEmpty(selectedFile))
        {
          // Loading is requested through the shortcut rather than called directly, so dialog and
          // external loads take the same guarded path.
          Shortcuts.GetShortcuts().TriggerShortcut("livestory_load_script", selectedFile);
        }
      };

      Win32OpenFileDialogUtil.ShowOpenFileDialog(
          LocalizedString.GetStringResource("ImportFile"),
          _lastScriptDir,
          filter,
          false,
          onSuccess,
          null,
          win);
    }

    /// <summary>
    /// Requests arriving while a load is still in progress are dropped, not queued.
    /// </summary>
    private void OnLoadScriptShortcut(object sender, ShortcutEventArgs e)
    {
      if (ThePrompterDisplay.IsLoading)
      {
        return;
      }

      LoadScript(e.Value as string);
    }

    private void OnReloadScriptShortcut(object sender, ShortcutEventArgs e)
    {
      if (ThePrompterDisplay.IsLoading)
      {
        return;
      }

      ThePrompterDisplay.Reload();
    }

    private void OnUnloadScriptShortcut(object sender, ShortcutEventArgs e)
    {
      if (ThePrompterDisplay.IsLoading)
      {
        return;
      }

      UnloadScript();
    }

    /// <summary>
    /// First press starts scrolling; pressing again while playing at a speed below the dead-zone
    /// value restores the default speed instead.
    /// </summary>
    private void OnPlayShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      if (!ThePrompterDisplay.IsPlaying)
      {
        ThePrompterDisplay.IsPlaying = true;
      }
      else if (ThePrompterDisplay.ScrollSpeed < PrompterDisplay.DeadZoneValue)
      {
        ThePrompterDisplay.ResetSpeed();
      }
    }

    /// <summary>
    /// First press stops and zeroes the speed; a press while already stopped rewinds to the start.
    /// </summary>
    private void OnStopShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      if (ThePrompterDisplay.IsPlaying)
      {
        ThePrompterDisplay.ScrollSpeed = 0.0;
        ThePrompterDisplay.IsPlaying = false;
      }
      else
      {
        ThePrompterDisplay.GoToStart();
      }
    }

    private void OnPrevSegmentShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      ThePrompterDisplay.PreviousSection();
    }

    private void OnNextSegmentShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      ThePrompterDisplay.NextSection();
    }

    /// <summary>
    /// Only a bool value is accepted: true nudges the speed up by 0.025, false down, clamped to
    /// [-1, 1]. For example 0.99 + 0.025 gives 1.0.
    /// </summary>
    private void OnJogShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      if (e.Value == null || e.Value.GetType() != typeof(bool)) return;

      double val;
      if ((bool)e.Value)
      {
        val = ThePrompterDisplay.ScrollSpeed + 0.025;
        ThePrompterDisplay.ScrollSpeed = Math.Min(1.0, Math.Max(-1.0, val));
      }
      else
      {
        val = ThePrompterDisplay.ScrollSpeed - 0.025;
        ThePrompterDisplay.ScrollSpeed = Math.Min(1.0, Math.Max(-1.0, val));
      }
    }

    private void OnTeleprompterSpeedShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      // The value must already be a double; an int such as 1 is ignored rather than converted.
      if (e.Value == null || e.Value.GetType() != typeof(double)) return;
      ThePrompterDisplay.ScrollSpeed = Math.Min(1.0, Math.Max(-1.0, (double)e.Value));
    }

    /// <summary>
    /// Maps a shuttle zone from -7 to 7 onto speed: zone 0 stops, and zone n gives dead zone + |n|
    /// × (1 − dead zone) / 7 with the zone's sign, so zone 7 gives exactly 1.0 and zone -7 gives
    /// -1.0. Zones beyond ±7 are clamped first.
    /// </summary>
    private void OnShuttleZoneShortcut(object sender, ShortcutEventArgs e)
    {
      if (!ThePrompterDisplay.IsDocLoaded || ThePrompterDisplay.IsLoading)
      {
        return;
      }

      if (e.Value == null || e.Value.GetType() != typeof(int)) return;

      int zone = Math.Min(7, Math.Max(-7, (int)e.Value));
      double val = 0.0;
      if (zone != 0)
      {
        double incrSize = (1.0 - PrompterDisplay.DeadZoneValue) / 7.0;
        val = PrompterDisplay.DeadZoneValue + (incrSize * Math.Abs(zone));
      }
      ThePrompterDisplay.ScrollSpeed = zone < 0 ? -val : val;
    }

    /// <summary>
    /// Stops and rewinds before clearing the data link and unloading, so the display is idle when
    /// its document goes away.
    /// </summary>
    private void UnloadScript()
    {
      ThePrompterDisplay.IsPlaying = false;
      ThePrompterDisplay.GoToStart();

      ClearDataLink();
      ThePrompterDisplay.UnloadScript();
    }

    /// <summary>
    /// IsLoading is raised first so load, reload, unload and transport shortcuts are ignored while
    /// the script is replaced. A missing file only clears the flag and reports an error.
    /// </summary>
    private void LoadScript(string filename)
    {
      ThePrompterDisplay.IsLoading = true;

      UnloadScript();
      ThePrompterDisplay.IsPlaying = false;
      ThePrompterDisplay.GoToStart();

      ClearDataLink();

      if (!File.Exists(filename))
      {
        NotificationSystem.Instance.AddMessage("File does not exist: " + filename, PriorityLevel.Error);
        ThePrompterDisplay.IsLoading = false;
        return;
      }

      // The directory is saved to the session before loading, so the next browse starts there even
      // if this load fails.
      _lastScriptDir = Path.GetDirectoryName(filename);
      SessionHandler.GetSessionHandler().SetAttribute("last_script_dir", _lastScriptDir, "word_automation", true);

      ThePrompterDisplay.DocxFilename = filename;

      ThePrompterDisplay.Reload();

      // The current script is recorded only when the display reports no error after Reload.
      if (!ThePrompterDisplay.Error)
      {
        SessionHandler.GetSessionHandler().SetAttribute("current_script", filename, "word_automation", true);
      }
      else
      {
        NotificationSystem.Instance.AddMessage("Failed to load file: " + filename, PriorityLevel.Error);
      }
    }
    #endregion

    /// <summary>
    /// Skipped when the display does not exist yet, so a mixer set before the template is built is
    /// not forwarded by this callback.
    /// </summary>
    private static void OnAudioMixerChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      LiveStoryControl lsctrl = sender as LiveStoryControl;

      if (lsctrl == null || lsctrl.ThePrompterDisplay == null)
      {
        return;
      }

      lsctrl.ThePrompterDisplay.AudioMixer = lsctrl.AudioMixer;
    }

    #region other ui handling
    private void OnFontComboChanged(object sender, RoutedEventArgs args)
    {
      if (_ignoreFontCombo)
      {
        return;
      }
    }

    /// <summary>
    /// Lighting follows every value change, but the speed shortcut is sent only while the slider
    /// holds mouse capture, so changes made by code are not sent back out.
    /// </summary>
    private void OnSpeedSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      Slider s = (Slider)sender;
      if (s == null) return;

      SetTbarLighting(s.Value);

      if (s.IsMouseCaptureWithin)
      {
        double val = s.Value;
        Shortcuts.GetShortcuts().SendShortcutToMacro("livestory_teleprompter_speed", val);
      }
    }

    /// <summary>
    /// Inside the dead zone the glow is black; beyond it the color is interpolated from black
    /// toward red for reverse or green-yellow for forward, weighted by the absolute speed. For
    /// example -0.5 uses weight 0.5 toward red.
    /// </summary>
    public void SetTbarLighting(double value)
    {
      bool direction = value < 0.0;
      double speed = Math.Abs(value);

      if (speed < PrompterDisplay.DeadZoneValue)
      {
        TBarLighting = Brushes.Black;
        return;
      }

      Color sc = Colors.Black;
      Color ec = direction ? Colors.Red : Colors.GreenYellow;

      float[] colorResult = new float[3];
      RGBHSL.InterpolateColor(new float[] { sc.R, sc.G, sc.B }, new float[] { ec.R, ec.G, ec.B }, colorResult, (float)speed);

      int r = (int)colorResult[0];
      int g = (int)colorResult[1];
      int b = (int)colorResult[2];

      BrushConverter bc = new BrushConverter();
      // Each channel is written as two hex digits behind an opaque alpha, and the brush is frozen
      // before being assigned.
      Brush result = (Brush)bc.ConvertFrom("#FF" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2"));
      result.Freeze();
      BrushConverter bc_transparent = new BrushConverter();
      Brush result_transparent = (Brush)bc_transparent.ConvertFrom("#00" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2"));
      result_transparent.Freeze();
      TBarLighting = result;
    }

    /// <summary>
    /// Double-click resets the speed only while either Shift key is held.
    /// </summary>
    private void OnSpeedSliderMouseDoubleClick(object sender, MouseEventArgs e)
    {
      bool shift = Keyboard.IsKeyDown(Key.RightShift) || Keyboard.IsKeyDown(Key.LeftShift);
      if (shift)
      {
        ThePrompterDisplay.ResetSpeed();
      }
    }

    /// <summary>
    /// Switches a DSK on or off, with optional dskprefix, auto and on arguments each used only when
    /// of the expected type. If the DSK's selected input is an animated-title frame buffer, it runs
    /// the animated sequence with no time limit; otherwise it fires the auto or take directional
    /// shortcut directly with the on value.
    /// </summary>
    private void OnDskDirectionalShortcut(object sender, ShortcutEventArgs e)
    {
      string dskPrefix = "main_dsk2";
      string bufferPrefix = string.Empty;
      int bufferIndex = 0;
      bool bufferIsAnimatedTitle = false;
      bool goOn = true;
      bool auto = true;

      //Add optional prefix
      //  required to have partial/timeline dsk along with basic background dsk
      //  if not included, we use main_dsk2 (background dsk does not use timer and prefix)
      var shortcuts = Shortcuts.GetShortcuts();

      if (e.HasValue("dskprefix") && e.GetValue("dskprefix").GetType() == typeof(string))
      {
        string prefix = (string)e.GetValue("dskprefix");
        if (!string.IsNullOrWhiteSpace(prefix))
        {
          dskPrefix = prefix;
        }
      }

      if (e.HasValue("auto") && e.GetValue("auto").GetType() == typeof(bool))
      {
        bool autoValue = (bool)e.GetValue("auto");
        if (!autoValue)
        {
          auto = false;
        }
      }

      if (e.HasValue("on") && e.GetValue("on").GetType() == typeof(bool))
      {
        bool onValue = (bool)e.GetValue("on");
        if (!onValue)
        {
          goOn = false;
        }
      }

      string bufferName = shortcuts.GetState(dskPrefix + "_select_named_input") as string;

      // Input names like "bfr3" are matched case-insensitively and the number after the first
      // three characters is parsed.
      if (!string.IsNullOrEmpty(bufferName) && bufferName.ToLower().StartsWith("bfr"))
      {
        if (int.TryParse(bufferName.Remove(0, 3), out bufferIndex))
        {
          // Frame buffers are read through the UI-thread invoke; the lambda decrements the
          // captured bufferIndex, so once it runs the index is zero-based, e.g. "bfr3" yields
          // bufferPrefix "bfr3" and index 2.
          NetUtilities.InvokeIfNecessary(() =>
          {
            // Numbers outside 1..FrameBuffers count leave bufferIsAnimatedTitle false, so the
            // plain directional path is taken.
            if (bufferIndex > 0 && bufferIndex <= FrameBuffers.Count())
            {
              bufferPrefix = String.Format("bfr{0}", bufferIndex);
              FrameBufferItem item = FrameBuffers[--bufferIndex];
              if (item != null && item.FbDataItem != null)
              {
                bufferIsAnimatedTitle = item.FbDataItem.IsAnimated && item.FbDataItem.IsTitle;
              }
            }
          });
        }
      }

      lock (_timedDskLock)
      {
        if (!_dskTimers.ContainsKey(dskPrefix))
        {
          _dskTimers[dskPrefix] = new TimedDsk(dskPrefix);
        }

        var dskTimer = _dskTimers[dskPrefix];

        if (bufferIsAnimatedTitle)
        {
          // -1 is the run-forever value; goOn decides whether the title is brought up or taken
          // down.
          dskTimer.PerformAnimatedTitleDsk(bufferPrefix, bufferIndex, -1, goOn);
        }
        else
        {
          if (auto)
          {
            shortcuts.TriggerShortcutNoLog(dskPrefix + "_auto_directional", goOn);
          }
          else
          {
            shortcuts.TriggerShortcutNoLog(dskPrefix + "_take_directional", goOn);
          }
        }
      }
    }

    /// <summary>
    /// Each StopAndReset may wait up to about 500 ms, and all run under the lock, so the total wait
    /// grows with the number of prefixes used so far.
    /// </summary>
    private void StopAllDskTimers()
    {
      lock (_timedDskLock)
      {
        foreach (var kvp in _dskTimers)
        {
          var dskTimer = kvp.Value;
          dskTimer.StopAndReset();
        }
      }
    }

    private void OnStopAllDskTimersShortcut(object sender, ShortcutEventArgs e)
    {
      StopAllDskTimers();
    }
    /// <summary>
    /// Same argument and frame-buffer handling as the directional shortcut, but always runs through
    /// the prefix's TimedDsk for a limited time, 8000 ms by default.
    /// </summary>
    private void OnTimedDskShortcut(object sender, ShortcutEventArgs e)
    {
      string dskPrefix = "main_dsk2";
      string bufferPrefix = string.Empty;
      int bufferIndex = 0;
      bool bufferIsAnimatedTitle = false;
      int mSeconds = 8000;
      bool auto = true;

      //Add optional prefix
      //  required to have partial/timeline dsk along with basic background dsk
      //  if not included, we use main_dsk2 (background dsk does not use timer and prefix)
      var shortcuts = Shortcuts.GetShortcuts();

      if (e.HasValue("dskprefix") && e.GetValue("dskprefix").GetType() == typeof(string))
      {
        string prefix = (string)e.GetValue("dskprefix");
        if (!string.IsNullOrWhiteSpace(prefix))
        {
          dskPrefix = prefix;
        }
      }

      if (e.HasValue("duration") && e.GetValue("duration").GetType() == typeof(int))
      {
        // Duration is given in whole seconds; 5 becomes 5000 ms.
        mSeconds = (int)e.GetValue("duration") * 1000;
      }

      if (e.HasValue("auto") && e.GetValue("auto").GetType() == typeof(bool))
      {
        bool autoValue = (bool)e.GetValue("auto");
        if (!autoValue)
        {
          auto = false;
        }
      }

      string bufferName = shortcuts.GetState(dskPrefix + "_select_named_input") as string;

      if (!string.IsNullOrEmpty(bufferName) && bufferName.ToLower().StartsWith("bfr"))
      {
        if (int.TryParse(bufferName.Remove(0, 3), out bufferIndex))
        {
          NetUtilities.InvokeIfNecessary(() =>
          {
            if (bufferIndex > 0 && bufferIndex <= FrameBuffers.Count())
            {
              bufferPrefix = String.Format("bfr{0}", bufferIndex);
              FrameBufferItem item = FrameBuffers[--bufferIndex];
              if (item != null && item.FbDataItem != null)
              {
                bufferIsAnimatedTitle = item.FbDataItem.IsAnimated && item.FbDataItem.IsTitle;
              }
            }
          });
        }
      }

      lock (_timedDskLock)
      {
        if (!_dskTimers.ContainsKey(dskPrefix))
        {
          _dskTimers[dskPrefix] = new TimedDsk(dskPrefix);
        }
        var dskTimer = _dskTimers[dskPrefix];

        if (bufferIsAnimatedTitle)
        {
          // The animated sequence gets the requested duration and the default goOn of true, so
          // both its phases run.
          dskTimer.PerformAnimatedTitleDsk(bufferPrefix, bufferIndex, mSeconds);
        }
        else
        {
          dskTimer.PerformTimedDsk(auto, mSeconds);
        }
      }
    }

    private void OnSpeedSliderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      CenterSpeedSlider();
    }

    private void OnSpeedSliderTouchUp(object sender, TouchEventArgs e)
    {
      CenterSpeedSlider();
    }

    /// <summary>
    /// Called on mouse or touch release: a speed within the dead zone on either side snaps to
    /// exactly 0, while any speed outside it is kept.
    /// </summary>
    private void CenterSpeedSlider()
    {
      if (ThePrompterDisplay == null)
      {
        return;
      }

      if (ThePrompterDisplay.ScrollSpeed <= PrompterDisplay.DeadZoneValue && ThePrompterDisplay.ScrollSpeed >= -PrompterDisplay.DeadZoneValue)
      {
        ThePrompterDisplay.ScrollSpeed = 0.0;
      }
    }
    #endregion
  }
}
