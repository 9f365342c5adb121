/*
 * Drives a tabbed WPF panel that configures one switcher source, such as a live input, a DDR, an
 * M/E row, a frame buffer or another column. The constructor reads feature settings into flag
 * properties, and the IsoType and Column dependency properties decide which tabs and expanders are
 * visible. User actions become named shortcuts sent through the shared Shortcuts object, keyed
 * either by SwitcherIoIndex + 1 or by Column.Id. Each load restores the last tab chosen for the
 * column from the session handler and can swallow the mouse-up that followed opening. Auto-color,
 * positioning and tracking state are kept in step between the panel's properties and the bound
 * model objects, with flags that stop the updates from echoing back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.DDR;
using Components.UI.Switcher;
using Components.UI.Styles;
using Components.UI.Services.Helpers;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces.Entities;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Ext;
using Components.UI.Ext.Controls;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.AutoColor;
using Framework.UI.Converters;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using static FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types;
using Components.UI.Switcher.Interfaces.Constants;
using static Components.UI.Switcher.ColumnList;

namespace Components.UI.IsoMonitors
{
    public partial class ConfigPanel : UserControl, INotifyPropertyChanged, IInputConfigPanel
    {
        /// <summary>
        /// Raised only through NotifyPropertyChanged, for the computed PremultipliedAlpha and
        /// SelectedRotation properties when Input changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The flag properties below are assigned only in the constructor and raise no change
        /// notification, so they hold the values read at construction for the whole life of the
        /// panel.
        /// </summary>
        public bool CompWithKeys { get; private set; }

        public bool HasVideoDelay { get; private set; }

        public bool HasMultiCameraAutocolor { get; private set; }

        public bool BordersEdgesAndShadows { get; private set; }

        public bool SupportsFeathering { get; private set; }


        public bool InputTracker_Enabled { get; private set; }

        public bool HasPremultipliedAlphaOption { get; private set; }

        /// <summary>
        /// Both advanced-config flags are assigned only outside design mode, so in the designer
        /// they keep their default of false.
        /// </summary>
        public bool HasAdvancedAspectConfig { get; private set; }

        /// <summary>
        /// True when either the premultiplied-alpha option or the advanced aspect option is on.
        /// </summary>
        public bool HasAdvancedInputConfig { get; private set; }

        public event EventHandler RequestClose;

        /// <summary>
        /// Snapshot of the format combo's selection, taken when its drop-down opens and compared on
        /// close to decide whether a format shortcut must be sent; it is reset to null after each
        /// close.
        /// </summary>
        object m_lastComboSelection = null;
        /// <summary>
        /// StaysOpen value of the enclosing popup, saved while a DDR popup forces it to true and
        /// put back when that popup closes.
        /// </summary>
        bool m_PreviousStaysOpenState = false;
        /// <summary>
        /// Armed by EatAMouseUp and used by the next OnLoaded to capture the mouse and swallow one
        /// mouse-up; cleared once used and on unload.
        /// </summary>
        bool m_EatAMouseUp = false;
        /// <summary>
        /// Blocks a second source manager process while one started here is still running; the
        /// background task that waits for the process clears it.
        /// </summary>
        bool m_IsSourceManagerOpen = false;
        /// <summary>
        /// Makes OnLoaded run ProcessIsoType only on the first load; later IsoType or Column
        /// changes reach ProcessIsoType through the property callbacks instead.
        /// </summary>
        private bool m_loaded = false;
        /// <summary>
        /// Re-entrancy guard between the IsCropOrPositionEnabled property and the Positioning
        /// model, so a change made on one side is not pushed back again from the other.
        /// </summary>
        private bool m_PositionEnabledChanging = false;
        /// <summary>
        /// Images that have reported a size change; the HashSet keeps each image once however often
        /// it resizes.
        /// </summary>
        private HashSet<Image> m_ImagesLoaded = new HashSet<Image>();

        public ConfigPanel()
        {
            // Outside the designer the flags come from the feature settings; inside it they take
            // fixed values.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Opt-in flags like this one turn on only for the text "true" in any letter case;
                // any other value leaves the feature off.
                CompWithKeys = FrameWork.Versions.CLR.Access.Setting("/features/compositions_with_keys").Equals("true", System.StringComparison.OrdinalIgnoreCase);
                // Opt-out flag: only "false" in any letter case turns it off, so any other value,
                // such as "yes", leaves borders, edges and shadows available.
                BordersEdgesAndShadows = !FrameWork.Versions.CLR.Access.Setting("/features/borders_edges_and_shadows").Equals("false", StringComparison.OrdinalIgnoreCase);
                SupportsFeathering = FrameWork.Versions.CLR.Access.Setting("/features/edge_feathering").Equals("true", StringComparison.OrdinalIgnoreCase);

                // Taken from the versioning entity rather than from a feature setting, unlike the
                // flags around it.
                InputTracker_Enabled = Components.UI.Switcher.Entities.Versioning.InputTracker_Enabled;
                HasPremultipliedAlphaOption = FrameWork.Versions.CLR.Access.Setting("/features/pre_multiplied_alpha_option").Equals("true", StringComparison.OrdinalIgnoreCase);
                HasAdvancedAspectConfig = FrameWork.Versions.CLR.Access.Setting("/features/advanced_aspect_configuration").Equals("true", StringComparison.OrdinalIgnoreCase);
                HasAdvancedInputConfig = HasPremultipliedAlphaOption || HasAdvancedAspectConfig;
                // The static string.Equals accepts a null setting and counts it as not "false", so
                // a missing value leaves video delay on; multicamera autocolor below works the
                // same way.
                HasVideoDelay = !string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/video_delay"), "false", StringComparison.OrdinalIgnoreCase);
                HasMultiCameraAutocolor = !string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/multicamera_autocolor"), "false", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                // Designer values turn most features on so that their controls appear in design
                // view.
                CompWithKeys = false;
                BordersEdgesAndShadows = true;
                SupportsFeathering = true;
                InputTracker_Enabled = true;
                HasPremultipliedAlphaOption = true;
                HasVideoDelay = true;
                HasMultiCameraAutocolor = true;
            }

            // The flags are assigned before the XAML is loaded; since they raise no notification,
            // assigning them afterwards would not reach controls already bound to them.
            InitializeComponent();

            // Everything below touches settings, services and named elements, none of which is
            // usable in the designer.
            if(DesignerProperties.GetIsInDesignMode(this))
                return;

            // Unlike the other flags, this comparison is case-sensitive: only the exact lowercase
            // "false" hides the frame sync controls.
            if (FrameWork.Versions.CLR.Access.Setting("/features/frame_sync_combo").Equals("false"))
            {
                Frame_Sync_Combo.Visibility = Visibility.Collapsed;
                FrameSyncInfo.Visibility = Visibility.Collapsed;
                FrameSyncLabel.Visibility = Visibility.Collapsed;
                
                // With the frame sync controls collapsed, the video delay label and slider move
                // into grid columns 0 and 1 so that they fill the freed space.
                Grid.SetColumn(VideoDelayLabel, 0);
                Grid.SetColumn(VideoDelaySlider, 1);
            }
            // The tracking source combo is filled only when the tracker is enabled;
            // SelectTrackingSource and TrackingSourceChanged also return early otherwise, so an
            // empty combo is never read.
            if (Components.UI.Switcher.Entities.Versioning.InputTracker_Enabled)
            {
                // The helper is given three delegates: a filter for each source, a predicate that
                // keeps only categories tagged ColumnType.Source, and a map of bindings for each
                // source item.
                Components.UI.Services.Helpers.SourceHelper.FillHierarchicalComboWithSources(Tracking_Source_Combobox, source =>
                {
                    var fillResult = new SourceHelper.FillResult();
                    // Drops every source that is not an IColumn, any whose title is "black" in any
                    // letter case, and recorded or NDI content columns; the FillResult is returned
                    // either way, with Ignore set for the dropped ones.
                    if (!(source is IColumn) ||
                        source.Title.ToLower().Equals("black") ||
                        source.SourceCategory.Tag.Equals(ColumnType.RecordedContent) ||
                        source.SourceCategory.Tag.Equals(ColumnType.NDIContent))
                        fillResult.Ignore = true;
                    return fillResult;
                }, category => (category.Tag is ColumnType) && (ColumnType)category.Tag == ColumnType.Source, source => new Dictionary<DependencyProperty, Binding>()
                {
                    {
                        HeaderedItemsControl.HeaderProperty,
                        new Binding(string.Format("ColumnList[{0}].CustomLongName", ((Column)source).Id))
                        {
                            // The item header binds to ColumnList[id].CustomLongName through an
                            // ObjectDataProvider that builds a ColumnListSource, so renaming a
                            // column updates its entry in the combo.
                            Source = new ObjectDataProvider {ObjectType = typeof (ColumnListSource)}
                        }
                    }
                });
            }

            // Hands this panel to the record service through a notifier registered with the
            // service resolver, so the service reaches the panel through its InputConfigPanel
            // property.
            Components.UI.Services.Interfaces.Services.ServiceResolver.AddServiceNotifier<IRecordService>(service => 
            {
                service.InputConfigPanel = this;
            });
        }

        /// <summary>
        /// Sets all three auto-color properties as one batch: listening is switched off so that
        /// AutoColorChanged neither writes the config objects nor sends shortcuts while they
        /// change. It finishes with listening on, whatever its state was before.
        /// </summary>
        public void LoadAutocolorValues(bool isEnabled, bool isMulticam, bool isListenOnly)
        {
            m_ListenForAutocolorChanges = false;
            AutoColorIsEnabled = isEnabled;
            AutoColorIsMulticam = isMulticam;
            AutoColorIsListenOnly = isListenOnly;
            m_ListenForAutocolorChanges = true;
        }

        /// <summary>
        /// Must be called before the panel loads: the flag is only acted on in the next OnLoaded,
        /// and OnUnloaded clears it.
        /// </summary>
        public void EatAMouseUp()
        {
            m_EatAMouseUp = true;
        }

        /// <summary>
        /// Selecting a tab after load goes through OnTheTabControlSelectionChanged, so this tab is
        /// also stored as the remembered tab for the column.
        /// </summary>
        public void ShowPositioningTab()
        {
            TheTabControl.SelectedItem = DSKTab;
        }

        /// <summary>
        /// Switches to the PTZ tab and opens its preset section at the same time.
        /// </summary>
        public void ShowPTZPresets()
        {
            TheTabControl.SelectedItem = PTZTab;

            Preset_Expander.IsExpanded = true;
        }

        /// <summary>
        /// Stores the name of the chosen tab per column under "input_config_tab_selection_" plus
        /// Column.Id; OnLoaded reads the same key back through FindName, so the tab names in the
        /// XAML must stay stable.
        /// </summary>
        protected void OnTheTabControlSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Selection changes made while the tab control is normalizing are not user choices and
            // are not stored.
            if (TheTabControl.IsNormalizing)
                return;

            // Only the first added item counts, and only if it is a TabItem; pure removals have no
            // added items and are skipped.
            if (e.AddedItems.Count < 1 || !(e.AddedItems[0] is TabItem)) return;

            if (Column != null)
            {
                //Remember tab for next time
                SessionHandler.GetSessionHandler().SetAttribute("input_config_tab_selection_" + Column.Id, (e.AddedItems[0] as TabItem).Name);
            }
        }

        private void ConfigContinue(Object sender, RoutedEventArgs e)
        {
            // Marked handled so that the routed event stops here; closing the panel is left to
            // whoever subscribed to RequestClose.
            e.Handled = true;
            
            if (RequestClose != null) RequestClose(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns off the shared size scope, drops any mouse capture, and disarms mouse-up
        /// swallowing so that a stale flag cannot carry into the next load.
        /// </summary>
        private void OnUnloaded(object sender, EventArgs e)
        {
            Grid.SetIsSharedSizeScope(TheTabControl, false);
            this.ReleaseMouseCapture();
            m_EatAMouseUp = false;
        }

        private void OnImageSizeChanged(object sender, EventArgs e)
        {
            // The Contains check is redundant with HashSet.Add, which ignores duplicates; the set
            // holds each image once.
            if (!m_ImagesLoaded.Contains(sender as Image))
                m_ImagesLoaded.Add(sender as Image);
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself, marks the mouse-up handled so that it reaches
        /// no control in the panel, and releases the capture taken in OnLoaded.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            MouseUp -= OnMouseUp;
            e.Handled = true;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// A mouse-down before the awaited mouse-up cancels the swallowing: both handlers are
        /// removed, capture is released, and the event stays unhandled so that the new click works
        /// normally.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            MouseUp -= OnMouseUp;
            MouseDown -= OnMouseDown;
            ReleaseMouseCapture();
            e.Handled = false;
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            // The list of external sources is refreshed on every load, not only the first, so the
            // source menu is current each time the panel is shown.
            if (ExternalInputSourceController != null)
            {
                ExternalInputSourceController.RefreshSourceList();
            }

            // The selection handler is detached while the start tab is chosen; otherwise a
            // fallback choice such as InputTab would overwrite the stored preference when the
            // stored tab is hidden.
            TheTabControl.SelectionChanged -= new SelectionChangedEventHandler(OnTheTabControlSelectionChanged);

            FrameworkElement el = null;
            if (Column != null)
            {
                // A stored name that matches no element, or matches something that is not a
                // FrameworkElement, gives null and falls through to the defaults.
                el = this.FindName(SessionHandler.GetSessionHandler().GetAttribute("input_config_tab_selection_" + Column.Id)) as FrameworkElement;
            }
            // A non-null element implies Column was non-null, so Column.Id is safe to read here;
            // the Black column always uses the default tab.
            if (el != null && el.Visibility == Visibility.Visible && Column.Id.FastNotEquals("Black"))
            {
                TheTabControl.SelectedItem = el;
            }
            else
            {
                // Fallback by IsoType: a DDR opens PlaylistTab when IsHLC is true and InputTab
                // otherwise; a frame buffer whose buffer item can be configured opens
                // EditTitleTab; every other case opens InputTab.
                switch (IsoType)
                {
                    case IsoType.Ddr:
                        {
                            TheTabControl.SelectedItem = IsHLC ? PlaylistTab : InputTab;
                            break;
                        }
                    case IsoType.MeRow: TheTabControl.SelectedItem = InputTab; break;
                    case IsoType.FrameBuffer:
                        {
                            if (Column != null && Column.BufferDataItem != null && Column.BufferDataItem.HasConfigure)
                                TheTabControl.SelectedItem = EditTitleTab;
                            else
                                TheTabControl.SelectedItem = InputTab;
                            break;
                        }
                    default: TheTabControl.SelectedItem = InputTab; break;
                }
            }

            // Reattached only after the start tab is set, so from here on only user choices are
            // stored.
            TheTabControl.SelectionChanged += new SelectionChangedEventHandler(OnTheTabControlSelectionChanged);

            // Captures the mouse so that the mouse-up of the click that opened the panel comes
            // here and can be swallowed by OnMouseUp.
            if (m_EatAMouseUp)
            {
                CaptureMouse();
                // Removing before adding leaves exactly one subscription of each handler, even if
                // an earlier load left them attached.
                MouseUp -= OnMouseUp;
                MouseUp += OnMouseUp;
                MouseDown -= OnMouseDown;
                MouseDown += OnMouseDown;
                m_EatAMouseUp = false;
            }

            // The code below runs once per instance; later loads stop here.
            if (m_loaded)
                return;

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Applies tab and expander visibility for the current IsoType before the flag marks
            // the panel as loaded.
            ProcessIsoType();

            m_loaded = true;
        }

        /// <summary>
        /// Sends the user's choice as the shortcut "input{N}_video_source" with a source_name
        /// argument, then tells the PTZ camera, if any, about the new source.
        /// </summary>
        private void OnVideoSourceChangedByUser(object sender, EventArgs e)
        {
            var cb = sender as ExtSourcesMenu;
            if (cb == null || cb.SelectedItem == null) return;

            var selected = cb.SelectedItem as ExternalSourceModel;
            if (selected == null) return;

            // N is SwitcherIoIndex + 1, so index 0 gives "input1_video_source"; with the default
            // index of -1 the name becomes "input0_video_source".
            var shortcutName = string.Format("input{0}{1}", SwitcherIoIndex + 1, "_video_source");
            var shortcutArgs = new ShortcutEventArgs();
            shortcutArgs.SetValue("source_name", selected.Name);

            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, shortcutArgs);
            if (PTZPresetsGrid.Camera != null)
            { 
                // The model is passed through an "as" cast, so the camera gets null when the
                // selected model is not an IRemoteSource.
                PTZPresetsGrid.Camera.NotifyNDISourceChanged(selected as IRemoteSource, false);
            }
        }

        /// <summary>
        /// The snapshot is taken from ExtVideoFormatCombo and only when the sender has a selection;
        /// otherwise it stays null from the last close.
        /// </summary>
        private void OnFormatComboBoxDropDownOpened(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null || cb.SelectedItem == null) return;
            m_lastComboSelection = ExtVideoFormatCombo.SelectedItem;
        }

        private void OnFormatComboBoxDropDownClosed(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null || cb.SelectedItem == null) return;

            // Reference comparison: opening and closing the list on the same item sends nothing.
            // format_name is the item cast to string, so an item that is not a string sends null.
            if (m_lastComboSelection != cb.SelectedItem && cb.SelectedItem != null)
            {
                var shortcutName = string.Format("input{0}{1}", SwitcherIoIndex + 1, "_video_format");
                var shortcutArgs = new ShortcutEventArgs();
                shortcutArgs.SetValue("format_name", cb.SelectedItem as string);
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, shortcutArgs);
            }
            
            // Cleared after every close so that the next comparison needs a fresh snapshot from
            // the next opening.
            m_lastComboSelection = null;
        }

        /// <summary>
        /// Refreshes the list each time the drop-down opens, so sources added since load show up.
        /// </summary>
        private void OnSourcesDropDownOpened(object sender, EventArgs e)
        {
            if (ExternalInputSourceController != null)
            {
                ExternalInputSourceController.RefreshSourceList();
            }
        }

        /// <summary>
        /// Closes the panel first, then opens the source's web control address in the default
        /// handler through a deferred call.
        /// </summary>
        private void OnWebControlClicked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            var model = element?.DataContext as ExternalSourceModel;
            if (model != null)
            {
                if (RequestClose != null) RequestClose(this, EventArgs.Empty);
                // The address is read again from the DataContext inside the deferred call, so it
                // reflects the model at the time the call runs.
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    var address = (element?.DataContext as ExternalSourceModel)?.WebControlUrl;
                    try
                    {
                        Uri uri;
                        if (!Uri.TryCreate(address, UriKind.Absolute, out uri) ||
                            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                        {
                            NotificationSystem.Instance.AddMessage("Unable to open address: " + address);
                            return;
                        }
                        Process.Start(uri.AbsoluteUri);
                    }
                    catch
                    {
                        NotificationSystem.Instance.AddMessage("Unable to open address: " + address);
                    }
                });
            }
        }

        /// <summary>
        /// Keeps the enclosing PopupNonTopmost open while a DDR popup is showing and saves its old
        /// StaysOpen value. Opening twice without a close in between would overwrite the saved
        /// value with true.
        /// </summary>
        private void OnDdrPopupOpening(object sender, EventArgs e)
        {
            // The parent search needs an exact type match, so a popup of a derived type is not
            // found and the method returns early.
            var popup = this.FindSpecificParent<PopupNonTopmost>(this);
            if (popup == null) return;
            m_PreviousStaysOpenState = popup.StaysOpen;
            popup.StaysOpen = true;
        }

        /// <summary>
        /// Puts back the StaysOpen value saved by OnDdrPopupOpening; both handlers must find the
        /// same popup for the pair to balance.
        /// </summary>
        private void OnDdrPopupClosing(object sender, EventArgs e)
        {
            var popup = this.FindSpecificParent<PopupNonTopmost>(this);
            if (popup == null) return;
            popup.StaysOpen = m_PreviousStaysOpenState;
        }

        private void OnExtInputVideoFormatComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #region auto color

        /// <summary>
        /// False only inside LoadAutocolorValues, while the three auto-color properties are loaded
        /// together.
        /// </summary>
        private bool m_ListenForAutocolorChanges = true;

        /// <summary>
        /// The three auto-color properties share the AutoColorChanged callback and all default to
        /// false.
        /// </summary>
        public static readonly DependencyProperty AutoColorIsListenOnlyProperty =
            DependencyProperty.Register("AutoColorIsListenOnly",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false, AutoColorChanged));

        public static readonly DependencyProperty AutoColorIsMulticamProperty =
            DependencyProperty.Register("AutoColorIsMulticam",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false, AutoColorChanged));

        public static readonly DependencyProperty AutoColorIsEnabledProperty =
            DependencyProperty.Register("AutoColorIsEnabled",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false, AutoColorChanged));

        /// <summary>
        /// Forwards a change of one auto-color property to both config objects, A and B, when
        /// present, and sends a per-column shortcut carrying the new value.
        /// </summary>
        private static void AutoColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var cp = o as ConfigPanel;
            if (cp == null && e.NewValue != null) return;

            // Changes made by LoadAutocolorValues stop here, so loaded values are not written back
            // or sent as shortcuts.
            if (!cp.m_ListenForAutocolorChanges) return;

            // A value that is not a bool counts as false.
            bool enabled = e.NewValue is bool && (bool)e.NewValue;

            // forward the changes to the config structure and notify VE
            switch (e.Property.Name)
            {
                // Enabling or disabling writes all three fields, with multicam and listen-only
                // gated by the enabled state. Example: with Multicam true and ListenOnly false,
                // enabling gives true/true/false and disabling gives false/false/false. The
                // properties keep their values, so enabling again restores multicam.
                case "AutoColorIsEnabled":
                    if (cp?.InputAutoColorConfig != null)
                    {
                        cp.InputAutoColorConfig.IsEnabled = enabled;
                        cp.InputAutoColorConfig.Multicam = enabled && cp.AutoColorIsMulticam;
                        cp.InputAutoColorConfig.IsListenOnly = enabled && cp.AutoColorIsListenOnly;
                    }
                    if (cp?.InputAutoColorConfigB != null)
                    {
                        cp.InputAutoColorConfigB.IsEnabled = enabled;
                        cp.InputAutoColorConfigB.Multicam = enabled && cp.AutoColorIsMulticam;
                        cp.InputAutoColorConfigB.IsListenOnly = enabled && cp.AutoColorIsListenOnly;
                    }

                    // Shortcut names are built from the column id, for example
                    // "Input1_autocolor_is_enabled" for an id of "Input1".
                    if (cp?.Column != null)
                    {
                        var shortcutName = cp.Column.Id + "_autocolor_is_enabled";
                        Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, enabled);
                    }

                    break;

                // Multicam and listen-only are written directly, without checking the current
                // enabled state; only an enabled change applies that gate.
                case "AutoColorIsMulticam":
                    // handle multicam on/off
                    if (cp?.InputAutoColorConfig != null)
                    {
                        cp.InputAutoColorConfig.Multicam = enabled;
                    }
                    if (cp?.InputAutoColorConfigB != null)
                    {
                        cp.InputAutoColorConfigB.Multicam = enabled;
                    }
                    if (cp?.Column != null)
                    {
                        var shortcutName = cp.Column.Id + "_autocolor_multicam_is_enabled";
                        Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, enabled);
                    }

                    break;

                case "AutoColorIsListenOnly":
                    // handle listen only on/off
                    if (cp?.InputAutoColorConfig != null)
                    {
                        cp.InputAutoColorConfig.IsListenOnly = enabled;
                    }
                    if (cp?.InputAutoColorConfigB != null)
                    {
                        cp.InputAutoColorConfigB.IsListenOnly = enabled;
                    }
                    if (cp?.Column != null)
                    {
                        string shortcutName = cp.Column.Id + "_autocolor_listen_only_is_enabled";
                        Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, enabled);
                    }

                    break;
            }
        }
        #endregion

        /// <summary>
        /// A new IsoType re-runs the full visibility pass for tabs and expanders.
        /// </summary>
        private static void IsoTypeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var cp = o as ConfigPanel;
            if (cp != null) cp.ProcessIsoType();
        }

        /// <summary>
        /// PremultipliedAlpha and SelectedRotation are computed from Input, so their bindings must
        /// be told to query them again when Input changes.
        /// </summary>
        private static void InputChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var cp = o as ConfigPanel;
            cp.NotifyPropertyChanged("PremultipliedAlpha");
            cp.NotifyPropertyChanged("SelectedRotation");
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Shared callback for the Column, Positioning and ExternalInputSourceController
        /// properties; a Column change re-runs ProcessIsoType, a Positioning change moves the model
        /// subscription, and a controller change does nothing here.
        /// </summary>
        private static void DP_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var cp = o as ConfigPanel;
            if (cp == null) return;

            if (e.Property == ColumnProperty)
            {
                cp.ProcessIsoType();
                return;
            }

            if (e.Property == PositioningProperty)
            {
                cp.SetupPositioning(e.OldValue as IPositioning, e.NewValue as IPositioning);
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old model to the new one, so only the
        /// current model drives this panel. Both models are cast to INotifyPropertyChanged, so a
        /// model that does not implement it throws InvalidCastException.
        /// </summary>
        private void SetupPositioning(IPositioning oldModel, IPositioning newModel)
        {
            if (oldModel != null)
            {
                ((INotifyPropertyChanged)oldModel).PropertyChanged -= DskModel_PropertyChanged;
            }

            if (newModel != null)
            {
                ((INotifyPropertyChanged)newModel).PropertyChanged += DskModel_PropertyChanged;
                // The panel flag starts as crop OR positioning enabled; it reads Positioning,
                // which already holds newModel when the callback runs.
                IsCropOrPositionEnabled = Positioning.IsCropEnabled || Positioning.IsPositioningEnabled;
            }

            // Runs for a null model too; SelectTrackingSource returns early in that case.
            SelectTrackingSource();
        }

        /// <summary>
        /// Handles model changes: a TrackingSource change re-selects the combo, and a change to
        /// either enabled flag brings the combined flag and the panel's checkbox property into
        /// line.
        /// </summary>
        private void DskModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TrackingSource")
            {
                SelectTrackingSource();
                return;
            }

            if (e.PropertyName == "IsPositioningEnabled" || e.PropertyName == "IsCropEnabled")
            {
                // Skips notifications caused by this handler's own write below or by
                // OnPositioEnablednChanged.
                if (m_PositionEnabledChanging) return;

                m_PositionEnabledChanging = true;
                // Reading the combined flag and writing it back brings crop and positioning to the
                // same value in the model; the result is then mirrored into
                // IsCropOrPositionEnabled.
                var enabled = Positioning.IsPositionAndCropEnabled;
                Positioning.IsPositionAndCropEnabled = enabled;
                IsCropOrPositionEnabled = enabled;
                m_PositionEnabledChanging = false;
            }
        }

        /// <summary>
        /// Pushes the panel's checkbox value into the model; the guard makes
        /// DskModel_PropertyChanged ignore the notifications this write causes.
        /// </summary>
        private static void OnPositioEnablednChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var cp = sender as ConfigPanel;
            if (cp == null || cp.Positioning == null) return;

            var enabled = cp.IsCropOrPositionEnabled;
            cp.m_PositionEnabledChanging = true;
            cp.Positioning.IsPositionAndCropEnabled = enabled;
            cp.m_PositionEnabledChanging = false;
        }

        /// <summary>
        /// Checks the combo item whose column index equals Positioning.TrackingSource and selects
        /// it.
        /// </summary>
        private void SelectTrackingSource()
        {
            if (!Components.UI.Switcher.Entities.Versioning.InputTracker_Enabled) return;
            if (Positioning == null) return;

            // Items before the match are unchecked and items after it are left as they are. With
            // no match, for example TrackingSource -1, every item is unchecked and SelectedIndex
            // keeps its old value.
            for (var i = 0; i < Tracking_Source_Combobox.Items.Length; i++)
            {
                var column = Tracking_Source_Combobox.Items[i].Tag as Column;
                if (column != null && column.ColumnIndex == Positioning.TrackingSource)
                {
                    Tracking_Source_Combobox.SelectedIndex = i;
                    Tracking_Source_Combobox.Items[i].IsChecked = true;
                    return;
                }

                Tracking_Source_Combobox.Items[i].IsChecked = false;
            }
        }

        /// <summary>
        /// IsMeRow and IsBlack are set by ProcessIsoType from the IsoType and the column id.
        /// </summary>
        public static readonly DependencyProperty IsMeRowProperty =
            DependencyProperty.Register("IsMeRow",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsBlackProperty =
            DependencyProperty.Register("IsBlack",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Its callback copies every change into the model's combined crop-and-position flag.
        /// </summary>
        public static readonly DependencyProperty IsCropOrPositionEnabledProperty =
            DependencyProperty.Register("IsCropOrPositionEnabled",
                                        typeof(bool),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(false, OnPositioEnablednChanged));

        public static readonly DependencyProperty SwitcherAlphaMatteTextProperty =
            DependencyProperty.Register("SwitcherAlphaMatteText",
                                        typeof(string),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SwitcherIoNameProperty =
            DependencyProperty.Register("SwitcherIoName",
                                        typeof(string),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(""));

        public string SwitcherIoName
        {
            get { return (string)GetValue(SwitcherIoNameProperty); }
            set { SetValue(SwitcherIoNameProperty, value); }
        }

        /// <summary>
        /// Zero-based index; every shortcut name adds 1, so index 2 gives "input3_…".
        /// </summary>
        public static readonly DependencyProperty SwitcherIoIndexProperty =
            DependencyProperty.Register("SwitcherIoIndex",
                                        typeof(int),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(-1));

        public int SwitcherIoIndex
        {
            get { return (int)GetValue(SwitcherIoIndexProperty); }
            set { SetValue(SwitcherIoIndexProperty, value); }
        }

        /// <summary>
        /// Defaults to Unknown, which takes the fallback branches in ProcessIsoType and OnLoaded.
        /// </summary>
        public static readonly DependencyProperty IsoTypeProperty =
            DependencyProperty.Register("IsoType",
                                        typeof(IsoType),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(IsoType.Unknown, IsoTypeChanged));

        public IsoType IsoType
        {
            get { return (IsoType)GetValue(IsoTypeProperty); }
            set { SetValue(IsoTypeProperty, value); }
        }

        public static readonly DependencyProperty InputProperty =
            DependencyProperty.Register("Input",
                                        typeof(IInput),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(null, InputChanged));

        public static readonly DependencyProperty SwitcherPhysicalInputNumberProperty =
            DependencyProperty.Register("SwitcherPhysicalInputNumber",
                                        typeof(int),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(-1));

        public int SwitcherPhysicalInputNumber
        {
            get { return (int)GetValue(SwitcherPhysicalInputNumberProperty); }
            set { SetValue(SwitcherPhysicalInputNumberProperty, value); }
        }

        public static readonly DependencyProperty ExternalInputSourceControllerProperty =
            DependencyProperty.Register("ExternalInputSourceController",
                                        typeof(ExternalInputSourceController),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(null, DP_Changed));

        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.Register("Column",
                                        typeof(Column),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(null, DP_Changed));

        /// <summary>
        /// InputAutoColorConfig and InputAutoColorConfigB are written together by AutoColorChanged;
        /// either may be null and is then skipped.
        /// </summary>
        public static readonly DependencyProperty InputAutoColorConfigProperty =
            DependencyProperty.Register("InputAutoColorConfig",
                                        typeof(InputAutoColorConfig),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty InputAutoColorConfigBProperty =
            DependencyProperty.Register("InputAutoColorConfigB",
                                        typeof(InputAutoColorConfig),
                                        typeof(ConfigPanel),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// The metadata gives only a callback, so the default value is null.
        /// </summary>
        public static readonly DependencyProperty PositioningProperty =
            DependencyProperty.Register("Positioning",
                                        typeof(IPositioning),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata(DP_Changed));

        public static readonly DependencyProperty PositioningTabTitleProperty =
            DependencyProperty.Register("PositioningTabTitle",
                                        typeof(string),
                                        typeof(ConfigPanel),
                                        new PropertyMetadata("Positioning"));

        /// <summary>
        /// Six rotation and flip choices, each pairing a localized label with a rotation_type;
        /// SelectedRotation picks an entry by comparing Mode.
        /// </summary>
        private List<RotationMode> _RotationModes = new List<RotationMode>()
        {
            new RotationMode(LocalizedString.GetStringResource("ZeroDegrees"), rotation_type.zero_degrees),
            new RotationMode(LocalizedString.GetStringResource("NinetyDegrees"), rotation_type.ninety_degrees),
            new RotationMode(LocalizedString.GetStringResource("OneHundredandEightyDegrees"), rotation_type.one_hundred_and_eighty_degrees),
            new RotationMode(LocalizedString.GetStringResource("TwoHundredandSeventyDegrees"), rotation_type.two_hundred_and_seventy_degrees),
            new RotationMode(LocalizedString.GetStringResource("FlipHorizontal"), rotation_type.rotation_type_flip_horizontal),
            new RotationMode(LocalizedString.GetStringResource("FlipVertical"), rotation_type.rotation_type_flip_vertical)
        };

        /// <summary>
        /// Returns the same list instance every time, so bindings see one collection.
        /// </summary>
        public List<RotationMode> RotationModes
        {
            get { return _RotationModes; }
        }

        public Procamp2 ProcampControl
        {
            get { return TheProcampControl; }
        }
        public LiveMatte2 LiveMatteControl
        {
            get { return TheLivematteControl; }
        }
        public Crop2 CropControl
        {
            get { return TheCropControl; }
        }
        public Tracker TrackerControl
        {
            get { return TheTrackerControl; }
        }
        public HotSpots HotSpotsControl
        {
            get { return TheHotSpotsControl; }
        }

        public IInput Input
        {
            get { return (IInput)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public ExternalInputSourceController ExternalInputSourceController
        {
            get { return (ExternalInputSourceController)GetValue(ExternalInputSourceControllerProperty); }
            set { SetValue(ExternalInputSourceControllerProperty, value); }
        }

        public Column Column
        {
            get { return (Column)GetValue(ColumnProperty); }
            set { SetValue(ColumnProperty, value); }
        }

        /// <summary>
        /// Evaluated on each access from Access.ProductType rather than cached.
        /// </summary>
        public bool IsHLC
        {
            get
            {
                return Access.ProductType() == ProductType.HLC;
            }
        }

        public InputAutoColorConfig InputAutoColorConfig
        {
            get { return (InputAutoColorConfig)GetValue(InputAutoColorConfigProperty); }
            set { SetValue(InputAutoColorConfigProperty, value); }
        }

        public InputAutoColorConfig InputAutoColorConfigB
        {
            get { return (InputAutoColorConfig)GetValue(InputAutoColorConfigBProperty); }
            set { SetValue(InputAutoColorConfigBProperty, value); }
        }

        public bool AutoColorIsEnabled
        {
            get { return (bool)GetValue(AutoColorIsEnabledProperty); }
            set { SetValue(AutoColorIsEnabledProperty, value); }
        }

        public bool AutoColorIsMulticam
        {
            get { return (bool)GetValue(AutoColorIsMulticamProperty); }
            set { SetValue(AutoColorIsMulticamProperty, value); }
        }

        public bool AutoColorIsListenOnly
        {
            get { return (bool)GetValue(AutoColorIsListenOnlyProperty); }
            set { SetValue(AutoColorIsListenOnlyProperty, value); }
        }

        public string SwitcherAlphaMatteText
        {
            get { return (string)GetValue(SwitcherAlphaMatteTextProperty); }
            set { SetValue(SwitcherAlphaMatteTextProperty, value); }
        }

        public bool IsMeRow
        {
            get { return (bool)GetValue(IsMeRowProperty); }
            set { SetValue(IsMeRowProperty, value); }
        }

        public bool IsBlack
        {
            get { return (bool)GetValue(IsBlackProperty); }
            set { SetValue(IsBlackProperty, value); }
        }

        public bool IsCropOrPositionEnabled
        {
            get { return (bool)GetValue(IsCropOrPositionEnabledProperty); }
            set { SetValue(IsCropOrPositionEnabledProperty, value); }
        }

        public IPositioning Positioning
        {
            get { return (IPositioning)GetValue(PositioningProperty); }
            set { SetValue(PositioningProperty, value); }
        }

        public string PositioningTabTitle
        {
            get { return (string)GetValue(PositioningTabTitleProperty); }
            set { SetValue(PositioningTabTitleProperty, value); }
        }

        /// <summary>
        /// For DDR columns the rotation comes from the physical input at DdrSourceA; for other
        /// columns it comes from Input.Transform.
        /// </summary>
        public RotationMode SelectedRotation
        {
            get
            {
                if (Column != null && Column.Type == ColumnType.Ddr)
                {
                    if (Column.DdrSourceA != null)
                    {
                        // The index must lie in [0, PhysicalInputs.Count); for example a value of
                        // 3 with two physical inputs falls through to zero degrees, and a DDR
                        // column never falls back to Input.
                        if (Column.DdrSourceA.Value >= 0)
                        {
                            if (Column.DdrSourceA.Value < InputSettings.PhysicalInputs.Count)
                            {
                                return _RotationModes.Where(
                                    m =>
                                    m.Mode ==
                                    InputSettings.PhysicalInputs[Column.DdrSourceA.Value].Transform.Rotation).First();
                            }
                        }
                    }
                }
                else if (Input != null && Input.Transform != null)
                {
                    return _RotationModes.Where(m => m.Mode == Input.Transform.Rotation).First();
                }

                // Fallback when nothing applies: the zero-degree entry.
                return _RotationModes.Where(m => m.Mode == rotation_type.zero_degrees).First();
            }
            // Raises no PropertyChanged; bindings only refresh when Input changes.
            set
            {
                // For a DDR both sources A and B get the rotation, each checked separately and
                // skipped if its index is out of range or its Transform is null; the getter reads
                // only A.
                if (Column != null && Column.Type == ColumnType.Ddr)
                {
                    if (Column.DdrSourceA != null)
                    {
                        if (Column.DdrSourceA.Value >= 0)
                        {
                            if (Column.DdrSourceA.Value < InputSettings.PhysicalInputs.Count)
                            {
                                if (InputSettings.PhysicalInputs[Column.DdrSourceA.Value].Transform != null)
                                {
                                    InputSettings.PhysicalInputs[Column.DdrSourceA.Value].Transform.Rotation =
                                        value.Mode;
                                }
                            }
                        }
                    }

                    if (Column.DdrSourceB != null)
                    {
                        if (Column.DdrSourceB.Value >= 0)
                        {
                            if (Column.DdrSourceB.Value < InputSettings.PhysicalInputs.Count)
                            {
                                if (InputSettings.PhysicalInputs[Column.DdrSourceB.Value].Transform != null)
                                {
                                    InputSettings.PhysicalInputs[Column.DdrSourceB.Value].Transform.Rotation = value.Mode;
                                }
                            }
                        }
                    }
                }
                else if (Input != null && Input.Transform != null)
                {
                    Input.Transform.Rotation = value.Mode;
                }
            }
        }

        /// <summary>
        /// Same source rules as SelectedRotation: DdrSourceA's physical input for DDR columns,
        /// Input otherwise, false when neither applies.
        /// </summary>
        public bool PremultipliedAlpha
        {
            get
            {
                if (Column != null && Column.Type == ColumnType.Ddr)
                {
                    if (Column.DdrSourceA != null)
                    {
                        if (Column.DdrSourceA.Value >= 0)
                        {
                            if (Column.DdrSourceA.Value < InputSettings.PhysicalInputs.Count)
                            {
                                return InputSettings.PhysicalInputs[Column.DdrSourceA.Value].PremultipliedAlpha;
                            }
                        }
                    }
                }
                else if (Input != null)
                {
                    return Input.PremultipliedAlpha;
                }

                return false;
            }
            set
            {
                // Writes A and B so that both DDR sources share the setting; the getter reads only
                // A.
                if (Column != null && Column.Type == ColumnType.Ddr)
                {
                    if (Column.DdrSourceA != null)
                    {
                        if (Column.DdrSourceA.Value >= 0)
                        {
                            if (Column.DdrSourceA.Value < InputSettings.PhysicalInputs.Count)
                            {
                                InputSettings.PhysicalInputs[Column.DdrSourceA.Value].PremultipliedAlpha = value;
                            }
                        }
                    }

                    if (Column.DdrSourceB != null)
                    {
                        if (Column.DdrSourceB.Value >= 0)
                        {
                            if (Column.DdrSourceB.Value < InputSettings.PhysicalInputs.Count)
                            {
                                InputSettings.PhysicalInputs[Column.DdrSourceB.Value].PremultipliedAlpha = value;
                            }
                        }
                    }
                }
                else if (Input != null)
                {
                    Input.PremultipliedAlpha = value;
                }
            }
        }

        /// <summary>
        /// Network output clone lists, assigned from outside; the explicit interface members below
        /// return these same lists as non-generic IList, null if unset.
        /// </summary>
        public List<Framework.UI.Video.Network.Output.Output> NetoutInputClones { get; set; }

        public List<Framework.UI.Video.Network.Output.Output> NetoutDDRClones { get; set; }

        IList IInputConfigPanel.NetoutInputClones
        {
            get { return NetoutInputClones; }
        }

        IList IInputConfigPanel.NetoutDDRClones
        {
            get { return NetoutDDRClones; }
        }

        /// <summary>
        /// Stores the chosen column's ColumnIndex as the model's tracking source; no selection, or
        /// an item without a Column tag, stores -1.
        /// </summary>
        private void TrackingSourceChanged(object sender, EventArgs e)
        {
            if (!Components.UI.Switcher.Entities.Versioning.InputTracker_Enabled) return;
            if (Positioning == null) return;
            var combo = sender as HierarchicalCombo;
            if (combo == null || combo.SelectedItem == null)
            {
                Positioning.TrackingSource = -1;
                return;
            }

            var selectedColumn = combo.SelectedItem.Tag as Column;
            if (selectedColumn == null)
            {
                Positioning.TrackingSource = -1;
            }
            else
            {
                Positioning.TrackingSource = selectedColumn.ColumnIndex;
            }
        }

        /// <summary>
        /// Sets tab and expander visibility and the IsMeRow and IsBlack flags from IsoType, the
        /// column and feature settings; it can run many times, so each branch sets both states.
        /// </summary>
        private void ProcessIsoType()
        {
            if (IsoType != IsoType.Input)
            {
                Source_Expander.Visibility = Visibility.Collapsed;
            }
            else
            {
                Source_Expander.Visibility = Visibility.Visible;
            }

            // The playlist tab appears only for DDR or silent DDR on an HLC product.
            if (IsoType == IsoType.Ddr || IsoType == IsoType.SilentDdr)
            {
                PlaylistTab.Visibility = IsHLC ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                PlaylistTab.Visibility = Visibility.Collapsed;
            }

            IsMeRow = IsoType == IsoType.MeRow;
            // Live matte is hidden when its setting is "false" in any letter case, or for an M/E
            // row unless reentrancy is exactly "true"; string.Compare here is case-sensitive, so
            // "True" still hides it.
            if (string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/livematte"), "false", StringComparison.OrdinalIgnoreCase) ||
                (IsoType == IsoType.MeRow && string.Compare(FrameWork.Versions.CLR.Access.Setting("/features/reentrancy"), "true") != 0))
            {
                LiveMatte_Expander.Visibility = Visibility.Collapsed;
            }
            else
            {
                LiveMatte_Expander.Visibility = Visibility.Visible;
            }
            // Auto color is offered only for inputs and DDRs, not for silent DDRs.
            AutoColor_Expander.Visibility = IsoType == IsoType.Input || IsoType == IsoType.Ddr ? Visibility.Visible : Visibility.Collapsed;

            if (IsoType == IsoType.Other)
            {
                TheTrackerTab.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Provisional; the final visibility of the tracker tab is set after the three
                // expanders are decided.
                TheTrackerTab.Visibility = Visibility.Visible;

                // Becomes true if any of the tracker, hotspot or tally expanders is shown.
                // Example: an input with input_tracker "true" but hotspots and tally automation
                // off shows the tab with only the tracker expander.
                var showTracker = false;
                // The tracker expander needs input_tracker "true" and is never shown for frame
                // buffers or M/E rows; the hotspot expander below follows the same rule with
                // livematte_hotspots.
                if (IsoType == IsoType.FrameBuffer ||
                    IsoType == IsoType.MeRow ||
                    !string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/input_tracker"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    TrackerChange_Expander.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TrackerChange_Expander.Visibility = Visibility.Visible;
                    showTracker = true;
                }

                if (IsoType == IsoType.FrameBuffer ||
                    IsoType == IsoType.MeRow ||
                    !string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/livematte_hotspots"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    Hotspots_Expander.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Hotspots_Expander.Visibility = Visibility.Visible;
                    showTracker = true;
                }

                // Tally state changes depend only on their setting, not on IsoType.
                if (!string.Equals(FrameWork.Versions.CLR.Access.Setting("/features/tally_automation"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    StateChange_Expander.Visibility = Visibility.Collapsed;
                }
                else
                {
                    StateChange_Expander.Visibility = Visibility.Visible;
                    showTracker = true;
                }

                // With no expander left to show, the whole tracker tab is hidden.
                if (!showTracker)
                {
                    TheTrackerTab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TheTrackerTab.Visibility = Visibility.Visible;
                }
            }

            // For Other columns, capture and image tabs are hidden; the else branch shows them
            // again for a panel whose IsoType later changes.
            if (IsoType == IsoType.Other)
            {
                CaptureExpander.Visibility = Visibility.Collapsed;

                // The Black column keeps its input tab and opens the name and comment section; any
                // other Other column loses the input tab.
                if (Column != null && Column.Id.FastEquals("Black"))
                {
                    IsBlack = true;
                    NameCommentExpander.IsExpanded = true;
                }
                else
                {
                    IsBlack = false;
                    InputTab.Visibility = Visibility.Collapsed;
                }

                ImageTab.Visibility = Visibility.Collapsed;
            }
            else
            {
                IsBlack = false;
                CaptureExpander.Visibility = Visibility.Visible;
                InputTab.Visibility = Visibility.Visible;
                ImageTab.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggles act-as-alpha: an ActAsAlphaFor of -1 sends true, any other value sends false.
        /// The event is marked handled first, so it is consumed even when the method returns early.
        /// </summary>
        private void OnActAsAlphaClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (ExternalInputSourceController == null || ExternalInputSourceController.CombineVideoInput == null)
                return;

            if (ExternalInputSourceController.HasActAsAlpha)
            {
                bool useAlpha = ExternalInputSourceController.CombineVideoInput.ActAsAlphaFor == -1;

                var shortcutName = string.Format("input{0}{1}", SwitcherIoIndex + 1, "_video_act_as_alpha");
                Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutName, useAlpha);
            }
        }

        /// <summary>
        /// Sends the checkbox's nullable IsChecked value as it stands after the click.
        /// </summary>
        private void OnLowBandwidthClick(object sender, RoutedEventArgs e)
        {
            var cbox = sender as CheckBox;
            if (cbox == null) return;

            var shortcutName = string.Format("input{0}{1}", SwitcherIoIndex + 1, "_force_low_bandwidth");
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutName, cbox.IsChecked);
        }

        /// <summary>
        /// Walks up from the clicked element to its ComboBoxItem and removes that item's IP camera;
        /// the direct cast throws if the item's content is not a DisplayNetItem.
        /// </summary>
        void RemoveItem_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItem comboBoxItem = WpfUtilities.FindVisualParent<ComboBoxItem>(sender as DependencyObject);
            if (comboBoxItem != null)
            {
                VideoControls.NetServer.g_instance.RemoveIPCamera(((VideoControls.DisplayNetItem)comboBoxItem.Content).Item);
            }
        }

        /// <summary>
        /// Handles only the ADD action, by launching the external source manager; while it runs,
        /// further ADD clicks return at once.
        /// </summary>
        private void OnActionButtonClicked(object sender, ComboActionEventArgs e)
        {
            if (e.Action == ComboAction.ADD)
            {
                try
                {
                    if (m_IsSourceManagerOpen)
                    {
                        return;
                    }

                    string ProcessArgs = string.Format(" -product {0}", Access.ProductName());
                    // The product name goes in as an argument, for example " -product X" for the
                    // name "X".
                    var sourceManager = Process.Start(@"Application.ndiSourceManager.exe", ProcessArgs);
                    m_IsSourceManagerOpen = true;
                    IntPtr UIHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                    Task.Run(() =>
                    {
                        // Process.Start can return null when no new process is started, which is
                        // why the task checks for it.
                        if (sourceManager != null)
                        {
                            IntPtr p = sourceManager.MainWindowHandle;
                            int timeout = 300;
                            int Elapsed = 0;
                            const int interval = 10;
                            // Polls every 10 ms for up to 300 ms, at most 30 polls, for the main
                            // window to exist; p may still be zero when the loop ends.
                            while (p == IntPtr.Zero && (Elapsed < timeout))
                            {
                                Thread.Sleep(interval);
                                Elapsed += interval;
                                p = sourceManager.MainWindowHandle;
                            }
                            WindowManager.SetWindowTopmost(p);
                            // Blocks the background task, not the UI thread, until the manager
                            // exits, then allows another launch.
                            sourceManager.WaitForExit();
                            m_IsSourceManagerOpen = false;

                            //Just in case a change happend in the source
                            if (sourceManager.ExitCode == 0)
                            {
                                NotificationSystem.Instance.AddMessage("For settings to apply, please restart the application.");
                            }
                        }
                    });
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// The three restore handlers below need Input to be set, and each delegates to the
        /// matching sub-model's RestoreDefaults.
        /// </summary>
        private void RestoreTrackerDefaults(object sender, RoutedEventArgs e)
        {
            Input.ObjectTracking.RestoreDefaults();
        }

        private void RestoreTrackerLimitDefaults(object sender, RoutedEventArgs e)
        {
            Input.ObjectTracking.Limit.RestoreDefaults();
        }

        private void RestoreCropDefaults(object sender, RoutedEventArgs e)
        {
            Input.Crop.RestoreDefaults();
        }

        private void RestoreLiveMatteDefaults(object sender, RoutedEventArgs e)
        {
            TheLivematteControl.RestoreDefaults(sender, e);
        }

        /// <summary>
        /// Builds one DDR_HLC control for each of the first two user DDRs, ordered by switcher
        /// input number, and only on HLC products.
        /// </summary>
        private void PlaylistGridInitialized(object sender, EventArgs e)
        {
            if (!IsHLC)
                return;

            var grid = sender as Grid;
            if (grid == null)
                return;
            var ddrs = ColumnList.GetColumnList().Where(col => col.IsUserDdr).OrderBy(x => x.SwitcherInputNumber).Take(2).ToArray();
            if (ddrs == null) return;

            var visibilityConverter = new CompareToBooleanOrVisibilityConverter { CompareType = CompareToBooleanOrVisibilityConverter.CompareTypeEnum.Equal, ResultType = CompareToBooleanOrVisibilityConverter.ResultTypeEnum.IsVisibleOrCollapsed };
            for (var i = 0; i < ddrs.Length; i++)
            {
                // The first DDR gets "Clips|Stills|Audio" and the second only "Stills"; the
                // shortcut prefix and the Name are the lowercased column id.
                var ddrhlc = new DDR_HLC()
                {
                    ShortcutsPrefix = ddrs[i].Id.ToLower(), Tag = ddrs[i].SwitcherModuleId, Name = ddrs[i].Id.ToLower(), DDRIndex = i,
                    ContentTypes = i == 1 ? "Stills" : "Clips|Stills|Audio"
                };
                // Lets each DDR popup hold the enclosing panel popup open while it is showing.
                ddrhlc.PopupOpening += OnDdrPopupOpening;
                ddrhlc.PopupClosing += OnDdrPopupClosing;
                ListOfDDRHLC.Add(ddrhlc);
                // Visible only while this panel's Column.ColumnIndex equals that DDR's
                // ColumnIndex, so at most the matching control shows.
                ddrhlc.SetBinding(UIElement.VisibilityProperty, new Binding("Column.ColumnIndex") { ElementName = "TheConfigPanel", Converter = visibilityConverter, ConverterParameter = ddrs[i].ColumnIndex });
                grid.Children.Add(ddrhlc);
            }
        }

        /// <summary>
        /// Holds the DDR_HLC controls created in PlaylistGridInitialized.
        /// </summary>
        public readonly List<DDR_HLC> ListOfDDRHLC = new List<DDR_HLC>();

        private void OnResetHotspotsClick(object sender, RoutedEventArgs e)
        {
            TheHotSpotsControl.ResetAllHotspots();
        }

        /// <summary>
        /// Resets the model data, then clears the checkbox property, whose callback also writes
        /// false into the model.
        /// </summary>
        private void ResetPositioningClicked(object sender, EventArgs e)
        {
            if (Positioning == null) return;
            Positioning.ResetPositionAndCropData();
            IsCropOrPositionEnabled = false;
        }

        /// <summary>
        /// Maps the three preset elements to border indexes 0, 1 and 2 and turns the border on only
        /// if the index changed. Example: the current index is 0; clicking borderPreset1 changes
        /// nothing, while clicking borderPreset3 sets 2 and enables the border.
        /// </summary>
        private void borderPreset_MouseLeftButtonDown(object sender, EventArgs e)
        {
            if (Positioning == null) return;
            var borderIndex = Positioning.BorderIndex;

            if (sender == borderPreset1)
                Positioning.BorderIndex = 0;
            else if (sender == borderPreset2)
                Positioning.BorderIndex = 1;
            else if (sender == borderPreset3)
                Positioning.BorderIndex = 2;

            if (borderIndex != Positioning.BorderIndex)
            {
                Positioning.IsBorderEnabled = true;
            }
        }

        /// <summary>
        /// Finds a Parent of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="T">The type of the queried item.</typeparam>
        /// <param name="obj">A direct or indirect child of the
        /// queried item.</param>
        /// <returns>The first parent item that matches the submitted
        /// type parameter. If not matching item can be found,
        /// a null reference is being returned.</returns>
        private T FindSpecificParent<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                while (true)
                {
                    // Matches the exact type only, and checks obj itself first, so
                    // FindSpecificParent<ContentControl> passes over a Button even though Button
                    // derives from ContentControl.
                    if (obj.GetType() == typeof(T)) return obj as T;
                    // The logical parent is preferred; the visual parent is used when there is
                    // none, which lets the walk cross template boundaries.
                    if (obj is FrameworkElement && (obj as FrameworkElement).Parent != null)
                    {
                        obj = (obj as FrameworkElement).Parent;
                    }
                    else
                    {
                        obj = VisualTreeHelper.GetParent(obj);
                    }

                    if (obj == null) break;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Finds the preset's exact ContentControl, then the exact Popup above it, and hands that
        /// popup, possibly null, to the BorderPreset in the sender's DataContext.
        /// </summary>
        private void Add_Clicked(object sender, EventArgs e)
        {
            var preset = FindSpecificParent<ContentControl>(sender as DependencyObject);
            if (preset == null) return;
            var popup = FindSpecificParent<Popup>(preset);
            (((sender as FrameworkElement)?.DataContext as BorderPreset))?.OnSet(popup);
        }

        private void OnResetStateChangeClick(object sender, RoutedEventArgs e)
        {
            if (InputTallyMacrosControl != null)
            {
                InputTallyMacrosControl.RestoreInputTallyMacrosToDefaults();
            }
        }

        /// <summary>
        /// Whenever the record expander's visibility changes, one section is opened: the record
        /// expander when visible, the grab expander otherwise.
        /// </summary>
        private void RecordExpander_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (RecordExpander.IsVisible)
            {
                RecordExpander.IsExpanded = true;
            }
            else
            {
                GrabExpander.IsExpanded = true;
            }

        }

        private void PTZTab_Initialized(object sender, EventArgs e)
        {
            OnyxTabItem tab = sender as OnyxTabItem;
            if (tab == null) return;

            // The template is applied first so that its named part can be found.
            tab.ApplyTemplate();
            var customcontrolgrid = tab.Template.FindName("ContentSiteOff", tab) as FrameworkElement;
            if (customcontrolgrid != null)
            {
                // Binds the tab's Width to the ActualWidth of the "ContentSiteOff" template part
                // through AdditionConverter with the parameter "30"; nothing is bound if the part
                // is missing.
                tab.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualWidth") { Source = customcontrolgrid, Converter = new AdditionConverter(), ConverterParameter = "30" });
            }
        }
    }
}
