/*
 * Lays out the main window across the attached displays and registers OpenGL preview controls with
 * the shared display settings. The two layout methods size the window, or its parent window, to
 * the bounding box of up to five display slots: primary, three multiview and the case display.
 * They then place one grid per slot, using its column, margin and size. AdjustDisplaySettings is
 * the entry point that picks between hiding everything and running this layout. Attaching a
 * preview appends it to m_PreviewRECTS, binds it to the matching entry of the "Windows" settings
 * list and keeps its audio slider in sync with the mixer. Removing a preview takes it out of both
 * lists at the same index.
 */
using FrameWork.Communication3.CLR;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.Network;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Switcher.DisplaySettings;
using Components.UI.CG;
using Components.UI.Controls;
using Components.UI.DDR;
using Components.UI.DDR.Interfaces;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.LiveSetControls;
using Components.UI.LiveStory;
using Components.UI.Record;
using Components.UI.Services.Services;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Verdi;
using WindowManager = Framework.UI.WindowManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using Components.UI.Config;
using FrameWork.Win32Utilities;
using Components.UI.AudioMixer;
using Components.UI.Publishing;
using Framework.UI.Admin;
using Components.UI.RemoteStreaming;
using Components.UI.Services;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Styles;
using Components.UI.Switcher;
using Point = System.Windows.Point;
using System.Windows.Interop;
using static Components.UI.Controls.ControlsHelper;
using Size = System.Windows.Size;
using Components.UI.FileBrowsers;
using static Components.UI.Controls.ControlsHelper;

namespace Modules.UI
{
    public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, IHasSwitcherHwnd
    {
        // Defining the Event Handler
        /// <summary>
        /// The switcher loaded event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void SwitcherLoadedEvent(object sender, EventArgs e)
        {
            // Only forwards to OnSwitcherLoaded, so any work on switcher load belongs there.
            this.OnSwitcherLoaded();
        }

        /// <summary>
        /// The on switcher request input config.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnSwitcherRequestInputConfig(object sender, ColumnEventArgs e)
        {
            // The sender goes through an 'as' cast, so OpenInputConfig receives null as its
            // element whenever the sender is not a FrameworkElement. The column comes from the
            // event arguments.
            this.OpenInputConfig(e.Column, sender as FrameworkElement);
        }

        /// <summary>
        /// The adjust display settings.
        /// </summary>
        public void AdjustDisplaySettings()
        {
            // All work runs through NetUtilities.InvokeIfNecessary at Normal dispatcher priority,
            // because it changes WPF elements and window bounds.
            NetUtilities.InvokeIfNecessary(() =>
            {
                // In the non-windowed branch, the layout methods set TCXDLiveTab (grids[0]) to
                // Top/Left alignment. This step returns it to Stretch on both axes whenever either
                // one was changed.
                if (this.TCXDLiveTab.HorizontalAlignment != System.Windows.HorizontalAlignment.Stretch ||
                    this.TCXDLiveTab.VerticalAlignment != System.Windows.VerticalAlignment.Stretch)
                {
                    this.TCXDLiveTab.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    this.TCXDLiveTab.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                }

                // With neither primary nor secondary display attached, the main tab and the three
                // multiview containers are collapsed. CaseDisplayContainer is left as it is.
                if (DisplayManager.PrimaryDisplay.IsAttached == false && DisplayManager.SecondaryDisplay.IsAttached == false)
                {
                    this.TCXDLiveTab.Visibility = Visibility.Collapsed;
                    this.MultiviewContainer.Visibility = Visibility.Collapsed;
                    this.MultiviewOutContainer2.Visibility = Visibility.Collapsed;
                    this.MultiviewOutContainer3.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Uses the CurrentDisplayMode-based layout with the window's stored windowed
                    // flag, not the Screen.Bounds-based ValidateUiDimensionsDpi.
                    this.ValidateUiDimensions(this.m_WindowedMode);
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The create process auto play if necessary.
        /// </summary>
        private void CreateProcessAutoPlayIfNecessary()
        {
            // Created lazily only once. Later calls keep the existing instance.
            if (processAutoPlay == null)
            {
                // The HLC100 flag only changes where the DDR list comes from: the config panel's
                // HLC DDR list cast to IDDRSwitchedOnOffMain, or the Ddr of each lower-pane entry.
                // The DDR actions, audio mixer, lower pane and netout inputs are passed the same
                // way in both cases.
                if (_isHLC100)
                {
                    // The switcher view models are copied with ToList at this moment. The Select
                    // and Cast sequences are deferred LINQ queries, so they are evaluated over
                    // DdrList and the config list whenever they are enumerated.
                    processAutoPlay = new ProcessAutoPlay(m_LowerTabPane.DdrList.Select(data => data.Action), AudioMixer,
                                  TheConfigPanel.ListOfDDRHLC.Cast<Components.UI.DDR.Interfaces.IDDRSwitchedOnOffMain>(),
                                  Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.Cast<ISwitcherViewModel>().ToList(),
                                  m_LowerTabPane, _TcModel.NetoutHwInputs);
                }
                else
                {
                    processAutoPlay = new ProcessAutoPlay(m_LowerTabPane.DdrList.Select(data => data.Action), AudioMixer,
                                                                      m_LowerTabPane.DdrList.Select(data => data.Ddr),
                                                                      Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.Cast<ISwitcherViewModel>().ToList(),
                                                                      m_LowerTabPane, _TcModel.NetoutHwInputs);
                }

                // The top bar receives the same instance that this window holds.
                TopBarControl.ProcAutoPlay = processAutoPlay;
            }
        }

        /// <summary>
        /// The display match.
        /// </summary>
        /// <param name="disp">
        /// The disp.
        /// </param>
        /// <param name="disps">
        /// The disps.
        /// </param>
        /// <returns>
        /// The <see cref="Display"/>.
        /// </returns>
        private Display DisplayCrossMatch(Framework.UI.UnifiedDisplayManager.Display disp, Display[] disps)
        {
            // Null entries are skipped. SingleOrDefault returns null when no display cross-matches
            // and throws InvalidOperationException if more than one does.
            return disps.SingleOrDefault(item => item == null ? false : item.IsCrossMatchNewDisplay(disp));
        }

        /// <summary>
        /// The validate ui dimensions dpi.
        /// </summary>
        /// <param name="windowed">
        /// The windowed.
        /// </param>
        private void ValidateUiDimensionsDpi(bool windowed)
        {
            // validateFreq runs only when the product type is HLC210.
            if (FrameWork.Versions.CLR.Access.ProductType() == ProductType.HLC210){ // should run only on HLC210
            validateFreq();
            }
            // Normal state and Manual startup location make the explicit Left/Top/Width/Height or
            // SetWindowPos values below set the placement.
            this.WindowState = WindowState.Normal;
            this.WindowStartupLocation = WindowStartupLocation.Manual;

            // The first attached display that reports IsCaseDisplay, or null if there is none.
            Display caseDisp = DisplayManager.AttachedDisplays.Where(disp => disp.IsCaseDisplay()).FirstOrDefault();
            // disps and grids are parallel arrays: the display at index i is shown in grids[i].
            // Missing multiview slots are filled with null so that primary, multiview 0–2 and case
            // keep indices 0 to 4.
            Display[] disps = new[]
                  {
                      DisplayManager.PrimaryDisplay,
                      DisplayManager.MultiviewDisplays.Count > 0 ? DisplayManager.MultiviewDisplays[0] : null,
                      DisplayManager.MultiviewDisplays.Count > 1 ? DisplayManager.MultiviewDisplays[1] : null,
            DisplayManager.MultiviewDisplays.Count > 2 ? DisplayManager.MultiviewDisplays[2] : null,
                      caseDisp
                  };

            // The order here must match the disps array above.
            Grid[] grids =
            {
                this.TCXDLiveTab,
                this.MultiviewContainer,
                this.MultiviewOutContainer2,
                this.MultiviewOutContainer3,
                this.CaseDisplayContainer
            };

            // This variant measures the display manager's active displays with Screen.Bounds, not
            // the five slots themselves. It then maps each slot to an active display through
            // DisplayCrossMatch.
            System.Collections.ObjectModel.ReadOnlyCollection<Framework.UI.UnifiedDisplayManager.Display> activeDisps =
                Framework.UI.UnifiedDisplayManager.DisplayManager.GetActiveDisplays;
            // The first element of the left and top orderings gives the origin, and the last
            // element of the right and bottom orderings gives the far edges. Null keys sort first
            // at double.MinValue.
            var orderedByLeft =
                activeDisps.OrderBy(
                    disp => disp == null ? double.MinValue : disp.Screen.Bounds.Left).ToList();
            var orderedByTop = activeDisps.OrderBy(disp => disp == null ? double.MinValue : disp.Screen.Bounds.Top).ToList();
            var orderedByRight = activeDisps.OrderBy(
                disp => disp == null ? double.MinValue : disp.Screen.Bounds.Left + disp.Screen.Bounds.Width).ToList();
            var orderedByBottom = activeDisps.OrderBy(
                disp => disp == null ? double.MinValue : disp.Screen.Bounds.Top + disp.Screen.Bounds.Height).ToList();
            // Nulls are removed after sorting. From here on, a display's index in orderedByLeft is
            // the grid column it is placed in.
            orderedByLeft.RemoveAll(item => item == null);
            orderedByTop.RemoveAll(item => item == null);
            orderedByRight.RemoveAll(item => item == null);
            orderedByBottom.RemoveAll(item => item == null);
            // In windowed mode, only the main grid is shown and it fills the window. The others
            // are Hidden rather than Collapsed, and no display geometry is used.
            if (windowed)
            {
                grids[0].Visibility = Visibility.Visible;
                grids[0].Margin = new Thickness(0);
                grids[0].Width = this.Width;
                grids[0].Height = this.Height;
                for (int i = 1; i < grids.Count(); i++)
                {
                    grids[i].Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Both DPI values are divided by 100, so 150 becomes 1.5.
                var primaryDpi = Framework.UI.UnifiedDisplayManager.DisplayManager.GetPrimaryDisplay.CurrentDPI.Value / 100f;
                var originalDpi = Framework.UI.UnifiedDisplayManager.DisplayManager.GetPrimaryDisplay.OriginalDPI.Value / 100f;
                float dpiCompansation = 0;
                // If the original scale is 1.0, the current scale is used as is. Otherwise the
                // ratio original/current is used. For example, original 125 and current 150 give
                // 1.25/1.5 ≈ 0.83.
                if (originalDpi == 1f)
                {
                    dpiCompansation = primaryDpi;
                }
                else
                {
                    dpiCompansation = originalDpi / primaryDpi;
                }
                // Bounds positions are divided by the compensation, but the widths and heights
                // from GetCurrentBoundsIgnoreDiscrepancy are added undivided. With compensation 1,
                // displays at Left 0 and 1920, each 1920 wide, give minLeft 0 and totalWidth 1920
                // + 1920 − 0 = 3840.
                double minTop = orderedByTop[0].Screen.Bounds.Top / dpiCompansation;
                double minLeft = orderedByLeft[0].Screen.Bounds.Left / dpiCompansation;
                double totalWidth = orderedByRight.Last().Screen.Bounds.Left / dpiCompansation +
                                     orderedByRight.Last().GetCurrentBoundsIgnoreDiscrepancy.Width - minLeft;
                double totalHeight = orderedByBottom.Last().Screen.Bounds.Top / dpiCompansation +
                                      orderedByBottom.Last().GetCurrentBoundsIgnoreDiscrepancy.Height - minTop;
                // With a parent window handle, the parent is moved with SetWindowPos, using values
                // multiplied back by the compensation and truncated to int. Otherwise the WPF
                // window's own bounds are set.
                var handle = this.GetParentHwnd();
                if (handle == IntPtr.Zero)
                {
                    this.Left = minLeft;
                    this.Top = minTop;
                    this.Width = totalWidth;
                    this.Height = totalHeight;
                }
                else
                {
                    WindowManager.SetWindowPos(handle, 0,
                                            (int)(minLeft*dpiCompansation),
                                            (int)(minTop*dpiCompansation),
                                            (int)(totalWidth*dpiCompansation),
                                            (int)(totalHeight*dpiCompansation),
                                            0);
                }
                // A slot that is null or detached collapses its grid. An attached slot is matched
                // to an active display, and that display's position in orderedByLeft chooses the
                // grid column.
                for (int i = 0; i < disps.Count(); i++)
                {
                    if (disps[i] == null || disps[i].IsAttached == false)
                    {
                        grids[i].Visibility = Visibility.Collapsed;
                        continue;
                    }

                    var newDisp = DisplayCrossMatch(disps[i], activeDisps.ToArray());
                    int crossIndex = orderedByLeft.IndexOf(newDisp);
                    // When no active display matches, the grid keeps its previous visibility,
                    // column, margin and size.
                    if (newDisp == null || crossIndex < 0)continue;

                    Grid.SetColumn(grids[i], crossIndex);
                    grids[i].Visibility = Visibility.Visible;
                    grids[i].VerticalAlignment = VerticalAlignment.Top;
                    grids[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    var gridMargin = new Thickness(0);
                    // The top offset divides by this display's own CurrentDPI, while minTop used
                    // the primary-based compensation.
                    gridMargin.Top = (newDisp.Screen.Bounds.Top / (newDisp.CurrentDPI.Value / 100f)) - minTop;

                    double gridPaddingLeft = 0;
                   
                    // Left padding is the gap between this display's left edge and the right edge
                    // of the nearest display to its left that cross-matches an attached slot. For
                    // example, prev at Left 0 with width 1920 and this display at Left 2000, both
                    // at scale 1, give 80. The leftmost display gets 0.
                    if (crossIndex > 0)
                    {
                        Framework.UI.UnifiedDisplayManager.Display prev = null;
                        for (int j = crossIndex - 1; j >= 0; j--)
                        {
                            if (orderedByLeft[j] != null && DisplayCrossMatch(orderedByLeft[j], disps)?.IsAttached == true)
                            {
                                prev = orderedByLeft[j];
                                break;
                            }
                        }

                        if (prev != null)
                            gridPaddingLeft =
                                orderedByLeft[crossIndex].Screen.Bounds.Left / (orderedByLeft[crossIndex].CurrentDPI.Value / 100f) -
                                (prev.Screen.Bounds.Left / (prev.CurrentDPI.Value / 100f) +
                                 prev.GetCurrentBoundsIgnoreDiscrepancy.Width);
                    }


                    // Size comes from GetCurrentBoundsIgnoreDiscrepancy, not from Screen.Bounds.
                    double width = newDisp.GetCurrentBoundsIgnoreDiscrepancy.Width;
                    double height = newDisp.GetCurrentBoundsIgnoreDiscrepancy.Height;
                    gridMargin.Left = gridPaddingLeft;
                    grids[i].Margin = gridMargin;
                    // If the grid already has this size, 0.01 is added so the assignment still
                    // changes the value. WPF raises no property change for an unchanged dependency
                    // property. For example, a width of 1920 that is already 1920 becomes 1920.01.
                    grids[i].Width = grids[i].Width == width ? width + 0.01 : width;
                    grids[i].Height = grids[i].Height == height ? height + 0.01 : height;
                }
            }
            // Runs after both the windowed and the multi-display layouts.
            this.ProcessMonitorsSizeChange();
        }
        /// <summary>
        /// The validate ui dimensions.
        /// </summary>
        /// <param name="windowed">
        /// The windowed.
        /// </param>
        private void ValidateUiDimensions(bool windowed)
        {
            // As in the DPI variant, validateFreq is limited to HLC210.
            if (FrameWork.Versions.CLR.Access.ProductType() == ProductType.HLC210)
            { // should run only on HLC210
                validateFreq();
            }
            this.WindowState = WindowState.Normal;
            this.WindowStartupLocation = WindowStartupLocation.Manual;

            // Same case display lookup and slot arrays as ValidateUiDimensionsDpi. disps[i] is
            // again shown in grids[i].
            Display caseDisp =
                DisplayManager.AttachedDisplays.Where(disp => disp.IsCaseDisplay()).FirstOrDefault();
            Display[] disps = new[]
                  {
                      DisplayManager.PrimaryDisplay,
                      DisplayManager.MultiviewDisplays.Count > 0 ? DisplayManager.MultiviewDisplays[0] : null,
                      DisplayManager.MultiviewDisplays.Count > 1 ? DisplayManager.MultiviewDisplays[1] : null,
            DisplayManager.MultiviewDisplays.Count > 2 ? DisplayManager.MultiviewDisplays[2] : null,
                      caseDisp
                  };

            Grid[] grids =
            {
                this.TCXDLiveTab,
                this.MultiviewContainer,
                this.MultiviewOutContainer2,
                this.MultiviewOutContainer3,
                this.CaseDisplayContainer
            };

            // Here the slot array itself is sorted by CurrentDisplayMode. Non-null but detached
            // slot displays stay in these orderings and so count toward the bounding box. The
            // previous-display search below checks IsAttached separately.
            var orderedByLeft =
                disps.OrderBy(
                    disp => disp == null ? double.MinValue : disp.CurrentDisplayMode.Left).ToList();
            var orderedByTop = disps.OrderBy(disp => disp == null ? double.MinValue : disp.CurrentDisplayMode.Top).ToList();
            var orderedByRight = disps.OrderBy(
                disp => disp == null ? double.MinValue : disp.CurrentDisplayMode.Left + disp.CurrentDisplayMode.Width).ToList();
            var orderedByBottom = disps.OrderBy(
                disp => disp == null ? double.MinValue : disp.CurrentDisplayMode.Top + disp.CurrentDisplayMode.Height).ToList();
            orderedByLeft.RemoveAll(item => item == null);
            orderedByTop.RemoveAll(item => item == null);
            orderedByRight.RemoveAll(item => item == null);
            orderedByBottom.RemoveAll(item => item == null);
            if (windowed)
            {
                grids[0].Visibility = Visibility.Visible;
                grids[0].Margin = new Thickness(0);
                grids[0].Width = this.Width;
                grids[0].Height = this.Height;
                for (int i = 1; i < grids.Count(); i++)
                {
                    grids[i].Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Each coordinate is divided by its own display's GetDPIDivisor. A display at Left
                // 3840 with divisor 1.5 contributes 2560.
                double minTop = orderedByTop[0].CurrentDisplayMode.Top / orderedByTop[0].GetDPIDivisor();
                double minLeft = orderedByLeft[0].CurrentDisplayMode.Left / orderedByLeft[0].GetDPIDivisor();
                // Unlike the DPI variant, widths and heights are also divided by the divisor
                // before they are added.
                double totalWidth = orderedByRight.Last().CurrentDisplayMode.Left / orderedByRight.Last().GetDPIDivisor() +
                                     orderedByRight.Last().CurrentDisplayMode.Width / orderedByRight.Last().GetDPIDivisor() - minLeft;
                double totalHeight = orderedByBottom.Last().CurrentDisplayMode.Top / orderedByBottom.Last().GetDPIDivisor() +
                                      orderedByBottom.Last().CurrentDisplayMode.Height / orderedByBottom.Last().GetDPIDivisor() - minTop;
                var handle = this.GetParentHwnd();
                if (handle == IntPtr.Zero)
                {
                    this.Left = minLeft;
                    this.Top = minTop;
                    this.Width = totalWidth;
                    this.Height = totalHeight;
                }
                else
                {
                    // The parent window receives the divided values truncated to int, without
                    // being scaled back.
                    WindowManager.SetWindowPos(handle, 0, (int)minLeft, (int)minTop, (int)totalWidth, (int)totalHeight,
                                               0);
                }
                for (int i = 0; i < disps.Count(); i++)
                {
                    if (disps[i] == null || disps[i].IsAttached == false)
                    {
                        grids[i].Visibility = Visibility.Collapsed;
                        continue;
                    }

                    // disps[i] is non-null here and was in the sorted list, so IndexOf finds its
                    // column.
                    Grid.SetColumn(grids[i], orderedByLeft.IndexOf(disps[i]));
                    grids[i].Visibility = Visibility.Visible;
                    grids[i].VerticalAlignment = VerticalAlignment.Top;
                    grids[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    var gridMargin = new Thickness(0);

                    // The top margin places the grid at the display's scaled top relative to the
                    // topmost slot display.
                    gridMargin.Top = (disps[i].CurrentDisplayMode.Top / disps[i].GetDPIDivisor()) - minTop;
                    double gridPaddingLeft = 0;

                    // Same index as the column above, used to find the nearest attached display to
                    // the left.
                    int crossIndex = orderedByLeft.IndexOf(disps[i]);
                    if (crossIndex > 0)
                    {
                        Framework.UI.UnifiedDisplayManager.Display prev = null;
                        for (int j = crossIndex - 1; j >= 0; j--)
                        {
                            // Detached displays to the left are skipped, so the padding measures
                            // the gap to the closest attached one.
                            if (orderedByLeft[j] != null && orderedByLeft[j].IsAttached)
                            {
                                prev = orderedByLeft[j];
                                break;
                            }

                        }
                        if (prev != null)
                            gridPaddingLeft =
                                orderedByLeft[crossIndex].CurrentDisplayMode.Left / orderedByLeft[crossIndex].GetDPIDivisor() -
                                (prev.CurrentDisplayMode.Left / prev.GetDPIDivisor() +
                                 prev.CurrentDisplayMode.Width / prev.GetDPIDivisor());
                    }
                    // The grid size is the display mode size divided by the same divisor. For
                    // example, 3840×2160 with divisor 2 gives 1920×1080.
                    double width = disps[i].CurrentDisplayMode.Width / disps[i].GetDPIDivisor();
                    double height = disps[i].CurrentDisplayMode.Height / disps[i].GetDPIDivisor();
                    gridMargin.Left = gridPaddingLeft;
                    grids[i].Margin = gridMargin;
                    // Same 0.01 nudge as in the DPI variant, so an unchanged size is still
                    // reassigned as a different value.
                    grids[i].Width = grids[i].Width == width ? width + 0.01 : width;
                    grids[i].Height = grids[i].Height == height ? height + 0.01 : height;
                }
            }
            this.ProcessMonitorsSizeChange();
        }
        // Methods to remove preview and add preview from OpenGl area
        void ITCHDLiveService.RemovePreviewFromOpenGL(object preview)
        {
            // Any object that is not an OpenGLPreview is ignored silently.
            if (preview as OpenGLPreview == null)
                return;
            this.RemovePreviewFromOpenGL(preview as OpenGLPreview);
        }

        /// <summary>
        /// The remove preview from open gl.
        /// </summary>
        /// <param name="prevControl">
        /// The prev ctrl.
        /// </param>
        public void RemovePreviewFromOpenGL(OpenGLPreview prevControl)
        {
            // m_PreviewRECTS and the "Windows" settings list are kept parallel by index. Both
            // entries are removed at the same position, and every remaining preview re-runs
            // HandleVideoSelection because later indices shift down by one.
            int index = m_PreviewRECTS.IndexOf(prevControl);
            if (index >= 0)
            {
                m_PreviewRECTS.Remove(prevControl);
                _TcModel.DisplaySettings.RemoveFromList(index, "Windows");
                for (int ctr = 0; ctr < m_PreviewRECTS.Count; ctr++)
                {
                    m_PreviewRECTS[ctr].HandleVideoSelection();
                }
            }
            // The video source is cleared even when the control was not registered.
            prevControl.VideoSource = null;
        }

        void ITCHDLiveService.AttachPreviewToOpenGL(object preview)
        {
            // Any object that is not an OpenGLPreview is ignored silently.
            if (preview as OpenGLPreview == null)
                return;
            this.AttachPreviewToOpenGL(preview as OpenGLPreview);
        }

        /// <summary>
        /// The attach preview to open gl.
        /// </summary>
        /// <param name="prevControl">
        /// The prev ctrl.
        /// </param>
        public void AttachPreviewToOpenGL(OpenGLPreview prevControl)
        {
            // The crosspoint model and the main window handle are set on every call, including for
            // a preview that is already registered.
            prevControl.Crosspoints = _CrosspointModel;

            // WindowInteropHelper.Handle is IntPtr.Zero until the main window's native window
            // exists.
            _TcModel.DisplaySettings.HwndToUse = new WindowInteropHelper(Application.Current.MainWindow).Handle.ToInt64();
            // Only the first attach of a control registers it. A repeated attach skips everything
            // below.
            if (m_PreviewRECTS.Contains(prevControl) == false)
            {
                m_PreviewRECTS.Add(prevControl);
                // The "Windows" list is padded with default entries until it has one per preview,
                // and the new preview is bound to the entry at its own position. With two previews
                // and one window entry, one default is added and the preview gets Windows[1].
                while (_TcModel.DisplaySettings.Windows.Count < m_PreviewRECTS.Count)
                    _TcModel.DisplaySettings.AddDefaultItemToList("Windows");
                prevControl.VideoSource = _TcModel.DisplaySettings.Windows[m_PreviewRECTS.Count - 1];
                // Every registered preview re-runs its video selection after the list changes.
                for (int ctr = 0; ctr < m_PreviewRECTS.Count; ctr++)
                {
                    m_PreviewRECTS[ctr].HandleVideoSelection();
                }

                // Whenever the audio row changes, the slider is re-synced from the mixer's active
                // preset. Nothing happens while m_AudioMixer is null.
                prevControl.VideoSource.AudioRowNumChanged += (s, ev) =>
                {
                    if (this.m_AudioMixer != null)
                    {
                        prevControl.UpdateSupportsAudioSlider(this.m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Count());
                        // ByRow_Input uses AudioRowNum directly as an index into the preset's
                        // inputs. ByOutput_Input maps the row to a logical output id and looks it
                        // up among the outputs, falling back to an input with that id. If neither
                        // matches, the slider is not updated.
                        if (prevControl.VideoSource.WindowSettings.SupportsAudioSlider == WindowSettings.AudioSliderType.ByRow_Input)
                        {
                            prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(this.m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs[prevControl.VideoSource.AudioRowNum].FaderLevelDb);
                        }
                        else if (prevControl.VideoSource.WindowSettings.SupportsAudioSlider == WindowSettings.AudioSliderType.ByOutput_Input)
                        {
                            string outputId = this.m_AudioMixer.GetLogicalOutput(prevControl.VideoSource.AudioRowNum);
                            OutputStream outputStream = this.m_AudioMixer.AudioMixerConfig.ActivePreset.Outputs.Where(outp => outp.Id == outputId).FirstOrDefault();
                            if (outputStream != null)
                                prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(outputStream.FaderLevelDb);
                            else
                            {
                                //Search on hack input
                                InputStream pinputStream = this.m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Where(inp => inp.Id == outputId).FirstOrDefault();
                                if (pinputStream != null)
                                    prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(pinputStream.FaderLevelDb);
                            }
                        }
                    }
                };

                // The same lookup runs once right away, so a newly attached preview shows the
                // current fader level before any row change.
                if (this.m_AudioMixer != null)
                {
                    var activePreset = this.m_AudioMixer.AudioMixerConfig.ActivePreset;
                    prevControl.UpdateSupportsAudioSlider(activePreset.Inputs.Count());
                    var sliderType = prevControl.VideoSource.WindowSettings.SupportsAudioSlider;
                    if (sliderType == WindowSettings.AudioSliderType.ByRow_Input)
                    {
                        prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(
                            this.m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs[prevControl.VideoSource.AudioRowNum].FaderLevelDb);
                    }
                    else if (sliderType == WindowSettings.AudioSliderType.ByOutput_Input)
                    {
                        string logicalOutputId = this.m_AudioMixer.GetLogicalOutput(prevControl.VideoSource.AudioRowNum);
                        OutputStream matchingOutput = this.m_AudioMixer.AudioMixerConfig.ActivePreset.Outputs
                            .Where(outp => outp.Id == logicalOutputId).FirstOrDefault();
                        if (matchingOutput != null)
                        {
                            prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(matchingOutput.FaderLevelDb);
                        }
                        else
                        {
                            InputStream matchingInput = this.m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs
                                .Where(inp => inp.Id == logicalOutputId).FirstOrDefault();
                            if (matchingInput != null)
                                prevControl.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(matchingInput.FaderLevelDb);
                        }
                    }
                }

                prevControl.VideoSource.WindowSettings.AudioSliderDbChanged += (s, ev) =>
                {

                };
                // The procamp number stored on the new window entry, the same entry as
                // prevControl.VideoSource, is the position of the preview's parent display in
                // AttachedDisplays.
                var index = DisplayManager.AttachedDisplays.IndexOf(prevControl.ParentDisplay);
                _TcModel.DisplaySettings.Windows[m_PreviewRECTS.Count - 1].WindowProcampNumber = index;

                // If the output config panel has not created its rows yet, the augmented-input
                // refresh waits for RowsCreated. Otherwise it runs now.
                if (this.TheOutputConfigPanel != null)
                {
                    if (this.TheOutputConfigPanel.Rows == null)
                        this.TheOutputConfigPanel.RowsCreated += (s, ev) =>
                        {
                            this.TheOutputConfigPanel.UpdateListOfAgumentedInputs();
                        };
                    else
                        this.TheOutputConfigPanel.UpdateListOfAgumentedInputs();
                }
            }

        }

        /// <summary>
        /// The exit from launcher.
        /// </summary>
        private static void ExitFromLauncher()
        {
            // Logs the current time of day, then sends an "<exit />" Xml message to
            // "Application.Launcher". The using block disposes the message after Send returns.
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Exit sent: " + DateTime.Now.TimeOfDay.ToString());
            using (Xml msg = new Xml("<exit />"))
            {
                msg.Send("Application.Launcher");
            } // End using
        }
    }
}
