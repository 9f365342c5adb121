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
    }
}
