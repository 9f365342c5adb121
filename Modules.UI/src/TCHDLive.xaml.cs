/*
 * Routes configuration and preview events for the main switcher window. It opens the input
 * configuration popup for a column, whether asked through the service interface, by an iso monitor
 * or by a frame-buffer request. It places the output configuration and selector bar popups inside
 * a display's working area. It forwards output source changes to workspace iso monitors, OpenGL
 * previews and m_TeeConfig, and starts the macro process again each time it exits. It also links
 * iso monitors to the shared context menu, the output row and their workspace as they load.
 * TheConfigPanel and its popup are shared by every open request, and the close handler is swapped
 * on each open so only the latest one stays attached.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Components.UI.CG;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Modules.UI.OutputConfig;
using ColumnType = Components.UI.Switcher.Interfaces.Constants.ColumnType;
using SwitcherType = Components.UI.Switcher.Interfaces.Constants.SwitcherType;
using Constants = Components.UI.VideoControls.Interfaces.Constants;

#endregion


namespace Modules.UI
{
    public partial class TCHDLive  : Window,
                                   I_PreviewHandler,
                                   ITitleEditOwner,
                                   Components.UI.Services.Interfaces.Entities.IShortcutProvider,
                                   ITCHDLiveService,
                                   IExtApp,
                                   ControlsHelper.IHasSwitcherHwnd,
                                   IDisposable
    {
        /// <summary>
        /// Opens the input configuration panel of the column at the target control. The panel
        /// reads what it shows from the column; data is the caller's own model.
        /// </summary>
        void ITCHDLiveService.ShowConfigPanel(FrameworkElement target, object data, object column)
        {
            // Only column reaches the panel, cast to Column; data is not passed on, and any object
            // that is not a Column makes OpenConfigPanel return without opening anything.
            Framework.UI.NetUtilities.InvokeIfNecessary(() => OpenConfigPanel(target, column as Column, eatFirstMouseUp: false));
        }

        /// <summary>
        /// Opens the configuration panel centred (no target) and switches it to its PTZ preset
        /// view. With auto_close, each call refreshes a timestamp, and the popup closes once more
        /// than 3000 ms pass without another call. For example, calls at 0 ms and 2000 ms close it
        /// on the first 200 ms tick after 5000 ms.
        /// </summary>
        void ITCHDLiveService.ShowPTZPresets(object column, bool auto_close)
        {
            Framework.UI.NetUtilities.InvokeIfNecessary(() =>
                                                        {
                                                            // A null target makes OpenConfigPanel centre the
                                                            // panel on the primary display, or on this window
                                                            // when there is none.
                                                            OpenConfigPanel(null, column as Column, eatFirstMouseUp: false);
                                                            TheConfigPanel.ShowPTZPresets();

                                                            if (auto_close)
                                                            {
                                                                // The stamp is refreshed on every call, so repeated
                                                                // calls keep the popup open longer.
                                                                _auto_close_last_update = DateTime.Now;
                                                                // One timer is created on first use and reused, so
                                                                // its Tick handler is attached only once.
                                                                if (_auto_close_timer == null)
                                                                {
                                                                    _auto_close_timer = new DispatcherTimer();
                                                                    _auto_close_timer.Interval = TimeSpan.FromMilliseconds(200);
                                                                    _auto_close_timer.Tick += (a, b) =>
                                                                                              {
                                                                                                  // The timer stops itself when it closes the popup; a
                                                                                                  // later auto_close call starts it again. It closes
                                                                                                  // TheConfigPopup whatever the user is doing in it.
                                                                                                  if ((DateTime.Now - _auto_close_last_update).TotalMilliseconds > 3000)
                                                                                                  {
                                                                                                      _auto_close_timer.Stop();
                                                                                                      TheConfigPopup.IsOpen = false;
                                                                                                  }
                                                                                              };
                                                                }
                                                                _auto_close_timer.Start();
                                                            }
                                                        }
                                                       );
        }

        /// <summary>
        /// Only rows whose output index passes Constants.IsOutputIndependent are handled. The new
        /// source goes first to the iso monitors of every workspace, then to each OpenGL preview
        /// rect, and last to m_TeeConfig.
        /// </summary>
        protected void OnOutputSourceChanged(object sender, OutputSourceChangedEventArgs e)
        {
            if (e.Row == null || e.Row.OutputIndex == null || !Constants.IsOutputIndependent(e.Row.OutputIndex.Value))
                return;
            // notify workspaces
            foreach (var workspace in Workspaces)
            {
                foreach (var iso in workspace.IsoMonitors)
                {
                    if (e.Row != null && e.Row.OutputIndex != null)
                        iso.ProcessOutputChanged(e.Row.OutputIndex.Value, TheOutputConfigPanel.GetVideoSource(e.Row));
                }
            }
            
            // notify rect:s
            foreach (var rect in m_PreviewRECTS)
            {
                // Each preview receives the source translated into a source type and index by
                // ProcessOutputsForOpenGlPreview.
                ProcessOutputsForOpenGlPreview(e.Row, rect);
            }

            // self
            if (e.Row != null && e.Row.OutputIndex != null)
                m_TeeConfig.SetOutputSource(e.Row.OutputIndex.Value, this.TheOutputConfigPanel.GetVideoSource(e.Row));
        }

        /// <summary>
        /// Maps a row's video source, by its InternalName compared case-insensitively, to an OpenGL
        /// preview source type and an index. Rows without an output index and rows with no source
        /// are ignored.
        /// </summary>
        private void ProcessOutputsForOpenGlPreview(OutputConfigRow row, OpenGLPreview oglp)
        {
            if (row != null && row.OutputIndex != null)
            {

                Source src = TheOutputConfigPanel.GetVideoSource(row);
                if(src == null)
                    return;
                

                // Checked first, so any name starting with "output" takes this branch even if it
                // would match a later case.
                if (src.InternalName.ToLower().StartsWith("output"))
                {
                    int outIndex;

                    // Every digit in the name is kept and joined, so "Output3" gives "3" and
                    // "output1a2" gives "12".
                    string str = new string(src.InternalName.ToCharArray().Where(c => char.IsDigit(c)).ToArray());
                    int.TryParse(str, out outIndex);

                    // The parsed number is one-based and the preview wants zero-based: "Output3"
                    // becomes 2. A name with no digits parses to 0 and is passed as -1.
                    outIndex--;
                    oglp.ProcessOutputChanged(row.OutputIndex.Value, OpenGLPreview.VideoSourceHwOutput, outIndex);
                }
                else if (src.InternalName.ToLower().Equals("program") ||
                         src.InternalName.ToLower().Equals("program_clean"))
                {
                    // Both program names land here; the clean type is chosen from src.Clean, not
                    // from which name matched, and the M/E index is fixed at 0.
                    int       srcType = src.Clean ? OpenGLPreview.VideoSourceClean : OpenGLPreview.VideoSourceOutput;
                    const int me      = 0;
                    oglp.ProcessOutputChanged(row.OutputIndex.Value, srcType, me);
                }
                else if (src.InternalName.ToLower().Equals("preview"))
                {
                    int srcType = OpenGLPreview.VideoSourceSimulated;
                    // Preview is simulated from the PREVIEW column's switcher input number. In the
                    // designer, 0 is used in place of the column lookup.
                    int inNum   = DesignerProperties.GetIsInDesignMode(this) ? 0 : m_ColumnList.GetColumnByName("PREVIEW").SwitcherInputNumber.Value;
                    oglp.ProcessOutputChanged(row.OutputIndex.Value, srcType, inNum);
                }
                else if (src.InternalName.ToLower().Equals("me_preview"))
                {
                    int srcType = OpenGLPreview.VideoSourceSimulated;
                    // The M/E preview source reads the ME_PREVIEW column the same way.
                    int inNum   = DesignerProperties.GetIsInDesignMode(this) ? 0 : m_ColumnList.GetColumnByName("ME_PREVIEW").SwitcherInputNumber.Value;
                    oglp.ProcessOutputChanged(row.OutputIndex.Value, srcType, inNum);
                }
                else if (src.InternalName.ToLower().Equals("me_program"))
                {
                    int srcType = OpenGLPreview.VideoSourceSimulated;
                    // The M/E program source reads the ME_FOLLOW column, not a column named after
                    // it.
                    int inNum   = DesignerProperties.GetIsInDesignMode(this) ? 0 : m_ColumnList.GetColumnByName("ME_FOLLOW").SwitcherInputNumber.Value;
                    oglp.ProcessOutputChanged(row.OutputIndex.Value, srcType, inNum);
                }
                else
                {
                    // Any other name is taken as a column id; ids with no matching column leave
                    // the preview unchanged.
                    Column col = m_ColumnList.GetColumnById(src.InternalName);
                    if (col != null)
                    {
                        int srcType = 0;
                        // Crosspoint switcher columns use their own simulated type; all others use
                        // the plain simulated type.
                        if (col.SwitcherType == SwitcherType.SWITCHER_XPT)
                        {
                            srcType = OpenGLPreview.VideoSourceSimulated_XPT;
                        }
                        else
                        {
                            srcType = OpenGLPreview.VideoSourceSimulated;
                        }

                        // SwitcherInputNumber must be set for a matched column, since .Value on a
                        // null nullable throws InvalidOperationException.
                        int inNum = col.SwitcherInputNumber.Value;
                        oglp.ProcessOutputChanged(row.OutputIndex.Value, srcType, inNum);
                    }
                }
               
            }
        }

        /// <summary>
        /// When the macro process exits, its Exited handler is removed and a new
        /// Application.Macros.exe is started from the current directory with this same handler.
        /// Each exit therefore starts another copy. Senders that are not a Process are ignored.
        /// </summary>
        private void OnMacroApplicationExited(object sender, EventArgs e)
        {
            if (sender is Process)
            {
                var oldProcess = (Process) sender;
                oldProcess.Exited -= OnMacroApplicationExited;

                // The start runs on a background thread, so it does not block the thread raising
                // Exited and does not keep the application alive.
                new Thread(() =>
                                 {
                                     //Start the new process
                                     var processStartInfo = new ProcessStartInfo
                                                            {
                                                                CreateNoWindow         = true,
                                                                ErrorDialog            = false,
                                                                FileName               = "Application.Macros.exe",
                                                                RedirectStandardError  = true,
                                                                UseShellExecute        = false,
                                                                WorkingDirectory       = Environment.CurrentDirectory
                                                            };

                                     var process = new Process();
                                     // Process raises Exited only when EnableRaisingEvents is
                                     // true, so without this the restart chain would stop after
                                     // one run.
                                     process.EnableRaisingEvents = true;
                                     process.Exited += OnMacroApplicationExited;
                                     process.StartInfo = processStartInfo;
                                     process.Start();
                                 }
                      )
                    { Name="UI.OnMacroApplicationExited", IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Places and opens the output configuration popup beside the element that asked for it,
        /// inside the working area of the display under that element. Measure runs first so
        /// DesiredSize holds the panel's size before it is used below.
        /// </summary>
        private void OnRequestOutputConfig(object sender, EventArgs e)
        {
            TheOutputConfigPanel.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
            var element = sender as FrameworkElement;
            if (element == null) return;

            Point gtBlah;

            if (element is Window)
            {
                Window w = (element as Window);
                if (w == null) return;

                // For a window sender, the anchor is its top-right corner, stored relative to this
                // window's Left and Top.
                gtBlah = new Point(w.Left + w.Width - Left, w.Top - Top);
            }
            else
            {
                if (Application.Current == null) return;
                Visual window = Application.Current.MainWindow;
                if (window == null) return;

                GeneralTransform gt = element.TransformToAncestor(window);
                // For any other element, the anchor is its top-left corner relative to the main
                // window; its height is added later so the panel opens below it.
                gtBlah = gt.Transform(new Point(0.0, 0.0));
            }

            Point pt = element.PointToScreen(new Point(0.0, 0.0));
            Display sib = DisplayManager.GetDisplayFromPoint(pt);

            double maxX = sib.WorkingArea.Left + sib.WorkingArea.Width;
            double maxY = sib.WorkingArea.Top + sib.WorkingArea.Height;

            double minX = sib.WorkingArea.Left;
            double minY = sib.WorkingArea.Top;


            double calculatedX = gtBlah.X + Left;
            double calculatedY = gtBlah.Y + Top + (element is Window ? 0 : element.ActualHeight);

            // If the panel would run past the bottom, it moves beside the element, left if it
            // fits, else right, and aligns with the element's top. Example: area 1920x1080 at 0,0,
            // panel 400x600, element at 1700,700 with height 30: Y 730+600 exceeds 1080, X becomes
            // 1300, Y 700, then the clamp below gives Y 480.
            if (calculatedY + TheOutputConfigPanel.DesiredSize.Height > maxY)
            {
                if (gtBlah.X + Left - TheOutputConfigPanel.DesiredSize.Width >= minX)
                {
                    calculatedX = gtBlah.X + Left - TheOutputConfigPanel.DesiredSize.Width;
                }
                else
                {
                    calculatedX = gtBlah.X + Left + element.ActualWidth;
                }
                
                calculatedY = gtBlah.Y + Top;
            }

            // Right and bottom are clamped before left and top, so a panel larger than the working
            // area ends up pinned to the top-left.
            calculatedX = Math.Min(maxX - TheOutputConfigPanel.DesiredSize.Width, calculatedX);
            calculatedY = Math.Min(maxY - TheOutputConfigPanel.DesiredSize.Height, calculatedY);

            calculatedX = Math.Max(minX, calculatedX);
            calculatedY = Math.Max(minY, calculatedY);

            TheOutputConfigPopup.Placement = PlacementMode.Absolute;
            TheOutputConfigPopup.PlacementRectangle = new Rect(calculatedX, calculatedY, 0, 0);

            TheOutputConfigPopup.IsOpen = true;

            // Removing before adding keeps a single subscription however many times the popup is
            // opened.
            TheOutputConfigPopup.Closed -= FocusTriCasterWindowOnPopupClose;
            TheOutputConfigPopup.Closed += FocusTriCasterWindowOnPopupClose;

            var op = TheOutputConfigPopup.Child as OutputConfigPanel;

            if (op != null)
            {
                // The previous lambda is removed before a new one captures the current element, so
                // only the latest requester gets focus back on close.
                op.RequestClose -= _myOutputConfigPanelRequest;
                _myOutputConfigPanelRequest = (s, o) =>
                                                        {
                                                            var w = (element as Window);
                                                            if (w != null && !w.IsFocused)
                                                                w.Focus();
                                                            else if (!Application.Current.MainWindow.IsFocused)
                                                                Application.Current.MainWindow.Focus();
                                                        };
                op.RequestClose += _myOutputConfigPanelRequest;

                TheOutputConfigPanel.RequestClose -= OnRequestConfigClose;
                TheOutputConfigPanel.RequestClose += OnRequestConfigClose;
            }
            
        }

        /// <summary>
        /// Opens the selector bar at the bottom centre of the display that contains screen point
        /// 300,300. The centre is half the right edge, which is the area's centre only when the
        /// area starts at 0. Example: area 1920x1080, bar 800x60 gives 560,1020.
        /// </summary>
        private void SetupSelectorBar()
        {

            TheSelectorBarPopup.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));

            Display sib = DisplayManager.GetDisplayFromPoint(new System.Drawing.Point(300, 300));

            double maxX = sib.WorkingArea.Left + sib.WorkingArea.Width;
            double maxY = sib.WorkingArea.Top + sib.WorkingArea.Height;

            double minX = sib.WorkingArea.Left;
            double minY = sib.WorkingArea.Top;

            double w = TheSelectorBarPopup.ActualWidth / 2;
            double h = TheSelectorBarPopup.ActualHeight;


            double calculatedX = (maxX / 2) - w;
            double calculatedY = maxY - h;

            TheSelectorBarPopup.Placement = PlacementMode.Absolute;
            TheSelectorBarPopup.PlacementRectangle = new Rect(calculatedX, calculatedY, 0, 0);

            TheSelectorBarPopup.IsOpen = true;

            TheSelectorBarPopup.Closed -= FocusTriCasterWindowOnPopupClose;
            TheSelectorBarPopup.Closed += FocusTriCasterWindowOnPopupClose;
        }
       
        /// <summary>
        /// Only frame-buffer columns open the input configuration from this request.
        /// </summary>
        private void OnRequestBufferConfig(object sender, RequestConfigArgs e)
        {
            if ((e.Column == null) || (e.Column.Type != ColumnType.FRAMEBUFFER)) return;
            OpenInputConfig(e.Column, sender as FrameworkElement);
        }
        /// <summary>
        /// Triggers the grab_still shortcut, with its sources value chosen from the iso monitor's
        /// data in this order: program bus, preview bus, DDR menus, buffers, M/E, outputs, and
        /// otherwise inputs. Where a branch finds no match, sources stays unset and the shortcut
        /// still fires.
        /// </summary>
        private void OnRequestGrab(object sender, GrabArgs e)
        {
            var isoMonitor = sender as IsoMonitorLayout;
            if (isoMonitor == null) return;

            var sca = new ShortcutEventArgs()
                      {
                          ShortcutName = "grab_still"
                      };

            if (isoMonitor.IsoMonitorData.BusFollowing == IsoBus.Program)
            {
                sca.SetValue("sources","program");
            }
            else if (isoMonitor.IsoMonitorData.BusFollowing == IsoBus.Preview)
            {
                sca.SetValue("sources", "preview");
            }
            else if (isoMonitor.IsoMonitorData.IsoType == IsoType.Menu || isoMonitor.IsoMonitorData.IsoType == IsoType.Disk_Menu )
            {
                var ddr = ColumnList.GetColumnList().GetColumn(isoMonitor.SwitcherIoIndex);

                if (ddr != null)
                {
                    // DDR numbers are one-based positions among columns of the same type, ordered
                    // by ColumnIndex: the second such column gives "ddr2".
                    var ddrList = ColumnList.GetColumnList(ddr.Type).OrderBy(x => x.ColumnIndex).ToList();
                    if (ddrList.Contains(ddr))
                        sca.SetValue("sources", "ddr" + (ddrList.IndexOf(ddr) + 1));
                }
            }
            else if (isoMonitor.IsoMonitorData.IsoType == IsoType.Buffers)
            {
                // Frame buffers are numbered the same way, by position among FRAMEBUFFER columns
                // ordered by ColumnIndex.
                var buffers = ColumnList.GetColumnList().GetColumnByType(ColumnType.FRAMEBUFFER).OrderBy(x => x.ColumnIndex).ToList();
                var fb = ColumnList.GetColumnList().GetColumn(isoMonitor.SwitcherIoIndex);

                if (fb != null && buffers.Contains(fb))
                    sca.SetValue("sources", "framebuffer" + (buffers.IndexOf(fb) + 1));
            }
            else if(isoMonitor.IsoMonitorData.IsoType == IsoType.ME)
            {
                var me  = ColumnList.GetColumnList().GetColumn(isoMonitor.SwitcherIoIndex);
                int meIndex;
                // The M/E number is the column Id without its first character; an Id of "M2" would
                // give "me2", and an Id that does not parse sets nothing.
                if (me != null &&  int.TryParse(me.Id.Remove(0, 1),out meIndex))
                    sca.SetValue("sources", "me" + meIndex);
            }
            else if (isoMonitor.IsoMonitorData.IsoSource == IsoSource.Output )
            {
                // Outputs and inputs use one-based names built from zero-based indices, so index 0
                // gives "output1" or "input1".
                sca.SetValue("sources", "output" + (isoMonitor.IsoSourceIndex + 1));
            }
            else
            {
                sca.SetValue("sources", "input" + (isoMonitor.SwitcherIoIndex + 1));
            }

            if (e.IsDontAddToRequested)
                sca.SetValue("addto", false);

            Shortcuts.GetShortcuts().TriggerShortcut(sca.ShortcutName, sca);
        }

        private void OnRequestConfig(object sender, RequestIsoConfigArgs e)
        {
            var iso = sender as IsoMonitorLayout;
            if (iso == null) return;

            var col = Switcher.TheColumnList.GetColumn(iso.SwitcherIoIndex);

            // The iso monitor's tracking and hotspot adjusting flags are bound two-way to the
            // config panel's controls, so a toggle on either side updates the other. Each request
            // rebinds only the monitor that asked.
            var b1 = new Binding("IsAdjustingTracking")
                     {
                         Source = this.TheConfigPanel.TrackerControl,
                         Mode = BindingMode.TwoWay
                     };

            iso.SetBinding(IsoMonitorLayout.IsAdjustingTrackingProperty, b1);
            
            var b2 = new Binding("IsAdjustingHotspots")
                     {
                         Source = this.TheConfigPanel.HotSpotsControl,
                         Mode = BindingMode.TwoWay
                     };
            
            iso.SetBinding(IsoMonitorLayout.IsAdjustingHotspotsProperty, b2);

            OpenConfigPanel(sender as FrameworkElement, col, e.EatFirstMouseUp);
        }

        private void OpenInputConfig(Column col, FrameworkElement target)
        {
            OpenConfigPanel(target, col, eatFirstMouseUp: false);
        }

        /// <summary>
        /// Fills TheConfigPanel from a column and opens its popup. Nothing opens when the column is
        /// null, when its type is missing from the map below, when its ColumnIndex is below -1, or
        /// when it has no switcher input number.
        /// </summary>
        private void OpenConfigPanel(FrameworkElement target, Column col, bool eatFirstMouseUp)
        {
            Dictionary<ColumnType, IsoType> dict = new Dictionary<ColumnType, IsoType>()
                                                   {
                                                       {ColumnType.UNDEFINED, IsoType.unknown },
                                                       {ColumnType.XPT2_IMPORTED, IsoType.Color },
                                                       {ColumnType.DDR, IsoType.Menu },
                                                       {ColumnType.XPT, IsoType.Menu },
                                                       {ColumnType.ME, IsoType.ME },
                                                       {ColumnType.FRAMEBUFFER, IsoType.Buffers},
                                                       {ColumnType.SOURCE, IsoType.Video },
                                                       {ColumnType.XPT_ADVANCED, IsoType.Video }
                                                   };

            if (col == null || !dict.ContainsKey(col.Type))
                return;

            if (col == null || col.ColumnIndex < -1)
                return;

            if (col.SwitcherInputNumber == null)
                return;

            TheConfigPanel.SwitcherAlphaMatteText = string.Empty;

            if(eatFirstMouseUp)
                TheConfigPanel.EatAMouseUp();

            // An external source controller is attached only when the input number indexes
            // m_ExtInputVideoSourceControllerList; otherwise it is cleared so a previous column's
            // controller is not shown.
            if (col.SwitcherInputNumber >= 0 && col.SwitcherInputNumber < this.m_ExtInputVideoSourceControllerList.Count)
            {
                TheConfigPanel.ExternalInputSourceController = this.m_ExtInputVideoSourceControllerList[col.SwitcherInputNumber.Value];
                // When the input acts as alpha, the panel text names the column just before this
                // one, through the localized format. The first column (idx 0) never gets this
                // text.
                if (TheConfigPanel.ExternalInputSourceController.HasActAsAlpha)
                {
                    int idx = this.m_ColumnList.IndexOf(col);
                    if (idx > 0 && idx < this.m_ColumnList.Count)
                    {
                        string s = this.m_ColumnList[idx - 1].CustomLongName;
                        string format = LocalizedString.GetStringResource("InputConfigPanel_Alpha_FormatString");
                        TheConfigPanel.SwitcherAlphaMatteText = string.Format(format, s);
                    }
                }
            }
            else
            {
                TheConfigPanel.ExternalInputSourceController = null;
            }
            
            TheConfigPanel.Column = col;
            if (dict.ContainsKey(col.Type))
                TheConfigPanel.IsoType = dict[col.Type];
            else 
                TheConfigPanel.IsoType = IsoType.Undefined;
            TheConfigPanel.SwitcherIoName = col.Id;
            TheConfigPanel.SwitcherIoIndex = col.ColumnIndex;
            TheConfigPanel.SwitcherPhysicalInputNumber = col.SwitcherInputNumber.Value;
            TheConfigPanel.Input = col.Input;

            // The default auto-color config is the one indexed by ColumnIndex, or null when out of
            // range, as for a ColumnIndex of -1. Config B and positioning are cleared on every
            // open.
            TheConfigPanel.InputAutoColorConfig = col.ColumnIndex >= 0 && col.ColumnIndex < ColumnList.AutoColorConfig.InputConfigs.Count ? ColumnList.AutoColorConfig.InputConfigs[col.ColumnIndex] : null;
            TheConfigPanel.InputAutoColorConfigB = null;
            TheConfigPanel.Positioning = null;

            {
                // DDR columns replace config A only when DdrSourceA is set and non-negative, and
                // fill B from DdrSourceB. With 5 configs, a source of 2 gives configs[2] and a
                // source of 7 gives null. Advanced crosspoint columns keep the ColumnIndex config.
                if (col.Type == ColumnType.DDR)
                {
                    if (col.DdrSourceA != null && col.DdrSourceA >= 0)
                        TheConfigPanel.InputAutoColorConfig = col.DdrSourceA >= ColumnList.AutoColorConfig.InputConfigs.Count || col.DdrSourceA < 0
                            ? null
                            : ColumnList.AutoColorConfig.InputConfigs[col.DdrSourceA.Value];

                    if (col.DdrSourceB != null && col.DdrSourceB >= 0)
                        TheConfigPanel.InputAutoColorConfigB = col.DdrSourceB >= ColumnList.AutoColorConfig.InputConfigs.Count || col.DdrSourceB < 0
                            ? null
                            : ColumnList.AutoColorConfig.InputConfigs[col.DdrSourceB.Value];
                }
                else if (col.Type == ColumnType.XPT_ADVANCED)
                {
                }
                else
                {
                    TheConfigPanel.InputAutoColorConfig = col.ColumnIndex >= 0 && col.ColumnIndex < ColumnList.AutoColorConfig.InputConfigs.Count ? ColumnList.AutoColorConfig.InputConfigs[col.ColumnIndex] : null;
                }
            }
            
            // Loads the chosen config's enabled, multicam and listen-only flags into the panel;
            // nothing is loaded when no config was found.
            UpdateConfigPanelAutocolor(null, EventArgs.Empty);

            Point pt;

            if (target != null)
            {
                // With a target, the panel goes below it on the right; without one, it is centred
                // on the primary display's working area, or on this window when there is no
                // primary display.
                pt = DisplayManager.GetPlacementPointForPanel(target, TheConfigPanel, DisplayManager.PanelPlacement.BelowRightSide);
            }
            else if (DisplayManager.PrimaryDisplay != null)
            {
                System.Drawing.Rectangle work = DisplayManager.PrimaryDisplay.WorkingArea;
                pt = new Point(work.Left + (work.Width - TheConfigPanel.ActualWidth) / 2,
                               work.Top + (work.Height - TheConfigPanel.ActualHeight) / 2);
            }
            else
            {
                pt = DisplayManager.GetPlacementPointForPanel(this, TheConfigPanel, DisplayManager.PanelPlacement.BelowRightSide);
                pt.Offset((ActualWidth - TheConfigPanel.ActualWidth) / 2, (ActualHeight - TheConfigPanel.ActualHeight) / 2);
            }
            
            TheConfigPopup.PlacementRectangle = new Rect(pt.X, pt.Y, 0, 0);
            TheConfigPopup.IsOpen = true;
            var p = TheConfigPopup.Child as ConfigPanel;
            if (p != null)
            {
                // The close handler is swapped rather than added, so it always returns focus to
                // the latest target window or, failing that, to the main window.
                p.RequestClose -= _myConfigPanelRequest;
                _myConfigPanelRequest = (s, o) =>
                                            {
                                                var w = (target as Window);
                                                if (w != null && !w.IsFocused)
                                                    w.Focus();
                                                else if (!Application.Current.MainWindow.IsFocused)
                                                    Application.Current.MainWindow.Focus();

                                            };
                p.RequestClose += _myConfigPanelRequest;

                TheConfigPanel.RequestClose -= OnRequestConfigClose;
                TheConfigPanel.RequestClose += OnRequestConfigClose;
            }
        }
        
        /// <summary>
        /// Has event-handler shape but is also called directly with null arguments; it reads only
        /// TheConfigPanel.
        /// </summary>
        protected void UpdateConfigPanelAutocolor(object sender, EventArgs e)
        {
            if(TheConfigPanel.InputAutoColorConfig!=null)
            {
                TheConfigPanel.LoadAutocolorValues(TheConfigPanel.InputAutoColorConfig.IsEnabled, TheConfigPanel.InputAutoColorConfig.Multicam, TheConfigPanel.InputAutoColorConfig.IsListenOnly);
            }
        }
        
        /// <summary>
        /// Sets up an iso monitor in the main workspace as it loads. Unless the
        /// has_iso_context_menu setting is "false", one context menu is taken from the resources of
        /// the first monitor that loads, given the crosspoint model, and shared with later
        /// monitors.
        /// </summary>
        void OnMainIsoMonitorLoaded(object sender, EventArgs e)
        {
            var instance = sender as IsoMonitorLayout;
            if (instance == null) return;

            if (!FrameWork.Versions.CLR.Access.Setting("/features/has_iso_context_menu").Equals("false")) // app option
            {
                if (m_IsoContextMenu == null)
                {
                    m_IsoContextMenu = instance.FindResource("MonitorContextMenu") as IsoContextMenu;
                    if (m_IsoContextMenu != null) 
                        m_IsoContextMenu.Crosspoints = _CrosspointModel;
                }
                instance.IdleContextMenu = m_IsoContextMenu;
            } // end if (has_context_menus)

            if (TheOutputConfigPanel != null)
            {
                // When the output rows are not built yet, each monitor adds its own RowsCreated
                // handler so it gets the output 0 row once the rows exist.
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += delegate
                                                        {
                                                            instance.OutputConfigRow =
                                                                TheOutputConfigPanel.Rows.FirstOrDefault(
                                                                    r => (r != null) && r.OutputIndex == 0);
                                                        };
                else
                {
                    instance.OutputConfigRow = TheOutputConfigPanel.Rows.FirstOrDefault(r => (r != null) && r.OutputIndex == 0);
                }
            }
            
            // Runs after the menu and row are set, then refreshes the iso monitors with simulated
            // input 0.
            interfaceWorkspace.OnIsoMonitorInitialized(sender, e);
            UpdateIsoMonitors(new SimulatedInputNumChangedEventArgs(0));
        }

        /// <summary>
        /// Does the same setup as the main monitor for a multiview monitor, then passes it to the
        /// multiview workspace that holds it.
        /// </summary>
        void OnMultiviewIsoMonitorLoaded(object sender, EventArgs e)
        {
            var instance = sender as IsoMonitorLayout;
            if (instance == null) return;
            if (!FrameWork.Versions.CLR.Access.Setting("/features/has_iso_context_menu").Equals("false")) // app option
            {
                if (m_IsoContextMenu == null)
                {
                    m_IsoContextMenu = instance.FindResource("MonitorContextMenu") as IsoContextMenu;
                    if (m_IsoContextMenu != null) 
                        m_IsoContextMenu.Crosspoints = _CrosspointModel;
                }
                instance.IdleContextMenu = m_IsoContextMenu;
            } // end if (has_context_menus)

            if (TheOutputConfigPanel != null)
            {
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += delegate
                        {
                            instance.OutputConfigRow =
                                TheOutputConfigPanel.Rows.FirstOrDefault(
                                    r => (r != null) && r.OutputIndex == 0);
                        };
                else
                {
                    instance.OutputConfigRow = TheOutputConfigPanel.Rows.FirstOrDefault(r => (r != null) && r.OutputIndex == 0);
                }
                
            }
            var parent = sender as DependencyObject;
            WorkspaceManager workspace = null;
            while (parent != null)
            {
                // The search goes up the visual tree to an ItemsControl and then picks the
                // multiview workspace whose IsoMonitorsControl it is; if none matches, it goes on
                // up to the root.
                if (parent.GetType() == typeof (ItemsControl))
                {
                    workspace = multiviewWorkspaces.FirstOrDefault(w => w.IsoMonitorsControl == parent);

                    if (workspace != null)
                        break;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            // A monitor whose ancestors match no multiview workspace is not handed to any
            // workspace.
            if (workspace != null)
                workspace.OnIsoMonitorInitialized(sender, e);
        }

        /// <summary>
        /// Sets up the case display monitor without a context menu, hands it to
        /// caseDisplayWorkspace, and makes it the output panel's case display iso. A later load
        /// replaces the earlier one.
        /// </summary>
        void OnCaseDisplayMonitorLoaded(object sender, EventArgs e)
        {
            var instance = sender as IsoMonitorLayout;
            if (instance == null) return;

            if (TheOutputConfigPanel != null)
            {
                if (TheOutputConfigPanel.Rows == null)
                    TheOutputConfigPanel.RowsCreated += delegate
                    {
                        instance.OutputConfigRow =
                            TheOutputConfigPanel.Rows.FirstOrDefault(
                                r => (r != null) && r.OutputIndex == 0);
                    };
                else
                {
                    instance.OutputConfigRow = TheOutputConfigPanel.Rows.FirstOrDefault(r => (r != null) && r.OutputIndex == 0);
                }

            }

            caseDisplayWorkspace.OnIsoMonitorInitialized(sender, e);

            TheOutputConfigPanel.CaseDisplayIso = sender as IsoMonitorLayout;
        }
    }
}
