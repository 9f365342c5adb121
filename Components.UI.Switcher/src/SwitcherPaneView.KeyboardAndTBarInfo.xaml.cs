/*
 * Adds several features to the switcher pane view. It exposes the first four switcher rows as
 * virtual input sources. It turns clicks on replay tags into a record_replay shortcut. It reads
 * the Win32 keyboard state to tell whether any key other than the listed modifiers is down. It
 * also raises the source A and B change events and defines TBarInfo, a holder for T-bar delegation
 * state.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.CG;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls.PresetDock;
using FrameWork.Data;
using WindowsInput;
using WindowsInput.Native;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Media.Converters;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Interaction logic for SwitcherPaneView.xaml
    /// </summary>
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput, ISwticherViewPane
    {
        #region Public Properties

        IInputSource[] IVirtualInput.InputSources
        {
            get
            {
                // Built lazily on first read and then cached. It stays null while m_ViewModel is
                // null or color groups are disabled. Rows 0 to 3 are read from m_RowControls and
                // AllRowOptions, so both must hold at least four entries.
                if (m_ViewModel != null && _inputSources == null && Versioning.IsColorGroupEnabled)
                {
                    _inputSources = new IInputSource[]
                    {
                        new SwitcherRowInputSource(m_ViewModel.SwitcherName.ToString(), m_RowControls[0] as IUISwitcherRow, AllRowOptions[0].RowLabel, 0),
                        new SwitcherRowInputSource(m_ViewModel.SwitcherName.ToString(), m_RowControls[1] as IUISwitcherRow, AllRowOptions[1].RowLabel, 1),
                        new SwitcherRowInputSource(m_ViewModel.SwitcherName.ToString(), m_RowControls[2] as IUISwitcherRow, AllRowOptions[2].RowLabel, 2),
                        new SwitcherRowInputSource(m_ViewModel.SwitcherName.ToString(), m_RowControls[3] as IUISwitcherRow, AllRowOptions[3].RowLabel, 3)
                    };
                }
                return _inputSources;
            }
        }
        #endregion

        void OnTCHDExit(object sender, EventArgs e)
        {
        }

        #region Event Handlers
        private void ReplayTag_Click(object sender, RoutedEventArgs e)
        {
            ReplayState s;
            // Only an element whose DataContext is a ReplayState triggers anything; other senders
            // are ignored.
            if (!(sender is FrameworkElement) || (s = (sender as FrameworkElement).DataContext as ReplayState) == null)
            {
                return;
            }

            // The search starts at the sender's visual parent. If no ReplayTagButton is found,
            // replay becomes false.
            ReplayTagButton replayButton = ControlsHelper.FindSpecificVisualParent<ReplayTagButton>(VisualTreeHelper.GetParent(sender as UIElement));

            var args = new ShortcutEventArgs();
            args.ShortcutName = "record_replay";
            args.SetValue("row_name", s.Column.Id);
            // replay is true only for a tag inside switcher row index 0.
            args.SetValue("replay", replayButton != null && replayButton.SwitcherRowIndex == 0);
            // Holding Shift adds a dur_factor of 2.0 to the shortcut arguments.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                args.SetValue("dur_factor", 2.0d);
            }
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(args.ShortcutName, args);
        }

        /// <summary>
        /// Requires a 256-byte buffer, one byte per virtual-key code, before handing it to the
        /// native call.
        /// </summary>
        private static bool GetKeyboardState(byte[] keyStates)
        {
            if (keyStates == null)
            {
                throw new ArgumentNullException("keyState");
            }

            if (keyStates.Length != 256)
            {
                throw new ArgumentException("The buffer must be 256 bytes long.", "keyState");
            }

            return NativeGetKeyboardState(keyStates);
        }

        private static byte[] GetKeyboardState()
        {
            var keyboardState = new byte[256];
            // Any failure is swallowed, including the Win32Exception thrown on a false native
            // result. The caller then gets the buffer as it stands, which is all zeros if nothing
            // was written.
            try
            {
                if (!GetKeyboardState(keyboardState))
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            catch { }
            return keyboardState;
        }

        private static bool AnyKeyPressed()
        {
            var anyKeyIsPressed = false;
            // A key state byte with its high bit 0x80 set means the key is down. Any exception
            // leaves the result false.
            try
            {
                var keystates = GetKeyboardState().ToList();
                // Each RemoveAt shifts every later byte down one place, so each removal applies to
                // the list as the previous one left it. The list ends eight entries shorter.
                keystates.RemoveAt((int)Keys.RControlKey);
                keystates.RemoveAt((int)Keys.LControlKey);
                keystates.RemoveAt((int)Keys.RShiftKey);
                keystates.RemoveAt((int)Keys.LShiftKey);
                keystates.RemoveAt((int)Keys.Pause);
                keystates.RemoveAt((int)Keys.Menu);
                keystates.RemoveAt((int)Keys.ControlKey);
                keystates.RemoveAt((int)Keys.ShiftKey);

                //All valid keys starts at char 8, so we start here and ignore buttons like shift, ctrl, etc...
                anyKeyIsPressed = keystates.Skip(8).Any(state => (state & 0x80) != 0);
            }
            catch { }

            return anyKeyIsPressed;
        }

        public void OnSourceAChanged(string source_changed)
        {
            // Raised only when there are subscribers, with the changed source name wrapped in
            // SourceChangeArgs.
            if (SourceAChanged != null)
            {
                var sca = new SourceChangeArgs(source_changed);
                SourceAChanged(this, sca);
            }
        }

        public void OnSourceBChanged(string source_changed)
        {
            if (SourceBChanged != null)
            {
                var sca = new SourceChangeArgs(source_changed);
                SourceBChanged(this, sca);
            }
        }

        private bool _isChangesLocked
        {
            // Zero or a negative count means changes are not locked.
            get { return _callingFromThisCode > 0; }
        }

        #endregion

        /// <summary>
        /// Delegation details for one T-bar. The static members hold values for the first delegate
        /// and are shared by every instance.
        /// </summary>
        private class TBarInfo
        {
            public string TBarName { get; set; }
            public bool Is1stDelegated { get; set; }
            public bool IsDelegated { get; set; }
            public int? Direction { get; set; }
            public static int? Get1stDelegatedDirection { get; set; }
            public double TBarPosition { get; set; }
            public static double? TBarPositionFor1stDelegate { get; set; }
            public bool? IsTBarPositionEqualTo1stDelegated { get; set; }
            public bool? HasReachedLimit { get; set; }
            public static bool? Has1stDelegateReachedLimit { get; set; }
            public bool IsLastDelegate { get; set; }

            /// <summary>
            /// Clears the instance flags and also the shared first-delegate position and limit,
            /// which affects every instance. TBarName, TBarPosition and Get1stDelegatedDirection
            /// are left as they are. Direction becomes 0, not null.
            /// </summary>
            public void Defaults()
            {
                Direction = 0;
                Is1stDelegated = false;
                IsDelegated = false;
                IsTBarPositionEqualTo1stDelegated = null;
                HasReachedLimit = null;
                Has1stDelegateReachedLimit = null;
                IsLastDelegate = false;
                TBarPositionFor1stDelegate = null;
            }
        }
    }
}
