using System.Windows;
using Router.Tools;
using Components.UI.Controls;
using Framework.Audio;
using Framework.Log;
using FrameWork.Comm;
using Framework.Log.Entities;
using Utilities.FrameRateConverter;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Input is pinned to 0; the rest follow in order, so inserting a member shifts later values.
    /// </summary>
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
