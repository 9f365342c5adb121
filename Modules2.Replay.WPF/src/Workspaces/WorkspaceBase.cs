using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Modules2.Replay.WPF.Workspaces
{
    /// <summary>
    /// A layout of preview windows that fills an input pane, a VGA screen or a case display: one
    /// preview per model, in a grid.
    /// </summary>
    public class WorkspaceBase : UserControl
    {
        public WorkspaceBase(string title, IEnumerable<PreviewWindowModel> models, bool clip_angles)
        {
            Title = title;
            ContainsClipAnglePreviews = clip_angles;
            UniformGrid grid = new UniformGrid();
            foreach (PreviewWindowModel model in models)
            {
                if (model != null)
                    grid.Children.Add(new InputVideoPreview(model));
            }
            Content = grid;
        }

        public string Title { get; private set; }

        /// <summary>The previews show the clip's angles, which the engine then renders.</summary>
        public bool ContainsClipAnglePreviews { get; private set; }
    }
}
