/*
 * Runs a WPF user control that shows a grid of memory presets in a dock that slides on and off
 * screen. A mouse move over the bin, or a long swipe when touch support is on, starts a 150 ms
 * timer that plays the "SlideOn" storyboard. Leaving starts a 300 ms timer that plays "SlideOff",
 * but only if no rename box or context menu is open and the pointer is not over the dock. The
 * animation state, three DispatcherTimers and two sub-control flags together decide whether a
 * storyboard actually runs. Click handlers take the MemPreset from the sender's DataContext and
 * pass it to the MemPresetDockModel held in this control's DataContext.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Components.UI.Config;
using Components.UI.Controls;
using static Components.UI.Controls.ControlsHelper;
using Components.UI.Macros;
using Components.UI.VideoControls;

using Framework.UI;
using Framework.UI.Admin;
using Framework.UI.UnifiedDisplayManager;
using FrameWork.Versions.CLR;


using Components.UI.WindowedControls;

namespace Components.UI.VideoControls.PresetDock
{	
	/// <summary>
    /// Interaction logic for MemPresetDock.xaml
    /// </summary>
    public partial class MemPresetDock : UserControl
	{	
        #region PUBLIC STATIC MEMBERS
        /// <summary>
        /// Used only by ClearDockAnim; the pointer has 300 ms to come back before the dock slides
        /// off.
        /// </summary>
        public static readonly TimeSpan CloseDelay = TimeSpan.FromMilliseconds(300);
        /// <summary>
        /// Shared by the mouse-move open timer and the swipe open timer.
        /// </summary>
        public static readonly TimeSpan OpenDelay = TimeSpan.FromMilliseconds(150);

        /// <summary>
        /// Compared with the length of the whole manipulation's translation vector, so direction
        /// does not matter: a 250 by 200 diagonal swipe has length about 320 and triggers, a 300
        /// horizontal swipe does not.
        /// </summary>
        public const double SlidingPresetsTriggerDistance = 310;
        #endregion
        #region DEPENDENCY PROPERTIES
        /// <summary>
        /// Each change of Model is copied into DataContext by OnModelChanged, so the click handlers
        /// that cast DataContext act on the same model.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(MemPresetDockModel), typeof(MemPresetDock), new PropertyMetadata(null, OnModelChanged));

        public static readonly DependencyProperty NumRowsProperty = DependencyProperty.Register("NumRows", typeof(int), typeof(MemPresetDock), new PropertyMetadata(3));
        public static readonly DependencyProperty NumColumnsProperty = DependencyProperty.Register("NumColumns", typeof(int), typeof(MemPresetDock), new PropertyMetadata(3));
        public static readonly DependencyProperty HasContextMenuProperty = DependencyProperty.Register("HasContextMenu", typeof(bool), typeof(MemPresetDock), new PropertyMetadata(true));
        public static readonly DependencyProperty HasGearProperty = DependencyProperty.Register("HasGear", typeof(bool), typeof(MemPresetDock), new PropertyMetadata(false));
        /// <summary>
        /// Read by OnMemPresetMouseDown: when true, clicking a preset with no saved file saves a
        /// snapshot into it instead of doing nothing.
        /// </summary>
        public static readonly DependencyProperty HasSnapshotProperty = DependencyProperty.Register("HasSnapshot", typeof(bool), typeof(MemPresetDock), new PropertyMetadata(true));
        #endregion
        #region PUBLIC MEMBERS
        public MemPresetDockModel Model
        {
            get
            {
                return (MemPresetDockModel)this.GetValue(ModelProperty);
            }
            set
            {
                this.SetValue(ModelProperty, value);
            }
        }

        public int NumRows
        {
            get
            {
                return (int)this.GetValue(NumRowsProperty);
            }
            set
            {
                this.SetValue(NumRowsProperty, value);
            }
        }

        public int NumColumns
        {
            get
            {
                return (int)this.GetValue(NumColumnsProperty);
            }
            set
            {
                this.SetValue(NumColumnsProperty, value);
            }
        }

        public bool HasContextMenu
        {
            get
            {
                return (bool)this.GetValue(HasContextMenuProperty);
            }
            set
            {
                this.SetValue(HasContextMenuProperty, value);
            }
        }

        public bool HasGear
        {
            get
            {
                return (bool)this.GetValue(HasGearProperty);
            }
            set
            {
                this.SetValue(HasGearProperty, value);
            }
        }

        public bool HasSnapshot
        {
            get
            {
                return (bool)this.GetValue(HasSnapshotProperty);
            }
            set
            {
                this.SetValue(HasSnapshotProperty, value);
            }
        }

        /// <summary>
        /// Reads the setting on every get and compares case-sensitively, so only the exact text
        /// "true" turns the feature on.
        /// </summary>
        public bool SupportsExportToZalviria
        {
            get
            {
                return (String.Compare(Access.Setting("/features/support_export_to_zalviria"), "true") == 0);
            }
        }
        #endregion
        #region PRIVATE MEMBERS
        /// <summary>
        /// Records which storyboard was last started, not whether it finished; OpenDock and
        /// ProcessClearDock check it so the same slide is not restarted.
        /// </summary>
        private AnimatingState m_AnimatingState = AnimatingState.NotAnimating;

        /// <summary>
        /// Non-null while an open is pending; the null checks in the mouse and swipe handlers keep
        /// them from stacking a new timer on every event.
        /// </summary>
        private DispatcherTimer m_OpenTimer = null;
        private DispatcherTimer m_OpenTimerForContextMenu = null;
        /// <summary>
        /// Non-null while a close is pending; OpenDock stops and clears it so a quick return
        /// cancels the slide-off.
        /// </summary>
        private DispatcherTimer m_SlideOffTimer = null;

        /// <summary>
        /// These two flags are ORed into IsSubControlOpen; while either is true the dock is held
        /// open.
        /// </summary>
        private bool m_IsTextBoxOpen = false;
        private bool m_IsComboBoxOpen = false;

        /// <summary>
        /// Static, so one dialog is shared by every dock instance; it stays null if the feature was
        /// off at type initialization, and the export handler sets it back to null after a failure.
        /// </summary>
        private static ExportToZalviria m_ExportToZalviriaWindow = null;
        /// <summary>
        /// Set once the native owner handle has been applied, so the reflection step in the export
        /// handler runs only on the first successful show.
        /// </summary>
        private static bool m_ExportToZalviriaWinSet = false;
        #endregion
        #region STATIC CONSTRUCTORS
        /// <summary>
        /// Runs once, before the type is first used; the dialog exists only if the setting was
        /// "true" at that moment.
        /// </summary>
        static MemPresetDock()
        {
            if(Access.Setting("/features/support_export_to_zalviria").Equals("true"))
            {
                InitializeExportToZalviriaWindow();
            }
        }
        #endregion
        #region CONSTRUCTORS
        /// <summary>
        /// The Initialized handler is attached before InitializeComponent loads the XAML, and is
        /// skipped in the designer.
        /// </summary>
        public MemPresetDock()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Initialized += OnPresetDockInitialized;
            }
            this.InitializeComponent();
        }

        /// <summary>
        /// Subscribes to the named Preset_Dock element's manipulation events only when that element
        /// was found.
        /// </summary>
        void OnPresetDockInitialized(object sender, EventArgs e)
        {
            if (this.Preset_Dock != null)
            {
                this.Preset_Dock.ManipulationCompleted += OnPresetDockManipulationCompleted;
            }
        }
        /// <summary>
        /// This is the only way we know if someone swiped from the left edge in an iso. If we are in iso mode and
        /// we recognize that this is the case, we will require that the user did a 
        /// swipe of at least 310 wide. If that is the case, we'll wait 150 ms, then bring out the dock, because maybe someone wanted to do a real touch on a preset.
        /// If not, we simply return.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnPresetDockManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Case-insensitive here, unlike the export feature check, so "TRUE" also enables swipe
            // opening.
            if (!String.Equals(Access.Setting("iso_touch_support"), "true", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // The m_OpenTimer check also keeps a swipe from scheduling a second open while a
            // mouse-move open is already pending.
            if (e.TotalManipulation.Translation.Length >= SlidingPresetsTriggerDistance && m_OpenTimer == null)
            {
                m_OpenTimer = new DispatcherTimer { Interval = OpenDelay };
                // The tick opens the dock, then stops and clears the timer so the next gesture can
                // schedule a fresh one.
                m_OpenTimer.Tick += (timerSender, timerArgs) =>
                    {
                        this.OpenDock();
                        if (m_OpenTimer != null)
                        {
                            m_OpenTimer.Stop();
                        }
                        m_OpenTimer = null;
                    };
                m_OpenTimer.Start();
            }
        }
        #endregion
        #region PUBLIC EVENTS
        public event EventHandler DockOpenChanged;
        #endregion
        #region INTERNAL METHODS
        /// <summary>
        /// ClearDockAnim, its timer tick and ProcessClearDock all refuse to close the dock while
        /// this is true.
        /// </summary>
        public bool IsSubControlOpen
        {
            get
            {
                return this.m_IsTextBoxOpen || this.m_IsComboBoxOpen;
            }
        }

        /// <summary>
        /// The setter acts only when the combined state changes: if the context menu is already
        /// open, opening the text box leaves IsSubControlOpen true and nothing else happens.
        /// </summary>
        public bool IsTextBoxOpen
        {
            get
            {
                return this.m_IsTextBoxOpen;
            }
            set
            {
                var wasOpen = this.IsSubControlOpen;
                this.m_IsTextBoxOpen = value;
                if (wasOpen != this.IsSubControlOpen)
                {
                    if (this.IsSubControlOpen)
                    {
                        OpenDock();
                    }
                    else
                    {
                        ClearDockAnim();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike IsTextBoxOpen, closing the last sub-control schedules a slide-off only when the
        /// pointer is outside, because a later MouseLeave schedules it otherwise.
        /// </summary>
        public bool IsContextMenuOpen
        {
            get
            {
                return this.m_IsComboBoxOpen;
            }
            set
            {
                var wasOpen = this.IsSubControlOpen;
                this.m_IsComboBoxOpen = value;
                if (wasOpen != this.IsSubControlOpen)
                {
                    if (this.IsSubControlOpen)
                    {
                        OpenDock();
                    }
                    else
                    {
                        if (!this.IsMouseOver)
                        {
                            ClearDockAnim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A pending slide-off is cancelled first, so a close queued by a brief exit cannot run
        /// after the dock reopens; DockOpenChanged fires only on an actual switch to On.
        /// </summary>
        public void OpenDock()
        {
            if (this.m_SlideOffTimer != null)
            {
                this.m_SlideOffTimer.Stop();
                this.m_SlideOffTimer = null;
            }

            if (this.m_AnimatingState != AnimatingState.On)
            {
                this.m_AnimatingState = AnimatingState.On;
                // FindResource throws if the key is missing; the type test only guards against a
                // resource that is not a Storyboard.
                var storyboard = this.FindResource("SlideOn");
                if (storyboard is Storyboard)
                {
                    (storyboard as Storyboard)?.Begin();
                }
                OnDockOpenChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised only from OpenDock, after the state has switched to On; no event is raised when
        /// the dock slides off.
        /// </summary>
        private void OnDockOpenChanged(EventArgs e)
        {
            if (DockOpenChanged != null)
            {
                DockOpenChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// The pending open is stopped first so it cannot fire after the pointer has left; the
        /// early return then keeps repeated leaves from stacking close timers and keeps a
        /// sub-control's hold in place.
        /// </summary>
        public void ClearDockAnim()
        {
            if (this.m_OpenTimer != null)
            {
                this.m_OpenTimer.Stop();
                this.m_OpenTimer = null;
            }
            if (this.IsSubControlOpen || this.m_SlideOffTimer != null)
            {
                return;
            }

            if (this.m_AnimatingState != AnimatingState.Off)
            {
                this.m_SlideOffTimer = new DispatcherTimer();

                this.m_SlideOffTimer.Interval = CloseDelay;
                // The tick checks IsSubControlOpen again, since a rename or menu may have opened
                // during the 300 ms, and clears the field so a later leave can schedule a new
                // close.
                this.m_SlideOffTimer.Tick += (sndr, ee) =>
                {
                    if (!this.IsSubControlOpen)
                    {
                        ProcessClearDock();
                    }
                    if (sndr is DispatcherTimer)
                    {
                        (sndr as DispatcherTimer)?.Stop();
                    }
                    m_SlideOffTimer = null;
                };
                this.m_SlideOffTimer.Start();
            }
        }

        /// <summary>
        /// Can be called directly to close without delay, but still does nothing while a
        /// sub-control is open or the pointer is over Preset_Dock.
        /// </summary>
        public void ProcessClearDock()
        {
            if (this.IsSubControlOpen || this.Preset_Dock.IsMouseOver)
            {
                return;
            }

            if (this.m_AnimatingState != AnimatingState.Off)
            {
                this.m_AnimatingState = AnimatingState.Off;
                var storyboard = this.FindResource("SlideOff");
                if (storyboard is Storyboard)
                {
                    (storyboard as Storyboard)?.Begin();
                }
            }
        }
        #endregion
        #region PRIVATE METHODS

        /// <summary>
        /// A zero handle leaves the window without a native owner.
        /// </summary>
        void SetWindowOwner(IntPtr handle, Window window)
        {
            if (handle != IntPtr.Zero)
            {
                // special handling for parenting WPF windows... it's trickier than you think. You
                // can't just set the Owner of the window because it'll throw a cross thread error
                // since, the .Owner property has a verification in it. You have to set a private field
                // and skip that verification.

                typeof(Window).InvokeMember(
                  "_ownerHandle",
                  BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField | BindingFlags.Public,
                  null,
                  window,
                  new object[] { handle });

                // This throws the cross thread error if you don't use the previous invoke
                // Don't remove it - it sets an internal property that is needed in order to
                // prevent problems.

                var own = window.Owner;
            }
        }

        /// <summary>
        /// Centers a 380 by 141 window on the primary display: for a display at left 1920, top 0,
        /// size 1920 by 1080, x = 1920 + 960 - 190 = 2690 and y = 0 + 540 - 70.5 = 469.5.
        /// </summary>
        private static void InitializeExportToZalviriaWindow()
        {
            if (m_ExportToZalviriaWindow == null)
            {
                int topOffset = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Top;
                int leftOffset = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Left;
                int wid = 380;
                int hei = 141;
                float y = topOffset + (DisplayManager.PrimaryDisplay.CurrentDisplayMode.Height / 2.0f);
                float x = leftOffset + (DisplayManager.PrimaryDisplay.CurrentDisplayMode.Width / 2.0f);
                y = y - hei / 2.0f;
                x = x - wid / 2.0f;
                var newPoint = new System.Windows.Point(x, y);
                m_ExportToZalviriaWindow = new ExportToZalviria();
                m_ExportToZalviriaWindow.Left = newPoint.X;
                m_ExportToZalviriaWindow.Top = newPoint.Y;
                m_ExportToZalviriaWindow.Width = wid;
                m_ExportToZalviriaWindow.Height = hei;
                m_ExportToZalviriaWindow.AllowsTransparency = false;
                m_ExportToZalviriaWindow.Topmost = false;
            }
        }
        #endregion
        #region UI ACTIONS
        /// <summary>
        /// Starts a timer only if none is pending, so the dock opens 150 ms after the first move
        /// over the bin, not after the last.
        /// </summary>
        public void OnPresetBinMouseMove(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_OpenTimer == null)
            {
                m_OpenTimer = new DispatcherTimer { Interval = OpenDelay };
                m_OpenTimer.Tick += (timerSender, timerArgs) =>
                {
                    OpenDock();
                    if (m_OpenTimer != null)
                    {
                        m_OpenTimer.Stop();
                    }
                    m_OpenTimer = null;
                };
                m_OpenTimer.Start();
            }
        }

        /// <summary>
        /// Only schedules a close; ClearDockAnim decides whether one is allowed.
        /// </summary>
        private void OnPresetBinMouseLeave(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClearDockAnim();
        }

        /// <summary>
        /// Marking the event handled keeps ancestor handlers from also acting on the same click.
        /// </summary>
        private void OnSaveClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            (this.DataContext as MemPresetDockModel).ProcessSaveRequested(thePreset);
            e.Handled = true;
        }

        /// <summary>
        /// A control with no MemPreset context returns without marking the event handled.
        /// </summary>
        private void OnGearClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            if (thePreset == null)
            {
                return;
            }
            (this.DataContext as MemPresetDockModel).ProcessGearRequested(thePreset);
            e.Handled = true;
        }

        private void OnDefaultPresetClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            (this.DataContext as MemPresetDockModel).ProcessDefaultRequested(thePreset);
            e.Handled = true;
        }

        private void OnImportPresetClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            (this.DataContext as MemPresetDockModel).ProcessImportRequested(thePreset);
            e.Handled = true;
        }

        private void OnExportPresetClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            (this.DataContext as MemPresetDockModel).ProcessExportRequested(thePreset);
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing if the preset has no saved file or the shared dialog does not exist; with
        /// Shift or Ctrl held it exports at once with no dialog, otherwise it shows the dialog.
        /// </summary>
        private void OnExportZalviriaPresetClicked(Object sender, RoutedEventArgs e)
        {
            var thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            var presetDockModel = this.DataContext as MemPresetDockModel;
            if (!File.Exists(thePreset.SavedXmlFilename) || m_ExportToZalviriaWindow == null)
            {
                return;
            }
            // For a quick export, the dialog's next free slot is picked and the file is named
            // IndexName plus ".emem" in the global folder; an IndexName of 12 would give
            // "12.emem".
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift || (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (presetDockModel != null && thePreset != null)
                {
                    m_ExportToZalviriaWindow.SetNextAvailableIndexSlot();
                    string fileItem = Path.Combine(MemPresetDockModel.GlobalMemPresetFolder, m_ExportToZalviriaWindow.IndexName + ".emem");
                    presetDockModel.ProcessExportToZalviriaRequested(fileItem,thePreset);
                    //Using the Notification System to let user know
                    NotificationSystem.Instance.AddMessage("The '" + m_ExportToZalviriaWindow.IndexName + ".emem' preset has been succesfully exported.", Components.UI.Config.PriorityLevel.USER_INTERVENTION);
                }
                return;
            }
            try
            {
                // The shared dialog is reloaded on every click with the current model, preset and
                // next free slot, so nothing from an earlier export carries over.
                m_ExportToZalviriaWindow.Model = presetDockModel;
                m_ExportToZalviriaWindow.MemPreset = thePreset;
                m_ExportToZalviriaWindow.SetNextAvailableIndexSlot();
                m_ExportToZalviriaWindow.Owner = Application.Current.MainWindow;
                // The native owner is the switcher handle when the main window provides one,
                // otherwise the main window's own HWND.
                if (!m_ExportToZalviriaWinSet)
                {
                    //Perform lazy binding for the export to zalviria window if we didnt do it alrdy.
                    IntPtr hwnd = IntPtr.Zero;
                    IHasSwitcherHwnd hasSwitcherHwnd = Application.Current.MainWindow as IHasSwitcherHwnd;
                    if (hasSwitcherHwnd != null)
                    {
                        hwnd = hasSwitcherHwnd.GetSwitcherHandle();
                    }
                    else
                    {
                        WindowInteropHelper interopHelper = new WindowInteropHelper(Application.Current.MainWindow);
                        hwnd = interopHelper.Handle;
                    }
                    this.SetWindowOwner(hwnd, m_ExportToZalviriaWindow);
                    m_ExportToZalviriaWinSet = true;
                }
                // The dialog is shown by changing its Visibility, and keyboard focus goes to the
                // index text box.
                m_ExportToZalviriaWindow.Visibility = Visibility.Visible;
                m_ExportToZalviriaWindow.IndexNumberTextBox.Focus();
                m_ExportToZalviriaWindow.SelectAllOnFocus = true;
            }
            catch
            {
                // After any failure the shared dialog is dropped. Every later Zalviria export click
                // then returns early at the existence check above.
                m_ExportToZalviriaWindow = null;
            }
        }

        /// <summary>
        /// Passes the preset on even if the cast gave null, and marks the click handled.
        /// </summary>
        private void OnClearPresetClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            (this.DataContext as MemPresetDockModel).ProcessClearRequested(thePreset);
            e.Handled = true;
        }

        /// <summary>
        /// Clicking a tile loads it when its saved file exists, otherwise saves a snapshot into it
        /// when HasSnapshot is true; in all other cases the click is still marked handled.
        /// </summary>
        private void OnMemPresetMouseDown(Object sender, MouseButtonEventArgs e)
        {
            var thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            if (thePreset == null)
            {
                return;
            }

            if (thePreset != null)
            {
                if (File.Exists(thePreset.SavedXmlFilename))
                {
                    (this.DataContext as MemPresetDockModel).ProcessLoadRequested(thePreset);
                }
                else if (HasSnapshot)
                {
                    (this.DataContext as MemPresetDockModel).ProcessSaveRequested(thePreset);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Setting the dock's flag also opens the dock through the IsContextMenuOpen setter; the
        /// preset's own flag is set separately.
        /// </summary>
        private void OnMemPresetRightMouseDown(Object sender, MouseButtonEventArgs e)
        {
            var thePreset = ((sender as FrameworkElement).DataContext as MemPreset);
            if (thePreset == null)
            {
                return;
            }
            this.IsContextMenuOpen = true;
            thePreset.IsContextMenuOpen = true;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the tile's rename box and holds the dock open through IsTextBoxOpen; nothing
        /// happens if the tile has no generated text box.
        /// </summary>
        private void OnRenamePresetClicked(Object sender, RoutedEventArgs e)
        {
            MemPreset memPreset = ((sender as FrameworkElement).DataContext as MemPreset);
            var text = this.GetClickAwayTextBoxForMemPreset(memPreset);
            if (text != null)
            {
                text.Visibility = Visibility.Visible;
                this.IsTextBoxOpen = true;
                text.Focus();
                Keyboard.Focus(text);
                // Declared as null first so the lambda can refer to itself and unsubscribe; it
                // runs once, then calls SpoofRenameShortcut on the model.
                RoutedEventHandler onLostFocus = null;
                onLostFocus = (lostFocusSender, lostFocusArgs) =>
                    {
                        text.LostFocus -= onLostFocus;
                        this.Model.SpoofRenameShortcut(memPreset);
                    };
                text.LostFocus += onLostFocus;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sets the flag at once and again after 200 ms, restarting any pending timer; if
        /// OnContextMenuClosed clears the flag within that time, the tick sets it back and reopens
        /// the dock.
        /// </summary>
        private void OnContextMenuOpened(object sender, RoutedEventArgs e)
        {
            this.IsContextMenuOpen = true;
            if (this.m_OpenTimerForContextMenu != null)
            {
                this.m_OpenTimerForContextMenu.Stop();
            }
            this.m_OpenTimerForContextMenu = new DispatcherTimer();
            this.m_OpenTimerForContextMenu.Interval = TimeSpan.FromMilliseconds(200);
            this.m_OpenTimerForContextMenu.Tick += (sndr, ee) =>
                {
                    this.IsContextMenuOpen = true;
                    this.OpenDock();
                    this.m_OpenTimerForContextMenu.Stop();
                };
            this.m_OpenTimerForContextMenu.Start();
        }

        /// <summary>
        /// Clearing the flag may schedule a slide-off through the setter, but only when the pointer
        /// is outside.
        /// </summary>
        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            this.IsContextMenuOpen = false;
        }

        /// <summary>
        /// Returns null when the preset's container has not been generated or holds no
        /// ClickAwayTextBox; otherwise returns the first one found.
        /// </summary>
        private ClickAwayTextBox GetClickAwayTextBoxForMemPreset(MemPreset memPreset)
        {
            ClickAwayTextBox clickAway = null;
            var presenter = this.TheItemsControl.ItemContainerGenerator.ContainerFromItem(memPreset) as ContentPresenter;
            if(presenter != null)
            {
                var texts = presenter.FindVisualChildren<Components.UI.Controls.ClickAwayTextBox>();
                if (texts.Count() > 0)
                {
                    clickAway = texts.First();
                }
            }
            return clickAway;
        }

        /// <summary>
        /// Hides the box and releases the hold on the dock; the setter then schedules a slide-off
        /// if nothing else is open.
        /// </summary>
        public void OnTextEntryFinishedEditing(object sender, FinishedEditingEventArgs e)
        {
            if (sender is ClickAwayTextBox)
            {
                ((ClickAwayTextBox)sender).Visibility = Visibility.Collapsed;
                this.IsTextBoxOpen = false;
            }
        }
        #endregion
        #region STATIC METHODS
        #region DEPENDENCY PROPERTY HANDLERS
        /// <summary>
        /// Keeps DataContext equal to Model, so setting Model to null also clears DataContext.
        /// </summary>
        private static void OnModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as MemPresetDock).DataContext = (sender as MemPresetDock).Model;
        }
        #endregion


        #endregion
    }
}
