namespace Framework.UI.Localization
{
    /// <summary>
    /// Keys of the streaming texts (used through nameof), each reading its text for the current UI culture.
    /// </summary>
    public static class res
    {
        public static string AStreamingPluginIsRequiredBody { get { return LocalizedString.GetStringResource(nameof(AStreamingPluginIsRequiredBody)); } }
        public static string AStreamingPluginIsRequiredTitle { get { return LocalizedString.GetStringResource(nameof(AStreamingPluginIsRequiredTitle)); } }
        public static string Cancel { get { return LocalizedString.GetStringResource(nameof(Cancel)); } }
        public static string Download { get { return LocalizedString.GetStringResource(nameof(Download)); } }
        public static string DownloadFailed { get { return LocalizedString.GetStringResource(nameof(DownloadFailed)); } }
        public static string InstallingStreamingPluginContent { get { return LocalizedString.GetStringResource(nameof(InstallingStreamingPluginContent)); } }
        public static string InstallingStreamingPluginTitle { get { return LocalizedString.GetStringResource(nameof(InstallingStreamingPluginTitle)); } }
        public static string NothingToStreamPleaseCheckYourSelectedStreamSettings { get { return LocalizedString.GetStringResource(nameof(NothingToStreamPleaseCheckYourSelectedStreamSettings)); } }
        public static string PluginFailedToDownload { get { return LocalizedString.GetStringResource(nameof(PluginFailedToDownload)); } }
        public static string PluginFailedToInstall { get { return LocalizedString.GetStringResource(nameof(PluginFailedToInstall)); } }
        public static string PluginInstallationFailed { get { return LocalizedString.GetStringResource(nameof(PluginInstallationFailed)); } }
        public static string SomeStreamingPresetsMayNotBeReadyAndNeedToBeRefreshed { get { return LocalizedString.GetStringResource(nameof(SomeStreamingPresetsMayNotBeReadyAndNeedToBeRefreshed)); } }
        public static string StreamingPluginInstalled { get { return LocalizedString.GetStringResource(nameof(StreamingPluginInstalled)); } }
        public static string StreamingPluginNeedsRestart { get { return LocalizedString.GetStringResource(nameof(StreamingPluginNeedsRestart)); } }
        public static string ThePreset_isSetForMBRPeriodTheFormatShouldBeQuoteStream1SemicolonStream2QuotePeriod { get { return LocalizedString.GetStringResource(nameof(ThePreset_isSetForMBRPeriodTheFormatShouldBeQuoteStream1SemicolonStream2QuotePeriod)); } }
        public static string ThePreset_isSetForMBRPeriodTheStreaimIDMustContainPercentIOrAPairOfIDsSeparatedWithACommaPeriod { get { return LocalizedString.GetStringResource(nameof(ThePreset_isSetForMBRPeriodTheStreaimIDMustContainPercentIOrAPairOfIDsSeparatedWithACommaPeriod)); } }
    }
}
