namespace Components.UI.VideoControls.Interfaces
{
    public static class Constants
    {
        /// <summary>
        /// Aux audio buses beside master (aux1..aux3).
        /// </summary>
        public const int NumberOfAuxAudios = 3;

        /// <summary>
        /// Mix outputs (MIX1..MIX4).
        /// </summary>
        public const int NumberOfNetworkOutputs = 4;

        /// <summary>
        /// Outputs on the standard connectors; each mix output has one.
        /// </summary>
        public const int NumStandardOutputs = NumberOfNetworkOutputs;

        /// <summary>
        /// HDMI outputs beside the standard ones (they take the last network rows).
        /// </summary>
        public const int NumStandardHdmiOutputs = 0;

        /// <summary>
        /// Outputs carry audio as well as video.
        /// </summary>
        public const bool SupportsAudio = true;

        /// <summary>
        /// The mix outputs choose their own source; any later output index is a copy of one of
        /// them. Index is 0-based (0 is MIX1).
        /// </summary>
        public static bool IsOutputIndependent(int index)
        {
            return index >= 0 && index < NumberOfNetworkOutputs;
        }

        public const double NUMBER_ONE_HUNDRED_DOUBLE = 100.0;
        public const double NUMBER_HUNDRED_FIFTY_DOUBLE = 150.0;
        public const double NUMBER_TWO_HUNDRED_FIFTY_DOUBLE = 250.0;
    }
}
