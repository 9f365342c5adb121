/*
 * Code-behind for a DSK panel that shows and drives one DskModel. Assigning Model rebinds the
 * control's dependency properties, take button, progress bar and title to the model, its TBar and
 * its Transition, and hooks speed and property-change notifications. User actions such as take,
 * auto, source picks, effect and speed changes and delegate clicks are not written to the model
 * directly. They are sent as named commands through IShortcutsService, and the resulting model
 * state comes back through the bindings and their change callbacks. Those callbacks update the
 * source combobox, overlay label, OpenGL preview and progress animation between SuspendChanges and
 * ResumeChanges on the model. The source context menu is one static instance shared by every
 * control, with _contextMenuDsk naming the control that opened it until it closes.
 */
using Framework.UI;
using FrameWork.Versions.CLR;
using FrameWork.Versions.Base.CLR;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Column = Components.UI.Switcher.Column;
using Switcher = Components.UI.Switcher.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Framework.UI.Localization;
using Components.UI.Styles;
using Components.UI.Services.Helpers;
using static FrameWork.Data.Switcher.display_settings.Types;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Interaction logic for DSK_Control.xaml
    /// </summary>
    public partial class DSK_Control
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to false; its callback DP_ContentOnlyChanged has an empty body, so a change
        /// triggers no work in this class.
        /// </summary>
        public static readonly DependencyProperty ContentOnlyProperty =
	        DependencyProperty.Register("ContentOnly", typeof (bool), typeof (DSK_Control),
	                                    new PropertyMetadata(false, DP_ContentOnlyChanged));

        /// <summary>
        /// Source combobox
        /// </summary>
        public static readonly DependencyProperty SourceIndexProperty =
            DependencyProperty.Register("SourceIndex", typeof(int), typeof(DSK_Control),
                new PropertyMetadata(-1, DP_SourceIndexChanged));

        /// <summary>
        /// Nullable: null means no colour group is selected, and the callbacks then fall back to
        /// SourceIndex for the combobox selection.
        /// </summary>
        public static readonly DependencyProperty ColorGroupIndexProperty =
            DependencyProperty.Register("ColorGroupIndex", typeof(int?),
            typeof(DSK_Control), new PropertyMetadata(DP_ColorGroupIndexChanged));

        /// <summary>
        /// All rebinding to a new model happens in DP_ModelChanged; setting it through the Model
        /// CLR property also raises _loading for the duration.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(DskModel),
            typeof(DSK_Control), new PropertyMetadata(DP_ModelChanged));
        
        public static readonly DependencyProperty EffectNameProperty =
            DependencyProperty.Register("EffectName", typeof (string), typeof (DSK_Control));

        /// <summary>
        /// Bound one-way to the model's TBar.HasTaken; DP_HasTakenChanged turns each change into
        /// the take toggle's checked state.
        /// </summary>
        public static readonly DependencyProperty HasTakenProperty =
            DependencyProperty.Register("HasTaken", typeof (bool), typeof (DSK_Control), 
            new PropertyMetadata(DP_HasTakenChanged));
        
        public static readonly DependencyProperty OverlayLabelProperty =
            DependencyProperty.Register("OverlayLabel", typeof(string),
            typeof(DSK_Control));

        /// <summary>
        /// Bound to the TBar's ShowProgressIndicator; each change starts or stops the progress
        /// highlight animation through UpdateProgressbarAnimation.
        /// </summary>
        public static readonly DependencyProperty ShowProgressIndicatorProperty =
            DependencyProperty.Register("ShowProgressIndicator", typeof(bool),
            typeof(DSK_Control), new PropertyMetadata(DP_ShowProgressIndicatorChanged));

        /// <summary>
        /// Bound to the model's IsActive; true attaches the OpenGL preview to the live service and
        /// false removes it.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof (bool), typeof (DSK_Control), 
            new PropertyMetadata(false, DP_IsActiveChanged));

        /// <summary>
        /// The element assigned here is hosted inside CompComboGrid by DP_CompComboChanged.
        /// </summary>
        public static readonly DependencyProperty CompComboProperty =
            DependencyProperty.Register("CompCombo",
            typeof(FrameworkElement), typeof(DSK_Control), new PropertyMetadata(DP_CompComboChanged));

        /// <summary>
        /// Two-way bound to the model's Checkerboard; DP_Changed copies each new value into the
        /// preview's window settings for non-background models.
        /// </summary>
        public static readonly DependencyProperty CheckerboardProperty =
            DependencyProperty.Register("Checkerboard",
           typeof(bool), typeof(DSK_Control), new PropertyMetadata(DP_Changed));

        /// <summary>
        /// Plain value with no change callback; FTBClick does not read or write it.
        /// </summary>
        public static readonly DependencyProperty FTBProperty =
            DependencyProperty.Register("FTB",
           typeof(bool), typeof(DSK_Control));

        #endregion Dependency Properties

        /// <summary>
        /// Filled on first use by the ShortcutsService getter.
        /// </summary>
        private IShortcutsService _shortcutsService;
        /// <summary>
        /// Holds the model most recently assigned through DP_ModelChanged, or null after the model
        /// is cleared.
        /// </summary>
        private DskModel _previousModel;
        /// <summary>
        /// Combobox index of the first colour-group item, set in SetupDSKSourcesStatic; colour
        /// group n is selected at this index plus n.
        /// </summary>
        internal int _colorGroupsItemIndex = 0;
        /// <summary>
        /// True only while the Model setter runs SetValue, so CompSelectionChanged ignores
        /// selection changes raised during that rebinding.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Played each time the transition speed changes; stays null when the resource is not
        /// found, and SpeedChanged then does nothing.
        /// </summary>
        private Storyboard _showSpeedStoryboard;

        /// <summary>
        /// Captured once when the type is initialised and shared by every instance for column
        /// lookups.
        /// </summary>
        internal static ColumnList m_ColumnList = Switcher.TheColumnList;

        /// <summary>
        /// Assigned by SpeedComboInitialized when the speed combo raises Initialized; stays null
        /// until then, and UpdateSpeedBinding returns early while it is null.
        /// </summary>
        public SpeedComboControl TransitionSpeedSlider;

        internal int PRESETS_COUNT = 9;

        static DSK_Control()
        {
            // One provider shared by every column-name binding in this class; its ColumnListSource
            // object exposes ColumnList[id] paths.
            _columnListSource = new ObjectDataProvider {ObjectType = typeof (ColumnListSource)};
        }

        public DSK_Control()
        {
            // Named template parts such as DSK_Source_Combobox and openGLPreview exist only after
            // this call, so every step below depends on it.
            InitializeComponent();

            // In the designer, services and sources are not touched at all.
            if (DesignerProperties.GetIsInDesignMode(this)) return;



            // Fills the source combobox once; SetupDSKSourcesStatic returns immediately if the
            // combo already has items.
            SetupDSKSources();
            _showSpeedStoryboard = TryFindResource("ShowSwitcherSpeedTextGrid") as Storyboard;

            // For this product type the delegate button and its eye icon are hidden and the second
            // grid column is removed so the layout closes up.
            if (Access.ProductType() == ProductType.GARDADEX_SWITCHER)
            {
                GardadexGrid.ColumnDefinitions.RemoveAt(1);
                DelegateVisibleButton.Visibility = System.Windows.Visibility.Collapsed;
                DelegateVisibleEyeViewbox.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Dependency Property Callbacks

        /// <summary>
        /// Called synchronously from SetValue on ModelProperty. Old-model handlers are detached
        /// first, then the new model is wired while SuspendChanges and IsLoading are set, so the
        /// callbacks fired by each new binding run against a model that is loading.
        /// </summary>
        private static void DP_ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dsk = d as DSK_Control;

            // Detaching uses the same DependencyPropertyDescriptor and handler as the attach
            // below; otherwise the old transition would keep a reference to this control.
            if (e.OldValue is DskModel)
            {
                // The old model's Speed handler is detached so it no longer starts the storyboard
                // on this control.
                DependencyPropertyDescriptor.FromProperty(DskTransition.SpeedProperty, typeof(DskTransition))
                   .RemoveValueChanged(((DskModel)e.OldValue).Transition, dsk.SpeedChanged);
            }

            // A null new value leaves the control with its handlers detached and the old bindings
            // in place.
            var newModel = e.NewValue as DskModel;

            if (e.OldValue is DskModel)
            {
                DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty, typeof(DskModel))
                    .RemoveValueChanged(e.OldValue, dsk.PresetIndexChanged);
                ((DskModel)e.OldValue).PropertyChanged -= dsk.Model_PropertyChanged;
            }

            dsk._previousModel = newModel;


            if (newModel == null)
                return;

            // The finally block undoes both of these even when a binding throws, so the model is
            // never left suspended or loading.
            newModel.SuspendChanges();
            newModel.IsLoading = true;

            try
            {
                // All model-to-control bindings here are one-way except Checkerboard, which is
                // two-way so the context menu's checkerboard item can write back to the model.
                dsk.SetBinding(HasTakenProperty, new Binding("HasTaken") { Source = newModel.TBar, Mode = BindingMode.OneWay });
                dsk.SetBinding(SourceIndexProperty, new Binding("SourceIndex") { Source = newModel, Mode = BindingMode.OneWay });
                dsk.SetBinding(ColorGroupIndexProperty, new Binding("ColorGroupIndex") { Source = newModel, Mode = BindingMode.OneWay });
                dsk.Take_TGButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("HasTaken") { Source = newModel.TBar, Mode = BindingMode.OneWay });
                dsk.DSK_1_Progress_Copy.SetBinding(RangeBase.ValueProperty, new Binding("Position") { Source = newModel.TBar, Mode = BindingMode.OneWay });
                dsk.SetBinding(EffectNameProperty, new Binding("EffectName") { Source = newModel.Transition, });
                dsk.SetBinding(ShowProgressIndicatorProperty, new Binding("ShowProgressIndicator") { Source = newModel.TBar });
                dsk.TitleTextBlock.SetBinding(TextBlock.TextProperty, new Binding("EffectName") { Source = newModel });
                // Sets the title from the source column for keyers; for background models
                // UpdateTitle returns and the EffectName binding above stays.
                dsk.UpdateTitle();
                dsk.SetBinding(IsActiveProperty, new Binding("IsActive") { Source = newModel });
                dsk.SetBinding(CheckerboardProperty, new Binding("Checkerboard") { Source = newModel, Mode = BindingMode.TwoWay });

                if (e.OldValue is DskModel)
                {
                    DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty, typeof(DskModel))
                        .RemoveValueChanged(e.OldValue, dsk.PresetIndexChanged);
                }
                // Only UpstreamActivated changes are acted on, by Model_PropertyChanged restarting
                // the progress animation.
                newModel.PropertyChanged += dsk.Model_PropertyChanged;

                // SpeedChanged starts the speed storyboard whenever the transition's Speed
                // dependency property changes.
                DependencyPropertyDescriptor.FromProperty(DskTransition.SpeedProperty, typeof(DskTransition))
                    .AddValueChanged(newModel.Transition, dsk.SpeedChanged);
            }
            finally
            {
                newModel.IsLoading = false;
                newModel.ResumeChanges();
            }
        }

        /// <summary>
        /// Re-evaluates the progress highlight because its direction and visibility depend on the
        /// model's UpstreamActivated value.
        /// </summary>
        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UpstreamActivated")
                UpdateProgressbarAnimation(this, Model, ShowProgressIndicator);
        }

        /// <summary>
        /// Rebuilds the speed multibinding so the slider shows the speed for the newly chosen
        /// preset.
        /// </summary>
        private void PresetIndexChanged(object sender, EventArgs e)
        {
            UpdateSpeedBinding(TransitionSpeedSlider, Model);
        }

        /// <summary>
        /// BeginStoryboard runs the storyboard against this control.
        /// </summary>
        private void SpeedChanged(object sender, EventArgs e)
        {
            if (_showSpeedStoryboard != null)
                BeginStoryboard(_showSpeedStoryboard);
        }


        /// <summary>
        /// Control-click causes Delegate/Undelegate to be rolled back if they go through.
        /// </summary>
        private void DelegateClicked(object sender, MouseButtonEventArgs e)
        {
            if (Model == null)
                return;

            // Marked handled only when a model exists, so without a model the mouse event keeps
            // routing.
            e.Handled = true;
            
            ProcessDelegateClick(this);
        }

        /// <summary>
        /// Static so the click handler and external callers share one path; the Delegate instance
        /// method below uses the same modifier test.
        /// </summary>
        public static void ProcessDelegateClick(DSK_Control dsk)
        {
            if (dsk.Model == null) 
                return;

            // Equality means Control alone triggers CommandRollback; Control+Shift, for example,
            // gives DelegateAction.None.
            dsk.Model.Delegate((Keyboard.Modifiers == ModifierKeys.Control)
                ? DelegateAction.CommandRollback : DelegateAction.None);
        }

        /// <summary>
        /// Mirrors TBar.HasTaken onto the take toggle, except for background models, which briefly
        /// show the toggle as checked.
        /// </summary>
        private static void DP_HasTakenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DSK_Control;
            bool newValue = (bool)e.NewValue;

            // Background model: the button is forced checked, then after 130 ms it is reset to the
            // TBar's actual HasTaken. A take that ends with HasTaken false therefore flashes
            // checked for 130 ms before clearing.
            if (control.Model != null && control.Model.IsBackground)
            {
                control.Take_TGButton.IsChecked = true;
                // The deferred action re-reads Model when it runs, so a model cleared within those
                // 130 ms leaves the button as it is.
                DeferredAction.Create(() =>
                {
                    if 
                        (control.Model != null) control.Take_TGButton.IsChecked = control.Model.TBar.HasTaken;
                }).Defer(TimeSpan.FromMilliseconds(130));
            }
            else
            {
                // Non-background models take the bound value directly.
                control.Take_TGButton.IsChecked = newValue;
            }
        }

        #endregion DP Callbacks

        #region Button handlers

        /// <summary>
        /// The PulseButton is unchecked at once so it acts as a momentary button; listeners receive
        /// a new RoutedEventArgs rather than the click's.
        /// </summary>
        private void FTBClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            (sender as PulseButton).IsChecked = false;
            if (FTBPressed != null)
                FTBPressed(this, new RoutedEventArgs());
        }
        public bool FTB
        {
            get { return (bool)GetValue(FTBProperty); }
            set { SetValue(FTBProperty, value); }
        }
        public event RoutedEventHandler FTBPressed;
        public string Title { get; set; }
        /// <summary>
        /// Cut is reported when no model is set.
        /// </summary>
        public eTransitionTypes TransitionType
        {
            get
            {
                return Model == null
                    ? eTransitionTypes.Cut : Model.TransitionType;
            }
        }

       
        public bool ContentOnly
        {
            get { return (bool)GetValue(ContentOnlyProperty); }
            set { SetValue(ContentOnlyProperty, value); }
        }

        /// <summary>
        /// The setter is the only place _loading is raised; bindings or SetValue calls on
        /// ModelProperty bypass it.
        /// </summary>
        public DskModel Model
        {
            get { return (DskModel)GetValue (ModelProperty); }
            set 
            {
                // DP_ModelChanged runs inside SetValue, so _loading covers every selection change
                // raised by the rebinding.
                _loading = true;
                SetValue (ModelProperty, value);
                _loading = false;
            }
        }

        public bool ShowProgressIndicator
        {
            get { return (bool)GetValue(ShowProgressIndicatorProperty); }
            set { SetValue(ShowProgressIndicatorProperty, value); }
        }

        /// <summary>
        /// Resolution is retried on every read until it returns a non-null service, which is then
        /// cached.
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
        /// Null when there is no model, no presets, or PresetIndex is outside the CompPresets
        /// array; for example PresetIndex 3 with two presets gives null.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                if (Model == null)
                    return null;

                // Both bounds are checked so a PresetIndex of -1 or past the end never indexes the
                // array.
                if
                    (Model.CompPresets != null && Model.PresetIndex >= 0 && Model.PresetIndex < Model.CompPresets.Length)
                        return Model.CompPresets[Model.PresetIndex].IconImageSource;

                return null;
            }
        }

        #endregion

        #region Source combo

		/// <summary>
		/// Background models get no source menu.
		/// </summary>
		public void OpenSourcesContextMenu()
		{
			if (Model == null || Model.IsBackground)
				return;

			Show_ContextMenu(this);
		}
		
        /// <summary>
        /// Same as ProcessDelegateClick but without the click handling; Control alone requests
        /// CommandRollback.
        /// </summary>
        public void Delegate()
        {
            if (Model != null)
                Model.Delegate
                    ((Keyboard.Modifiers == ModifierKeys.Control) 
                    ? DelegateAction.CommandRollback : DelegateAction.None);
        }

        public FrameworkElement CompCombo
        {
            get { return (FrameworkElement)GetValue(CompComboProperty); }
            set { SetValue(CompComboProperty, value); }
        }

        public bool Checkerboard
        {
            get { return (bool)GetValue(CheckerboardProperty); }
            set { SetValue(CheckerboardProperty, value); }
        }

        /// <summary>
        /// Null dir_value sends "auto"; any value sends "auto_directional" and passes the bool
        /// along as the command argument.
        /// </summary>
        public void Auto(bool? dir_value = null)
        {
            if (Model == null) return;

            Model.ShortcutsService.TriggerCommand(Model,
                                                  dir_value.HasValue
                                                      ? "auto_directional"
                                                      : "auto",
                                                  dir_value, true);
        }

        public bool BrowseVirtualSets { get; set; }

        /// <summary>
        /// Turns a user pick in the source combobox into a command: a Column tag selects a named
        /// input by Id, a colour source selects a colour group by Index. Items with other tags send
        /// nothing but still refresh the overlay label.
        /// </summary>
        private void DSK_Source_Combobox_SelectedItemChanged(object sender, EventArgs e)
        {
            // The IsChangesLocked test makes the handler return while the model reports its
            // changes locked; DP_SourceIndexChanged and DP_ColorGroupIndexChanged set
            // SelectedIndex between SuspendChanges and ResumeChanges.
            if ((ShortcutsService == null) || (Model == null) || Model.IsChangesLocked ||
                    DesignerProperties.GetIsInDesignMode(this) || DSK_Source_Combobox.SelectedItem == null)
                return;
            var item = DSK_Source_Combobox.SelectedItem;
            if (item != null && item.Tag is Column)
                ShortcutsService.TriggerCommand(Model, "select_named_input", (item.Tag as Column).Id, true);
            else if (item != null && item.Tag is IColorInputSource)
                ShortcutsService.TriggerCommand(Model, "select_color_group", (item.Tag as IColorInputSource).Index, true);

            // The overlay label is refreshed from the model's ColorGroupIndex, which the command
            // above may have changed.
            updateOverlayLabel();
        }

        internal void SetupDSKSources()
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // Passing the field by ref lets the static helper record where the colour-group items
            // begin.
            SetupDSKSourcesStatic(DSK_Source_Combobox, ref _colorGroupsItemIndex, this);
        }

        /// <summary>
        /// Static so other controls can fill their own combos, with shortName, isPip and bufferNum
        /// choosing label length and which sources are allowed. Sources come from SourceHelper;
        /// colour groups are appended after them under a "Follow" category when the "Other"
        /// category contains a source titled black.
        /// </summary>
        public static void SetupDSKSourcesStatic(HierarchicalCombo DSKSourceCombobox, ref int _colorGroupsItemIndex, UserControl control, bool shortName = false, bool isPip = false, int bufferNum = 0)
        {
            // A combo that already has items is left untouched, so repeated calls are cheap and do
            // not duplicate entries.
            if (DSKSourceCombobox.Items.Length > 0) return;

            var connectionService = ServiceResolver.ResolveService<IConnectionsService>();
            // Cleared before filling so no stale index points into the new item list.
            DSKSourceCombobox.SelectedIndex = -1;
            MenuItem colorGroupsCat = null;

            // The first lambda filters sources, the second judges categories, the third supplies
            // header bindings for each kept source.
            var items = SourceHelper.FillHierarchicalComboWithSources(DSKSourceCombobox,
               source =>
               {
                   SourceHelper.FillResult result = new SourceHelper.FillResult();
                   // PiP with buffer 1: non-columns, "Other" columns, and frame buffers or virtual
                   // inputs the version does not support are dropped. Among frame buffers only the
                   // one whose DefShrtName matches "TITLE" ignoring case is kept.
                   if (bufferNum == 1 && isPip)
                   {
                   if (!(source is Interfaces.Entities.IColumn) ||
                   ((!Entities.Versioning.Supports_FrameBuffers && ((Column)source).Type == ColumnType.FrameBuffer) ||
                   (!Entities.Versioning.ReEntrancy_Enabled && ((Column)source).Type == ColumnType.VirtualInput) ||
                   (((Column)source).Type == ColumnType.Other)))
                   {
                       result.Ignore = true;
                   }
                    else
                    {
                        if (((Column)source).Type == ColumnType.FrameBuffer)
                        {
                            var name = ((Column)source).DefShrtName;
                            if (string.Compare("TITLE", name, true) == 0)
                            {
                                result.Ignore = false;
                            }
                            else
                            {
                                result.Ignore = true;
                            }
                        }
                    }
                }
                   else
                   {
                       // Every other case drops non-columns and unsupported frame buffers and
                       // virtual inputs; PiP combos also drop all frame buffers and "Other"
                       // columns.
                       if (!(source is Interfaces.Entities.IColumn) ||
                   ((!Entities.Versioning.Supports_FrameBuffers && ((Column)source).Type == ColumnType.FrameBuffer) ||
                   (!Entities.Versioning.ReEntrancy_Enabled && ((Column)source).Type == ColumnType.VirtualInput) ||
                   (isPip && ((Column)source).Type == ColumnType.FrameBuffer) ||
                   (isPip && ((Column)source).Type == ColumnType.Other)))
                       {
                           result.Ignore = true;
                       }
                   }

                   return result;
               },
               category =>
               {
               // For PiP every category returns true and the "Follow" category is never created,
               // so no colour groups are added.
               if (isPip) return true;
                // Only the "Other" category returns true; it also creates the "Follow" category
                // once, the first time it holds a source titled black ignoring case.
                if (category.Tag is ColumnType && (ColumnType)category.Tag == ColumnType.Other)
                {
                    if (category.Sources.Any(x => string.Compare(x.Title, "black", true) == 0))
                    {
                        if (colorGroupsCat == null)
                            colorGroupsCat = DSKSourceCombobox.AddCategory("Follow");
                    }
                    return true;
                }
                return false;
               },
               (Func<ISource, Dictionary<DependencyProperty, Binding>>)(source => new Dictionary<DependencyProperty, Binding>
                {
                    {HeaderedItemsControl.HeaderProperty, new Binding("ColumnList[" + ((Column)source).Id +
                        (shortName ? "].CustomShortName" : "].CustomLongName"))
                        {
                            // Headers are bindings through the shared provider rather than copied
                            // text, so they follow the column's CustomShortName when shortName is
                            // set, otherwise CustomLongName.
                            Source = _columnListSource
                        }}
                }));

            if (colorGroupsCat != null)
            {
                // ItemsCount is read before the colour items are added, so it becomes the index of
                // the first colour group; with 20 items already present, colour group 2 ends up at
                // index 22.
                _colorGroupsItemIndex = DSKSourceCombobox.ItemsCount;
                foreach (ColorInputSource cgi in ColorGroupInputs.Instance.ColorSources)
                {
                    // Each colour item gets an empty title, the colour as display, and the colour
                    // source object, which the selection handler recognises as IColorInputSource.
                    DSKSourceCombobox.AddMenuItem("", colorGroupsCat, cgi.Color, cgi).IsCheckable = true;
                }
            }

            // Combos whose "inputs" submenu holds more than 16 entries get the grid-style submenu
            // when the control can find that style.
            var m = items.FirstOrDefault(x => string.Compare(x.Header.ToString(), "inputs", true) == 0);
            if (m != null && m.Items.Count > 16)
            {
                var style = control.TryFindResource("MenuItemWithGridSubMenu") as Style;
                if (style != null)
                {
                    m.Style = style;
                }
            }
        }

        /// <summary>
        /// Only TransitionPreset items start a transcode; anything else is ignored.
        /// </summary>
        private void OnTranscodeClicked(object oitem)
        {
            var preset_info = oitem as DskModel.TransitionPreset;
            if (preset_info == null) return;

            preset_info.StartTranscode();
        }
        #endregion

        #region Take - Auto

        /// <summary>
        /// The toggle's own flip is undone by restoring the model's HasTaken; the real state
        /// returns through the HasTaken binding after the "take" command runs.
        /// </summary>
        private void Take_TGButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (ToggleButton)sender;
            e.Handled = true;
            if (Model != null)
                Take_TGButton.IsChecked = Model.TBar.HasTaken;

            if (ShortcutsService != null)
                ShortcutsService.TriggerCommand(Model, "take", null, true);
        }

        /// <summary>
        /// Shift selects "reversed_auto" instead of "auto", and the Alt state is passed as the
        /// command argument; the button is unchecked so it never stays latched.
        /// </summary>
        private void Auto_TGButton_PreviewClick(object sender, RoutedEventArgs e)
        {
            ToggleButton button = (ToggleButton)sender;
            e.Handled = true;
            button.IsChecked = false;

            if (ShortcutsService != null)
                ShortcutsService.TriggerCommand(Model,
                    ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) ?
                         "reversed_auto" :
                         "auto", (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt, true);
        }
        #endregion

        #region SpeedCombo
        /// <summary>
        /// Can run more than once; the handlers below are attached only on the first run, when
        /// TransitionSpeedSlider was still null, while the binding is refreshed on every run.
        /// </summary>
        private void SpeedComboInitialized(object sender, EventArgs e)
        {
            var isnull = TransitionSpeedSlider == null;
            TransitionSpeedSlider = sender as SpeedComboControl;
            UpdateSpeedBinding(TransitionSpeedSlider, Model);
            if (isnull && TransitionSpeedSlider != null)
            {
                // Press and release both rebuild the speed binding, using one handler since both
                // events share the signature.
                TransitionSpeedSlider.PreviewMouseDown += TransitionSpeedSlider_PreviewMouseDown;
                TransitionSpeedSlider.PreviewMouseUp += TransitionSpeedSlider_PreviewMouseDown;
                // A click on any of the combo's toggle buttons brings the effect combo's window
                // back (an event setter cannot sit in a style inside the template).
                TransitionSpeedSlider.AddHandler(System.Windows.Controls.Primitives.ToggleButton.ClickEvent, new RoutedEventHandler((s, ee) => { if (ee.OriginalSource is Styles.OnyxToggleButton) SpeedButtonClicked(s, (EventArgs)ee); }));
            }
        }

        /// <summary>
        /// Rebuilds the binding before and after user interaction so the display follows the model
        /// rather than any local value the interaction set.
        /// </summary>
        private void TransitionSpeedSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            UpdateSpeedBinding(TransitionSpeedSlider, Model);
        }

        private void TransitionSpeedSlider_TimeChanged(object sender, Components.UI.Controls.TimeDisplayChangedEventArgs e)
        {
            var box = sender as SpeedComboControl;
            if (box == null) return;
            // Caps the speed at 30 seconds of displayed time: with DisplayMultiplier 2 and Seconds
            // 20 the product is 40, so Seconds is set to 15 and the change is not sent to the
            // model.
            if (box.Seconds * box.DisplayMultiplier > 30) // 30 seconds max....
            {
                box.Seconds = 30 / box.DisplayMultiplier;
                return;
            }

            // Speed edits reach the model only when it is active.
            if (Model == null || !Model.IsActive) return;
            
            // The new value is written with SetSpeed, then the one-way binding is rebuilt so the
            // box shows the value the model now reports.
            Model.SetSpeed(box.Seconds);
            UpdateSpeedBinding(TransitionSpeedSlider, Model);

            // While a TimeCodeDisplay holds mouse capture, the effect combo's window is not
            // activated.
            if (!(Mouse.Captured is TimeCodeDisplay))
                combo.ActivateWindow();
        }

        /// <summary>
        /// Binds the slider's Seconds one-way to SpeedConverter over four inputs: the model, its
        /// SelectedPreset, that preset's Speed and the transition's Speed. A change to any of these
        /// makes the converter recompute. Each call replaces the previous binding, and it does
        /// nothing when either argument is null.
        /// </summary>
        internal static void UpdateSpeedBinding(SpeedComboControl TransitionSpeedSlider, DskModel Model)
        {
            if (TransitionSpeedSlider == null || Model == null) return;
            MultiBinding mb = new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = SpeedConverter.Instance
            };

            // A pathless binding hands the model itself to the converter as its first value.
            mb.Bindings.Add(new Binding()
            {
                Source = Model
            });
            mb.Bindings.Add(new Binding("SelectedPreset")
            {
                Source = Model
            });
            mb.Bindings.Add(new Binding("SelectedPreset.Speed")
            {
                Source = Model
            });
            mb.Bindings.Add(new Binding("Transition.Speed")
            {
                Source = Model
            });
            TransitionSpeedSlider.SetBinding(SpeedComboControl.SecondsProperty, mb);
        }

        /// <summary>
        /// Sends the speed combo's reverse state as a "toggle_reverse" command; the finally block
        /// resumes changes even on the early return for a missing service.
        /// </summary>
        private void ReversedChanged(object sender, EventArgs e)
        {
            var control = (SpeedComboControl)sender;

            if (Model == null || Model.IsChangesLocked)
                return;

            Model.SuspendChanges();
            try
            {
                if (ShortcutsService == null) return;

                ShortcutsService.TriggerCommand(Model, "toggle_reverse", control.IsReversed, true);
            }
            finally
            {
                Model.ResumeChanges();
            }
        }

        /// <summary>
        /// Same pattern as ReversedChanged, sending the ping-pong state as "toggle_autoreverse".
        /// </summary>
        private void PingPongChanged(object sender, EventArgs e)
        {
            var control = (SpeedComboControl)sender;

            if (Model == null || Model.IsChangesLocked)
                return;

            Model.SuspendChanges();
            try
            {
                if (ShortcutsService == null) return;

                ShortcutsService.TriggerCommand(Model, "toggle_autoreverse", control.IsPingPong, true);
            }
            finally
            {
                Model.ResumeChanges();
            }
        }

        #endregion

        #region positioner dropdown

        private void Positioner_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Model == null) return;

            // Opens the positioner editor at the column number of the model's default source; the
            // editor's binding is applied to the model's PositionIndicator through the callback.
            Model._positioning.ShowEditor(m_ColumnList,
                                          m_ColumnList.GetColumnNumber(
                                              Model.DefaultSource),
                                              Positioner_Button,
                                              bb => Model.SetBinding(DskModel.PositionIndicatorProperty, bb),
                                              _columnListSource,
                                              Model.IsME);
        }

        #endregion

        #region Combo methods
        /// <summary>
        /// Shows the selected colour group's named-input long name over the source combo, or clears
        /// the label when no valid colour group is set.
        /// </summary>
        private void updateOverlayLabel()
        {
            if (Model == null) return;

            // Colour by group index: 0 and 3 use light grey 160, 1 and 2 use near-black 16; the
            // range check below admits only indices under the colour-source count, and any index
            // of 4 or more falls back to the grey.
            Color a = Color.FromRgb(160, 160, 160);
            Color[] colors =
            {
                a, Color.FromRgb(16, 16, 16),
                Color.FromRgb(16, 16, 16), a
            };
            // Null, negative and too-large indices all take the else branch and clear the text.
            if (Model.ColorGroupIndex != null &&
                Model.ColorGroupIndex >= 0 && Model.ColorGroupIndex < ColorGroupInputs.Instance.ColorSources.Length)
            {
                // A binding rather than a copied string, so the label follows renames of that
                // input.
                DSK_Source_Combobox.SetBinding(HierarchicalCombo.OverlayLabelTextProperty,
                    new Binding("ColumnList[" +
                    ColorGroupInputs.Instance.ColorSources[Model.ColorGroupIndex.Value].AvailableNamedInput +
                    "].CustomLongName")
                    {
                        Source = new ObjectDataProvider { ObjectType = typeof(ColumnListSource) }
                    });
                DSK_Source_Combobox.OverlayLabelColor = new SolidColorBrush((int)Model.ColorGroupIndex >= colors.Length
                                                  ? a
                                                  : colors[(int)Model.ColorGroupIndex]);
            }
            else
            {
                DSK_Source_Combobox.OverlayLabelText = "";
            }
        }

        /// <summary>
        /// Moves the combobox selection to match the model and refreshes the preview and title. An
        /// active colour group wins over the source index: with _colorGroupsItemIndex 20 and
        /// ColorGroupIndex 1 the selection becomes 21.
        /// </summary>
        private static void DP_SourceIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DSK_Control)d;
            // With no model set, the callback does nothing.
            if (control.Model == null)
                return;
            control.Model.SuspendChanges();
            try
            {
                if (control.Model.ColorGroupIndex != null)
                {
                    control.DSK_Source_Combobox.SelectedIndex = control._colorGroupsItemIndex +
                                                                (int)control.Model.ColorGroupIndex;
                    control.updateOverlayLabel();
                }
                else
                {
                    // Without a colour group the model's SourceIndex is used directly as the
                    // combobox index.
                    control.DSK_Source_Combobox.SelectedIndex = (int) e.NewValue;
                }

                // row is false here, so a simulated bus column is previewed as itself rather than
                // redirected to its SourceBSwitcherID column.
                control.UpdateOpenGLPreview(control.Model.SourceColumn, false, false);
                // Background models keep the effect-name title binding.
                if (!control.Model.IsBackground)
                    control.UpdateTitle();
            }
            finally
            {
                control.Model.ResumeChanges();
            }
        }

        /// <summary>
        /// Points an OpenGL preview at a column's input. main_switcher defers the work until the
        /// panes service is available and then previews pane 0's preview-row column. With no column
        /// given, the model's SourceIndex is mapped to a column Id, defaulting to "black" when the
        /// index is out of range.
        /// </summary>
        public static void UpdateOpenGLPreview(DskModel model, OpenGLPreview openGLPreview,
             Column column = null, bool main_switcher = false, bool row = true)
        {
            if (main_switcher)
            {
                // The notifier may run on another thread, so the recursive call is marshalled to
                // the UI thread when needed; it passes main_switcher false to avoid registering
                // again.
                ServiceResolver.AddServiceNotifier<ISwitcherPanesCollection>(
                        service =>
                        {
                            Column previewColumn = ColumnList.GetColumnList().GetColumnByColumnIndex(service[0].ColumnIndexOnPreviewRow);
                            NetUtilities.InvokeIfNecessary(() =>
                                UpdateOpenGLPreview(model, openGLPreview, previewColumn, false, false));
                        }
                    );
                return;
            }

            if (column == null)
            {

                var cname = "black";
                if (model.SourceIndex >= 0 && model.SourceIndex < DskModel.SourceComboboxMapping.Length)
                {
                    cname = DskModel.SourceComboboxMapping[model.SourceIndex];
                }
              
                // Column Ids are matched ignoring case; no match leaves the preview unchanged.
                column = m_ColumnList.FirstOrDefault(x => x.Id.Equals(cname, StringComparison.OrdinalIgnoreCase));
            }
            if (column == null)
                return;


            Column mcolumn;
            //lets not unncessarily force busses up unless we need to
            //so if its a bus then try to find SourceBSwitcherID which is the numeric r number channel if one exists
            //and then use that to find out its correct input number
            if (row  &&  column.SwitcherType == SwitcherType.Simulated && column.SimInpData != null
                    && !String.IsNullOrEmpty(column.SimInpData.SourceBSwitcherID) )
            {
                // If the referenced column does not exist, the original column is kept.
                mcolumn = ColumnList.GetColumnList().GetColumnById(column.SimInpData.SourceBSwitcherID);
                if(mcolumn != null) column = mcolumn;
            }

            // Physical columns use the physical video type, simulated ones the clean simulated
            // type; audio is always off for this preview.
            openGLPreview.Input = column.SwitcherInputNumber.Value;
            openGLPreview.AudioType = video_source_type.Types.audio_source_enum.AUDIO_SOURCE_NONE;
            openGLPreview.VideoType = (column.SwitcherType != SwitcherType.Simulated)
                ? OpenGLPreview.VideoSourcePhysical : OpenGLPreview.VideoSourceSimulatedClean;

            // Window settings are applied only when a model is given and the preview already has a
            // video source.
            if (model != null && openGLPreview.VideoSource != null)
            {
                openGLPreview.VideoSource.WindowSettings.HasRolloverCamera = false;
                // Background models lose the rollover gear and keep their checkerboard setting;
                // other models get the model's Checkerboard value.
                if (model.IsBackground)
                {
                    openGLPreview.VideoSource.WindowSettings.HasRolloverGear = false;
                }
                else
                {
                    openGLPreview.VideoSource.WindowSettings.Checkerboard = model.Checkerboard;
                }
            }
        }

        /// <summary>
        /// Instance shortcut that supplies this control's model and preview.
        /// </summary>
        internal void UpdateOpenGLPreview(Column column = null, bool main_switcher = false, bool row = true)
        {
            UpdateOpenGLPreview(Model, openGLPreview, column, main_switcher, row);
        }

        /// <summary>
        /// Keeps the combobox selection in step with ColorGroupIndex; a null index selects
        /// SourceIndex directly, otherwise the colour item at _colorGroupsItemIndex plus the index.
        /// </summary>
        private static void DP_ColorGroupIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DSK_Control)d;
            control.Model.SuspendChanges();
            try
            {
                control.DSK_Source_Combobox.SelectedIndex = control.Model.ColorGroupIndex != null
                ? control._colorGroupsItemIndex + (int)control.Model.ColorGroupIndex
                : control.Model.SourceIndex;
                control.updateOverlayLabel();
            }
            finally
            {
                control.Model.ResumeChanges();
            }
        }
        #endregion Combo Methods

        private static void DP_ContentOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Shared by this control and CompactDSK, each passing its own model; any other element is
        /// animated with no model, so only the visible flag counts.
        /// </summary>
        internal static void DP_ShowProgressIndicatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                if (d is DSK_Control)
                {
                    var dsk = d as DSK_Control;
                    UpdateProgressbarAnimation(dsk, dsk.Model, (bool)e.NewValue);
                    return;
                }
                if (d is CompactDSK)
                {
                    var dsk = d as CompactDSK;
                    UpdateProgressbarAnimation(dsk, dsk.Model, (bool)e.NewValue);
                    return;
                }
            }
            UpdateProgressbarAnimation(d as FrameworkElement, null, (bool)e.NewValue);
        }

        /// <summary>
        /// Shows or hides the moving highlight on the element named DSK_1_Progress_Copy. Missing
        /// pieces (element, storyboard in its template, Animation_Rect) make it return silently.
        /// </summary>
        internal static void UpdateProgressbarAnimation(FrameworkElement dsk, DskModel model, bool visible)
        {
            if (dsk == null)
            {
                return;
            }
            var progress = dsk.FindName("DSK_1_Progress_Copy") as Control;
            if (progress == null)
            {
                return;
            }
            // Outgoing when the model says so or it is upstream-activated as outgoing; this picks
            // the reverse storyboard and mirrors the rectangle.
            bool outgoing = model != null && (model.Outgoing || model.UpstreamActivated == DskModel.UpstreamActivation.Outgoing);
            // An upstream activation keeps the highlight running on non-background models even
            // when the visible flag is false.
            var showing = (model != null && !model.IsBackground && model.UpstreamActivated != DskModel.UpstreamActivation.None);

            var animation = progress.Template.Resources[outgoing ? "AnimateHighlightReverse": "AnimateHighlight"] as Storyboard;
            if (animation == null) return;

            FrameworkElement rect = progress.Template.FindName("Animation_Rect", (FrameworkElement)progress) as FrameworkElement;
            if (rect == null)
            {
                return;
            }

            if (visible | showing)
            {
                // Scale the animation based on progress-display orientation
                rect.Visibility = Visibility.Visible;
                if (rect.LayoutTransform is ScaleTransform)
                    (rect.LayoutTransform as ScaleTransform).ScaleX = outgoing ? -1 : 1;
                else
                    rect.LayoutTransform = new ScaleTransform(outgoing ? -1 : 1, 1);
                // Begin with isControllable true is needed for the later Stop call to halt the
                // storyboard on this element.
                animation.Begin(rect, true);
            }
            else
            {
                rect.Visibility = Visibility.Hidden;
                animation.Stop(rect);
            }
        }

        /// <summary>
        /// Attaches or detaches this control's preview with the live service as IsActive changes;
        /// nothing happens when that service cannot be resolved.
        /// </summary>
        private static void DP_IsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var connectionService = ServiceResolver.ResolveService<ITCHDLiveService>();
            if (connectionService == null) return;
            var active = (bool)e.NewValue;
            var control = d as DSK_Control;
            if (active)
            {
                connectionService.AttachPreviewToOpenGL(control.openGLPreview);
            }
            else
            {
                connectionService.RemovePreviewFromOpenGL(control.openGLPreview);
            }
        }

        /// <summary>
        /// Sets the title to the long name of the source column for non-background models; an
        /// out-of-range SourceIndex or unknown column leaves it empty.
        /// </summary>
        private void UpdateTitle()
        {
            if (Model == null || Model.IsBackground)
                return;

            // Assigning Text locally replaces the EffectName binding set in DP_ModelChanged for
            // this control.
            TitleTextBlock.Text = "";
            if (Model.SourceIndex < 0 || Model.SourceIndex >= DskModel.SourceComboboxMapping.Length)
                return;

            // A keyer's title is its source's long name; the background keeps the effect-name binding.
            TitleTextBlock.Text = m_ColumnList.FirstOrDefault(x => x.Id.Equals(DskModel.SourceComboboxMapping[Model.SourceIndex], StringComparison.OrdinalIgnoreCase))?.CustomLongName;
        }

        /// <summary>
        /// Shared by every instance so all column-name bindings read the same provider.
        /// </summary>
        internal static ObjectDataProvider _columnListSource;
        /// <summary>
        /// Built once, the first time any control opens it, and reused by every control afterwards.
        /// </summary>
        private static ContextMenu _contextMenu;
        /// <summary>
        /// The control that opened the menu; set on each open and cleared on close, so menu clicks
        /// act on that control only.
        /// </summary>
        private static DSK_Control _contextMenuDsk = null;
        private static MenuItem _checkerboardMenuItem;

        /// <summary>
        /// Builds the shared source menu on first use, then on each open retargets it to dsk.
        /// Retargeting covers checkerboard visibility and binding, and the check marks for the
        /// current selection.
        /// </summary>
        private static void Show_ContextMenu(DSK_Control dsk)
        {
            _contextMenuDsk = dsk;

            if (_contextMenu == null)
            {
                _contextMenu = new ContextMenu();
                MenuItem colorGroupsCat = null;
                

                // The filter here drops non-columns and unsupported frame buffers and virtual
                // inputs, with no PiP rules; "Follow" is added once, as in SetupDSKSourcesStatic.
                SourceHelper.FillContextMenuWithSources
                (
                    _contextMenu,
                    SourceMenuItemClickS,
            (source =>
            {
               SourceHelper.FillResult result = new SourceHelper.FillResult();
               if (!(source is Interfaces.Entities.IColumn) ||
               ((!Entities.Versioning.Supports_FrameBuffers && ((Column)source).Type == ColumnType.FrameBuffer) ||
               (!Entities.Versioning.ReEntrancy_Enabled && ((Column)source).Type == ColumnType.VirtualInput))) {
                   result.Ignore = true;
               }
               return result;
            }),
                    (category =>
                    {
                        if (category.Tag is ColumnType && (ColumnType)category.Tag == ColumnType.Other)
                        {
                            if (category.Sources.Any(x => string.Compare(x.Title, "black", true) == 0))
                            {
                                if (colorGroupsCat == null)
                                {
                                    colorGroupsCat = new MenuItem { Header = LocalizedString.GetStringResource("Follow") };
                                    colorGroupsCat.IsChecked = false;
                                    colorGroupsCat.IsCheckable = false;
                                    _contextMenu.Items.Add(colorGroupsCat);
                                }
                            }
                            return true;
                        }
                        return false;
                    }),
        source => (new Dictionary<DependencyProperty, Binding>
                    {
                        {MenuItem.HeaderProperty, new Binding("ColumnList[" + ((Column)source).Id + "].CustomLongName")
                        {
                            Source = _columnListSource
                        }}
                    }).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

                // Colour items carry the colour source as Tag so SourceMenuItemClickS sends a
                // "select_color_group" command for them.
                if (colorGroupsCat != null)
                {
                    foreach (ColorInputSource cgi in ColorGroupInputs.Instance.ColorSources)
                    {
                        var menuItem = new MenuItem {Tag = cgi, Header = new ColorGroupItem {DataContext = cgi.Color}, DataContext = cgi.Color, MinHeight = 25, MinWidth = 67, IsCheckable = true};
                        menuItem.Click += SourceMenuItemClickS;
                        colorGroupsCat.Items.Add(menuItem);
                    }
                }
                // The separator's visibility follows the checkerboard item, so both hide together
                // for background models.
                var separator = new Separator();
                _contextMenu.Items.Add(separator);
                _checkerboardMenuItem = new MenuItem
                {
                    Header = LocalizedString.GetStringResource("Checkerboard"),
                    IsCheckable = true,
                };

                _contextMenu.Items.Add(_checkerboardMenuItem);
                separator.SetBinding(UIElement.VisibilityProperty, new Binding("Visibility") { Source = _checkerboardMenuItem });

                // Removing before adding keeps a single Closed handler attached.
                _contextMenu.Closed -= OnContextMenuClosed;
                _contextMenu.Closed += OnContextMenuClosed;
                var m = _contextMenu.Items
                    .Cast<object>()
                    .FirstOrDefault(x =>
                                    x is MenuItem && string.Compare((x as MenuItem).Header.ToString(), "inputs", true) == 0)
                    as MenuItem;
                // The "inputs" submenu uses the grid style above 12 entries, looked up in the
                // resources of the control that first opens the menu.
                if (m != null && m.Items.Count > 12)
                {
                    var style = dsk.TryFindResource("MenuItemWithGridSubMenu") as Style;
                    if (style != null)
                    {
                        m.Style = style;
                    }
                }
            }

            if (_contextMenu == null) return;

            // Checkerboard is offered only for non-background models and is bound two-way to this
            // opener's Model.Checkerboard, replacing the previous opener's binding.
            _checkerboardMenuItem.Visibility = (dsk.Model != null && !dsk.Model.IsBackground) ? Visibility.Visible : Visibility.Collapsed;
            _checkerboardMenuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding("Model.Checkerboard") { Source = dsk, Mode = BindingMode.TwoWay });

            // ensure menu is checked for appropriate selected input.
            var selectedTag = _contextMenuDsk.DSK_Source_Combobox.SelectedItem == null ? null : _contextMenuDsk.DSK_Source_Combobox.SelectedItem.Tag;
            // Top-level items and their direct children are checked only when their Tag is the
            // very object tagged on the combo's selected item; deeper levels are not visited.
            foreach (var item in _contextMenu.Items)
            {
                if (item is MenuItem && item != _checkerboardMenuItem)
                {
                    (item as MenuItem).IsChecked = (selectedTag != null) && ((item as MenuItem).Tag == selectedTag);
                    foreach (var subitem in (item as MenuItem).Items)
                    {
                        if (subitem is MenuItem)
                        {
                            (subitem as MenuItem).IsChecked = (selectedTag != null) && ((subitem as MenuItem).Tag == selectedTag);
                        }
                    }
                }
            }

            _contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Handles clicks for the shared menu on behalf of the control that opened it; after the
        /// menu has closed, _contextMenuDsk is null and clicks are ignored.
        /// </summary>
        private static void SourceMenuItemClickS(object sender, RoutedEventArgs e)
        {
            if (_contextMenuDsk == null)
                return;

            if ((_contextMenuDsk.ShortcutsService == null) ||
                (_contextMenuDsk.Model == null) || _contextMenuDsk.Model.IsChangesLocked ||
                DesignerProperties.GetIsInDesignMode(_contextMenuDsk))
                return;

            // Same dispatch as the combobox handler: Column tags select a named input, colour
            // sources select a colour group.
            var item = sender as MenuItem;
            if (item != null && item.Tag is Column)
                _contextMenuDsk.ShortcutsService.TriggerCommand(_contextMenuDsk.Model, 
                    "select_named_input", (item.Tag as Column).Id, true);
            else if (item != null && item.Tag is IColorInputSource)
                _contextMenuDsk.ShortcutsService.TriggerCommand(_contextMenuDsk.Model, 
                    "select_color_group", (item.Tag as IColorInputSource).Index, true);

            _contextMenuDsk.updateOverlayLabel();
        }

        private static void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            _contextMenuDsk = null;
        }

        /// <summary>
        /// When the grid already holds a child, the new element is not added and the grid is
        /// emptied instead; a null value also empties it.
        /// </summary>
        private static void DP_CompComboChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // we're a container for a combo
            var control = sender as DSK_Control;
            var newcontent = e.NewValue as FrameworkElement;
            if (newcontent == null || control.CompComboGrid.Children.Count > 0)
            {
                control.CompComboGrid.Children.Clear();
                return;
            }

            control.CompComboGrid.Children.Add(newcontent);
        }

        /// <summary>
        /// Only Checkerboard uses this callback; the value reaches the preview only for
        /// non-background models whose preview has a video source.
        /// </summary>
        private static void DP_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as DSK_Control;
            if (e.Property == CheckerboardProperty && control.Model != null && !control.Model.IsBackground && control.openGLPreview.VideoSource != null)
            {
                control.openGLPreview.VideoSource.WindowSettings.Checkerboard = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// Turns an effect combo pick into a command: index 1 sends "select_fade", any other index
        /// i sends "select_index" with i - 1. Index 3 gives preset 2 and index 0 gives -1; the
        /// shortcut state stores the raw combo index.
        /// </summary>
        private void CompSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while the model reports its changes locked and while the Model setter is
            // rebinding.
            if (Model == null || Model.IsChangesLocked || _loading) return;
            Model.SuspendChanges();
            try
            {
                if (ShortcutsService == null) return;
                
                if (combo.SelectedIndex == 1)
                {
                    Shortcuts.Shortcuts.GetShortcuts().SetState(Model.ParentShortcutsProvider.ShortcutPrefix +
                                                                "_select_fade", null);
                    ShortcutsService.TriggerCommand(Model, "select_fade", null, true);
                }
                else
                {
                    Shortcuts.Shortcuts.GetShortcuts().SetState(Model.ParentShortcutsProvider.ShortcutPrefix +
                                                                "_select_index", combo.SelectedIndex); 
                    ShortcutsService.TriggerCommand(Model, "select_index", combo.SelectedIndex - 1, true);
                }
            }
            catch
            {
            }
            finally
            {
                Model.ResumeChanges();
            }
            // Runs after ResumeChanges so the speed follows the newly selected effect; the early
            // return for a missing service skips it.
            Model.SetSpeed();
            UpdateSpeedBinding(TransitionSpeedSlider, Model);
        }

        #region action types

        /// <summary>
        /// Any action click runs a plain, non-directional auto.
        /// </summary>
        private void ActionClicked(object sender, EventArgs e)
        {
            Auto();
        }

        #endregion

        private void SpeedCombo_LostMouseCapture(object sender, MouseEventArgs e)
        {
            combo.ActivateWindow();
        }

        /// <summary>
        /// Reached from the speed combo's toggle-button click handler, which casts the arguments to
        /// EventArgs so this overload, not the RoutedEventArgs one, is chosen.
        /// </summary>
        private void SpeedButtonClicked(object sender, EventArgs e)
        {
            combo.ActivateWindow();
        }

        /// <summary>
        /// A SwitcherPane is required; its virtual input index picks the shortcut prefix, so 0
        /// triggers "main_delegate_overlays" and 3 triggers "v3_delegate_overlays".
        /// </summary>
        private void DelegateVisibleButtonClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Model.SwitcherPane == null)
                return;

            int virtualInputIndex = Model.SwitcherPane.VirtualInputIndex;
            Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(((virtualInputIndex == 0) ? "main" : string.Format("v{0}", virtualInputIndex)) + "_delegate_overlays");
        }

        /// <summary>
        /// Empty overload; the lambda in SpeedComboInitialized casts its arguments to reach the
        /// EventArgs version instead.
        /// </summary>
        private void SpeedButtonClicked(object sender, RoutedEventArgs e)
        {
        }
    }
}
