namespace Modules.UI.UiConstants
{
    /// <summary>
    /// Common UI commands
    /// </summary>
    internal class Commands
    {
        /// <summary>
        /// Output controller - set video source
        /// </summary>
        public const string SetOutputConfigVideoSource = "set_output_config_video_source";

        /// <summary>
        /// Output controller - set mixer video source
        /// format - mixN 
        /// </summary>
        public const string SetOutputMixerVideoSource = "mix{0}_output_source";

        /// <summary>
        /// Output controller - set named video source for output 2
        /// </summary>
        public const string SetOutput2ConfigNamedVideoSource = "main_output2_select_named_input";

        /// <summary>
        /// Output controller - set audio source
        /// </summary>
        public const string SetOutputConfigAudioSource = "set_output_config_audio_source"; 
        
        /// <summary>
        /// Output controller - set signal type
        /// </summary>
        public const string SetOutputConfigSignalType = "set_output_config_signal_type";

        /// <summary>
        /// Output controller - set analog connection type
        /// </summary>
        public const string SetOutputConfigAnalogConnection = "set_output_config_analog_connection";

        /// <summary>
        /// Output controller - set rotation
        /// </summary>
        public const string SetOutputConfigRotation = "set_output_config_rotation";

        /// <summary>
        /// Output controller - set settings
        /// </summary>
        public const string SetOutputConfigSettings = "set_output_config_settings";
    }
}
