namespace Modules.UI.OutputConfig
{
    /// <summary>
    /// Values used to identify the type of combobox
    /// </summary>
    public enum ComboType
    {
        /// <summary>
        /// Not applicable. Indication a novalue outside of a valid enum value.
        /// </summary>
        None,

        /// <summary>
        /// Video source combo box
        /// </summary>
        VideoSource,

        /// <summary>
        /// Audio source combo box
        /// </summary>
        AudioSource,

        /// <summary>
        /// Signal type combo box
        /// </summary>
        SignalType,

        /// <summary>
        /// connection type combo box
        /// </summary>
        ConnectionType,

        /// <summary>
        /// rotation combo box
        /// </summary>
        Rotation
    }
}
