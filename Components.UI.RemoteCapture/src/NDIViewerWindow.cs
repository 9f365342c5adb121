/*
 * Partial WPF window that hosts the per-input video previews and connects them to the application
 * object m_App. It builds one ExtInputConfigViewModel per input from m_App's per-input lists and
 * fills workspace lists for the primary content container and the secondary VGAScreen. When each
 * preview loads, it is bound to the configuration entries at its switcher number. Changes to a
 * controller's selected source reach the Process…SourceChanged methods, which keep the matching
 * audio controller's follow lists and the combo format types in step with the video choice.
 * Preview options are saved to and restored from the session handler, and a 30-second timer checks
 * the drives of running recordings. Shared configuration objects are edited inside ChangeBlock
 * loops that repeat until ChangedAndSync returns true.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.Record.Drives;
using Components.UI.RemoteCapture.Workspaces;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.VideoControls.Overlay;
using FrameWork.Data;
using static FrameWork.Data.Launcher.configuration.Types;
using FrameWork.Win32Utilities;
using NewTek;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Components.UI.RemoteCapture
{
    public partial class NDIViewerWindow : Window, Workspaces.IContainer, INotifyPropertyChanged, Components.UI.Controls.ControlsHelper.IHasSwitcherHwnd
    {
        /// <summary>
        /// Horizontal allowance for the window frame: eight times the Windows Forms 3D border
        /// width, read once when the type is initialised.
        /// </summary>
        protected static readonly int DEVMODE_WINDOWBORDER_WIDTH = System.Windows.Forms.SystemInformation.Border3DSize.Width * 8;
        /// <summary>
        /// Vertical counterpart of the width above; unlike the width, it also adds the system
        /// caption height.
        /// </summary>
        protected static readonly int DEVMOVE_WINDOWBORDER_HEIGHT = System.Windows.Forms.SystemInformation.Border3DSize.Height * 8 + System.Windows.Forms.SystemInformation.CaptionHeight;

        protected const int DEVMODE_WIDTH = 1600;
        protected const int DEVMODE_HEIGHT = 1050;

        /// <summary>
        /// The Remote Capture Application
        /// </summary>
        protected RemoteCaptureApp m_App;
        /// <summary>
        /// The Remote Capture Application
        /// </summary>
        public RemoteCaptureApp theApp
        {
            get
            {
                return m_App;
            }
        }

        protected HwndSourceHook m_hwndSourceHook;
        /// <summary>
        /// ClearWindows returns at once while this is null; otherwise it empties this object's
        /// Windows list inside a change block.
        /// </summary>
        protected Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings m_SwitcherDisplaySettings;
        /// <summary>
        /// Native handle that the deferred refresh invalidates and repaints.
        /// </summary>
        protected IntPtr m_WpfWindowHwnd = IntPtr.Zero;
        /// <summary>
        /// Secondary-monitor workspaces. A preview whose workspace is in this list stores its
        /// settings under a "Secondary…" name rather than a "Primary…" one.
        /// </summary>
        protected List<WorkspaceBase> m_VgaWorkspaces = new List<WorkspaceBase>();
        /// <summary>
        /// Primary-monitor workspaces. SetDisplayWorkspace matches their Tag text against the
        /// checked primary monitor button, and preview settings in them use "Primary…" names.
        /// </summary>
        protected List<WorkspaceBase> m_InputWorkspaces = new List<WorkspaceBase>();
        /// <summary>
        /// Holds one full-frame workspace per input, plus one tagged "Net" when there is a program
        /// return. It is filled for the primary monitor and, if supported, again for the secondary
        /// one, so both sets share this list and differ only by IsPrimaryWorkspace.
        /// </summary>
        protected List<WorkspaceBase> m_FullFrameWorkspaces = new List<WorkspaceBase>();
        /// <summary>
        /// Monitor selector buttons whose Tag names the workspace to show. SetDisplayWorkspace
        /// treats a button with a null IsChecked as checked.
        /// </summary>
        protected List<RadioButton> m_PrimaryMonitorButtons = new List<RadioButton>();
        protected List<RadioButton> m_SecondaryMonitorButtons = new List<RadioButton>();
        /// <summary>
        /// Popups that are open now. It is kept current by the open and close actions registered in
        /// HandlePopupActions, so CloseAllOpenedPopups can close them.
        /// </summary>
        protected List<Popup> m_OpenedPopups = new List<Popup>();
        /// <summary>
        /// Built on the first DeferRefresh call and reused by every later call.
        /// </summary>
        protected Framework.UI.DeferredAction m_DeferredRefresh;
        /// <summary>
        /// Lock object for m_grabIncrement while either FindNextFilename overload searches for a
        /// free name.
        /// </summary>
        protected object m_SyncObject = new object();
        /// <summary>
        /// Grab-name counter that starts at 1. Both FindNextFilename overloads only ever increment
        /// it, so a new suffix is never lower than one already handed out.
        /// </summary>
        protected int m_grabIncrement = 1;
        protected MachineInfo m_MachineInfo;
        public MachineInfo MachineInfo
        {
            get { return m_MachineInfo; }
        }

        /// <summary>
        /// When true, ProcessVideoSourceChanged enables an input's network output whatever its
        /// source. When false, only a source whose DisplayCategory is "Local" enables it.
        /// </summary>
        public bool ForceEnableAllOutputs { get; set; } = false;

        /// <summary>
        /// One view model per input, in input order, so that index i holds InputNum i. Several
        /// methods index it directly with an input or preview number, which must be in range.
        /// </summary>
        protected ObservableCollection<ExtInputConfigViewModel> m_ExternalInputViewModels = new ObservableCollection<ExtInputConfigViewModel>();
        protected HeadPhoneVolumeController m_HeadPhoneVolumeController;
        public HeadPhoneVolumeController HeadPhoneVolumeController
        {
            get { return m_HeadPhoneVolumeController; }
        }

        protected AudioController m_AudioController;
        public AudioController AudioController
        {
            get { return m_AudioController; }
        }

        protected VGAScreen m_VgaScreen;
        protected ContentControl m_PrimaryInputContainer;

        /// <summary>
        /// Copied from SerializedSettings by SetUpRecordFolders and empty until then; GrabFolder
        /// below follows the same rule.
        /// </summary>
        protected string m_RecordFolder = string.Empty;
        public string RecordFolder
        {
            get { return m_RecordFolder; }
        }

        protected string m_GrabFolder = string.Empty;
        public string GrabFolder
        {
            get { return m_GrabFolder; }
        }

        protected ProcessTally m_ProcessTally;
        protected SerializedSettings m_SerializedSettings;

        public ObservableCollection<ExtInputConfigViewModel> ExternalInputViewModels
        {
            get { return m_ExternalInputViewModels; }
        }

        public SerializedSettings SerializedSettings
        {
            get { return m_SerializedSettings; }
        }

        protected DateTime m_LastWin32MouseDown = DateTime.MinValue;
        protected bool m_ShowFullFramePreview;
        protected OverlayConfigPanel m_OverlayConfigPanel;
        protected Popup m_SetupConfigPopup;
        protected MediaBrowser m_MediaBrowser;
        protected DispatcherTimer m_MouseTimer;
        /// <summary>
        /// Created by UpdateDrivesTimer. While running, it calls UpdateDrivesHandler every 30
        /// seconds at background dispatcher priority.
        /// </summary>
        protected DispatcherTimer m_updateDrivesTimer;

        public Popup SetupConfigPopup => m_SetupConfigPopup;
        public bool m_CursorHidden { get; set; } = false;
        public ContentControl PrimaryInputContainer
        {
            get { return m_PrimaryInputContainer; }
        }

        public VGAScreen SecondaryInputContainer
        {
            get { return m_VgaScreen; }
        }

        public List<WorkspaceBase> FullFrameWorkspaces
        {
            get { return m_FullFrameWorkspaces; }
        }

        public List<WorkspaceBase> InputWorkspaces
        {
            get { return m_InputWorkspaces; }
        }

        public bool ShowFullFramePreview
        {
            get
            {
                return m_ShowFullFramePreview;
            }
            set
            {
                // Assigning the current value returns early, so listeners are notified only when
                // the value really changes.
                if (m_ShowFullFramePreview == value)
                    return;

                m_ShowFullFramePreview = value;
                NotifyPropertyChanged("ShowFullFramePreview");
            }
        }

        /// <summary>
        /// Creates the headphone volume controller on the first call; later calls keep that
        /// instance.
        /// </summary>
        protected void InitPhoneVolumeController()
        {
            if (m_HeadPhoneVolumeController == null)
            {
                m_HeadPhoneVolumeController = new HeadPhoneVolumeController();
            }
        }

        /// <summary>
        /// Creates the tally processor for m_App once. The preview load and click handlers call
        /// UpdateTallyStates on it only after it exists.
        /// </summary>
        protected void InitTallyStates()
        {
            if (m_ProcessTally == null)
            {
                m_ProcessTally = new ProcessTally(m_App);
            }
        }

        /// <summary>
        /// Does nothing for a null combo or a missing launcher configuration. Otherwise it selects
        /// index 0 for YUV422 color coding and index 1 for any other coding, so the combo's items
        /// must be in that order.
        /// </summary>
        protected void SetUpVideoFormatCombo(ComboBox combo)
        {
            if (combo == null || m_App.LauncherConfiguration == null)
            {
                return;
            }

            // Get the launcher settings...
            video_settings_type.Types.e_color_coding fmt = m_App.LauncherConfiguration.VideoSettings.ColorCoding;
            combo.SelectedIndex = fmt == video_settings_type.Types.e_color_coding.RA_VIDEO_CODING_YUV422 ? 0 : 1;
        }

        /// <summary>
        /// Fails for anything that is not a TextBox, or for text equal to any network output Id
        /// when case is ignored. For example, "cam 1" is rejected if an output Id is "CAM 1", and
        /// any text passes when there are no outputs.
        /// </summary>
        protected bool ValidateInputPreviewNames(FrameworkElement srcElement)
        {
            TextBox tb = srcElement as TextBox;
            if (tb == null)
            {
                return false;
            }

            //Name cannot be conflict with names of outputs
            foreach (Framework.UI.Video.Network.Output.Output o in theApp.NetworkOutputConfiguration.Outputs)
            {
                if (String.Equals(tb.Text, o.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads both folders from SerializedSettings, which must already be set.
        /// </summary>
        protected void SetUpRecordFolders()
        {
            m_RecordFolder = SerializedSettings.RecordFolder;
            m_GrabFolder = SerializedSettings.GrabFolder;
        }

        /// <summary>
        /// Factory hook that SetupExtConfigViewModels calls once per input index; derived windows
        /// can return their own view model type.
        /// </summary>
        protected virtual ExtInputConfigViewModel CreateExtConfigViewModel(int index)
        {
            return new ExtInputConfigViewModel();
        }

        /// <summary>
        /// Builds one view model per input from m_App. Lists that are checked for null and length
        /// give empty strings or null for missing entries. The controller, audio, VU, network
        /// output, procamp and auto color lists are indexed directly, so each must hold at least
        /// NumInputs entries or this throws.
        /// </summary>
        protected virtual void SetupExtConfigViewModels()
        {
            for (int i = 0; i < m_App.NumInputs; ++i)
            {
                ExtInputConfigViewModel tmp = CreateExtConfigViewModel(i);
                // Titles are one-based, so input 0 is shown as "1".
                tmp.Title = (i + 1).ToString();
                tmp.InputNum = i;
                tmp.GrabFolder = m_App.GrabFolderList != null && i < m_App.GrabFolderList.Count ?
                    m_App.GrabFolderList[i] : string.Empty;
                tmp.RecordFolder = m_App.RecordFolderList != null && i < m_App.RecordFolderList.Count ?
                    m_App.RecordFolderList[i] : string.Empty;
                tmp.GrabFileName = m_App.GrabFileNameList != null && i < m_App.GrabFileNameList.Count ?
                    m_App.GrabFileNameList[i] : string.Empty;
                tmp.RecordFileName = m_App.RecordFileNameList != null && i < m_App.RecordFileNameList.Count ?
                    m_App.RecordFileNameList[i] : string.Empty;
                tmp.NDIRecorder = m_App.NDIRecorderList != null && i < m_App.NDIRecorderList.Count ?
                    m_App.NDIRecorderList[i] : null;
                tmp.Recorder = m_App.RecordConfiguration != null && i < m_App.RecordConfiguration.Recorders.Count ?
                    m_App.RecordConfiguration.Recorders[i] : null;
                tmp.ExtInputVideoSourceController = m_App.ExtInputVideoSourceControllerList[i];
                tmp.ExtInputAudioSourceController = m_App.ExtInputAudioSourceControllerList[i];
                tmp.ExtOutputVideoSourceController = m_App.ExtOutputVideoSourceControllerList[i];
                tmp.ExtOutputAudioSourceController = m_App.ExtOutputAudioSourceControllerList[i];
                tmp.AudioStream = m_App.AudioControlConfiguration.Input[i];
                tmp.AlphaMatteSourceInput = m_App.AlphaMatteSourceInputList != null && i < m_App.AlphaMatteSourceInputList.Count ?
                    m_App.AlphaMatteSourceInputList[i] : null;
                tmp.VULevel = m_App.VuMeterSettings.Input[i];
                tmp.NetworkOutput = m_App.NetworkOutputConfiguration.Outputs[i];
                tmp.Procamp = m_App.SwitcherInputSettings.PhysicalInputs[i].Procamp;
                tmp.AutoColor = m_App.AutoColorSettings.InputConfigs[i];
                // One clipping flag per audio channel, all starting false; with NumChannels 4 the
                // list is four falses.
                tmp.ShowClippingWarning = new ObservableCollection<bool>();
                for (int j = 0; j < m_App.NumChannels; ++j)
                {
                    tmp.ShowClippingWarning.Add(false);
                }

                if (m_ExternalInputViewModels != null)
                {
                    m_ExternalInputViewModels.Add(tmp);
                }
            }
        }

        /// <summary>
        /// Schedules a repaint of this window 100 ms later through the shared deferred action,
        /// which is created on the first call.
        /// </summary>
        public void DeferRefresh()
        {
            if (m_DeferredRefresh == null)
            {
                m_DeferredRefresh = Framework.UI.DeferredAction.Create(new Action(() =>
                {
                    // A null rectangle invalidates the whole client area with background erase,
                    // then UpdateWindow paints it at once.
                    NativeMethods.InvalidateRect(m_WpfWindowHwnd, IntPtr.Zero, true);
                    NativeMethods.UpdateWindow(m_WpfWindowHwnd);
                }));
            }

            m_DeferredRefresh.Defer(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Only visible previews are touched: the one equal to currentPreview gets true and every
        /// other visible one gets false.
        /// </summary>
        protected virtual void TogglePreviewWindowStoryboards(PreviewWindow currentPreview)
        {
            foreach (PreviewWindow window in m_App.InputPreviewWindows)
            {
                if (window != null && window.IsVisible)
                {
                    window.ToggleMouseStoryboards(window == currentPreview);
                }
            }
        }

        /// <summary>
        /// Logs the active window's title. It then forces the application's main window to the
        /// foreground when evilly is set, or when the active window is neither that main window nor
        /// this window's top-level ancestor. This window is always activated and focused
        /// afterwards.
        /// </summary>
        public void SetFocusOnConnectWindow(bool evilly = false)
        {
            IntPtr activeWindow = NativeMethods.GetActiveWindow();
            try
            {
                // Get the window name for debugging...
                StringBuilder title = new StringBuilder(NativeMethods.GetWindowTextLength(activeWindow) + 1);
                NativeMethods.GetWindowText(activeWindow, title, title.Capacity);
                Utilities.FrameworkDebugOutput(title.ToString(), "UIWIND");
            }
            catch
            { /* Ignore! */}

            IntPtr tricasterHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;

            // For example, with another program in front, activeWindow matches neither handle, so
            // reallyEvilly becomes true even when evilly is false.
            bool reallyEvilly = evilly || (activeWindow != tricasterHandle && activeWindow != GetParentHwnd());

            if (reallyEvilly)
            {
                try
                {
                    // A FileNotFoundException from this call is swallowed, and the window is still
                    // activated below.
                    FrameWork.Display.CLR.Utilities.SetForegroundWindowEvil(tricasterHandle);
                }
                catch (FileNotFoundException)
                {
                }
            }
            Activate();
            this.Focus();

            Utilities.FrameworkDebugOutput("Called FocusTriCasterWindow(). Evilly = " + reallyEvilly.ToString(), "UIWIND");
        }

        /// <summary>
        /// Loops over a copy of the list, so m_OpenedPopups may change while popups close. When
        /// activePopup is given, it stays open and every other tracked popup closes; with null, all
        /// of them close.
        /// </summary>
        public void CloseAllOpenedPopups(Popup activePopup = null)
        {
            foreach (Popup popup in new List<Popup>(m_OpenedPopups))
            {
                if (activePopup != null)
                {
                    if (activePopup != popup)
                        popup.IsOpen = false;
                }
                else
                    popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Follows GetParent upward from this window's handle until no parent is returned, and
        /// gives back the last handle reached, which is the top-level ancestor. An unparented
        /// window returns its own handle.
        /// </summary>
        protected IntPtr GetParentHwnd()
        {
            IntPtr child = new WindowInteropHelper(this).Handle;
            IntPtr parent = IntPtr.Zero;

            while ((parent = WpfUtilities.GetParent(child)) != IntPtr.Zero)
            {
                child = parent;
            }

            return child;
        }

        /// <summary>
        /// Inside one change block, removes windows from the end of the list until it is empty. The
        /// outer do loop repeats that work until ChangedAndSync returns true.
        /// </summary>
        protected void ClearWindows()
        {
            if (m_SwitcherDisplaySettings == null)
            {
                return;
            }

            // Clear down the existing windows...
            using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_SwitcherDisplaySettings))
            {
                do
                {
                    while (m_SwitcherDisplaySettings.Windows.Count > 0)
                    {
                        m_SwitcherDisplaySettings.RemoveFromList(m_SwitcherDisplaySettings.Windows.Count - 1, "Windows");
                    }
                } while (!m_SwitcherDisplaySettings.Owner.ChangedAndSync(set));
            }
        }

        /// <summary>
        /// Adds the primary set first and then, only when a secondary monitor is supported, a
        /// second set to the same list.
        /// </summary>
        protected void InitFullFrameWorkspaces()
        {
            if (m_FullFrameWorkspaces == null)
            {
                return;
            }

            PopulateFullFrameWorkSpaces(m_FullFrameWorkspaces, true);

            if (m_App.SupportSecondaryMonitor)
            {
                PopulateFullFrameWorkSpaces(m_FullFrameWorkspaces, false);
            }
        }

        protected void PopulateFullFrameWorkSpaces(List<WorkspaceBase> workspaces, bool isPrimary)
        {
            if (workspaces == null)
            {
                return;
            }

            // For example, with NumInputs 2 and a program return, one call adds workspaces tagged
            // "0", "1" and "Net", each with the same preview tag.
            for (int i = 0; i < m_App.NumInputs; ++i)
            {
                FullFrameWorkspace input = new FullFrameWorkspace(this);
                input.Tag = i.ToString();
                input.IsPrimaryWorkspace = isPrimary;
                input.IsSelected = false;
                input.SetPreviewTag(i.ToString());

                workspaces.Add(input);
            }

            if (m_App.HasPgmReturn)
            {
                FullFrameWorkspace input = new FullFrameWorkspace(this);
                input.Tag = "Net";
                input.IsPrimaryWorkspace = isPrimary;
                input.IsSelected = false;
                input.SetPreviewTag("Net");

                workspaces.Add(input);
            }
        }

        /// <summary>
        /// For each checked button (or one with a null IsChecked), shows the first workspace whose
        /// Tag text equals the button's Tag. The primary list goes to the content container and the
        /// secondary list to the VGA screen. If several buttons qualify, the last match is the one
        /// left shown, and a repaint is always scheduled.
        /// </summary>
        public void SetDisplayWorkspace(bool primary)
        {
            List<WorkspaceBase> workspaces = primary ? m_InputWorkspaces : m_VgaWorkspaces;
            if (workspaces == null)
            {
                return;
            }
            var Buttons = primary ? m_PrimaryMonitorButtons : m_SecondaryMonitorButtons;
            foreach (RadioButton button in Buttons)
            {
                if (button != null && (button.IsChecked ?? true))
                {
                    foreach (WorkspaceBase workspace in workspaces)
                    {
                        // Tags are compared as text, so both the button and the workspace need a
                        // non-null Tag; a button "0" matches the workspace built for input 0.
                        if (button.Tag.ToString() == workspace.Tag.ToString())
                        {
                            if (primary)
                            {
                                m_PrimaryInputContainer.Content = workspace;
                            }
                            else
                            {
                                m_VgaScreen.Workspace = workspace;
                            }
                            break;
                        }
                    }
                }
            }

            DeferRefresh();
        }

        /// <summary>
        /// With four inputs, the primary monitor gets "Quad" and "NetInputs", and the secondary
        /// gets "NetInputs" and "PgmOut"; both then get one workspace per input and "Scopes".
        /// Otherwise only the primary monitor gets "Dual", "Landscape" and the per-input
        /// workspaces, and the secondary list stays empty.
        /// </summary>
        protected void PopulateWorkSpaces(List<WorkspaceBase> workspaces, bool isPrimary)
        {
            if (workspaces == null)
            {
                return;
            }

            if (m_App.HasFourInputs)
            {
                if (isPrimary)
                {
                    // The input workspace...
                    InputWorkspace_1_4 main = new InputWorkspace_1_4(this);
                    main.Tag = "Quad";
                    workspaces.Add(main);

                    // The output workspace...
                    NetProgramInputWorkspace_1_4 output = new NetProgramInputWorkspace_1_4(this);
                    output.Tag = "NetInputs";
                    workspaces.Add(output);
                }
                else
                {
                    // The output workspace...
                    NetProgramInputWorkspace_1_4 output = new NetProgramInputWorkspace_1_4(this);
                    output.Tag = "NetInputs";
                    workspaces.Add(output);

                    // The program output workspace...
                    VgaWorkspace_Net pgmOutputWorkspace = new VgaWorkspace_Net(this);
                    pgmOutputWorkspace.Tag = "PgmOut";
                    workspaces.Add(pgmOutputWorkspace);
                }

                // The 4 single input workspaces...
                for (int i = 0; i < m_App.NumInputs; ++i)
                {
                    // Full-screen workspaces are tagged "0" to NumInputs-1, matching the monitor
                    // button tags that SetDisplayWorkspace compares.
                    InputWorkspace_FullScreen input = new InputWorkspace_FullScreen(this);
                    input.Tag = i.ToString();
                    input.SetInputPreviewTag(i);
                    workspaces.Add(input);
                }

                VectorscopeWorkspace vs = new VectorscopeWorkspace(this);
                vs.Tag = "Scopes";
                workspaces.Add(vs);

            }
            else
            {
                // The input workspace...
                if (isPrimary)
                {
                    // The input workspace...
                    InputWorkSpace_1_2 workspace = new InputWorkSpace_1_2(this);
                    workspace.Tag = "Dual";
                    workspaces.Add(workspace);

                    // The input workspace landscape...
                    InputWorkspace_1_2_LandScape landscape = new InputWorkspace_1_2_LandScape(this);
                    landscape.Tag = "Landscape";
                    workspaces.Add(landscape);

                    // The 2 single input workspaces...
                    for (int i = 0; i < m_App.NumInputs; ++i)
                    {
                        InputWorkspace_FullScreen input = new InputWorkspace_FullScreen(this);
                        input.Tag = i.ToString();
                        input.SetInputPreviewTag(i);
                        workspaces.Add(input);
                    }
                }
            }
        }

        /// <summary>
        /// Input and net program previews save overlay and meter options, while scope previews save
        /// their scope input and color.
        /// </summary>
        protected void SerializePreviewWindowSettings()
        {
            foreach (PreviewWindow window in m_App.InputPreviewWindows)
            {
                SavePreviewWindowSetting(window, false);
            }

            foreach (PreviewWindow window in m_NetInputPreviewWindows)
            {
                SavePreviewWindowSetting(window, false);
            }

            foreach (PreviewWindow window in m_ScopesPreviewWindows)
            {
                SavePreviewWindowSetting(window, true);
            }
        }

        /// <summary>
        /// Names the settings "Primary&lt;Name&gt;_Settings" or "Secondary&lt;Name&gt;_Settings",
        /// depending on which list holds the preview's nearest WorkspaceBase ancestor. A preview
        /// with no such ancestor, or one outside both lists, saves nothing. A null isScopes is
        /// handled as true.
        /// </summary>
        protected void SavePreviewWindowSetting(PreviewWindow preview, bool? isScopes)
        {
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
            string settingsName = string.Empty;

            WorkspaceBase workspace = UiUtils.GetVisualParent<WorkspaceBase>(preview);
            if (workspace == null)
            {
                return;
            }

            if (m_InputWorkspaces.Contains(workspace))
            {
                // For example, a preview named Input1 inside a primary workspace writes to
                // "PrimaryInput1_Settings".
                settingsName = "Primary" + preview.Name + "_Settings";
            }
            else if (m_VgaWorkspaces.Contains(workspace))
            {
                settingsName = "Secondary" + preview.Name + "_Settings";
            }

            if (string.IsNullOrEmpty(settingsName))
            {
                return;
            }

            // Scopes preview settings...
            if (isScopes ?? true)
            {
                sessionHandler.SetAttribute("ScopeInputNumber", preview.PreviousScopeInput.ToString(),
                    settingsName, true);

                // Only waveform and vectorscope previews save a color: the Tag of the first
                // checked button in the scopes color panel. Every child of that panel must be a
                // RadioButton, or Cast throws.
                if (preview.Tag.ToString() == "waveform" || preview.Tag.ToString() == "vectorscope")
                {
                    VectorscopeWorkspace workSpace = workspace as VectorscopeWorkspace;
                    if (workSpace != null)
                    {
                        RadioButton button = workSpace.ScopesColorPanel.Children.Cast<RadioButton>().FirstOrDefault(x => x != null && x.IsChecked == true);
                        if (button != null)
                        {
                            sessionHandler.SetAttribute("ScopeColorTag", button.Tag.ToString(), settingsName, true);
                        }
                    }
                }
            }
            // Input preview settings...
            else
            {
                // Values are written as bool text ("True" or "False"), which
                // RestorePreviewWindowSettings reads back with bool.Parse.
                sessionHandler.SetAttribute("IsCheckerboardVisible", preview.VideoSource.WindowSettings.Checkerboard.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("IsCenterCrossVisible", preview.VideoSource.WindowSettings.CentreCross.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("Is43SafeArea", preview.VideoSource.WindowSettings.SafeArea43.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("IsSquareSafeArea", preview.VideoSource.WindowSettings.SafeAreaSquare.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("IsTitleSafeAreaVisible", preview.VideoSource.WindowSettings.TitleSafe.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("HasFourChannelsVuMeters", preview.HasFourChannelsVuMeters.ToString(),
                    settingsName, true);
                sessionHandler.SetAttribute("HasExtraChannelsVuMeters", preview.HasExtraChannelsVuMeters.ToString(),
                    settingsName, true);
                // A preview without a PIP source stores "False".
                sessionHandler.SetAttribute("ShowPIP", preview.PIPVideoSource != null ? preview.PIPVideoSource.Enabled.ToString() : false.ToString(),
                    settingsName, true);
            }
        }

        /// <summary>
        /// Uses the same names as SavePreviewWindowSetting, so a preview must be in the same
        /// workspace list to find its values. Attributes that are missing fall back to the defaults
        /// below.
        /// </summary>
        protected void RestorePreviewWindowSettings(PreviewWindow preview, bool? isScopes)
        {
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
            string settingsName = string.Empty;

            WorkspaceBase workspace = UiUtils.GetVisualParent<WorkspaceBase>(preview);
            if (workspace == null)
            {
                return;
            }

            if (m_InputWorkspaces.Contains(workspace))
            {
                settingsName = "Primary" + preview.Name + "_Settings";
            }
            else if (m_VgaWorkspaces.Contains(workspace))
            {
                settingsName = "Secondary" + preview.Name + "_Settings";
            }

            if (string.IsNullOrEmpty(settingsName))
            {
                return;
            }

            string attribValue = string.Empty;

            // Scopes preview settings...
            if (isScopes ?? true)
            {
                attribValue = sessionHandler.GetAttribute("ScopeInputNumber", settingsName);
                // A missing value means scope input 0. A numerically tagged scope preview is
                // selected only when its tag equals that input; for example, tag "2" is selected
                // when "2" was saved.
                preview.PreviousScopeInput = !string.IsNullOrEmpty(attribValue) ? int.Parse(attribValue) : 0;
                int num;
                if (int.TryParse(preview.Tag.ToString(), out num))
                {
                    preview.IsSelected = preview.PreviousScopeInput == num;
                }

                if (preview.Tag.ToString() == "waveform" || preview.Tag.ToString() == "vectorscope")
                {
                    attribValue = sessionHandler.GetAttribute("ScopeColorTag", settingsName);
                    // Defaults to "Blue". After the matching button is checked, UpdateScopeColor
                    // applies the color to every scope preview.
                    string selectedColor = string.IsNullOrEmpty(attribValue) ? "Blue" : attribValue;
                    VectorscopeWorkspace workSpace = workspace as VectorscopeWorkspace;
                    if (workSpace != null)
                    {
                        foreach (RadioButton button in workSpace.ScopesColorPanel.Children.Cast<RadioButton>())
                        {
                            if (button != null && button.Tag.ToString() == selectedColor)
                            {
                                button.IsChecked = true;
                            }
                        }
                    }
                    UpdateScopeColor(selectedColor);
                }
            }
            // Input preview settings...
            else
            {
                attribValue = sessionHandler.GetAttribute("IsCheckerboardVisible", settingsName);
                preview.VideoSource.WindowSettings.Checkerboard = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("IsCenterCrossVisible", settingsName);
                preview.VideoSource.WindowSettings.CentreCross = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("Is43SafeArea", settingsName);
                preview.VideoSource.WindowSettings.SafeArea43 = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("IsSquareSafeArea", settingsName);
                preview.VideoSource.WindowSettings.SafeAreaSquare = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("IsTitleSafeAreaVisible", settingsName);
                preview.VideoSource.WindowSettings.TitleSafe = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("HasFourChannelsVuMeters", settingsName);
                // Four-channel VU meters default to on, while the other flags in this branch
                // default to off.
                preview.HasFourChannelsVuMeters = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : true;

                attribValue = sessionHandler.GetAttribute("HasExtraChannelsVuMeters", settingsName);
                preview.HasExtraChannelsVuMeters = !string.IsNullOrEmpty(attribValue) ? bool.Parse(attribValue) : false;

                attribValue = sessionHandler.GetAttribute("ShowPIP", settingsName);
                // The PIP state changes only when a value was saved and the preview has a PIP
                // source; otherwise it is left as it is.
                if (!string.IsNullOrEmpty(attribValue) && preview.PIPVideoSource != null)
                {
                    preview.PIPVideoSource.Enabled = bool.Parse(attribValue);
                }
            }
        }

        /// <summary>
        /// Points the popup at the view model of input num, which must be a valid index into
        /// ExternalInputViewModels; derived windows can override this.
        /// </summary>
        protected virtual void SetupConfigPopupDataContext(Popup popup, int num)
        {
            // A data context that already belongs to this input is kept, and any other one is
            // replaced.
            if (popup.DataContext != null && popup.DataContext == ExternalInputViewModels[num])
                return;

            if (popup.DataContext != ExternalInputViewModels[num])
                popup.DataContext = ExternalInputViewModels[num];
        }

        /// <summary>
        /// Input video previews and waveform/vectorscope controls share SetupConfigPopup. Any other
        /// preview type is given null, which clears its configuration popup.
        /// </summary>
        protected void SetConfigurationPopup(PreviewWindow preview)
        {
            if (preview == null)
                return;

            Popup popup = null;

            if (preview as InputVideoPreview != null)
                popup = SetupConfigPopup;
            else if (preview as WaveformVectorscopeControl != null)
                popup = SetupConfigPopup;

            preview.ConfigurationPopup = popup;
        }

        /// <summary>
        /// Sets up the Network FC4 snapshot settings...
        /// </summary>
        public void SetNetworkSnapShotFC4Settings(string ip, string name, string path)
        {
            // All three values are required; if any is empty, nothing is queued.
            if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(path))
            {
                return;
            }

            using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.NetworkSnapshotSettings))
            {
                do
                {
                    if (!string.IsNullOrEmpty(ip))
                    {
                        Framework.UI.Video.Network.Snapshot snapshot =
                            m_App.NetworkSnapshotSettings.AddDefaultItemToList("Snapshots") as Framework.UI.Video.Network.Snapshot;
                        if (snapshot != null)
                        {
                            // Creates the target directory when it is missing. For a path
                            // "D:\Grabs\Capture\CAM1 (1) .*", the directory is "D:\Grabs\Capture".
                            string fullPath = Path.GetDirectoryName(path);
                            if (!Directory.Exists(fullPath))
                            {
                                Directory.CreateDirectory(fullPath);
                            }

                            snapshot.Filename = path;
                            snapshot.XRes = -1;
                            snapshot.YRes = -1;
                            snapshot.Defield = true;
                            snapshot.IPAddress = ip;
                            snapshot.NDIName = name;
                        }
                    }
                } while (!m_App.NetworkSnapshotSettings.Owner.ChangedAndSync(set));
            }
        }

        /// <summary>
        /// Makes up the switcher.vu.xml file and sends it to switcher to get the vu levels...
        /// </summary>
        protected void SetupSwitcherVuXML()
        {
            // Sends nothing when there are no view models, because the XML is then empty.
            string vuXML = GetVULevelsforInputs();
            if (!string.IsNullOrEmpty(vuXML))
                SendSwitcherVuXMLCommand(vuXML);
        }

        /// <summary>
        /// Gets the correct VU Levels from inputs based on their currently selected source...
        /// </summary>
        protected string GetVULevelsforInputs()
        {
            // Builds <levels> with one <input num="…"> per view model. Each carries chN (the VU dB
            // level converted to a ratio) and chN_mute for every channel, so two channels give
            // ch0, ch0_mute, ch1 and ch1_mute.
            XElement root = new XElement("levels");

            foreach (ExtInputConfigViewModel ext in ExternalInputViewModels)
            {
                XElement rootElement = new XElement("input",
                            new XAttribute("num", ext.InputNum));

                for (int i = 0; i < m_App.NumChannels; i++)
                {
                    // Each input's VULevel.Level and AudioStream.Mute must hold at least
                    // NumChannels entries.
                    rootElement.Add(new XAttribute(string.Format("ch{0}", i.ToString()), AudioUtilities.DBToRatio(ext.VULevel.Level[i])));
                    rootElement.Add(new XAttribute(string.Format("ch{0}_mute", i.ToString()), ext.AudioStream.Mute[i]));
                }

                root.Add(rootElement);
            }

            // An empty result tells SetupSwitcherVuXML there is nothing to send.
            if (!root.HasElements)
            {
                return string.Empty;
            }

            return root.ToString();
        }

        /// <summary>
        /// Destination name the VU XML message is sent to.
        /// </summary>
        protected const string SWITCHER_VU_DEST_NAME = "switcher|vu:command";

        /// <summary>
        /// Sends the switcher.vu.xml file to switcher to get the vu levels...
        /// </summary>
        protected void SendSwitcherVuXMLCommand(string vuXML)
        {
            // The message object is disposed right after Send.
            using (var comm = new FrameWork.Communication3.CLR.Xml(vuXML))
            {
                comm.Send(SWITCHER_VU_DEST_NAME);
            }
        }

        /// <summary>
        /// Sets the MediaController MediaAddedEvents to Handle Given Events
        /// </summary>
        protected void SetMediaControllerMediaAddedEvents()
        {
            // No handler is attached when the media controller is null.
            if (m_App.Controllers.MediaController != null)
            {
                m_App.Controllers.MediaController.MediaAddedEvent += OnMediaControllerMediaAddedEvent;
            }
        }

        /// <summary>
        /// Applies each controller's current selection at once, then listens for later changes.
        /// Removing the handler before adding it keeps one subscription per controller when this
        /// runs again; the three methods below follow the same pattern.
        /// </summary>
        protected void HandleExtInputVideoSourceChanges()
        {
            for (int i = 0; i < m_App.ExtInputVideoSourceControllerList.Count; ++i)
            {
                ExternalInputSourceController extInputSrcController = m_App.ExtInputVideoSourceControllerList[i];

                ProcessVideoSourceChanged(extInputSrcController);

                extInputSrcController.SelectedSourceChanged -= OnVideoSourceChanged;
                extInputSrcController.SelectedSourceChanged += OnVideoSourceChanged;
            }
        }

        protected void HandleExtInputAudioSourceChanges()
        {
            for (int i = 0; i < m_App.ExtInputAudioSourceControllerList.Count; ++i)
            {
                ExternalInputSourceController extInputSrcController = m_App.ExtInputAudioSourceControllerList[i];

                ProcessAudioSourceChanged(extInputSrcController);

                extInputSrcController.SelectedSourceChanged -= OnAudioSourceChanged;
                extInputSrcController.SelectedSourceChanged += OnAudioSourceChanged;
            }
        }

        protected void HandleExtOutputVideoSourceChanges()
        {
            for (int i = 0; i < m_App.ExtOutputVideoSourceControllerList.Count; ++i)
            {
                ExternalOutputSourceController extOutputSrcController = m_App.ExtOutputVideoSourceControllerList[i];

                ProcessOutputVideoSourceChanged(extOutputSrcController);

                extOutputSrcController.SelectedSourceChanged -= OnOutputVideoSourceChanged;
                extOutputSrcController.SelectedSourceChanged += OnOutputVideoSourceChanged;
            }
        }

        protected void HandleExtOutputAudioSourceChanges()
        {
            for (int i = 0; i < m_App.ExtOutputAudioSourceControllerList.Count; ++i)
            {
                ExternalOutputSourceController extOutputSrcController = m_App.ExtOutputAudioSourceControllerList[i];

                ProcessOutputAudioSourceChanged(extOutputSrcController);

                extOutputSrcController.SelectedSourceChanged -= OnOutputAudioSourceChanged;
                extOutputSrcController.SelectedSourceChanged += OnOutputAudioSourceChanged;
            }
        }

        /// <summary>
        /// Setup up the handler for handle popup actions 
        /// </summary>
        protected void HandlePopupActions()
        {
            // Both actions are registered under this window's hash code. The open action records
            // the popup, and the close action removes every occurrence of it.
            PopupHelper.ListOfActions2PerformWhenIsOpened.Add(GetHashCode(), (popup) =>
            {
                m_OpenedPopups.Add(popup);
            });

            PopupHelper.ListOfActions2PerformWhenIsClosed.Add(GetHashCode(), (popup, mouse) =>
            {
                if (m_OpenedPopups.Contains(popup))
                    m_OpenedPopups.RemoveAll(p => p == popup);
            });
        }


        /// <summary>
        /// Removes the Media files from the external inputs if media files exceed 4...
        /// </summary>
        public void RemoveMediaFileIfNecessary(Framework.UI.Video.ThreadSafeObservableCollection<ExternalSourceModel> extSources)
        {
            //Get all media sources
            List<ExternalSourceModel> mediaSources = extSources.Where(x =>
            x != null && x.InputSourceType == InputSourceType.MediaSource && !x.IsFollow).ToList();

            for (int i = 0; i < extSources.Count && mediaSources.Count > 4; ++i)
            {
                if (extSources[i].GetType() != typeof(MediaFileModel))
                    continue;

                //Check whether media source is in use anywhere
                bool isSourceInUse = m_App.ExtInputVideoSourceControllerList.Any(x => x != null && x.CurrentExternalSource != null &&
                (x.CurrentExternalSource as ExternalSourceModel).Name == mediaSources[0].Name);
                MediaFileModel currentMediaFile = extSources[i] as MediaFileModel;
                if (mediaSources[0].Name == currentMediaFile.Name && isSourceInUse == false)
                {
                    extSources.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// This and the next three helpers act only when the controller's current source is an
        /// ExternalSourceModel.
        /// </summary>
        private void ConfigureInputVideoConnectionType(ExternalInputSourceController videoCtrl)
        {
            if (!(videoCtrl.CurrentExternalSource is ExternalSourceModel))
                return;

            SetInputSourceComboFormatType(videoCtrl);
        }

        private void ConfigureExtOutputVideoConnectionType(ExternalOutputSourceController videoCtrl)
        {
            if (!(videoCtrl.CurrentExternalSource is ExternalSourceModel))
                return;

            SetOutputSourceComboFormatType(videoCtrl);
        }

        private void ConfigureInputAudioConnectionType(ExternalInputSourceController audioCtrl)
        {
            if (!(audioCtrl.CurrentExternalSource is ExternalSourceModel))
                return;

            SetInputSourceComboFormatType(audioCtrl);
        }

        private void ConfigureExtOutputAudioConnectionType(ExternalOutputSourceController audioCtrl)
        {
            if (!(audioCtrl.CurrentExternalSource is ExternalSourceModel))
                return;

            SetOutputSourceComboFormatType(audioCtrl);
        }

        /// <summary>
        /// Maps the selected type to a combo format: ExtSource gives ExtFormatType and MediaSource
        /// gives MediaType. NDISource gives HWFormatType for hardware sources and NDIType
        /// otherwise, and a follow source takes the format of the type it follows. A null source or
        /// type None changes nothing.
        /// </summary>
        private void SetInputSourceComboFormatType(ExternalInputSourceController extInputSrcController)
        {
            ExternalSourceModel currentSource = extInputSrcController.CurrentExternalSource as ExternalSourceModel;
            InputSourceType type = extInputSrcController.GetSelectedSourceType();

            if (currentSource == null || type == InputSourceType.None)
                return;

            switch (type)
            {
                case InputSourceType.ExtSource:
                    {
                        currentSource.ComboFormatType = ComboFormatType.ExtFormatType;
                        break;
                    }

                // When the type is NDISource, the current source must be an NDISourceModel.
                case InputSourceType.NDISource:
                    {
                        NDISourceModel ndiSource = extInputSrcController.CurrentExternalSource as NDISourceModel;
                        ndiSource.ComboFormatType = ndiSource.Type == ExternalSourceModel.TypeEnum.Hardware ? ComboFormatType.HWFormatType : ComboFormatType.NDIType;
                        break;
                    }

                case InputSourceType.MediaSource:
                    {
                        currentSource.ComboFormatType = ComboFormatType.MediaType;
                        break;
                    }

                case InputSourceType.FollowSource:
                    {
                        // When the type is FollowSource, the current source must be a
                        // FollowInputModel; a followed type other than the three tested leaves its
                        // format unchanged.
                        FollowInputModel followInput = currentSource as FollowInputModel;
                        if (followInput.InputSourceType == InputSourceType.ExtSource)
                        {
                            followInput.ComboFormatType = ComboFormatType.ExtFormatType;
                        }
                        else if (followInput.InputSourceType == InputSourceType.MediaSource)
                        {
                            followInput.ComboFormatType = ComboFormatType.MediaType;
                        }
                        else if (followInput.InputSourceType == InputSourceType.NDISource)
                        {
                            followInput.ComboFormatType = followInput.Type == ExternalSourceModel.TypeEnum.Hardware ? ComboFormatType.HWFormatType : ComboFormatType.NDIType;
                        }
                        break;
                    }

                default:
                    {
                        currentSource.ComboFormatType = ComboFormatType.None;
                        break;
                    }
            }
        }

        /// <summary>
        /// Output counterpart of the method above: only ExtSource maps to ExtFormatType, and None
        /// or any other type gives None. A follow source copies ExtFormatType or None from its
        /// followed type. Unlike the input variant, type None is still applied here.
        /// </summary>
        private void SetOutputSourceComboFormatType(ExternalOutputSourceController extOutputSrcController)
        {
            ExternalSourceModel currentSource = extOutputSrcController.CurrentExternalSource as ExternalSourceModel;
            InputSourceType type = extOutputSrcController.GetSelectedSourceType();

            if (currentSource == null)
                return;

            switch (type)
            {
                case InputSourceType.ExtSource:
                    {
                        currentSource.ComboFormatType = ComboFormatType.ExtFormatType;
                        break;
                    }

                case InputSourceType.None:
                    {
                        currentSource.ComboFormatType = ComboFormatType.None;
                        break;
                    }

                case InputSourceType.FollowSource:
                    {
                        FollowInputModel followInput = currentSource as FollowInputModel;
                        if (followInput.InputSourceType == InputSourceType.ExtSource)
                        {
                            followInput.ComboFormatType = ComboFormatType.ExtFormatType;
                        }
                        else if (followInput.InputSourceType == InputSourceType.None)
                        {
                            followInput.ComboFormatType = ComboFormatType.None;
                        }
                        break;
                    }

                default:
                    {
                        currentSource.ComboFormatType = ComboFormatType.None;
                        break;
                    }
            }
        }

        /// <summary>
        /// Carries a new video choice for one switcher input over to the audio controller at the
        /// same index. It updates follow entries, puts the video source first in
        /// FollowedSourceSelections, and refreshes the output controller and alpha role. It then
        /// reapplies latency and both format types, and enables or disables that input's network
        /// output.
        /// </summary>
        protected virtual void ProcessVideoSourceChanged(ExternalInputSourceController video_ctrl)
        {
            int toSwitcherIndex = video_ctrl.SwitcherIn;
            // SwitcherIn is used as an index before any range check, so it must be valid for the
            // audio controller list.
            ExternalInputSourceController audio_ctrl = m_App.ExtInputAudioSourceControllerList[toSwitcherIndex];
            if (audio_ctrl == null)
            {
                return;
            }

            object video_SelectedSource = video_ctrl.CurrentExternalSource;
            InputSourceType type = video_ctrl.GetSelectedSourceType();

            if (video_SelectedSource == null || type == InputSourceType.None)
            {
                return;
            }

            //Update items in the follow input list when source changes
            if (audio_ctrl.ExternalSources.Count > 0)
            {
                // Gives the first follow entry that follows this input the new video type. For
                // example, an entry with FollowingIndex 2 becomes NDISource when input 2 switches
                // to an NDI source.
                var followInputs = audio_ctrl.ExternalSources.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow).ToList();
                for (int i = 0; i < followInputs.Count; ++i)
                {
                    FollowInputModel followInput = followInputs[i] as FollowInputModel;
                    if (followInput == null || followInput.FollowingIndex == toSwitcherIndex)
                    {
                        followInput.InputSourceType = type;
                        break;
                    }
                }
            }

            // After this step, slot 0 of FollowedSourceSelections holds the current video source:
            // it is either added to an empty list or replaces a different first item.
            if (audio_ctrl.FollowedSourceSelections.Count <= 0)
            {
                audio_ctrl.FollowedSourceSelections.Add(video_SelectedSource);    //Add it to the end of the list
            }
            else
            {
                if (audio_ctrl.FollowedSourceSelections[0] != video_SelectedSource)
                {
                    audio_ctrl.FollowedSourceSelections[0] = video_SelectedSource;    //Replace the first item in the collection
                }
            }

            // The remaining steps run only when the index also fits the output video controller
            // list.
            if (toSwitcherIndex < 0 || toSwitcherIndex >= m_App.ExtOutputVideoSourceControllerList.Count)
                return;

            m_App.ExtOutputVideoSourceControllerList[toSwitcherIndex].SetExternalOutputFC3OnInputSourceChange(toSwitcherIndex);

            // The alpha role is enabled only when the source's exact type is ExternalInputModel;
            // subclasses do not count.
            SetActAsAlphaFor(toSwitcherIndex, video_SelectedSource.GetType() == typeof(ExternalInputModel));
            if (m_App.SupportsVideoLatency)
                video_ctrl.ProcessLatencyChanges(true);

            ConfigureInputVideoConnectionType(video_ctrl);
            ConfigureInputAudioConnectionType(audio_ctrl);

            //Disable local Network outputs when input source (Audio or Video) is Hardware
            if (toSwitcherIndex >= 0 && toSwitcherIndex < m_App.NetworkOutputConfiguration.Outputs.Count)
            {
                m_App.NetworkOutputConfiguration.Outputs[toSwitcherIndex].IsEnabled =
                    (ForceEnableAllOutputs || (video_SelectedSource as ExternalSourceModel).DisplayCategory == "Local");
            }
        }

        /// <summary>
        /// Skips a null controller, a selection that is not an ExternalSourceModel, and type None.
        /// Otherwise it reapplies audio latency when supported and refreshes the audio format type.
        /// </summary>
        protected virtual void ProcessAudioSourceChanged(ExternalInputSourceController audio_ctrl)
        {
            if (audio_ctrl == null)
            {
                return;
            }

            ExternalSourceModel audio_SelectedSource = audio_ctrl.CurrentExternalSource as ExternalSourceModel;
            InputSourceType type = audio_ctrl.GetSelectedSourceType();

            if (audio_SelectedSource == null || type == InputSourceType.None)
            {
                return;
            }

            if (m_App.SupportsAudioLatency)
                audio_ctrl.ProcessLatencyChanges(false);

            ConfigureInputAudioConnectionType(audio_ctrl);
        }

        /// <summary>
        /// Output counterpart: InputNum picks the audio output controller at the same index, and
        /// must be in range. Slot 0 of that controller's FollowOutSourceSelections is set to the
        /// current video selection before both format types are refreshed.
        /// </summary>
        protected virtual void ProcessOutputVideoSourceChanged(ExternalOutputSourceController video_ctrl)
        {
            int toSwitcherIndex = video_ctrl.InputNum;
            ExternalOutputSourceController audio_ctrl = m_App.ExtOutputAudioSourceControllerList[toSwitcherIndex];
            if (audio_ctrl == null)
                return;

            object video_SelectedSource = video_ctrl.CurrentExternalSource;
            if (video_SelectedSource == null)
                return;

            if (audio_ctrl.FollowOutSourceSelections.Count <= 0)
            {
                audio_ctrl.FollowOutSourceSelections.Add(video_SelectedSource);    //Add it to the end of the list
            }
            else
            {
                if (audio_ctrl.FollowOutSourceSelections[0] != video_SelectedSource)
                {
                    audio_ctrl.FollowOutSourceSelections[0] = video_SelectedSource;    //Replace the first item in the collection
                }
            }

            ConfigureExtOutputVideoConnectionType(video_ctrl);
            ConfigureExtOutputAudioConnectionType(audio_ctrl);
        }

        /// <summary>
        /// Refreshes the output audio format only when an ExternalSourceModel is selected.
        /// </summary>
        protected virtual void ProcessOutputAudioSourceChanged(ExternalOutputSourceController audio_ctrl)
        {
            if (audio_ctrl == null)
                return;

            ExternalSourceModel audio_SelectedSource = audio_ctrl.CurrentExternalSource as ExternalSourceModel;
            InputSourceType type = audio_ctrl.GetSelectedSourceType();

            if (audio_SelectedSource == null)
                return;

            ConfigureExtOutputAudioConnectionType(audio_ctrl);
        }

        /// <summary>
        /// Does nothing for an index outside the alpha matte list, a null entry, or an input
        /// without alpha enabled.
        /// </summary>
        protected void SetActAsAlphaFor(int idNum, bool enable)
        {
            if (m_App.AlphaMatteSourceInputList == null || idNum < 0 || idNum >= m_App.AlphaMatteSourceInputList.Count)
            {
                return;
            }

            AlphaMatteSourceInput alphaMatteSourceInput = m_App.AlphaMatteSourceInputList[idNum];
            if (alphaMatteSourceInput == null || !alphaMatteSourceInput.HasAlphaEnabled)
            {
                return;
            }

            alphaMatteSourceInput.ActAsAplha(enable);
        }

        /// <summary>
        /// Tags map as follows: Orange, Blue (deep sky blue), Green and White set a single color,
        /// while FullColor shows source video colors. Any other tag leaves white with full color
        /// off. The result goes to every vectorscope and waveform preview chosen by Tag.
        /// </summary>
        protected void UpdateScopeColor(string color_tag)
        {
            Color color = Color.FromRgb(255, 255, 255);
            bool fullColor = false;

            if (color_tag == "Orange")
                color = Brushes.Orange.Color;
            else if (color_tag == "Blue")
                color = Brushes.DeepSkyBlue.Color;
            else if (color_tag == "Green")
                color = Brushes.Green.Color;
            else if (color_tag == "White")
                color = Brushes.White.Color;
            else if (color_tag == "FullColor")
                fullColor = true;

            foreach (var scopePreview in m_ScopesPreviewWindows)
            {
                if (scopePreview != null && scopePreview is WaveformVectorscopeControl)
                {
                    WaveformVectorscopeControl vecWv = scopePreview as WaveformVectorscopeControl;
                    if (vecWv.Tag.ToString() == "vectorscope")
                    {
                        vecWv.Scopes.Vectorscope.ShowSourceVideoColors = fullColor;
                        vecWv.Scopes.Vectorscope.Color.SetNetColor(color);
                    }
                    else if (vecWv.Tag.ToString() == "waveform")
                    {
                        vecWv.Scopes.Waveform.ShowSourceVideoColors = fullColor;
                        vecWv.Scopes.Waveform.Color.SetNetColor(color);
                    }
                }
            }
        }

        /// <summary>
        /// Case-sensitive substring match on process names, so "rec" matches any process whose name
        /// contains "rec".
        /// </summary>
        protected bool IsProcessOpen(string name)
        {
            foreach (Process clsProcess in Process.GetProcesses())
            {
                if (clsProcess.ProcessName.Contains(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads "input_config"/"rows" from the session and gives the i-th input_config_row to the
        /// i-th view model. Extra rows or extra view models are left alone, so three rows with two
        /// inputs load only the first two.
        /// </summary>
        protected void DeserializeInputNameChanges()
        {
            XElement root = SessionHandler.GetSessionHandler().GetXmlElement("input_config");

            if (root == null)
                return;

            XElement input_config_rows = root.Element("rows");
            if (input_config_rows == null)
                return;

            var input_config_rows_elements = input_config_rows.Elements("input_config_row").ToArray();

            for (int i = 0; i < Math.Min(m_ExternalInputViewModels.Count, input_config_rows_elements.Length); i++)
                m_ExternalInputViewModels[i].LoadState(input_config_rows_elements[i]);
        }

        /// <summary>
        /// Writes the structure that DeserializeInputNameChanges reads, one row per view model in
        /// order, so a row's position is what ties it to an input.
        /// </summary>
        protected void SerializeInputNameChanges()
        {
            XElement root = new XElement("input_config",
            new XElement("rows",
            m_ExternalInputViewModels.Select(x => x.SaveState())));
            SessionHandler.GetSessionHandler().SetXmlElement(root, false);
        }

        /// <summary>
        /// Takes the record path from input num's NDI recorder or its recorder configuration,
        /// depending on UsingNDIRecorder. It posts a medium-priority warning when the path contains
        /// the system drive root, such as a path under "C:\" when Windows is on C:.
        /// </summary>
        protected void ShowRecordWarningOnRootDrive(int num)
        {
            string path = string.Empty;
            if (m_App.UsingNDIRecorder)
            {
                NDIRecorder tmpRecorder = m_ExternalInputViewModels[num].NDIRecorder;
                if (tmpRecorder == null)
                    return;

                NDIRecorderModel rc = tmpRecorder.NDIRecordModel;
                if (rc == null)
                    return;

                path = rc.RecordPath;
            }
            else
            {
                Framework.UI.Video.Network.Output.Recorder rc = m_ExternalInputViewModels[num].Recorder;
                if (rc == null)
                    return;

                path = rc.Path;
            }
            try
            {
                string systemDrive = Path.GetPathRoot(Environment.SystemDirectory);

                if (!string.IsNullOrEmpty(path) && path.Contains(systemDrive))
                {
                    string warningMsg = "Please note: the system drive can be used for brief tests, but is not suitable\r\nfor normal capture purposes. Please select an external storage volume.";
                    NotificationSystem.Instance.AddMessage(warningMsg, PriorityLevel.Medium);
                }
            }
            catch
            {/*ignore*/}
        }

        /// <summary>
        /// A start creates the 30-second drive check once and starts it. A stop halts the timer and
        /// clears the sent-warning flags only when no recorder is still recording, so another
        /// input's running recording keeps the checks going.
        /// </summary>
        public void UpdateDrivesTimer(bool recording)
        {
            bool anyDrivesRecording = m_App.UsingNDIRecorder ?
            m_App.NDIRecorderList.Where(r => r.NDIRecordModel != null && r.NDIRecordModel.RecordPath != null &&
                    r.NDIRecordModel.CanRecord && r.NDIRecordModel.IsRecording).Any() :
            m_App.RecordConfiguration.Recorders.Where(r => r.Path != null && r.CanRecord && r.IsRecording).Any();

            if (recording)
            {
                if (m_updateDrivesTimer == null)
                {
                    m_updateDrivesTimer = new DispatcherTimer(TimeSpan.FromSeconds(30), DispatcherPriority.Background,
                        UpdateDrivesHandler, this.Dispatcher);
                }
                lock (m_updateDrivesTimer)
                {
                    m_updateDrivesTimer.Start();
                }
            }
            else if (!anyDrivesRecording)
            {
                if (m_updateDrivesTimer != null)
                {
                    lock (m_updateDrivesTimer)
                    {
                        m_updateDrivesTimer.Stop();
                    }
                }
                // Clearing the flags lets a drive's space warning appear again in a later
                // recording.
                lock (m_recordingDrivesWarningSent)
                {
                    m_recordingDrivesWarningSent.Clear();
                }
            }
        }

        /// <summary>
        /// Only bNotificationSystem decides whether anything happens, and the message is posted
        /// with errLvl.
        /// </summary>
        protected void ShowWarning(bool bShowRecConfigWarning, string Message, bool bNotificationSystem, PriorityLevel errLvl)
        {
            if (bNotificationSystem)
            {
                NotificationSystem.Instance.AddMessage(Message, errLvl);
            }
        }

        /// <summary>
        /// Joins the record folder and file name and adds ".mov" when there is no extension, so
        /// "D:\Rec" and "cam1" give "D:\Rec\cam1.mov". The path goes to the input's NDI recorder,
        /// or to recorder InputNum inside a change block.
        /// </summary>
        protected void SetNetworkOutputRecordPath(ExtInputConfigViewModel extInputconfigVM)
        {
            if (extInputconfigVM == null)
                return;

            int i = extInputconfigVM.InputNum;
            string folder = extInputconfigVM.RecordFolder;
            string filename = extInputconfigVM.RecordFileName;

            string path = string.Empty;
            // If Path.Combine throws on null or invalid characters, the one-based input number is
            // reported and no path is set.
            try
            {
                path = Path.Combine(folder, filename);
                if (string.IsNullOrEmpty(Path.GetExtension(path)))
                {
                    path += ".mov";
                }
            }
            catch
            {
                String msg = String.Format("Could not create file {0} for recording {1}", path, (i + 1));
                NotificationSystem.Instance.AddMessage(msg);
                return;
            }

            if (m_App.UsingNDIRecorder)
            {
                if (extInputconfigVM.NDIRecorder != null)
                {
                    extInputconfigVM.NDIRecorder.SetRecordPath(path);
                }
            }
            else
            {
                using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.RecordConfiguration))
                {
                    do
                    {
                        m_App.RecordConfiguration.Recorders[i].Path = path;
                    } while (!m_App.RecordConfiguration.Owner.ChangedAndSync(set));
                }
            }
        }

        /// <summary>
        /// These handlers pass a controller's SelectedSourceChanged to the matching Process method,
        /// with the sender cast to the controller type.
        /// </summary>
        private void OnVideoSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessVideoSourceChanged(sender as ExternalInputSourceController);
        }

        protected void OnAudioSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessAudioSourceChanged(sender as ExternalInputSourceController);
        }

        private void OnOutputVideoSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessOutputVideoSourceChanged(sender as ExternalOutputSourceController);
        }

        private void OnOutputAudioSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessOutputAudioSourceChanged(sender as ExternalOutputSourceController);

        }

        private void OnMediaControllerMediaAddedEvent(object sender, MediaAddedEventArgs e)
        {
        }

        /// <summary>
        /// When the setup popup opens, every other tracked popup is closed and the main window is
        /// forced forward with evilly set.
        /// </summary>
        private void OnNASSetupConfigPopupOpened(object sender, EventArgs e)
        {
            Popup popup = sender as Popup;
            if (popup == null) return;

            // Close all other opened popup...
            CloseAllOpenedPopups(popup);

            // Bring the tricaster window to the topmost...
            SetFocusOnConnectWindow(true);
        }
        /// <summary>
        /// Reacts only to Id changes: the new, non-empty Id is copied into HWInputDisplayName of
        /// each view model that holds this output. The update runs through InvokeIfNecessary, and
        /// any exception is swallowed.
        /// </summary>
        protected void OnNetworkOutputPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                var networkOutput = sender as Framework.UI.Video.Network.Output.Output;
                if (networkOutput == null || e.PropertyName != "Id") return;
                Framework.UI.NetUtilities.InvokeIfNecessary(() =>
                {
                    for (var i = 0; i < m_ExternalInputViewModels.Count; ++i)
                    {
                        if (!string.IsNullOrEmpty(networkOutput.Id) && networkOutput == m_ExternalInputViewModels[i].NetworkOutput)
                        {
                            m_ExternalInputViewModels[i].HWInputDisplayName = networkOutput.Id;
                        }
                    }
                });
            }
            catch { /* ignore */}
        }
        /// <summary>
        /// A display name change renames both video and audio hardware sources, a connection format
        /// change renames only video, and an audio type change renames only audio.
        /// </summary>
        protected void OnHWInputNameChangedEvent(object sender, NameChangeEventArgs e)
        {
            ExtInputConfigViewModel extInputConfigVM = sender as ExtInputConfigViewModel;
            if (extInputConfigVM == null)
                return;

            if (e.Property == "ConnectionFormatName" || e.Property == "HWInputDisplayName")
                ProcessHardwareInputNameChange(true, extInputConfigVM);

            if (e.Property == "InputAudioTypeName" || e.Property == "HWInputDisplayName")
                ProcessHardwareInputNameChange(false, extInputConfigVM);
        }
        /// <summary>
        /// Renames the hardware NDI source at position InputNum in each view model's video list (or
        /// audio list when video is false) to "&lt;display name&gt; - &lt;type&gt;", and sets its
        /// thumbnail name to "&lt;computer&gt; (&lt;display name&gt;)". A null video is handled as
        /// true, and a null controller ends the whole loop.
        /// </summary>
        protected void ProcessHardwareInputNameChange(bool? video, ExtInputConfigViewModel extInputConfigVM)
        {
            int inputNum = extInputConfigVM.InputNum;
            string displayName = extInputConfigVM.HWInputDisplayName;
            string InputTypeData = (video ?? true) ? extInputConfigVM.ConnectionFormatName : extInputConfigVM.InputAudioTypeName;

            for (int i = 0; i < m_ExternalInputViewModels.Count; ++i)
            {
                ExternalInputSourceController extInputSrcController = (video ?? true) ? m_ExternalInputViewModels[i].ExtInputVideoSourceController :
                    m_ExternalInputViewModels[i].ExtInputAudioSourceController;
                if (extInputSrcController == null)
                    return;

                var list = extInputSrcController.GetHWSourceList(InputSourceType.NDISource, ExternalSourceModel.TypeEnum.Hardware).ToArray();
                // Renaming needs more than InputNum hardware sources plus a non-empty name and
                // type. For example, "Camera" and "SDI" give the label "Camera - SDI".
                if (list != null && list.Length > inputNum && !string.IsNullOrEmpty(displayName) && !String.IsNullOrEmpty(InputTypeData))
                {
                    list[inputNum].Name = list[inputNum].DisplayItemLabel = String.Format("{0} - {1}", displayName, InputTypeData);

                    list[inputNum].ThumbnailFilename = string.Format("{0} ({1})", Framework.UI.NetworkUtilities.GetComputerName(), displayName);
                }
            }
        }

        /// <summary>
        /// On each timer tick, collects drive prefixes such as "D:" from recording, non-UNC paths
        /// and asks DriveManager for their restriction level. Depending on the level, it warns,
        /// stops the recorders on the reported drives, or warns once about space.
        /// </summary>
        protected void UpdateDrivesHandler(object sender, EventArgs e)
        {
            int driveCount = -1;
            string[] recordingDrives = null;

            if (m_App.UsingNDIRecorder)
            {
                lock (_RecordConfigLock)
                {
                    var recordingRCs = m_App.NDIRecorderList.Where(r => r.NDIRecordModel != null &&
                    r.NDIRecordModel.RecordPath != null && r.NDIRecordModel.CanRecord && r.NDIRecordModel.IsRecording).ToList();
                    driveCount = recordingRCs.Count;
                    // Only paths shaped like "X:…" contribute, and their first two characters are
                    // kept.
                    recordingDrives = recordingRCs.Where(x => x.NDIRecordModel != null && !string.IsNullOrEmpty(x.NDIRecordModel.RecordPath)
               && !Framework.UI.IoPathUtilities.PathIsUNC(x.NDIRecordModel.RecordPath) && x.NDIRecordModel.RecordPath.Length > 1
               && x.NDIRecordModel.RecordPath[1] == ':').Select(x => x.NDIRecordModel.RecordPath.Substring(0, 2)).ToArray();
                }
            }
            else
            {
                // The query runs inside a change block on the record configuration and repeats
                // until ChangedAndSync returns true.
                using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.RecordConfiguration))
                {
                    do
                    {
                        var recordingRCs = m_App.RecordConfiguration.Recorders.Where(r => r.Path != null && r.CanRecord && r.IsRecording).ToList();
                        driveCount = recordingRCs.Count;
                        recordingDrives = recordingRCs.Where(x => !string.IsNullOrEmpty(x.Path) && !Framework.UI.IoPathUtilities.PathIsUNC(x.Path)
               && x.Path.Length > 1 && x.Path[1] == ':').Select(x => x.Path.Substring(0, 2)).ToArray();
                    } while (!m_App.RecordConfiguration.Owner.ChangedAndSync(set));
                }
            }

            // When nothing is recording, the timer stops itself and no drive check is made.
            if (driveCount < 1 && m_updateDrivesTimer != null)
            {
                lock (m_updateDrivesTimer)
                {
                    m_updateDrivesTimer.Stop();
                }
                return;
            }

            if (recordingDrives == null || recordingDrives.Length == 0)
                return;

            string evilDrives = null;
            DriveRestriction restrictLevel = DriveManager.Singleton.GetDrviesRestriction(recordingDrives, out evilDrives);
            if (evilDrives != null)
            {
                // Lower-cased so the StartsWith tests below match against lower-cased recorder
                // paths.
                evilDrives = evilDrives.ToLower();
            }

            switch (restrictLevel)
            {
                // PreFatal only warns, and recording continues.
                case DriveRestriction.PreFatal:
                    {
                        ShowWarning(true, String.Format(Framework.UI.Localization.Strings.DrivePreFatalMessage, evilDrives), true, PriorityLevel.High);
                        break;
                    }

                case DriveRestriction.NotReady:
                case DriveRestriction.Fatal:
                    {
                        // Stops each recorder whose path starts with the reported drives and
                        // collects its index for the message.
                        List<int> EvilRCs = new List<int>();
                        if (m_App.UsingNDIRecorder == false)
                        {
                            for (int i = 0; i < m_App.RecordConfiguration.Recorders.Count; ++i)
                            {
                                if (!string.IsNullOrEmpty(m_App.RecordConfiguration.Recorders[i].Path) && m_App.RecordConfiguration.Recorders
                                [i].Path.ToLower().StartsWith(evilDrives))
                                {
                                    EvilRCs.Add(i);
                                    m_App.RecordConfiguration.Recorders[i].IsRecording = false;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < m_App.NDIRecorderList.Count; ++i)
                            {
                                NDIRecorderModel nrc = m_App.NDIRecorderList[i].NDIRecordModel;
                                if (nrc != null && !string.IsNullOrEmpty(nrc.RecordPath))
                                {
                                    if (nrc.RecordPath.ToLower().StartsWith(evilDrives))
                                    {
                                        EvilRCs.Add(i);
                                        m_App.NDIRecorderList[i].StopRecording();
                                    }
                                }
                            }
                        }

                        if (EvilRCs.Count > 0)
                        {
                            // The message lists one-based recorder numbers joined by commas, so
                            // indices 0 and 2 give "1,3".
                            ShowWarning(true, String.Format(restrictLevel == DriveRestriction.NotReady ? Framework.UI.Localization.Strings.DriveNotReadyMessage
                                : Framework.UI.Localization.Strings.DriveFatalErrorMessage, evilDrives.ToUpper(), EvilRCs.Aggregate("", (r, v) => 
                r + (r.Length > 0 ? "," : "") + (v + 1))), true, PriorityLevel.High);
                        }
                        break;
                    }

                case DriveRestriction.Warning:
                    {
                        // The space warning is shown once per drive string until UpdateDrivesTimer
                        // clears the flags after all recording stops.
                        lock (m_recordingDrivesWarningSent)
                        {
                            if (!m_recordingDrivesWarningSent.ContainsKey(evilDrives) || !m_recordingDrivesWarningSent[evilDrives])
                            {
                                ShowWarning(true, String.Format(Framework.UI.Localization.Strings.DriveSpaceWarning, evilDrives), true, PriorityLevel.Medium);
                                m_recordingDrivesWarningSent[evilDrives] = true;
                            }
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// Drive strings whose space warning has already been shown. Both the timer handler and
        /// UpdateDrivesTimer lock this dictionary while using it.
        /// </summary>
        private Dictionary<string, bool> m_recordingDrivesWarningSent = new Dictionary<string, bool>();

        /// <summary>
        /// Held while UpdateDrivesHandler queries the NDI recorder list.
        /// </summary>
        private object _RecordConfigLock = new object();

        /// <summary>
        /// Scope previews registered by OnScopesPreviewLoaded; they are saved with isScopes true
        /// and recolored by UpdateScopeColor.
        /// </summary>
        protected List<PreviewWindow> m_ScopesPreviewWindows = new List<PreviewWindow>();

        /// <summary>
        /// Net program previews registered by OnNetProgramInputLoaded and saved like input
        /// previews.
        /// </summary>
        protected List<PreviewWindow> m_NetInputPreviewWindows = new List<PreviewWindow>();

        /// <summary>
        /// Binds a loaded input preview to the entries at its switcher number. First it grows the
        /// network output and combine video lists with default items if they are too short, so num
        /// 3 with two outputs adds two. The first load registers the preview and restores its
        /// settings; later loads only rebind.
        /// </summary>
        public virtual void OnInputPreviewLoaded(object sender, RoutedEventArgs e)
        {
            InputVideoPreview preview = sender as InputVideoPreview;
            if (preview == null)
            {
                return;
            }

            SetConfigurationPopup(sender as PreviewWindow);

            string tag = preview.Tag as string;
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            int num = preview.GetSwitcherPreviewNum(tag);
            if (num >= m_App.NetworkOutputConfiguration.Outputs.Count)
            {
                using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.NetworkOutputConfiguration))
                {
                    do
                    {
                        while (m_App.NetworkOutputConfiguration.Outputs.Count <= num)
                        {
                            m_App.NetworkOutputConfiguration.AddDefaultItemToList("Outputs");
                        }
                    } while (!m_App.NetworkOutputConfiguration.Owner.ChangedAndSync(set));
                }
            }

            if (num >= m_App.CombineVideoConfiguration.Inputs.Count)
            {
                using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.CombineVideoConfiguration))
                {
                    do
                    {
                        while (m_App.CombineVideoConfiguration.Inputs.Count <= num)
                        {
                            m_App.CombineVideoConfiguration.AddDefaultItemToList("Inputs");
                        }
                    } while (!m_App.CombineVideoConfiguration.Owner.ChangedAndSync(set));
                }
            }

            if (!m_App.InputPreviewWindows.Contains(preview))
            {
                m_App.InputPreviewWindows.Add(preview);
                RestorePreviewWindowSettings(preview, false);
            }

            // After the growth above, these two lists are long enough for num, while the other
            // lists read here must already hold that index.
            preview.CombineVideoInput = m_App.CombineVideoConfiguration.Inputs[num];
            preview.NetworkOutputConfig = m_App.NetworkOutputConfiguration.Outputs[num];
            if (m_App.RecordConfiguration != null && num < m_App.RecordConfiguration.Recorders.Count)
            {
                preview.RecorderConfig = m_App.RecordConfiguration.Recorders[num];
            }
            if (m_App.NDIRecorderList != null && num < m_App.NDIRecorderList.Count)
            {
                preview.NDIRecorderConfig = m_App.NDIRecorderList[num];
            }

            // Media Playback for buttons...
            preview.PlaybackController = theApp.SupportsMediaPlayback ? m_App.PlaybackControllerList[num] : null;

            preview.ExtInputVideoSourceController = m_App.ExtInputVideoSourceControllerList[num];
            preview.ExtInputAudioSourceController = m_App.ExtInputAudioSourceControllerList[num];
            preview.Procamp = m_App.SwitcherInputSettings.PhysicalInputs[num].Procamp;
            preview.AutoColor = m_App.AutoColorSettings.InputConfigs[num];

            // The shown source is refreshed only after all bindings are set, and tally states are
            // updated after that.
            preview.UpdatePreviewSource();

            if (m_ProcessTally != null)
            {
                m_ProcessTally.UpdateTallyStates();
            }
        }

        /// <summary>
        /// Makes the clicked preview the only selected scope preview, then rebinds the non-numeric
        /// scope previews to its input.
        /// </summary>
        public virtual void OnScopesInputPreviewClick(object sender, RoutedEventArgs e)
        {
            InputVideoPreview preview = sender as InputVideoPreview;
            if (preview == null)
            {
                return;
            }

            int inputSelected = preview.GetSwitcherPreviewNum(preview.Tag.ToString());
            foreach (PreviewWindow window in m_ScopesPreviewWindows)
            {
                window.IsSelected = preview == window;
            }

            UpdateScopesPreviewsOnSelection(inputSelected);

            if (m_ProcessTally != null)
            {
                m_ProcessTally.UpdateTallyStates();
            }
        }

        /// <summary>
        /// Every scope window records the selection, but numerically tagged ones keep their
        /// bindings. The others, such as a "waveform" control, are rebound and refreshed, so
        /// selection must be a valid index into each list used.
        /// </summary>
        protected void UpdateScopesPreviewsOnSelection(int selection)
        {
            foreach (PreviewWindow scopeWindow in m_ScopesPreviewWindows)
            {
                int inputNumber = -1;
                scopeWindow.PreviousScopeInput = selection;
                if (int.TryParse(scopeWindow.Tag.ToString(), out inputNumber))
                    continue;

                //Check for Switcher PIP Source
                if (scopeWindow is InputVideoPreview)
                {
                    InputVideoPreview inputWindow = scopeWindow as InputVideoPreview;
                    inputWindow.NetworkOutputConfig = m_App.NetworkOutputConfiguration.Outputs[selection];
                    inputWindow.ExtInputVideoSourceController = m_App.ExtInputVideoSourceControllerList[selection];
                    inputWindow.ExtInputAudioSourceController = m_App.ExtInputAudioSourceControllerList[selection];
                    inputWindow.Procamp = m_App.SwitcherInputSettings.PhysicalInputs[selection].Procamp;
                    inputWindow.AutoColor = m_App.AutoColorSettings.InputConfigs[selection];
                    if (m_App.RecordConfiguration != null && selection < m_App.RecordConfiguration.Recorders.Count)
                    {
                        inputWindow.RecorderConfig = m_App.RecordConfiguration.Recorders[selection];
                    }
                    if (m_App.NDIRecorderList != null && selection < m_App.NDIRecorderList.Count)
                    {
                        inputWindow.NDIRecorderConfig = m_App.NDIRecorderList[selection];
                    }
                }
                else if (scopeWindow is WaveformVectorscopeControl)
                {
                    WaveformVectorscopeControl scopesWindow = scopeWindow as WaveformVectorscopeControl;
                    scopesWindow.Title = m_App.NetworkOutputConfiguration.Outputs[selection].Id;
                }
                scopeWindow.UpdatePreviewSource();
            }
        }

        /// <summary>
        /// When the preview's combine input is not yet acting as alpha (a negative value), a
        /// numeric Tag n with 0 &lt; n &lt; input count sets ActAsAlphaFor to n-1 and turns the
        /// checkerboard on. Otherwise it resets to -1 and turns the checkerboard off. For example,
        /// Tag "2" makes it act as alpha for input 1.
        /// </summary>
        public void OnShowAsAlphaClicked(object sender, EventArgs e)
        {
            InputVideoPreview preview = sender as InputVideoPreview;
            if (preview == null)
            {
                return;
            }

            if (preview.CombineVideoInput == null)
            {
                return;
            }

            using (var set = new Framework.UI.Video.RootViewModel.ChangeBlock(m_App.CombineVideoConfiguration))
            {
                do
                {
                    if (preview.CombineVideoInput.ActAsAlphaFor < 0)
                    {
                        int num = -1;
                        if (int.TryParse(preview.Tag as string, out num) && (0 < num) && (num < m_App.CombineVideoConfiguration.Inputs.Count))
                        {
                            preview.CombineVideoInput.ActAsAlphaFor = num - 1;
                            preview.VideoSource.WindowSettings.Checkerboard = true;
                        }
                    }
                    else
                    {
                        preview.CombineVideoInput.ActAsAlphaFor = -1;
                        preview.VideoSource.WindowSettings.Checkerboard = false;
                    }
                } while (!m_App.CombineVideoConfiguration.Owner.ChangedAndSync(set));
            }
        }

        public virtual void OnScopesPreviewLoaded(object sender, RoutedEventArgs e)
        {
            // Dont process the message if we are hidden...

            PreviewWindow preview = sender as PreviewWindow;
            if ((preview == null) || !preview.IsVisible)
            {
                return;
            }

            SetConfigurationPopup(sender as PreviewWindow);

            string tag = preview.Tag as string;
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            if (!m_ScopesPreviewWindows.Contains(preview))
            {
                m_ScopesPreviewWindows.Add(preview);
                RestorePreviewWindowSettings(preview, true);
            }

            int num = preview.GetSwitcherPreviewNum(tag);
            // An input preview is rebound to its input's configuration, while a scope control only
            // takes that output's Id as its title.
            if (preview is InputVideoPreview)
            {
                InputVideoPreview inputVideoWindow = preview as InputVideoPreview;
                inputVideoWindow.NetworkOutputConfig = m_App.NetworkOutputConfiguration.Outputs[num];
                inputVideoWindow.ExtInputVideoSourceController = m_App.ExtInputVideoSourceControllerList[num];
                inputVideoWindow.ExtInputAudioSourceController = m_App.ExtInputAudioSourceControllerList[num];
                inputVideoWindow.Procamp = m_App.SwitcherInputSettings.PhysicalInputs[num].Procamp;
                inputVideoWindow.AutoColor = m_App.AutoColorSettings.InputConfigs[num];
                if (m_App.RecordConfiguration != null && num < m_App.RecordConfiguration.Recorders.Count)
                {
                    inputVideoWindow.RecorderConfig = m_App.RecordConfiguration.Recorders[num];
                }
                if (m_App.NDIRecorderList != null && num < m_App.NDIRecorderList.Count)
                {
                    inputVideoWindow.NDIRecorderConfig = m_App.NDIRecorderList[num];
                }
            }
            else if (preview is WaveformVectorscopeControl)
            {
                WaveformVectorscopeControl scopesWindow = preview as WaveformVectorscopeControl;
                scopesWindow.Title = m_App.NetworkOutputConfiguration.Outputs[num].Id;
            }

            preview.UpdatePreviewSource();

            if (m_ProcessTally != null)
            {
                m_ProcessTally.UpdateTallyStates();
            }
        }

        /// <summary>
        /// Applies the chosen color, then checks the matching button in every scopes workspace on
        /// both monitors so all color panels agree.
        /// </summary>
        public void OnScopesColorClicked(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button == null)
            {
                return;
            }

            string selectedColor = button.Tag.ToString();

            UpdateScopeColor(selectedColor);

            // Update the color radio buttons...
            IEnumerable<WorkspaceBase> allWorkspaces = m_InputWorkspaces.Concat<WorkspaceBase>(m_VgaWorkspaces);
            foreach (WorkspaceBase workspace in allWorkspaces)
            {
                if (workspace != null && workspace is VectorscopeWorkspace)
                {
                    VectorscopeWorkspace workSpace = workspace as VectorscopeWorkspace;
                    if (workSpace != null)
                    {
                        foreach (RadioButton rbutton in workSpace.ScopesColorPanel.Children.Cast<RadioButton>())
                        {
                            if (rbutton != null && rbutton.Tag.ToString() == selectedColor)
                            {
                                rbutton.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers a net program preview and restores its settings the first time it loads, then
        /// refreshes its source on every load.
        /// </summary>
        public virtual void OnNetProgramInputLoaded(object sender, RoutedEventArgs e)
        {
            NetInputVideoPreview preview = sender as NetInputVideoPreview;
            if (preview == null)
            {
                return;
            }

            string tag = preview.Tag as string;
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            if (!m_NetInputPreviewWindows.Contains(preview))
            {
                m_NetInputPreviewWindows.Add(preview);
                RestorePreviewWindowSettings(preview, false);
            }

            preview.UpdatePreviewSource();
        }

        public virtual void OnOtherPreviewLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Uses as data context the first selected, numerically tagged input scope preview that has
        /// a Procamp. If none matches, the popup keeps its current data context.
        /// </summary>
        public void OnProcampPopupOpened(object sender, EventArgs e)
        {
            Popup popup = sender as Popup;
            if (popup == null)
            {
                return;
            }

            int selectedInputNum = -1;
            var result = m_ScopesPreviewWindows.Where(preview => preview != null && preview as InputVideoPreview != null).ToList();
            foreach (PreviewWindow tmp in result)
            {
                if (tmp.IsSelected && int.TryParse(tmp.Tag.ToString(), out selectedInputNum) && tmp.Procamp != null)
                {
                    popup.DataContext = tmp;
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the preview's configuration popup at the mouse position and forces the main window
        /// forward; the scopes double-click handler below does the same.
        /// </summary>
        public void OnInputPreviewDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PreviewWindow preview = sender as PreviewWindow;
            if (preview != null)
            {
                preview.OpenConfigurationPopup(true, preview, PlacementMode.Mouse);

                SetFocusOnConnectWindow(true);
            }
        }

        public void OnScopesPreviewDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PreviewWindow preview = sender as PreviewWindow;
            if (preview != null)
            {
                preview.OpenConfigurationPopup(true, preview, PlacementMode.Mouse);

                SetFocusOnConnectWindow(true);
            }
        }

        /// <summary>
        /// Sets the Network Snapshot Setting to be taken...
        /// </summary>
        public virtual void OnNetworkSnapShotClicked(object sender, EventArgs e)
        {
            // Queues a snapshot under the next numbered grab name for the preview's input. Network
            // NDI sources are read from their own URL and name. Hardware NDI sources, local inputs
            // and media files are read from the loopback host at the output's port under the
            // output's name.
            InputVideoPreview preview = sender as InputVideoPreview;

            if (preview == null)
            {
                return;
            }

            string tag = preview.Tag as string;
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            int num = preview.GetSwitcherPreviewNum(tag);
            Framework.UI.Video.Network.Output.Output output = preview.NetworkOutputConfig;
            string filename = GetGrabPath(num, output.Id, true);
            // Without a usable grab folder, a warning dialog names the output and nothing is
            // queued.
            if (string.IsNullOrEmpty(filename))
            {
                ShowGrabPathNotSetWarningDialog(output.Id);
                return;
            }

            string ip = string.Empty;
            string netId = string.Empty;

            object extInputVideoSource = m_App.ExtInputVideoSourceControllerList[num].CurrentExternalSource;
            // Any other source type leaves ip and netId empty, and SetNetworkSnapShotFC4Settings
            // then queues nothing.
            if (extInputVideoSource != null)
            {
                if (extInputVideoSource.GetType() == typeof(NDISourceModel))
                {
                    NDISourceModel ndiSource = extInputVideoSource as NDISourceModel;
                    ip = ndiSource.Type == ExternalSourceModel.TypeEnum.Network ? ndiSource.URL : "127.0.0.1:" + output.PortNum;
                    netId = ndiSource.Type == ExternalSourceModel.TypeEnum.Network ? ndiSource.Name : output.Name;
                }
                else if (extInputVideoSource.GetType() == typeof(ExternalInputModel) || extInputVideoSource.GetType() == typeof(MediaFileModel))
                {
                    ip = "127.0.0.1:" + output.PortNum;
                    netId = output.Name;
                }

                SetNetworkSnapShotFC4Settings(ip, netId, filename);
            }

        }

        /// <summary>
        /// FullFrame Loaded Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnFullFramePreviewLoaded(object sender, RoutedEventArgs e)
        {
            // Refreshes a loaded full-frame preview that has a non-empty Tag.
            FullFrameVideoPreview preview = sender as FullFrameVideoPreview;
            if (preview == null)
            {
                return;
            }

            string tag = preview.Tag as string;
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            int num = preview.GetSwitcherPreviewNum(tag);
            preview.UpdatePreviewSource();
        }

        public virtual void OnSkypeTXExternalLoaded(object sender, RoutedEventArgs e)
        {
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when a handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Returns IntPtr.Zero when there is no app or no switcher windows object;
        /// GetContainerHandle below follows the same rule.
        /// </summary>
        public IntPtr GetSwitcherHandle()
        {
            if (m_App == null || m_App.SwitcherDisplaySettings.SwitcherWindows == null)
            {
                return IntPtr.Zero;
            }

            return (IntPtr)m_App.SwitcherDisplaySettings.SwitcherWindows.HwndPreviews;
        }

        public IntPtr GetContainerHandle()
        {
            if (m_App == null || m_App.SwitcherDisplaySettings.SwitcherWindows == null)
            {
                return IntPtr.Zero;
            }

            return (IntPtr)m_App.SwitcherDisplaySettings.SwitcherWindows.HwndContainer;
        }

        /// <summary>
        /// Returns a wildcard path built from the input's grab folder, creating the folder when
        /// needed. For example, "D:\Grabs", name "CAM1" and counter 1 give "D:\Grabs\Capture\CAM1
        /// (1) .*". An empty folder or name, a folder that is not a directory, a bad index, or any
        /// IO error gives an empty string.
        /// </summary>
        public string GetGrabPath(int previewNum, string name, bool doCaptureSubDir)
        {
            try
            {
                string folder = this.ExternalInputViewModels[previewNum].GrabFolder;
                if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(name) && (File.GetAttributes(folder) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    string path = folder;
                    if (doCaptureSubDir)
                    {
                        path = Path.Combine(folder, "Capture");
                    }

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    // The name keeps the trailing space from FindNextFilename, and ".*" follows
                    // it.
                    folder = this.FindNextFilename(path, name) + ".*";
                    return folder;
                }
            }

            catch
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries "Capture 00001 ", "Capture 00002 " and so on under the lock, returning the first
        /// prefix with no file in rootpath. The counter ends one past the number returned.
        /// </summary>
        private string FindNextFilename(string rootpath)
        {
            string directoryName;
            lock (this.m_SyncObject)
            {
                do
                {
                    directoryName = string.Format("Capture {0:00000} ", this.m_grabIncrement++);
                }
                while (Directory.GetFiles(rootpath, directoryName + "*.*").Length >= 1);
            }
            return Path.Combine(rootpath, directoryName);
        }

        /// <summary>
        /// Returns "&lt;filename&gt; (&lt;n&gt;) " for the first n, starting at the counter, that
        /// has no matching file, or "&lt;filename&gt; " when the counter is 0. The counter stays at
        /// the number returned: with counter 1 and "CAM1 (1) a.png" present, the result is "CAM1
        /// (2) " and the counter becomes 2.
        /// </summary>
        private string FindNextFilename(string rootpath, string filename)
        {
            string directoryName;
            lock (this.m_SyncObject)
            {
                while (true)
                {
                    directoryName = string.Format("{0}{1} ", filename, (this.m_grabIncrement == 0) ? string.Empty : string.Format(" ({0})", this.m_grabIncrement));
                    // The pattern matches any extension, so a grab saved in any format marks that
                    // name as taken.
                    if (Directory.GetFiles(rootpath, directoryName + "*.*").Length < 1)
                    {
                        break;
                    }
                    this.m_grabIncrement++;
                }
            }
            return Path.Combine(rootpath, directoryName);
        }
    }
}
