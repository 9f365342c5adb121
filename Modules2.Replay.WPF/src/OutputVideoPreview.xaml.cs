/*
 * Turns playback-status XML into a locked snapshot of playback state, and drives a preview
 * control's heads-up display (HUD) from three models. PlaybackProgress.Update parses every
 * attribute into locals and then publishes them in one locked block, so CopyTo hands other code a
 * consistent copy. OutputVideoPreview gets its models through the nested OutputVideoPreviewModels,
 * whose setters move event subscriptions to the new model and force a full redraw. Model events
 * come back to the control's handlers, which set dirty flags and schedule one UpdateView on the
 * control's dispatcher thread. UpdateView redraws only the timecode, control and transport areas
 * whose flags are set, clears those flags, and then calls the base view update.
 */
using Framework.UI;
using Framework.UI.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Holds the latest playback position and item details. Update writes all fields inside
    /// lock(this) and CopyTo reads them inside the same lock.
    /// </summary>
    public class PlaybackProgress
    {
        public double m_speed;
        /// <summary>
        /// Stays -1 until an Update finds a proj_id attribute, and becomes -1 again when one
        /// arrives without it.
        /// </summary>
        public int m_project_id = -1;
        public long m_project_time;
        public long m_project_length;
        public int m_item_id = -1;
        public int m_item_camera_angle;
        /// <summary>
        /// -1 is also the value Update stores when aux_stream_num is absent.
        /// </summary>
        public int m_item_thumb_angle = -1;
        public double m_item_frame_rate = 29.97002997002997;
        /// <summary>
        /// Seconds since midnight taken from the item's timecode ticks, or -1 when file_tc is
        /// missing or out of range.
        /// </summary>
        public double m_item_time;
        public bool m_b_localized;
        public bool m_b_media_missing;
        /// <summary>
        /// Each (int?) or (long?) cast on an XAttribute yields null when the attribute is absent,
        /// and the ?? supplies a default. A present but unparsable value throws FormatException
        /// before anything is stored. All values go into locals first and are assigned together
        /// under the lock, so a reader never sees half of one update.
        /// </summary>
        public void Update(XElement a_tree, App the_app)
        {
            // The speed is a ratio of two attributes. A missing numerator gives speed 0 and a
            // missing denominator gives 1. For example, num 1 and den 2 give 0.5, and num -2 with
            // den 1 gives -2.0. Because the division is in double, a den of 0 gives infinity or
            // NaN instead of an exception.
            int inum = ((int?)a_tree.Attribute("speed_num")) ?? 0;
            int iden = ((int?)a_tree.Attribute("speed_den")) ?? 1;
            double speed = (double)inum / (double)iden;

            int proj_id = ((int?)a_tree.Attribute("proj_id")) ?? -1;
            long proj_time = ((long?)a_tree.Attribute("project_time")) ?? 0;
            long proj_len = ((long?)a_tree.Attribute("project_len")) ?? 0;

            int item_id = ((int?)a_tree.Attribute("file_id")) ?? -1;
            int item_cam = ((int?)a_tree.Attribute("stream_num")) ?? 0;
            int item_thumb = ((int?)a_tree.Attribute("aux_stream_num")) ?? -1;

            // The frame rate starts from the application settings, or from the fixed fallback when
            // there are no settings.
            double item_fr = the_app.Settings != null ? the_app.Settings.FrameRate : 29.97002997002997;
            // The defaults of 1 and 0 are chosen to fail the test below, so the settings rate is
            // kept unless the file gives a usable ratio. For example, 30000/1001 gives about 29.97
            // and 25/1 gives 25, while a numerator of 1 is ignored.
            int inum_file_frame_rate = ((int?)a_tree.Attribute("file_fr_num")) ?? 1;
            int iden_file_frame_rate = ((int?)a_tree.Attribute("file_fr_den")) ?? 0;
            if (inum_file_frame_rate > 1 && iden_file_frame_rate > 0)
                item_fr = (double)inum_file_frame_rate / (double)iden_file_frame_rate;

            double item_time = -1;
            long item_tc = ((long?)a_tree.Attribute("file_tc")) ?? -1;
            // The range check keeps the DateTime constructor from throwing on negative or
            // too-large ticks. The missing-attribute default of -1 fails it, so item_time stays
            // -1.
            if (item_tc >= 0 && item_tc < DateTime.MaxValue.Ticks)
            {
                // Only the time of day is kept and the date part of the ticks is dropped. For
                // example, ticks for 01:02:03.500 give 3600 + 120 + 3 + 0.5 = 3723.5 seconds.
                DateTime dt = new DateTime(item_tc, DateTimeKind.Local);
                item_time = dt.Second + dt.Minute * 60 + dt.Hour * 60 * 60;
                item_time += (double)dt.Millisecond / 1000;
            }

            // Only bit 0 of each flag attribute counts. For example, "3" gives true and "2" gives
            // false.
            int all_items = ((int?)a_tree.Attribute("localized")) ?? 0;
            bool b_loc = (all_items & 1) != 0;
            all_items = ((int?)a_tree.Attribute("media_missing")) ?? 0;
            bool b_miss = (all_items & 1) != 0;

            lock (this)
            {
                m_speed = speed;
                m_project_id = proj_id;
                m_project_time = proj_time;
                m_project_length = proj_len;
                m_item_id = item_id;
                m_item_camera_angle = item_cam;
                m_item_thumb_angle = item_thumb;
                m_item_frame_rate = item_fr;
                m_item_time = item_time;
                m_b_localized = b_loc;
                m_b_media_missing = b_miss;
            }
        }

        /// <summary>
        /// Copies every field while holding this object's lock, so rhs gets values from a single
        /// Update. The lock of rhs itself is not taken.
        /// </summary>
        public void CopyTo(PlaybackProgress rhs)
        {
            lock (this)
            {
                rhs.m_speed = m_speed;
                rhs.m_project_id = m_project_id;
                rhs.m_project_time = m_project_time;
                rhs.m_project_length = m_project_length;
                rhs.m_item_id = m_item_id;
                rhs.m_item_camera_angle = m_item_camera_angle;
                rhs.m_item_thumb_angle = m_item_thumb_angle;
                rhs.m_item_frame_rate = m_item_frame_rate;
                rhs.m_item_time = m_item_time;
                rhs.m_b_localized = m_b_localized;
                rhs.m_b_media_missing = m_b_media_missing;
            }
        }
    }
    
    /// <summary>
    /// This is a custom WPF control that contains a preview area, a heads-up display
    /// showing the output state and a configuration button.
    /// </summary>
    public partial class OutputVideoPreview : PreviewWindow
    {
        /// <summary>
        /// Created in the constructor with no models attached. Assigning its Main, Output and Hud
        /// properties connects this control to model events.
        /// </summary>
        private OutputVideoPreviewModels m_Models;

        // Dirty flags used to control the view update
        private bool m_TimeCodeUpdate;
        /// <summary>
        /// Set by the model event handlers, possibly off the UI thread, and cleared by UpdateView
        /// once the matching area has been redrawn.
        /// </summary>
        private bool m_ControlUpdate;
        private bool m_SpeedUpdate;
        private bool m_TransportUpdate;
        /// <summary>
        /// True from the time an update is scheduled until UpdateView starts. While it is true,
        /// later events only set their flags and do not queue another dispatcher call, and the
        /// single pending pass picks up all of them.
        /// </summary>
        private bool m_DispatcherCalled;

        // Visual cached elements for speed
        private FrameworkElement m_PreviewArea;
        /// <summary>
        /// Null when the template has no HudGrid element. UpdateCaseDisplayView uses it without a
        /// check.
        /// </summary>
        private FrameworkElement m_HudArea;
        private ToggleButton m_ConfigurationButton;
        /// <summary>
        /// TryFindResource returns null when a storyboard key is not found, so both storyboard
        /// properties can be null.
        /// </summary>
        private Storyboard m_MouseEnterStoryboard;
        private Storyboard m_MouseLeaveStoryboard;

        /// <summary>
        /// Does this output currently have control?
        /// </summary>
        public bool HasControl
        {
            // Defaults to true through the metadata below. Once a Main model is attached, the
            // control pass in UpdateView sets it from the model.
            get { return (bool)GetValue(HasControlProperty); }
            set { SetValue(HasControlProperty, value); }
        }
        public static readonly DependencyProperty HasControlProperty =
            DependencyProperty.Register("HasControl", typeof(bool),
                typeof(OutputVideoPreview), new PropertyMetadata(true));

        /// <summary>
        ///     The Label property defines the text that of this output.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string),
            typeof(OutputVideoPreview),  new FrameworkPropertyMetadata(string.Empty));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run before the FindName calls, or the named elements would not
        /// be found. The constructor subscribes to application settings so that changing the tally
        /// option re-evaluates this output's tally.
        /// </summary>
        public OutputVideoPreview()
        {
            InitializeComponent();

            SerializedSettings app_settings = SerializedSettings.Instance;
            if (app_settings != null)
            {
                app_settings.PropertyChanged += OnAppOptionsChanged;
            }

            // Cache common named visual elements
            m_PreviewArea =  FindName("PreviewGrid") as FrameworkElement;
            // Falls back to the control itself so PreviewArea is never null, even when the
            // template has no PreviewGrid element.
            if (m_PreviewArea == null)
            { 
                m_PreviewArea = this;
            }

            m_HudArea = FindName("HudGrid") as FrameworkElement;
            m_ConfigurationButton = FindName("ConfigGearToggleButton") as ToggleButton;

			m_MouseEnterStoryboard = TryFindResource("MouseEnter_GearToggle") as Storyboard;
			m_MouseLeaveStoryboard = TryFindResource("MouseExit_GearToggle") as Storyboard;

			// The models holder is built after the cached elements because its setters later call
			// UpdateView, which uses those elements.
			m_Models = new OutputVideoPreviewModels(this);

            // Initialize Update flags
            m_TimeCodeUpdate = false;
            m_ControlUpdate = false;
            m_SpeedUpdate = false;
            m_TransportUpdate = false;
            m_DispatcherCalled = false;

            // Initially the windows should show no control.
            ControlMode.Text = string.Empty;

            // Connect up the event handlers for the sub-controls
            SetSubControlEvents();
        }

        public override FrameworkElement PreviewArea
        {
            get { return m_PreviewArea; }
        }

        public override FrameworkElement HudArea
        {
            get { return m_HudArea; }
        }

        public override ToggleButton ConfigurationButton
        {
            get { return m_ConfigurationButton; }
        }

        public override Storyboard MouseEnterStoryboard
        {
            get { return m_MouseEnterStoryboard; }
        }

        public override Storyboard MouseLeaveStoryboard
        {
            get { return m_MouseLeaveStoryboard; }
        }

        public OutputVideoPreviewModels Models
        {
            get { return m_Models; }
        }

        /// <summary>
        /// What is the output number.  A 0-based index into the output
        /// collection for the system.
        /// </summary>
        public int OutputNumber { get; set; }

        /// <summary>
        /// Assist in collapsing all the collapsible controls.
        /// </summary>
        public override bool GetCollapsibleControls(List<string> names)
        {
            // Appends these nine element names without checking for duplicates already in the
            // list, and always reports success.
            string[] namesNeeded = 
            {
                "ControlMode",
                "DisplayNameControl",
                "DisplayNameControlText",
                "DelayedTimecode",
                "CurrentTimecode",
                "TransportMode",
                "OutputMemo",
                "OutputMode",
                "TbarSpeed"
            };
            names.AddRange(namesNeeded);
            return true;
        }

        /// <summary>
        /// updateAll redraws all three areas, and otherwise only the areas whose dirty flags are
        /// set. m_DispatcherCalled is cleared first, so a model change that arrives during this
        /// pass schedules a new one. If the base Model is null, the method returns before clearing
        /// any flags, so the pending work survives until a later call.
        /// </summary>
        protected override void UpdateView(bool updateAll)
        {
            m_DispatcherCalled = false;

            // Validate Model being available
            if (Model == null)
                return;

            // Timecode Area
            if (updateAll || m_TimeCodeUpdate)
            {
                // In live mode the timecode shows the length of the last recording. If Main is
                // null, rec_last_length keeps its initial 0 and the display reads zero.
                if ((m_Models.Output != null) && (m_Models.Output.ActiveMode == OutputModel.Mode.eLive))
                {
                    DelayedTimecode.Visibility = System.Windows.Visibility.Collapsed;
                    TbarSpeed.Visibility = System.Windows.Visibility.Collapsed;

                    int rec_state;
                    double rec_last_start, rec_last_length = 0;
                    if (m_Models.Main != null)
                        m_Models.Main.GetRecordingStatus(out rec_state, out rec_last_start, out rec_last_length);
                    // Uses the current item's frame rate when a HUD model exists, and the project
                    // rate otherwise.
                    double fr = (m_Models.Hud != null) ? m_Models.Hud.CurrentItemFrameRate : m_Models.ProjectFrameRate;
                    CurrentTimecode.Text = TimeCodeUtilities.ConvertSecondsToString(rec_last_length, fr);

                    // Each branch here only makes the timecode visible while the HUD is shown.
                    // Nothing in this method hides CurrentTimecode.
                    if (Model.IsHudVisible)
                    {
                        CurrentTimecode.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else if ((m_Models.Main != null) && (m_Models.Output != null) && (m_Models.Hud != null) && m_Models.Output.ActiveMode == OutputModel.Mode.eDelayed)
                {
                    CurrentTimecode.Text = TimeCodeUtilities.ConvertSecondsToString(m_Models.Hud.CurrentItemTimecode, m_Models.Hud.CurrentItemFrameRate);
                    DelayedTimecode.Visibility = System.Windows.Visibility.Collapsed;

                    if (Model.IsHudVisible)
                    {
                        CurrentTimecode.Visibility = System.Windows.Visibility.Visible;
                        TbarSpeed.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else if (m_Models.Hud != null)
                {
                    // are we showing the delayed timecode field
                    if (m_Models.Output != null)
                    {
                        if (Model.IsHudVisible)
                        {
                            TbarSpeed.Visibility = System.Windows.Visibility.Visible;
                        }

                        // Example: ProjectTime 50 and ProjectEnd 60 give a remaining time of 10 s
                        // with the SymRemove prefix, and the progress bars show 50/60 ≈ 0.83. At
                        // time 65 the text is 5 s with the SymbAdd prefix. An end of 0 gives 0
                        // progress, and a negative end hides the delayed timecode.
                        double currentTime = m_Models.Hud.ProjectTime;
                        double endTime = m_Models.Hud.ProjectEnd;
                        if (endTime >= 0)
                        {
                            if (currentTime <= endTime)
                            {
                                double timeRemaining = endTime - currentTime;
                                DelayedTimecode.Text = LocalizedString.GetStringResource("SymRemove") +
                                                       TimeCodeUtilities.ConvertSecondsToString(timeRemaining, m_Models.ProjectFrameRate).Trim();
                            }
                            else
                            {
                                double timeAfterEnd = currentTime - endTime;
                                DelayedTimecode.Text = LocalizedString.GetStringResource("SymbAdd") +
                                                       TimeCodeUtilities.ConvertSecondsToString(timeAfterEnd, m_Models.ProjectFrameRate).Trim();
                            }
                            Clip_Progress.Value = Playlist_Progress.Value = ((endTime != 0) ? (currentTime / endTime) : 0);

                            if (Model.IsHudVisible)
                            {
                                DelayedTimecode.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                        else
                        {
                            DelayedTimecode.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    // and show the current output timecode
                    CurrentTimecode.Text = TimeCodeUtilities.ConvertSecondsToString(m_Models.Hud.CurrentItemTimecode, m_Models.Hud.CurrentItemFrameRate);

                    if (Model.IsHudVisible)
                    {
                        CurrentTimecode.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                // Cleared even when no branch above ran, for example when Hud is null, so that
                // change is not retried until another event or a full update.
                m_TimeCodeUpdate = false;
            }

            // Control Area
            if (updateAll || m_ControlUpdate)
            {
                if (m_Models.Main != null)
                {
                    // This output has control either when all outputs are synchronized or when it
                    // is the active output.
                    HasControl = (m_Models.Main.SynchronizedOutputs || (OutputNumber == m_Models.Main.ActiveOutput));
                    if (Model.IsHudVisible && HasControl)
                    {
                        ControlMode.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        ControlMode.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // The linked border marks only the active output, and only while outputs are
                    // synchronized and the HUD is visible.
                    if (m_Models.Main.SynchronizedOutputs && Model.IsHudVisible && (OutputNumber == m_Models.Main.ActiveOutput))
                    {
                        Linked_Border.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        Linked_Border.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    // Cleared only when Main exists, so a control change stays pending until a
                    // Main model is attached.
                    m_ControlUpdate = false;
                }
            }

            // Output and Transport Area
            if (updateAll || m_SpeedUpdate || m_TransportUpdate)
            {
                if (m_Models.Output != null)
                {
                    if (m_Models.Output.ActiveMode == OutputModel.Mode.eLive)
                    {
                        OutputMode.Visibility = System.Windows.Visibility.Collapsed;
                        OutputMode.Text = string.Empty;
                        OutputMemo.Visibility = System.Windows.Visibility.Visible;

                        // In live mode the memo is rebound on every pass so it follows the live
                        // camera's input name.
                        UpdateOutputMemoTextBindingOnLive();
                    }
                    else if (m_Models.Output.ActiveMode == OutputModel.Mode.eDelayed)
                    {
                        OutputMode.Visibility = System.Windows.Visibility.Collapsed;
                        OutputMode.Text = string.Empty;
                        OutputMemo.Visibility = System.Windows.Visibility.Collapsed;
                        OutputMemo.Text = string.Empty;
                        Live_Indicator.Visibility = System.Windows.Visibility.Visible;
                        PlayList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        ClipList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        Playlist_Progress.Visibility = System.Windows.Visibility.Collapsed;
                        Clip_Progress.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (m_Models.Output.ActiveMode == OutputModel.Mode.eClips)
                    {
                        // Assigning Text directly here replaces any binding that the live branch
                        // put on OutputMemo.
                        OutputMemo.Text = (m_Models.Hud != null) ? m_Models.Hud.CurrentItemLabel : "";
                        Live_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        PlayList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        Playlist_Progress.Visibility = System.Windows.Visibility.Collapsed;
                        ClipList_Indicator.Visibility = System.Windows.Visibility.Visible;
                        Clip_Progress.Visibility = System.Windows.Visibility.Visible;
                        if (Model.IsHudVisible)
                        {
                            OutputMode.Visibility = System.Windows.Visibility.Visible;
                            OutputMemo.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    else if (m_Models.Output.ActiveMode == OutputModel.Mode.ePlaylist)
                    {
                        OutputMemo.Text = (m_Models.Hud != null) ? m_Models.Hud.CurrentItemLabel : "";
                        Live_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        PlayList_Indicator.Visibility = System.Windows.Visibility.Visible;
                        Playlist_Progress.Visibility = System.Windows.Visibility.Visible;
                        ClipList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                        Clip_Progress.Visibility = System.Windows.Visibility.Collapsed;
                        if (Model.IsHudVisible)
                        {
                            OutputMode.Visibility = System.Windows.Visibility.Visible;
                            OutputMemo.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }

                // if in live mode, update and leave.  The live state overrides the HUD model.
                if ((m_Models.Output != null) && (m_Models.Output.ActiveMode == OutputModel.Mode.eLive))
                {
                    TransportMode.Text = LocalizedString.GetStringResource("LiveAllCaps");
                    Live_Indicator.Visibility = System.Windows.Visibility.Visible;
                    PlayList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                    ClipList_Indicator.Visibility = System.Windows.Visibility.Collapsed;
                    Playlist_Progress.Visibility = System.Windows.Visibility.Collapsed;
                    Clip_Progress.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (m_Models.Output != null && m_Models.Hud != null)
                {
                    // The speed is shown as a whole percentage. For example, 0.5 gives 50 and is
                    // displayed as "50%". Convert.ToInt32 rounds halves to even, so 0.125 gives
                    // 12.
                    int tbarSpeed = System.Convert.ToInt32(m_Models.Hud.PlaybackSpeed * 100);
                    TbarSpeed.Text = string.Format("{0:D}%", tbarSpeed);

                    if (m_Models.Output.ActiveMode == OutputModel.Mode.eDelayed)
                    {
                        TransportMode.Text = LocalizedString.GetStringResource("DelayedAllCaps");
                    }
                    else if ((m_Models.Hud.PlaybackState == HeadsUpDisplayModel.PBStateEnum.ePlay) && (0 != tbarSpeed))
                    {
                        TransportMode.Text = "";
                    }
                    else if (m_Models.Hud.PlaybackState == HeadsUpDisplayModel.PBStateEnum.eShuttle)
                    {
                        TransportMode.Text = string.Format("SHUTTLE: {0:D}%", tbarSpeed);
                    }
                    else
                    {
                        TransportMode.Text = "";
                    }
                }
                // Both transport flags are cleared even when Output is null and nothing above was
                // drawn.
                m_TransportUpdate = false;
                m_SpeedUpdate = false;
            }

            // Call Base View Update
            base.UpdateView(updateAll);
        }

        /// <summary>
        /// Binds the memo text to the name of the live camera's input on the application window.
        /// For example, LiveCamera 2 gives the path "InputPreviewModels[2].Name". When the current
        /// application is not of type App, the existing text or binding is left as it is.
        /// </summary>
        private void UpdateOutputMemoTextBindingOnLive()
        {
            App the_app = System.Windows.Application.Current as App;
            if (the_app != null)
            {
                int live_cam = (m_Models.Output != null) ? m_Models.Output.LiveCamera : 0;
                Binding binding = new Binding("InputPreviewModels[" + live_cam + "].Name");
                binding.Source = the_app.Window;
                binding.Mode = BindingMode.OneWay;
                binding.Converter = null;

                BindingOperations.SetBinding(OutputMemo, TextBlock.TextProperty, binding);
            }
        }

        /// <summary>
        /// Sets the coalescing flag, then either redraws at once when already on the control's
        /// thread or queues the redraw at Render priority. On the synchronous path, UpdateView
        /// clears the flag again immediately.
        /// </summary>
        private void UpdateViewFromPropertyChange()
        {
            m_DispatcherCalled = true;
            if (Dispatcher.Thread == System.Threading.Thread.CurrentThread)
                UpdateView(false);
            else
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render,
                    new Action(() => UpdateView(false) )
                    );
        }

        /// <summary>
        /// This method hooks to the Main Model on a property changed event.  The individual
        /// properties are scrutinized to resolve the needed updates
        /// </summary>
        /// <param name="sender">The MainModel issuing the property changed command.</param>
        /// <param name="e">The properity that changed and updating information.</param>
        private void OnMainModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || m_Models.Main == null)
            {
                return;
            }

            bool updateRequested = false;

            if (e.PropertyName == "ActiveOutput" || e.PropertyName == "SynchronizedOutputs")
            {
                m_ControlUpdate = updateRequested = true;
            }
            else if (m_Models.Output != null && e.PropertyName == "TotalSecondsRecorded")
            {
                // Update timecode when the output is in live or delayed mode
                if (m_Models.Output.ActiveMode == OutputModel.Mode.eLive ||
                    m_Models.Output.ActiveMode == OutputModel.Mode.eDelayed)
                {
                        m_TimeCodeUpdate = updateRequested = true;
                }
            }

            if (updateRequested && !m_DispatcherCalled)
                UpdateViewFromPropertyChange();
        }

        /// <summary>
        /// A mode or live-camera change can alter both the timecode source and the transport text,
        /// so both flags are set. A tally change is applied at once on the calling thread and does
        /// not schedule a view pass.
        /// </summary>
        private void OnOutputModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || m_Models.Output == null)
            {
                return;
            }

            bool updateRequested = false;
            if (e.PropertyName == "ActiveMode" || e.PropertyName == "LiveCamera")
            {
                m_TimeCodeUpdate = updateRequested = true;
                m_TransportUpdate = true;
            }
            else if (e.PropertyName == "TallyFlags")
            {
                // If the sender is not an OutputModel, the cast gives null and UpdateTally changes
                // nothing.
                UpdateTally(sender as OutputModel);
            }

            if (updateRequested && !m_DispatcherCalled)
                UpdateViewFromPropertyChange();
        }

        /// <summary>
        /// If the Tally option is turned on/off, then update this control accordingly.
        /// </summary>
        private void OnAppOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the TallyOutputs option matters here. It re-evaluates the tally against the
            // currently attached output model.
            if (e.PropertyName == "TallyOutputs")
            {
                UpdateTally(m_Models.Output);
            }
        }

        /// <summary>
        /// Update the local Tally
        /// </summary>
        public void UpdateTally(OutputModel outputModel)
        {
            SerializedSettings settings = SerializedSettings.Instance;
            if (settings != null && outputModel != null)
            {
                if (settings.TallyOutputs)
                {
                    if (outputModel.OnPreview)
                    {
                        Model.LiveOn = (outputModel.OnProgram) ? 2 : 0;
                    }
                    else if (outputModel.OnProgram)
                    {
                        Model.LiveOn = 1;
                    }
                    else
                        Model.LiveOn = -1;
                }
                else
                    Model.LiveOn = -1;
            }
        }

        /// <summary>
        /// We need to turn off the hud area when assigned to the case output window
        /// </summary>
        public void UpdateCaseDisplayView()
        {
            if (this.IsCaseDisplay)
            {
                int definitions = this.OutputPreviewGrid.RowDefinitions.Count;
                Grid.SetRowSpan(m_PreviewArea, definitions);
                m_HudArea.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This method hooks to the HUD property change event
        /// </summary>
        /// <param name="sender">The HUD Model issuing the update.</param>
        /// <param name="e">The updating information.</param>
        private void OnHudModelPropertyChanged(object sender, EventArgs e)
        {
            if (m_Models.Hud == null)
            {
                return;
            }

            m_TimeCodeUpdate = m_SpeedUpdate = m_TransportUpdate = true;

            if (!m_DispatcherCalled)
                UpdateViewFromPropertyChange();
        }

        /// <summary>
        /// Owns the references to the three models and their event subscriptions. Each event is
        /// forwarded to the private handlers of the parent control, which is allowed because this
        /// class is nested inside it. The project frame rate is read once, at construction.
        /// </summary>
        public class OutputVideoPreviewModels
        {
            private readonly double m_ProjectFrameRate;
            private OutputVideoPreview m_Parent;
            private MainModel m_MainModel;
            private OutputModel m_OutputModel;
            private HeadsUpDisplayModel m_HudModel;

            public OutputVideoPreviewModels(OutputVideoPreview parent)
            {
                m_Parent = parent;
                App the_app = System.Windows.Application.Current as App;
                if ((the_app != null) && (the_app.Settings != null))
                {
                    m_ProjectFrameRate = the_app.Settings.FrameRate;
                }
                else
                {
                    m_ProjectFrameRate = 29.97002997002997;
                }
            }

            /// <summary>
            /// Detaches whichever of the three forwarding handlers are still attached to their
            /// models.
            /// </summary>
            ~OutputVideoPreviewModels()
            {
                if (m_MainModel != null)
                {
                    m_MainModel.PropertyChanged -= OnMainModelPropertyChanged;
                }
                if (m_OutputModel != null)
                {
                    m_OutputModel.PropertyChanged -= OnOutputModelPropertyChanged;
                }
                if (m_HudModel != null)
                {
                    m_HudModel.UpdatedEvent -= OnHudModelPropertyChanged;
                }
            }

            public double ProjectFrameRate
            {
                get
                {
                    return m_ProjectFrameRate;
                }
            }

            /// <summary>
            /// Setting the same instance does nothing. Otherwise the setter unsubscribes from the
            /// old model and subscribes to the new one, and triggers a full redraw only for a
            /// non-null value. Setting null leaves the view as it was last drawn.
            /// </summary>
            public MainModel Main
            {
                get
                {
                    return m_MainModel;
                }

                set
                {
                    // ignore a like update
                    if (m_MainModel == value)
                    {
                        return;
                    }

                    // Disconnect
                    if (m_MainModel != null)
                    {
                        m_MainModel.PropertyChanged -= OnMainModelPropertyChanged;
                    }

                    // Tie to the new configuration
                    m_MainModel = value;
                    if (m_MainModel != null)
                    {
                        m_MainModel.PropertyChanged += OnMainModelPropertyChanged;
                        m_Parent.UpdateView(true);
                    }
                }
            }

            /// <summary>
            /// Works like Main, and also always re-evaluates the tally for the new value. For a
            /// null value that call changes nothing.
            /// </summary>
            public OutputModel Output
            {
                get
                {
                    return m_OutputModel;
                }
                set
                {
                    // ignore a like update
                    if (m_OutputModel == value)
                    {
                        return;
                    }

                    // Disconnect
                    if (m_OutputModel != null)
                    {
                        m_OutputModel.PropertyChanged -= OnOutputModelPropertyChanged;
                    }

                    // Tie to the new configuration
                    m_OutputModel = value;
                    if (m_OutputModel != null)
                    {
                        m_OutputModel.PropertyChanged += OnOutputModelPropertyChanged;
                        m_Parent.UpdateView(true);
                    }
                    m_Parent.UpdateTally(value);
                }
            }

            /// <summary>
            /// Works like Main, but listens to the HUD's UpdatedEvent rather than PropertyChanged.
            /// </summary>
            public HeadsUpDisplayModel Hud
            {
                get
                {
                    return m_HudModel;
                }
                set
                {
                    // ignore a like update
                    if (m_HudModel == value)
                    {
                        return;
                    }

                    // Disconnect
                    if (m_HudModel != null)
                    {
                        m_HudModel.UpdatedEvent -= OnHudModelPropertyChanged;
                    }

                    // Tie to the new configuration
                    m_HudModel = value;
                    if (m_HudModel != null)
                    {
                        m_HudModel.UpdatedEvent += OnHudModelPropertyChanged;
                        m_Parent.UpdateView(true);
                    }
                }
            }

            /// <summary>
            /// Each of these forwarders passes the original sender and arguments straight to the
            /// matching handler on the parent.
            /// </summary>
            private void OnMainModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                m_Parent.OnMainModelPropertyChanged(sender, e);
            }

            private void OnOutputModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                m_Parent.OnOutputModelPropertyChanged(sender, e);
            }

            private void OnHudModelPropertyChanged(object sender, EventArgs e)
            {
                m_Parent.OnHudModelPropertyChanged(sender, e);
            }
        }
    }
}
