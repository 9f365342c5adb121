/*
 * A source menu item whose visibility and header are decided once, on Loaded, from InternalName
 * with "scope_" removed. Names of switcher columns get a one-way header binding to the column's
 * long name, or the item is hidden if no column matches. Fixed outputs such as program and preview
 * keep their own header. Crosspoint entries are hidden when numbered beyond the product's
 * crosspoint count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Components.UI.Shortcuts;
using FrameWork.Versions.CLR;
using System.Linq;
using Components.UI.Switcher;

namespace Components.UI.IsoMonitors
{
    public class SourceMenuItem : MenuItem
    {

        public SourceMenuItem()
        {
            this.Loaded+=new RoutedEventHandler(SourceMenuItemLoaded);
        }

        private void SourceMenuItemLoaded(object sender, RoutedEventArgs e)
        {
            // Replace removes every "scope_" occurrence, not only a leading one.
            var source_name = InternalName.Replace("scope_", "");
            if (!source_name.Equals("program") &&
                !source_name.Equals("program_clean") &&
                !source_name.Equals("preview") &&
                !source_name.Equals("me_preview") &&
                !source_name.Equals("me_follow") &&
                !source_name.StartsWith("output") &&
                !source_name.StartsWith("crosspoint") &&
                !source_name.StartsWith("#"))
            {
                var column = ColumnList.GetColumnList().GetColumnByName(source_name);

                if (column == null)
                {
                    this.Visibility = Visibility.Collapsed;
                }
                else
                {
                    var b = new System.Windows.Data.Binding("CustomLongName");
                    b.Source = column;
                    b.Mode = System.Windows.Data.BindingMode.OneWay;
                    BindingOperations.SetBinding(
                        this,
                        MenuItem.HeaderProperty,
                        b);
                }
            }
            if (source_name.StartsWith("crosspoint"))
            {
                // A missing or non-numeric setting leaves the count at 0, so every crosspoint
                // numbered 1 or more is hidden.
                var numPhysicalCrosspointsString = Access.Setting("/product/num_crosspoint_outputs");
                int num_Physical_crosspoints = 0;
                int.TryParse(numPhysicalCrosspointsString, out num_Physical_crosspoints);
                int crosspt_num = int.MaxValue;
                // Digits anywhere in the name are joined, so "crosspoint3" gives 3 and is hidden
                // when the setting is 2. TryParse writes 0 on failure, so a name without digits
                // stays visible.
                int.TryParse(new string(source_name.ToCharArray().Where(c => Char.IsDigit(c)).ToArray()), out crosspt_num);
                if (crosspt_num > num_Physical_crosspoints)
                {
                    this.Visibility = Visibility.Collapsed;
                    return;
                }
            }
        }

        /// <summary>
        /// Null by default and read when the item loads, so it must be set by then.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InternalNameProperty = DependencyProperty.Register(
    "InternalName", typeof(string), typeof(SourceMenuItem), new UIPropertyMetadata(null) as PropertyMetadata);
        public string InternalName
        {
            get { return (string)GetValue(InternalNameProperty); }
            set { SetValue(InternalNameProperty, value); }
        }
    }
}
