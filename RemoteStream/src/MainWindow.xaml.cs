using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Ext;
using Components.UI.RemoteCapture;
using Components.UI.RemoteCapture.Workspaces;
using Components.UI.RemoteStreaming;
using Framework.UI;

namespace RemoteStream
{
    /// <summary>
    /// The main window: one stream input per input of the App, each holding that input's source
    /// controllers (handed on by the remote-capture window) and feeding the stream controller of
    /// the same index, and the STREAM button. The remote-capture window's monitor layouts show
    /// on this window (and on a second screen window where the product has one), picked by the
    /// layout buttons, the full-frame buttons or the select_workspace shortcut.
    /// </summary>
    public partial class MainWindow : RemoteCaptureWindow
    {
        private static readonly string[] ScopeColors = { "Orange", "Blue", "Green", "White", "FullColor" };
        private static readonly KvmMode[] KvmModes = { KvmMode.Off, KvmMode.MonitorOnly, KvmMode.FullControl };

        public MainWindow(App app)
        {
            m_App = app;
            m_SwitcherDisplaySettings = app.SwitcherDisplaySettings;
            m_SerializedSettings = new SerializedSettings(app.NumInputs);
            SetUpRecordFolders();
            StreamingConfiguration.Initialize(app.NumInputs);
            SetupExtConfigViewModels();
            foreach (StreamInputViewModel input in ExternalInputViewModels)
            {
                input.StreamController = StreamingConfiguration.GetControllerFromIndex(input.InputNum);
                // The App gives no per-input folders, so each input starts with the session's.
                input.RecordFolder = string.IsNullOrEmpty(input.RecordFolder) ? m_RecordFolder : input.RecordFolder;
                input.GrabFolder = string.IsNullOrEmpty(input.GrabFolder) ? m_GrabFolder : input.GrabFolder;
            }
            LoadStreamInputs();
            InitPhoneVolumeController();
            InitTallyStates();

            InitializeComponent();
            InputList.ItemsSource = ExternalInputViewModels;
            m_PrimaryInputContainer = PrimaryInput;
            m_SetupConfigPopup = SetupConfig;

            PopulateWorkSpaces(m_InputWorkspaces, true);
            if (app.SupportSecondaryMonitor)
                PopulateWorkSpaces(m_VgaWorkspaces, false);
            if (app.SupportsFullFramePreview)
                InitFullFrameWorkspaces();
            foreach (VectorscopeWorkspace scopes in m_InputWorkspaces.Concat(m_VgaWorkspaces).OfType<VectorscopeWorkspace>())
                foreach (string color in ScopeColors)
                {
                    var button = new RadioButton { Content = color, Tag = color };
                    button.Click += OnScopesColorClicked;
                    scopes.ScopesColorPanel.Children.Add(button);
                }
            if (m_VgaWorkspaces.Count > 0)
            {
                m_VgaScreen = new VGAScreen { Title = Title + " 2", Width = Width, Height = Height };
                m_VgaScreen.Resources.MergedDictionaries.Add(Resources);
                m_VgaScreen.Show();
            }
            AddMonitorButtons(true, m_SerializedSettings.PrimaryMonitorWorkspace);
            AddMonitorButtons(false, m_SerializedSettings.SecondaryMonitorWorkspace);
            foreach (WorkspaceBase fullFrame in m_FullFrameWorkspaces.Where(x => x.IsPrimaryWorkspace))
            {
                var button = new Button { Content = "Full " + fullFrame.Tag };
                button.Click += (sender, e) => ShowFullFrame(fullFrame);
                FullFrameButtons.Children.Add(button);
            }

            ClearWindows();
            HandlePopupActions();
            HandleExtInputVideoSourceChanges();
            HandleExtInputAudioSourceChanges();
            HandleExtOutputVideoSourceChanges();
            HandleExtOutputAudioSourceChanges();
            SetMediaControllerMediaAddedEvents();
            foreach (Framework.UI.Video.Network.Output.Output output in app.NetworkOutputConfiguration.Outputs)
                output.PropertyChanged += OnNetworkOutputPropertyChanged;
            SetupSwitcherVuXML();
            PopulateNetworkSharePaths();

            InitKvm();
            KvmPanel.Visibility = app.EnableKvmSupport ? Visibility.Visible : Visibility.Collapsed;
            KvmModeCombo.SelectedIndex = Array.IndexOf(KvmModes, _kvmMode);

            m_shortcutManager = new ShortcutManager(this);
            m_shortcutManager.Initialize();
            IsWindowInitialized = true;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            m_WpfWindowHwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }

        /// <summary>
        /// One layout button per workspace of the monitor; the saved one (by position) is checked
        /// and shown, and a checked one is shown and remembered.
        /// </summary>
        private void AddMonitorButtons(bool primary, int selected)
        {
            List<WorkspaceBase> workspaces = primary ? m_InputWorkspaces : m_VgaWorkspaces;
            List<RadioButton> buttons = primary ? m_PrimaryMonitorButtons : m_SecondaryMonitorButtons;
            for (int i = 0; i < workspaces.Count; i++)
            {
                int index = i;
                var button = new RadioButton { Content = workspaces[i].Tag, Tag = workspaces[i].Tag, GroupName = primary ? "Monitor_1" : "Monitor_2" };
                button.Checked += (sender, e) =>
                {
                    if (primary)
                    {
                        m_SerializedSettings.PrimaryMonitorWorkspace = index;
                        ShowFullFramePreview = false;
                    }
                    else
                        m_SerializedSettings.SecondaryMonitorWorkspace = index;
                    SetDisplayWorkspace(primary);
                };
                // A click on the checked button (no Checked) still leaves the full frame and shows its layout again.
                button.Click += (sender, e) => { if (primary) ShowFullFramePreview = false; SetDisplayWorkspace(primary); };
                buttons.Add(button);
                (primary ? PrimaryMonitorButtons : SecondaryMonitorButtons).Children.Add(button);
            }
            if (buttons.Count > 0)
                buttons[selected >= 0 && selected < buttons.Count ? selected : 0].IsChecked = true;
        }

        /// <summary>
        /// The dual layouts are built with two slots whatever the number of inputs (as the quad
        /// with four); a slot whose input the App doesn't have is left out of the layout, so the
        /// base handler only meets inputs that exist.
        /// </summary>
        public override void OnInputPreviewLoaded(object sender, RoutedEventArgs e)
        {
            var preview = (PreviewWindow)sender;
            if (preview.GetSwitcherPreviewNum(preview.Tag as string) < m_App.NumInputs)
                base.OnInputPreviewLoaded(sender, e);
            else
                preview.Visibility = Visibility.Collapsed;
        }

        private void ShowFullFrame(WorkspaceBase fullFrame)
        {
            foreach (WorkspaceBase workspace in m_FullFrameWorkspaces)
                workspace.IsSelected = workspace == fullFrame;
            FullFrame.Content = fullFrame;
            ShowFullFramePreview = true;
            DeferRefresh();
        }

        /// <summary>
        /// A preview's buttons act on the preview they sit in.
        /// </summary>
        private void OnStillClick(object sender, RoutedEventArgs e)
        {
            OnNetworkSnapShotClicked(((FrameworkElement)sender).TemplatedParent, e);
        }

        private void OnAlphaClick(object sender, RoutedEventArgs e)
        {
            OnShowAsAlphaClicked(((FrameworkElement)sender).TemplatedParent, e);
        }

        /// <summary>
        /// The set-up shows the input of the preview it was opened from; on closing, that input's
        /// record path goes to its recorder.
        /// </summary>
        private void OnSetupConfigOpened(object sender, EventArgs e)
        {
            var preview = SetupConfig.PlacementTarget as PreviewWindow;
            if (preview != null)
                SetupConfigPopupDataContext(SetupConfig, preview.GetSwitcherPreviewNum(preview.Tag as string));
        }

        private void OnSetupConfigClosed(object sender, EventArgs e)
        {
            var input = SetupConfig.DataContext as ExtInputConfigViewModel;
            SetupConfig.DataContext = null;
            if (input == null || string.IsNullOrEmpty(input.RecordFolder))
                return;
            SetNetworkOutputRecordPath(input);
            ShowRecordWarningOnRootDrive(input.InputNum);
            m_SerializedSettings.RecordFolder = input.RecordFolder;
        }

        private void OnSetupConfigCloseClick(object sender, RoutedEventArgs e)
        {
            SetupConfig.IsOpen = false;
        }

        private void OnRecordChecked(object sender, RoutedEventArgs e)
        {
            SmartDriveMonitor.Instance.StartRecording();
        }

        private void OnRecordUnchecked(object sender, RoutedEventArgs e)
        {
            SmartDriveMonitor.Instance.StopRecording();
        }

        private void OnKvmModeChanged(object sender, SelectionChangedEventArgs e)
        {
            KvmMode mode = KvmModes[Math.Max(0, KvmModeCombo.SelectedIndex)];
            if (mode == _kvmMode)
                return;
            _kvmMode = mode;
            SyncKvmMode();
        }

        private void OnKvmSecurityClick(object sender, RoutedEventArgs e)
        {
            SetKvmRegistrySecurity();
        }

        protected override ExtInputConfigViewModel CreateExtConfigViewModel(int index)
        {
            return new StreamInputViewModel(index);
        }

        /// <summary>
        /// Each saved row goes to every input; an input takes only the row with its own index.
        /// </summary>
        private void LoadStreamInputs()
        {
            XElement rows = SessionHandler.GetSessionHandler().GetXmlElement("input_config")?.Element("rows");
            if (rows == null)
                return;
            foreach (XElement row in rows.Elements())
                foreach (ExtInputConfigViewModel input in ExternalInputViewModels)
                    input.LoadState(row);
        }

        /// <summary>
        /// The hosted player pages: edited in their dialog, and on OK saved and written out.
        /// </summary>
        private void OnWebPagesClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var pages = new WebPageConfigDialog();
            pages.LoadFromUserDataOrDefaults();
            if (DialogModel.OpenDialog(pages, this).DialogResult == true)
            {
                pages.SaveToUserData();
                pages.WriteHtmlFiles();
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            SerializeInputNameChanges();
            SerializePreviewWindowSettings();
            m_SerializedSettings.CanShareRecFolders = ShareLocalRecorderFolders;
            m_SerializedSettings.Save();
            // The STREAM button streams through the switcher's encoder.
            foreach (StreamController controller in StreamingConfiguration.StreamControllerCollection)
                StreamingConfiguration.ToggleStreaming(controller, false, EncoderType.eSwitcher);
            StreamingConfiguration.Save();
            if (m_VgaScreen != null)
                m_VgaScreen.Close();
            Dispose();
            // The App runs with explicit shutdown: closing the window ends it (the App's exit saves the session and user data).
            m_App.Shutdown();
        }
    }
}
