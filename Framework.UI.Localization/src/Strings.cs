namespace Framework.UI.Localization
{
    /// <summary>
    /// The named texts, each for the current UI culture (see LocalizedString).
    /// </summary>
    public static class Strings
    {
        public static string Black { get { return LocalizedString.GetStringResource("Black"); } }
        public static string BottomHalf { get { return LocalizedString.GetStringResource("BottomHalf"); } }
        public static string BottomLeft { get { return LocalizedString.GetStringResource("BottomLeft"); } }
        public static string BottomRight { get { return LocalizedString.GetStringResource("BottomRight"); } }
        public static string Clock { get { return LocalizedString.GetStringResource("Clock"); } }
        public static string Configure_Ell { get { return LocalizedString.GetStringResource("Configure_Ell"); } }
        public static string CustomImage { get { return LocalizedString.GetStringResource("CustomImage"); } }
        public static string DriveFatalErrorMessage { get { return LocalizedString.GetStringResource("DriveFatalErrorMessage"); } }
        public static string DriveNotReadyMessage { get { return LocalizedString.GetStringResource("DriveNotReadyMessage"); } }
        public static string DrivePreFatalMessage { get { return LocalizedString.GetStringResource("DrivePreFatalMessage"); } }
        public static string DriveSpaceWarning { get { return LocalizedString.GetStringResource("DriveSpaceWarning"); } }
        public static string ExportMediaUnreadable { get { return LocalizedString.GetStringResource("ExportMediaUnreadable"); } }
        public static string FlipHorizontal { get { return LocalizedString.GetStringResource("FlipHorizontal"); } }
        public static string FlipVertical { get { return LocalizedString.GetStringResource("FlipVertical"); } }
        public static string HEVCRecordingErrorMessage { get { return LocalizedString.GetStringResource("HEVCRecordingErrorMessage"); } }
        public static string ImportMediaUndreadable { get { return LocalizedString.GetStringResource("ImportMediaUndreadable"); } }
        public static string Indoor { get { return LocalizedString.GetStringResource("Indoor"); } }
        public static string Inputs { get { return LocalizedString.GetStringResource("Inputs"); } }
        public static string LeftHalf { get { return LocalizedString.GetStringResource("LeftHalf"); } }
        public static string NinetyDegrees { get { return LocalizedString.GetStringResource("NinetyDegrees"); } }
        public static string None { get { return LocalizedString.GetStringResource("None"); } }
        public static string OneHundredandEightyDegrees { get { return LocalizedString.GetStringResource("OneHundredandEightyDegrees"); } }
        public static string Outdoor { get { return LocalizedString.GetStringResource("Outdoor"); } }
        public static string OutputConfigPanel_Follow1 { get { return LocalizedString.GetStringResource("OutputConfigPanel_Follow1"); } }
        public static string OutputConfigPanel_Follow2 { get { return LocalizedString.GetStringResource("OutputConfigPanel_Follow2"); } }
        public static string OutputConfigPanel_Follow3 { get { return LocalizedString.GetStringResource("OutputConfigPanel_Follow3"); } }
        public static string OutputConfigPanel_Follow4 { get { return LocalizedString.GetStringResource("OutputConfigPanel_Follow4"); } }
        public static string OutputConfigPanel_FrameBuffers { get { return LocalizedString.GetStringResource("OutputConfigPanel_FrameBuffers"); } }
        public static string OutputConfigPanel_ME_Preview { get { return LocalizedString.GetStringResource("OutputConfigPanel_ME_Preview"); } }
        public static string OutputConfigPanel_ME_Program { get { return LocalizedString.GetStringResource("OutputConfigPanel_ME_Program"); } }
        public static string OutputConfigPanel_MediaPlayers { get { return LocalizedString.GetStringResource("OutputConfigPanel_MediaPlayers"); } }
        public static string OutputConfigPanel_MixEffects { get { return LocalizedString.GetStringResource("OutputConfigPanel_MixEffects"); } }
        public static string OutputConfigPanel_ProgramClean { get { return LocalizedString.GetStringResource("OutputConfigPanel_ProgramClean"); } }
        public static string Overlap { get { return LocalizedString.GetStringResource("Overlap"); } }
        public static string P3200K { get { return LocalizedString.GetStringResource("P3200K"); } }
        public static string P5600K { get { return LocalizedString.GetStringResource("P5600K"); } }
        public static string PTZDataLinkHeaderPattern { get { return LocalizedString.GetStringResource("PTZDataLinkHeaderPattern"); } }
        public static string Preview { get { return LocalizedString.GetStringResource("Preview"); } }
        public static string Program { get { return LocalizedString.GetStringResource("Program"); } }
        public static string RightHalf { get { return LocalizedString.GetStringResource("RightHalf"); } }
        public static string Section { get { return LocalizedString.GetStringResource("Section"); } }
        public static string Snapshot { get { return LocalizedString.GetStringResource("Snapshot"); } }
        public static string TopHalf { get { return LocalizedString.GetStringResource("TopHalf"); } }
        public static string TopLeft { get { return LocalizedString.GetStringResource("TopLeft"); } }
        public static string TopRight { get { return LocalizedString.GetStringResource("TopRight"); } }
        public static string TwoHundredandSeventyDegrees { get { return LocalizedString.GetStringResource("TwoHundredandSeventyDegrees"); } }
        public static string Vectorscope { get { return LocalizedString.GetStringResource("Vectorscope"); } }
        public static string Waveform { get { return LocalizedString.GetStringResource("Waveform"); } }
    }
}
