using System.Windows;
using System.Windows.Controls;

using Modules2.Replay.WPF.Workspaces;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A multiview (VGA) or case display screen of the main window; it shows one workspace.
    /// </summary>
    public class VGAScreen : UserControl
    {
        public static readonly DependencyProperty ContainsClipAnglePreviewsProperty =
            DependencyProperty.Register("ContainsClipAnglePreviews", typeof(bool), typeof(VGAScreen), new PropertyMetadata(false));

        public VGAScreen(MainWindow window)
        {
            DataContext = window;
        }

        /// <summary>The workspace on the screen shows clip angle previews.</summary>
        public bool ContainsClipAnglePreviews
        {
            get { return (bool)GetValue(ContainsClipAnglePreviewsProperty); }
            set { SetValue(ContainsClipAnglePreviewsProperty, value); }
        }

        public WorkspaceBase Workspace
        {
            get { return Content as WorkspaceBase; }
            set
            {
                Content = value;
                ContainsClipAnglePreviews = value != null && value.ContainsClipAnglePreviews;
            }
        }
    }
}
