namespace Components.UI.Switcher.Interfaces.Constants
{
    /// <summary>The kind of source a column is; Count stands for "any type" in lookups.</summary>
    public enum ColumnType
    {
        Other,
        Audio,
        HardwareInput,
        Inputs = HardwareInput,
        RawDdr,
        DDR = 256,
        Dual_Ddr = DDR,
        PhysicalDdr,
        Network,
        NetInput = Network,
        VirtualInput,
        // The Gemini strips' M/E options (Modules.UI's StripDelegate) and the M/E names and category (Modules.UI's
        // ProductSurfaceDelegate, TCHDLive.Constructor) name the M/E columns so.
        IN = VirtualInput, Mix = VirtualInput,
        FrameBuffer,
        FRAME_BUFFER = FrameBuffer,
        FRAMEBUFFER = FrameBuffer,
        BFR = FrameBuffer,
        BUFFER = FrameBuffer,
        Previews,
        MePreview = Previews,
        AV,
        COMP,
        Color,
        DVE,
        Ddr,
        ExtraCamera,
        FB,
        Fixed,
        HDD,
        HDMux,
        HDSdi,
        InternalOutput,
        MPEG,
        Memory,
        MonitorIso,
        MultiViewer,
        NETOUT_ddr,
        NETOUT_input,
        Normal,
        PisteNumber,
        RMTSTREAMSRC,
        StillStore,
        VCLP_SIM_DDR_1,
        VIRTUAL_INPUT,
        Wipe,
        input_graphics,
        input_preview,
        RecordedContent,
        NDIContent,
        UNDEFINED,
        Multivideo,
        XPT,
        XPT2_IMPORTED,
        XPT_ADVANCED,
        BackgroundFill,
        BackgroundFillAVC,
        Matched,
        MatchedME,
        Count,
        // Program and preview columns, which carry a PTZ camera's presets panel (Components.UI.IsoMonitors).
        PGM,
        PVW,
        // The names the still grabber (Components.UI.Record) gives the column types it grabs from.
        InputColumn = HardwareInput,
        MixEffectColumn = VirtualInput,
        FrameBufferColumn = FrameBuffer,
        DDRColumn = DDR,
        // The audio mixer's follow list (Components.UI.AudioMixer) names the audio column and frame buffers so.
        AudioMixer = Audio,
        Framebuffer = FrameBuffer,
        // The main window's camera inputs (config panel, PTZ joystick inputs, LED ring) and the
        // PTZ cameras' input columns (Components.UI.PTZ.Models) are the hardware inputs.
        Source = HardwareInput,
        SOURCE = HardwareInput,
        input = HardwareInput,
        // The output config's source list and its input category (Modules.UI), the source changes' inputs
        // (Components.UI.Switcher), the main window's input count and a monitor's camera (Components.UI.IsoMonitors)
        // name the hardware inputs so, and the main window counts them as Video for its SDI audio and its hardware
        // tally rows (Modules.UI).
        Input = HardwareInput,
        None = HardwareInput,
        Video = HardwareInput,
        // The output config's source list (Modules.UI) takes the media players as Media and the M/Es as
        // MultiWindow, and sends an M/E's clean feed for an OutputPane column.
        Media = DDR,
        MultiWindow = VirtualInput,
        OutputPane = VirtualInput,
        // The main window (its M/E ghost tabs, an M/E's config panel, the joystick's M/E delegate), the media
        // players' autoplay rows (Components.UI.DDR) and a monitor's PTZ panel (Components.UI.IsoMonitors) name the
        // M/Es so.
        ME = VirtualInput,
        Me = ME
    }

    /// <summary>What the switcher panel is set up to drive.</summary>
    public enum SwitcherConfigurationMode
    {
        None,
        Background,
        Dsk,
        Key,
        LiveSet,
        Split,
        Submaster,
        LIVESET = LiveSet
    }

    /// <summary>Which switcher numbering an input number belongs to.</summary>
    public enum SwitcherType
    {
        Physical,
        Simulated,
        Network,
        Video,
        SWITCHER_XPT
    }
}
