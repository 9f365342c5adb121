/*
 * Keeps two list positions, a main index and a web index, in step with stored session values and
 * with shortcut state. The constructor restores each index from its session attribute and then
 * subscribes to that shortcut. Every change, whether from a property setter or a shortcut event,
 * goes through one range check. Only when the check passes is the value written back to the
 * session and pushed to the shortcut state. Out-of-range values are ignored, so the last accepted
 * index stays in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.Switcher;

namespace Modules.UI
{
    public class MePreviewManager : DependencyObject
    {
        public const string ME_PREVIEW_SHORTCUT = "me_preview_index";
        public const string WEB_PREVIEW_SHORTCUT = "web_preview_index";

        private int _meIndex = 0;
        private int _webIndex = 0;

        /// <summary>
        /// The list given to the constructor; its count is the upper bound for both indexes.
        /// </summary>
        List<ISwitcherViewModel> _meList = null;

        SessionHandler _session = SessionHandler.GetSessionHandler();
        Shortcuts _shortcuts = Shortcuts.GetShortcuts();
        
        public MePreviewManager(List<ISwitcherViewModel> mes)
        {
            _meList = mes;
            var val = 0;
            // If the attribute is missing or not a number, TryParse leaves val at 0, so the first
            // item is chosen when the list is not empty.
            var strVal = _session.GetAttribute(ME_PREVIEW_SHORTCUT);
            int.TryParse(strVal, out val);
            // A stored value beyond the list, for example "3" with two items, is rejected; the
            // index stays 0 and nothing is written back.
            ProcessMeIndex(val);

            _shortcuts.AttachToShortcut(ME_PREVIEW_SHORTCUT, OnShortcutTriggered);



            var val2 = 0;
            var strVal2 = _session.GetAttribute(WEB_PREVIEW_SHORTCUT);
            int.TryParse(strVal2, out val2);
            ProcessWebIndex(val2);

            _shortcuts.AttachToShortcut(WEB_PREVIEW_SHORTCUT, OnWebShortcutTriggered);
        }

        public int MeIndex
        {
            get { return _meIndex; }
            set { ProcessMeIndex(value); }
        }

        public int WebIndex
        {
            get { return _webIndex; }
            set { ProcessWebIndex(value); }
        }

        void ProcessMeIndex(int newIndex)
        {
            // The index must lie in the range 0 to Count minus 1, so with an empty list no value
            // is ever accepted.
            if (newIndex >= 0 && newIndex < _meList.Count())
            {
                _meIndex = newIndex;
                _session.SetAttribute(ME_PREVIEW_SHORTCUT, _meIndex.ToString(), false);
                _shortcuts.SetState(ME_PREVIEW_SHORTCUT, _meIndex);
            }
        }

        void ProcessWebIndex(int newIndex)
        {
            // This check uses the count of the same list as the main index.
            if (newIndex >= 0 && newIndex < _meList.Count())
            {
                _webIndex = newIndex;
                _session.SetAttribute(WEB_PREVIEW_SHORTCUT, _webIndex.ToString(), false);
                _shortcuts.SetState(WEB_PREVIEW_SHORTCUT, _webIndex);
            }
        }

        void OnShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            // Shortcut values that are not boxed ints are ignored.
            if (e.Value is int)
            {
                ProcessMeIndex((int)e.Value);
            }
        }

        void OnWebShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            if (e.Value is int)
            {
                ProcessWebIndex((int)e.Value);
            }
        }
    }
}
