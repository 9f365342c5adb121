namespace Components.UI.Switcher
{
    public partial class LiveSet_DSK_Toggle_Control
    {
        /// <summary>Picks a file for a transition preset slot (see DSK_Control.BrowseForTransitionPreset).</summary>
        private void SetPreset(object oitem) => DSK_Control.BrowseForTransitionPreset(this, oitem);
    }
}
