using System.Collections.Generic;

namespace Components.UI.Switcher
{
    /// <summary>An input of the switcher as the input configuration describes it.</summary>
    public interface ISwitcherInput
    {
        string InternalName { get; set; }

        string Alias { get; set; }

        string Type { get; set; }

        int SwitcherInputNumber { get; set; }
    }

    /// <summary>One audio channel of an input, by its index on the audio engine.</summary>
    public class AudioInputSwitcher
    {
        public int index { get; set; }
    }

    public class SimulatedInputSwitcher : ISwitcherInput
    {
        public SimulatedInputSwitcher()
        {
            ListOfAudioInputs = new List<AudioInputSwitcher>();
        }

        public string InternalName { get; set; }

        public string DefaultLongName { get; set; }

        public string DefaultShortName { get; set; }

        public string Alias { get; set; }

        public string Type { get; set; }

        public int SwitcherInputNumber { get; set; }

        public List<AudioInputSwitcher> ListOfAudioInputs { get; set; }
    }
}
