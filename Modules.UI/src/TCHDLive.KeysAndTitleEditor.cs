/*
 * Routes keyboard input from both the window's own key events and a low-level keyboard hook into
 * switcher bank changes, popup closing, bank paging and macro key combos. It also opens and
 * positions a single reusable title editor window, closes config popups and tidies iso monitors
 * afterward, and resizes or hides the media pane from a grid splitter. Holding Alt shows switcher
 * bank 1 and Ctrl+Alt shows bank 2; releasing the keys, or focus moving away, goes back to bank 0.
 * The _IsAltDown flag is set by OnPreviewKeyDown and OnTriCasterKeyUp, and cleared by
 * OnTriCasterKeyUp and OnLostKeyboardFocus. m_TitleEditor is created on the first open, then
 * reused and reconfigured on each later open, so IsTitleEditOpen reflects whether an instance is
 * held rather than whether it is visible.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Controls;
using static Components.UI.Controls.ControlsHelper;
using Components.UI.DDR;
using Components.UI.DDR.Models;
using Components.UI.Ext;
using Components.UI.FileBrowsers;
using Components.UI.IsoMonitors;
using Components.UI.LiveSetControls;
using Components.UI.LiveStory;
using Components.UI.Macros;
using Components.UI.PTZ;
using Components.UI.Publishing;
using Components.UI.Record;
using Components.UI.RemoteStreaming;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Admin;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Video;
using Microsoft.Win32;
using Modules.UI.Common;
using Modules.UI.Utilities.DriveDiagnostic.Controls;
using Components.UI.CG;
using TextBox = System.Windows.Controls.TextBox;
namespace Modules.UI
{
    public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, IHasSwitcherHwnd, IDisposable
    {
        /// <summary>
        /// Acts only on shortcuts whose sender name is exactly "external". It compares the stored
        /// "virtualinputs_delegate_flags" state with the shortcut value: when they are equal it
        /// toggles the ME pane, and when the state is missing or differs it only shows the pane.
        /// For example, state 4 with value 4 toggles, while value 2 shows. The (long) unboxing runs
        /// only when the state exists, and then args.Value must be a boxed long.
        /// </summary>
        public void HandleVirtualInputDelegateShortcut(object sender, ShortcutEventArgs args)
        {
            if (!string.Equals(args.SenderName, "external"))
                return;

            var sc = Shortcuts.GetShortcuts();
            var mask = sc.GetState("virtualinputs_delegate_flags") as long?;

            if (mask != null && mask == (long) args.Value)
            {
                ToggleMEPane();
            }
            else
            {
                ShowMEPane();
            }
        }

        /// <summary>
        /// Finds the Popup that hosts the clicked menu item, and uses its PlacementTarget as the
        /// tile the menu was opened on. The sender must be a MenuItem whose Parent is a
        /// ContextMenu, because the cast below assumes it.
        /// </summary>
        private void RemoveMenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;

            menuItem.FindSpecificParentOrTemplatedParentAndDoAction<Popup>(
                (pop) =>
                {
                    if (pop.PlacementTarget is FrameworkElement tile)
                    {
                        // The "Sound_Tab" tile gets an audio column rename instead of an input
                        // config request.
                        if (tile.Name == "Sound_Tab")
                        {
                            Switcher.RenameAudioColumn(tile);
                        }
                        else
                        {
                            ((ContextMenu) ((MenuItem) sender).Parent).Visibility = Visibility.Collapsed;

                            // The tile's Tag is passed as the input name; a Tag that is not a
                            // string becomes null through the as cast.
                            Switcher.RequestInputConfig(tile.Tag as string,
                                tile,
                                true);
                        }
                    }
                });
        }

        /// <summary>
        /// Subscribed to TitleEditWindow.RequestClose in OpenTitleWindow, so the editor's own close
        /// request goes through the same close path as the routed close command.
        /// </summary>
        private void RequestClose(Object sender, EventArgs e)
        {
            CloseTitleEditWindow();
        }

        /// <summary>
        /// Maps the sender panel type to the popup that hosts it. Any other sender leaves popup
        /// null, and nothing is closed.
        /// </summary>
        private void OnRequestConfigClose(Object sender, EventArgs e)
        {
            Popup popup = null;

            if (sender is OutputConfigPanel)
                popup = TheOutputConfigPopup;
            else if (sender is Components.UI.IsoMonitors.ConfigPanel)
                popup = TheConfigPopup;

            if (popup != null)
                popup.IsOpen = false;
        }

        /// <summary>
        /// Runs once the config popup has closed. Every iso monitor layout in every workspace
        /// leaves config mode and drops its tracking and hotspot adjusting bindings. Monitor sizes
        /// are then recomputed, positioning is stopped and the main window takes focus.
        /// </summary>
        private void OnConfigPopupClosed(Object sender, EventArgs e)
        {
            foreach (WorkspaceManager currentWorkspace in Workspaces)
            {
                foreach (IsoMonitorLayout m in currentWorkspace.IsoMonitors)
                {
                    m.HandleConfigClosed();
                    // IsRadioSilent is raised only while the two bindings are cleared and is
                    // lowered right after, so the clearing is bracketed by the flag on each
                    // layout.
                    m.IsRadioSilent = true;
                    BindingOperations.ClearBinding(m, IsoMonitorLayout.IsAdjustingTrackingProperty);
                    BindingOperations.ClearBinding(m, IsoMonitorLayout.IsAdjustingHotspotsProperty);
                    m.IsRadioSilent = false;
                }
            }

            // Sizes are recomputed only after every layout has left config mode;
            // OnConfigPopupOpened recomputes them as well when the popup opens.
            ProcessMonitorsSizeChange();
            // Positioning can be null, so it is stopped only when it is present.
            if (TheConfigPanel.Positioning != null)
                TheConfigPanel.Positioning.IsPositioningStarted = false;

            FocusTriCasterWindow();
        }

        private void FocusTriCasterWindowOnPopupClose(Object sender, EventArgs e)
        {
            FocusTriCasterWindow();
        }

        private void OnConfigPopupOpened(Object sender, EventArgs e)
        {
            ProcessMonitorsSizeChange();
        }

        private void TriCaster_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Drag up gives a negative VerticalChange, and Height -= change makes the pane taller. For
        /// example, height 300 with a change of -20 gives 320. From a height of 300, a drag of +200
        /// would leave 100, which is under the 115 floor, so the pane is hidden instead of being
        /// shrunk.
        /// </summary>
        private void OnGridSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (MediaPane.Visibility == Visibility.Visible)
            {
                if (MediaPane.Height - e.VerticalChange < 115)
                {
                    HideMediaPane();
                }
                else if (Monitors_Grid.ActualHeight + e.VerticalChange >= 0)
                {
                    // Resizing is skipped while Media_grid is not visible, or when the dock panel
                    // is already shorter than the pane.
                    if (Media_grid.Visibility != Visibility.Visible || UI_Dockpanel.ActualHeight < MediaPane.Height)
                        return;
                    MediaPane.Height -= e.VerticalChange;
                }
            }
            else
            {
                // While the pane is hidden, only an upward drag brings it back; a downward drag
                // does nothing.
                if (e.VerticalChange < 0)
                {
                    ShowMediaPane();
                    // Mouse capture moves to the collapser button so that the rest of the drag is
                    // delivered there once the pane has been shown.
                    Mouse.Capture(ME_Pane_Collapser_Button);
                }
            }

            // The event is marked handled on every path, including the early return above, which
            // skips this line.
            e.Handled = true;
        }

        private void OnGridSplitterDoubleClick(object sender, RoutedEventArgs e)
        {
            // A double click resets the pane to its default height whether it was resized or not.
            MediaPane.Height = MEDIA_PANE_DEFAULT_HEIGHT;
            e.Handled = true;
        }

        /// <summary>
        /// Ctrl counts when either Ctrl key is held or is reported as SystemKey; V and T must both
        /// be held at the same time. On a match, Handled is left false so the event keeps routing,
        /// and the caller returns without its own key handling. No exit happens in this overload.
        /// </summary>
        private bool PreviewForceShutdown(KeyEventArgs args)
        {
            if ((((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) ||
                  args.SystemKey == Key.LeftCtrl) || args.SystemKey == Key.RightCtrl) &&
                (Keyboard.IsKeyDown(Key.V) && Keyboard.IsKeyDown(Key.T)))
            {
                args.Handled = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hook variant: when the hook has flagged ForceAppExit, it exits through ExitFromLauncher
        /// before reporting true.
        /// </summary>
        private bool PreviewForceShutdown(KeyboardHookEventArgs args)
        {
            if (args.ForceAppExit)
            {
                ExitFromLauncher();
                args.Handled = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only while an Alt bank is showing (_IsAltDown). Focus moving to a ContextMenu
        /// keeps the bank, and any other focus target resets to bank 0 and clears the flag.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_IsAltDown)
            {
                if (e.NewFocus is ContextMenu ctxt)
                {
                }
                else
                {
                    Switcher.TriggerSwitcherBank(0);
                    _IsAltDown = false;
                }
            }
        }

        /// <summary>
        /// Handles the keyboard hook's key down. It returns at once when there is no application or
        /// main window, because the handle lookup below needs the main window. Alt and Ctrl count
        /// when either key is held or is reported as SystemKey.
        /// </summary>
        private void OnKeyboardHookKeyDown(object sender, KeyboardHookEventArgs e)
        {
            if (Application.Current == null || Application.Current.MainWindow == null)
                return;
            
            if (PreviewForceShutdown(e))
                return;

            bool isAltDown = (((Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                               || e.SystemKey == Key.LeftAlt) || e.SystemKey == Key.RightAlt);

            bool isCtrlDown = (((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                                || e.SystemKey == Key.LeftCtrl) || e.SystemKey == Key.RightCtrl);

            // The negated chain is true when the key is System, LeftCtrl, RightCtrl or LeftAlt,
            // and RightAlt is added by the trailing or. Only modifier presses, and Alt-chorded
            // keys that WPF reports as Key.System, reach the bank switch.
            if (!(e.Key != Key.System && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl && e.Key != Key.LeftAlt) ||
                e.Key == Key.RightAlt)
            {
                var mods = Keyboard.Modifiers;
                var sysKey = e.SystemKey;
                
                if ((isAltDown && sysKey == Key.Space) || sysKey == Key.F10)
                {
                    e.Handled = true; // nulls out system menu. 
                }
                else if (isAltDown && isCtrlDown)
                {
                    // Ctrl+Alt shows bank 2 and Alt alone shows bank 1. Unlike OnPreviewKeyDown,
                    // this path does not set _IsAltDown.
                    Switcher.TriggerSwitcherBank(2);
                }
                else if (isAltDown)
                {
                    Switcher.TriggerSwitcherBank(1);
                }
            }

            // The focused element's type is read here, before the window checks, and is used later
            // to skip text-entry controls.
            var currElem = Keyboard.FocusedElement != null ? Keyboard.FocusedElement.GetType() : null;

            IntPtr szFocus = NativeMethods.GetActiveWindow();
            IntPtr panelWindow = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            IntPtr root = NativeMethods.GetActiveRoot();
            IntPtr rootOwner = NativeMethods.GetActiveRootOwner();

            // The key is processed further only when the active window, the active root or the
            // root's owner is the main window or this window's top-level ancestor. The bank switch
            // above has already run by this point, whatever window is active.
            if (szFocus != panelWindow && szFocus != GetParentHwnd()
                && root != panelWindow && root != GetParentHwnd()
                && rootOwner != panelWindow && rootOwner != GetParentHwnd())
            {
                return;
            }

            // ignore if focused window is a dialog
            var className = new StringBuilder(256);
            // The class name is read only for a non-zero handle; otherwise the empty buffer gives
            // an empty string and the dialog check fails.
            if (szFocus != IntPtr.Zero)
                NativeMethods.GetClassName(szFocus, className, 256);

            string result = className.ToString();
            
            if ("#32770".Equals(result))
            {
                return;
            }

            // When a text-entry control has focus, Escape, Tab and macro combos are all skipped so
            // typing is not taken over. This list also includes TextBoxPopup, which
            // OnPreviewKeyDown does not check.
            if (Keyboard.FocusedElement != null && currElem != null && (currElem == typeof(TextBox) ||
                                                                        currElem.IsSubclassOf(typeof(TextBox)) ||
                                                                        currElem == typeof(TextBlock) ||
                                                                        currElem == typeof(TextControl) ||
                                                                        currElem == typeof(ComboBoxItem) ||
                                                                        currElem == typeof(PasswordBox) ||
                                                                        currElem == typeof(Components.UI.Controls.TextBoxPopup))
                )
            {
            }
            else
            {
                if (e.Key == Key.Escape)
                {
                    // CloseAllClickAwayPopups is called first and closes popups as it runs. If it
                    // reports nothing closed, the editor and diagnostic windows are checked
                    // instead, and any visible one is hidden below.
                    if (PopupCloser.CloseAllClickAwayPopups() ||
                        (m_Editor != null && m_Editor.Visibility == Visibility.Visible) ||
                        (DiagnosticWindow != null && DiagnosticWindow.Visibility == Visibility.Visible))
                    {
                        if (m_Editor != null && m_Editor.Visibility == Visibility.Visible)
                            m_Editor.Hide();
                        if (DiagnosticWindow != null && DiagnosticWindow.Visibility == Visibility.Visible)
                            DiagnosticWindow.Hide();
                        e.Handled = true;
                    }
                    else if (isAltDown && isCtrlDown)
                    {
                        // Ctrl+Alt+Escape is swallowed even when there is nothing to close.
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    Switcher.TriggerSwitcherBank(Switcher.CurrentPage - 1);
                    e.Handled = true;
                }
                else if (e.Key == Key.Tab)
                {
                    Switcher.TriggerSwitcherBank(Switcher.CurrentPage + 1);
                    // FindLogicalNode gives null when there is no "CpPane1", and the cast of null
                    // succeeds, so the ?. skips the bank switch on the pane.
                    var xx = (CrosspointPane) LogicalTreeHelper.FindLogicalNode(this, "CpPane1");
                    xx?.CpSwitchBanks();
                    e.Handled = true;
                }

                // A matched macro key combo marks the key handled. Escape, Tab and system-menu
                // handling set above stay handled either way.
                e.Handled = Macros.InputHandler.ProcessKeyCombo(e) > 0 || e.Handled;
            }
        }

        /// <summary>
        /// Hook key up. Releasing an Alt key while the other Alt key is not held goes back to bank
        /// 0. Releasing a Ctrl key while the other Ctrl key is not held, with Alt still down, drops
        /// from bank 2 to bank 1. For example, with Ctrl+Alt held, releasing Ctrl gives bank 1 and
        /// then releasing Alt gives bank 0. _IsAltDown and Handled are left unchanged here.
        /// </summary>
        private void OnKeyboardHookKeyUp(object sender, KeyboardHookEventArgs e)
        {
            if (PreviewForceShutdown(e))
                return;

            bool isAltDown = (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt));
            bool isCtrlDown = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

            if (((e.SystemKey == Key.LeftAlt || e.Key == Key.LeftAlt) &&
                 !Keyboard.IsKeyDown(Key.RightAlt)) ||
                ((e.SystemKey == Key.RightAlt || e.Key == Key.RightAlt) &&
                 !Keyboard.IsKeyDown(Key.LeftAlt)))
            {
                Switcher.TriggerSwitcherBank(0);
            }

            if (((e.SystemKey == Key.LeftCtrl || e.Key == Key.LeftCtrl) &&
                 !Keyboard.IsKeyDown(Key.RightCtrl)) ||
                ((e.SystemKey == Key.RightCtrl || e.Key == Key.RightCtrl) &&
                 !Keyboard.IsKeyDown(Key.LeftCtrl)))
            {
                if (isAltDown)
                {
                    Switcher.TriggerSwitcherBank(1);
                }
            }
        }

        /// <summary>
        /// The window's own key down, which mirrors the hook handler with three differences.
        /// Modifier state comes only from Keyboard.IsKeyDown, _IsAltDown is set whenever bank 1 or
        /// 2 is shown, and there is no active-window or dialog check.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (PreviewForceShutdown(e))
                return;
            
            bool isAltDown = (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt));
            bool isCtrlDown = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

            if (!(e.Key != Key.System && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl && e.Key != Key.LeftAlt) ||
                e.Key == Key.RightAlt)
            {
                var mods = Keyboard.Modifiers;
                var sysKey = e.SystemKey;
                if ((isAltDown && sysKey == Key.Space) || sysKey == Key.F10)
                {
                    e.Handled = true; // nulls out system menu. 
                }
                else if (isAltDown && isCtrlDown)
                {
                    // The flag lets OnLostKeyboardFocus and OnTriCasterKeyUp return to bank 0
                    // later.
                    _IsAltDown = true;
                    Switcher.TriggerSwitcherBank(2);
                }
                else if (!isCtrlDown && isAltDown)
                {
                    _IsAltDown = true;
                    Switcher.TriggerSwitcherBank(1);
                }
            }

            var currElem = Keyboard.FocusedElement != null ? Keyboard.FocusedElement.GetType() : null;

            // Returns before the Escape, Tab and macro handling, so no macro combo fires while a
            // text-entry control has focus.
            if (Keyboard.FocusedElement != null && currElem != null && (currElem == typeof(TextBox) ||
                                                                        currElem.IsSubclassOf(typeof(TextBox)) ||
                                                                        currElem == typeof(TextBlock) ||
                                                                        currElem == typeof(TextControl) ||
                                                                        currElem == typeof(ComboBoxItem) ||
                                                                        currElem == typeof(PasswordBox))
            )
                return;

            if (e.Key == Key.Escape)
            {
                if (PopupCloser.CloseAllClickAwayPopups() ||
                    (m_Editor != null && m_Editor.Visibility == Visibility.Visible) ||
                    (DiagnosticWindow != null && DiagnosticWindow.Visibility == Visibility.Visible))
                {
                    if (m_Editor != null && m_Editor.Visibility == Visibility.Visible)
                        m_Editor.Hide();
                    if (DiagnosticWindow != null && DiagnosticWindow.Visibility == Visibility.Visible)
                        DiagnosticWindow.Hide();
                    e.Handled = true;
                }
                else if (isAltDown && isCtrlDown)
                {
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                Switcher.TriggerSwitcherBank(Switcher.CurrentPage - 1);
                e.Handled = true;
            }
            else if (e.Key == Key.Tab)
            {
                Switcher.TriggerSwitcherBank(Switcher.CurrentPage + 1);
                var crosspointPane = (CrosspointPane) LogicalTreeHelper.FindLogicalNode(this, "CpPane1");
                crosspointPane?.CpSwitchBanks();
                e.Handled = true;
            }

            // A matched macro combo marks the key handled, and the e.Handled values set above
            // are kept.
            e.Handled = Macros.InputHandler.ProcessKeyCombo(e) > 0 || e.Handled;
        }

        /// <summary>
        /// Releasing either Alt key is always marked handled. Bank 0 and a cleared flag follow only
        /// once no Alt key is still held, so releasing one of two held Alt keys keeps the bank.
        /// </summary>
        private void OnTriCasterKeyUp(object sender, KeyEventArgs e)
        {
            if (PreviewForceShutdown(e))
                return;
            
            bool isAltDown = (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt));
            bool isCtrlDown = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));

            if ((e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt || e.Key == Key.LeftAlt) ||
                e.Key == Key.RightAlt)
            {
                e.Handled = true;

                if (!isAltDown)
                {
                    Switcher.TriggerSwitcherBank(0);
                    _IsAltDown = false;
                }
            }

            // Releasing Ctrl while Alt stays held and no Ctrl remains steps back from bank 2 to
            // bank 1 and sets the flag again.
            if ((e.SystemKey == Key.LeftCtrl || e.SystemKey == Key.RightCtrl || e.Key == Key.LeftCtrl) ||
                e.Key == Key.RightCtrl)
            {
                if (isAltDown && !isCtrlDown)
                {
                    Switcher.TriggerSwitcherBank(1);
                    _IsAltDown = true;
                }
            }
        }

        /// <summary>
        /// Only marks Alt key-ups as handled; no bank change or flag update is made here.
        /// </summary>
        private void OnTriCasterKeyUpForKeyboardHook(object sender, KeyEventArgs e)
        {
            if (PreviewForceShutdown(e))
                return;
            
            if ((e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt || e.Key == Key.LeftAlt) ||
                e.Key == Key.RightAlt)
            {
                e.Handled = true;
            }
        }

        private void TcPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Forwarded only when a window procedure helper exists.
            _TcWndProc?.HandleTcMouseUp();
        }

        private void TcPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens unless a title editor instance exists.
            if (m_TitleEditor == null)
                return;

            // The position is taken relative to the editor's top-left corner, so any negative
            // value, or a value beyond Width or Height, is outside it. For example, with a width
            // of 600, clicks at X=650 or X=-5 close the editor and X=300 does not. Width and
            // Height are used here, not the rendered size.
            Point clickPoint = e.GetPosition(m_TitleEditor as Window);
            if (clickPoint.X < 0 || clickPoint.Y < 0 || clickPoint.X > m_TitleEditor.Width ||
                clickPoint.Y > m_TitleEditor.Height)
            {
                CloseTitleEditWindow();
            }
        }

        private void OnScreensInitialized(object sender, EventArgs e)
        {
            FocusTriCasterWindow();
        }

        /// <summary>
        /// Climbs GetParent until it returns zero and gives back the top-level ancestor, or this
        /// window's own handle when it has no parent. The hook handler calls it for each comparison
        /// it makes.
        /// </summary>
        private IntPtr GetParentHwnd()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            IntPtr parent = IntPtr.Zero;

            while ((parent = WpfUtilities.GetParent(hwnd)) != IntPtr.Zero)
            {
                hwnd = parent;
            }

            return hwnd;
        }

        /// <summary>
        /// True whenever an editor instance is held, whether or not it is visible.
        /// </summary>
        public bool IsTitleEditOpen => m_TitleEditor != null;

        /// <summary>
        /// Accepts two input shapes: an object[] of exactly {TitleEditor, ClipModel}, or an object
        /// whose exact type is FrameBufferTitle. Any other input, subclasses included, leaves
        /// theHost null, so OpenTitleWindow returns without doing anything.
        /// </summary>
        public void OpenTitleEditor(object itemToUpdate)
        {
            if (itemToUpdate == null)
                return;

            ITitleHost? theHost = null;
            string titleFile = string.Empty;
            object? itemToSet = null;
            bool isPlaying = false;
            bool useDataLink = false;
            ObservableCollection<FBBinDataItem> _simplePresets = null;

            // Elements of the wrong type become null through as. A null TitleEditor means no host,
            // so nothing opens. A null ClipModel still opens the editor, with a null file and
            // isPlaying false.
            if (itemToUpdate is object[] && (itemToUpdate as object[]).Length == 2)
            {
                var te = (itemToUpdate as object[])[0] as TitleEditor;
                var cm = (itemToUpdate as object[])[1] as ClipModel;
                var pm = cm?.Preset;
                var ddr = pm?.DDR;

                theHost = te;
                titleFile = cm?.Path;
                // isPlaying is true only when the clip is the playing clip of the DDR's playing
                // preset and is not paused; a paused or queued clip opens as not playing.
                isPlaying = ddr is not null && pm is not null && ddr.PlayingPreset == pm && pm.PlayingClip == cm &&
                            !cm.IsPaused;
                itemToSet = cm;
                useDataLink = true;
            }
            else if (itemToUpdate.GetType() == typeof(FrameBufferTitle))
            {
                FrameBufferTitle interpoMe = itemToUpdate as FrameBufferTitle;

                if (interpoMe != null)
                {
                    // Both BinItem and Host are required; if either is missing, theHost stays null
                    // and nothing opens.
                    if (interpoMe.BinItem != null && interpoMe.Host != null)
                    {
                        itemToSet = interpoMe.BinItem;
                        titleFile = interpoMe.BinItem.Filename;
                        theHost = interpoMe.Host;
                        useDataLink = true;

                        _simplePresets = interpoMe.SimplePresets;
                    }
                }
            }

            OpenTitleWindow(theHost, itemToSet, titleFile, useDataLink, isPlaying, _simplePresets);
        }

        public void CloseTitleEditor()
        {
            CloseTitleEditWindow();
        }

        private void TitleEditCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseTitleEditWindow();
        }

        /// <summary>
        /// Routed command version of OpenTitleEditor, with the same parsing of the command
        /// parameter; the command is marked handled even when no editor opens.
        /// </summary>
        private void TitleEditOpenExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ITitleHost? theHost = null;
            string titleFile = string.Empty;
            object? itemToSet = null;
            bool isPlaying = false;
            bool useDataLink = false;
            ObservableCollection<FBBinDataItem> _simplePresets = null;

            if (e.Parameter is object[] && (e.Parameter as object[]).Length == 2)
            {
                var te = (e.Parameter as object[])[0] as TitleEditor;
                var cm = (e.Parameter as object[])[1] as ClipModel;
                var pm = cm?.Preset;
                var ddr = pm?.DDR;

                theHost = te;
                titleFile = cm?.Path;
                isPlaying = ddr is not null && pm is not null && ddr.PlayingPreset == pm && pm.PlayingClip == cm &&
                            !cm.IsPaused;
                itemToSet = cm;
                useDataLink = true;
            }
            else if (e.Parameter.GetType() == typeof(FrameBufferTitle))
            {
                FrameBufferTitle interpoMe = e.Parameter as FrameBufferTitle;

                if (interpoMe != null)
                {
                    if (interpoMe.BinItem != null && interpoMe.Host != null)
                    {
                        itemToSet = interpoMe.BinItem;
                        titleFile = interpoMe.BinItem.Filename;
                        theHost = interpoMe.Host;
                        useDataLink = true;

                        _simplePresets = interpoMe.SimplePresets;
                    }
                }
            }

            OpenTitleWindow(theHost, itemToSet, titleFile, useDataLink, isPlaying, _simplePresets);

            e.Handled = true;
        }

        /// <summary>
        /// Does nothing without a host. The editor window is built only on the first call and is
        /// then reused, so m_TitleItemToUpdate records the item from that first call, while
        /// CurrentPlaylistItem, the file, the data link and the position are refreshed on every
        /// call before Show.
        /// </summary>
        private void OpenTitleWindow(ITitleHost? theHost, object? _itemToUpdate, string titleFile, bool _useDataLink,
            bool _isPlaying, ObservableCollection<FBBinDataItem> _simplePresets)
        {
            if (theHost == null)
                return;

            // The primary display bounds are used both to validate the saved size and position and
            // to center the window.
            var screenRect = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Bounds;

            if (m_TitleEditor is null)
            {
                if (_isHLC100)
                {
                    // The HLC window gets its simple presets and this window as Owner. The other
                    // window gets neither, but it is sized from saved session settings.
                    var theTitleHlc = new HlcTitleWindow();
                    theTitleHlc.SimplePresets = _simplePresets;

                    m_TitleEditor = theTitleHlc;
                    m_TitleEditor.Owner = this;
                }
                else
                {
                    TitleEditWindow theTitleCg = new TitleEditWindow();
                    theTitleCg.RequestClose += RequestClose;
                    theTitleCg.IsSimpleEdit = false;
                    
                    // A saved size is raised to at least 488 by 480, and it is applied only if
                    // both dimensions fit the primary display; otherwise the default size is kept.
                    // For example, a saved 400x900 on 1920x1080 becomes 488x900 and is applied,
                    // while a saved width of 2500 keeps the default size.
                    double preferredWidth = theTitleCg.Width;
                    double preferredHeight = theTitleCg.Height;

                    if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("WindowWidth",
                            "TitleEditWindow_Settings")))
                        preferredWidth = Math.Max(488,
                            FixedConvert.ToDouble(SessionHandler.GetSessionHandler().GetAttribute("WindowWidth",
                                "TitleEditWindow_Settings")));

                    if (!String.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("WindowHeight",
                            "TitleEditWindow_Settings")))
                        preferredHeight = Math.Max(480,
                            FixedConvert.ToDouble(SessionHandler.GetSessionHandler().GetAttribute("WindowHeight",
                                "TitleEditWindow_Settings")));

                    if (preferredWidth <= screenRect.Width && preferredHeight <= screenRect.Height)
                    {
                        theTitleCg.Width = preferredWidth;
                        theTitleCg.Height = preferredHeight;
                    }

                    m_TitleEditor = theTitleCg;
                }

                m_TitleItemToUpdate = _itemToUpdate;
            }

            // Removing the handler before adding it keeps exactly one Closed subscription when a
            // reused editor is opened again.
            m_TitleEditor.Closed -= TheTitleEditWindowClosed;
            m_TitleEditor.Closed += TheTitleEditWindowClosed;

            m_TitleEditor.UseDataLink = _useDataLink;
            m_TitleEditor.OpenedPlaying = _isPlaying;

            // When the preview window handle is non-zero, it is written by reflection into
            // Window's non-public _ownerHandle field on the editor, before Show.
            IntPtr hwndPreview = (IntPtr) _TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;

            if (hwndPreview != IntPtr.Zero)
            {
                typeof(Window)
                    .InvokeMember("_ownerHandle",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.SetField,
                        null, m_TitleEditor, new object[] {hwndPreview});
            }

            // Host, item and file are set on every call, so a reused editor is switched to the
            // newly requested title.
            m_TitleEditor.TitleHost = theHost;
            m_TitleEditor.CurrentPlaylistItem = _itemToUpdate;
            m_TitleEditor.Filename = titleFile;

            // A saved position is used only when both values exist, are non-negative and are less
            // than the screen width and height; only the top-left corner is tested. Otherwise the
            // window is centered on the primary display. For example, an 800x600 editor on a
            // 1920x1080 screen gets left 960-400=560 and top 540-300=240, and a saved left of 2000
            // falls back to centering.
            double left = 0, top = 0;
            bool hasLeft = false, hasTop = false;

            if (!String.IsNullOrEmpty(
                    SessionHandler.GetSessionHandler().GetAttribute("WindowLeft", "TitleEditWindow_Settings")))
            {
                hasLeft = true;
                left = FixedConvert.ToDouble(
                    SessionHandler.GetSessionHandler().GetAttribute("WindowLeft", "TitleEditWindow_Settings"));
            }

            if (!String.IsNullOrEmpty(
                    SessionHandler.GetSessionHandler().GetAttribute("WindowTop", "TitleEditWindow_Settings")))
            {
                hasTop = true;
                top = FixedConvert.ToDouble(
                    SessionHandler.GetSessionHandler().GetAttribute("WindowTop", "TitleEditWindow_Settings"));
            }

            if (hasLeft && hasTop && left >= 0 && top >= 0 && left < screenRect.Width && top < screenRect.Height)
            {
                m_TitleEditor.Left = left;
                m_TitleEditor.Top = top;
            }
            else
            {
                m_TitleEditor.Left = screenRect.Left + screenRect.Width / 2f - m_TitleEditor.Width / 2;
                m_TitleEditor.Top = screenRect.Top + screenRect.Height / 2f - m_TitleEditor.Height / 2;
            }

            m_TitleEditor.Show();
        }

        /// <summary>
        /// Both title edit commands can always execute; the open path checks its own parameter.
        /// </summary>
        private void TitleEditCloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void TitleEditOpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void TheSwitcherPane_LookAheadPreviewChanged(object sender, LookAheadPreviewEventArgs e)
        {
        }
    }
}
