/*
 * Brings the main switcher window from start-up to fully running, and keeps its published state
 * pages current. InitFC3Servers registers data directories, creates the command and response
 * servers and records the start time. OnContentRendered runs once: it signals a named system
 * event, shares folders in the background, binds DDR decks to every workspace, and ends by calling
 * AfterCompletelyLoaded. That method sets the loaded flag that ProcessMonitorsSizeChange waits
 * for, resumes session saving, and starts a background thread that drains two queues into the page
 * dictionary. Display and shortcut-state changes pass through timers that debounce them before
 * they take effect.
 */
using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using static Components.UI.Controls.ControlsHelper;
using Components.UI.DDR;
using Components.UI.IsoMonitors;
using Components.UI.LiveSetControls;
using Components.UI.LiveStory;
using Components.UI.PTZ.Models;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using FrameWork.Versions.CLR;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Admin;
using Framework.Publishing;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.WebServer;
using Components.UI.Ext;
using Modules.UI.Common;
using Processing.Ndi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Modules.UI
{
    /// <summary>
    /// Interaction logic for TCHDLive.xaml
    /// </summary>
    public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, IHasSwitcherHwnd
    {
        /// <summary>
        /// Depth-first, pre-order search of the visual tree: each child is tested before its
        /// descendants, and the first Button met is returned. It returns null when parent is null
        /// or the subtree holds no Button. For a panel whose first child is a border wrapping a
        /// button and whose second child is a button, the wrapped button is returned.
        /// </summary>
        public static Button FindButton(DependencyObject parent)
        {
            if (parent == null)
                return null;

            Button button = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                button = child as Button;
                if (button != null)
                    return button;

                // The child is not a Button, so its subtree is searched, and a hit there ends the
                // loop before the next sibling is tried.
                button = FindButton(child);
                if (button != null)
                    break;
            }
            return button;
        }

        /**
         * Stuffing all the FC3 communication stuff into one function, as startup blocked on
         * initFC4Servers blocking on configuration
         */
        void InitFC3Servers()
        {
            // Program data goes under a fixed folder below the machine's ProgramData directory.
            // Product data goes one level deeper, in a folder named by the product family setting,
            // or by the product name when that setting is empty.
            var data = System.Environment.GetEnvironmentVariable("ProgramData");
            data = System.IO.Path.Combine(data, "ZennoNia");
            DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.PROGRAM_DATA, data, "");
            data = System.Environment.GetEnvironmentVariable("ProgramData");
            data = System.IO.Path.Combine(data, "ZennoNia");
            String programId = FrameWork.Versions.CLR.Access.Setting("/product/family_name");

            if (String.IsNullOrEmpty(programId))
                programId = FrameWork.Versions.CLR.Access.Setting("/product/name");

            data = System.IO.Path.Combine(data, programId);
            DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.PRODUCT_DATA, data, "");

            // Each launcher directory pair maps its tag to a shortcut type and registers every
            // non-empty path for that type.
            foreach (FrameWork.Data.Launcher.configuration.Types.directory_pair_type pair in
                _TcModel.LauncherFc4.GetData().DirectoryPairList)
            {
                var type = DirectoryProperties.GetShortcutType(pair.Tag);
                //FC3 Launcher add a directory property for the CLIP type, which causes a disk write each startup
                //Skip the CLIP
                foreach (var path in pair.PathsList)
                {
                    if (!String.IsNullOrEmpty(path) && type != DirectoryProperties.ShortcutType.CLIP)
                        DirectoryProperties.SetProperties(type, path, "");
                }
            }

            // The start time is captured right after the command server exists. OnContentRendered
            // later passes it to AfterCompletelyLoaded, which uses it for the boot timer.
            m_TCHDCommand = new TCHDCommand("UI:command", this);

            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Created TCHDCommand Server: " + System.DateTime.Now.Second.ToString() +
                                           " " + System.DateTime.Now.Millisecond.ToString(), "STARTUP");
            _StartupTime = DateTime.Now;

            // Only the first config-processed notification sets the flag; later ones return early,
            // so HasConfigBeenProcessed goes from false to true once.
            m_TCHDCommand.OnConfigProcessed += (_, __) =>
            {
                if (HasConfigBeenProcessed)
                    return;
                HasConfigBeenProcessed = true;
            };

            // Refresh requests from the hardware output response server are handled by
            // OnHWOutRefreshRequested.
            m_HWOutResponseServer = new HardwareOutResponseServer("UI|hw_output:response", this);
            m_HWOutResponseServer.RefreshRequested += OnHWOutRefreshRequested;

            m_AudioEffectsResponseServer = new AudioEffectsResponseServer("UI|audioeffects|1:response");
        }

        /// <summary>
        /// The same tab request goes to both the lower tab pane and the ME pane.
        /// </summary>
        public void OpenTabWithName(string tabname)
        {
            m_LowerTabPane.OpenTabWithName(tabname);
            MePane.OpenTabWithName(tabname);
        }

        public void OpenTabForInputNumber(int input)
        {
            m_LowerTabPane.OpenTabForInputNumber(input);
            MePane.OpenTabForInputNumber(input);
        }

        /// <summary>
        /// Runs once, on first render: it unsubscribes itself so later renders do nothing, and in
        /// the designer it returns before doing anything.
        /// </summary>
        void OnContentRendered(object sender, EventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            ContentRendered -= OnContentRendered;

            // A manual-reset named event is created unsignaled and then set at once, so any
            // process waiting on that name stays released from now on.
            m_ConfiguredEvent = NativeMethods.CreateEvent(IntPtr.Zero, true, false,
                "WELLEDEX_UI_CONFIGURED");

            bool setEventReturn = NativeMethods.SetEvent(m_ConfiguredEvent);

            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("WELLEDEX_UI_CONFIGURED SetEvent returned " +
                                           setEventReturn.ToString());


            // Set up Additional Window Messages
            SessionHandler shnd = SessionHandler.GetSessionHandler();
            UserHandler uhnd = UserHandler.GetUserHandler();

            _TcWndProc = new TcWndproc(this);

            // Sharing runs on the thread pool so the UI is not held up. All three shares are
            // removed first and then re-created. The liveset folder is shared only when the max
            // liveset sources setting is set and is not "0". The animation buffer folder is shared
            // only when that setting reads exactly "true". The source animations folder is shared
            // every time.
            Task.Run(() =>
            {
                ShareUtilities.UnshareShareName(ANIM_SHARE_NAME);
                ShareUtilities.UnshareShareName(LIVESET_SHARE_NAME);
                ShareUtilities.UnshareShareName(FBANIM_SHARE_NAME);
                String maxLivesets = Access.Setting("/switcher/max_liveset_sources");
                if (!String.IsNullOrEmpty(maxLivesets) && !String.Equals(maxLivesets, "0"))
                {
                    ShareUtilities.SharePath(
                        DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.LIVESET),
                        LIVESET_SHARE_NAME);
                }

                if (Access.Setting("/animation_buffers/enabled").Equals("true"))
                {
                    ShareUtilities.SharePath(
                        DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.ANIMATION_FRAME_BUFFER),
                        FBANIM_SHARE_NAME);
                }

                ShareUtilities.SharePath(
                    DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.SOURCE_ANIMATIONS),
                    ANIM_SHARE_NAME);
            });

            // ----------------------- Default User DDR Attachment State ----------------------- //
            List<int> ddrIndicesWithoutAttachments = new List<int>();
            // When the lower pane or its DDR list is missing, the list is empty and the binding
            // loop below does nothing.
            List<DDR> ddrs = m_LowerTabPane?.DdrList == null ? new List<DDR>() : m_LowerTabPane.DdrList.Select(x => x.Ddr).ToList();
            foreach (Column col in Switcher.TheColumnList)
            {
                if (col == null) continue;

                if (col.IsUserDdr) ddrIndicesWithoutAttachments.Add(col.ColumnIndex);
            }

            // ddrs[i] and DdrList[i] line up by index. Each DDR's deck and timecode display are
            // bound in every workspace at the switcher index of its list entry.
            for (int i = 0; i < ddrs.Count(); i++)
            {
                if (ddrs[i] == null || m_LowerTabPane.DdrList[i] == null)continue;
                foreach (var workspace in Workspaces)
                {
                    if (workspace == null) continue;
                    workspace.SetDeckOverlord(ddrs[i], m_LowerTabPane.DdrList[i].SwitIndex);
                    workspace.SetTimecodeControlOverlord(ddrs[i].GetTimeCodeDisplay(),
                        m_LowerTabPane.DdrList[i].SwitIndex);
                }
            }
            // ----------------------- Default User DDR Attachment State ----------------------- //


            // ----------------------- HLC Attachment State ----------------------- //
            int num_ddrhlcs = TheConfigPanel?.ListOfDDRHLC == null ? 0 : TheConfigPanel.ListOfDDRHLC.Count; //No need to do anything if there are no HLC DDRs

            // Each HLC DDR is matched to a switcher column by its shortcuts prefix. When no column
            // has that id, the DDR is skipped; otherwise it is bound at that column's index.
            for (int i = 0; i < num_ddrhlcs; i++)
            {
                foreach (var workspace in Workspaces)
                {
                    if (workspace == null || TheConfigPanel == null || TheConfigPanel.ListOfDDRHLC == null) continue;
                    Column hlcColumnList =
                        ColumnList.GetColumnList()?.GetColumnById(TheConfigPanel.ListOfDDRHLC[i]?.ShortcutsPrefix);
                    if (hlcColumnList == null)
                    {
                        continue;
                    }

                    workspace.SetDeckOverlord(TheConfigPanel.ListOfDDRHLC[i], hlcColumnList.ColumnIndex);
                    workspace.SetTimecodeControlOverlord(TheConfigPanel.ListOfDDRHLC[i].GetTimeCodeDisplay(),
                        hlcColumnList.ColumnIndex);
                }
            }
            // ----------------------- HLC Attachment State ----------------------- //

            Shortcuts shortcuts = Shortcuts.GetShortcuts();
            // The preview toggle shortcut calls OnMePreviewToggle.
            shortcuts.AttachToShortcut("virtualinputs_me_preview_current", OnMePreviewToggle);

            // Workspace stuff we can't do in the style
            ControlsHelper.FindAllCntrlsOfTypeTAndDoAction<Popup>(this,
                (Popup popup) => PopupHelper.SetAttach(popup, true));

            // A second named manual-reset event is created unsignaled and is not set here.
            m_HideEvent = NativeMethods.CreateEvent(IntPtr.Zero, true, false, "ZennoNia_Hide_Launcher");
            Switcher.SetSwitcherLoaded();
            // Rendered with its panes in place: the saved layouts load, saving resumes.
            AfterCompletelyLoaded(_StartupTime);
        }

        /// <summary>
        /// Does nothing until AfterCompletelyLoaded has set m_completelyLoaded, so size changes
        /// during start-up are ignored. The work is posted at ContextIdle priority, so it runs
        /// after pending layout and input.
        /// </summary>
        public void ProcessMonitorsSizeChange()
        {
            if (!m_completelyLoaded)
                return;

            if (Application.Current.MainWindow != null && Application.Current.Dispatcher.CheckAccess())
                if (Application.Current == null || DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
                    return;

            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                if (!m_ShuttingDown)
                {
                    // The change block retries. Each pass re-lays out every preview rectangle and
                    // refreshes its audio slider support from the active preset's input count, and
                    // passes repeat until ChangedAndSync reports true.
                    using (var c = new RootViewModel.ChangeBlock(_TcModel.DisplaySettings))
                    {
                        do
                        {
                            foreach (var prevRect in m_PreviewRECTS)
                            {
                                prevRect.SetRect();
                                if (m_AudioMixer != null)
                                {
                                    prevRect.UpdateSupportsAudioSlider(m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Count());
                                }
                            }
                        } while (!_TcModel.DisplaySettings.Owner.ChangedAndSync(c));
                    }
                }
            }));
        }

        public void SendXMLPreviewClippingsState()
        {
        }

        /// <summary>
        /// Builds a binding on the given path that writes back to its source on every property
        /// change, not on focus loss.
        /// </summary>
        Binding SetAndGetBinding(string BindingName, BindingMode bMode)
        {
            Binding aBinding = new Binding(BindingName);

            aBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            aBinding.Mode = bMode;

            return aBinding;
        }

        void SetupDynamicDDRsAndVirtualInputs()
        {
            // Builds a context menu with one localized item, and routes its click to
            // RemoveMenuItem_Clicked.
            var conMenu = new ContextMenu();
            var remMenuItem = new MenuItem
            {
                Header = LocalizedString.GetStringResource("Properties_Ell")
            };
            conMenu.Items.Add(remMenuItem);
            remMenuItem.Click += RemoveMenuItem_Clicked;
        }

        Binding SetVirtualBinding()
        {
            // One-way binding to a Value property, refreshed on each change.
            Binding virtualInputsBinding = new Binding("Value");

            virtualInputsBinding.Mode = BindingMode.OneWay;
            virtualInputsBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            return virtualInputsBinding;
        }

        /// <summary>
        /// Returns null unless the check box is checked; false and the indeterminate null state
        /// both count as off. Otherwise it keeps only the digits of the converted time and stops
        /// after six. Text like 01:02:03:15 would give 010203, and a string with fewer than six
        /// digits is returned as found.
        /// </summary>
        String TimeXMLStr(TimeSpan tmspn, CheckBox cb)
        {
            if (cb.IsChecked != true) //It could be null because of tri-state for Stop At End
                return null;

            String converted_timespan = Framework.UI.TimeUtilities.ConvertTimeSpanToString(tmspn);

            StringBuilder strBuilder = new StringBuilder();

            foreach (char c in converted_timespan)
            {
                if (Char.IsDigit(c))
                    strBuilder.Append(c);

                if (strBuilder.Length == 6)
                {
                    break;
                }
            }
            return strBuilder.ToString();
        }

        void CloseTitleEditWindow()
        {
            // Does nothing when no editor is open. Otherwise the editor's left, top, width and
            // height are saved to the session under TitleEditWindow_Settings before it closes.
            if (m_TitleEditor != null)
            {
                SessionHandler.GetSessionHandler().SetAttribute("WindowLeft",
                    FixedConvert.ToString(m_TitleEditor.Left), "TitleEditWindow_Settings", false);
                SessionHandler.GetSessionHandler().SetAttribute("WindowTop",
                    FixedConvert.ToString(m_TitleEditor.Top), "TitleEditWindow_Settings", false);
                SessionHandler.GetSessionHandler().SetAttribute("WindowWidth",
                    FixedConvert.ToString(m_TitleEditor.Width), "TitleEditWindow_Settings", false);
                SessionHandler.GetSessionHandler().SetAttribute("WindowHeight",
                    FixedConvert.ToString(m_TitleEditor.Height), "TitleEditWindow_Settings", false);
                m_TitleEditor.Close();
            }
        }

        /// <summary>
        /// Debounces display changes. Each call zeroes the count and restarts a 1750 ms timer. The
        /// first tick calls AdjustDisplaySettings. The second tick, 3500 ms after the last change,
        /// refocuses the window, stops the timer, zeroes the count and raises the update. A change
        /// that arrives between the ticks starts the sequence over.
        /// </summary>
        void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            // the increment from 0 is essentially *skip check until delayed until timer has ticked*
            _SetForegroundForDisplayChangeCount = 0;
            if (_SetForegroundForDisplayChangeTimer == null)
            {
                _SetForegroundForDisplayChangeTimer = new DispatcherTimer();
                _SetForegroundForDisplayChangeTimer.Interval = TimeSpan.FromMilliseconds(1750);
                _SetForegroundForDisplayChangeTimer.Tick += (object send, EventArgs args) =>
                {
                    _SetForegroundForDisplayChangeCount++;
                    if (_SetForegroundForDisplayChangeCount == 1)
                    {
                        AdjustDisplaySettings();
                    }
                    else if (_SetForegroundForDisplayChangeCount > 1)
                    {
                        FocusTriCasterWindow();
                        _SetForegroundForDisplayChangeTimer.Stop();
                        _SetForegroundForDisplayChangeCount = 0;
                        Components.UI.VideoControls.Verdi.VerdiDesktopLauncher.InvokeTCHDLiveUpdated();
                    }
                };
            }
            // Stopping before starting makes a running timer begin its full interval again instead
            // of keeping its old deadline.
            _SetForegroundForDisplayChangeTimer.Stop(); // reset
            _SetForegroundForDisplayChangeTimer.Start();
        }

        /// <summary>
        /// Runs last in start-up. First it sets m_completelyLoaded, which ProcessMonitorsSizeChange
        /// checks. It then schedules delayed flags, loads workspace slots, sends output sources,
        /// starts page publishing and resumes session saving. Steps that need the output config
        /// rows wait for RowsCreated when those rows do not exist yet.
        /// </summary>
        void AfterCompletelyLoaded(DateTime startupTime)
        {
            m_completelyLoaded = true;

            // After 3333 ms on a pool thread, the switcher is marked completely loaded and the
            // window is refocused through the dispatcher, because window calls must run on the UI
            // thread.
            Task.Delay(3333).ContinueWith(
                _ =>
                {
                    Switcher.CompletelyLoaded = true;
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (Application.Current.MainWindow != null)
                            {
                                FocusTriCasterWindow();
                            }
                        });
                    }
                });

            // After 33333 ms the switcher's blacken-state check is turned off.
            Task.Delay(33333).ContinueWith(_ => Switcher.CheckBlackenState = false);
            m_ErrorServer = new ErrorServer();

            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Application.Current.MainWindow != null)
                    {
                        FocusTriCasterWindow();
                    }
                });
            }

            // Each workspace restores its saved slot.
            foreach (WorkspaceManager workspace in Workspaces)
            {
                workspace.LoadSavedSlot();
            }

            // When the panel has no rows yet, sending waits for RowsCreated; otherwise it happens
            // now. The same pattern follows below for tee config and previews.
            if (TheOutputConfigPanel != null)
            {
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += (s, args) => { SendOutputSourcesToMonitors(); };
                else
                    SendOutputSourcesToMonitors();
            }

            if (m_LEDControl != null)
            {
                // The LED control gets only DDRs whose content types include Clips, or null when
                // the lower pane or its list is missing. The two class handlers fire for preview
                // mouse down and mouse move in every Window of the process.
                m_LEDControl.DDRs = LowerTabsPane?.DdrList == null ? null : LowerTabsPane.DdrList.Where(x => x.Ddr.ContentTypes.Contains("Clips")).Select(x => x.Ddr).ToArray();
                EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnPreviewMouseDown));
                EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseMoveEvent, new MouseEventHandler(OnPreviewMouseMove));
            }

            UpdateWebMessages();

            NotificationSystem.Instance.StartBootTimer(startupTime, FrameWork.Versions.CLR.Access.Setting("/product/verbose_name"),
                FrameWork.Versions.CLR.Access.Setting("/product/version_id") + "-" + BuildNumber.GetBuildNumber(),
                NDIMeta.GetNDIVersion(), FrameWork.Versions.CLR.Access.Setting("/product/brand"));

            // Saving was suppressed until this point; it is turned back on and one save is written
            // at once.
            SessionHandler.GetSessionHandler().SuppressSaving = false;
            SessionHandler.GetSessionHandler().SaveSession();
            Shortcuts.GetShortcuts().FullStateChanged += OnFullStateChanged;

            // The first shortcut_states page is built off the UI thread; later ones come from
            // OnFullStateChanged.
            Task.Run(() => { _pgDict.UpdatePage("shortcut_states", Shortcuts.GetShortcuts().GetShortcutStatesInfo().ToString()); });
            // The page thread drains both queues: shortcut feedback from OnUpdateStateWebPage, and
            // tally strings. As a background thread, it does not keep the process alive at exit.
            _tallyCollections = new BlockingCollection<object>[] { _ShortcutStatesFc4Queue, _TallyPageQueue};
            var pageThread = new Thread(UpdatePageThreadProc);
            pageThread.Name = "Modules.UI.UpdatePageProcessor";
            pageThread.Priority = ThreadPriority.Normal;
            pageThread.IsBackground = true;
            pageThread.Start();

            if (TheOutputConfigPanel != null)
            {
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += (s, args) => { SendOutputSourcesToTeeConfig(); };
                else
                    SendOutputSourcesToTeeConfig();
            }

            Config.Singleton.PageDictionary = _pgDict;

            RenderCapability.TierChanged += OnRenderCapabilityTierChanged;
            // Called once directly, so the render tier is checked at start-up as well as on later
            // changes.
            OnRenderCapabilityTierChanged(this, EventArgs.Empty);

            // LateInit runs only when the lower pane implements IAutomationLateInit.
            if (m_LowerTabPane != null && m_LowerTabPane is IAutomationLateInit)
            {
                IAutomationLateInit lowerTab = m_LowerTabPane as IAutomationLateInit;
                if (lowerTab != null)
                {
                    lowerTab.LateInit();
                }
            }

            // The mix-minus output is toggled once now, and again whenever NeedsTsdMixMinus
            // changes.
            m_AudioMixer.StartWatchingInputChanges();
            m_AudioMixer.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(m_AudioMixer.NeedsTsdMixMinus))
                    ToggleMixMinusNdiOutput();
            };
            ToggleMixMinusNdiOutput();

            if (TheOutputConfigPanel != null)
            {
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += (s, args) => { SendOutputSourcesToPreviews(); };
                else
                    SendOutputSourcesToPreviews();
            }
            if (m_LEDControl != null)
                m_LEDControl.SystemLoaded = true;

            // The block detector is created on the dispatcher thread, and Invoke waits for that
            // before returning.
            Application.Current.Dispatcher.Invoke(() =>
            {
                m_UiBlockDetector = new UiBlockDetector(400);
            });
        }

        /// <summary>
        /// Skips the message when the brand or branding setting contains one of two markers,
        /// compared in lower case. Otherwise it adds one notification that uses a packaged QR code
        /// image as its thumbnail.
        /// </summary>
        void UpdateWebMessages()
        {
            if (!String.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/product/brand")) &&  FrameWork.Versions.CLR.Access.Setting("/product/brand").ToLower().Contains("selroto"))
                return;

            if (!String.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/product/branding")) && FrameWork.Versions.CLR.Access.Setting("/product/branding").ToLower().Contains("lorvolin"))
                return;

            Thumbnail notificationCenterThumb = new Thumbnail();
            notificationCenterThumb.IconImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Modules.UI;component/QR_Code_TriCaster_Camera_App.png", UriKind.RelativeOrAbsolute));
           
            String messageText = "Stream your iPhone's camera to TriCaster.\nScan QR code to download 'TriCaster Camera' from the AppStore.";
            NotificationSystem.Instance.AddMessage(messageText, imageThumb: notificationCenterThumb);            
        }

        /// <summary>
        /// Compares each active display's refresh rate with the switcher frame rate rounded to
        /// whole hertz. A display is flagged when it differs by 2 Hz or more and is not at least
        /// 1.95 times the target. At a 59.94 rate the target is 60: 59 Hz passes, 120 Hz passes as
        /// a multiple, and 50 Hz is flagged.
        /// </summary>
        private void validateFreq()
        {
            int targetFreq = (int)Math.Round(SwitcherProperties.Framerate);

            // The query is lazy, so each foreach or Any below reads the displays' current modes
            // again.
            var displaysWithdifferentFreq =
                DisplayManager.ActiveDisplays.Where(x => Math.Abs(x.CurrentDisplayMode.Frequency - targetFreq) >= 2 &&
                                                         !((float)x.CurrentDisplayMode.Frequency/(float)targetFreq >= 1.95));

            string messageBody = string.Empty;

            foreach(var disp in displaysWithdifferentFreq)
                messageBody += $"{disp.DisplayName}@{disp.CurrentDisplayMode.Frequency}Hz\n";

            // When the session says to ignore the check, a mismatch only produces an alert
            // notification and no dialog is shown.
            bool ignoreFreqCheck = SessionHandler.GetSessionHandler().GetAttribute("IgnoreFrequencyCheck") == "true";
            if (ignoreFreqCheck)
            {
                if(displaysWithdifferentFreq.Any())
                    NotificationSystem.Instance.AddMessage($"The following displays' frequencies do not match the session's target frequency of {targetFreq}Hz:{messageBody}",PriorityLevel.Alert);
                return;
            }

            if(displaysWithdifferentFreq.Any())
            {
                // The dialog is owned by the preview window handle taken from the display
                // settings.
                IntPtr lastActive = (IntPtr) _TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;

                var cd = new OkCancelDialogLong(messageBody ?? "", "Display Frequency Validation", $"The following displays' frequencies do not match the session's target frequency of {targetFreq}Hz:", "Do you wish to correct this now?", true, "Yes", "No");

                var dialogResult = DialogModel.OpenDialog(cd, null, default(ClickAwayMode), null, true, lastActive);

                // Any answer but Yes, including a null result, falls back to an alert. Yes tries
                // to set each flagged display to its current width and height at the target rate,
                // and reports each failure.
                if (dialogResult.DialogResult != true || !dialogResult.DialogResult.Value)
                {
                    //Fallback to a notification
                    NotificationSystem.Instance.AddMessage($"The following displays' frequencies do not match the session's target frequency of {targetFreq}Hz:{messageBody}", PriorityLevel.Alert);
                }
                else
                {
                    foreach(var disp in displaysWithdifferentFreq)
                    {
                        if(!disp.SetResolutionAndFrequency(disp.CurrentDisplayMode.Width, disp.CurrentDisplayMode.Height, targetFreq ))
                            NotificationSystem.Instance.AddMessage($"Unable to adjust {disp.DisplayName}'s frequency ({disp.CurrentDisplayMode.Frequency}Hz) to match the session's target frequency ({targetFreq}Hz).",
                                                                   PriorityLevel.Alert);
                    }
                }

                //Handle the dont ask me again section
                if (cd.DontBotherMe && dialogResult.DialogResult != null && dialogResult.DialogResult.Value == false)
                {
                    // The ignore flag is saved only when the box was ticked and the answer was an
                    // explicit No.
                    SessionHandler.GetSessionHandler().SetAttribute("IgnoreFrequencyCheck", "true", true);
                }
            }
        }

        void OnRenderCapabilityTierChanged(object sender, EventArgs e)
        {
            // RenderCapability.Tier holds the rendering tier in its high word, so shifting by 16
            // gives 0, 1 or 2. Anything below 2, or a process forced to software rendering, posts
            // a critical notification.
            int tier = RenderCapability.Tier >> 16;
            if (tier < 2 || RenderOptions.ProcessRenderMode == System.Windows.Interop.RenderMode.SoftwareOnly)
            {
                NotificationSystem.Instance.AddMessage("Graphics card performance insufficient.", PriorityLevel.Critical);
            }
        }

        /// <summary>
        /// Does nothing when there is no main window. The forced foreground call runs when evilly
        /// is true, or when the active window is neither the main window nor the parent window.
        /// Activate and Focus then run every time.
        /// </summary>
        void FocusTriCasterWindow(bool evilly = false)
        {
            if (Application.Current == null || Application.Current.MainWindow == null)
                return;
            // GetActiveWindow returns zero when no window of this thread is active, and the title
            // read is skipped in that case.
            IntPtr frontMostHwnd = NativeMethods.GetActiveWindow();
            if (frontMostHwnd != IntPtr.Zero)
            {
                int activeNameLen = NativeMethods.GetWindowTextLength(frontMostHwnd);
                StringBuilder nameStr = new StringBuilder(activeNameLen + 1);
                NativeMethods.GetWindowText(frontMostHwnd, nameStr, nameStr.Capacity);
            }
            IntPtr ourHwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            var needForce = evilly || (frontMostHwnd != ourHwnd && frontMostHwnd != GetParentHwnd());
            if (needForce)
            {
                FrameWork.Display.CLR.Utilities.SetForegroundWindowEvil(ourHwnd);
            }
            Activate();
            Focus();
        }

        /// <summary>
        /// Runs on the page thread until shutdown; each pass handles one queued item through
        /// ExceptionLogger.
        /// </summary>
        void UpdatePageThreadProc()
        {
            while (!m_ShuttingDown)
            {
                ExceptionLogger.PerformActionAndLogExceptions(UpdatePageProcessor);
            }
        }

        void UpdatePageProcessor()
        {
            object item;
            // TakeFromAny blocks until either queue has an item. FeedbackEventArgs update a
            // per-shortcut page and the saved configuration, strings replace the tally page, and
            // any other type is dropped.
            BlockingCollection<Object>.TakeFromAny( _tallyCollections, out item);
            if (item is FeedbackEventArgs)
            {
                ProcessUpdateStateWebPage((FeedbackEventArgs)item);
            }
            else if (item is string)
            {
                _pgDict.UpdatePage("tally", (string)item);
            }
        }

        public void UpdatePage(string url, string content)
        {
            // Writes straight to the page dictionary on the caller's thread, without going through
            // the queues.
            _pgDict.UpdatePage(url, content);
        }

        void OnUpdateStateWebPage(object sender, FeedbackEventArgs fargs)
        {
                // Only queues the feedback; the page thread does the page and configuration
                // writes, so the caller is not held up by them.
                _ShortcutStatesFc4Queue.Add(fargs);
        }


        //This call creates the ShortcutStateConfiguration if it doesn't exist, and writes to it.
        void ProcessUpdateStateWebPage(FeedbackEventArgs fargs)
        {
            // Each shortcut gets its own page, named "state." followed by the shortcut name. The
            // lock covers the lazy creation of the configuration and the edit. On every pass the
            // entry is looked up by name, added when missing, and overwritten. A null sender is
            // stored as the text "null", and a null value as an empty type and value.
            _pgDict.UpdatePage("state." + fargs.ShortcutName, ShortcutsServer.GenerateShortcutStateTag(fargs));

            lock (_ShortcutStatesFc4Lock)
            {
                if (_shortcutStateConfiguration == null)
                    _shortcutStateConfiguration = new ShortcutStateConfiguration("ShortcutState.configuration");
                
                using (var c = new RootViewModel.ChangeBlock(_shortcutStateConfiguration))
                {
                    do
                    {
                        ShortcutEntry entry = _shortcutStateConfiguration.Entries.ToList().Where(x => x != null && x.Name != null && x.Name.Equals(fargs.ShortcutName)).FirstOrDefault();
                        if (entry == null)
                        {
                            _shortcutStateConfiguration.AddDefaultItemToList("Entries", null);
                            entry = _shortcutStateConfiguration.Entries.Last();
                        }

                        entry.Name = fargs.ShortcutName;
                        entry.Sender = fargs.SenderName == null ? "null" : fargs.SenderName;
                        entry.Type = (fargs.Value == null) ? "" : fargs.Value.GetType().ToString();
                        entry.Value = (fargs.Value == null) ? "" : fargs.Value.ToString();
                    } while (_shortcutStateConfiguration.Owner.ChangedAndSync(c) == false);
                }
            }
        }

        /// <summary>
        /// Coalesces state changes. The first change creates a 1000 ms timer, and each tick stops
        /// it and rebuilds shortcut_states on a pool thread, so changes that arrive while the timer
        /// runs lead to one rebuild.
        /// </summary>
        void OnFullStateChanged(object sender, EventArgs e)
        {
            //Use this to fire very soon, but not every time
            if (_UpdateStateTimer == null)
            {
                _UpdateStateTimer = new DispatcherTimer();
                _UpdateStateTimer.Interval = TimeSpan.FromMilliseconds(1000);
                _UpdateStateTimer.Tick += (object send, EventArgs args) =>
                {
                    _UpdateStateTimer.Stop();
                    Task.Run(() => _pgDict.UpdatePage("shortcut_states",
                        Shortcuts.GetShortcuts().GetShortcutStatesInfo().ToString()));
                };
            }
            _UpdateStateTimer.Start();
        }
    }
}
