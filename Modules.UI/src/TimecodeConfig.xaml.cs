/*
 * A WPF user control that edits the master timecode start and end times, a subtract-twelve-hours
 * option and four automatic record and stream flags, persisting them as attributes in the
 * "timecode_config" session section. LoadTimecode reads the saved values into the fields and
 * checkboxes, and SaveTimecode writes them back. OnLoaded's one-time setup shows the automatic
 * stacks only from start and end flags that were set before its first run. Handlers write user
 * changes straight to the current master timecode or to cached flags. Close and subtract changes
 * reach listeners as integer codes on TcConfigUpdate.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Ext;
using Components.UI.Config;

namespace Modules.UI
{
  /// <summary>
  /// Interaction logic for TimecodeConfig.xaml
  /// </summary>
  public partial class TimecodeConfig : UserControl
  {
    public event EventHandler<TcConfigEventArgs> TcConfigUpdate;
    const string SESSION = "timecode_config";
    /// <summary>
    /// Event codes are even numbers, so bit 0 is free to carry on or off. For example,
    /// TCC_SUBTRACT_ONOFF with the box checked is sent as 4 | 1 = 5, and unchecked it is sent as 4.
    /// </summary>
    public const int TCC_CLOSE = 2;
    public const int TCC_SUBTRACT_ONOFF = 4;
    public const int TCC_LTC_ONOFF = 6;
    public const int TCC_REC_START_ONOFF = 8;
    public const int TCC_STRM_START_ONOFF = 10;
    public const int TCC_REC_END_ONOFF = 12;
    public const int TCC_STRM_END_ONOFF = 14;
    /// <summary>
    /// Optional controller; each use of it is null-conditional, so leaving it unset simply skips
    /// the source-list refresh.
    /// </summary>
    public static readonly DependencyProperty ExternalAudioTimeCodeControllerProperty =
      DependencyProperty.Register(
        "ExternalAudioTimeCodeController", typeof(ExternalInputSourceController),
        typeof(TimecodeConfig), new PropertyMetadata(null));
    public ExternalInputSourceController ExternalAudioTimeCodeController {
      get { return (ExternalInputSourceController)GetValue(ExternalAudioTimeCodeControllerProperty); }
      set { SetValue(ExternalAudioTimeCodeControllerProperty, value); }
    }
    public static readonly DependencyProperty TimecodeControllerProperty =
      DependencyProperty.Register(
        "TimecodeController", typeof(TimecodeController),
        typeof(TimecodeConfig), new PropertyMetadata(null));
    public TimecodeController TimecodeController {
      get { return (TimecodeController)GetValue(TimecodeControllerProperty); }
      set { SetValue(TimecodeControllerProperty, value); }
    }

    /// <summary>
    /// Becomes true at the end of the first non-design-time OnLoaded; until then checkbox changes
    /// are ignored and the one-time visibility setup has not yet run.
    /// </summary>
    private bool m_loaded;
    private bool m_startEnabled, m_endEnabled;
    /// <summary>
    /// Cached automatic flags, read by TcC_AutoSettings; they are updated by LoadTimecode and
    /// TcC_CheckboxChanged.
    /// </summary>
    private bool m_recStart, m_recEnd, m_strmStart, m_strmEnd;

    public TimecodeConfig()
    {
      this.InitializeComponent();
      // A setting of exactly "false" hides the external timecode pane; any other value leaves it
      // visible.
      if (FrameWork.Versions.CLR.Access.Setting("/features/ltc").Equals("false"))
      {
        this.TheExternalTimeCodePane.Visibility = System.Windows.Visibility.Collapsed;
      }
      Loaded += OnLoaded;
    }

    public void LoadTimecode()
    {
      // All cached flags are reset first, so a missing attribute, or a disabled auto feature,
      // leaves its flag false.
      m_startEnabled = m_endEnabled = m_recStart = m_recEnd = m_strmStart = m_strmEnd = false;
      SessionHandler sess = SessionHandler.GetSessionHandler();
      long i = 0L;
      // On a failed parse TryParse yields 0, so an absent or non-integer value gives a time of
      // zero. For example, "3600" becomes one hour, while "90.5" parses to 0.
      long.TryParse(sess.GetAttribute("start_time", SESSION), out i);
      StartTime_field.Time = TimeSpan.FromSeconds(i);
      i = 0L;
      long.TryParse(sess.GetAttribute("end_time", SESSION), out i);
      EndTime_field.Time = TimeSpan.FromSeconds(i);
      bool.TryParse(sess.GetAttribute("start_time_enabled", SESSION), out m_startEnabled);
      StartTimecodeEnabled.IsChecked = m_startEnabled;
      bool.TryParse(sess.GetAttribute("end_time_enabled", SESSION), out m_endEnabled);
      EndTimecodeEnabled.IsChecked = m_endEnabled;
      bool b = false;
      bool.TryParse(sess.GetAttribute("subtract_enabled", SESSION), out b);
      // The checkbox is ticked only when the stored value is true and the feature setting is
      // "true". The event below, however, is built from the stored value alone.
      Subtract12Checkbox.IsChecked = b &&
        FrameWork.Versions.CLR.Access.Setting("/features/subtract_twelve_hours_from_timecode").Equals("true");
      int ec = TCC_SUBTRACT_ONOFF;
      if (b) {
        ec |= 1;
      }
      // Listeners are told the stored subtract state during the load, as code 4 or 5.
      FireEvent(ec);
      b = false;
      // The four auto record and stream flags are loaded only when this setting is "true";
      // otherwise they stay false from the reset above.
      if (FrameWork.Versions.CLR.Access.Setting("/features/auto_record_and_stream").Equals("true")) {
        bool.TryParse(sess.GetAttribute("rec_start_enabled", SESSION), out m_recStart);
        AutoRecordStart.IsChecked = m_recStart;
        bool.TryParse(sess.GetAttribute("rec_end_enabled", SESSION), out m_recEnd);
        AutoRecordEnd.IsChecked = m_recEnd;
        bool.TryParse(sess.GetAttribute("strm_start_enabled", SESSION), out m_strmStart);
        AutoStreamStart.IsChecked = m_strmStart;
        bool.TryParse(sess.GetAttribute("strm_end_enabled", SESSION), out m_strmEnd);
        AutoStreamEnd.IsChecked = m_strmEnd;
      }
    }

    /// <summary>
    /// Times are stored as whole seconds formatted from TotalSeconds, and the four automatic flags
    /// are written only when the auto record and stream feature is "true".
    /// </summary>
    public void SaveTimecode()
    {
      SessionHandler sess = SessionHandler.GetSessionHandler();
      sess.SetAttribute("start_time", StartTime_field.Time.TotalSeconds.ToString(), SESSION, false);
      sess.SetAttribute("end_time", EndTime_field.Time.TotalSeconds.ToString(), SESSION, false);
      sess.SetAttribute("start_time_enabled", StartTimecodeEnabled.IsChecked.Value.ToString(), SESSION, false);
      sess.SetAttribute("end_time_enabled", EndTimecodeEnabled.IsChecked.Value.ToString(), SESSION, false);
      sess.SetAttribute("subtract_enabled", Subtract12Checkbox.IsChecked.Value.ToString(), SESSION, false);
      if (FrameWork.Versions.CLR.Access.Setting("/features/auto_record_and_stream").Equals("true")) {
        sess.SetAttribute("rec_start_enabled", AutoRecordStart.IsChecked.Value.ToString(), SESSION, false);
        sess.SetAttribute("rec_end_enabled", AutoRecordEnd.IsChecked.Value.ToString(), SESSION, false);
        sess.SetAttribute("strm_start_enabled", AutoStreamStart.IsChecked.Value.ToString(), SESSION, false);
        sess.SetAttribute("strm_end_enabled", AutoStreamEnd.IsChecked.Value.ToString(), SESSION, false);
      }
    }

    /// <summary>
    /// Returns the cached flags rather than reading the checkboxes, so the values reflect the last
    /// load or the last checkbox change seen after loading.
    /// </summary>
    public void TcC_AutoSettings(out bool startRecord, out bool endRecord, out bool startStream, out bool endStream)
    {
      startRecord = m_recStart;
      endRecord = m_recEnd;
      startStream = m_strmStart;
      endStream = m_strmEnd;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // At design time the method returns before doing anything.
      if (null != Application.Current && null != Application.Current.MainWindow &&
        DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
        return;

      // The source list is refreshed on every Loaded event, which comes before the m_loaded guard;
      // the steps after the guard run once only.
      ExternalAudioTimeCodeController?.RefreshSourceList();

      if (m_loaded)
        return;

      if (!FrameWork.Versions.CLR.Access.Setting("/features/subtract_twelve_hours_from_timecode").Equals("true"))
        Subtract12Checkbox.Visibility = Visibility.Collapsed;

      // The timecode grid is hidden together with the subtract checkbox.
      if (Subtract12Checkbox.Visibility == System.Windows.Visibility.Collapsed)
        Timecode_grid.Visibility = System.Windows.Visibility.Collapsed;

      if (FrameWork.Versions.CLR.Access.Setting("/features/auto_record_and_stream").Equals("true"))
      {
        // These flags come from LoadTimecode or from the time handlers, so each stack is shown
        // only if its time was enabled before this first load.
        if (m_startEnabled)
          Start_Automatic_stack.Visibility = System.Windows.Visibility.Visible;
        if (m_endEnabled)
          End_Automatic_stack.Visibility =System.Windows.Visibility.Visible;
      }
      m_loaded = true;;
    }

    private void TcC_Close(object sender, RoutedEventArgs e)
    {
      FireEvent(TCC_CLOSE);
    }

    private void TcC_CheckboxChanged(object sender, RoutedEventArgs e)
    {
      CheckBox cb = sender as CheckBox;
      // Changes before the first load are ignored, which includes those caused by a LoadTimecode
      // run before the control is loaded.
      if (null == cb ||
        null == cb.Name ||
        false == m_loaded)
        return;
      int e0;
      bool isChecked = cb.IsChecked.Value;
      if (isChecked)
      {
        e0 = 1;
      }
      else
      {
        e0 = 0;
      }
      int ec = 0;
      // Only the subtract box raises an event; the four automatic boxes just update their cached
      // flags without notifying anyone.
      if (cb.Name == "Subtract12Checkbox")
      {
        ec = TCC_SUBTRACT_ONOFF;
      }
      else if (cb.Name == "AutoRecordStart")
      {
        m_recStart = e0 == 1;
      }
      else if (cb.Name == "AutoRecordEnd")
      {
        m_recEnd = e0 == 1;
      }
      else if (cb.Name == "AutoStreamStart")
      {
        m_strmStart = e0 == 1;
      }
      else if (cb.Name == "AutoStreamEnd")
      {
        m_strmEnd = e0 == 1;
      }
      if (0 != ec)
      {
        ec = ec | e0;
        FireEvent(ec);
      }
    }

    private void TcC_StartTimeSetByUser(object sender, EventArgs e)
    {
      // When the enable box is unchecked, this path only checks it and does not write the master
      // start time here; when the box is already checked, the new time is written straight away.
      if (!StartTimecodeEnabled.IsChecked.Value) {
        StartTimecodeEnabled.IsChecked = true;
      } else {
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.StartTime = StartTime_field.Time;
      }
      m_startEnabled = true;
    }

    private void TcC_EndTimeSetByUser(object sender, EventArgs e)
    {
      if (!EndTimecodeEnabled.IsChecked.Value) {
        EndTimecodeEnabled.IsChecked = true;
      } else {
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.EndTime = EndTime_field.Time;
      }
      m_endEnabled = true;
    }

    private void StartTimeCheckedChanged(object sender, RoutedEventArgs e)
    {
      if (StartTimecodeEnabled.IsChecked.Value)
      {
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.StartTime = StartTime_field.Time;
        m_startEnabled = true;
        if (FrameWork.Versions.CLR.Access.Setting("/features/auto_record_and_stream").Equals("true"))
          Start_Automatic_stack.Visibility = System.Windows.Visibility.Visible;
      }
      else
      {
        // TimeSpan.MinValue is written as the start time when the start time is disabled.
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.StartTime = TimeSpan.MinValue;
        m_startEnabled = false;
        // The stack is collapsed whatever the feature setting is, but it is shown only when the
        // feature is "true".
        Start_Automatic_stack.Visibility = System.Windows.Visibility.Collapsed;
      }
    }

    private void EndTimeCheckedChanged(object sender, RoutedEventArgs e)
    {
      if (EndTimecodeEnabled.IsChecked.Value)
      {
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.EndTime = EndTime_field.Time;
        m_endEnabled = true;
        if (FrameWork.Versions.CLR.Access.Setting("/features/auto_record_and_stream").Equals("true"))
          End_Automatic_stack.Visibility = System.Windows.Visibility.Visible;
      }
      else
      {
        Framework.UI.Video.MasterTimecode.CurrentMasterTimecode.EndTime = TimeSpan.MinValue;
        m_endEnabled = false;
        End_Automatic_stack.Visibility = System.Windows.Visibility.Collapsed;
      }
    }

    private void FireEvent(int ec)
    {
      // The delegate is copied to a local first, so an unsubscribe between the null check and the
      // call cannot cause a call on null.
      EventHandler<TcConfigEventArgs> deleg = TcConfigUpdate;
      if (null != deleg)
       deleg(this, new TcConfigEventArgs(ec));
    }

    private void OnSourceComboOpened(object sender, EventArgs e)
    {
      ExternalAudioTimeCodeController?.RefreshSourceList();
    }
  }

  public class TcConfigEventArgs : EventArgs
  {
    /// <summary>
    /// Holds the event code; in TcConfigUpdate events raised by TimecodeConfig, bit 0 is the on or
    /// off state and the remaining bits pick the event kind.
    /// </summary>
    public readonly int whatEvent;

    public TcConfigEventArgs(int x)
    {
      whatEvent = x;
    }
  }
}
