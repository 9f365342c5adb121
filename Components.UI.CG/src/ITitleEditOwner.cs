namespace Components.UI.CG
{
    /// <summary>
    /// The window that opens the title editor (TCHDLive in Modules.UI).
    /// </summary>
    public interface ITitleEditOwner
    {
        /// <summary>
        /// Opens the editor on a FrameBufferTitle or on an object[] { TitleEditor, ClipModel }.
        /// </summary>
        void OpenTitleEditor(object itemToUpdate);
    }
}
