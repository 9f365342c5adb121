/*
 * Names the targets a procamp setting can belong to, numbered from Input at 0.
 */
using System.Windows;
using Components.UI.Controls;

namespace Components.UI.VideoControls
{
    public enum ProcampType
    {
        Input = 0,
        VirtualInput,
        Output,
        Main,
        Vga,
        Preview,
        FrameBuffer,
    }
}
