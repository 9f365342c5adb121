using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Controls;
using Components.UI.VideoControls;
using Framework.UI.Video.Switcher.DisplaySettings;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Base of the managers that lay out monitor tiles in a window: the count of monitors still
    /// loading, the main window that resizes them, and the icons of the layouts for menus.
    /// </summary>
    public class IsoManager
    {
        const double IconHeight = 35;

        protected int m_MonitorsToLoad;

        private readonly Dictionary<int, IHasDeck> m_DeckOverlords = new Dictionary<int, IHasDeck>();
        private readonly Dictionary<int, TimeCodeDisplay> m_TimecodeOverlords = new Dictionary<int, TimeCodeDisplay>();

        /// <summary>The monitors of this manager that have loaded and not unloaded since.</summary>
        public List<IsoMonitorLayout> IsoMonitors { get; } = new List<IsoMonitorLayout>();

        /// <summary>The items control that shows this manager's monitors.</summary>
        public ItemsControl IsoMonitorsControl { get; protected set; }

        /// <summary>The scopes settings handed to each monitor as it loads.</summary>
        public ScopesVisual ScopesVisual { get; set; }

        /// <summary>Raised when the last of the monitors counted in m_MonitorsToLoad has loaded.</summary>
        public event EventHandler AllIsosLoaded;
        public event EventHandler RequestOutputConfig;
        public event EventHandler<RequestIsoConfigArgs> RequestConfig;
        public event EventHandler<GrabArgs> RequestGrab;

        /// <summary>
        /// A monitor has loaded: it joins IsoMonitors, its requests are passed on as the manager's,
        /// it gets the scopes and the deck and time code of its column, and it counts down
        /// m_MonitorsToLoad.
        /// </summary>
        public void OnIsoMonitorInitialized(object sender, EventArgs e)
        {
            var monitor = sender as IsoMonitorLayout;
            if (monitor == null)
                return;

            if (!IsoMonitors.Contains(monitor))
            {
                IsoMonitors.Add(monitor);
                monitor.RequestOutputConfig += OnMonitorRequestOutputConfig;
                monitor.RequestConfig += OnMonitorRequestConfig;
                monitor.RequestGrab += OnMonitorRequestGrab;
                monitor.SwitcherIndexChanged += OnMonitorSwitcherIndexChanged;
                monitor.IsoUnloaded += OnMonitorUnloaded;
            }
            monitor.ScopesVisual = ScopesVisual;
            SetOverlords(monitor);

            IsoMonitorData data = monitor.IsoMonitorData;
            if (data != null && data.IsoMode == IsoMode.Monitor && !data.IsFullScreenTimecode && m_MonitorsToLoad > 0)
            {
                m_MonitorsToLoad--;
                if (m_MonitorsToLoad == 0 && AllIsosLoaded != null)
                    AllIsosLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>The deck shown by the monitors whose source is the given switcher column.</summary>
        public void SetDeckOverlord(IHasDeck deck, int columnIndex)
        {
            m_DeckOverlords[columnIndex] = deck;
            foreach (var monitor in IsoMonitors)
                SetOverlords(monitor);
        }

        /// <summary>The time code followed by the monitors whose source is the given switcher column.</summary>
        public void SetTimecodeControlOverlord(TimeCodeDisplay timeCode, int columnIndex)
        {
            m_TimecodeOverlords[columnIndex] = timeCode;
            foreach (var monitor in IsoMonitors)
                SetOverlords(monitor);
        }

        private void SetOverlords(IsoMonitorLayout monitor)
        {
            int column = monitor.IsoMonitorData == null ? -1 : monitor.IsoMonitorData.SwitcherIoIndex;
            IHasDeck deck;
            TimeCodeDisplay timeCode;
            monitor.DeckOverlord = m_DeckOverlords.TryGetValue(column, out deck) ? deck : null;
            monitor.TimecodeControlOverlord = m_TimecodeOverlords.TryGetValue(column, out timeCode) ? timeCode : null;
        }

        private void OnMonitorSwitcherIndexChanged(object sender, EventArgs e)
        {
            SetOverlords((IsoMonitorLayout)sender);
        }

        private void OnMonitorUnloaded(object sender, EventArgs e)
        {
            var monitor = (IsoMonitorLayout)sender;
            IsoMonitors.Remove(monitor);
            monitor.RequestOutputConfig -= OnMonitorRequestOutputConfig;
            monitor.RequestConfig -= OnMonitorRequestConfig;
            monitor.RequestGrab -= OnMonitorRequestGrab;
            monitor.SwitcherIndexChanged -= OnMonitorSwitcherIndexChanged;
            monitor.IsoUnloaded -= OnMonitorUnloaded;
        }

        private void OnMonitorRequestOutputConfig(object sender, EventArgs e)
        {
            if (RequestOutputConfig != null)
                RequestOutputConfig(sender, e);
        }

        private void OnMonitorRequestConfig(object sender, RequestIsoConfigArgs e)
        {
            if (RequestConfig != null)
                RequestConfig(sender, e);
        }

        private void OnMonitorRequestGrab(object sender, GrabArgs e)
        {
            if (RequestGrab != null)
                RequestGrab(sender, e);
        }

        /// <summary>
        /// The main window, which lays out the monitors again when their sizes change.
        /// </summary>
        protected ITCHDLiveService m_Parent
        {
            get { return ServiceResolver.ResolveService<ITCHDLiveService>() ?? Application.Current?.MainWindow as ITCHDLiveService; }
        }

        /// <summary>
        /// A layout drawn small: the template's own size scaled to the icon height.
        /// </summary>
        protected Viewbox GetIcon(ControlTemplate template)
        {
            var control = new Control { Template = template };
            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = control.DesiredSize;
            double width = size.Height > 0 ? IconHeight * size.Width / size.Height : IconHeight;
            return new Viewbox { Child = control, Height = IconHeight, Width = width, Stretch = Stretch.Uniform };
        }

        protected Viewbox GetIconFromFile(Uri uri)
        {
            var image = new BitmapImage(uri);
            double width = image.PixelHeight > 0 ? IconHeight * image.PixelWidth / image.PixelHeight : IconHeight;
            return new Viewbox { Child = new Image { Source = image }, Height = IconHeight, Width = width, Stretch = Stretch.Uniform };
        }

        /// <summary>
        /// The icon with its name beside (horizontal) or under it; a narrow icon may wrap its name.
        /// </summary>
        protected StackPanel AppendStringToIcon(string text, Viewbox icon, Orientation orientation, bool wrap = false)
        {
            var panel = new StackPanel { Orientation = orientation };
            panel.Children.Add(icon);
            panel.Children.Add(new TextBlock
            {
                Text = text,
                Margin = new Thickness(4, 0, 4, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = orientation == Orientation.Vertical ? HorizontalAlignment.Center : HorizontalAlignment.Left,
                TextWrapping = wrap ? TextWrapping.Wrap : TextWrapping.NoWrap,
                MaxWidth = wrap ? icon.Width * 2 : double.PositiveInfinity,
            });
            return panel;
        }
    }
}
