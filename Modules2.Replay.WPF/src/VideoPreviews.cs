using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Modules2.Replay.WPF
{
    /// <summary>A preview window showing an output's playback.</summary>
    public class PlaybackVideoPreview : PreviewWindow
    {
        private readonly PreviewWindowArea m_area = new PreviewWindowArea();

        public PlaybackVideoPreview(PreviewWindowModel model)
        {
            Model = model;
            Content = VideoPreviewContent.Create(m_area, model);
        }

        public override FrameworkElement PreviewArea { get { return m_area; } }
    }

    /// <summary>A preview window showing an input (a clip angle).</summary>
    public class InputVideoPreview : PreviewWindow
    {
        private readonly PreviewWindowArea m_area = new PreviewWindowArea();

        public InputVideoPreview(PreviewWindowModel model)
        {
            Model = model;
            Content = VideoPreviewContent.Create(m_area, model);
        }

        public override FrameworkElement PreviewArea { get { return m_area; } }
    }

    internal static class VideoPreviewContent
    {
        /// <summary>The video area with the model's name beneath it.</summary>
        public static FrameworkElement Create(PreviewWindowArea area, PreviewWindowModel model)
        {
            DockPanel panel = new DockPanel();
            TextBlock name = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            name.SetBinding(TextBlock.TextProperty, new Binding("Name") { Source = model });
            DockPanel.SetDock(name, Dock.Bottom);
            panel.Children.Add(name);
            panel.Children.Add(area);
            return panel;
        }
    }
}
