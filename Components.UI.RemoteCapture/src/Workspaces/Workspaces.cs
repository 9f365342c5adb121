using System.Windows.Controls;

namespace Components.UI.RemoteCapture.Workspaces
{
    /// <summary>
    /// One input (or "Net") at full frame.
    /// </summary>
    public class FullFrameWorkspace : WorkspaceBase
    {
        public FullFrameWorkspace(IContainer container) : base(container) { }

        public string PreviewTag { get; private set; }

        public void SetPreviewTag(string tag)
        {
            PreviewTag = tag;
        }
    }

    /// <summary>
    /// One input filling the monitor.
    /// </summary>
    public class InputWorkspace_FullScreen : WorkspaceBase
    {
        public InputWorkspace_FullScreen(IContainer container) : base(container) { }

        /// <summary>
        /// The input as text, as a preview's Tag names it.
        /// </summary>
        public string InputPreviewTag { get; private set; }

        public void SetInputPreviewTag(int input)
        {
            InputPreviewTag = input.ToString();
        }
    }

    /// <summary>
    /// Four inputs (quad).
    /// </summary>
    public class InputWorkspace_1_4 : WorkspaceBase
    {
        public InputWorkspace_1_4(IContainer container) : base(container) { }
    }

    /// <summary>
    /// The network inputs and program.
    /// </summary>
    public class NetProgramInputWorkspace_1_4 : WorkspaceBase
    {
        public NetProgramInputWorkspace_1_4(IContainer container) : base(container) { }
    }

    /// <summary>
    /// The program output on the secondary monitor.
    /// </summary>
    public class VgaWorkspace_Net : WorkspaceBase
    {
        public VgaWorkspace_Net(IContainer container) : base(container) { }
    }

    /// <summary>
    /// Two inputs (dual).
    /// </summary>
    public class InputWorkSpace_1_2 : WorkspaceBase
    {
        public InputWorkSpace_1_2(IContainer container) : base(container) { }
    }

    /// <summary>
    /// Two inputs side by side.
    /// </summary>
    public class InputWorkspace_1_2_LandScape : WorkspaceBase
    {
        public InputWorkspace_1_2_LandScape(IContainer container) : base(container) { }
    }

    /// <summary>
    /// Waveform and vectorscope, with the scope colour buttons.
    /// </summary>
    public class VectorscopeWorkspace : WorkspaceBase
    {
        public VectorscopeWorkspace(IContainer container) : base(container)
        {
            ScopesColorPanel = new StackPanel();
        }

        public Panel ScopesColorPanel { get; private set; }
    }
}
