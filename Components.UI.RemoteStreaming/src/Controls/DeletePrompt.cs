/*
 * Dialog model for confirming a preset deletion, holding the preset name and dialog title to show.
 */
namespace Components.UI.RemoteStreaming.Controls
{
    using Framework.UI;
    
    /// <summary>
    /// Basic prompt when deleting ConnectionPresets
    /// </summary>
    internal class DeletePrompt : DialogModel
    {
        public string PresetName { get; set; }
        public string DialogTitle { get; set; }

        /// <summary>
        /// Only the two strings are copied into the new prompt.
        /// </summary>
        public override object Clone()
        {
            return new DeletePrompt() { DialogTitle = DialogTitle, PresetName = PresetName };
        }
    }
}
