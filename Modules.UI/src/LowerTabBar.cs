using System;
using System.Windows.Controls;
using Components.UI.PTZ.Models;
using Framework.UI.Localization;

namespace Modules.UI
{
    /// <summary>The tab strip of the lower tab pane, as the main window reaches it.</summary>
    public class LowerTabBar
    {
        public PtzTab TabPtz { get; } = new PtzTab();
    }

    /// <summary>
    /// The PTZ tab: the label of the input it controls, whose first three characters name the
    /// column a PTZ config request opens (the column's index, as a frame buffer names its column).
    /// </summary>
    public class PtzTab
    {
        public string PtzInputLabel { get; set; }

        /// <summary>
        /// Makes the pane's PTZ tab show the PTZ input it is for, the camera selected in the PTZ
        /// configuration (its header is the input's short name, its label the input's column index,
        /// both empty with no camera), and gives the tab a Configure action that raises requestConfig.
        /// </summary>
        public void Show(TabItem tab, EventHandler<EventArgs> requestConfig)
        {
            Config ptz = Config.Singleton;
            Action follow = () =>
            {
                tab.Header = ptz.SelectedCamera == null ? string.Empty : ptz.SelectedCamera.Column.CustomShortName;
                PtzInputLabel = ptz.SelectedCamera == null ? string.Empty : ptz.SelectedCamera.Column.ColumnIndex.ToString();
            };
            // The configuration raises PropertyChanged on a worker task, so the tab follows on its own thread.
            ptz.PropertyChanged += (s, e) => { if (e.PropertyName == "SelectedCamera") tab.Dispatcher.BeginInvoke(follow); };
            follow();

            tab.ContextMenu = new ContextMenu();
            var menuItem = new MenuItem { Header = Strings.Configure_Ell };
            menuItem.Click += (s, e) => requestConfig(this, EventArgs.Empty);
            tab.ContextMenu.Items.Add(menuItem);
        }
    }
}
