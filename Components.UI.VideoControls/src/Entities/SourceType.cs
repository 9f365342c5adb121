/*
 * Two enums: TeeSourceType names kinds of sources and outputs, and TeeElementType fixes the
 * numbers for video and audio inputs and outputs.
 */
namespace Components.UI.VideoControls.Entities
{
    public enum TeeSourceType
    {
        undefined,
        input,
        hardware_input,
        net,
        ddr,
        sound,
        effects,
        frmbr,
        record,
        output,
        output_clone,
        output_hdmi,
        output_network,
        audio,
        audiomixer,
        tcpip,
        tcpip_preview,
        nle_a,
        nle_b,
        ext_output_audio,
        ext_output_audio_ddr,
        ext_output_audio_sound,
        ext_output_audio_effects,
        black,
        // Names the other parts use; added last so the stored numbers above stay as they are.
        StinputBank,
        DDR,
        Simulatedinput,
        FrameBuffer,
        MixEffect,
        Output,
        INPUT_AUDIO_INDEX,
        ddr_clean_feed,
        switcher_in_clean_feed,
        video_effects_clean_feed,
        sound_effects_clean_feed,
        output_audio,
        output_audio_ddr,
        output_audio_svfx,
        output_audio_aefx,
        /// <summary>
        /// None and NONE share the value 0 with undefined, so a default or unset TeeSourceType
        /// equals all three names at once.
        /// </summary>
        None = undefined,
        NONE = undefined
    }

    /// <summary>
    /// Every value is set explicitly from 0 to 3, so the numbers stay the same even if members are
    /// reordered.
    /// </summary>
    public enum TeeElementType
    {
        InputVideo = 0,
        InputAudio = 1,
        OutputVideo = 2,
        OutputAudio = 3
    }
}
