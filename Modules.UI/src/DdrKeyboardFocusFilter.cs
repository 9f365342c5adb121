using Components.UI.DDR;
using Components.UI.Shortcuts;

namespace Modules.UI
{
    // It is in charge of catching shortcuts like "focusedddr_*".
    // When it happens it triggers the focused ddr shortcut with the same value.

    public class DdrInfo
    {
        public DDR Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
            }
        }

        DDR _Value = null;
    }

    /// <summary>
    /// Routes focusedddr_* shortcuts to whichever clip player is focused. When none is focused,
    /// they are dropped.
    /// </summary>
    public class DdrKeyboardFocusFilter
    {
        DdrInfo _CurrentFocusedDdr = new DdrInfo();

        public DdrKeyboardFocusFilter()
        {
            // The subscriptions are made once here, and this class never detaches them.
            var shortcuts = Shortcuts.GetShortcuts();
            shortcuts.AttachToShortcut("focusedddr_play", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_play_toggle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_stop", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_back", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_forward", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_loop_mode_toggle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_single_mode_toggle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_playlist_mode_toggle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_autoplay_mode_toggle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_mark_in", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_mark_out", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_split", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_mark_in_out_clear", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_set_fade_transition_to_currently_selected_clips", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_scrub_to_time_from_beginning", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_shuttle", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_mark_in_reset", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_mark_out_reset", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_next_preset", DelegateShortcut);
            shortcuts.AttachToShortcut("focusedddr_previous_preset", DelegateShortcut);
        }

        private void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            if (_CurrentFocusedDdr.Value != null)
            {
                // Text before the first underscore is replaced by the player's prefix. For
                // example, focusedddr_play with prefix ddr2 becomes ddr2_play.
                var delegateShortcutName = e.ShortcutName.ReplaceFirst(e.ShortcutName.Split('_')[0], _CurrentFocusedDdr.Value.ShortcutsPrefix);
                // The clone keeps the original value and is marked as created by a delegate.
                ShortcutEventArgs newSourceShortcut = e.Clone();
                newSourceShortcut.ShortcutName = delegateShortcutName;
                newSourceShortcut.CreatedByDelegate = true;
                e.Delegated = true;
                Shortcuts.GetShortcuts().TriggerShortcut(delegateShortcutName, newSourceShortcut, ShortcutProcessing.Mixed, e.IsLogged);
            }
        }

        /// <summary>
        /// The handler reads this holder on every shortcut, so a change to Value or to the holder
        /// applies to the next shortcut.
        /// </summary>
        public DdrInfo CurrentFocusedDdr
        {
            get
            {
                return _CurrentFocusedDdr;
            }
            set
            {
                _CurrentFocusedDdr = value;
            }
        }

    }
}
