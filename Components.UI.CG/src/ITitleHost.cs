namespace Components.UI.CG
{
    /// <summary>
    /// What a title editor edits a title for: a frame buffer (FrameBufferItem in Components.UI.Switcher) or a player's
    /// title clip (TitleEditor in Components.UI.DDR). No code calls a member through this interface yet; the editor
    /// windows that would are not in the tree.
    /// </summary>
    public interface ITitleHost
    {
    }
}
