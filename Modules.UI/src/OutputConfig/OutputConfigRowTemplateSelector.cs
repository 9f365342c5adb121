/*
 * Picks the data template for an OutputConfigRow by its kind of row, looking the template up as a
 * resource from the container.
 */
using System.Windows;

namespace Modules.UI.OutputConfig
{
    public class OutputConfigRowTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            System.Windows.FrameworkElement ele = container as System.Windows.FrameworkElement;
            OutputConfigRow oi = item as OutputConfigRow;
            if (ele == null || oi == null)
                return null;

            string resourceKey = null;

            // The checks run in order, so a row with several indexes set takes the first match.
            if (oi == OutputConfigRow.Empty)
                resourceKey = "SeparatorTemplate";
            else if (oi.OutputIndex.HasValue)
                resourceKey = "OutputConfigRowTemplate";
            else if (oi.CaseDisplayIndex.HasValue)
                resourceKey = "CaseDisplayTemplate";
            else if (oi.StreamingIndex.HasValue)
                resourceKey = "StreamingTemplate";

            System.Windows.DataTemplate ret = resourceKey == null ? null : ele.TryFindResource(resourceKey) as System.Windows.DataTemplate;
            // An unknown kind, or a missing resource, falls back to the output row template; the
            // result is null if that is missing too.
            if (ret == null)
                ret = ele.TryFindResource("OutputConfigRowTemplate") as System.Windows.DataTemplate;
            return ret;
        }
    }
}
