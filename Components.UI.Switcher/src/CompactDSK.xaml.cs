/*
 * Implements a compact downstream-keyer panel that mirrors one DskModel and turns user input on it
 * into shortcut commands. Assigning Model unhooks change listeners from the previous model,
 * rebuilds the source combo, hooks the new model and, in title mode, builds a StaticFrameBuffer
 * and reloads eight preset slots from session XML. Model changes flow back through
 * SourceIndexChanged, which sets combo selection between SuspendChanges and ResumeChanges, while
 * the _loading flag and IsChangesLocked checks keep those programmatic selections from being sent
 * out again as commands. Title shortcuts select, save or clear snapshots that are stored in the
 * session under "{prefix}_snapshot_{index}" keys.
 */
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Components.UI.Switcher
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Xml.Linq;

    /// <summary>
    /// Interaction logic for CompactDSK.xaml
    /// </summary>
    public partial class CompactDSK : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Number of title preset slots; the items get Index 1..8, while shortcut values address
        /// them as 0-based list positions 0..7.
        /// </summary>
        const int NUMPRESETS = 8;

        /// <summary>
        /// When true, the Model setter builds the frame buffer and presets, and the gear opens the
        /// title editor for frame-buffer sources; defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsTitlePipProperty = DependencyProperty.Register("IsTitlePip", typeof(bool), typeof(CompactDSK), new PropertyMetadata(false));
        /// <summary>
        /// Bound in the Model setter to the model TBar's ShowProgressIndicator; changes go to
        /// DSK_Control.DP_ShowProgressIndicatorChanged, and Model_PropertyChanged reads the current
        /// value.
        /// </summary>
        public static readonly DependencyProperty ShowProgressIndicatorProperty = DependencyProperty.Register("ShowProgressIndicator", typeof(bool), typeof(CompactDSK), new PropertyMetadata(DSK_Control.DP_ShowProgressIndicatorChanged));

        /// <summary>
        /// Filled by SetupDSKSourcesStatic through ref as the combo position where color-group
        /// entries begin; for example, a value of 12 with ColorGroupIndex 2 selects combo item 14.
        /// </summary>
        private int _colorGroupsItemIndex;
        internal static ColumnList m_ColumnList = Switcher.TheColumnList;
        private DskModel _model;
        /// <summary>
        /// Lock handed to EnableCollectionSynchronization so WPF takes it when it reads
        /// _presetsList from other threads.
        /// </summary>
        private static object _presetsListLock = new object();
        private string _title;
        private IShortcutsService _shortcutsService;
        /// <summary>
        /// True only while the Model setter runs, so CompSelectionChanged ignores selection changes
        /// raised during setup.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Stays null if the resource is not found or the constructor returned early, in which case
        /// SpeedAnimation does nothing.
        /// </summary>
        private Storyboard _showSpeedStoryboard;

        /// <summary>
        /// Assigned from the sender in SpeedComboInitialized; every UpdateSpeedBinding call targets
        /// this instance.
        /// </summary>
        public SpeedComboControl TransitionSpeedSlider;

        public CompactDSK()
        {
            InitializeComponent();
            BindingOperations.EnableCollectionSynchronization(_presetsList, _presetsListLock);
            // In the designer, or when no live service resolves, the preview is not attached and
            // no speed storyboard is loaded.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            var tchdLiveService = ServiceResolver.ResolveService<ITCHDLiveService>();
            if (tchdLiveService == null)
                return;

            tchdLiveService.AttachPreviewToOpenGL(openGLPreview);
            _showSpeedStoryboard = TryFindResource("ShowDSKSpeedTextGrid") as Storyboard;
        }

        public bool IsTitlePip
        {
            get { return (bool)GetValue(IsTitlePipProperty); }
            set { SetValue(IsTitlePipProperty, value); }
        }

        private ObservableCollection<FBBinDataItem> _presetsList = new ObservableCollection<FBBinDataItem>();

        public ObservableCollection<FBBinDataItem> DataItems
        {
            get { return _presetsList; }
        }

        public ITitleEditOwner TitleEditOwner { get; set; }

        public DskModel Model
        {
            get { return _model; }
            set
            {
                // Reassigning the same model is a no-op, so listeners are never added twice to one
                // model.
                if (_model == value)
                    return;
                try
                {
                    _loading = true;
                    // Listeners are removed from the old model first; otherwise its source, preset
                    // and speed changes would keep driving this control.
                    if (_model != null)
                    {
                        DependencyPropertyDescriptor.FromProperty(DskModel.SourceIndexProperty, typeof(DskModel)).RemoveValueChanged(_model, SourceIndexChanged);
                        DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty, typeof(DskModel)).RemoveValueChanged(_model, PresetIndexChanged);
                        DependencyPropertyDescriptor.FromProperty(DskTransition.SpeedProperty, typeof(DskTransition)).RemoveValueChanged(_model.Transition, SpeedAnimation);
                        _model.PropertyChanged -= Model_PropertyChanged;
                    }

                    _model = value;
                    // Runs after _model is assigned because it reads Model; with a null model it
                    // returns without rebuilding the combo.
                    Setup_DSK_Sources();

                    if (_model != null)
                    {
                        DependencyPropertyDescriptor.FromProperty(DskModel.SourceIndexProperty, typeof(DskModel)).AddValueChanged(value, SourceIndexChanged);
                        DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty, typeof(DskModel)).AddValueChanged(value, PresetIndexChanged);
                        DependencyPropertyDescriptor.FromProperty(DskTransition.SpeedProperty, typeof(DskTransition)).AddValueChanged(value.Transition, SpeedAnimation);
                        // Each SetBinding call replaces the previous binding of that property, so
                        // the progress indicator and bar follow only the new model's TBar.
                        SetBinding(ShowProgressIndicatorProperty, new Binding("ShowProgressIndicator") { Source = value.TBar });
                        DSK_1_Progress_Copy.SetBinding(RangeBase.ValueProperty, new Binding("Position") { Source = value.TBar, Mode = BindingMode.OneWay });
                        _model.PropertyChanged += Model_PropertyChanged;
                        // Pushes the new model's current source into the combo and preview once,
                        // since the value-changed hooks fire only on later changes.
                        SourceIndexChanged(null, null);
                    }

                    // With a model, title mode builds a fresh frame buffer and reloads all
                    // NUMPRESETS slots. Each model switch rebuilds the list from the session
                    // instead of keeping the old items.
                    if (IsTitlePip == true && _model != null)
                    {
                        AttachToShortcuts();
                        // The frame buffer shares this control's DataItems, so the shortcut
                        // indices and the title editor address the same list.
                        _frameBuffer = new StaticFrameBuffer(_model.BufferNumber);
                        _frameBuffer.Model = _model;
                        _frameBuffer.DataItems = DataItems;

                        _presetsList.Clear();
                        for (int i = 0; i < NUMPRESETS; i++)
                        {
                            FBBinDataItem item = new FBBinDataItem { Index = i + 1 };

                            // With a prefix P and Index 3 the key is "P_snapshot_3"; when no
                            // element is stored, the slot stays empty.
                            XElement xml = SessionHandler.GetSessionHandler().GetXmlElement(string.Format("{0}_snapshot_{1}", _frameBuffer.ShortcutsPrefix, item.Index));
                            if (xml != null)
                                StaticFrameBuffer.ApplyXml(xml.Element("lnkxml"), _frameBuffer.ShortcutsPrefix, item);
                            _presetsList.Add(item);
                            // A thumbnail is queued for every slot, empty ones included.
                            ThumbnailGenerator.Add(item);
                        }
                    }

                    OnPropertyChanged("Model");
                }
                finally
                {
                    // Resets the flag even if the preset reload throws, so later combo changes are
                    // not ignored for good.
                    _loading = false;
                }
            }
        }

        /// <summary>
        /// Only UpstreamActivated matters; the progress bar animation is recomputed with the
        /// current ShowProgressIndicator value.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UpstreamActivated")
            {
                DSK_Control.UpdateProgressbarAnimation(this, Model, (bool)this.GetValue(ShowProgressIndicatorProperty));
            }
        }

        /// <summary>
        /// Hooked to Transition.Speed changes; replays the speed-text storyboard each time the
        /// speed changes.
        /// </summary>
        void SpeedAnimation(object o, EventArgs args)
        {
            if (_showSpeedStoryboard != null)
            {
                BeginStoryboard(_showSpeedStoryboard);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Resolved lazily; a null result is not cached, so the next access tries again.
        /// </summary>
        public IShortcutsService ShortcutsService
        {
            get
            {
                if (_shortcutsService == null)
                {
                    _shortcutsService = ServiceResolver.ResolveService<IShortcutsService>();
                }
                return _shortcutsService;
            }
        }

        /// <summary>
        /// Without a direction it sends "auto" with no argument; with one it sends
        /// "auto_directional" carrying the bool. The model's own ShortcutsService is used, not this
        /// control's.
        /// </summary>
        public void Auto(bool? dir_value = null)
        {
            if (Model == null)
                return;
            Model.ShortcutsService.TriggerCommand(Model, dir_value != null ? "auto_directional" : "auto", dir_value != null ? (object)dir_value.Value : null);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Guards keep selections made while the model is locked from being sent back as commands;
        /// the cast throws if the combo item is not a MenuItem.
        /// </summary>
        private void DSK_Source_Combobox_SelectedItemChanged(object sender, EventArgs e)
        {
            if (ShortcutsService == null || Model == null || Model.IsChangesLocked || DesignerProperties.GetIsInDesignMode(this) || DSK_Source_Combobox.SelectedItem == null)
                return;

            var selectedItem = (MenuItem)DSK_Source_Combobox.SelectedItem;

            // The item's Tag decides the command: a Column sends its Id as a named input, and a
            // color source sends its Index; any other tag sends nothing.
            if (selectedItem != null && selectedItem.Tag is Column)
            {
                ShortcutsService.TriggerCommand(Model, "select_named_input", (selectedItem.Tag as Column).Id);
            }
            else if (selectedItem != null && selectedItem.Tag is IColorInputSource)
            {
                ShortcutsService.TriggerCommand(Model, "select_color_group", (selectedItem.Tag as IColorInputSource).Index);
            }
            // The overlay is refreshed after either command and reads the model's ColorGroupIndex
            // at that moment.
            updateOverlayLabel();
        }

        private void Setup_DSK_Sources()
        {
            if (DesignerProperties.GetIsInDesignMode(this) || Model == null)
                return;

            // Fills the combo with short names for the model's PiP flag and buffer number, and
            // records where the color-group entries start.
            DSK_Control.SetupDSKSourcesStatic(DSK_Source_Combobox, ref _colorGroupsItemIndex, this, shortName: true
                , Model.IsPip, Model.BufferNumber);
        }

        /// <summary>
        /// Mirrors the model into the combo; a color group takes precedence over SourceIndex, and
        /// the changes are suspended so the combo handler's lock check sees them.
        /// </summary>
        private void SourceIndexChanged(object sender, EventArgs e)
        {
            if (Model == null)
                return;
            Model.SuspendChanges();
            try
            {
                if (Model.ColorGroupIndex != null)
                {
                    DSK_Source_Combobox.SelectedIndex = _colorGroupsItemIndex + Model.ColorGroupIndex.Value;
                    updateOverlayLabel();
                }
                else
                {
                    DSK_Source_Combobox.SelectedIndex = Model.SourceIndex;
                }
                // The source column's preview is refreshed with main_switcher and row both false.
                UpdateOpenGLPreview(Model.SourceColumn, false, false);
            }
            finally
            {
                Model.ResumeChanges();
            }
        }

        /// <summary>
        /// A new preset carries its own speed, so the speed control is rebound to it.
        /// </summary>
        private void PresetIndexChanged(object sender, EventArgs e)
        {
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model);
        }

        /// <summary>
        /// Callers that pass no arguments get column null, main_switcher false and row true.
        /// </summary>
        internal void UpdateOpenGLPreview(Column column = null, bool main_switcher = false, bool row = true)
        {
            DSK_Control.UpdateOpenGLPreview(Model, openGLPreview, column, main_switcher, row);
        }

        private void updateOverlayLabel()
        {
            if (Model == null)
            {
                return;
            }

            Color blank = Color.FromRgb(160, 160, 160);
            // Entries 0 and 3 are grey 160, and entries 1 and 2 are near-black 16; a group index
            // of 4 or more falls back to grey.
            Color[] colors = { blank, Color.FromRgb(16, 16, 16), Color.FromRgb(16, 16, 16), blank };
            // The range check keeps the ColorSources lookup in bounds; for example, group 1 binds
            // the label to ColumnList[n].CustomLongName, where n is that source's
            // AvailableNamedInput, and colors it (16,16,16).
            if (Model.ColorGroupIndex != null && Model.ColorGroupIndex.Value >= 0 && Model.ColorGroupIndex.Value < ColorGroupInputs.Instance.ColorSources.Length)
            {
                DSK_Source_Combobox.SetBinding(HierarchicalCombo.OverlayLabelTextProperty,
                    new Binding("ColumnList[" + ColorGroupInputs.Instance.ColorSources[Model.ColorGroupIndex.Value].AvailableNamedInput + "].CustomLongName")
                    {
                        Source = new ObjectDataProvider { ObjectType = typeof(ColumnListSource) }
                    });

                DSK_Source_Combobox.OverlayLabelColor = new SolidColorBrush(Model.ColorGroupIndex.Value >= colors.Length ? blank : colors[Model.ColorGroupIndex.Value]);
            }
            else
            {
                // Setting the text directly replaces any binding set earlier for a color group.
                DSK_Source_Combobox.OverlayLabelText = "";
            }
        }

        /// <summary>
        /// Combo item 1 means fade; any other item i sends select_index with i-1, so item 0 sends
        /// -1 and item 2 sends 1. The stored shortcut state keeps the raw SelectedIndex instead.
        /// </summary>
        private void CompSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Model == null || Model.IsChangesLocked || _loading)
                return;
            Model.SuspendChanges();
            try
            {
                // Returning here still runs ResumeChanges in finally but skips SetSpeed below;
                // exceptions in the try are caught, and SetSpeed then still runs.
                if (ShortcutsService == null)
                    return;

                if (CompCombo.SelectedIndex == 1)
                {
                    Shortcuts.Shortcuts.GetShortcuts().SetState(Model.ParentShortcutsProvider.ShortcutPrefix + "_select_fade", null);
                    ShortcutsService.TriggerCommand(Model, "select_fade", null);
                }
                else
                {
                    Shortcuts.Shortcuts.GetShortcuts().SetState(Model.ParentShortcutsProvider.ShortcutPrefix + "_select_index", CompCombo.SelectedIndex);
                    ShortcutsService.TriggerCommand(Model, "select_index", CompCombo.SelectedIndex - 1);
                }
            }
            catch
            {
            }
            finally
            {
                Model.ResumeChanges();
            }

            Model.SetSpeed();
        }

        /// <summary>
        /// Automatic only when Ctrl is the sole modifier; Ctrl+Shift counts as Manual. Handling the
        /// event stops it from bubbling further.
        /// </summary>
        private void DelegateClicked(object sender, MouseButtonEventArgs e)
        {
            if (Model == null)
                return;
            e.Handled = true;
            Model.Delegate((Keyboard.Modifiers == ModifierKeys.Control) ? DelegateAction.Automatic : DelegateAction.Manual);
        }

        /// <summary>
        /// Ignores any argument that is not a TransitionPreset.
        /// </summary>
        private void OnTranscodeClicked(object oitem)
        {
            var item = oitem as DskModel.TransitionPreset;
            if (item == null)
                return;
            item.StartTranscode();
        }

        /// <summary>
        /// Listeners are added only the first time a control arrives; a later initialization swaps
        /// the control and rebinds it without subscribing again.
        /// </summary>
        private void SpeedComboInitialized(object sender, EventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            bool slider_first_time = TransitionSpeedSlider == null;
            TransitionSpeedSlider = sender as SpeedComboControl;
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model);

            if (slider_first_time == true && TransitionSpeedSlider != null)
            {
                TransitionSpeedSlider.PreviewMouseDown += TransitionSpeedSlider_PreviewMouseDown;
                // Both press and release go to the same handler, so the binding is refreshed on
                // each.
                TransitionSpeedSlider.PreviewMouseUp += TransitionSpeedSlider_PreviewMouseDown;
            }
        }

        private void TransitionSpeedSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model); // when using editor to change speed, the combo didn't update.
        }

        private void TransitionSpeedSlider_TimeChanged(object sender, TimeDisplayChangedEventArgs e)
        {
            var slider = sender as SpeedComboControl;
            if (slider == null)
                return;
            // Caps the displayed time at 30: with multiplier 2 and Seconds 20 the product 40 is
            // over the cap, so Seconds becomes 15 and this change is not applied.
            if (slider.Seconds * slider.DisplayMultiplier > 30)
            {
                slider.Seconds = 30 / slider.DisplayMultiplier;
                return;
            }
            // An inactive model keeps its speed.
            if (Model == null || !Model.IsActive)
                return;
            Model.SetSpeed(slider.Seconds);

            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model);

            // Focus goes back to CompCombo's window unless a TimeCodeDisplay holds mouse capture.
            if (!(System.Windows.Input.Mouse.Captured is TimeCodeDisplay))
            {
                CompCombo.ActivateWindow();
            }
        }

        private void GearClicked(object sender, EventArgs e)
        {
            if (Model == null)
                return;

            // Title mode with a frame-buffer source opens the title editor on the current frame
            // buffer item; any other source opens the config panel instead.
            if (IsTitlePip == true && Model.SourceColumnType == ColumnType.FrameBuffer)
            {
                if (TitleEditOwner == null)
                    return;

                if (_frameBuffer == null)
                    return;

                var title = new FrameBufferTitle { BinItem = _frameBuffer.FbDataItem, Host = _frameBuffer, SimplePresets = DataItems };

                TitleEditOwner.OpenTitleEditor(title);
            }
            else
            {
                // The callback receives the live service and opens the config panel through
                // InvokeIfNecessary with this control, its model and the source column.
                ServiceResolver.AddServiceNotifier<ITCHDLiveService>((service) =>
                {
                    Framework.UI.NetUtilities.InvokeIfNecessary(() => service.ShowConfigPanel(this, this.Model, Model.SourceColumn));
                    return;
                });
            }
        }

        /// <summary>
        /// Set only by the Model setter in title mode; each handler that uses it checks it for null
        /// first.
        /// </summary>
        StaticFrameBuffer _frameBuffer;

        private void ActionClicked(object sender, EventArgs e)
        {
            Auto();
        }

        /// <summary>
        /// This handler and the two below only give focus back to CompCombo's window.
        /// </summary>
        private void SpeedCombo_LostMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CompCombo.ActivateWindow();
            return;
        }

        private void UpStreamCheckboxClicked(object sender, EventArgs e)
        {
            CompCombo.ActivateWindow();
            return;
        }

        private void SpeedButtonClicked(object sender, EventArgs e)
        {
            CompCombo.ActivateWindow();
            return;
        }

        /// <summary>
        /// All four titles-bin shortcuts route to OnShortcutReceived; nothing is attached outside
        /// title mode or when no shortcuts object exists.
        /// </summary>
        private void AttachToShortcuts()
        {
            if (IsTitlePip != true)
                return;
            if (Shortcuts.Shortcuts.GetShortcuts() != null)
            {
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("titlesbin_select", OnShortcutReceived);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("titlesbin_save", OnShortcutReceived);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("titlesbin_clear", OnShortcutReceived);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("titlesbin_open_title_editor", OnShortcutReceived);
            }
        }

        /// <summary>
        /// Values must be a boxed int, checked by exact type, used as a 0-based position in
        /// DataItems, so value 0 is the slot with Index 1.
        /// </summary>
        private void OnShortcutReceived(object sender, ShortcutEventArgs e)
        {
            if (_frameBuffer == null)
                return;

            switch (e.ShortcutName)
            {
                case "titlesbin_select":
                    {
                        if (e.Value != null && e.Value.GetType() == typeof(int))
                        {
                            int index = (int)e.Value;
                            // Selecting needs a non-empty Filename, meaning a snapshot was stored;
                            // out-of-range or empty slots are ignored.
                            if (index > -1 && index < _frameBuffer.DataItems.Count && _frameBuffer.DataItems[index] != null
                                && string.IsNullOrEmpty(_frameBuffer.DataItems[index].Filename) == false)
                            {
                                _frameBuffer.LoadFromSnapshot(StaticFrameBuffer.GetXml(_frameBuffer.DataItems[index]));
                            }
                        }

                        break;
                    }
                case "titlesbin_save":
                    {
                        if (e.Value != null && e.Value.GetType() == typeof(int))
                        {
                            int index = (int)e.Value;
                            // Saving only needs an existing slot, so it can fill an empty one or
                            // overwrite a stored one.
                            if (index > -1 && index < _frameBuffer.DataItems.Count && _frameBuffer.DataItems[index] != null)
                            {
                                SaveTosnapshot(_frameBuffer.DataItems[index]);
                            }
                        }

                        break;
                    }
                case "titlesbin_clear":
                    {
                        if (e.Value != null && e.Value.GetType() == typeof(int))
                        {
                            int index = (int)e.Value;
                            if (index > -1 && index < _frameBuffer.DataItems.Count && _frameBuffer.DataItems[index] != null
                                && string.IsNullOrEmpty(_frameBuffer.DataItems[index].Filename) == false)
                            {
                                OnClearClicked(_frameBuffer.DataItems[index]);
                            }
                        }
                        break;
                    }
                // Ignores Value and opens the same editor as the gear button.
                case "titlesbin_open_title_editor":
                    {
                        if (TitleEditOwner == null)
                            return;

                        if (Model == null)
                            return;

                        if (_frameBuffer == null)
                            return;
                        var title = new FrameBufferTitle { BinItem = _frameBuffer.FbDataItem, Host = _frameBuffer, SimplePresets = DataItems };

                        TitleEditOwner.OpenTitleEditor(title);
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears the item, overwrites its session entry with the now-empty XML under the same
        /// snapshot key, resets the model and queues a new thumbnail.
        /// </summary>
        private void OnClearClicked(object sender)
        {
            var item = sender as FBBinDataItem;
            if (item == null)
                return;

            item.Clear();

            var vfbxml = StaticFrameBuffer.GetXml(item);

            XElement lnk = new XElement(string.Format("{0}_snapshot_{1}", _frameBuffer.ShortcutsPrefix, item.Index), vfbxml);

            SessionHandler.GetSessionHandler().SetXmlElement(lnk, true);

            // Resets the keyer; Reset sends no shortcut of its own.
            Model.Reset();

            ThumbnailGenerator.Add(item);
        }

        /// <summary>
        /// Builds the snapshot from the frame buffer's current XML, making sure a data child exists
        /// to receive the keyer state.
        /// </summary>
        void SaveTosnapshot(FBBinDataItem fbi)
        {
            if (fbi == null)
                return;
            if (_frameBuffer == null)
                return;

            var data_node = _frameBuffer.GetCurrentXml();

            if (data_node.Element("data") == null)
            {
                data_node.Add(new XElement("data"));
            }

            // When the state is null, data keeps whatever the frame buffer XML already held.
            var state = Model.SaveState(true);
            if (state != null)
            {
                // Border positioning and all root attributes are stripped from the saved state.
                if (state.Element("positioning") != null && state.Element("positioning").Element("borders") != null)
                {
                    state.Element("positioning").Element("borders").Remove();
                }

                if (state.Attributes() != null)
                    state.Attributes().Remove();

                var node = data_node.Element("data");
                if (node != null)
                {
                    // Existing dsk elements are removed before the state is added.
                    node.Elements("dsk").Remove();
                    node.Add(state);
                }
            }

            string fbname = _frameBuffer.ShortcutsPrefix;
            // The item is updated and its thumbnail is queued before the XML is stored under the
            // slot's session key.
            StaticFrameBuffer.ApplyXml(data_node, fbname, fbi);
            ThumbnailGenerator.Add(fbi);

            var xml = new XElement(string.Format("{0}_snapshot_{1}", fbname, fbi.Index), data_node);
            SessionHandler.GetSessionHandler().SetXmlElement(xml, true);
        }

        private void SpeedButtonClicked(object sender, RoutedEventArgs e)
        {

        }
    }
}
