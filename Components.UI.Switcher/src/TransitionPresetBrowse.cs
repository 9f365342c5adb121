using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Models;

namespace Components.UI.Switcher
{
    public partial class DSK_Control
    {
        /// <summary>
        /// Lets the user pick a file for a transition preset slot and sends it to the keyer
        /// ("set_transition"). Slots 1 and 2 are Cut and Fade and take no file; the command index
        /// is the slot's Index - 2, so slot 3 is sent as 1.
        /// </summary>
        internal static void BrowseForTransitionPreset(FrameworkElement owner, object oitem)
        {
            var preset = oitem as DskModel.TransitionPreset;
            DskModel model = preset?.Model;
            IShortcutsService shortcutsService = model?.ShortcutsService;
            if (preset == null || preset.Index <= 2 || shortcutsService == null)
                return;
            List<string> files = XDFileBrowserController.StartFileBrowser(owner, SelectionMode.Single, DirectoryProperties.ShortcutType.LIVETRANS,
                                                                          DirectoryProperties.ShortcutType.LIVETRANS);
            if (files == null || files.Count != 1)
                return;
            var se = new ShortcutEventArgs();
            se.SetValue("index", preset.Index - 2);
            se.SetValue("path", files[0]);
            shortcutsService.TriggerCommand(model, "set_transition", se);
        }

        private void SetPreset(object oitem) => BrowseForTransitionPreset(this, oitem);
    }
}
