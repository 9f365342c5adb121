using System.Windows.Controls;

namespace Components.UI.RemoteCapture.Workspaces
{
    /// <summary>
    /// The window that holds the workspaces.
    /// </summary>
    public interface IContainer
    {
    }

    /// <summary>
    /// One monitor layout of previews; its Tag names it for the layout buttons and shortcuts.
    /// </summary>
    public class WorkspaceBase : UserControl
    {
        public WorkspaceBase(IContainer container)
        {
            Container = container;
        }

        public IContainer Container { get; private set; }

        public bool IsPrimaryWorkspace { get; set; }

        public bool IsSelected { get; set; }
    }
}
