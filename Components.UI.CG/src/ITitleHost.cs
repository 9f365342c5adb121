namespace Components.UI.CG
{
    /// <summary>
    /// What a title editor edits a title for: a frame buffer (007 FrameBufferItem) or a player's
    /// title clip (013 TitleEditor). No code calls a member through this interface yet; the editor
    /// windows that would are not in the tree.
    /// </summary>
    public interface ITitleHost
    {
    }
}
