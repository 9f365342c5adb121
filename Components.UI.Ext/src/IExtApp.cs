/*
 * Declares what a host application exposes to the external-source components, such as source
 * controller lists, configurations and input counts. Also defines the enums for menu actions,
 * format kinds and input source kinds.
 */
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Playback;
using Framework.UI.Video.Switcher.InputPriority;
using System.Collections.Generic;




namespace Components.UI.Ext
{
    public interface IExtApp
    {
        Framework.UI.Video.CombineVideo.Configuration CombineVideoConfiguration { get; }
        List<ExternalInputSourceController> ExtInputVideoSourceControllerList { get; }
        List<ExternalInputSourceController> ExtInputAudioSourceControllerList { get; }
        List<ExternalOutputSourceController> ExtOutputAudioSourceControllerList { get; }
        InputPriority SwitcherInputPriority { get; }
        Components.UI.VideoControls.TeeConfig TeeConfig { get; }
        Controllers Controllers { get; }
        Framework.UI.Video.Playback.Configuration PlaybackSettings { get; }
        int NumInputs { get; }
        int NumSwitcherInputs { get; }
        int NumNetInOffsetIndex { get; }
        int NumNetInputMediaOffsetIndex { get; }
        int NumOverlayInputs { get; }
        Framework.UI.Video.Network.Output.Configuration NetworkOutputConfiguration { get; }
        CombInputSettings SwitcherInputSettings { get; }
        SystemData SystemData { get; }
        int GetNumTotalIOChannels();
    }

    /// <summary>
    /// The values are implicit integers starting at 0. OnActionButtonClicked accepts them as boxed
    /// Int32 tags, so reordering the members changes which action a stored number means.
    /// </summary>
    public enum ComboAction
    {
        AddMedia,//Media File was used
        AddIpCamera,
        ADD,
        Playback,
        HttpCamera,
    }

    /// <summary>
    /// The values are implicit integers from 0 to 4, so inserting or reordering members changes the
    /// number stored for each kind.
    /// </summary>
    public enum ComboFormatType
    {
        ExtFormatType,
        HWFormatType,
        NDIType,
        MediaType,
        None,
	}

    /// <summary>
    /// The types of video sources this app supports.
    /// </summary>
    public enum InputSourceType
    {
        None,
        NDISource,
        ExtSource,
        MediaSource,
        FollowSource,
        Separator,
        VOID_VOIP,
    }
}
