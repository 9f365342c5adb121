using Components.UI.VideoControls.Interfaces;
using System;

namespace Components.UI.Switcher
{
    /// <summary>The T-bar positions of the mixes a drag can preview.</summary>
    internal static class CDSwitcher
    {
        /// <summary>The effect of a mix (its name).</summary>
        internal static string mixEffectlookup(eMixTypes mix) => mix.ToString();

        /// <summary>Where the preview's T-bar rests for an effect, in percent: at the top.</summary>
        internal static double defaultTBarPosition(string effect) => 0.0;
    }

    /// <summary>
    /// Tells listeners that a T-bar changed direction: the main M/E's to the image generator,
    /// another M/E's to its live set. The id names the bar (1000 background, 1001-1004 keyers on
    /// main; 1000, 1004-1007 on an M/E).
    /// </summary>
    internal static class CDSwitcherIn
    {
        internal static event EventHandler<int> ImageGeneratorTBarChanged;
        internal static event EventHandler<int> MELiveSetTBarChanged;
        internal static event EventHandler<System.Collections.Generic.List<LiveSetControls.LiveSetModel>> MELiveSetModelChanged;

        internal static void NotifyImageGeneratorTBarChanged(int id) => ImageGeneratorTBarChanged?.Invoke(null, id);

        internal static void NotifyMELiveSetTBarChanged(SwitcherViewModel me, int id) => MELiveSetTBarChanged?.Invoke(me, id);

        /// <summary>An M/E's live set changed (sender: the M/E's name).</summary>
        internal static void NotifyMELiveSetModelChanged(eLayerPrefix me, System.Collections.Generic.List<LiveSetControls.LiveSetModel> liveSet) => MELiveSetModelChanged?.Invoke(me, liveSet);
    }
}
