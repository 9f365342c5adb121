using System.Collections.Generic;
using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Keeps the switcher told where the window's preview windows are: each update sends the
    /// screen rectangles of the visible previews when they moved (or always when forced).
    /// </summary>
    public class PreviewWindowHandler
    {
        private const string SwitcherServer = "switcher:command";

        private readonly MainController m_controller;
        private readonly List<PreviewWindow> m_windows = new List<PreviewWindow>();
        private string m_last_sent;

        public PreviewWindowHandler(MainController controller)
        {
            m_controller = controller;
        }

        public void Add(PreviewWindow window)
        {
            m_windows.Add(window);
        }

        /// <summary>
        /// Sends the previews' placement when it changed or forceUpdate; refreshAll also resends
        /// it when unchanged so the switcher redraws every preview.
        /// </summary>
        public void UpdatePreviews(bool forceUpdate, bool refreshAll)
        {
            XElement previews = new XElement("previews");
            foreach (PreviewWindow window in m_windows)
            {
                if (!window.IsVisible || window.Model == null) continue;
                System.Windows.Point corner = window.PointToScreen(new System.Windows.Point(0, 0));
                previews.Add(new XElement("preview", new XAttribute("name", window.Model.Name),
                    new XAttribute("x", (int)corner.X), new XAttribute("y", (int)corner.Y),
                    new XAttribute("width", (int)window.ActualWidth), new XAttribute("height", (int)window.ActualHeight),
                    new XAttribute("live_on", window.Model.LiveOn)));
            }
            string text = previews.ToString();
            if (!forceUpdate && !refreshAll && text == m_last_sent) return;
            m_last_sent = text;
            new Xml(text).Send(SwitcherServer);
        }
    }
}
