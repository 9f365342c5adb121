namespace Components.UI.Switcher
{
    /// <summary>Element and attribute names of the messages sent to the switcher.</summary>
    public static class SwitcherConstants
    {
        public const string SWITCHER_UPDATE = "switcher_update";
        public const string TBAR = "tbar";
        public const string SPEED = "speed";
        public const string INPUTS = "inputs";
        public const string SIMULATED_INPUT = "simulated_input";
        public const string SIMULATED_INPUT_NUMBER = "simulated_input_number";
    }
}
