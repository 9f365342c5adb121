using System.Windows;
using Components.UI.RemoteCapture.Workspaces;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The window on the secondary monitor; it shows one workspace.
    /// </summary>
    public class VGAScreen : Window
    {
        public WorkspaceBase Workspace
        {
            get { return Content as WorkspaceBase; }
            set { Content = value; }
        }
    }
}
