using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.CG
{
    /// <summary>
    ///  Define distinct DataTemplates for the ComboBox dropdown and ComboBox list items
    /// </summary>
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets template for displaying selected item (combobox).
        /// </summary>
        public DataTemplate SelectedTemplate { get; set; }

        /// <summary>
        /// Gets or sets template for displaying combobox list items.
        /// </summary>
        public DataTemplate DropDownTemplate { get; set; }

        /// <summary>
        /// Determine wether to use the template for the dropdown list box item or the TextBox
        /// </summary>
        /// <param name="item">item to select a template for.</param>
        /// <param name="container">Container for displaying item.</param>
        /// <returns>Provides template based on whether item is to shown in the dropbox list, or as 
        /// in the ComboBox entrybox</returns>
        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            // Walks up from the container; reaching a ComboBoxItem ancestor means the item is
            // being drawn inside the dropdown list.
            while (container != null)
            {
                // Starts from the parent, so a container that is itself a ComboBoxItem is not
                // counted; the loop ends when the root returns null.
                container = VisualTreeHelper.GetParent(container);
                if (container is ComboBoxItem)
                {
                    // we are in the drop down
                    return this.DropDownTemplate;
                }
            }

            // we are not in the drop down and must be showing the selected item
            return this.SelectedTemplate;
        }
    }
}
