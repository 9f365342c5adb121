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
        // The Gemini strips' M/E options (011 StripDelegate) and the M/E names and category (011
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
        // Program and preview columns, which carry a PTZ camera's presets panel (022).
        PGM,
        PVW,
        // The names the still grabber (016) gives the column types it grabs from.
        InputColumn = HardwareInput,
        MixEffectColumn = VirtualInput,
        FrameBufferColumn = FrameBuffer,
        DDRColumn = DDR,
        // The audio mixer's follow list (008) names the audio column and frame buffers so.
        AudioMixer = Audio,
        Framebuffer = FrameBuffer,
        // The main window's camera inputs (config panel, PTZ joystick inputs, LED ring) and the
        // PTZ cameras' input columns (025) are the hardware inputs.
        Source = HardwareInput,
        SOURCE = HardwareInput,
        input = HardwareInput,
        // The output config's source list and its input category (011), the source changes' inputs (007),
        // the main window's input count and a monitor's camera (022) name the hardware inputs so, and the
        // main window counts them as Video for its SDI audio and its hardware tally rows (011).
        Input = HardwareInput,
        None = HardwareInput,
        Video = HardwareInput,
        // The output config's source list (011) takes the media players as Media and the M/Es as
        // MultiWindow, and sends an M/E's clean feed for an OutputPane column.
        Media = DDR,
        MultiWindow = VirtualInput,
        OutputPane = VirtualInput,
        // The main window (its M/E ghost tabs, an M/E's config panel, the joystick's M/E delegate), the media
        // players' autoplay rows (013) and a monitor's PTZ panel (022) name the M/Es so.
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
