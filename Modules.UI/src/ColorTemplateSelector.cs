/*
 * Picks a color-picker item template per item: presenters templated directly by a ComboBox get one
 * template, and all others get the panel template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Modules.UI
{
    public class ColorTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container must be a ContentPresenter; otherwise this cast throws.
            ContentPresenter obj = (ContentPresenter)container;
            FrameworkElement fe = obj.TemplatedParent as FrameworkElement;
            if (fe is ComboBox)
            {
                return (DataTemplate)obj.FindResource("ColorPickerComboBoxItemTemplate");
            }
            else
            {
                return (DataTemplate)obj.FindResource("ColorPickerComboBoxPanelItemTemplate");
            }
        }
    }
}
