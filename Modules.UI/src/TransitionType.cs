namespace Modules.UI
{
    /// <summary>
    /// Count is not a transition; it equals the number of real members before it and must stay
    /// last.
    /// </summary>
    public enum TransitionType
    {
        Tbar,

        /// <summary>
        /// NOTE: This is synonymous with StillData. Overlay refers specifically to this type as it is the only slot media type,
        /// represented by a StillData struct, that is usable as an overlay layer
        /// </summary>
        OverlayTransition,
        FadeToBlack,
        Count
    }
}
