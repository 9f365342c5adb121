using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.Services.Helpers
{
    /// <summary>
    /// Fills source pickers (combos, context menus) with the connections service's sources, one
    /// submenu per category. The caller decides which sources stay out, which categories are laid
    /// flat (their sources at the top level) and what each item's header binds to.
    /// </summary>
    public static class SourceHelper
    {
        public class FillResult
        {
            public bool Ignore { get; set; }
        }

        /// <returns>The category submenus made.</returns>
        public static List<MenuItem> FillHierarchicalComboWithSources(HierarchicalCombo combo, Func<ISource, FillResult> filter, Func<ISourceCategory, bool> isFlat,
            Func<ISource, Dictionary<DependencyProperty, Binding>> bindings, SourceUsage[] excludedUsages = null)
        {
            return Fill(title => combo.AddCategory(title), (title, parent, source) => combo.AddMenuItem(title, parent, source), filter, isFlat, bindings, excludedUsages);
        }

        /// <returns>The category submenus made.</returns>
        public static List<MenuItem> FillContextMenuWithSources(ContextMenu menu, RoutedEventHandler click, Func<ISource, FillResult> filter, Func<ISourceCategory, bool> isFlat,
            Func<ISource, Dictionary<DependencyProperty, Binding>> bindings, SourceUsage[] excludedUsages = null)
        {
            return Fill(title =>
                        {
                            var category = new MenuItem { Header = title };
                            menu.Items.Add(category);
                            return category;
                        },
                        (title, parent, source) =>
                        {
                            var item = new MenuItem { Header = title, Tag = source };
                            item.Click += click;
                            (parent == null ? menu.Items : parent.Items).Add(item);
                            return item;
                        },
                        filter, isFlat, bindings, excludedUsages);
        }

        private static List<MenuItem> Fill(Func<string, MenuItem> addCategory, Func<string, MenuItem, ISource, MenuItem> addItem, Func<ISource, FillResult> filter,
            Func<ISourceCategory, bool> isFlat, Func<ISource, Dictionary<DependencyProperty, Binding>> bindings, SourceUsage[] excludedUsages)
        {
            var categories = new List<MenuItem>();
            IConnectionsService service = ServiceResolver.ResolveService<IConnectionsService>();
            if (service == null || service.SourceCategories == null)
                return categories;

            foreach (ISourceCategory category in service.SourceCategories)
            {
                bool flat = isFlat(category);
                MenuItem parent = null;
                foreach (ISource source in category.Sources ?? new ISource[0])
                {
                    if ((excludedUsages != null && excludedUsages.Any(u => (source.SourceUsage & u) != 0)) || filter(source).Ignore)
                        continue;
                    if (!flat && parent == null)
                    {
                        parent = addCategory(category.Title);
                        categories.Add(parent);
                    }
                    MenuItem item = addItem(source.Title, flat ? null : parent, source);
                    if (bindings != null)
                    {
                        foreach (var binding in bindings(source))
                            item.SetBinding(binding.Key, binding.Value);
                    }
                }
            }
            return categories;
        }

        /// <summary>
        /// Every format of the PAL (25/50 Hz) or NTSC (30/60 Hz) family on the digital connectors;
        /// SD formats also on the analogue ones, in both aspect ratios.
        /// </summary>
        public static IEnumerable<ConnectionFormat> GetConnectionAllFormats(bool pal)
        {
            string frame = pal ? "25" : "30", field = pal ? "50" : "60";
            var types = new[]
            {
                new[] { pal ? "576i" : "480i", frame }, new[] { "1080i", frame }, new[] { "720p", field },
                new[] { "1080p", frame }, new[] { "1080p", field }, new[] { "2160p", frame }, new[] { "2160p", field }
            };
            foreach (var type in types)
            {
                bool sd = type[0] == "576i" || type[0] == "480i";
                foreach (var connection in sd ? new[] { "sdi", "hdmi", "component", "y/c" } : new[] { "sdi", "hdmi" })
                {
                    yield return new ConnectionFormat(type[0], type[1], connection, "16:9");
                    if (sd)
                        yield return new ConnectionFormat(type[0], type[1], connection, "4:3");
                }
            }
        }
    }
}
