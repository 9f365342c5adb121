using System.Windows.Controls;

namespace Components.UI.LiveSetControls
{
    /// <summary>The list of view presets; its selection is a LiveSetItem.</summary>
    public class LiveSetList : ListBox
    {
        public new LiveSetItem SelectedItem
        {
            get { return (LiveSetItem)base.SelectedItem; }
            set { base.SelectedItem = value; }
        }
    }
}
