using System;
using FrameWork.Versions.CLR;

namespace Components.UI.Switcher.Entities
{
    /// <summary>
    /// The edition's switcher features, read from the product settings ("true" turns a flag on; a
    /// count that is absent or not a number reads as its default).
    /// </summary>
    public static class Versioning
    {
        private static bool Flag(string key) => string.Equals(Access.Setting(key), "true", StringComparison.OrdinalIgnoreCase);

        private static int Count(string key, int byDefault) => int.TryParse(Access.Setting(key), out int value) ? value : byDefault;

        public static bool ReEntrancy_Enabled => Flag("/features/reentrancy");
        public static bool Supports_FrameBuffers => Flag("/features/supports_framebuffers");
        public static bool CompWithKeys => Flag("/features/compositions_with_keys");
        public static bool InputTracker_Enabled => Flag("/features/input_tracker");
        public static bool TransitionWithBGKD => Flag("/switcher/transition_with_bkgd");
        public static bool SwitcherUndo => Flag("/switcher/undo");
        public static bool ShowPrevizTab => Flag("/switcher/previz");
        public static bool SimpleUI => Flag("/switcher/simple_ui");
        public static bool IsColorGroupEnabled => Flag("/switcher/color_groups");
        public static bool SaveSourceAsInputName => Flag("/switcher/save_source_as_input_name");
        public static bool GeminiIndividualStripSupport => Flag("/switcher/gemini_individual_strips");

        public static int MaxLivesetSources => Count("/switcher/max_liveset_sources", 0);
        public static int MainNumDSKs => Count("/switcher/main_num_dsks", 4);
        public static int MENumDSKs => Count("/switcher/me_num_dsks", 4);
        public static int NumOfVideoDDRs => Count("/switcher/num_video_ddrs", 0);
        public static int NumOfFrmBfrs => Supports_FrameBuffers ? Count("/switcher/num_frame_buffers", 0) : 0;
        public static int NumOfFrmBfrsSupportAnim => Count("/switcher/num_frame_buffers_anim", 0);
        public static int NumOfFrmBfrsSupportHtml => Count("/switcher/num_frame_buffers_html", 0);
        public static int TotalFrmBfrs => NumOfFrmBfrsSupportAnim + NumOfFrmBfrs;
    }
}
