/*
 * Builds and configures the main switcher window; the constructor leaves it hidden when it
 * returns. Outside design mode it fixes the thread culture, prepares session and user handling,
 * attaches data-link shortcuts and starts session setup in the background. It then waits for input
 * configuration, turns on NDI output for the leading input and media-player columns, builds a
 * catalog of source categories, and registers a ConnectionsService and the window itself with
 * ServiceResolver. After InitializeComponent it picks a switcher layout from the Versioning flags
 * and product type, and adds a top bar chosen by the branding setting. The remaining handlers
 * react to menu options, switcher window-container updates and default-output changes from the top
 * bar.
 */
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Extensions;
using Components.UI.Ext;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Services;
using Components.UI.Services.Entities;
using Source = Components.UI.Services.Entities.Source;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Admin;
using FrameWork.Versions.Base.CLR;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
namespace Modules.UI
{
    public partial class TCHDLive : Window,
                                        I_PreviewHandler,
                                        ITitleEditOwner,
                                        IShortcutProvider,
                                        ITCHDLiveService,
                                        ControlsHelper.IHasSwitcherHwnd,
                                        IExtApp,
                                        IDisposable
    {
        /// <summary>
        /// Default constructor.  Sets up the main UI.  The caller should Show() after this is called.
        /// </summary>
        public TCHDLive()
        {
            _TcModel.DisplaySettings.SwitcherWindows.HwndContainerUpdated += SwitcherWindows_HwndContainerUpdated;

            WpfUtilities.AddCulture("ug");
            EditModeExtensions.Initialize();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The false argument turns off user overrides, so formatting on this thread
                // follows plain en-US and not the machine's regional customizations.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
                InitFC3Servers();

                Application.Current.Properties["build_number"] = BuildNumber.GetBuildNumber();

                // First() throws InvalidOperationException if no directory is tagged "sessions"
                // (ignoring case) or if that directory has no paths. The first path becomes the
                // session root for the session handler.
                var cb = _launcherConfiguration.Directories.Where(dir => "sessions".Equals(dir.Tag, StringComparison.OrdinalIgnoreCase)).First().Paths.First();
                Application.Current.Properties["Session"] = _launcherConfiguration.SessionName;
                Application.Current.Properties["SessionTag"] = _launcherConfiguration.SessionTag;

                // The session handler gets its root before the user handler is set up and before
                // the background session task is started.
                SessionHandler.GetSessionHandler().InitSessionHandler(cb, true);
                UserHandler.GetUserHandler().InitUserHandler();

                Shortcuts.GetShortcuts().AttachToShortcut("set_datalink", ProcessSetDataLinkShortcut);
                Shortcuts.GetShortcuts().AttachToShortcut("datalink_set", ProcessDataLinkSetShortcut);
                Shortcuts.GetShortcuts().AttachToShortcut("remove_datalink_key", ProcessRemoveDataLinkKeyShortcut);
                // Not awaited: the constructor carries on while session setup runs, and exceptions
                // from the task are not observed here.
                Task.Run(() => InitTriCasterSession());
            }

            Shortcuts.GetShortcuts().UpdateStateWebPage += OnUpdateStateWebPage;

            LogVersion();

            // Polls every 10 ms on the constructing thread with no timeout, so the constructor
            // returns only after the flag becomes true.
            while (!InputConfiguration.HasSetupInputConfig)
            {
                Thread.Sleep(10);
            }

            m_ColumnList = ColumnList.GetColumnList();

            // Input columns and Dual_Ddr columns are each sorted by ColumnIndex, so the i-th
            // network output entry maps to the column with the i-th lowest index.
            Column[] ddrBufferColumns = m_ColumnList.GetColumnByType(ColumnType.Inputs).OrderBy(x => x.ColumnIndex).ToArray();
            Column[] visibleMediaColumns = m_ColumnList.GetColumnByType(ColumnType.Dual_Ddr).OrderBy(x => x.ColumnIndex).ToArray();

            if (NetoutHwInputs != null)
            {
                // Math.Min trims the extra items on either side. For example, 8 input columns and
                // 4 hardware entries enable NDI only on the 4 lowest-indexed columns.
                for (int i = 0; i < Math.Min(ddrBufferColumns.Length, NetoutHwInputs.Count); i++) ddrBufferColumns[i].EnableNDIOutput();
            }

            if (NetoutDdrInputs != null)
            {
                for (int i = 0; i < Math.Min(visibleMediaColumns.Length, NetoutDdrInputs.Count); i++) visibleMediaColumns[i].EnableNDIOutput();
            }

            InitExternalSourceControllers();
            
            // The catalog starts with two fixed categories (outputs and follow delegates), and a
            // category for each column type is added after them.
            var outputsCategory = new SourceCategory("Outputs");

            var programOut = new Source("Program Out", outputsCategory, SourceUsage.Generic);
            var programClean = new Source("Program Clean", outputsCategory, SourceUsage.Generic);
            var preview = new Source("Preview", outputsCategory, SourceUsage.Generic);
            var previewLookAhead = new Source("Preview Look Ahead", outputsCategory, SourceUsage.Generic);

            outputsCategory.Sources = new Source[] { programOut, programClean, preview, previewLookAhead };

            var outputDelegatesCategory = new SourceCategory("Output Delegates");

            // Unlike the Generic outputs above, the follow sources carry
            // SourceUsage.SwitcherOutput.
            var follow1 = new Source("Follow 1", outputDelegatesCategory, SourceUsage.SwitcherOutput);
            var follow2 = new Source("Follow 2", outputDelegatesCategory, SourceUsage.SwitcherOutput);

            outputDelegatesCategory.Sources = new Source[] { follow1, follow2 };

            var sourceCategories = new List<ISourceCategory>();

            sourceCategories.Add(outputsCategory);
            sourceCategories.Add(outputDelegatesCategory);

            var sources = new List<ISource>();
            sources.AddRange(outputsCategory.Sources);
            sources.AddRange(outputDelegatesCategory.Sources);

            // Dual_Ddr and Multivideo both map to "Media Players", but each key creates its own
            // SourceCategory, so two categories share that name. Columns whose type is not a key
            // here are not put in any category.
            Dictionary<ColumnType,string> columnTypeToCategoryName = new Dictionary<ColumnType, string>() 
            {
                {ColumnType.Inputs, "Inputs"},
                {ColumnType.Ddr, "Network" },
                {ColumnType.Dual_Ddr, "Media Players" },
                {ColumnType.Multivideo, "Media Players" },
                {ColumnType.Mix, "Mix Effects" },
                { ColumnType.MePreview, "Buffers" },
                { ColumnType.Other, "Other" },
            };

            foreach (ColumnType columntype in columnTypeToCategoryName.Keys)
            {
                var category = new SourceCategory(columnTypeToCategoryName[columntype]);
                category.Tag = columntype;

                sourceCategories.Add(category);

                List<ISource> categorySources = new List<ISource>();

                // Null entries are skipped. Each matching column gets its SourceCategory
                // back-reference and is added to both the category and the flat source list. A
                // type with no columns still adds an empty category.
                ControlsHelper.ForEach(m_ColumnList.Where(col => col != null && col.Type == columntype),
                     column => { column.SourceCategory = category; categorySources.Add(column); sources.Add(column); });

                category.Sources = categorySources.ToArray();
            }

            // This Aug 2014 improvement keeps the inputs window from needing to repopulate its mixer when the user switches
            // autocolor on and off.
            ColumnList.AutoColorUpdated += UpdateConfigPanelAutocolor;

            // Registered only after every category is filled. The service gets arrays built from
            // the lists at this point.
            ConnectionsService connectionsService = new ConnectionsService(sources.ToArray(), sourceCategories.ToArray());
            ServiceResolver.Register<IConnectionsService>(connectionsService);
            ServiceResolver.Register<ITCHDLiveService>(this);

            Modules.UI.Importing.TranscoderService.Initialize();

            // all column childs needs to be created before the switcher instantiate
            Switcher.SwitcherViewModelsCreated += Switcher_SwitcherViewModelsCreated;


            FrameWork.Versions.Base.CLR.ProductType product = FrameWork.Versions.CLR.Access.ProductType();
            // _isHLC100 is true only for ProductType.HyperDeck; it selects the HLC100 layout in
            // the simple-UI branch below.
            _isHLC100 = product == FrameWork.Versions.Base.CLR.ProductType.HyperDeck;
            // Default tab brush; the non-simple branch replaces it with UILevel1Brush.
            SwitcherTabColor = (Brush)FindResource("UIThemeColorBrush");

            if (product == FrameWork.Versions.Base.CLR.ProductType.TriCaster_Extreme_8_WE)
            {
                bool returnJoystickToPointerInput = false;
                
                // Set before InitializeComponent creates any controls.
                AppContext.SetSwitch("Switch.System.Windows.Input.Stylus.EnablePointerSupport", true);
                if(AppContext.TryGetSwitch("Switch.System.Windows.Input.Stylus.EnablePointerSupport",
                                                out returnJoystickToPointerInput) && returnJoystickToPointerInput)
                {
                }
            }
                
            // The named elements (Undo, Redo, grids, tabs, switcher area) exist only after this
            // call, so every step below that touches them must follow it.
            InitializeComponent();

            // The two checks are complementary: with SwitcherUndo the switcher gets the expander
            // buttons; without it the undo/redo grid is collapsed.
            if (Versioning.SwitcherUndo)
            {
                Switcher.BtnExpanderUndo = Undo;
                Switcher.BtnExpanderRedo = Redo;
            }
            if (!Versioning.SwitcherUndo)
            {
                Undo_Redo_grid.Visibility = Visibility.Collapsed;
            }
            Switcher.Construct();

            if (Versioning.SimpleUI)
            {
                // Three simple-UI cases. TriCasterMini_HLC shows the simple tabs. HyperDeck
                // collapses the tabs, fixes the switcher area at 138 and builds the HLC100 pane.
                // Any other product hides the Show tab and loads the simple tab, except
                // TriCaster_Extreme_8_WE.
                bool IsSimpleUIHLC = product == ProductType.TriCasterMini_HLC;
                if (IsSimpleUIHLC)
                {
                    ParentTabControl_SimpleTabs.Visibility = Visibility.Visible;
                    Show_Tab.Visibility = Visibility.Collapsed;
                    LoadSimpleTab();
                }

                else if (_isHLC100)
                {
                    Undo_Redo_grid.Visibility = Visibility.Collapsed;

                    Simple_Tab.Visibility = Visibility.Collapsed;
                    Standard_Tab.Visibility = Visibility.Collapsed;
                    Show_Tab.Visibility = Visibility.Collapsed;

                    Standard_border.Visibility = Visibility.Collapsed;
                    Main_Switcher_Area.Height = 138;
                    MEPane_Tabs_grid.Visibility = Visibility.Collapsed;

                    SetupHLC100PaneView();
                }
                else
                {
                    Show_Tab.Visibility = Visibility.Collapsed;
                    if (product != ProductType.TriCaster_Extreme_8_WE) LoadSimpleTab();
                }
            }
            else
            {
                // Standard layout: the simple and Show tabs are hidden and the main switcher pane
                // is built.
                SwitcherTabColor = (Brush)FindResource("UILevel1Brush");
                
                Simple_Tab.Visibility = Visibility.Collapsed;
                Show_Tab.Visibility = Visibility.Collapsed;

                SetupMainSwitcherPaneView();
            }
            // The branding setting is compared ignoring case. Only the "lorvolin" branding hooks
            // the default-output change used by the HLC100 pane; every other value gets the other
            // top bar.
            if (String.Equals("lorvolin", FrameWork.Versions.CLR.Access.Setting("/product/branding"), StringComparison.OrdinalIgnoreCase)) {
                LorvolinTopBar.DefaultOutputChanged += TopBar_DefaultOutputChanged;
                TopBarControl = new LorvolinTopBar();
            }
            else TopBarControl = new ZennoniaTopBar();

            // The LED control is created only for Ultra; on other products m_LEDControl is not
            // assigned here.
            if(product == ProductType.Ultra)
            {
                m_LEDControl = new LEDControl();
            }

            // The top bar is added only after one of the two branches has assigned TopBarControl.
            GridForTopBar.Children.Add(TopBarControl);

            // IsXamlInitialized is set only after the layout and top bar are in place.
            IsXamlInitialized = true;
            this.Hide();

            TCXDLiveTab.HorizontalAlignment = HorizontalAlignment.Left;
            TCXDLiveTab.VerticalAlignment = VerticalAlignment.Stretch;
        }
        private void OnTcMenuOptionChanged(object sender, TcMenuOptionChangedArgs e)
        {
            var item = e.Item;
            // A null item makes the comparison false, so events without an item are ignored.
            if(item?.Option == MenuOption.TallyWatermarkSwitching)
            {
                // The value is read back from the menu controller, not from the event. It is then
                // applied to the model, saved as the session attribute string "True" or "False",
                // and sent to the macro shortcut, in that order.
                bool skypeTxOverlayEnabled = ZennoNiaTopBar.MenuController.GetOption(MenuOption.TallyWatermarkSwitching);
                this.TcModel.IsSkypeTXOverlayEnabled = skypeTxOverlayEnabled;
                SessionHandler.GetSessionHandler().SetAttribute("skype_tx_overlay_enabled", skypeTxOverlayEnabled.ToString(), true);
                Shortcuts.GetShortcuts().SendShortcutToMacro("skype_tally_onair_toggle", skypeTxOverlayEnabled);
            }
        }

        private void SwitcherWindows_HwndContainerUpdated(object sender, IntPtr e)
        {
            // Runs later on the UI thread at ContextIdle priority, and the product is checked only
            // when the action runs; products other than Verdi do nothing.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // this onnly applies to the Verdi, for now
                    if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Verdi)
                        Components.UI.VideoControls.Verdi.WindowManager.Init();
                }),
                DispatcherPriority.ContextIdle);
        }

        private void TopBar_DefaultOutputChanged(object sender, DefaultOutputChangedEventArgs e)
        {
            // Only the first HLC100 child of the switcher area is updated. Nothing happens if
            // there is none or if the event args are null.
            if(Main_Switcher_Area.Children.OfType<HLC100>().Count() != 0)
            {
                HLC100 hlc = Main_Switcher_Area.Children.OfType<HLC100>().FirstOrDefault();
                if (hlc != null && e != null) hlc.DefaultOutputSource = e.DefaultOutput.ToString();
            }

        }
    }
}
