/*
 * Handles several main-window tasks: toggling the angle-preview menu item, and keeping
 * RenderClipAnglePreviews in step with that item and the first VGA screen. The property's changes
 * are passed on to the controller. It also turns a production-clock combo box choice into a
 * master_clock_update command and exposes the switcher preview and container handles from the
 * model. It drives the macro toggle's playing/recording indicator and its storyboards as well. The
 * menu toggle feeds the multibinding built in SetupRenderClipAnglePreviewsBinding, whose result
 * sets the property and so reaches OnRenderClipAnglePreviewsChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;
using Framework.UI;
using Framework.UI.Video;
using Components.UI.Config;
using Components.UI.WindowedControls;
using Components.UI.Controls;  // for ChildTab, ControlsHelper
using System.Windows.Controls.Primitives;
using Components.UI.FileBrowsers;
using System.Xml.Linq;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using System.Windows.Interop;
using Components.UI;




namespace Modules2.Replay.WPF
{
    public partial class MainWindow : Window,  INotifyPropertyChanged, ControlsHelper.IHasSwitcherHwnd
    {

        public static RoutedCommand AddToSocialMediaCommand = new RoutedCommand();

        #region attributes

        static float   _DefaultOutputGaindB            = 20.00f;
        
        /// <summary>
        /// Computed once at type initialization from Windows Forms metrics. The width is eight
        /// border thicknesses; the height is eight thicknesses plus the caption bar. With a 2-pixel
        /// border and a 23-pixel caption that gives 16 and 39.
        /// </summary>
        static readonly int DEVMODE_WINDOWBORDER_WIDTH = System.Windows.Forms.SystemInformation.Border3DSize.Width * 8;
        static readonly int DEVMOVE_WINDOWBORDER_HEIGHT = System.Windows.Forms.SystemInformation.Border3DSize.Height * 8 + System.Windows.Forms.SystemInformation.CaptionHeight;

        #endregion

		#region show angle previews menu

		/// <summary>
		/// Handles the ShowAnglePreview shortcut trigger.
		/// </summary>
		/// <param name="sender">The shortcut source.</param>
		/// <param name="e">The shortcut arguments.</param>
		private void OnShowAnglePreviewTriggered(object sender, Components.UI.Shortcuts.ShortcutEventArgs e)
		{
			// The item may not exist yet, and a disabled Thumbs feature leaves it unchanged. Once
			// toggled, the new IsChecked value also reaches RenderClipAnglePreviews through its
			// binding.
			MenuItem menuItem = this.ShowAnglePreview;
			if (menuItem == null)
			{
				return;
			}

            // If Thumbs feature is disabled, then exit
            if ( ! m_controller_main.GetSwitcherConfig().ThumbsPreviewFeature )
                return;

            // toggle the checked state / and update controller feature

			menuItem.IsChecked = !menuItem.IsChecked;
            ShowAnglePreviews();
		}

		#endregion

        #region render clip anglepreviews
        /// <summary>
        /// Changes made before m_controller_main is set are ignored, and this callback does not
        /// resend them later.
        /// </summary>
        private static void OnRenderClipAnglePreviewsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow window = d as MainWindow;
            if (window == null || window.m_controller_main == null)
            {
                return;
            }

            window.m_controller_main.EnableClipAnglePreviewRendering(window.RenderClipAnglePreviews);
        }

        /// <summary>
        /// Defaults to true and reports every change through the callback above.
        /// </summary>
        public static readonly DependencyProperty RenderClipAnglePreviewsProperty =
                    DependencyProperty.Register("RenderClipAnglePreviews", typeof(bool), typeof(MainWindow),
                    new UIPropertyMetadata(true, new PropertyChangedCallback(OnRenderClipAnglePreviewsChanged)));

        public bool RenderClipAnglePreviews
        {
            get
            {
                return (bool)this.GetValue(RenderClipAnglePreviewsProperty);
            }
            set
            {
                this.SetValue(RenderClipAnglePreviewsProperty, value);
            }
        }

        /// <summary>
        /// Combines the menu item's IsChecked and the first VGA screen's ContainsClipAnglePreviews
        /// through MultibindingOrConverter. Being one-way, the property only receives values and
        /// never writes back to either source.
        /// </summary>
        private void SetupRenderClipAnglePreviewsBinding()
        {

            MultiBinding mb = new MultiBinding
            {
                Converter = new Framework.UI.Converters.MultibindingOrConverter(),
                Mode = BindingMode.OneWay,
            };

            Binding bindingToMenuItem = new Binding("IsChecked")
            {
                Mode = BindingMode.OneWay,
                Source = this.ShowAnglePreview,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };

            mb.Bindings.Add(bindingToMenuItem);

            // The screen is picked once, when this method runs; screens added to m_VgaScreenList
            // later are not tracked by this binding.
            Binding bindingToVgaScreen = new Binding("ContainsClipAnglePreviews")
            {
                Mode = BindingMode.OneWay,
                Source = this.m_VgaScreenList.Count > 0 ? this.m_VgaScreenList[0] : null,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };

            mb.Bindings.Add(bindingToVgaScreen);

            BindingOperations.SetBinding(this, RenderClipAnglePreviewsProperty, mb);
        }
        #endregion



        /// <summary>
        /// One clip-grid selection: the clip, its column, and whether the slot was empty.
        /// </summary>
        private struct ClipGridSelection
        {
            public Clip m_clip;
            public int m_col;
            public bool m_empty;
        };

        private struct PlaylistGridSelection
        {
            public PlayListItem m_item;
            public int m_col;
            public bool m_empty;
        };

        #region production clock
        /// <summary>
        /// Maps the selected text back to a ClockSourceType through its description. Only
        /// eSystemclock becomes "system_time"; every other type is sent as "embedded_input", with
        /// source_num carrying the enum's integer value.
        /// </summary>
        private void ProductionClockSourceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if ((comboBox == null) || (comboBox.SelectedItem == null))
            {
                return;
            }

            ClockSourceType clockSourceType = ProductionClockModel.GetValueFromDescription<ClockSourceType>(comboBox.SelectedItem.ToString());
            int clockSource = ((int)clockSourceType);
            string source = clockSourceType == ClockSourceType.eSystemclock ? "system_time" : "embedded_input";

            var xmlText = new XElement("master_clock_update");
            xmlText.Add(new XAttribute("source", source));
            xmlText.Add(new XAttribute("source_num", clockSource));

            // Do not transmit if switcher is inactive
            if (MasterTimecode.CurrentMasterTimecode != null)
            {
                MasterTimecode.CurrentMasterTimecode.SendXmlString("UI:command", xmlText.ToString());
            }
        }
        #endregion production clock


        private void TimecodeReferenceCheckboxClick(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Returns the windows handle for the session.
        /// </summary>
        /// <returns>The handle to the switcher window.</returns>
        public IntPtr GetSwitcherHandle()
        {
            // Returns IntPtr.Zero until the model and its switcher windows exist; otherwise casts
            // the stored HwndPreviews value.
            if (m_main_model == null || m_main_model.SwitcherDisplaySettings.SwitcherWindows == null)
			{
				return IntPtr.Zero;
			}

			return (IntPtr)m_main_model.SwitcherDisplaySettings.SwitcherWindows.HwndPreviews;
		}

		/// <summary>
		/// Gets the switcher container handle.
		/// </summary>
		/// <returns>The switcher container handle.</returns>
		public IntPtr GetContainerHandle()
		{
			// Same guard as GetSwitcherHandle, returning the container handle instead.
			if (m_main_model == null || m_main_model.SwitcherDisplaySettings.SwitcherWindows == null)
			{
				return IntPtr.Zero;
			}

			return (IntPtr)m_main_model.SwitcherDisplaySettings.SwitcherWindows.HwndContainer;
		}

        /// <summary>
        /// The file list is attached to its shortcut even without a controller; only the Matrox SDI
        /// setup needs m_controller_main.
        /// </summary>
        private void AttachFileListAndConfigureSdiOutputs()
        {
            Components.UI.VideoControls.FileList.AttachToShortcut();
            if (m_controller_main != null)
            {
                m_controller_main.ConfigureMatroxSDIOutputs();
            }
        }

        private void UpdateMacroStateIndicator()
        {
            // The template parts looked up below are resolved against Macro_Toggle, so nothing is
            // done before the window has loaded.
            if (!this.IsLoaded)
            {
                return;
            }

            // Look up the animated parts of the macro toggle template once
            if (m_MacroAnimatedStoryboard == null)
            {
                foreach (SetterBase setterBase in Macro_Toggle.Style.Setters)
                {
                    Setter setter = setterBase as Setter;
                    if (setter != null && setter.Property.Name == "Template")
                    {
                        ControlTemplate template = (ControlTemplate)setter.Value;
                        m_MacroPlayingBorder = (Border)template.FindName("IsPlaying", Macro_Toggle);
                        m_MacroRecordingBorder = (Border)template.FindName("Recording", Macro_Toggle);
                        m_Animation_Rectangle = (Border)template.FindName("Animation_Rect", Macro_Toggle);
                        m_MacroAnimatedStoryboard = (Storyboard)Macro_Toggle.FindResource("AnimateMacroBar");
                        break;
                    }
                }
            }

            if (m_MacroAnimatedStoryboard == null)
            {
                return;
            }

            bool isRecording = Components.UI.Macros.ConfigurationManager.IsRecording;
            bool isPlaying = Components.UI.Macros.ConfigurationManager.IsPlaying;
            // Recording wins over playing: with both true, the recording flag is set and the
            // playing flag cleared, giving the red bar. The storyboard starts only when leaving
            // the idle state, so later calls while active do not restart it.
            if (isPlaying | isRecording)
            {
                if (!m_IsMacrosCurrentlyPlaying && !m_IsMacrosCurrentlyRecording)
                {
                    // Starting it as controllable on m_Animation_Rectangle is what lets the Stop
                    // call below halt it.
                    m_MacroAnimatedStoryboard.Begin(m_Animation_Rectangle, true);
                }
                m_IsMacrosCurrentlyRecording = isRecording;
                m_IsMacrosCurrentlyPlaying = !isRecording & isPlaying;
            }
            else
            {
                m_IsMacrosCurrentlyPlaying = false;
                m_IsMacrosCurrentlyRecording = false;
                m_MacroAnimatedStoryboard.Stop(m_Animation_Rectangle);
            }

            m_MacroPlayingBorder.Visibility = m_IsMacrosCurrentlyPlaying ? Visibility.Visible : Visibility.Collapsed;
            m_MacroRecordingBorder.Visibility = m_IsMacrosCurrentlyRecording ? Visibility.Visible : Visibility.Collapsed;
            m_Animation_Rectangle.Visibility = (m_IsMacrosCurrentlyPlaying || m_IsMacrosCurrentlyRecording) ? Visibility.Visible : Visibility.Collapsed;

            if (m_IsMacrosCurrentlyRecording)
            {
                m_Animation_Rectangle.Background = this.FindResource("TitleBarButtonHiRed") as Brush;
            }
            else if (m_IsMacrosCurrentlyPlaying)
            {
                m_Animation_Rectangle.Background = this.FindResource("TitleBarButtonHiBlue") as Brush;
            }
            else
            {
                // Neither flag is set here, and the rectangle has just been collapsed.
                m_Animation_Rectangle.Background = Brushes.HotPink;
            }

            // The rollover storyboards follow the raw isPlaying value, not the recording-first
            // flags. So a macro that plays while recording still runs the enter animation.
            Storyboard rolloverEnter = this.FindResource("Menu_Rollover_Enter") as Storyboard;
            Storyboard rolloverExit = this.FindResource("Menu_Rollover_Exit") as Storyboard;
            if (isPlaying)
            {
                if (rolloverExit != null)
                    rolloverExit.Stop();
                if (rolloverEnter != null)
                    rolloverEnter.Begin();
            }
            else
            {
                if (rolloverEnter != null)
                    rolloverEnter.Stop();
                if (rolloverExit != null)
                    rolloverExit.Begin();
            }
        }

    }
}
