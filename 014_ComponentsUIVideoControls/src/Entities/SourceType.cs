namespace Components.UI.VideoControls.Entities
{
    /// <summary>
    /// Members are implicitly numbered from 0 with undefined first, so reordering changes stored
    /// numbers.
    /// </summary>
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
        // The switcher's source kinds for a tee.
        None, DDR, FrameBuffer, Simulatedinput, StinputBank
    }

    public enum TeeElementType
    {
        InputVideo = 0,
        InputAudio = 1,
        OutputVideo = 2,
        OutputAudio = 3
    }
}
