namespace Components.UI.Switcher
{
    /// <summary>The layers of each M/E: background, the four keyers and fade to black.</summary>
    public enum eDSK
    {
        Bkgd, Dsk1, Dsk2, Dsk3, Dsk4, FTB,
        V1_Bkgd, V1_Dsk1, V1_Dsk2, V1_Dsk3, V1_Dsk4, V1_FTB,
        V2_Bkgd, V2_Dsk1, V2_Dsk2, V2_Dsk3, V2_Dsk4, V2_FTB,
        V3_Bkgd, V3_Dsk1, V3_Dsk2, V3_Dsk3, V3_Dsk4, V3_FTB,
        V4_Bkgd, V4_Dsk1, V4_Dsk2, V4_Dsk3, V4_Dsk4, V4_FTB,
        V5_Bkgd, V5_Dsk1, V5_Dsk2, V5_Dsk3, V5_Dsk4, V5_FTB,
        V6_Bkgd, V6_Dsk1, V6_Dsk2, V6_Dsk3, V6_Dsk4, V6_FTB,
        V7_Bkgd, V7_Dsk1, V7_Dsk2, V7_Dsk3, V7_Dsk4, V7_FTB,
        V8_Bkgd, V8_Dsk1, V8_Dsk2, V8_Dsk3, V8_Dsk4, V8_FTB,
        Previz_Bkgd, Previz_Dsk1, Previz_Dsk2, Previz_Dsk3, Previz_Dsk4, Previz_FTB,
        BKGD = Bkgd, DSK1 = Dsk1, DSK2 = Dsk2, DSK3 = Dsk3, DSK4 = Dsk4
    }

    /// <summary>Which part of an M/E's state changed.</summary>
    public enum eSimInpDataChanged
    {
        None,
        SourceASource,
        SourceBSource,
        SourceCSource,
        SourceDSource,
        SourceBColumnId,
        SourceBName,
        Active_Input_Value,
        TBarPosition,
        BkgdEffect,
        BkgdTBarPos,
        BkgdTBarSpd,
        Dsk1Source,
        Dsk1Effect,
        Dsk1TBarPos,
        Dsk1TBarSpd,
        Dsk1Positioning,
        Dsk1PositioningBorder,
        Dsk1PositioningLayerPriority,
        Dsk1PositioningTrackFrom,
        Dsk1UpdateWithTransition,
        Dsk2Source,
        Dsk2Effect,
        Dsk2TBarPos,
        Dsk2TBarSpd,
        Dsk2Positioning,
        Dsk2PositioningBorder,
        Dsk2PositioningLayerPriority,
        Dsk2PositioningTrackFrom,
        Dsk2UpdateWithTransition,
        Dsk3Source,
        Dsk3Effect,
        Dsk3TBarPos,
        Dsk3TBarSpd,
        Dsk3Positioning,
        Dsk3PositioningBorder,
        Dsk3PositioningLayerPriority,
        Dsk3PositioningTrackFrom,
        Dsk3UpdateWithTransition,
        Dsk4Source,
        Dsk4Effect,
        Dsk4TBarPos,
        Dsk4TBarSpd,
        Dsk4Positioning,
        Dsk4PositioningBorder,
        Dsk4PositioningLayerPriority,
        Dsk4PositioningTrackFrom,
        Dsk4UpdateWithTransition,
        FtbTBarPos,
        FtbTBarSpd
    }

    /// <summary>Where a column is on air: a flag per output.</summary>
    [System.Flags]
    public enum SourceActive
    {
        None = 0,
        ActiveOnMain = 1,
        ActiveOnPreview = 2,
        Off = None,
        Main = ActiveOnMain,
        OnAir = ActiveOnMain,
        Preview = ActiveOnPreview,
        Main_AND_Preview = ActiveOnMain | ActiveOnPreview
    }
}

namespace Components.UI.Switcher
{
    /// <summary>Which M/E a switcher pane drives: the main one, a virtual input or Previz.</summary>
    public enum eSwitcherPaneType
    {
        NORMAL,
        SwitcherMain,
        SwitcherVI,
        PreGalvavik
    }

    /// <summary>Which copy of an M/E's state is meant: program, preview, Previz or a follower.
    /// Column ids (V1, DDR1, PREVIEW ...) and upper-cased pane names (V1 ...) are parsed into it.</summary>
    public enum eSimInpDataType
    {
        Main,
        PREVIEW,
        PREVIZ,
        ME_PREVIEW,
        ME_FOLLOW,
        WEB_FOLLOW,
        V1, V2, V3, V4, V5, V6, V7, V8,
        DDR1, DDR2, DDR3, DDR4, DDR5, DDR6, DDR7, DDR8
    }

    /// <summary>The state of a keyer that follows the background T-bar.</summary>
    public enum GardadexMode
    {
        /// <summary>The default: the keyer does not follow the background T-bar.</summary>
        NotInGardadexMode,
        InGardadexMode_NormalOnOutput,
        InGardadexMode_WillBeTakenOff,
        InGardadexMode_WillBeIgnored
    }
}

namespace Components.UI.Switcher
{
    /// <summary>The default key sources of keyers 1-4, in keyer order; each name is a column name.</summary>
    public enum SwitcherColumn
    {
        Stills,
        Titles,
        DDR,
        DDR2
    }
}

namespace Components.UI.Switcher
{
    /// <summary>What started a keyer's follow-the-background ("upstream") transition.</summary>
    public enum eUpstreamModeOriginatingFrom
    {
        NotSet,
        ManualTBar,
        Auto,
        AutoCompleted,
        BGKDSnappedBackToTop,
        Take_Start,
        Take_Finished
    }

    /// <summary>Which parts of a layer's positioning changed (flags: batched changes combine).</summary>
    [System.Flags]
    public enum PositioningChangeType
    {
        Position = 1,
        Scale = 2,
        Rotation = 4,
        Crop = 8,
        Border = 16,
        ZIndex = 32,
        TrackingSource = 64,
        IsTrackingEnabled = 128,
        Parallex = 256,
        LockedToVirtualSet = 512,
        Checkerboard = 1024,
        ApplyToComps = 2048
    }

    /// <summary>The mix a T-bar drag shows on the preview.</summary>
    public enum eMixTypes
    {
        Unknown,
        UpdatePreview
    }
}
