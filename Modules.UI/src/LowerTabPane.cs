/*
 * Base for a WPF pane that shows DDR views and other tabs in a left and a right TabControl, with
 * an audio mixer TabControl stacked over them; which layer is in front is kept as a Z-index, 99
 * for the front and 1 for the back. InitLowerTabPane attaches the "show_..._tab" shortcuts to
 * ShowTabShortcut and wires every tab whose Tag names a DDR: a focus handler, a context menu, and
 * the switcher source list that the program/preview methods use to flag tabs. OnTabSelected reacts
 * to selections by moving the layers and updating CurrentSelectedDdr and shortcut focus. It also
 * records the first selection of each of the three controls, and once all three have reported,
 * LoadSavedTab restores the indices and the layer saved in the session. TabSelectionChanged writes
 * those values back to the session on a short timer.
 */
using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.DDR;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls;
using FrameWork.Versions.CLR;
using Framework.UI.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CLR = FrameWork.Versions.CLR;
using DDR = Components.UI.DDR;

namespace Modules.UI
{
    /// <summary>
    /// Subclasses supply the three TabControls and the special tab items through the abstract
    /// getters, and raise the handlers below from their tab items. As an IShortcutProvider it has
    /// no children or commands, and it keeps its parent and prefix in ShortcutsManager.
    /// </summary>
    public abstract class LowerTabPane : System.Windows.Controls.UserControl, IShortcutProvider
    {
        /// <summary>
        /// Shared holder whose Value is the DDR that last got focus, was clicked, or sits in the
        /// last selected tab. Every handler writes into Value rather than replacing the holder.
        /// </summary>
        private DdrInfo _CurrentSelectedDdr = new DdrInfo();

        /// <summary>
        /// Index of the remembered left tab, or -1 for none. Selecting a right tab re-selects this
        /// index so that both panels stay showing, and TabSelectionChanged saves it to the session.
        /// </summary>
        protected int m_LeftTabIndex = -1;

        /// <summary>
        /// Right-side counterpart of m_LeftTabIndex. Selecting a left tab restores it on
        /// TabControlRight.
        /// </summary>
        protected int m_RightTabIndex = -1;

        /// <summary>
        /// Re-entrancy guard for OnTabSelected. Setting SelectedIndex inside that handler selects
        /// other tabs, which raises their Selected events while this is true, so those nested calls
        /// do nothing.
        /// </summary>
        protected bool m_IsProcessingTabSelection = false;

        /// <summary>
        /// The first Selected event seen from the audio mixer tab only sets this flag and does no
        /// layer switching. Together with the two flags below, it gates LoadSavedTab in
        /// OnTabControlInitialized.
        /// </summary>
        protected bool m_IsAudiomixerTabLoaded = false;

        protected bool m_IsLeftTabLoaded = false;

        protected bool m_IsRightTabLoaded = false;

        /// <summary>
        /// Read once, when the pane is constructed; only the exact string "true" turns it on. While
        /// on, InitLowerTabPane also attaches the "show_livestory_tab" shortcut.
        /// </summary>
        protected bool m_automationEnabled = CLR.Access.Setting("/features/word_automation").Equals("true");

        public AudioMixer4 AudioMixer
        {
            get { return (AudioMixer4)GetValue(AudioMixerProperty); }
            set { SetValue(AudioMixerProperty, value); }
        }

        /// <summary>
        /// Dependency property behind AudioMixer, so the mixer instance can be set by binding; its
        /// default is null.
        /// </summary>
        public static readonly DependencyProperty AudioMixerProperty =
            DependencyProperty.Register("AudioMixer", typeof(AudioMixer4), typeof(LowerTabPane), new PropertyMetadata(null));

        public const int MinLowerTabPaneHeight = 115;

        /// <summary>
        /// The left, right and audio TabControls must be non-null once the pane is loaded, because
        /// LoadSavedTab, OnTabSelected and the background-state methods use them without null
        /// checks.
        /// </summary>
        public abstract TabControl TabControlLeft
        {
            get;
        }

        public abstract TabControl TabControlRight
        {
            get;
        }

        public abstract TabControl TabControlAudio
        {
            get;
        }

        public abstract OnyxLowerTabItem AudioMixerTabControl
        {
            get;
        }

        public abstract OnyxLowerTabItem BuffersTabControl
        {
            get;
        }

        public abstract Components.UI.Switcher.FrameBufferBin BuffersControl
        {
            get;
        }

        /// <summary>
        /// Must run after the tab items exist and their names are registered, because DDRs are
        /// found with FindName. It also creates DdrList, which ManuallyRegisterDDR appends to, so
        /// that method needs this one to have run first.
        /// </summary>
        public void InitLowerTabPane()
        {
            var columns = ColumnList.GetColumnList();
            var shortcuts = Shortcuts.GetShortcuts();

            // One shortcut per DDR column, built from the column Id in lower case: an Id "DDR1"
            // gives "show_ddr1_tab". ShowTabShortcut later strips the affixes and matches the rest
            // against tab Tags without regard to case.
            columns.Where(col => col.Type == ColumnType.DDR)
                   .ToList()
                   .ForEach(column =>
                   shortcuts.AttachToShortcut("show_" + column.Id.ToLower() + "_tab",
                                              ShowTabShortcut));

            // These two names do not end in "_tab", so ShowTabShortcut skips its tag search for
            // them and handles them in its audio mixer branch instead.
            shortcuts.AttachToShortcut("show_external_audiomixer", ShowTabShortcut);
            shortcuts.AttachToShortcut("show_internal_audiomixer", ShowTabShortcut);

            shortcuts.AttachToShortcut("show_sound_tab", ShowTabShortcut);
            shortcuts.AttachToShortcut("show_ptz_tab", ShowTabShortcut);
            shortcuts.AttachToShortcut("show_buffers_tab", ShowTabShortcut);

            if (m_automationEnabled)
            {
                shortcuts.AttachToShortcut("show_livestory_tab", ShowTabShortcut);
            }

            // Replaces any earlier list, so calling this again drops the entries from earlier
            // calls.
            DdrList = new List<DdrData>();

            foreach (var tabItemToInit in AllTabItems)
            {
                // A tab's Tag is taken as the name of a DDR element in this control's namescope.
                // Tabs whose Tag is not a string, or does not name a DDR, get no wiring.
                var name = tabItemToInit.Tag as string;
                var ddr = FindName(name) as DDR.DDR;

                if (ddr != null)
                {
                    ddr.Tag = name;
                    // Focusing the DDR makes it current and gives shortcut focus to its own tab,
                    // the audio mixer tab and the buffers tab. Every other tab loses it, because
                    // the expression reduces to "ti is this tab, the mixer tab or the buffers
                    // tab".
                    ddr.GotFocus += (sender, e) =>
                    {
                        CurrentSelectedDdr.Value = ddr;

                        AllTabItems.ForEach(ti =>
                        {
                            ti.IsShortcutFocused =
                                !(ti != tabItemToInit &&
                                    ti != AudioMixerTabControl) ||
                                ti == BuffersTabControl;
                        });
                    };

                    // Only DDRs that have a matching column get a DdrData. A non-negative
                    // SwitIndex is added to the tab's SourcesList, so that switching that source
                    // to program or preview flags this tab.
                    var column = columns.GetColumnByName(ddr.Name);
                    if (column != null)
                    {
                        var ddrInfo = new DdrData(ddr, column.ColumnIndex);
                        DdrList.Add(ddrInfo);

                        if (ddrInfo.SwitIndex >= 0)
                            tabItemToInit.SourcesList.Add(ddrInfo.SwitIndex);
                    }

                    // Looked up again by the tab's Tag rather than the DDR's Name. A menu appears
                    // only for a column with a non-negative index, and it replaces any ContextMenu
                    // the tab already had.
                    var colDDR = ColumnList.GetColumnList().GetColumnByName(name);
                    if (colDDR != null && colDDR.ColumnIndex >= 0)
                    {
                        // Setup the ContextMenu to allow custom inputs
                        tabItemToInit.ContextMenu = new ContextMenu();
                        var menuItem = new MenuItem { Header = Strings.Configure_Ell };
                        // The lambda captures colDDR and ddr of this iteration, so each menu
                        // configures its own input.
                        menuItem.Click += (s, e) => Switcher.RequestInputConfig(colDDR, ddr);
                        tabItemToInit.ContextMenu.Items.Add(menuItem);
                    }
                }
            }

            // Only the first tab tagged "PTZ" (any case) is used. It is shown only when the
            // "/features/ptz" setting is exactly "true", and LowerTabBar is given
            // OnRequestPtzConfig as the callback for its configure request.
            var PTZItem = AllTabItems.Where(item => "PTZ".Equals(item.Tag as string, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (PTZItem != null)
            {
                PTZItem.Visibility = CLR.Access.Setting("/features/ptz").Equals("true") ?
                    Visibility.Visible : Visibility.Collapsed;
                LowerTabBar.TabPtz.Show(PTZItem, OnRequestPtzConfig);
            }
        }

        /// <summary>
        /// Does the same wiring as the loop in InitLowerTabPane, for a single tab whose DDR name is
        /// passed in directly instead of read from the Tag. The focus handler still walks
        /// AllTabItems, so a tab outside the left and right controls only takes part if it is one
        /// of the special tabs.
        /// </summary>
        protected void ManuallyRegisterDDR(OnyxLowerTabItem tabItemToInit, string name)
        {
            var columns = ColumnList.GetColumnList();

            string tag = name;
            var ddr = FindName(name) as DDR.DDR;

            if (ddr != null)
            {
                ddr.Tag = tag;
                ddr.GotFocus += (sender, e) =>
                {
                    CurrentSelectedDdr.Value = ddr;

                    AllTabItems.ForEach(ti =>
                    {
                        ti.IsShortcutFocused =
                            !(ti != tabItemToInit &&
                                ti != AudioMixerTabControl) ||
                            ti == BuffersTabControl;
                    });
                };

                var column = columns.GetColumnByName(ddr.Name);
                if (column != null)
                {
                    var ddrInfo = new DdrData(ddr, column.ColumnIndex);
                    DdrList.Add(ddrInfo);

                    if (ddrInfo.SwitIndex >= 0)
                        tabItemToInit.SourcesList.Add(ddrInfo.SwitIndex);
                }

                var colDDR = ColumnList.GetColumnList().GetColumnByName(tag);
                if (colDDR != null && colDDR.ColumnIndex >= 0)
                {
                    // Setup the ContextMenu to allow custom inputs
                    tabItemToInit.ContextMenu = new ContextMenu();
                    var menuItem = new MenuItem { Header = Strings.Configure_Ell };
                    menuItem.Click += (s, e) => Switcher.RequestInputConfig(colDDR, ddr);
                    tabItemToInit.ContextMenu.Items.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Built once, on first access, from the children found at that time. Tabs added to
        /// TabControlLeft later are not picked up. The tabs are read from its Items, which hold
        /// them in the constructor already, before any template puts them in the visual tree.
        /// </summary>
        public List<OnyxLowerTabItem> LeftTabItems
        {
            get
            {
                if (_LeftTabItems == null)
                {
                    // If TabControlLeft is null on first access, an empty list is cached and never
                    // rebuilt, even after the control appears.
                    _LeftTabItems = TabControlLeft == null ? new List<OnyxLowerTabItem>() : TabControlLeft.Items.OfType<OnyxLowerTabItem>().ToList();
                }
                return _LeftTabItems;
            }
        }

        private List<OnyxLowerTabItem> _LeftTabItems;

        public List<OnyxLowerTabItem> RightTabItems
        {
            get
            {
                if (_RightTabItems == null)
                {
                    // Same caching as LeftTabItems. A null TabControlRight on first access leaves
                    // this list empty for the life of the pane.
                    _RightTabItems = TabControlRight == null ? new List<OnyxLowerTabItem>() : TabControlRight.Items.OfType<OnyxLowerTabItem>().ToList();
                }
                return _RightTabItems;
            }
        }

        private List<OnyxLowerTabItem> _RightTabItems;

        public List<OnyxLowerTabItem> AllTabItems
        {
            get
            {
                // Builds a new list on each access, with left items first and duplicates removed
                // by Union. Changes to the returned list have no effect on the pane.
                return LeftTabItems.Union(RightTabItems).ToList();
            }
        }

        public DdrInfo CurrentSelectedDdr
        {
            get { return _CurrentSelectedDdr; }
            // Replacing the holder does not move any DDR; handlers write into whichever holder is
            // current when they run.
            set { _CurrentSelectedDdr = value; }
        }

        /// <summary>
        /// Raised only by OpenTabWithName, with the TabControl that now holds the opened tab.
        /// </summary>
        public event EventHandler<TabControl> TabChangedTCS;
        /// <summary>
        /// The last tab opened through OpenTabWithName. CheckIfTabIsSelected compares against this,
        /// not against the TabControl's real selection.
        /// </summary>
        private OnyxLowerTabItem selectedTCSTab;

        public void OpenTabWithName(string name)
        {
            var tabToOpen = FindName(name) as OnyxLowerTabItem;

            // Acts only when the named element is an OnyxLowerTabItem whose logical parent is a
            // TabControl; any other name leaves the selection and selectedTCSTab unchanged.
            if(tabToOpen != null && tabToOpen.Parent is TabControl)
            {
                selectedTCSTab = tabToOpen;
                ((TabControl)tabToOpen.Parent).SelectedItem = tabToOpen;
                TabChangedTCS?.Invoke(this, (TabControl)tabToOpen.Parent);
            }
        }

        /// <summary>
        /// True only when the named tab is the one last opened by OpenTabWithName. A tab selected
        /// by a click or a shortcut returns false, and the last opened tab keeps returning true
        /// after the user selects another.
        /// </summary>
        public bool CheckIfTabIsSelected(string name)
        {
            var tabToCheck = FindName(name) as OnyxLowerTabItem;

            if (tabToCheck != null && tabToCheck.Parent is TabControl)
            {
                if(selectedTCSTab == tabToCheck)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a switcher input number to its column, then looks for a tab whose Tag equals the
        /// column Id. For a BUFFER column the buffers tab also matches. A match on the left wins,
        /// and the right is used only when the left has none; an unknown input or no match changes
        /// nothing.
        /// </summary>
        public void OpenTabForInputNumber(int input)
        {
            var col = ColumnList.GetColumnList().GetColumn(input);
            if (col != null)
            {
                var tabToOpenLeft = LeftTabItems.Where(tab => col.Id.Equals(tab.Tag as string, StringComparison.OrdinalIgnoreCase) ||
                    (col.Type == ColumnType.BUFFER && tab == BuffersTabControl)).FirstOrDefault();
                var tabToOpenRight = RightTabItems.Where(tab => col.Id.Equals(tab.Tag as string, StringComparison.OrdinalIgnoreCase) ||
                    (col.Type == ColumnType.BUFFER && tab == BuffersTabControl)).FirstOrDefault();

                if(tabToOpenLeft != null)
                    TabControlLeft.SelectedItem = tabToOpenLeft;
                else if (tabToOpenRight != null)
                    TabControlRight.SelectedItem = tabToOpenRight;
            }
        }

        // New program/preview selection
        public void ProcessNewProgramSelection(int program) { AllTabItems.ForEach(tabItem => tabItem.IsProgram = tabItem.SourcesList.Contains(program)); }
        /// <summary>
        /// Each tab is flagged only when its SourcesList holds the given index, and every other tab
        /// is cleared. A tab with SourcesList {3} gets IsPreview true for preview 3 and false for
        /// 4.
        /// </summary>
        public void ProcessNewPreviewSelection(int preview) { AllTabItems.ForEach(tabItem => tabItem.IsPreview = tabItem.SourcesList.Contains(preview)); }

        public int SelectedIndex
        {
            // Reports only the left control's selection.
            get { return TabControlLeft.SelectedIndex; }
        }

//region Savable tab States

        protected void LoadSavedTab()
        {
            // The values come back as strings. int.TryParse sets its result to 0 when parsing
            // fails, so a non-numeric saved value gives index 0 rather than -1.
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();

            string leftTabValue = sessionHandler.GetAttribute("lower_tab_index_left");
            string rightTabValue = sessionHandler.GetAttribute("lower_tab_index_right");
            string audioTabValue = sessionHandler.GetAttribute("audiomixer_tab_z_index");

            int left = -1, right = -1, audio = -1;
            //Load saved tabs
            if (!string.IsNullOrEmpty(leftTabValue))
                int.TryParse(leftTabValue, out left);
            if (!string.IsNullOrEmpty(rightTabValue))
                int.TryParse(rightTabValue, out right);

            // A saved index is used only when it lies inside the current item count; with 4 left
            // items, a saved "2" is kept and "5" is ignored. A kept item is also marked
            // IsSelectedInBackground.
            if (left >= 0 && TabControlLeft.Items.Count > left)
            {
                m_LeftTabIndex = left;
                var item = TabControlLeft.Items[m_LeftTabIndex] as OnyxLowerTabItem;
                if (item != null)
                    item.IsSelectedInBackground = true;
            }

            if (right >= 0 && TabControlRight.Items.Count > right)
            {
                m_RightTabIndex = right;
                var item = TabControlRight.Items[m_RightTabIndex] as OnyxLowerTabItem;
                if (item != null)
                    item.IsSelectedInBackground = true;
            }

            // The audio Z-index was saved as 99 or 1, and only 99 restores the mixer to the front.
            // In that case the left and right selections are cleared, while their remembered
            // indices and background marks stay.
            if (!string.IsNullOrEmpty(audioTabValue) && int.TryParse(audioTabValue, out audio) && audio == 99)
            {
                //Switch to Audiomixer tab
                TabControlAudio.SelectedIndex = 0;
                TabControlRight.SelectedIndex = -1;
                TabControlLeft.SelectedIndex = -1;
                Panel.SetZIndex(TabControlAudio, 99);
                Panel.SetZIndex(TabControlRight, 1);
                Panel.SetZIndex(TabControlLeft, 1);
            }
            else
            {
                //Restore old view
                TabControlAudio.SelectedIndex = -1;
                Panel.SetZIndex(TabControlAudio, 1);
                Panel.SetZIndex(TabControlRight, 99);
                Panel.SetZIndex(TabControlLeft, 99);
                // The remembered left tab is reselected only while it is visible. Otherwise the
                // first visible left tab, the lowest index, is taken and remembered; if none is
                // visible, the selection is left as it was.
                if (m_LeftTabIndex >= 0 && m_LeftTabIndex < TabControlLeft.Items.Count && (TabControlLeft.Items[m_LeftTabIndex] as FrameworkElement)?.Visibility == Visibility.Visible)
                {
                    TabControlLeft.SelectedIndex = m_LeftTabIndex;
                }
                else
                {
                    for (int lv = 0; lv < TabControlLeft.Items.Count; lv++)
                    {
                        if ((TabControlLeft.Items[lv] as FrameworkElement)?.Visibility == Visibility.Visible)
                        {
                            m_LeftTabIndex = lv;
                            TabControlLeft.SelectedIndex = lv;
                            break;
                        }
                    }
                }

                // The right panel falls back the other way: it searches from the last item down,
                // so the highest visible index wins.
                if (m_RightTabIndex >= 0 && m_RightTabIndex < TabControlRight.Items.Count && (TabControlRight.Items[m_RightTabIndex] as FrameworkElement)?.Visibility == Visibility.Visible)
                {
                    TabControlRight.SelectedIndex = m_RightTabIndex;
                }
                else
                {
                    for (int rv = RightTabItems.Count - 1; rv >= 0; rv--)
                    {
                        if ((TabControlRight.Items[rv] as FrameworkElement).Visibility == Visibility.Visible)
                        {
                            m_RightTabIndex = rv;
                            TabControlRight.SelectedIndex = rv;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restoring the default tab is left to OnTabControlInitialized, which waits until all
        /// three TabControls have reported a selection.
        /// </summary>
        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            //Setting default tab handled in OnTabControlInitialized
        }

        /// <summary>
        /// OnTabSelected calls this once for each control's first selection. The restore runs on
        /// the call that sets the last of the three flags, whichever control that is.
        /// </summary>
        public void OnTabControlInitialized()
        {
            if (m_IsAudiomixerTabLoaded && m_IsLeftTabLoaded && m_IsRightTabLoaded)
            {
                LoadSavedTab();
            }
        }
//endregion

        public List<DdrData> DdrList { get; set; }

        public event EventHandler<RequestConfigArgs> RequestBufferConfig;
        public event EventHandler<EventArgs> RequestPtzConfig;

        /// <summary>The pane's tab strip; its PTZ tab names the input a PTZ config request is for.</summary>
        public LowerTabBar LowerTabBar { get; } = new LowerTabBar();

        /// <summary>
        /// Forwards to RequestBufferConfig subscribers with the original sender; nothing happens
        /// when there are none.
        /// </summary>
        public virtual void OnRequestBufferConfig(object sender, RequestConfigArgs args)
        {
            if (RequestBufferConfig != null)
                RequestBufferConfig(sender, args);
        }

        /// <summary>
        /// When a client activates a shortcut to display a particular tab, this routine selects that tab in the visual tree
        /// </summary>
        /// <param name="sender">Sender of the shortcut</param>
        /// <param name="e"></param>
        private void ShowTabShortcut(object sender, ShortcutEventArgs e)
        {
            // Shortcut is in the form "show_<shortcutname>_tab" where <shortcutname> is the tag of the tab
            if (e.ShortcutName.StartsWith("show_") && e.ShortcutName.EndsWith("_tab"))
            {
                // Replace removes every occurrence, not only the affixes: "show_ddr1_tab" becomes
                // "ddr1", but a Tag that itself contains "_tab" or "show_" can never match.
                var tabToFind = e.ShortcutName.Replace("show_", "").Replace("_tab", "");
                var tabToOpenLeft = (LeftTabItems.Where(tb => tabToFind.Equals(tb.Tag as string, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
                var tabToOpenRight = RightTabItems.Where(tb => tabToFind.Equals(tb.Tag as string, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // Unlike OpenTabForInputNumber, both sides are checked on their own, so a Tag
                // found in both controls is selected in both.
                if (tabToOpenLeft != null)
                    TabControlLeft.SelectedItem = tabToOpenLeft;
                if (tabToOpenRight != null)
                    TabControlRight.SelectedItem = tabToOpenRight;
            }

            if ("show_external_audiomixer".Equals(e.ShortcutName, StringComparison.OrdinalIgnoreCase) ||
                "show_internal_audiomixer".Equals(e.ShortcutName, StringComparison.OrdinalIgnoreCase))
            {
                // Both mixer shortcuts select the same mixer tab.
                TabControlAudio.SelectedItem = AudioMixerTabControl;
            }
        }

        /// <summary>
        /// Before the mixer comes to the front and the left and right selections are cleared, this
        /// copies each tab's IsSelected into IsSelectedInBackground so the panels still show which
        /// tabs were chosen. foreach casts every item, so each one must be an OnyxLowerTabItem.
        /// </summary>
        protected void RefreshBackgroundStates()
        {
            foreach (OnyxLowerTabItem item in TabControlRight.Items)
            {
                item.IsSelectedInBackground = item.IsSelected;
            }

            foreach (OnyxLowerTabItem item in TabControlLeft.Items)
            {
                item.IsSelectedInBackground = item.IsSelected;
            }
        }

        /// <summary>
        /// Clears the background marks on every left and right tab before those panels come back to
        /// the front, so that only real selections remain highlighted.
        /// </summary>
        protected void ClearBackgroundStates()
        {
            foreach (OnyxLowerTabItem item in TabControlRight.Items)
            {
                item.IsSelectedInBackground = false;
            }

            foreach (OnyxLowerTabItem item in TabControlLeft.Items)
            {
                item.IsSelectedInBackground = false;
            }
        }

        /// <summary>
        /// Given to LowerTabBar.TabPtz.Show in InitLowerTabPane; it forwards to RequestPtzConfig
        /// subscribers, if any.
        /// </summary>
        protected void OnRequestPtzConfig(object sender, EventArgs e)
        {
            if (RequestPtzConfig != null)
                RequestPtzConfig(sender, e);
        }

        /// <summary>
        /// Raised with null event args from the tab-click handlers when a click on the already
        /// selected tab should hide the media pane.
        /// </summary>
        public event EventHandler HideMediaPane;

        /// <summary>
        /// Process a click on the tab header to force the AudioMixer etc to disappear if user clicks active tab 
        /// as we want to mimic the behaviour of the non-HD system.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnTabClicked(object sender, MouseButtonEventArgs args)
        {
            // Only a click on the header counts. The handler returns when the pointer is over the
            // tab's content, or when the content is not a UIElement, and it does nothing unless
            // HideMediaPane has subscribers and the clicked tab is already selected.
            var tab = sender as OnyxLowerTabItem;
            if (tab != null && tab.IsMouseOver)
            {
                if (HideMediaPane != null)
                {
                    var control = tab.Content as UIElement;
                    // Skip if clicking on ourselves on whatever control which may be in the tab
                    if (control == null || control.IsMouseOver)
                        return;

                    var tabControl = tab.Parent as TabControl;
                    if (tabControl != null && tabControl.SelectedItem == tab)
                    {
                        // The mixer is in front when its Z-index is 99. A click on the selected
                        // mixer tab while it is in front hides the pane and marks the event
                        // handled. A click on a selected left or right tab hides it only while
                        // those panels are in front, and leaves the event unhandled.
                        bool isActive = Panel.GetZIndex(TabControlAudio) == 99;
                        if (tabControl == TabControlAudio)
                        {
                            if (isActive)
                            {
                                HideMediaPane(this, null);
                                args.Handled = true;
                            }
                        }
                        else
                        {
                            if (!isActive)
                            {
                                HideMediaPane(this, null);
                            }
                        }
                    }
                }
            }
        }

        protected void OnDdrTabClicked(object sender, MouseButtonEventArgs args)
        {
            bool clickedContent = false;
            // The click counts as a header click when the pointer is over the tab but not over its
            // UIElement content. For other senders it stays false.
            var cc = sender as ContentControl;
            if (cc != null && (cc.Content is UIElement))
                clickedContent = cc.IsMouseOver && !(cc.Content as UIElement).IsMouseOver;

            DDR.DDR ddr = null;
            ddr = ControlsHelper.FindAllChildren<DDR.DDR>(sender as DependencyObject).FirstOrDefault();

            if (ddr != null)
            {
                bool isAudio = Panel.GetZIndex(TabControlAudio) == 99;

                // The pane is hidden only when all of these hold: the header of the tab whose DDR
                // is already current was clicked, the mixer is not in front, and HideMediaPane has
                // subscribers. The DDR then becomes current in any case.
                if ((HideMediaPane != null && CurrentSelectedDdr.Value == ddr && !isAudio) && clickedContent)
                {
                    HideMediaPane(this, null);
                }

                if (ddr != null)
                {
                    CurrentSelectedDdr.Value = ddr;
                    AllTabItems.ForEach(tabItem =>
                    {
                        // The sender is the tab itself, so shortcut focus goes to it, the mixer
                        // tab and the buffers tab, and is removed from all other tabs.
                        tabItem.IsShortcutFocused =
                            !(tabItem != sender &&
                                tabItem != AudioMixerTabControl) ||
                            tabItem == BuffersTabControl;
                    });
                }
            }
        }

        protected void TabItem_Drop(object sender, DragEventArgs e)
        {
            // The drop is handed to the first DDR inside the tab, and its returned effects are
            // reported. Tabs without a DDR leave e.Effects as the drag system set it.
            var ddr = ControlsHelper.FindAllChildren<DDR.DDR>(sender as DependencyObject).FirstOrDefault();
            if (ddr != null)
                e.Effects = ddr.Drop(e.Data, e.AllowedEffects);
        }

        protected void TabItem_DragEnter(object sender, DragEventArgs e)
        {
        }

        protected void OnTabSelected(object sender, RoutedEventArgs e)
        {
            // Nested Selected events caused by the SelectedIndex changes below arrive while the
            // guard is set and are ignored.
            if (!m_IsProcessingTabSelection)
            {
                m_IsProcessingTabSelection = true;

                //check what tab was seleceted in which controller
                //ddr tabs are always visible
                if (LeftTabItems.Contains(sender))
                {
                    // After the first left selection: the mixer is deselected and sent to the
                    // back, the left index is remembered, and the remembered right index is
                    // reselected. That reselection is what brings the right panel back after the
                    // mixer had cleared it.
                    if (m_IsLeftTabLoaded)
                    {
                        ClearBackgroundStates();
                        TabControlAudio.SelectedIndex = -1;
                        Panel.SetZIndex(TabControlRight, 99);
                        Panel.SetZIndex(TabControlLeft, 99);
                        Panel.SetZIndex(TabControlAudio, 1);
                        m_LeftTabIndex = TabControlLeft.Items.IndexOf(sender);
                        TabControlRight.SelectedIndex = m_RightTabIndex;


                        // A tab holding a DDR makes that DDR current. For a tab without one, the
                        // DDR in the right panel's selected tab becomes current and its tab gets
                        // shortcut focus, so DDR shortcuts keep a target.
                        var ddr = ControlsHelper.FindAllChildren<DDR.DDR>(sender as DependencyObject).FirstOrDefault();
                        if (ddr != null)
                        {
                            CurrentSelectedDdr.Value = ddr;
                            AllTabItems.ForEach(tabItem =>
                            {
                                tabItem.IsShortcutFocused =
                                    !(tabItem != sender &&
                                        tabItem != AudioMixerTabControl) ||
                                    tabItem == BuffersTabControl;
                            });
                        }
                        else
                        {
                            // Click selects ddr from other lower tabcontrol
                            var rightActiveControl = TabControlRight.SelectedItem as OnyxLowerTabItem;
                            if (rightActiveControl != null)
                            {
                                var ddr1 = ControlsHelper.FindAllChildren<DDR.DDR>(rightActiveControl).FirstOrDefault();
                                if (ddr1 != null)
                                {
                                    CurrentSelectedDdr.Value = ddr1;
                                    rightActiveControl.IsShortcutFocused = true;
                                }
                            }
                        }

                        // Tabs with a string Tag also report "show_<tag>_tab" to the macro
                        // recorder, matching the shortcut names attached in InitLowerTabPane.
                        if (sender is FrameworkElement && !string.IsNullOrEmpty((sender as FrameworkElement).Tag as string))
                            Shortcuts.GetShortcuts().SendShortcutToMacro("show_" + ((sender as FrameworkElement).Tag as string) + "_tab");
                    }
                    else
                    {
                        // The first selection only marks the left control as loaded and may
                        // trigger the session restore; it does no layer switching.
                        m_IsLeftTabLoaded = true;
                        OnTabControlInitialized();
                    }
                }

                if (RightTabItems.Contains(sender))
                {
                    if (m_IsRightTabLoaded)
                    {
                        ClearBackgroundStates();
                        TabControlAudio.SelectedIndex = -1;
                        Panel.SetZIndex(TabControlRight, 99);
                        Panel.SetZIndex(TabControlLeft, 99);
                        Panel.SetZIndex(TabControlAudio, 1);

                        // Mirrors the left branch: the right index is remembered, and the
                        // remembered left index is reselected.
                        m_RightTabIndex = TabControlRight.Items.IndexOf(sender);
                        TabControlLeft.SelectedIndex = m_LeftTabIndex;

                        var ddr = ControlsHelper.FindAllChildren<DDR.DDR>(sender as DependencyObject).FirstOrDefault();
                        if (ddr != null)
                        {
                            CurrentSelectedDdr.Value = ddr;
                            AllTabItems.ForEach(tabItem =>
                            {
                                tabItem.IsShortcutFocused =
                                    !(tabItem != sender &&
                                        tabItem != AudioMixerTabControl) ||
                                    tabItem == BuffersTabControl;
                            });
                        }
                        else
                        {
                            // Click selects ddr from other lower tabcontrol
                            var rightActiveControl = TabControlLeft.SelectedItem as OnyxLowerTabItem;
                            if (rightActiveControl != null)
                            {
                                var ddr1 = ControlsHelper.FindAllChildren<DDR.DDR>(rightActiveControl).FirstOrDefault();
                                if (ddr1 != null)
                                {
                                    CurrentSelectedDdr.Value = ddr1;
                                    rightActiveControl.IsShortcutFocused = true;
                                }
                            }
                        }

                        if (sender is FrameworkElement && !string.IsNullOrEmpty((sender as FrameworkElement).Tag as string))
                            Shortcuts.GetShortcuts().SendShortcutToMacro("show_" + ((sender as FrameworkElement).Tag as string) + "_tab");
                    }
                    else
                    {
                        m_IsRightTabLoaded = true;
                        OnTabControlInitialized();
                    }
                }
                //AudioMixer Tab Selected
                if (sender == AudioMixerTabControl)
                {
                    if (m_IsAudiomixerTabLoaded)
                    {
                        // The background marks are taken before the left and right selections are
                        // cleared, so they record the tabs that were chosen there.
                        RefreshBackgroundStates();
                        TabControlRight.SelectedIndex = -1;
                        TabControlLeft.SelectedIndex = -1;
                        Panel.SetZIndex(TabControlAudio, 99);
                        Panel.SetZIndex(TabControlRight, 1);
                        Panel.SetZIndex(TabControlLeft, 1);
                        // A mixer selection is recorded with the external mixer shortcut name.
                        Shortcuts.GetShortcuts().SendShortcutToMacro("show_external_audiomixer");
                    }
                    else
                    {
                        m_IsAudiomixerTabLoaded = true;
                        OnTabControlInitialized();
                    }

                    // Keeps the AudioMixer from opening on its own: clears its selection when it is not in front,
                    // otherwise clears the selection of the other tab controls.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                if (Panel.GetZIndex(TabControlAudio) < 99)
                                {
                                    TabControlAudio.SelectedIndex = -1;
                                }
                                else
                                {
                                    TabControlLeft.SelectedIndex = -1;
                                    TabControlRight.SelectedIndex = -1;
                                }
                            }));
                }

                // Only reached when this call set the guard, so nested calls do not clear it.
                m_IsProcessingTabSelection = false;
            }


        }

        protected void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection change starts its own timer, which ticks once and then stops. The
            // saved indices and Z-index are read when it ticks, not when the selection changed.
            var timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(100) };

            timer.Tick += (tickSender, args) =>
            {
                //Controls may not be ready when OnLoaded is called. Save after selection changed and tab is initialized.
                if (e.AddedItems.Count > 0 && e.AddedItems[0].GetType() == typeof(OnyxLowerTabItem))
                {
                    OnyxLowerTabItem selectedTab = e.AddedItems[0] as OnyxLowerTabItem;
                    // force focus to the listbox inside the ddr
                    if (selectedTab != null && selectedTab.Content is Grid)
                    {
                        // Only the direct Grid children of the tab content are searched, and each
                        // child that is exactly a DDR has its list box focused.
                        foreach (var item in (selectedTab.Content as Grid).Children)
                            if (selectedTab.Content is Grid)
                                if (item.GetType() == typeof(DDR.DDR))
                                    (item as DDR.DDR)?.FocusListBox();
                    }

                    // All three values are saved together, with no checks. The audio value is the
                    // mixer's current Z-index, 99 or 1, which LoadSavedTab compares with 99 on the
                    // next load.
                    SessionHandler.GetSessionHandler().SetAttribute("lower_tab_index_left", m_LeftTabIndex.ToString(), false);
                    SessionHandler.GetSessionHandler().SetAttribute("lower_tab_index_right", m_RightTabIndex.ToString(), false);
                    SessionHandler.GetSessionHandler().SetAttribute("audiomixer_tab_z_index", Panel.GetZIndex(TabControlAudio).ToString(), false);
                    SessionHandler.GetSessionHandler().SaveSession();
                }

                (tickSender as DispatcherTimer).Stop();
            };
            timer.Start();
        }

        public IShortcutsService ShortcutsService { get; set; }

        /// <summary>
        /// Shortcut parent and prefix are kept in ShortcutsManager against this instance rather
        /// than in fields. The pane reports no child providers and no commands, and its register
        /// begin/end hooks do nothing.
        /// </summary>
        public IShortcutProvider ParentShortcutsProvider
        {
            get { return ShortcutsManager.GetParent(this); }
            set { ShortcutsManager.SetParent(this, value); }
        }

        public IShortcutProvider[] ShortcutProviderChildren
        {
            get { return new IShortcutProvider[0]; }
        }

        public string ShortcutPrefix
        {
            get { return ShortcutsManager.GetPrefix(this); }
            set { ShortcutsManager.SetPrefix(this, value); }
        }

        public Components.UI.Services.Interfaces.Entities.ICommand[] Commands
        {
            get { return new Components.UI.Services.Interfaces.Entities.ICommand[0]; }
        }

        public void ShortcutsRegisterBegin()
        {
        }

        public void ShortcutsRegisterEnd()
        {
        }

        /// <summary>
        /// View-state parent and name are likewise kept in ViewStateManager. The pane has no
        /// view-state children, and its initialize begin/end hooks do nothing.
        /// </summary>
        public IViewStateRequester ParentViewStateRequester
        {
            get { return ViewStateManager.GetParent(this); }
            set { ViewStateManager.SetParent(this, value); }
        }

        public IViewStateRequester[] ViewStateRequesterChildren
        {
            get { return new IViewStateRequester[0]; }
        }

        /// <summary>
        /// Virtual, so a subclass may supply its own view-state element name.
        /// </summary>
        public virtual string ViewStateElementName
        {
            get { return ViewStateManager.GetName(this); }
            set { ViewStateManager.SetName(this, value); }
        }

        public IViewStateElement ViewState { get; set; }

        public void ViewStateInitializeBegin()
        {
        }

        public void ViewStateInitializeEnd()
        {
        }

        /// <summary>
        /// Returns a new empty array on each access, so the pane offers no virtual inputs.
        /// </summary>
        public IVirtualInput[] VirtualInputs
        {
            get { return new IVirtualInput[0]; }
        }
    }
}
