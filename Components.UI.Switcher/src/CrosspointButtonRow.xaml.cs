/*
 * A WPF row of crosspoint toggle buttons. One bank of columns or network outputs is shown at a
 * time, and a button is marked selected when its ColumnId matches CpSelectedId. On Loaded, when
 * the product setting reports crosspoint outputs and the column list is not empty, the row builds
 * its buttons. Without an explicit button order it also builds per-bank column models. It then
 * binds content and ColumnIds for the current bank and marks the selection. Clicking a button
 * writes its ColumnId into CpSelectedId, which is two-way bound to the Crosspoint model's
 * Selection. Changing CpBankSelect or CpSelectedId reruns assignment and selection, and
 * context-menu items raise the configuration events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Components.UI.Controls;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using NeoSmart.AsyncLock;

namespace Components.UI.Switcher
{
    /// <summary>
    /// This control is for crosspoints only
    /// 
    /// implements INotifyPropertyChanged for its controls on the switcher pane
    /// </summary>
    /// 
    public partial class CrosspointButtonRow : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public List<CrosspointButton> cpButtonModels = new List<CrosspointButton>();
        /// <summary>
        /// Created by CreateActualButtons. A button's index here equals its grid column and is the
        /// slot number that AssignModelsToButtons fills. UpdateSelectedStates walks the same list.
        /// </summary>
        public List<CrosspointButton> cpButtonList = new List<CrosspointButton>();
        private ColumnList m_ColumnList;
        /// <summary>
        /// Maps a bank index to one column per slot. Null entries are placeholders for output slots
        /// and are left untouched when columns are assigned. Filled by CreateButtonModels and read
        /// only on the default path, used when no explicit button order exists.
        /// </summary>
        private Dictionary<int, List<Column>> ButtonsPerBank = new Dictionary<int, List<Column>>();
        public Framework.UI.Video.Network.Output.Configuration cpNetworkOutputConfiguration = new Framework.UI.Video.Network.Output.Configuration("Network.Output.configuration");

        public event EventHandler<ColumnEventArgs> RequestConfig;
        public event EventHandler RequestOutputConfig;

        /// <summary>
        /// Looked up once per instance at construction. The as-cast yields null if the resource is
        /// not a ControlTemplate.
        /// </summary>
        private ControlTemplate cpStyle = Application.Current.FindResource("Onyx_SwitcherButton") as ControlTemplate;

        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// number of columns on our crosspoint buttons
        /// </summary>
        public int CpColumnCount
        {
            get { return (int)GetValue(CpColumnCountProperty); }
            set { SetValue(CpColumnCountProperty, value); }
        }
        public static DependencyProperty CpColumnCountProperty =
            DependencyProperty.Register("CpColumnCount", typeof(int), typeof(CrosspointButtonRow), new PropertyMetadata(72));

        public List<string> CpColumnNames
        {
            get { return (List<string>)GetValue(CpColumnNamesProperty); }
            set { SetValue(CpColumnNamesProperty, value); }
        }
        public static readonly DependencyProperty CpColumnNamesProperty =
            DependencyProperty.Register("CpColumnNames", typeof(List<string>), typeof(CrosspointButtonRow), null);

        /// <summary>
        /// Read once for the whole type. The constructor parses it to decide whether this row does
        /// anything on load.
        /// </summary>
        static string numCrosspointOutsStr = FrameWork.Versions.CLR.Access.Setting("/product/num_crosspoint_outputs");
        private bool hasCrosspoint = false;

        /// <summary>
        /// which banks to show
        /// </summary>
        public int CpBankSelect
        {
            get { return (int)GetValue(CpBankSelectProperty); }
            set { SetValue(CpBankSelectProperty, value); }
        }
        public static readonly DependencyProperty CpBankSelectProperty =
            DependencyProperty.Register("CpBankSelect", typeof(int), typeof(CrosspointButtonRow), new PropertyMetadata(0, new PropertyChangedCallback(OnCpBankSelectChanged)));

        /// <summary>
        /// A bank change rebinds the buttons before selection is recomputed, because the ColumnIds
        /// being compared have just changed.
        /// </summary>
        private static void OnCpBankSelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrosspointButtonRow owner = d as CrosspointButtonRow;
            owner.AssignModelsToButtons();
            owner.UpdateSelectedStates();
        }

        public string CpSelectedId
        {
            get { return (string)GetValue(CpSelectedIdProperty); }
            set { SetValue(CpSelectedIdProperty, value); }
        }
        public static readonly DependencyProperty CpSelectedIdProperty =
            DependencyProperty.Register("CpSelectedId", typeof(string), typeof(CrosspointButtonRow), new PropertyMetadata("MIX 1", new PropertyChangedCallback(OnCpSelectedIdChanged)));

        private static void OnCpSelectedIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrosspointButtonRow owner = d as CrosspointButtonRow;
            owner.UpdateSelectedStates();
        }

        public CrosspointRowModel Crosspoint
        {
            get { return (CrosspointRowModel)GetValue(CrosspointProperty); }
            set { SetValue(CrosspointProperty, value); }
        }
        public static readonly DependencyProperty CrosspointProperty =
            DependencyProperty.Register("Crosspoint", typeof(CrosspointRowModel), typeof(CrosspointButtonRow), new PropertyMetadata(null, new PropertyChangedCallback(OnCrosspointChanged)));

        /// <summary>
        /// The TextChanged handler is detached while bindings are replaced and attached again at
        /// the end, so the edits made by rebinding never reach OnTextChanged. Removing it before
        /// adding keeps a single subscription. Bindings are cleared only when both the new and the
        /// old value are null. Setting null over an existing model leaves the previous bindings in
        /// place.
        /// </summary>
        private static void OnCrosspointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrosspointButtonRow owner = d as CrosspointButtonRow;
            CrosspointRowModel oldCsp = e.OldValue as CrosspointRowModel;

            owner.TheTextBox.TextChanged -= owner.OnTextChanged;
            if (owner.Crosspoint != null)
            {
                // Two-way, so a click that sets CpSelectedId also writes the selection back into
                // the model.
                Binding selectionBinding = new Binding("Selection");
                selectionBinding.Source = owner.Crosspoint;
                selectionBinding.Mode = BindingMode.TwoWay;
                owner.SetBinding(CpSelectedIdProperty, selectionBinding);

                Binding nameBinding = new Binding("DisplayName");
                nameBinding.Source = owner.Crosspoint;
                nameBinding.Mode = BindingMode.TwoWay;
                owner.SetBinding(CpRowLabelProperty, nameBinding);
            }
            else if (oldCsp == null)
            {
                BindingOperations.ClearBinding(owner, CpSelectedIdProperty);
                BindingOperations.ClearBinding(owner, CpRowLabelProperty);
            }
            owner.TheTextBox.TextChanged += owner.OnTextChanged;
            return;
        }

        /// <summary>
        /// Clears every button that has a ColumnId, then selects each one whose ColumnId equals
        /// CpSelectedId, ignoring case. For example, "mix 1" matches the default "MIX 1". Buttons
        /// without a ColumnId keep their state. A null CpSelectedId matches nothing, so every
        /// button with an id ends up unselected.
        /// </summary>
        public void UpdateSelectedStates()
        {
            foreach (CrosspointButton cpb in cpButtonList)
            {
                if (cpb.ColumnId != null)
                {
                    cpb.IsSelected = false;

                    if (cpb.ColumnId.Equals(this.CpSelectedId, StringComparison.OrdinalIgnoreCase))
                    {
                        // this button is XOR selected
                        cpb.IsSelected = true;
                    }
                }
            }
        }

        public string CpRowLabel
        {
            get { return (string)GetValue(CpRowLabelProperty); }
            set { SetValue(CpRowLabelProperty, value); }
        }
        public static readonly DependencyProperty CpRowLabelProperty = DependencyProperty.Register("CpRowLabel", typeof(string), typeof(CrosspointButtonRow), new PropertyMetadata("RowName", new PropertyChangedCallback(OnRowNameChanged)));

        public Brush CpRowColor
        {
            get { return (Brush)GetValue(CpRowColorProperty); }
            set { SetValue(CpRowColorProperty, value); }
        }
        public static readonly DependencyProperty CpRowColorProperty = DependencyProperty.Register("CpRowColor", typeof(Brush), typeof(CrosspointButtonRow), new PropertyMetadata(Brushes.Red));

        public static void OnRowNameChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            CrosspointButtonRow target = (CrosspointButtonRow)o;
        }

        public CrosspointButtonRow()
        {
            // TryParse leaves outputs at 0 on failure, so an unparsable setting counts as no
            // crosspoint outputs.
            if (!string.IsNullOrWhiteSpace(numCrosspointOutsStr))
            {
                int outputs;
                int.TryParse(numCrosspointOutsStr, out outputs);
                hasCrosspoint = (outputs > 0);
            }

            this.InitializeComponent();

            // Only rows with crosspoint outputs subscribe. GeminiConnected is static, so every row
            // shares the one flag.
            if (hasCrosspoint)
            {
                // A Connected event sets the flag, and a repeat Connected returns early with the
                // flag unchanged. Any other state clears the flag.
                Switcher.GeminiChanged += delegate (object s, GeminiEventArgs e)
                {
                    if (e.GeminiConnected == GeminiEventArgs.Geminis.Connected)
                    {
                        if (GeminiConnected)
                            return;
                        else
                            GeminiConnected = true;
                    }
                    else
                        GeminiConnected = false;
                };
            }
            // The column list is captured once here and used for every later lookup by id.
            m_ColumnList = Switcher.TheColumnList;
        }

        /// <summary>
        /// Rebuilds the row from scratch. Clearing the list, the grid columns and the children
        /// first means repeated calls do not stack buttons. One button is made per slot of a page,
        /// and the parent window is found so the pane can size the grid afterwards.
        /// </summary>
        public void CreateActualButtons()
        {
            cpButtonList.Clear();
            cpRowGrid.ColumnDefinitions.Clear();
            cpRowGrid.Children.Clear();
            Window w = this.GetParentWindow();
            for (int j = 0; j < SwitcherInputs.NumberOfButtonsPerPages; j++)
            {
                CrosspointButton cpb = new CrosspointButton();
                cpButtonList.Add(cpb);
                cpb.Click += cpb_Click;
                // Press mode fires Click on mouse-down rather than on release.
                cpb.ClickMode = ClickMode.Press;
                cpb.Focusable = false;
                cpb.Template = cpStyle;
                // The template must be applied before FindName can return the context menu defined
                // inside it.
                cpb.ApplyTemplate();
                var context = cpb.Template.FindName("SwitcherContextMenu", cpb) as ContextMenu;

                if (context != null)
                {
                    var listI = context.Items.OfType<MenuItem>();

                    foreach (MenuItem mi in listI)
                    {
                        // The column is resolved at click time, so the handler follows whatever
                        // ColumnId the button currently holds. An id that is not in the column
                        // list, such as an output name assigned by AssignModelsToButtons, raises
                        // RequestOutputConfig instead of RequestConfig. A button with no ColumnId
                        // raises nothing.
                        mi.Click += (sender, args) =>
                        {
                            if (cpb.ColumnId != null)
                            {
                                Column col = m_ColumnList.GetColumnById(cpb.ColumnId);
                                if (col != null)
                                    RequestConfig.Invoke(this, new ColumnEventArgs { Column = col });
                                else
                                    RequestOutputConfig.Invoke(this, EventArgs.Empty);
                            }
                        };
                    }
                }

                Binding colorBinding = new Binding("CpRowColor");
                colorBinding.Source = this;
                cpb.SetBinding(OnyxToggleButton.OnColorProperty, colorBinding);

                // Hit testing follows the button's own IsChecked through the NegationConverter
                // resource, one way. The checked state therefore decides whether the button takes
                // further clicks.
                Binding ikiscbinding = new Binding("IsChecked");
                ikiscbinding.Source = cpb;
                ikiscbinding.Converter = FindResource("NegationConverter") as IValueConverter;
                ikiscbinding.Mode = BindingMode.OneWay;
                cpb.SetBinding(IsHitTestVisibleProperty, ikiscbinding);

                // Each button gets its own grid column, numbered the same as its index in
                // cpButtonList.
                cpRowGrid.ColumnDefinitions.Add(new ColumnDefinition());
                cpRowGrid.Children.Add(cpb);
                cpb.SetValue(Grid.ColumnProperty, j);
            }

            // With the full pane, the grid is 74 units narrower than the pane's rows grid and
            // buttonsmade is set. With the simple pane, the width is fixed at 1107 and buttonsmade
            // stays false, so the next Loaded rebuilds the buttons. If neither pane is found, the
            // width and buttonsmade are left as they were.
            SwitcherPaneView sv = LogicalTreeHelper.FindLogicalNode(w, "TheSwitcherPane") as SwitcherPaneView;
            if (sv != null)
            {
                if (sv != null)
                {
                    cpRowGrid.Width = sv.SwitcherRowsGrid.ActualWidth - 74;
                    buttonsmade = true;
                }
            }
            else
            {
                SimpleSwitcherPaneView ss = LogicalTreeHelper.FindLogicalNode(w, "TheSwitcherPane") as SimpleSwitcherPaneView;
                SimpleSwitcherPaneView nss = ss;
                if (ss != null && nss != null)
                {
                    cpRowGrid.Width = 1107;
                    buttonsmade = false;
                }
            }
        }

        /// <summary>
        /// loaded and buttonsmade together decide whether the Loaded handler rebuilds.
        /// AssignModelsToButtons sets loaded once buttons exist.
        /// </summary>
        public bool loaded = false;
        public bool buttonsmade = false;
        public static bool GeminiConnected;

        /// <summary>
        /// A button with no ColumnId is unchecked at once, and CpSelectedId becomes null, which
        /// deselects every button when the value actually changes. Marking the event handled stops
        /// it routing further.
        /// </summary>
        private void cpb_Click(object sender, RoutedEventArgs e)
        {
            if (((CrosspointButton)sender).ColumnId == null)
            {
                ((CrosspointButton)sender).IsChecked = false;
            }
            CpSelectedId = ((CrosspointButton)sender).ColumnId;
            e.Handled = true;
        }

        /// <summary>
        /// Needs the buttons from CreateActualButtons and returns early without them. The page
        /// split uses the page count when outputs divide evenly, and the remainder otherwise. For
        /// example, 6 outputs over 3 pages gives 2 per page, while 4 outputs over 3 pages gives a
        /// remainder of 1 and so 4 per page. Only the iteration whose index equals CpBankSelect
        /// does any work, so a bank outside the page range changes nothing.
        /// </summary>
        public void AssignModelsToButtons()
        {
            if (cpButtonList == null || cpButtonList.Count == 0)
                return;
            loaded = true;
            int numberOfOut = Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs;
            int numberOfPages = SwitcherInputs.NumberOfPages;
            int possNumOfPages = numberOfOut % numberOfPages == 0 ? numberOfPages : numberOfOut % numberOfPages;

            int numberPerPage = numberOfOut / possNumOfPages;

            for (int i = 0; i < numberOfPages; i++)
            {
                if (CpBankSelect == i)
                {
                    // Explicit order path: the entry for this bank lists ids, and each id's
                    // position is its button slot. An id starting with "MIX" is matched to the
                    // output whose Index is the number in the id minus one, so "MIX 2" maps to
                    // Index 1, and the button's ColumnId becomes that output's DisplayName. Any
                    // other id is looked up in the column list and gives col.Id. Unknown ids and
                    // positions beyond the button count leave their slot untouched.
                    if (SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder.Count > 0)
                    {
                        var list_id_index = SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder[i].Select((x, y) => new {Value = x, Index = y});
                        foreach (var button_id in list_id_index)
                        {
                            // Case specific
                            if (button_id.Value.StartsWith("MIX", StringComparison.OrdinalIgnoreCase))
                            {
                                var outputPorts = OutputList.Instance;
                                OutputListItem output = (OutputList.Instance == null || OutputList.Instance.Count == 0) ? null :
                                    outputPorts.FirstOrDefault(o => (o.Index == ControlsHelper.ExtractNumbersAsInt(button_id.Value) - 1));
                                if (output != null)
                                {
                                    System.Windows.Data.Binding buttonContentBinding = new Binding("DisplayName");
                                    buttonContentBinding.Converter = new ColumnShortNameToMultilineConverter() as IValueConverter;
                                    buttonContentBinding.Source = output;
                                    
                                    if (cpButtonList.Count > 0 && button_id.Index < cpButtonList.Count)
                                    {
                                        cpButtonList[button_id.Index].SetBinding(ContentProperty, buttonContentBinding);
                                        cpButtonList[button_id.Index].ColumnId = output.DisplayName; // name of the references A, B
                                    }
                                   
                                }
                            }
                            else
                            {
                                Column col = m_ColumnList.GetColumnById(button_id.Value);
                                if (col != null)
                                {  
                                    System.Windows.Data.Binding buttonContentBinding = new Binding("CustomShortName");
                                    buttonContentBinding.Converter = new ColumnShortNameToMultilineConverter() as IValueConverter;
                                    buttonContentBinding.Source = col;

                                    if (cpButtonList.Count > 0 && button_id.Index < cpButtonList.Count)
                                    {
                                        cpButtonList[button_id.Index].SetBinding(ContentProperty, buttonContentBinding);
                                        cpButtonList[button_id.Index].ColumnId = col.Id;
                                    }
                                }
                            }
                        }
                    }
                    // default before button order was introduced
                    else
                    {
                        // Default path: banks 0 and 1 first fill slots with output names. Bank 1
                        // starts at output numberPerPage only when there are more outputs than
                        // that, and starts at 0 otherwise.
                        if (CpBankSelect == 0 || CpBankSelect == 1)
                        {
                            int outputs = Convert.ToInt32(Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs);

                            int start = ((CpBankSelect == 1 && outputs > numberPerPage) ? numberPerPage : 0);
                            int cpb_count = 0;
                            // Outputs with an empty DisplayName are skipped without using a slot,
                            // so later outputs move up. Bank 0 walks every output from the first
                            // one. Any that land past the placeholder slots are then overwritten
                            // by the non-null column models below.
                            for (int j = start; j < outputs; j++)
                            {
                                if (OutputList.Instance.Count > j)
                                {
                                    if (OutputList.Instance[j] != null)
                                    {
                                        if (!string.IsNullOrEmpty(OutputList.Instance[j].DisplayName))
                                        {
                                            System.Windows.Data.Binding buttonContentBinding = new Binding("DisplayName");  // name of the buttons
                                            buttonContentBinding.Converter = new ColumnShortNameToMultilineConverter() as IValueConverter;
                                            buttonContentBinding.Source = OutputList.Instance[j];
                                            cpButtonList[cpb_count].SetBinding(ContentProperty, buttonContentBinding);
                                            cpButtonList[cpb_count].ColumnId = OutputList.Instance[j].DisplayName; // name of the references A, B
                                            cpb_count++;
                                        }
                                    }
                                }
                            }
                        }
                        // Bounded by the page size, the bank's model count and the button count.
                        // This needs ButtonsPerBank to hold CpBankSelect, which CreateButtonModels
                        // provides. Null placeholders keep the output bindings set above.
                        for (int k = 0; k < SwitcherInputs.NumberOfButtonsPerPages && k < ButtonsPerBank[CpBankSelect].Count && k < cpButtonList.Count; k++)
                        {
                            if (ButtonsPerBank[CpBankSelect][k] != null)
                            {
                                System.Windows.Data.Binding buttonContentBinding = new Binding("CustomShortName");
                                buttonContentBinding.Converter = new ColumnShortNameToMultilineConverter() as IValueConverter;
                                buttonContentBinding.Source = ButtonsPerBank[CpBankSelect][k];
                                cpButtonList[k].SetBinding(ContentProperty, buttonContentBinding);
                                cpButtonList[k].ColumnId = ButtonsPerBank[CpBankSelect][k].Id;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the default layouts for banks 0 to 2, and any other bank gets an empty list. Bank
        /// 0 holds numberOfPerPage placeholders, then hardware inputs up to the slots left after
        /// the DDRs, then every DDR. With 12 slots, 2 outputs per page and 2 DDR, that is 2 + 8 +
        /// 2. A negative count passed to Take yields nothing.
        /// </summary>
        public void CreateButtonModels()
        {
            ButtonsPerBank.Clear();

            int numberOfOut = Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs;
            int ddrcount = m_ColumnList.CountOfType(Interfaces.Constants.ColumnType.DDR);
            int hardwarecount = m_ColumnList.CountOfType(Interfaces.Constants.ColumnType.HardwareInput);
            int framecount = m_ColumnList.CountOfType(Interfaces.Constants.ColumnType.FrameBuffer);
            int numberMaxPerRow = SwitcherInputs.NumberOfButtonsPerPages;
            int numberOfPages = SwitcherInputs.NumberOfPages;
            int possNumOfPages = numberOfOut % numberOfPages == 0 ? numberOfPages : numberOfOut % numberOfPages;
            int numberOfPerPage = numberOfOut / possNumOfPages;

            if (ButtonsPerBank == null)
                ButtonsPerBank = new Dictionary<int, List<Column>>();

            for (int i = 0; i < numberOfPages; i++)
            {
                ButtonsPerBank[i] = new List<Column>();
                switch (i)
                {
                    case 0:
                        Enumerable.Range(0, numberOfPerPage).ForEach(dummy => ButtonsPerBank[i].Add(null));
                        ButtonsPerBank[i].AddRange(m_ColumnList.Where(col => col.Type == Interfaces.Constants.ColumnType.HardwareInput).Take(numberMaxPerRow - numberOfPerPage - ddrcount));
                        ButtonsPerBank[i].AddRange(m_ColumnList.Where(col => col.Type == Interfaces.Constants.ColumnType.DDR));
                        break;
                    // Page 1: placeholders again, then hardware inputs after skipping those page 0
                    // took. With 12 slots, 2 outputs and 2 DDR it skips 8 and takes 10.
                    case 1:
                        Enumerable.Range(0, numberOfPerPage).ForEach(dummy => ButtonsPerBank[i].Add(null));
                        ButtonsPerBank[i].AddRange(m_ColumnList.Where(col => col.Type == Interfaces.Constants.ColumnType.HardwareInput).Skip(numberMaxPerRow - numberOfPerPage - ddrcount).Take(numberMaxPerRow - numberOfPerPage));
                        break;
                    // Bank 2 skips the hardware inputs used by banks 0 and 1 and takes enough to
                    // leave room for the frame buffers plus one. bars simplifies to framecount.
                    // Black is then looked up in ColumnList.GetColumnList() rather than
                    // m_ColumnList. With 12 slots and 3 frame buffers, this gives up to 8 inputs,
                    // 3 buffers and Black.
                    case 2:
                        ButtonsPerBank[2].AddRange(m_ColumnList.Where(col => col.Type == Interfaces.Constants.ColumnType.HardwareInput).Skip((numberMaxPerRow - numberOfPerPage - ddrcount) + (numberMaxPerRow - numberOfPerPage)).Take(numberMaxPerRow - framecount - 1));
                        var bars = numberMaxPerRow - (numberMaxPerRow - framecount - 1) - 1;
                        ButtonsPerBank[2].AddRange(m_ColumnList.Where(col => col.Type == Interfaces.Constants.ColumnType.FrameBuffer).Take(bars));
                        ButtonsPerBank[2].Add(ColumnList.GetColumnList().GetColumnByName("Black"));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Without crosspoint outputs, the row only marks itself loaded. Models are built only when
        /// no explicit order exists, because only the default path reads ButtonsPerBank. Setting
        /// CpBankSelect to 0 last runs the bank callback only if the value was different.
        /// </summary>
        private void CpButtonRow_Loaded(object sender, RoutedEventArgs e)
        {
            if(!hasCrosspoint)
            {
                loaded = true;
                return;
            }
            if(Switcher.TheColumnList.Count > 0)
            {
                if(!loaded || !buttonsmade)
                {
                    CreateActualButtons();
                    if(SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder.Count == 0)
                        CreateButtonModels();
                    AssignModelsToButtons();
                    UpdateSelectedStates();
                    CpBankSelect = 0;
                }
            }
        }

        public event EventHandler TextBoxEdited;

        /// <summary>
        /// Forwards the text box's own sender with empty arguments.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (TextBoxEdited != null)
                TextBoxEdited(sender, EventArgs.Empty);
        }
    }
}
