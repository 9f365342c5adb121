using System;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// What a monitor tile shows.
    /// </summary>
    public enum IsoSource
    {
        None,
        Input,
        Program,
        ProgramClean,
        Preview,
        MePreview,
        MeFollow,
        Output,
        Crosspoint,
        ColorGroup,
        Follow,
        Bus,
        BusCGStill,
        MEBus,
        MEFollow,
        Switcher,
        SwitcherModel,
        SysMonitor,
    }

    /// <summary>
    /// The kind of input a tile's source is.
    /// </summary>
    public enum IsoType
    {
        Unknown,
        Input,
        Camera,
        Ddr,
        SilentDdr,
        FrameBuffer,
        MeRow,
        Network,
        Other,
        Undefined,
        unknown,
        Color,
        Menu,
        Disk_Menu,
        ME,
        Buffers,
        Video,
    }

    /// <summary>
    /// How a tile presents itself.
    /// </summary>
    public enum IsoMode
    {
        Monitor,
        PreviewMonitor,
        Clock,
        Image,
        Wrapper,
    }

    /// <summary>
    /// The bus a tile follows. The colour-group buses and the M/E buses stand together at the end,
    /// from FF476F94 to MeFollow: the buses that show a column's own input.
    /// </summary>
    public enum IsoBus
    {
        None,
        Program,
        ProgramClean,
        Preview,
        MultiEffect,
        MultiEffectPreview,
        FF476F94,
        FF643030,
        FF917646,
        FF244C24,
        MePreview,
        MeFollow,
    }

    /// <summary>
    /// Colour groups, named by their colour.
    /// </summary>
    public enum IsoColorGroup
    {
        FF476F94,
        FF643030,
        FF917646,
        FF244C24,
    }

    public enum ScopeType
    {
        None,
        NotScope,
        Waveform,
        Vectorscope,
        ScopePreview,
        PreviewScopes,
        Luma,
        Chroma,
    }

    /// <summary>
    /// The menu entry picked for a tile, by its internal name.
    /// </summary>
    public class IsoSourceChangedEventArgs : EventArgs
    {
        public IsoSourceChangedEventArgs(string source)
        {
            SourceInternalName = source;
        }

        public string SourceInternalName { get; private set; }
    }

    /// <summary>
    /// Scope colouring: monochrome or the source's colours, and the trace colour.
    /// </summary>
    public class ScopeDataChangedEventArgs : EventArgs
    {
        public ScopeDataChangedEventArgs(bool isMonochrome, System.Windows.Media.Color col)
        {
            IsMonochrome = isMonochrome;
            Col = col;
        }

        public bool IsMonochrome { get; private set; }
        public System.Windows.Media.Color Col { get; private set; }
    }

    public class RequestIsoConfigArgs : EventArgs
    {
        public bool EatFirstMouseUp { get; set; }
    }

    /// <summary>
    /// A still grab asked for from a tile; IsDontAddToRequested keeps the still out of the
    /// players it would be added to.
    /// </summary>
    public class GrabArgs : EventArgs
    {
        public bool IsDontAddToRequested { get; set; }
    }

    public interface IHasIsoBar
    {
        void HighlightIsoBar();
        void DarkenIsoBar();
    }
}
