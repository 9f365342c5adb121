namespace Components.UI.CG
{
    /// <summary>
    /// The window that opens the title editor (011 TCHDLive).
    /// </summary>
    public interface ITitleEditOwner
    {
        /// <summary>
        /// Opens the editor on a FrameBufferTitle or on an object[] { TitleEditor, ClipModel }.
        /// </summary>
        void OpenTitleEditor(object itemToUpdate);
    }
}
