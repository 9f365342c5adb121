/*
 * Adapts the positioning handler to a DskModel: indicator state is written to the model, and
 * augmented reality needs the model's IsME flag.
 */
using Components.UI.Switcher.Interfaces.Models;

namespace Components.UI.Switcher.Models
{
    internal class DskPositioning : PositioningHandler
    {
        public DskPositioning(DskModel model) : base(model) { }
        protected override void UpdateIndicator(bool on) => (View as DskModel).PositionIndicator = on;

        /// <summary>
        /// True unless the framework setting is exactly "false", compared case-sensitively.
        /// </summary>
        public override bool SupportsZIndex => !string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/supports_z_index"), "false");
        public override bool SupportsAugmentedReality => View is DskModel && (View as DskModel).IsME;
    }
}
