using System.Collections.Generic;

namespace Components.UI.Controls
{
    /// <summary>
    /// One video format an output connector can carry: signal type ("1080i"), rate (frames per
    /// second, rounded up: "25", "30", "50", "60"), connector kind and aspect ratio ("16:9").
    /// </summary>
    public struct ConnectionFormat
    {
        public string m_signal_type;
        public string m_sample_rate;
        public string m_connection_type;
        public string m_aspectratio;
        public bool m_isInterlaced;
        public bool m_isSD;
        /// <summary>Signal type and rate as shown to the user ("1080i 30").</summary>
        public string m_Friendly_Name;

        public ConnectionFormat(string signalType, string sampleRate, string connectionType, string aspectRatio)
        {
            m_signal_type = signalType;
            m_sample_rate = sampleRate;
            m_connection_type = connectionType;
            m_aspectratio = aspectRatio;
            m_isInterlaced = signalType.EndsWith("i");
            m_isSD = signalType == "480i" || signalType == "576i";
            m_Friendly_Name = signalType + " " + sampleRate;
        }

        private static readonly Dictionary<string, string> FriendlyNames = new Dictionary<string, string>
        {
            { "component", "Component" }, { "y/c", "Y/C" }, { "sdi", "SDI" }, { "hdmi", "HDMI" }
        };

        /// <summary>The connector kind as shown to the user ("y/c" gives "Y/C"); unknown kinds as they are.</summary>
        public static string GetConnectionTypeFirendlyName(string connectionType)
        {
            string name;
            return connectionType != null && FriendlyNames.TryGetValue(connectionType, out name) ? name : connectionType;
        }
    }
}
