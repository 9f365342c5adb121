/*
 * Finishes building the main switcher window once the configuration script has been processed,
 * through one long method that runs its startup steps in a fixed order. It registers network
 * inputs from the column list and starts services. It then picks the lower tab pane template and
 * the workspace layouts from the product type, the output aspect ratio and the count of HDMux
 * columns. From those it builds one interface workspace, up to three multiview workspaces and a
 * case display workspace, all wired to the same request handlers. After the window is shown it
 * sizes the per-display procamp list, subscribes to shortcut, genlock and crosspoint events, adds
 * transparent tab buttons and seeds two custom streaming profiles on a worker task. Finally it
 * raises ConfigProcessed and restores saved visibility choices from the session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using Framework.Publishing;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.WebServer;
using FrameWork;
using FrameWork.Win32Utilities;

using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.LiveSetControls;
using Components.UI.LiveStory;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Constants = Components.UI.Switcher.Interfaces.Constants;

using Modules.UI.Importing;

namespace Modules.UI
{
  /// <summary>
  /// Interaction logic for TCHDLive.xaml
  /// </summary>
  public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd, IDisposable
  {
    #region Methods

    /// <summary>
    /// Runs once the config script is processed, with the switcher column list already built. Later
    /// steps read fields set by earlier ones (m_LowerTabPane, productType, param, the workspace
    /// list), so reordering blocks can leave a field null when it is read.
    /// </summary>
    private void OnConfigProcessed(DateTime startupTime)
    {
      // The window title comes from the product setting, not from the XAML.
      Title = FrameWork.Versions.CLR.Access.Setting("/product/verbose_name");
      WindowsUtilities.CleanFileDialogPositioning();
      FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("UI has processed config script.  Now rendering UI.", "UI");

      // Cached here because the NetInput loop below and other members walk this list.
      m_Columns = Switcher.TheColumnList;

      // Start the NetServer
      new Components.UI.VideoControls.NetServer(true);

      // Each NetInput column gets a number counted only among NetInput columns, starting at 1.
      // With columns [HDMux, NetInput, HDMux, NetInput], for example, the two net inputs get 1 and
      // 2, whatever their column indexes are.
      List<NetInput> netInputs = new List<NetInput>();
      int iter = 1;
      foreach (var column in m_Columns)
      {
        if (column.Type == Constants.ColumnType.NetInput)
        {
          netInputs.Add(new NetInput(column.ResponseName, column.CommandName, column.ColumnIndex, iter));
          // Every NetInput is registered with the NetServer created just above through its static
          // g_instance.
          NetServer.g_instance.AddNetInput(netInputs.Last());
          iter++;
        }
      }

      //// Load Scheduler
      SchedulerController.InitializeComponents();
      Components.UI.Macros.ConfigurationManager.Load();//load the macros config file that contains the hotkeys etc
      PublishingServices.Initialize();
      ImportConfiguration.Initialize();

      // Stays null when none of the template resources below is found, and the later tab wiring
      // reads this field.
      m_LowerTabPane = null;

      Brush StandardBlueButtonBorderBrush = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF9b2222");
      StandardBlueButtonBorderBrush.Freeze();
      Brush StandardGreenButtonBorderBrush = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF398422");
      StandardGreenButtonBorderBrush.Freeze();
      Brush StandardGangLockButtonBorderBrush = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF455B00");
      StandardGangLockButtonBorderBrush.Freeze();

      ServiceResolver.Register<IFC3ThirdParty>(new FC3ThirdPartyService());

      ME_Pane_Expander_Button.LayoutUpdated += ME_Pane_Expander_Button_LayoutUpdated;
      ME_Pane_Collapser_Button.LayoutUpdated += ME_Pane_Collapser_Button_LayoutUpdated;

      //setup timecode server
      m_TimecodeServer = new TimecodeServer("UI|tc_server:response", _pgDict);

      // The time client lives in the top bar's resources, so it is looked up there rather than in
      // this window's resources.
      TimeClient timeClient = TopBarControl.FindResource("TheTimeClient") as TimeClient;

      // DataLinkState should be set here (MainWindow@BuildingAppEnded is too late)
      if (timeClient != null)
        timeClient.DataLinkState = m_TCHDCommand.DataLinkState;

      // The data link fields are set right after the time client gets its DataLinkState, so both
      // are ready before the workspaces are built.
      SetDataLinkFields();

      ControlTemplate lowerTabPaneTemplate = null;
      // The product type is read once here and then drives the tab pane template, the workspace
      // choice, the menu items and the TCS override below.
      var productType = FrameWork.Versions.CLR.Access.ProductType();
      if (productType == FrameWork.Versions.Base.CLR.ProductType.Mattmob)
      {
        // Mattmob gets the empty template, the four listed products share the four-DDR template,
        // Mini gets the TCS template, and every other product falls back to the two-DDR template.
        lowerTabPaneTemplate = FindResource("HlcEmptyLowerTabPaneTemplate") as ControlTemplate;

      }
      else if (productType == FrameWork.Versions.Base.CLR.ProductType.Io_2D
              || productType == FrameWork.Versions.Base.CLR.ProductType.Io_2DE
              || productType == FrameWork.Versions.Base.CLR.ProductType.T2510
              || productType == FrameWork.Versions.Base.CLR.ProductType.TVS_100
              )
      {
        lowerTabPaneTemplate = FindResource("XdFourDdrLowerTabPaneTemplate") as ControlTemplate;
      }
      else if( productType == FrameWork.Versions.Base.CLR.ProductType.Mini )
      {
        lowerTabPaneTemplate = FindResource("TCSLowerTabPaneTemplate") as ControlTemplate;
      }
      else
      {
        lowerTabPaneTemplate = FindResource("XdTwoDdrLowerTabPaneTemplate") as ControlTemplate;
      }

      if (lowerTabPaneTemplate != null)
      {
        // ApplyTemplate must run before FindName, or the named LowerTabPane inside the template
        // does not exist yet.
        LowerTabContentControl.Template = lowerTabPaneTemplate;
        LowerTabContentControl.ApplyTemplate();

        m_LowerTabPane = (LowerTabPane)LowerTabContentControl.Template.FindName("LowerTabPane", LowerTabContentControl);
        m_LowerTabPane.RequestPtzConfig += (sender, args) =>
                                           {
                                             // Only the first three characters of the PTZ input
                                             // label go into the config request (a shorter label
                                             // goes whole).
                                             var label = m_LowerTabPane.LowerTabBar.TabPtz.PtzInputLabel;
                                             // For example, a label "CAM12" sends "CAM", while
                                             // "AB" is sent as "AB". Math.Min keeps Substring in
                                             // range for labels shorter than three characters.
                                             m_TCHDCommand.RequestConfig(label.Substring(0, Math.Min(3, label.Length)));
                                           };
        m_LowerTabPane.HideMediaPane += HideMediaPaneHandler;
      }

      // Reads FontHandler.Instance at background priority, so whatever its getter does runs after
      // the dispatcher's pending higher-priority work instead of during this method.
      this.Dispatcher.BeginInvoke(
          DispatcherPriority.Background,
          (Action)delegate()
          {
            var inst = FontHandler.Instance;
          }
      );

      // One tee configuration is created, and its MainTeeMgr is shared by the record configuration
      // and the output config panel.
      m_TeeConfig = new TriCasterTeeConfiguration();
      if (TopBarControl.RecordConfig != null) ZennoNiaTopBar.RecordConfig.TeeManager = m_TeeConfig.MainTeeMgr;
      TheOutputConfigPanel.TeeManager = m_TeeConfig.MainTeeMgr;
#pragma warning disable CS0612 // Type or member is obsolete
      process_Incoming_MainANDPreview_Changes = ProcessSourceChanges.Instance(ProcessSourceChanges.xml_direction.ProcessResponses);
#pragma warning restore CS0612 // Type or member is obsolete

      m_SwitcherEventsServer = new SwitcherEventsServer(this, "UI|switcher:events");

      m_ServiceDelegate = new Fc3ServiceDelegate();

      // deferred b/c Window has not completed initialization
      if (!DesignerProperties.GetIsInDesignMode(this))
      {
        // The action waits 20 ms so the window can finish initializing. It then loads shortcut
        // configurations if they were flagged, runs every queued DeferredAction from a copy of the
        // list, clears the list and refreshes the workspace view.
        _WaitForLoadedDeferredAction = DeferredAction.Create(
                () =>
                {
                  if (m_IsShortcutLoadRequired)
                    Components.UI.Macros.ConfigurationManager.LoadShortcutConfigurations();

                  // Iterating a ToArray copy means an action that changes m_DeferredActionList
                  // does not break the enumeration; entries that are not DeferredAction are
                  // skipped.
                  m_DeferredActionList.ToArray().Do(
                          action =>
                          {
                            DeferredAction pending = action as DeferredAction;
                            if (pending != null)
                              pending.Invoke();
                          }
                      );
                  m_DeferredActionList.Clear();
                  UpdateWorkspaceView();
                }
            );
        _WaitForLoadedDeferredAction.Defer(TimeSpan.FromMilliseconds(20));

      }

      // These two switcher events are subscribed even in design mode, because the early return
      // comes after them.
      Switcher.SwitcherLoadedEvent += SwitcherLoadedEvent;
      Switcher.RequestConfig += OnSwitcherRequestInputConfig;

      if (DesignerProperties.GetIsInDesignMode(this))
        return;


      //Sets up the interface and multiview workspaces; interface is always the left-hand tab, multiview and case display are 2nd and 3rd


      Dictionary<MenuItem, string> param = null;
      if (!DesignerProperties.GetIsInDesignMode(this))
      {

        // Only the exact setting value "true" creates the manager; otherwise m_DwmManager stays as
        // it is and is passed to each multiview workspace.
        if (FrameWork.Versions.CLR.Access.Setting("/dwm_manager/is_enabled") == "true")
          m_DwmManager = new DwmManager();

        // Three multiview hosts exist, so at most three multiview workspaces are ever built.
        ItemsControl[] multiviews = { WorkspaceMultiview1, WorkspaceMultiview2, WorkspaceMultiview3 };

        List<Uri> interfaceWorkspaces = new List<Uri>();
        List<Uri> interfaceWorkspacesTall = new List<Uri>();
        List<Uri> multiviewWorkspaceUris = new List<Uri>();
        Uri deviceWorkspace = null;

        //find open media customization path
        string openMediaPortal = null;
        // The search stops at the first directory holding a file whose path contains
        // "workspaces_custom.xaml"; that file is later offered to every workspace except the case
        // display.
        foreach (string directory in DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.CustomizeFileOpen))
        {
          if (Directory.Exists(directory)) foreach (string filePath in Directory.GetFiles(directory)) if (filePath.Contains("workspaces_custom.xaml")) { openMediaPortal = filePath; break; }
          if (openMediaPortal != null) break;
        }


        // A ratio from .88 to 1.13 counts as square, for example 1:1 = 1.0. Since this test comes
        // first, 9:10 (0.9) is treated as square, not portrait. Landscape ratios such as 16:9 add
        // no aspect-specific layout, only the input-count layout below.
        if ((double)SwitcherProperties.AspectRatioX / SwitcherProperties.AspectRatioY >= .88 && (double)SwitcherProperties.AspectRatioX / SwitcherProperties.AspectRatioY <= 1.13)
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/SquareInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/SquareInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/SquareMultiviewWorkspaces.xaml"));
        }
        else if (SwitcherProperties.AspectRatioX < SwitcherProperties.AspectRatioY) //portrait setups
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/PortraitInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/PortraitInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/PortraitMultiviewWorkspaces.xaml"));
        }

        // The input-count layout is added after any aspect layout, so square and portrait setups
        // get two interface URIs. The order is Mattmob, then more than 16 HDMux columns, exactly
        // 16, exactly 12, and otherwise the 8-input set, so 14 or 10 columns also get the 8-input
        // layouts.
        if (productType == FrameWork.Versions.Base.CLR.ProductType.Mattmob)
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/LpcInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/LpcInterfaceWorkspaces-Tall.xaml"));

          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/LpcVgaWorkspaces.xaml"));
        }
        else if (Components.UI.Switcher.Switcher.TheColumnList.CountOfType(Constants.ColumnType.HDMux) > 16)
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/IpInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/IpInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/IpVgaWorkspaces.xaml"));
        }
        else if (Components.UI.Switcher.Switcher.TheColumnList.CountOfType(Constants.ColumnType.HDMux) == 16)
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/16InputInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/16InputInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/16InputVgaWorkspaces.xaml"));
        }
        else if (Components.UI.Switcher.Switcher.TheColumnList.CountOfType(Constants.ColumnType.HDMux) == 12)
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/12InputInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/12InputInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/12InputVgaWorkspaces.xaml"));
        }
        else
        {
          interfaceWorkspaces.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/8InputInterfaceWorkspaces.xaml"));
          interfaceWorkspacesTall.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/8InputInterfaceWorkspaces-Tall.xaml"));
          multiviewWorkspaceUris.Add(new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/8InputVgaWorkspaces.xaml"));
        }

        // Only Io_2DE gets a device workspace; for every other product null is passed to the
        // workspace managers.
        if (productType == FrameWork.Versions.Base.CLR.ProductType.Io_2DE)
          deviceWorkspace = new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/AppDesktopWorkspace.xaml");

        // The count is the smaller of the attached multiview displays and the three hosts; with
        // two displays, for example, two multiview workspaces are built.
        int numMultiviews = Math.Min(Framework.UI.UnifiedDisplayManager.DisplayManager.MultiviewDisplays.Count, multiviews.Count());

        //limit number of multiviews if custom config specifies max
        int specifiedMaxMultis = int.MaxValue;
        // A parsable max_num_multiviews setting lowers the count further. The shortcut limit that
        // follows is 8/(n+1), clamped to 2..4, so 0 or 1 multiviews give 4 and 2 or 3 give 2.
        if (int.TryParse(FrameWork.Versions.CLR.Access.Setting("/output_panel/connections/max_num_multiviews"), out specifiedMaxMultis))
          numMultiviews = Math.Min(numMultiviews, specifiedMaxMultis);
        //scale workspace/visual/grab limits by the number of multiviews so shortcuts opening the same display don't overwhelm the system.
        int shortcutLim = 8 / (numMultiviews + 1);
        //2-4 limits only

        if (shortcutLim > 4)
          shortcutLim = 4;
        else if (shortcutLim < 2)
          shortcutLim = 2;



        // add first workspace as "interface"
        var pwm = TopBarControl.WorkspacesMenu;
        // Without the top bar's workspaces menu no workspace is created at all, and the Workspaces
        // list and the handler wiring below stay empty.
        if (pwm != null)
        {
          // The interface workspace uses a 16/3 aspect and is labelled with suffix 1, so the
          // multiviews take 2 and up. It gets no DWM manager but is the only one given the tall
          // layouts.
          interfaceWorkspace = new WorkspaceManager(WorkspaceMain,
                                                    pwm,
                                                    16.0 / 3,
                                                    "interface",
                                                    LocalizedString.GetStringResource("MultiviewSpace") + 1,
                                                    interfaceWorkspaces,
                                                    null,
                                                    shortcutLim,
                                                    openMediaPortal != null ?
                    new Uri[] { new Uri(openMediaPortal) }
                    : Enumerable.Empty<Uri>(),
                                                    interfaceWorkspacesTall, deviceWorkspace);

          // Workspaces is filled in a fixed order: interface first, then the multiviews, then the
          // case display.
          Workspaces.Add(interfaceWorkspace);
          interfaceWorkspace.AllIsosLoaded += OnAllIsosLoaded;
          interfaceWorkspace.OnInterfaceApplicationDesktopSelected += OnInterfaceApplicationDesktopSelected;

          //add multiview workspaces, if possible.  can have up to 3 with currently known configurations.
          for (int n = 0; n < numMultiviews; n++)
          {
            // A separator goes before each multiview's entries in the shared workspaces menu.
            pwm.Items.Add(new Separator());

            // All multiview workspaces share the same URI list, DWM manager and shortcut limit,
            // and each gets a distinct key, "multiview0", "multiview1" and so on.
            multiviewWorkspaces.Add(new WorkspaceManager(multiviews[n],
                                                         pwm,
                                                         16.0 / 9,
                                                         "multiview" + n,
                                                         LocalizedString.GetStringResource("MultiviewSpace") + (n + 2),
                                                         multiviewWorkspaceUris,
                                                         m_DwmManager,
                                                         shortcutLim,
                                                         openMediaPortal != null ?
                        new Uri[] { new Uri(openMediaPortal) }
                        : Enumerable.Empty<Uri>(),
                                                         Enumerable.Empty<Uri>(),
                                                         deviceWorkspace
                ));
            // Last() is the workspace just added, so each multiview is registered and hooked right
            // after it is built.
            Workspaces.Add(multiviewWorkspaces.Last());
            multiviewWorkspaces.Last().AllIsosLoaded += OnAllIsosLoaded;
          }

          //add case display workspace
          caseDisplayWorkspace = new WorkspaceManager(WorkspaceCaseDisplay,
                                                      new MenuItem(),
                                                      16.0 / 9,
                                                      "case_display",
                                                      LocalizedString.GetStringResource("CaseDisplay"),
                                                      new Uri[] { new Uri("pack://application:,,,/Modules.UI;Component/Workspaces/CaseDisplayWorkspace.xaml") },
                                                      null, 1, null, null, null);


          Workspaces.Add(caseDisplayWorkspace);
          caseDisplayWorkspace.AllIsosLoaded += OnAllIsosLoaded;

          // The show/hide items and the session values in param exist only for products other than
          // Mattmob and Mini; for those two, param stays null and the restore loop at the end is
          // skipped.
          if (productType != FrameWork.Versions.Base.CLR.ProductType.Mattmob && productType != FrameWork.Versions.Base.CLR.ProductType.Mini)
          {

            pwm.Items.Add(new Separator());
            MenuItem showSwitcherItem = new MenuItem { Header = LocalizedString.GetStringResource("ShowSwitcher") };
            showSwitcherItem.IsCheckable = true;
            showSwitcherItem.Click += ToggleSwitcherVisibility;
            // The OneWay binding makes the check mark follow the area's actual IsVisible, so the
            // menu item does not keep its own copy of the state.
            showSwitcherItem.SetBinding(MenuItem.IsCheckedProperty, new Binding()
            {
              Source = Main_Switcher_Area,
              Path = new PropertyPath("IsVisible"),
              Mode = BindingMode.OneWay
            });
            pwm.Items.Add(showSwitcherItem);

            // The MEs and media tab items react to Checked and Unchecked rather than Click, so
            // setting IsChecked from code also toggles the panes.
            MenuItem showMEsItem = new MenuItem { Header = LocalizedString.GetStringResource("ShowMEs") };
            showMEsItem.IsCheckable = true;
            showMEsItem.Checked += ToggleMEsVisibility;
            showMEsItem.Unchecked += ToggleMEsVisibility;
            showMEsItem.SetBinding(MenuItem.IsCheckedProperty, new Binding()
            {
              Source = MEPane_Tabs_grid,
              Path = new PropertyPath("IsVisible"),
              Mode = BindingMode.OneWay
            });
            pwm.Items.Add(showMEsItem);

            MenuItem showMediaTabsItem = new MenuItem { Header = LocalizedString.GetStringResource("ShowMediaTabs") };
            showMediaTabsItem.IsCheckable = true;
            showMediaTabsItem.Checked += ToggleMediaTabsVisibility;
            showMediaTabsItem.Unchecked += ToggleMediaTabsVisibility;
            showMediaTabsItem.SetBinding(MenuItem.IsCheckedProperty, new Binding()
            {
              Source = Media_grid,
              Path = new PropertyPath("IsVisible"),
              Mode = BindingMode.OneWay
            });
            pwm.Items.Add(showMediaTabsItem);



            // Each item is paired with its saved session attribute, and the last loop of this
            // method applies these pairs.
            param = new Dictionary<MenuItem, string>();
            param.Add(showMEsItem, Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute("show_mes"));
            param.Add(showMediaTabsItem, Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute("show_media_tabs"));
          }
          // The display settings item is added unless the setting reads exactly "false".
          if (!FrameWork.Versions.CLR.Access.Setting("/features/dynamic_workspaces").Equals("false"))
          {
            pwm.Items.Add(new Separator());
            MenuItem displaySettingsItem = new MenuItem { Header = LocalizedString.GetStringResource("DisplaySettingsEllipsis") };
            displaySettingsItem.Click += RequestDisplaySettingsDialog;
            pwm.Items.Add(displaySettingsItem);
          }
          // T9 adds its own separator only when the display settings item, which brings one, was
          // not added.
          if (productType == FrameWork.Versions.Base.CLR.ProductType.T9_TriCaster)
          {
            if (FrameWork.Versions.CLR.Access.Setting("/features/dynamic_workspaces").Equals("false"))
              pwm.Items.Add(new Separator());
            MenuItem ledDisplaysItem = new MenuItem { Header = LocalizedString.GetStringResource("LEDDisplaysElipsis") };
            ledDisplaysItem.Click += OnConfigureLEDDisplays;
            pwm.Items.Add(ledDisplaysItem);
          }
          Framework.UI.UnifiedDisplayManager.DisplayManager.DisplaySettingsChanged += OnDisplaySettingsChanged;

          // Every workspace, including the case display, sends output config, config and grab
          // requests to the same handlers and shares the model's scopes setting.
          foreach (WorkspaceManager wkpm in Workspaces)
          {
            wkpm.RequestOutputConfig += OnRequestOutputConfig;
            wkpm.RequestConfig += OnRequestConfig;
            wkpm.RequestGrab += OnRequestGrab;
            wkpm.ScopesVisual = _TcModel.DisplaySettings.Scopes;
          }
        }
      }


      _TcModel.DisplaySettings.DeveloperModeChanged += OnModuleDeveloperModeChanged;
      TheOutputConfigPanel.OutputSourceChanged += OnOutputSourceChanged;
      TheOutputConfigPanel.RequestClose += OnRequestConfigClose;
      TheConfigPanel.RequestClose += OnRequestConfigClose;

      SetupDynamicDDRsAndVirtualInputs();


      // The window state, position mode and chrome are set before AdjustDisplaySettings and Show,
      // so the first frame uses them.
      WindowState = WindowState.Normal;
      WindowStartupLocation = WindowStartupLocation.Manual;
      WindowStyle = WindowStyle.None;

      // Override UI for TCS here
      if (productType == FrameWork.Versions.Base.CLR.ProductType.Mini)
      {
        // The TCS override runs after all the generic setup so it can change what was built above.
        OverrideUI_TCS();
      }

      AdjustDisplaySettings();

      Show();
      if (TopBarControl.RecordConfig != null)
      {
        TopBarControl.RecordConfig.IsRecordingChanged += OnRecordingChanged;
      }

      // Default entries are appended until the procamp list is as long as the attached display
      // list; a list that is already longer is left alone.
      while (_TcModel.DisplaySettings.WindowProcamps.Count() < Framework.UI.UnifiedDisplayManager.DisplayManager.AttachedDisplays.Count())// this is ultra-hackish; but we want to initialize procamps window list to be proper size
        _TcModel.DisplaySettings.AddDefaultItemToList("WindowProcamps");

      // Each case display gets fixed procamp values at the same index in the procamp list. An
      // index outside that list is skipped.
      foreach (Framework.UI.UnifiedDisplayManager.Display v in Framework.UI.UnifiedDisplayManager.DisplayManager.AttachedDisplays.Where((Framework.UI.UnifiedDisplayManager.Display disp) => disp.IsCaseDisplay()))
      {
        //assumes that the procamps are ordered as the displays are.
        int ind = Framework.UI.UnifiedDisplayManager.DisplayManager.AttachedDisplays.IndexOf(v);
        if (ind >= _TcModel.DisplaySettings.WindowProcamps.Count() || ind < 0)
          continue;
        _TcModel.DisplaySettings.WindowProcamps[ind].IsModuleEnabled = true;
        _TcModel.DisplaySettings.WindowProcamps[ind].IsUiEnabled = true;
        _TcModel.DisplaySettings.WindowProcamps[ind].Brightness = .15f;
        _TcModel.DisplaySettings.WindowProcamps[ind].Contrast = .5f;
        _TcModel.DisplaySettings.WindowProcamps[ind].Saturation = .8f;
      }



      //Update the shortcut maps fo rmedia delegates - changes in media delegate change the mapping of media1 or media2 to the delegated device but we need to update tha manually.
      Shortcuts shortcut = Shortcuts.GetShortcuts();
      // These four delegate keys all route to one handler, which updates the shortcut maps when a
      // delegate changes.
      shortcut.AttachToStateChange("media_delegate", OnMediaDelegateChanged);
      shortcut.AttachToStateChange("media2_delegate", OnMediaDelegateChanged);
      shortcut.AttachToStateChange("timewarp_delegate", OnMediaDelegateChanged);


      shortcut.AttachToStateChange("shatner_delegate", OnMediaDelegateChanged);


      // A surface that connected before this point raises no event for this window, so it is
      // handled here directly.
      if (Shortcuts.GetShortcuts().CurrentSurfaceName != null)
        HandleSurfaceConnected(Shortcuts.GetShortcuts().CurrentSurfaceName);

      timeClient = TopBarControl.FindResource("TheTimeClient") as TimeClient;

      // The handler pushes the genlock state to the output panel and to the time client on every
      // change. The two assignments below set the starting state, because nothing fires until the
      // state changes.
      m_HWOutResponseServer.GenlockFrameLockedChanged += (sender, args) =>
                                                        {
                                                          TheOutputConfigPanel.IsGenlockFrameLocked = m_HWOutResponseServer.IsGenlockFrameLocked;

                                                          if (timeClient != null)
                                                            timeClient.IsGenlockFrameLocked = m_HWOutResponseServer.IsGenlockFrameLocked;
                                                        };
      TheOutputConfigPanel.IsGenlockFrameLocked = m_HWOutResponseServer.IsGenlockFrameLocked;

      if (timeClient != null)
        timeClient.IsGenlockFrameLocked = m_HWOutResponseServer.IsGenlockFrameLocked;
#pragma warning disable CS0612 // Type or member is obsolete
      ProcessSourceChanges.Instance(ProcessSourceChanges.xml_direction.ProcessResponses).SetupHWOutputs(_TcModel.NetoutHwInputs);
#pragma warning restore CS0612 // Type or member is obsolete

      Framework.UI.Video.Macros.MacrosWebInterface.Initialize();


      // A missing or unparsable setting leaves numXp at 0, which hides the crosspoint tabs below.
      string numXpSetting = FrameWork.Versions.CLR.Access.Setting("/product/num_crosspoint_outputs");
      int numXp = 0;
      int.TryParse(numXpSetting, out numXp);

      // The label list holds eight entries, MIX 1 to MIX 4 given twice, passed next to the "OUT
      // {0}" format.
      _CrosspointModel = new Components.UI.Switcher.CrosspointModel(numXp, "Crosspoint", "OUT {0}", new List<string>()
      {
        "MIX 1",
        "MIX 2",
        "MIX 3",
        "MIX 4",
        "MIX 1",
        "MIX 2",
        "MIX 3",
        "MIX 4"
      });
      // The switcher and the ME pane share one crosspoint model, so changes through either are
      // seen by both.
      Switcher.CrosspointModel = MePane.CrosspointModel = _CrosspointModel;
      if (numXp < 1)
      {
        // With no crosspoint outputs, the fake crosspoint tabs are collapsed and the ME tab strip
        // loses its margin; either element may be missing from the template, hence the null
        // checks.
        UIElement cp_tabs = ME_Pane_Expander_Button.Template.FindName("Fake_CP_Tabs", ME_Pane_Expander_Button) as UIElement;
        StackPanel stk = ME_Pane_Expander_Button.Template.FindName("Fake_ME_Tabs", ME_Pane_Expander_Button) as StackPanel;

        if (cp_tabs != null)
          cp_tabs.Visibility = Visibility.Collapsed;
        if (stk != null)
          stk.Margin = new Thickness(0);
      }
      // Crosspoint config requests are forwarded unchanged to the command object.
      _CrosspointModel.RequestConfig += (sender, args) =>
      {
        this.m_TCHDCommand.RequestConfig(sender, args);
      };

      _CrosspointModel.RequestOutputConfig += (sender, args) =>
      {
        //send command to get all of the hwout information, then after that returns show the output config panel.
        TCHDServer.Instance().GetCurrentHWOutputSetup();
      };

      // Every product except Mini gets transparent ghost buttons over the media expander's three
      // tab strips.
      if (FrameWork.Versions.CLR.Access.ProductType() != FrameWork.Versions.Base.CLR.ProductType.Mini)
      {
        StackPanel programPositionPanel = MEDIA_Pane_Expander_Button.Template.FindName("LeftAligned_tabs", MEDIA_Pane_Expander_Button) as StackPanel;
        StackPanel controlPositionPanel = MEDIA_Pane_Expander_Button.Template.FindName("CenterAligned_tabs", MEDIA_Pane_Expander_Button) as StackPanel;
        StackPanel previewPositionPanel = MEDIA_Pane_Expander_Button.Template.FindName("RightAligned_tabs", MEDIA_Pane_Expander_Button) as StackPanel;


        // Left tab items go on the left-aligned strip, right tab items on the right-aligned strip,
        // and the audio mixer tab alone on the centre strip, each paired with the tab control it
        // selects in.
        var t = new List<Tuple<StackPanel, List<OnyxLowerTabItem>, TabControl>>()
                  {
                        new Tuple<StackPanel, List<OnyxLowerTabItem>, TabControl>( programPositionPanel, m_LowerTabPane.LeftTabItems, m_LowerTabPane.TabControlLeft),
                        new Tuple<StackPanel, List<OnyxLowerTabItem>, TabControl>( previewPositionPanel, m_LowerTabPane.RightTabItems, m_LowerTabPane.TabControlRight),
                        new Tuple<StackPanel, List<OnyxLowerTabItem>, TabControl>( controlPositionPanel, new List<OnyxLowerTabItem>(){ m_LowerTabPane.AudioMixerTabControl }, m_LowerTabPane.TabControlAudio),
                  };

        foreach (var ghostTuple in t)
        {
          foreach (var tabItem in ghostTuple.Item2)
          {
            // Null tab items are skipped, so a template without a tab creates no button for it.
            if (tabItem == null)
              continue;
            // The ghost button is fully transparent and copies the tab's width, header and
            // visibility. Clicking the strip then selects the matching tab in the strip's tab
            // control.
            OnyxButton ghostButton = new OnyxButton()
            {
              HorizontalAlignment = ghostTuple.Item1.HorizontalAlignment,
              VerticalAlignment = VerticalAlignment.Bottom,
              Width = tabItem.Width,
              Height = 36,
              BorderBrush = null,
              Background = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#00000000"),
              Tag = "V1",
              BorderThickness = new Thickness(0),
              Margin = new Thickness(0),
              Visibility = tabItem.Visibility
            };
            ghostButton.Content = tabItem.Header;
            ghostButton.Click += (s, e) =>
                                 {
                                   // The closure captures this tuple's tab control and this tab
                                   // item, so each button selects its own tab.
                                   ghostTuple.Item3.SelectedItem = tabItem;
                                 };
            ghostTuple.Item1.Children.Add(ghostButton);
          }
        }
      }

      // Profile setup runs on a worker task, so this method does not wait for it. Afterwards
      // controllers 0 and 1 hold the first and second custom profiles.
      Task.Run(() =>
               {
                 Components.UI.RemoteStreaming.StreamingConfiguration.Initialize(2);

                 // The loop tops the list up to two custom profiles. With none, it adds "Main
                 // Profile" and then "Aux Profile"; with one, it adds only "Aux Profile".
                 while (Components.UI.RemoteStreaming.StreamingConfiguration.StreamingProfileCollection.Where((item) => { return item.IsCustom; }).Count() < 2)
                 {
                   var profile = new Components.UI.RemoteStreaming.ViewModels.StreamingProfile();
                   profile.SetToDefaults();
                   if (Components.UI.RemoteStreaming.StreamingConfiguration.StreamingProfileCollection.Where((item) => { return item.IsCustom; }).Count() < 1)
                     profile.DisplayName = "Main Profile";
                   else
                     profile.DisplayName = "Aux Profile";
                   Components.UI.RemoteStreaming.StreamingConfiguration.StreamingProfileCollection.Add(profile);
                 }
                 Components.UI.RemoteStreaming.StreamingConfiguration.GetControllerFromIndex(0).SelectedProfile = Components.UI.RemoteStreaming.StreamingConfiguration.StreamingProfileCollection.Where((item) => { return item.IsCustom; }).ToList()[0];
                 Components.UI.RemoteStreaming.StreamingConfiguration.GetControllerFromIndex(1).SelectedProfile = Components.UI.RemoteStreaming.StreamingConfiguration.StreamingProfileCollection.Where((item) => { return item.IsCustom; }).ToList()[1];
               }
      );

      //Overlay skype tally image on a specific input
      _TcModel.UpdateSkypeTallyImage();

      //Use the TallyWatermarkSwitching option for Skype tally
      if (FrameWork.Versions.CLR.Access.Setting("/features/enable_mext_skype_sources").Equals("true"))
      {
        // The option is first forced off and turned on only when the session attribute is "true"
        // in any letter case.
        string skypeTxOverlayEnabled = SessionHandler.GetSessionHandler().GetAttribute("skype_tx_overlay_enabled");
        ZennoNiaTopBar.MenuController.SetOption(MenuOption.TallyWatermarkSwitching, false);
        if (string.IsNullOrEmpty(skypeTxOverlayEnabled) == false && skypeTxOverlayEnabled.ToLower() == "true")
          ZennoNiaTopBar.MenuController.SetOption(MenuOption.TallyWatermarkSwitching, true);
      }

      // Raised only after workspaces, events and models are all in place, so subscribers see a
      // finished window.
      ConfigProcessed?.Invoke(this, new EventArgs());
      MePane.ParentTabControl.SelectionChanged += MePaneTabSelectionChanged;

      //Restore session to show/hide the main switcher area (CameraPane)
      string mainSwitcherAreaIsCollapsed = SessionHandler.GetSessionHandler().GetAttribute("main_switcher_area_collapsed");
      // The switcher area is toggled only when the saved value differs from the current
      // visibility, and only while Media_grid is not a child of MEPane_Tabs_grid.
      if (string.IsNullOrEmpty(mainSwitcherAreaIsCollapsed) == false)
      {
        if (!MEPane_Tabs_grid.Children.Contains(Media_grid))
          if ((mainSwitcherAreaIsCollapsed.ToLower().Equals("false") && Main_Switcher_Area.Visibility == Visibility.Collapsed)
           ||
           (mainSwitcherAreaIsCollapsed.ToLower().Equals("true") && Main_Switcher_Area.Visibility == Visibility.Visible)
           )
            ToggleSwitcherVisibility(null, null);
      }
      // An empty saved value checks the item, and any value other than "false" also checks it.
      // When IsChecked actually changes, it raises Checked or Unchecked, which runs the matching
      // toggle handler.
      if (param != null)
        foreach (var pair in param)
        {
          if (!string.IsNullOrEmpty(pair.Value))
            pair.Key.IsChecked = !pair.Value.ToLower().Equals("false");
          else
            pair.Key.IsChecked = true;
        }
    }
    #endregion

    /// <summary>
    /// The window's Recording property follows the record configuration's state.
    /// </summary>
    private void OnRecordingChanged(object sender, EventArgs e)
    {
      // The Recording dependency property is set through InvokeIfNecessary, with the value read
      // from the record configuration at the time of the change.
      NetUtilities.InvokeIfNecessary(() => SetValue(RecordingProperty, TopBarControl.RecordConfig.IsRecording));
    }
  }
}
