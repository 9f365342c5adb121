/*
 * Picks the item template for each clip in the list: a ClipModel whose Type is not Transition gets
 * the ClipTemplate resource and a transition gets TransitionTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.DDR.Models;

namespace Components.UI.DDR
{
    public class ClipTransitionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var parent = container as FrameworkElement;
            var clip = item as ClipModel;
            // Items that are not ClipModels, or a container that is not a FrameworkElement, get
            // null, so no template is chosen here.
            if (clip == null || parent == null)
            {
                return null;
            }
                
            if (clip.Type != DirectoryProperties.ShortcutType.Transition)
            {
                return parent.FindResource("ClipTemplate") as DataTemplate;
            }
            return parent.FindResource("TransitionTemplate") as DataTemplate;
        }
    }
}
