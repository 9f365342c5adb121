/*
 * Implements the WPF context menu for an iso monitor, through which the user picks what the
 * monitor shows (switcher sources, outputs, crosspoints, recent images, a clock or scope sources)
 * and toggles overlays on it. The instance constructor prunes the XAML items against settings and
 * the column list and fills the image slots. The static constructor loads up to five recent image
 * paths, which every instance shares. Each time the menu opens, OnOpened reads the bound
 * IsoMonitorData to set visibility, enabled state and check marks. Click handlers write choices
 * back into IsoMonitorData, report them through SourceSelected, ScopesChanged,
 * RequestPreviewRefresh or RequestOpenConfig, and then close the menu.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Components.UI.Config;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.VideoControls.Interfaces;
using Framework.UI.Localization;
using Framework.UI.Video.Switcher.DisplaySettings;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using System.IO;
using System.Windows.Media;
using Components.UI.PTZ.Models;
using Framework.UI;
using Components.UI.Switcher.Interfaces;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Interaction logic for IsoContextMenu.xaml
    /// </summary>
    public partial class IsoContextMenu : SafeContextMenu
    {
        #region Instance Members

        /// <summary>
        /// Backing field for Crosspoints; the setter uses it to bind crosspoint item headers to row
        /// names.
        /// </summary>
        private Components.UI.VideoControls.IHasCrosspointRows _Crosspoints;
        /// <summary>
        /// Carries a string key: either a source item's InternalName, or a fixed key such as
        /// "image", "clock", "ptz_presets_enabled" or "full_timecode_disabled", which subscribers
        /// must recognise.
        /// </summary>
        public event EventHandler<IsoSourceChangedEventArgs> SourceSelected = null;
        /// <summary>
        /// Raised by WfmColorClicked with a flag saying whether a fixed colour is used, together
        /// with that colour.
        /// </summary>
        public event EventHandler<ScopeDataChangedEventArgs> ScopesChanged = null;
        /// <summary>
        /// Raised after OptionClicked has copied every overlay check mark into IsoMonitorData.
        /// </summary>
        public event EventHandler RequestPreviewRefresh = null;
        /// <summary>
        /// Raised by Configure_Input; opening any configuration view is left to the subscribers.
        /// </summary>
        public event EventHandler RequestOpenConfig = null;

        /// <summary>
        /// Builds the menu from XAML and prunes it once; the three item lists created here are what
        /// the selection helpers and handlers walk for the rest of the menu's life.
        /// </summary>
        public IsoContextMenu()
        {
            InitializeComponent();

            // Counts the camera items that are visible and have a string header; above 16 of them,
            // the submenu takes the MenuItemWithGridSubMenu style from resources, while 16 or
            // fewer keep the XAML style.
            if (CamerasMenu.Items.OfType<MenuItem>().Where((MenuItem mi) => { return mi.Visibility == Visibility.Visible && !string.IsNullOrEmpty(mi.Header as string); }).Count() > 16)
            {
                CamerasMenu.Style = FindResource("MenuItemWithGridSubMenu") as Style;
            }

            // Image slots and source items are collected once here. GetMenuItemIndex and both
            // SelectMenuItem overloads count through these lists in this order, so their index
            // values depend on it.
            ImageMenuItems = WpfUtilities.FindLogicalChildren<MenuItem>(ImagesMenu).ToList();
            MonitorMenuItems = WpfUtilities.FindLogicalChildren<SourceMenuItem>(this).ToList();
            ScopesMenuItems = new List<MenuItem>();

            // Removals and moves are queued and applied after the loop, because changing
            // MonitorMenuItems while a foreach enumerates it would throw
            // InvalidOperationException.
            Queue<SourceMenuItem> toRemove = new Queue<SourceMenuItem>();
            Queue<SourceMenuItem> toScopesMenu = new Queue<SourceMenuItem>();

            // Only the exact string "false" hides these overlay items; any other value, including
            // other casing, leaves them as declared in XAML.
            if (Access.Setting("/features/dynamic_workspaces").Equals("false"))
            {
                // Hide unneeded menu options
                SafeSquare.Visibility = Visibility.Collapsed;
                CenterCross.Visibility = Visibility.Collapsed;
                IllegalColors.Visibility = Visibility.Collapsed;
                BlueOnlyMenuItem.Visibility = Visibility.Collapsed;
                ShowAlpha.Visibility = Visibility.Collapsed;
            }

            // The column list decides which input-style source items belong to the current
            // configuration.
            ColumnList cl = ColumnList.GetColumnList();

            //Strip sources without a matching column from the outputs menu
            foreach (SourceMenuItem m in MonitorMenuItems)
            {
                // Items whose name starts with "scope" leave the source list and become scope
                // source items, which are checked against CurrentScopesSource instead of the
                // monitor source.
                if (m.InternalName.StartsWith("scope"))
                {
                    toScopesMenu.Enqueue(m);
                    continue;
                }
                else if (m.InternalName.Equals("program") || m.InternalName.Equals("program_clean") || m.InternalName.Equals("preview")
                    || m.InternalName.Equals("me_preview") || m.InternalName.Equals("me_follow") || m.InternalName.Contains("output")
                    || m.InternalName.StartsWith("crosspoint") || m.InternalName.StartsWith("#"))
                {
                    // Fixed bus and output names, crosspoints and "#" colour-group items are kept
                    // without any column lookup.
                    continue;
                }
                else if (cl.GetColumnByName(m.InternalName) == null)
                {
                    // Any remaining item whose InternalName matches no column is queued for
                    // removal, for example an input item whose column is absent from this
                    // configuration.
                    toRemove.Enqueue(m);
                }
            }

            // Slot i receives recent path i while i is below both the list count and 5. Tag holds
            // the full path and Header shows only the file name. With 2 stored paths and 5 slots,
            // slots 0 and 1 become visible and slots 2 to 4 keep their XAML visibility.
            int i = 0;
            foreach (var imgItem in this.ImageMenuItems)
            {
                if (i < m_RecentImagePaths.Count() && i < 5)
                {
                    imgItem.Tag = m_RecentImagePaths[i];
                    imgItem.Header = Path.GetFileName(m_RecentImagePaths[i]);
                    imgItem.Visibility = Visibility.Visible;
                }
                // Evaluated on every pass with the same result: the separator is hidden when there
                // are no recent paths.
                ImagesSeparator.Visibility = m_RecentImagePaths.Count() == 0 ? Visibility.Collapsed : Visibility.Visible;
                i++;
            }

            // Each queued item is detached from its parent MenuItem and dropped from the list. An
            // item whose parent is not a MenuItem stays in the visual menu but is no longer part
            // of selection or index counting.
            foreach (var rem in toRemove)
            {
                (rem.Parent as MenuItem)?.Items?.Remove(rem);
                MonitorMenuItems.Remove(rem);
            }

            // Moving scope items out keeps them out of SelectSourceMenuItem and GetMenuItemIndex;
            // OnOpened and WfmSourceClicked manage their check marks.
            foreach (var rem in toScopesMenu)
            {
                MonitorMenuItems.Remove(rem);
                ScopesMenuItems.Add(rem);
            }


            // A missing or non-numeric setting leaves crosspointNum at 0, because TryParse yields
            // 0 on failure, and that hides the crosspoint separator.
            string crosspoints = Access.Setting("/product/num_crosspoint_outputs");
            int crosspointNum = 0;
            Int32.TryParse(crosspoints, out crosspointNum);
            if (crosspointNum == 0)
            {
                CrossspointsSeparator.Visibility = Visibility.Collapsed;
            }
            // Runs on every open, so check marks and enablement are rebuilt from the current
            // IsoMonitorData each time rather than kept from the last click.
            this.Opened += OnOpened;
        }

        /// <summary>
        /// Runs once, before the first instance is created. It registers the dependency property
        /// and reads the session attributes IsoMonitorImagePaths0 to IsoMonitorImagePaths4. Empty
        /// values and repeats are skipped, so the shared list holds 0 to 5 distinct paths in stored
        /// order.
        /// </summary>
        static IsoContextMenu()
        {
            IsoMonitorDataProperty = DependencyProperty.Register("IsoMonitorData", typeof(IsoMonitorData), typeof(IsoContextMenu), new UIPropertyMetadata(default(PropertyChangedCallback)));

            m_RecentImagePaths = new ObservableCollection<string>();
            m_RecentImagePaths.Clear();
            for (int i = 0; i < 5; i++)
            {
                string path = SessionHandler.GetSessionHandler().GetAttribute("IsoMonitorImagePaths" + i.ToString());
                if (!string.IsNullOrEmpty(path) && !m_RecentImagePaths.Contains(path))
                {
                    m_RecentImagePaths.Add(path);
                }
            }
            //Strip out any stored duplicates.
            m_RecentImagePaths = new ObservableCollection<string>(m_RecentImagePaths.Distinct<string>());
        }

        public IsoMonitorLayout IsoParent { get; set; }

        /// <summary>
        /// Intended to be set after construction, since the setter works on the MonitorMenuItems
        /// that the constructor built.
        /// </summary>
        public Components.UI.VideoControls.IHasCrosspointRows Crosspoints
        {
            get { return _Crosspoints; }
            set
            {
                _Crosspoints = value;

                // Assigning null stores null and returns; headers bound by an earlier assignment
                // keep their bindings.
                if (_Crosspoints == null || MonitorMenuItems == null || MonitorMenuItems.Count < 1)
                {
                    return;
                }

                // Iterates over a copied list of the items named "crosspoint..."; each one is
                // bound to the row matching its number.
                foreach (SourceMenuItem crosspointItem in MonitorMenuItems.Where(item => item.InternalName.StartsWith("crosspoint")).ToList())
                {
                    if (crosspointItem != null && !string.IsNullOrEmpty(crosspointItem.InternalName))
                    {
                        int crosspointNumber = -1;
                        // The digits of the name form the number, so "crosspoint3" gives 3 and row
                        // index 2. A name without digits fails TryParse and keeps its XAML header.
                        if (Int32.TryParse(new String(crosspointItem.InternalName.ToCharArray().Where(c => char.IsDigit(c)).ToArray()), out crosspointNumber))
                        {
                            var row = _Crosspoints.GetRow(crosspointNumber - 1);
                            if (row != null)
                            {
                                // The one-way binding makes the header follow the row's
                                // DisplayName whenever the row raises change notification for it.
                                var binding = new Binding("DisplayName");
                                binding.Source = row;
                                binding.Mode = BindingMode.OneWay;
                                crosspointItem.SetBinding(MenuItem.HeaderProperty, binding);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registered in the static constructor with no change callback, so assigning new data does
        /// not refresh the menu; the new values appear on the next open.
        /// </summary>
        public static readonly DependencyProperty IsoMonitorDataProperty;
        public IsoMonitorData IsoMonitorData
        {
            get { return (IsoMonitorData)GetValue(IsoMonitorDataProperty); }
            set { SetValue(IsoMonitorDataProperty, value); }
        }

        /// <summary>
        /// Static and shared by every instance. An instance fills its image slots from this list in
        /// its constructor and again after its own file browse; other live instances are not
        /// refreshed.
        /// </summary>
        private static ObservableCollection<string> m_RecentImagePaths;
        /// <summary>
        /// Source items in document order, with removed and scope items excluded; the order sets
        /// the first block of flattened indices.
        /// </summary>
        private List<SourceMenuItem> MonitorMenuItems;
        private List<MenuItem> ImageMenuItems;
        private List<MenuItem> ScopesMenuItems;

        /// <summary>
        /// Read in OnOpened so that the waveform colour item matching this window's current colour
        /// is shown checked.
        /// </summary>
        public Scope CurrentScopesWindow { get; set; }

        /// <summary>
        /// Returns the flattened position of the checked item: source items first, then image
        /// slots, then the clock, or -1 when none is checked. With 10 source items and 5 slots, a
        /// checked second image gives 11 and a checked clock gives 15.
        /// </summary>
        public int GetMenuItemIndex()
        {
            int index = 0;
            foreach (SourceMenuItem item in MonitorMenuItems)
            {
                if (item.IsChecked) return index;
                else index++;
            }
            foreach (MenuItem item in ImageMenuItems)
            {
                if (item.IsChecked) return index;
                else index++;
            }
            if (ClockMenuItem != null)
            {
                if (ClockMenuItem.IsChecked) return index++;
                else index++;
            }
            return -1;
        }

        #endregion

        #region Instance Event Handlers

        /// <summary>
        /// Before showing the menu, makes sure the correct items are disabled.
        /// </summary>
        private void OnOpened(object sender, RoutedEventArgs e)
        {
            // Without bound data the menu opens with whatever state it already had.
            if (IsoMonitorData == null) return;

            // The 4:3 safe-area item is hidden when the switcher aspect ratio is already 4:3.
            if (SwitcherProperties.AspectRatioX == 4 && SwitcherProperties.AspectRatioY == 3)
            {
                Safe43.Visibility = Visibility.Collapsed;
            }
            else
            {
                Safe43.Visibility = Visibility.Visible;
            }

            // Show an extra VU meter option for systems with more than 8 channels of audio.
            if (Components.UI.Config.AudioProperties.NoChannels < 8)
            {
                VuMeterExtra.Visibility = Visibility.Collapsed;
                VuMeter.Header = LocalizedString.GetStringResource("VuMeter");
            }
            else
            {
                VuMeterExtra.Visibility = Visibility.Visible;
                VuMeter.Header = LocalizedString.GetStringResource("VuMeterOparenOneDashFourCparen"); // "VU Meter (1-4)";
            }


            // Scopes should only be overlaid onto switcher program outputs that aren't disabled.
            bool isRealProgram = (IsoMonitorData.IsoSource == IsoSource.Input
                                    && IsoMonitorData.ScopeType == ScopeType.NotScope
                                    && IsoMonitorData.IsoType != IsoType.Other);

            // Preview has to be handled differently.
            bool isRealPreview = (IsoMonitorData.IsoSource == IsoSource.Preview
                                    && IsoMonitorData.ScopeType == ScopeType.NotScope);

            // Program outputs don't support vector, active video, etc.
            // But the buses will
            bool isBus = ((IsoMonitorData.IsoSource == IsoSource.Program || IsoMonitorData.IsoSource == IsoSource.ProgramClean)
                                    && IsoMonitorData.ScopeType == ScopeType.NotScope);

            // string.Compare here is case-sensitive, so any value other than "true", including
            // "True", hides the tracking item.
            if (string.Compare(Access.Setting("/features/input_tracker"), "true") != 0)
            {
                TrackingMarkers.Visibility = Visibility.Collapsed;
            }
            else
            {
                TrackingMarkers.IsEnabled = isRealProgram;
            }

            if (string.Compare(Access.Setting("/features/livematte_hotspots"), "true") != 0)
            {
                HotSpotMarkers.Visibility = Visibility.Collapsed;
            }
            else
            {
                HotSpotMarkers.IsEnabled = isRealProgram;
            }

            Checkerboard.IsEnabled = isRealProgram;

            // Timecode is offered only for DDR-type real inputs, and a disabled item is never
            // shown checked, whatever the stored flag says.
            FullScreenTimecodeItem.IsEnabled = (IsoMonitorData.IsoType == IsoType.Ddr || IsoMonitorData.IsoType == IsoType.SilentDdr) && isRealProgram;
            FullScreenTimecodeItem.IsChecked = FullScreenTimecodeItem.IsEnabled && IsoMonitorData.IsFullScreenTimecode;

            // IO Input PTZ presets items
            if (Access.Setting("/features/iso_ptz_presets") == "true")
            {
                // The column's switcher input number indexes the PTZ camera list. With input
                // number 3 and only 2 cameras, camera stays null and only the virtual PTZ setting
                // or a wipe column can show the item.
                Column col = ColumnList.GetColumnList().GetColumn(IsoMonitorData.SwitcherIoIndex);
                Camera camera = (col != null && col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Input && col.SwitcherInputNumber.HasValue && Components.UI.PTZ.Models.Config.Singleton.Cameras.Count > col.SwitcherInputNumber.Value) ? Components.UI.PTZ.Models.Config.Singleton.Cameras[col.SwitcherInputNumber.Value] : null;
                bool isWipe = col != null && col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Wipe;
                if (Access.Setting("/features/virtual_ptz") == "true" || (camera != null && camera.PTZ) || isWipe)
                {
                    PtzPresetsItem.Visibility = Visibility.Visible;
                    // Enabled for real inputs, the preview bus and the program buses; it is
                    // checked only when enabled and the data's presets pane flag is set.
                    PtzPresetsItem.IsEnabled = isRealProgram || isRealPreview || isBus;
                    PtzPresetsItem.IsChecked = PtzPresetsItem.IsEnabled && IsoMonitorData.IsPtzPresetsPane;
                }
                else
                {
                    PtzPresetsItem.Visibility = Visibility.Collapsed;
                    PtzPresetsItem.IsChecked = false;
                }
            }
            else
            {
                PtzPresetsItem.Visibility = Visibility.Collapsed;
                PtzPresetsItem.IsChecked = false;
            }

            // Same DDR rule as the timecode item, applied to the full-screen thumbnail.
            FullScreenThumbnailItem.IsEnabled = (IsoMonitorData.IsoType == IsoType.Ddr || IsoMonitorData.IsoType == IsoType.SilentDdr) && isRealProgram;
            FullScreenThumbnailItem.IsChecked = FullScreenThumbnailItem.IsEnabled && IsoMonitorData.IsFullScreenThumbnail;

            // Unless the setting is exactly "true", the flip item and its separator are collapsed;
            // this method has no branch that shows them again.
            if (string.Compare(Access.Setting("/iso_monitors/flip_horiz"), "true") != 0)
            {
                FlipHorz.Visibility = Visibility.Collapsed;
                FlipHorzSeparator.Visibility = Visibility.Collapsed;
            }

            // Configure is enabled for every non-output source and for typed outputs. For Other or
            // Unknown outputs it is enabled only while following program or program clean, and in
            // that case the menu's own IsEnabled is left unchanged.
            if (IsoMonitorData.IsoSource != IsoSource.Output)
            {
                // Only allow the device configure popup to work if the input exists.
                ConfigureMenuItem.IsEnabled = true;
                this.IsEnabled = true;
            }
            else if (IsoMonitorData.IsoType == IsoType.Other || IsoMonitorData.IsoType == IsoType.Unknown)
            {
                ConfigureMenuItem.IsEnabled = (IsoMonitorData.BusFollowing == IsoBus.Program || IsoMonitorData.BusFollowing == IsoBus.ProgramClean);
            }
            else
            {
                this.IsEnabled = true;
                ConfigureMenuItem.IsEnabled = true;
            }

            // Overlays do not apply while the monitor shows a clock or an image.
            OverlaysMenu.IsEnabled = (IsoMonitorData.IsoMode != IsoMode.Clock && IsoMonitorData.IsoMode != IsoMode.Image);

            // Order matters here: EnableScopesMenus sets visibility and may rewrite BusFollowing,
            // ProcessVersioning then collapses the framebuffer menu again, and
            // SelectSourceMenuItem finally sets the source check marks.
            EnableScopesMenus(IsoMonitorData.ScopeType != ScopeType.NotScope);

            ProcessVersioning();
            SelectSourceMenuItem();

            // Set all the check boxes for options and scopes
            TallyBorders.IsChecked = IsoMonitorData.HasTallyBorders;
            Checkerboard.IsChecked = IsoMonitorData.HasCheckerboard;
            CenterCross.IsChecked = IsoMonitorData.HasCenterCross;
            IllegalColors.IsChecked = IsoMonitorData.ShowsIllegalColors;
            BlueOnlyMenuItem.IsChecked = IsoMonitorData.BlueOnly;
            ShowAlpha.IsChecked = IsoMonitorData.ShowsAlpha;
            Safe43.IsChecked = IsoMonitorData.Has43Safe;
            SafeSquare.IsChecked = IsoMonitorData.HasSquareSafe;
            TitleSafe.IsChecked = IsoMonitorData.HasTitleSafe;
            MeClean.IsChecked = IsoMonitorData.ShowsMesClean;
            VuMeter.IsChecked = IsoMonitorData.HasVuMeters;
            VuMeterExtra.IsChecked = IsoMonitorData.HasExtraChannelsVuMeters;
            TrackingMarkers.IsChecked = IsoMonitorData.IsTrackingVisible;
            HotSpotMarkers.IsChecked = IsoMonitorData.AreHotSpotsVisible;
            FlipHorz.IsChecked = IsoMonitorData.IsHorizontalFlipped;

            // Full colour is checked when the scopes window shows source colours. Otherwise the
            // item whose brush colour equals the window colour is checked, and a colour matching
            // no item leaves all of them unchecked.
            if (CurrentScopesWindow != null)
            {
                FullColorMenuItem.IsChecked = CurrentScopesWindow.ShowSourceVideoColors;
                OrangeMenuItem.IsChecked = !CurrentScopesWindow.ShowSourceVideoColors && CurrentScopesWindow.Color.GetNetColor().Equals(Brushes.Orange.Color);
                WhiteMenuItem.IsChecked = !CurrentScopesWindow.ShowSourceVideoColors && CurrentScopesWindow.Color.GetNetColor().Equals(Brushes.White.Color);
                BlueMenuItem.IsChecked = !CurrentScopesWindow.ShowSourceVideoColors && CurrentScopesWindow.Color.GetNetColor().Equals(Brushes.DeepSkyBlue.Color);
                GreenMenuItem.IsChecked = !CurrentScopesWindow.ShowSourceVideoColors && CurrentScopesWindow.Color.GetNetColor().Equals(Brushes.Green.Color);
            }

            // A scope item named "scope_program" is checked when CurrentScopesSource is "program",
            // compared case-insensitively.
            foreach (SourceMenuItem scopesMenu in this.ScopesMenuItems)
            {
                scopesMenu.IsChecked = IsoMonitorData.CurrentScopesSource.Equals(scopesMenu.InternalName.Replace("scope_", ""), StringComparison.OrdinalIgnoreCase);
            }

        }

        /// <summary>
        /// Displays the source on the appropriate monitor
        /// </summary>
        private void OnSourceMenuItemClicked(object sender, MouseButtonEventArgs e)
        {
            //Bail if the menuItem is already checked
            SourceMenuItem menuItem = sender as SourceMenuItem;
            // Clicking the already checked source only closes the menu and raises nothing. This
            // handler changes no check mark itself; on the next open SelectSourceMenuItem derives
            // them from IsoMonitorData.
            if (menuItem == null) return;

            if (menuItem.IsChecked)
            {
                e.Handled = true;
                IsOpen = false;
                return;
            }

            // The key is the item's InternalName, for example "preview", "crosspoint2" or a column
            // id.
            if (SourceSelected != null) SourceSelected(this, new IsoSourceChangedEventArgs(menuItem.InternalName));

            e.Handled = true;
            IsOpen = false;
        }

        /// <summary>
        /// Displays the selected picture
        /// </summary>
        protected void OnImageItemClicked(object sender, MouseButtonEventArgs e)
        {
            //Bail if the menuItem is already checked
            MenuItem menuItem = sender as MenuItem;
            // An image slot that is already checked just closes the menu.
            if (menuItem == null) return;

            if (menuItem.IsChecked)
            {
                e.Handled = true;
                IsOpen = false;
                return;
            }

            MenuItem image = sender as MenuItem;
            // A slot with no Tag has no path and is ignored, leaving the menu open.
            if (image == null || image.Tag == null) return;

            // The path is stored before the event so that subscribers reading IsoMonitorData see
            // the new image; IsoMode is not changed here.
            this.IsoMonitorData.ImagePath = image.Tag as string;

            // Marks this slot and unmarks every source item, every other slot and the clock.
            SelectMenuItem(image);
            if (SourceSelected != null) SourceSelected(this, new IsoSourceChangedEventArgs("image"));

            e.Handled = true;
            IsOpen = false;
        }

        /// <summary>
        /// Displays a standalone clock instead of program output
        /// </summary>
        protected void OnClockClicked(object sender, MouseButtonEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;

            // Unlike the other selection handlers, clicking an already checked clock leaves the
            // menu open.
            if (menuItem.IsChecked)
            {
                e.Handled = true;
                return;
            }
            // Clearing the image path and setting Clock mode before the event makes the data
            // describe the clock, and configuring is disabled because there is no device behind
            // it.
            this.IsoMonitorData.ImagePath = null;

            SelectMenuItem(ClockMenuItem);
            this.IsoMonitorData.IsoMode = IsoMode.Clock;
            ConfigureMenuItem.IsEnabled = false;
            if (SourceSelected != null) SourceSelected(this, new IsoSourceChangedEventArgs("clock"));

            e.Handled = true;
            IsOpen = false;
        }

        protected void OnSourceMenuItemChecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Toggles the ptz presets option in the iso monitor
        /// </summary>
        private void OnPtzPresetsClicked(object sender, RoutedEventArgs e)
        {
            // The check mark is flipped by hand and then copied into the data, so the event key
            // ("enabled" or "disabled") reflects the new state.
            if (sender is MenuItem) (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
            this.IsoMonitorData.IsPtzPresetsPane = PtzPresetsItem.IsChecked;
            if (SourceSelected != null && this.IsoMonitorData.IsPtzPresetsPane)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("ptz_presets_enabled"));
            }
            else if (SourceSelected != null && !this.IsoMonitorData.IsPtzPresetsPane)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("ptz_presets_disabled"));
            }
            e.Handled = true;
            IsOpen = false;
        }

        /// <summary>
        /// Toggles the full screen timecode in the iso monitor
        /// </summary>
        private void FullScreenTimecodeClicked(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as the PTZ item, applied to full-screen timecode.
            if (sender is MenuItem) (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
            this.IsoMonitorData.IsFullScreenTimecode = FullScreenTimecodeItem.IsChecked;
            if (SourceSelected != null && this.IsoMonitorData.IsFullScreenTimecode)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("full_timecode_enabled"));
            }
            else if (SourceSelected != null && !this.IsoMonitorData.IsFullScreenTimecode)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("full_timecode_disabled"));
            }
            e.Handled = true;
            IsOpen = false;
        }

        /// <summary>
        /// Toggles the full screen thumbnail in the iso monitor
        /// </summary>
        private void FullScreenThumbnailClicked(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern, applied to the full-screen thumbnail.
            if (sender is MenuItem) (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
            this.IsoMonitorData.IsFullScreenThumbnail = FullScreenThumbnailItem.IsChecked;
            if (SourceSelected != null && this.IsoMonitorData.IsFullScreenThumbnail)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("full_thumbnail_enabled"));
            }
            else if (SourceSelected != null && !this.IsoMonitorData.IsFullScreenThumbnail)
            {
                SourceSelected(this, new IsoSourceChangedEventArgs("full_thumbnail_disabled"));
            }
            e.Handled = true;
            IsOpen = false;
        }

        /// <summary>
        /// Updates the iso monitor with the chosen options.
        /// </summary>
        private void OptionClicked(object sender, RoutedEventArgs e)
        {
            // Shared by all overlay items. After the clicked item is flipped, every overlay check
            // mark is copied, so the data matches the whole menu and not only the clicked item.
            if (sender is MenuItem) (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;

            IsoMonitorData.ShowsAlpha = ShowAlpha.IsChecked;
            IsoMonitorData.ShowsIllegalColors = IllegalColors.IsChecked;
            IsoMonitorData.BlueOnly = BlueOnlyMenuItem.IsChecked;
            IsoMonitorData.HasCheckerboard = Checkerboard.IsChecked;
            IsoMonitorData.HasTallyBorders = TallyBorders.IsChecked;
            IsoMonitorData.HasTitleSafe = TitleSafe.IsChecked;
            IsoMonitorData.Has43Safe = Safe43.IsChecked;
            IsoMonitorData.HasSquareSafe = SafeSquare.IsChecked;
            IsoMonitorData.HasCenterCross = CenterCross.IsChecked;
            IsoMonitorData.ShowsMesClean = MeClean.IsChecked;
            IsoMonitorData.HasVuMeters = VuMeter.IsChecked;
            IsoMonitorData.HasExtraChannelsVuMeters = VuMeterExtra.IsChecked;
            IsoMonitorData.IsTrackingVisible = TrackingMarkers.IsChecked;
            IsoMonitorData.AreHotSpotsVisible = HotSpotMarkers.IsChecked;
            IsoMonitorData.IsHorizontalFlipped = FlipHorz.IsChecked;

            // Asks subscribers to redraw the preview with the new overlay flags.
            if (RequestPreviewRefresh != null) RequestPreviewRefresh(this, EventArgs.Empty);
            
            e.Handled = true;
            IsOpen = false;
        }

        private void WfmColorClicked(object sender, MouseButtonEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;

            // Picking the colour that is already checked only closes the menu.
            if (menuItem.IsChecked)
            {
                IsOpen = false;
                e.Handled = true;
                return;
            }

            // White is the fallback. Orange gives (true, Orange); full colour gives (false,
            // white), where the colour argument goes with a false fixed-colour flag.
            Color col = Color.FromRgb(255, 255, 255);
            bool sourceColor = false;
            if (sender == this.OrangeMenuItem)
            {
                col = Brushes.Orange.Color;
            }
            else if (sender == this.BlueMenuItem)
            {
                col = Brushes.DeepSkyBlue.Color;
            }
            else if (sender == this.GreenMenuItem)
            {
                col = Brushes.Green.Color;
            }
            else if (sender == this.GreenMenuItem)
            {
                col = Brushes.White.Color;
            }
            else if (sender == this.FullColorMenuItem)
            {
                sourceColor = true;
            }

            // The first argument is true when a fixed colour is used and false when source video
            // colours are wanted.
            if (ScopesChanged != null) ScopesChanged(this, new ScopeDataChangedEventArgs(!sourceColor, col));

            e.Handled = true;
            IsOpen = false;
        }

        private void Configure_Input(object sender, EventArgs e)
        {
            // The menu is not closed here.
            if (RequestOpenConfig != null) RequestOpenConfig(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Displays the ScopeType on a floatable ScopesWindow
        /// </summary>
        private void WfmSourceClicked(object sender, MouseButtonEventArgs e)
        {
            //Bail if the menuItem is already checked
            SourceMenuItem menuItem = sender as SourceMenuItem;
            if (menuItem == null) return;

            // Picking the scope source that is already checked only closes the menu.
            if (menuItem.IsChecked)
            {
                e.Handled = true;
                IsOpen = false;
                return;
            }

            // The scope items behave as a radio group, and the clicked item becomes the only
            // checked one.
            foreach (MenuItem scopesMenuItem in ScopesMenuItems)
            {
                scopesMenuItem.IsChecked = (scopesMenuItem == menuItem);
            }

            // The key is the scope item's InternalName, for example "scope_preview", including its
            // prefix.
            if (SourceSelected != null) SourceSelected(this, new IsoSourceChangedEventArgs(menuItem.InternalName));

            e.Handled = true;
            IsOpen = false;
        }
        #endregion Instance Event Handlers

        #region Instance Helpers

        /// <summary>
        /// Selects an item (and unselects the others)
        /// </summary>
        private void SelectMenuItem(MenuItem newSelection)
        {
            // Radio selection across source items, image slots and the clock; passing null
            // unchecks all of them.
            foreach (SourceMenuItem monitorItem in MonitorMenuItems)
            {
                monitorItem.IsChecked = (monitorItem == newSelection);
            }

            foreach (MenuItem imageItem in ImageMenuItems)
            {
                imageItem.IsChecked = (imageItem == newSelection);
            }

            if (ClockMenuItem != null)
            {
                ClockMenuItem.IsChecked = (ClockMenuItem == newSelection);
            }

        }

        /// <summary>
        /// Selects and item (and unselects the others)
        /// </summary>
        /// <param name="index"></param>
        private void SelectMenuItem(int index)
        {
            // index starts at 0

            int item_index = 0;
            // Uses the same flattened order as GetMenuItemIndex for sources and images. The clock,
            // however, is checked for any index of 50 or more rather than by its position.
            foreach (SourceMenuItem monitorItem in MonitorMenuItems)
            {
                monitorItem.IsChecked = (index == item_index) ? true : false;
                item_index++;
            }

            foreach (MenuItem imageItem in ImageMenuItems)
            {
                imageItem.IsChecked = (index == item_index) ? true : false;
                item_index++;
            }

            if (ClockMenuItem != null)
            {
                ClockMenuItem.IsChecked = (index >= 50) ? true : false;
            }

        }

        /// <summary>
        /// Sets the correct menu item to selected
        /// </summary>
        private void SelectSourceMenuItem()
        {
            //If the source is an image then don't bother selecting an output
            if (!string.IsNullOrEmpty(this.IsoMonitorData.ImagePath) && File.Exists(this.IsoMonitorData.ImagePath)
                && this.IsoMonitorData.IsoMode == IsoMode.Image)
            {
                foreach (MenuItem item in ImageMenuItems)
                {
                    if ((string)item.Tag == this.IsoMonitorData.ImagePath)
                    {
                        SelectMenuItem(item);
                        return;
                    }
                }
                return;
            }

            // In clock mode only the clock is marked.
            if (this.IsoMonitorData.IsoMode == IsoMode.Clock)
            {
                SelectMenuItem(ClockMenuItem);
                return;
            }

            // Each item is tested against the data's source kind. Each match calls SelectMenuItem,
            // which unchecks the others, so the last match wins. If no column exists for
            // SwitcherIoIndex, nothing is selected.
            foreach (SourceMenuItem monitorItem in MonitorMenuItems)
            {
                Column sw = ColumnList.GetColumnList().GetColumn(IsoMonitorData.SwitcherIoIndex);
                if (sw == null) continue;

                if (this.IsoMonitorData.IsoSource == IsoSource.Output)
                {
                    // Outputs are matched one-based by name, with index 0 matching "output1", and
                    // only when the output is independent.
                    if (Components.UI.VideoControls.Interfaces.Constants.IsOutputIndependent(this.IsoMonitorData.IsoSourceIndex) && monitorItem.InternalName.Equals("output" + (this.IsoMonitorData.IsoSourceIndex + 1)))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.Crosspoint)
                {
                    // Crosspoints are also one-based, with index 1 matching "crosspoint2".
                    if (monitorItem.InternalName.Equals("crosspoint" + (this.IsoMonitorData.IsoSourceIndex + 1)))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.Input)
                {
                    if (monitorItem.InternalName.Equals(sw.Id, StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.Preview)
                {
                    if (monitorItem.InternalName.Equals("preview", StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.Program)
                {
                    if (monitorItem.InternalName.Equals("program", StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.ColorGroup)
                {
                    // Colour-group items are matched by dropping "#" and comparing,
                    // case-insensitively, with the IsoColorGroup name for IsoSourceIndex.
                    if (monitorItem.InternalName.Replace("#", "").Equals(((IsoColorGroup)this.IsoMonitorData.IsoSourceIndex).ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.ProgramClean)
                {
                    if (monitorItem.InternalName.Equals("program_clean", StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.MePreview)
                {
                    if (monitorItem.InternalName.Equals("me_preview", StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
                else if (this.IsoMonitorData.IsoSource == IsoSource.MeFollow)
                {
                    if (monitorItem.InternalName.Equals("me_follow", StringComparison.OrdinalIgnoreCase))
                    {
                        SelectMenuItem(monitorItem);
                    }
                }
            }
        }

        /// <summary>
        /// Hides or shows the Scopes menu items
        /// </summary>
        /// <param name="enabled"></param>
        private void EnableScopesMenus(bool enabled)
        {
            // Defaults for a non-scope monitor: scope-only parts hidden, configuration parts
            // shown, and framebuffer, M/E and extra-output items following their settings. The
            // flag is true when the monitor shows a scope.
            Visibility waveformBusMenu = Visibility.Collapsed;
            Visibility signalColorVisibility = Visibility.Collapsed;
            Visibility systemConfigVisibility = Visibility.Visible;
            Visibility showFb = Access.Setting("/features/supports_framebuffers").Equals("false") ? Visibility.Collapsed : Visibility.Visible;
            Visibility showMe = Access.Setting("/iso_monitors/mes").Equals("false") ? Visibility.Collapsed : Visibility.Visible;
            Visibility showOther = Access.Setting("/iso_monitors/all_outputs").Equals("false") ? Visibility.Collapsed : Visibility.Visible;

            // The HLC titles item is shown only for this product type.
            bool SuperDEngineMod = Access.ProductType() == ProductType.HDRS400;
            Visibility showHlc = SuperDEngineMod ? Visibility.Visible : Visibility.Collapsed;


            // In scope mode the colour submenu is shown and the configuration, framebuffer and M/E
            // items are hidden; the bus selector appears only when its setting is "true" in any
            // casing.
            if (enabled)
            {
                signalColorVisibility = Visibility.Visible;
                systemConfigVisibility = Visibility.Collapsed;
                showFb = Visibility.Collapsed;
                showMe = Visibility.Collapsed;
                if (Access.Setting("/features/waveform_bus_selection").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    waveformBusMenu = Visibility.Visible;
                }
                // For io index 2, or when a bus is already followed, BusFollowing is rewritten
                // from CurrentScopesSource: "preview" gives Preview, "program" gives Program, and
                // anything else gives None. The comparison is case-sensitive.
                if (IsoMonitorData.SwitcherIoIndex == 2 || IsoMonitorData.BusFollowing != IsoBus.None)
                {
                    if (IsoMonitorData.CurrentScopesSource.Equals("preview")) IsoMonitorData.BusFollowing = IsoBus.Preview;
                    else if (IsoMonitorData.CurrentScopesSource.Equals("program")) IsoMonitorData.BusFollowing = IsoBus.Program;
                    else IsoMonitorData.BusFollowing = IsoBus.None;
                }
                else if (IsoMonitorData.SwitcherIoIndex == 0)
                {
                    this.IsEnabled = true;
                }
                else if (IsoMonitorData.SwitcherIoIndex == 1)
                {
                    this.IsEnabled = true;
                }
            }
            else
            {
                this.IsEnabled = true;
            }

            // The source menus follow systemConfigVisibility, so they are visible outside scope
            // mode and hidden inside it. A dynamic_workspaces value of "false" hides them,
            // together with the framebuffer and M/E menus.
            Visibility d69Active = systemConfigVisibility;
            if (Access.Setting("/features/dynamic_workspaces").Equals("false"))
            {
                d69Active = Visibility.Collapsed;
                showFb = Visibility.Collapsed;
                showMe = Visibility.Collapsed;
            }
            // Configure is hidden when the monitor shows program, program clean or an output and
            // the output panel setting is "false". Its separator follows the same rule but
            // otherwise takes systemConfigVisibility.
            bool outputPanelConfig = string.Equals(Access.Setting("/output_panel/enabled"), "false");
            bool iIOIoInputMonitor = IsoMonitorData.IsoSource == IsoSource.Program || IsoMonitorData.IsoSource == IsoSource.ProgramClean || IsoMonitorData.IsoSource == IsoSource.Output;
            Visibility visInputOutputModifyable = iIOIoInputMonitor && outputPanelConfig ? Visibility.Collapsed : Visibility.Visible;
            Visibility visInputOutputModifyableSeperator = iIOIoInputMonitor && outputPanelConfig ? Visibility.Collapsed : systemConfigVisibility;
            ConfigureMenuItem.Visibility = visInputOutputModifyable;

            // IO Change Menu would not be visible with dynamic ws enabled
            if (Access.Setting("/features/iso_context_io_change") != "false" && Access.Setting("/features/dynamic_workspaces").Equals("false"))
            {
                d69Active = Visibility.Visible;
                showFb = Visibility.Collapsed;
                showMe = Visibility.Collapsed;

                OutputsMenu.Visibility = d69Active;
                CamerasMenu.Visibility = d69Active;
                MediaMenu.Visibility = d69Active;
                FbMenu.Visibility = showFb;
                MeMenu.Visibility = showMe;
                FollowMenu.Visibility = Visibility.Collapsed;
                ImagesMenu.Visibility = Visibility.Collapsed;
                ClockMenuItem.Visibility = d69Active;
                OverlaysMenu.Visibility = systemConfigVisibility;
                RegSeparator1.Visibility = d69Active;
                RegSeparator2.Visibility = visInputOutputModifyableSeperator;
            }
            else
            {
                // Otherwise every source menu, including follow and images, takes the visibility
                // computed above.
                OutputsMenu.Visibility = d69Active;
                CamerasMenu.Visibility = d69Active;
                MediaMenu.Visibility = d69Active;
                FbMenu.Visibility = showFb;
                MeMenu.Visibility = showMe;
                FollowMenu.Visibility = d69Active;
                ImagesMenu.Visibility = d69Active;
                ClockMenuItem.Visibility = d69Active;
                OverlaysMenu.Visibility = systemConfigVisibility;
                RegSeparator1.Visibility = d69Active;
                RegSeparator2.Visibility = visInputOutputModifyableSeperator;
            }

            // Extra M/E and output items follow the all_outputs setting, both in the source menus
            // and in the scope menus.
            HlcTitlesMenuItem.Visibility = showHlc;
            MeItem.Visibility = showOther;
            MeFollowItem.Visibility = showOther;
            Output1.Visibility = showOther;
            Output2.Visibility = showOther;

            // Program clean needs both the extra outputs and the source menus to be visible.
            ProgClean.Visibility = showOther == Visibility.Visible && d69Active == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed; // Hack

            // Program and preview share the visibility of the source menus.
            ProgItem.Visibility = d69Active; // Hack
            PrevItem.Visibility = d69Active; // Hack

            MeItemScopes.Visibility = showOther;
            MeFollowItemScopes.Visibility = showOther;
            ProgCleanScopes.Visibility = showOther;
            Output1Scopes.Visibility = showOther;
            Output2Scopes.Visibility = showOther;
            Output3Scopes.Visibility = showOther;
            Output4Scopes.Visibility = showOther;
            // Pairs each output item with its scope counterpart. Rows from NumberOfNetworkOutputs
            // upward are collapsed; with a value of 2, outputs 3 to 5 and their scope items are
            // hidden, even after the lines above showed them.
            MenuItem[,] outs = new MenuItem[,]
            {
                { Output1, Output1Scopes },
                { Output2, Output2Scopes },
                { Output3, Output3Scopes },
                { Output4, Output4Scopes },
                { Output5, Output5Scopes }
            };
            for (int i = Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs; i < outs.GetLongLength(0); i++)
            {
                for (int j = 0; j < outs.GetLongLength(1); j++)
                {
                    if (outs[i, j] != null)
                    {
                        outs[i, j].Visibility = Visibility.Collapsed;
                    }
                }
            }
            // The colour submenu stays hidden for ScopePreview, even in scope mode.
            this.SignalColorMenu.Visibility = IsoMonitorData.ScopeType == ScopeType.ScopePreview ? Visibility.Collapsed : signalColorVisibility;
            // The bus selector and its separator appear only in scope mode with the bus-selection
            // setting on.
            this.ScopesSourceMenu.Visibility = waveformBusMenu;
            this.ScopesSeparator1.Visibility = waveformBusMenu;
        }

        /// <summary>
        /// Change the UI according to the system configuration
        /// </summary>
        private void ProcessVersioning()
        {
            // Reapplies the framebuffer setting after EnableScopesMenus, which may have shown the
            // framebuffer menu.
            if (Access.Setting("/features/supports_framebuffers").Equals("false"))
            {
                FbMenu.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        /// <summary>
        /// Browses for one image; the pick (or the browser's error) goes to OnFileBrowserChanged.
        /// </summary>
        private void OnBrowseClicked(object sender, RoutedEventArgs e)
        {
            // The menu closes before the browser opens. The browser call returns the chosen names,
            // which are wrapped as assets; an exception is passed on as its message with an empty
            // list, so OnFileBrowserChanged handles both outcomes.
            IsOpen = false;
            try
            {
                var files = XDFileBrowserController.StartFileBrowser(Application.Current.MainWindow, SelectionMode.Single,
                    DirectoryProperties.ShortcutType.Images, DirectoryProperties.ShortcutType.Images);
                OnFileBrowserChanged(this, new XDFileBrowserController.FileBrowserChangedEventArgs(files.Select(f => new Asset { Filename = f }).ToList()));
            }
            catch (Exception ex)
            {
                OnFileBrowserChanged(this, new XDFileBrowserController.FileBrowserChangedEventArgs(new List<Asset>(), ex.Message));
            }
        }

        private void OnFileBrowserChanged(object sender, XDFileBrowserController.FileBrowserChangedEventArgs e)
        {
            
            // The error is reported as a warning, and processing goes on with the asset list,
            // which is empty in the error case.
            if (!string.IsNullOrEmpty(e.Error))
            {
                NotificationSystem.Instance.AddMessage("Unhandled Filebrowser Exception: " + e.Error, PriorityLevel.Warning);
            }

            // Only a single pick is used; zero or several picks leave the list and the menu
            // unchanged apart from focus.
            if (e.ListOfAssets.Count() == 1)
            {
                var asset = e.ListOfAssets.FirstOrDefault();
                if (asset != null && File.Exists(asset.Filename))
                {
                    // The pick goes to the front, Distinct keeps the first occurrence, and the
                    // list is trimmed to 5. With [a,b,c,d,e], picking c gives [c,a,b,d,e] and
                    // picking f gives [f,a,b,c,d].
                    m_RecentImagePaths.Insert(0, asset.Filename);
                    var paths = m_RecentImagePaths.Distinct<string>().ToList();
                    m_RecentImagePaths.Clear();
                    paths.ForEach(x => m_RecentImagePaths.Add(x));
                    while (m_RecentImagePaths.Count > 5)
                    {
                        m_RecentImagePaths.Remove(m_RecentImagePaths.Last());
                    }

                    // Persists the reordered list into the same session attributes that the static
                    // constructor reads.
                    for (int i = 0; i < m_RecentImagePaths.Count; i++)
                    {
                        SessionHandler.GetSessionHandler().SetAttribute("IsoMonitorImagePaths" + i.ToString(), m_RecentImagePaths[i], false);
                    }

                    // Clears every check mark; the loop below then checks slot 0, which now holds
                    // the new pick.
                    SelectMenuItem((MenuItem)null);
                    int j = 0;
                    foreach (var imgItem in this.ImageMenuItems)
                    {
                        if (m_RecentImagePaths.Count() > j)
                        {
                            imgItem.Tag = m_RecentImagePaths.ElementAt(j);
                            imgItem.Header = Path.GetFileName(m_RecentImagePaths.ElementAt(j));
                            imgItem.IsChecked = j == 0; //If we got here it means the new filename is at position 0. 
                            imgItem.Visibility = Visibility.Visible;
                            if (imgItem.IsChecked) {
                                // The new image is stored and announced as soon as slot 0 is
                                // checked, as in OnImageItemClicked.
                                this.IsoMonitorData.ImagePath = imgItem.Tag as string;
                                if (SourceSelected != null) SourceSelected(this, new IsoSourceChangedEventArgs("image"));
                            } 
                        }
                        else
                        {
                            // Slots beyond the list length are hidden.
                            imgItem.Visibility = Visibility.Collapsed;
                        }
                        // Stops after five slots, matching the five-path limit.
                        if (++j >= 5) break;
                    }

                    ImagesSeparator.Visibility = m_RecentImagePaths.Count() == 0 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            // Returns focus to the main window after the browser dialog.
            Application.Current?.MainWindow?.Focus();
        }
    }
}
