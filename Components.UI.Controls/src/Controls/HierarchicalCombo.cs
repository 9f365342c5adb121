using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Components.UI.Controls
{
    /// <summary>
    /// A combo box whose choices sit in a menu of categories and sub menus. The button shows the chosen
    /// item's header through <see cref="FormatString"/>, with an optional overlay label in a colour.
    /// </summary>
    public class HierarchicalCombo : UserControl
    {
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(HierarchicalCombo),
            new PropertyMetadata("{0}", (d, e) => ((HierarchicalCombo)d).UpdateText()));
        public static readonly DependencyProperty OverlayLabelTextProperty = DependencyProperty.Register("OverlayLabelText", typeof(string), typeof(HierarchicalCombo),
            new PropertyMetadata(null, (d, e) => ((HierarchicalCombo)d).UpdateText()));
        public static readonly DependencyProperty OverlayLabelColorProperty = DependencyProperty.Register("OverlayLabelColor", typeof(Brush), typeof(HierarchicalCombo),
            new PropertyMetadata(null, (d, e) => ((HierarchicalCombo)d)._overlay.Foreground = (Brush)e.NewValue ?? SystemColors.ControlTextBrush));
        public static readonly DependencyProperty MenuHeaderProperty = DependencyProperty.Register("MenuHeader", typeof(object), typeof(HierarchicalCombo),
            new PropertyMetadata(null, (d, e) => ((HierarchicalCombo)d).UpdateText()));
        public static readonly DependencyProperty PopupMinWidthProperty = DependencyProperty.Register("PopupMinWidth", typeof(double), typeof(HierarchicalCombo),
            new PropertyMetadata(0.0, (d, e) => ((HierarchicalCombo)d)._menu.MinWidth = (double)e.NewValue));
        /// <summary>Bindable (an output row binds its source, audio, signal and rotation indices): see <see cref="SelectedIndex"/>.</summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(HierarchicalCombo),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((HierarchicalCombo)d).OnSelectedIndexChanged()));

        private readonly ContextMenu _menu = new ContextMenu();
        private readonly TextBlock _text = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly TextBlock _overlay = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
        private MenuItem _selectedItem;
        private bool _indexPending;

        public event EventHandler SelectedItemChanged;

        public HierarchicalCombo()
        {
            StackPanel label = new StackPanel { Orientation = Orientation.Horizontal };
            label.Children.Add(_text);
            label.Children.Add(_overlay);
            ToggleButton button = new ToggleButton { Content = label, HorizontalContentAlignment = HorizontalAlignment.Left };
            _menu.PlacementTarget = button;
            _menu.Placement = PlacementMode.Bottom;
            button.Checked += (s, e) => { _menu.MinWidth = Math.Max(PopupMinWidth, ActualWidth); _menu.IsOpen = true; };
            _menu.Closed += (s, e) => button.IsChecked = false;
            _menu.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnItemClick));
            // The menu is no child of the combo: its items' bindings read the combo's DataContext.
            _menu.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });
            Content = button;
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public string OverlayLabelText
        {
            get { return (string)GetValue(OverlayLabelTextProperty); }
            set { SetValue(OverlayLabelTextProperty, value); }
        }

        public Brush OverlayLabelColor
        {
            get { return (Brush)GetValue(OverlayLabelColorProperty); }
            set { SetValue(OverlayLabelColorProperty, value); }
        }

        /// <summary>Shown on the button while nothing is selected.</summary>
        public object MenuHeader
        {
            get { return GetValue(MenuHeaderProperty); }
            set { SetValue(MenuHeaderProperty, value); }
        }

        public double PopupMinWidth
        {
            get { return (double)GetValue(PopupMinWidthProperty); }
            set { SetValue(PopupMinWidthProperty, value); }
        }

        internal ContextMenu Menu
        {
            get { return _menu; }
        }

        /// <summary>The selectable items (those without sub items), depth first; SelectedIndex indexes this list.</summary>
        public MenuItem[] Items
        {
            get { return SelectableItems().ToArray(); }
        }

        public MenuItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _indexPending = false;
                Select(value, true);
            }
        }

        /// <summary>
        /// The position of the selected item among all selectable items, depth first; -1 for none. An index
        /// given before the combo is filled picks the item at that position as items are added.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); OnSelectedIndexChanged(); }
        }

        private void OnSelectedIndexChanged()
        {
            MenuItem item = SelectedIndex < 0 ? null : SelectableItems().ElementAtOrDefault(SelectedIndex);
            _indexPending = SelectedIndex >= 0 && (_indexPending || item == null);
            Select(item, false);
        }

        private void Select(MenuItem value, bool setIndex)
        {
            if (_selectedItem == value)
                return;
            _selectedItem = value;
            if (setIndex)
                SetCurrentValue(SelectedIndexProperty, SelectableItems().ToList().IndexOf(value));
            UpdateText();
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>How many items can be picked (the items of every category counted).</summary>
        public int ItemsCount => SelectableItems().Count();

        /// <summary>
        /// Whether an item's Tag should also name its category. This combo always keeps the tag it
        /// is given, so only false (the row control's setting) is honoured.
        /// </summary>
        public bool AddCategoryToItemTag { get; set; }

        public MenuItem AddCategory(string header)
        {
            MenuItem category = new MenuItem { Header = header };
            _menu.Items.Add(category);
            return category;
        }

        public void AddSeperator()
        {
            _menu.Items.Add(new Separator());
        }

        /// <summary>Adds a separator under <paramref name="parent"/> (top level when null).</summary>
        public void AddSeperator(MenuItem parent)
        {
            (parent == null ? _menu.Items : parent.Items).Add(new Separator());
        }

        /// <summary>Removes every item under the category.</summary>
        public void ClearCategory(MenuItem category)
        {
            category.Items.Clear();
        }

        /// <summary>Adds a top level item; <paramref name="protocol"/> is kept in its Tag (the header when none is given).</summary>
        public MenuItem AddMenuItem(string header, object protocol = null)
        {
            return AddMenuItem(header, null, protocol ?? header);
        }

        /// <summary>Adds an item under <paramref name="parent"/> (top level when null) with <paramref name="tag"/> in its Tag.</summary>
        public MenuItem AddMenuItem(string header, MenuItem parent, object tag = null)
        {
            MenuItem item = new MenuItem { Header = header, Tag = tag };
            (parent == null ? _menu.Items : parent.Items).Add(item);
            if (_indexPending)
                Select(SelectableItems().ElementAtOrDefault(SelectedIndex), false);
            return item;
        }

        /// <summary>Adds a colour swatch item.</summary>
        public MenuItem AddMenuItem(string header, MenuItem parent, Color color, object tag)
        {
            MenuItem item = AddMenuItem(header, parent, tag);
            item.Icon = new Border { Width = 16, Height = 12, Background = new SolidColorBrush(color) };
            return item;
        }

        public MenuItem AddMenuItem(string header, MenuItem parent, bool isCheckable, Brush color, object tag)
        {
            MenuItem item = AddMenuItem(header, parent, tag);
            item.IsCheckable = isCheckable;
            if (color != null)
                item.Icon = new Border { Width = 16, Height = 12, Background = color };
            return item;
        }

        private IEnumerable<MenuItem> SelectableItems()
        {
            return Flatten(_menu.Items);
        }

        private static IEnumerable<MenuItem> Flatten(ItemCollection items)
        {
            foreach (MenuItem item in items.OfType<MenuItem>())
            {
                if (item.HasItems)
                {
                    foreach (MenuItem child in Flatten(item.Items))
                        yield return child;
                }
                else
                    yield return item;
            }
        }

        private void OnItemClick(object sender, RoutedEventArgs e)
        {
            // An item without a Tag (a toggle such as the output rows' Clean or Overlap) is no choice.
            MenuItem item = e.OriginalSource as MenuItem;
            if (item != null && !item.HasItems && item.Tag != null)
                SelectedItem = item;
        }

        private void UpdateText()
        {
            object header = _selectedItem == null ? MenuHeader : _selectedItem.Header;
            string format = string.IsNullOrEmpty(FormatString) ? "{0}" : FormatString;
            _text.Text = header == null ? string.Empty : string.Format(format.Contains("{0}") ? format : "{0}" + format, header);
            _overlay.Text = OverlayLabelText;
        }
    }

    /// <summary>A <see cref="HierarchicalCombo"/> of checkable items: <see cref="ChecksChanged"/> tells when one is ticked or cleared.</summary>
    public class GearStyleHierarchicalCombo : UserControl
    {
        public GearStyleHierarchicalCombo()
        {
            Combo = new HierarchicalCombo();
            Combo.Menu.AddHandler(MenuItem.CheckedEvent, new RoutedEventHandler((s, e) => ChecksChanged?.Invoke(this, EventArgs.Empty)));
            Combo.Menu.AddHandler(MenuItem.UncheckedEvent, new RoutedEventHandler((s, e) => ChecksChanged?.Invoke(this, EventArgs.Empty)));
            Content = Combo;
        }

        public event EventHandler ChecksChanged;

        public HierarchicalCombo Combo { get; private set; }
    }
}
