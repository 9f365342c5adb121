/*
 * Code-behind for a selector bar whose list view shows string items as toggle buttons. On load,
 * and whenever the control's or the list view's data context changes, it selects the item at
 * CurrentItemIndex, or the first item when that index is -1. It also stops a checked toggle button
 * from being unchecked by a click.
 */
using Components.UI.Styles;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Modules.UI
{
    public partial class SelectorBar : UserControl
    {
        #region Dependency properties
        /// <summary>
        /// Backs SelectorBarLabel. It is registered with default metadata, so the label starts as
        /// null.
        /// </summary>
        public static readonly DependencyProperty SelectorBarLabelProperty =
            DependencyProperty.Register("SelectorBarLabel", typeof(string), typeof(SelectorBar), new PropertyMetadata());
        #endregion

        /// <summary>
        /// Defaults to 0, which selects the first item. A value of -1 also selects the first item
        /// and stops the search there.
        /// </summary>
        public int CurrentItemIndex { get; set; }
        public bool IsLoading { get; set; }

        public SelectorBar()
        {
            //set the context according to the context of the user control
            this.DataContextChanged += SelectorBar_DataContextChanged;

            InitializeComponent();
            // Hooked after InitializeComponent because the list view exists only from then on. An
            // early DataContextChanged on the control passes a null list view, which
            // SetInitSelection ignores.
            SelectorBarListView.DataContextChanged += SelectorBar_DataContextChanged;
        }

        //Dependency property getters and setters
        public string SelectorBarLabel
        {
            get { return (string)GetValue(SelectorBarLabelProperty); }
            set { SetValue(SelectorBarLabelProperty, value); }
        }

        private void TB_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (sender is OnyxToggleButton TB)
            {
                // Swallows the press on a button that is already checked, so a click cannot
                // uncheck it.
                if (TB.IsChecked.Value)
                {
                    e.Handled = true;
                }
            }
        }

        //For DataContext changed. Reset selectorbar. 
        //Can only function if SelectorBar is selected manually on the Control Instance first time the images are loading. 
        //Might have problems with the index of the selectorbar otherwise.
        private void SelectorBar_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetInitSelection(SelectorBarListView);
        }

        //Loaded
        private void SelectorBarListView_Loaded(object sender, RoutedEventArgs e)
        {
            // IsLoading is true only while the initial selection runs inside the Loaded handler.
            IsLoading = true;
            var lv = sender as ListView;
            SetInitSelection(lv);
            IsLoading = false;
        }

        private void SetInitSelection(ListView lv)
        {
            if (lv != null)
            {
                // All items must be strings, since Cast throws otherwise; each one is paired with
                // its position.
                foreach (var it in lv.Items.Cast<string>().Select((x, ii) => new { Index = ii, Value = x }))
                {
                    if (it != null)
                    {
                        // Items that have no generated container yet are skipped.
                        var lvItem = lv.ItemContainerGenerator.ContainerFromItem(it.Value) as ListViewItem;
                        if (lvItem != null)
                        {
                            var contentTemplate = lvItem.ContentTemplate;
                            if (contentTemplate != null)
                            {
                                // LoadContent builds a new instance of the template's root. Its
                                // first child has to be an OnyxToggleButton for the item to be
                                // selected.
                                var gridTemplate = contentTemplate.LoadContent() as Grid;
                                if (gridTemplate != null)
                                {
                                    if (gridTemplate.Children.Count > 0)
                                    {
                                        if (gridTemplate.Children[0] is OnyxToggleButton control)
                                        {
                                            // With CurrentItemIndex 2 and items A, B and C, only C
                                            // is selected. After a match the loop keeps going,
                                            // except in the -1 case.
                                            if (CurrentItemIndex == -1 && it.Index == 0)
                                            {
                                                control.IsChecked = lvItem.IsSelected = true;
                                                break;
                                            }
                                            else if (it.Index == CurrentItemIndex)
                                            {
                                                control.IsChecked = lvItem.IsSelected = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
