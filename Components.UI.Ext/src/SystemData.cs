namespace Components.UI.Ext
{
    /// <summary>
    /// The app's system settings; the NDI finder reads from them whether it lists this machine's
    /// own sources.
    /// </summary>
    public class SystemData
    {
        public SourceSettingsData SourceSettings { get; set; }

        public class SourceSettingsData
        {
            public SourceSettingData SourceSetting { get; set; }
        }

        public class SourceSettingData
        {
            public bool ShowLocalSources { get; set; }
        }
    }
}
