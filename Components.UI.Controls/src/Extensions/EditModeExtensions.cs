namespace Components.UI.Controls.Extensions
{
    /// <summary>
    /// Edit mode setup, called once when the main window is built.
    /// </summary>
    public static class EditModeExtensions
    {
        public static void Initialize()
        {
            // Nothing in the program reads an edit mode, so there is nothing to set up.
        }
    }
}
