/*
 * Shows macros and folders from a controller in a window, and routes toolbar buttons, keyboard
 * navigation and a right-click menu to static ConfigurationManager calls; it also hosts a separate
 * macro editor window. The constructor reads two feature settings to decide whether the editor is
 * enabled and whether only system macros are shown. In the system-only case, it collapses the
 * folder column, transport deck and add-folder row once InitializeComponent has created them.
 * OnInitialized starts loading the configuration on a worker thread, creates the editor,
 * subscribes the handlers and builds the context menu, and OnLoaded binds the folder list once.
 * While a gesture is being recorded, only Escape is acted on; activation attaches the focus
 * handlers and deactivation detaches them.
 */
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.UI.Macros
{
	public partial class MacrosExplorer : Window
	{
		/// <summary>
		/// Cached result of GetScrollViewer; it stays null until the first lookup.
		/// </summary>
		private ScrollViewer _ScrollViewer;
		private MacroExplorerController Controller;
		/// <summary>
		/// Created once in OnActivated and reused for every later dispatcher call.
		/// </summary>
		private Action SetFocusOnThis;
		private MacroEditor MacroEditor;
		private MacroEditorController MacroEditorController;
		/// <summary>
		/// Static, so the value is shared by every instance; while it is true, OnWindowClosing
		/// cancels each close.
		/// </summary>
		public static bool IsClosing { get; set; }
		/// <summary>
		/// These collections keep the context menu entries so the show and enable helpers can reach
		/// them; menu items are keyed by their header text.
		/// </summary>
		private List<Separator> Separators = new List<Separator>();
		private Dictionary<string, MenuItem> MenuItems = new Dictionary<string, MenuItem>();

		/// <summary>
		/// Keys that, with no Control-only modifier, drive list navigation in OnPreviewKeyDown.
		/// </summary>
		private Key[] InputKeys = new Key[]
		{
			Key.Up, Key.Down, Key.Left, Key.Right, Key.Next,
			Key.Prior,
			Key.Home, Key.End, Key.Delete, Key.Escape
		};

		private Key[] InputModifierKeys = new Key[]
		{
			Key.LeftAlt, Key.LeftCtrl, Key.LeftShift, Key.RightAlt,
			Key.RightCtrl,
			Key.RightShift, Key.LWin, Key.RWin
		};

		public MacrosExplorer()
		{
			// Outside the designer only; in design view no controller, DataContext or handlers
			// exist.
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				Controller = new MacroExplorerController();
				Controller.X = -10000.0;
				Controller.Y = -10000.0;
				Width = 100.0;
				Height = 100.0;
				// Exact, case-sensitive match, so any value other than "true" turns the feature
				// off.
				Controller.EnableEditor = Access.Setting("/features/macro_editor").Equals("true");
				// Inverse of the macros feature: when macros are not enabled, only system macros
				// are shown.
				Controller.SystemMacrosOnly = !Access.Setting("/features/enable_macros").Equals("true");
				DataContext = Controller;
				// Both handlers hang on the same Loaded event, so each runs on load.
				Loaded += OnLoaded;
				base.IsVisibleChanged += OnVisibilityChanged;
				base.Loaded += MacrosExplorer_Loaded;
			}

			// Must run before the block below, which touches elements that InitializeComponent
			// creates.
			InitializeComponent();
			// Design mode is checked again because Controller is null in the designer.
			if (!DesignerProperties.GetIsInDesignMode(this) && Controller.SystemMacrosOnly)
			{

				lb_Title.Content = LocalizedString.GetStringResource("CommandBindings");
				Grid.SetColumn(lb_Title, 1);
				// A zero-pixel width hides the first column, and row 2 of the list grid is hidden
				// the same way.
				CollapsableGrid.ColumnDefinitions[0].Width = new GridLength(0.0, GridUnitType.Pixel);
				Macro_List_Grid.RowDefinitions[2].Height = new GridLength(0.0, GridUnitType.Pixel);
				TheTransportControl.HideTransportDeck = true;
				Add_Folder_Grid.Visibility = Visibility.Collapsed;
			}
		}

		void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				// When the window becomes visible in system-only mode, the first folder in
				// Controller.Items is selected; the break stops at the first match.
				if (Controller.SystemMacrosOnly)
				{
					foreach (MacroController item in Controller.Items)
					{
						if (item.Type == ElementType.Folder)
						{
							ConfigurationManager.SelectFolder(item, true);
							break;
						}
					}
				}
			}
		}

		private void MacrosExplorer_Loaded(object sender, RoutedEventArgs e)
		{
			// Centers the window on load, after the earlier placement computed from MinWidth and
			// MinHeight.
			Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(this);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (Application.Current != null && Application.Current.MainWindow != null && DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
			{
				return;
			}

			FolderItems.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding() { Source = Controller.Items });
			// Unsubscribes so the binding is made only once, even if Loaded fires again.
			Loaded -= OnLoaded;
		}

		protected override void OnInitialized(EventArgs e)
		{
			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				// The load task is not awaited, so initialization continues while the
				// configuration loads, and exceptions from Load are not observed here.
				Task.Run(() =>
				{
					ConfigurationManager.Load();
				}).ConfigureAwait(false);

				MacroEditorController = new MacroEditorController() { Visibility = Visibility.Hidden };
				MacroEditor = new MacroEditor(MacroEditorController);
				// Keeps Controller.IsEditorVisible and keyboard focus in step with the editor
				// window.
				MacroEditor.IsVisibleChanged += OnMacroEditorVisibilityChanged;

				Add_Macro_Button.Click += OnMacroButtonClicked;
				Add_Folder_Button.Click += OnFolderButtonClicked;
				Edit_Macro_Button.Click += OnEditorButtonClicked;
				Import_Button.Click += OnMacroImportButtonClicked;
				CloseButton.Click += OnCloseButtonClicked;
				PreviewKeyDown += OnPreviewKeyDown;

				var mode = Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay.CurrentDisplayMode;
				// Centers on the minimum size: for example, a mode width of 1920 and MinWidth 400
				// give Left = mode.Left + 760.
				this.Left = mode.Left + ((mode.Width - this.MinWidth) * 0.5);
				this.Top = mode.Top + ((mode.Height - this.MinHeight) * 0.5);
				Closing += OnWindowClosing;
				Activated += OnActivated;
				ConfigurationManager.ScrollRequest += OnConfigurationScrollRequest;

				CreateContextMenu();
				MacroItems.ContextMenuOpening += OnMacrosItemContextMenuOpening;
			}
			base.OnInitialized(e);
		}

		private void OnMacrosItemContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Right-clicks within the rightmost 17 pixels of the list return without preparing or
			// opening the menu.
			if (Mouse.GetPosition(MacroItems).X > (MacroItems.RenderSize.Width - 17))
			{
				return;
			}

			// Menu states are refreshed just before the menu opens, so Paste reflects the current
			// clipboard and folder.
			InitializeContextMenu();
			if (MacroItems.ContextMenu != null)
			{
				MacroItems.ContextMenu.IsOpen = true;
				MacroItems.ContextMenu.Visibility = Visibility.Visible;
			}
		}

		private void OnMacroImportButtonClicked(object sender, RoutedEventArgs e)
		{
			ConfigurationManager.ImportConfiguration();
			e.Handled = true;
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			Key key = Key.None;
			bool systemEventHandled = false;
			ModifierKeys modifiers = Keyboard.Modifiers;
			// For Alt combinations and F10, the real key arrives in SystemKey. Alt+Space and
			// Alt+F4 are marked handled, and F10 is too when Alt alone is not held;
			// systemEventHandled records this so those keys still reach the combo processor below.
			if (e.Key == Key.System)
			{
				key = e.SystemKey;
				if (modifiers == ModifierKeys.Alt)
				{
					e.Handled = key == Key.Space || key == Key.F4;
				}
				else
				{
					e.Handled = key == Key.F10;
				}

				systemEventHandled = e.Handled;
			}

			// Keys typed into a text field must reach it untouched, so focused TextBox (or a kind of
			// it, as a row's rename box) or TextBlock elements skip all list navigation and global shortcuts.
			var eventType = Keyboard.FocusedElement?.GetType();
			if (eventType != null && (eventType == typeof(TextBox) || eventType.IsSubclassOf(typeof(TextBox)) || eventType == typeof(TextBlock)))
			{
				return;
			}

			// If any of the four recording flags is set, only the Escape branch further down runs.
			bool macroPlaying = Controller.TransportControl.IsRecordingAlternateGesture ||
								Controller.TransportControl.IsRecordingPrimaryGesture ||
								Controller.TransportControl.IsRecordingSecondAlternateGesture ||
								Controller.TransportControl.IsRecordingSecondaryGesture;

			if (!macroPlaying)
			{
				// Exact match, so Ctrl+Shift does not enter this branch; of A, C and V only A
				// selects anything, yet all three are marked handled.
				if (Keyboard.Modifiers == ModifierKeys.Control)
				{
					if (e.Key == System.Windows.Input.Key.A || e.Key == System.Windows.Input.Key.C ||
						e.Key == System.Windows.Input.Key.V)
					{
						switch (e.Key)
						{
							case System.Windows.Input.Key.Escape:
								Controller.Visibility = Visibility.Collapsed;
								ConfigurationManager.Save(false);
								break;
							case System.Windows.Input.Key.A:
								ConfigurationManager.SelectAll();
								break;
						}

						e.Handled = true;
					}
				}
				else if (InputKeys.Contains(e.Key))
				{
					// Page Up and Page Down move the selection from the current vertical offset
					// and viewport height.
					var viewer = GetScrollViewer();
					switch (e.Key)
					{
						case System.Windows.Input.Key.Down:
							ConfigurationManager.SelectNextItem();
							break;
						case System.Windows.Input.Key.Up:
							ConfigurationManager.SelectPreviousItem();
							break;
						case System.Windows.Input.Key.Home:
							ConfigurationManager.SelectFirstItem();
							break;
						case System.Windows.Input.Key.End:
							ConfigurationManager.SelectLastItem();
							break;
						case System.Windows.Input.Key.Next:
							ConfigurationManager.SelectNextPage(viewer.VerticalOffset, viewer.ViewportHeight);
							break;
						case System.Windows.Input.Key.Prior:
							ConfigurationManager.SelectPreviousPage(viewer.VerticalOffset, viewer.ViewportHeight);
							break;
						case System.Windows.Input.Key.Delete:
							ConfigurationManager.DeleteSelections(this);
							break;
						case System.Windows.Input.Key.Escape:
							Controller.Visibility = Visibility.Collapsed;
							ConfigurationManager.Save(false);
							break;
					}

					// Every key in InputKeys is marked handled, including Left and Right, which
					// have no case above.
					e.Handled = true;
				}
			}
			else
			{
				// Each active recording is cancelled on its own, so if several flags are set they
				// are all cancelled.
				if (e.Key == System.Windows.Input.Key.Escape)
				{
					if (Controller.TransportControl.IsRecordingAlternateGesture)
					{
						ConfigurationManager.CancelOrResetAlternateGesture();
					}

					if (Controller.TransportControl.IsRecordingPrimaryGesture)
					{
						ConfigurationManager.CancelOrResetPrimaryGesture();
					}

					if (Controller.TransportControl.IsRecordingSecondAlternateGesture)
					{
						ConfigurationManager.CancelOrResetSecondAlternateGesture();
					}

					if (Controller.TransportControl.IsRecordingSecondaryGesture)
					{
						ConfigurationManager.CancelOrResetSecondaryGesture();
					}

					e.Handled = true;
				}
			}

			// Unhandled keys, and system keys handled above, are passed to the combo processor; a
			// positive result marks the key handled, but an earlier handled state is never
			// cleared.
			if (!e.Handled || systemEventHandled)
			{
				e.Handled = Macros.InputHandler.ProcessKeyCombo(e) > 0 || e.Handled;
			}
		}

		private void OnMacroEditorVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			Controller.IsEditorVisible = MacroEditor.IsVisible;
			if (!Controller.IsEditorVisible)
			{
				// If the editor holds focus, it is briefly made non-focusable so focus moves to
				// the main window, and then focusability is restored.
				if (Keyboard.FocusedElement != null && Keyboard.FocusedElement == MacroEditor)
				{
					MacroEditor.Focusable = false;
					Keyboard.Focus(System.Windows.Application.Current.MainWindow);
					MacroEditor.Focusable = true;
					return;
				}

				Keyboard.Focus(System.Windows.Application.Current.MainWindow);
			}
		}

		private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// While IsClosing is false, closing this window also closes an initialized editor;
			// while it is true, the close is cancelled.
			if (!IsClosing)
			{
				if (MacroEditor != null && MacroEditor.IsInitialized)
				{
					MacroEditor.Close();
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		private void OnEditorButtonClicked(object sender, RoutedEventArgs e)
		{
			// Sets the owner once, so the editor stays tied to this window.
			if (MacroEditor.Owner != this)
			{
				MacroEditor.Owner = this;
			}

			// Only the first selected item is opened, and only when it is not playing; otherwise
			// nothing is shown, but the click is still handled.
			if (ConfigurationManager.SelectedItems.Count > 0)
			{
				var args = ConfigurationManager.SelectedItems.FirstOrDefault();
				if (args != null)
				{
					if (args.IsPlaying == false)
					{
						MacroEditorController.Show(args);
						MacroEditor.Visibility = Visibility.Visible;
					}
				}
			}

			e.Handled = true;
		}

		private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
		{
			// Hides the window through the controller instead of closing it, clears every
			// recording flag, refreshes the transport controls and saves.
			Controller.Visibility = Visibility.Collapsed;
			Controller.TransportControl.IsRecordingAlternateGesture = false;
			Controller.TransportControl.IsRecordingPrimaryGesture = false;
			Controller.TransportControl.IsRecordingSecondAlternateGesture = false;
			Controller.TransportControl.IsRecordingSecondaryGesture = false;
			ConfigurationManager.UpdateTransportControls();
			ConfigurationManager.Save(false);
			// Same trick as in the editor handler: this window gives up focus, then becomes
			// focusable again.
			if (Keyboard.FocusedElement != null && Keyboard.FocusedElement == this)
			{
				Focusable = false;
				Keyboard.Focus(null);
				Focusable = true;
			}

			if (Owner != null)
			{
				Owner.Activate();
			}

			e.Handled = true;
		}

		private void OnMacroButtonClicked(object sender, RoutedEventArgs e)
		{
			ConfigurationManager.CreateNewMacro("Untitled Macro");
		}

		private void OnFolderButtonClicked(object sender, RoutedEventArgs e)
		{
			ConfigurationManager.CreateNewFolder("Untitled Folder");
		}

		private void OnActivated(object sender, EventArgs e)
		{
			if (SetFocusOnThis == null)
			{
				SetFocusOnThis = () => { Keyboard.Focus(this); };
			}

			// Subscribed on each activation and removed in OnDeactivated, so handlers do not pile
			// up across repeated activations.
			LostKeyboardFocus += OnKeyboardLostFocus;
			Deactivated += OnDeactivated;
			// Deferred through the dispatcher so focus is set after the activation processing
			// finishes.
			this.Dispatcher.BeginInvoke(SetFocusOnThis);
		}

		private void OnPositionerPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var mode = Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay.CurrentDisplayMode;
			// inBounds is computed before clamping, so a window that was partly off-screen is only
			// snapped back: with Top = -20 and mode.Top = 0, Top becomes 0 and no drag starts on
			// that click.
			var inBounds = this.Top >= mode.Top && this.Top + this.Height <= mode.Bottom &&
						   this.Left >= mode.Left && this.Left + this.Width <= mode.Right;
			if (this.Top < mode.Top)
			{
				this.Top = mode.Top;
			}

			if (this.Left < mode.Left)
			{
				this.Left = mode.Left;
			}

			if (this.Left + this.Width > mode.Right)
			{
				this.Left = mode.Right - this.Width;
			}

			if (this.Top + this.Height > mode.Bottom)
			{
				this.Top = mode.Bottom - this.Height;
			}

			if (inBounds)
			{
				DragMove();
			}

			e.Handled = true;
		}

		private void OnDeactivated(object sender, EventArgs e)
		{
			// Losing activation cancels every gesture recording in progress: primary, alternate,
			// secondary, then second alternate.
			var controller = ConfigurationManager.TransportController;
			if (controller.IsRecordingAlternateGesture || controller.IsRecordingPrimaryGesture ||
				controller.IsRecordingSecondAlternateGesture || controller.IsRecordingSecondaryGesture)
			{
				if (controller.IsRecordingPrimaryGesture)
				{
					ConfigurationManager.CancelOrResetPrimaryGesture();
				}

				if (controller.IsRecordingAlternateGesture)
				{
					ConfigurationManager.CancelOrResetAlternateGesture();
				}

				if (controller.IsRecordingSecondaryGesture)
				{
					ConfigurationManager.CancelOrResetSecondaryGesture();
				}

				if (controller.IsRecordingSecondAlternateGesture)
				{
					ConfigurationManager.CancelOrResetSecondAlternateGesture();
				}
			}

			// Detached here and attached again on the next activation.
			LostKeyboardFocus -= OnKeyboardLostFocus;
			Deactivated -= OnDeactivated;
		}

		private void OnKeyboardLostFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// When focus lands on no element, it is handed to the main window.
			if (Keyboard.FocusedElement == null)
			{
				Keyboard.ClearFocus();
				Keyboard.Focus(Application.Current.MainWindow);
			}
		}

		private void OnConfigurationScrollRequest(object sender, EventArgs e)
		{
			// The scroll target arrives boxed as the sender; senders of other types are ignored.
			// With 10 items, a position of 9.0 or more scrolls to the end, while 4.5 scrolls to
			// offset 4.5.
			if (sender is double)
			{
				var position = (double)sender;
				var viewer = GetScrollViewer();
				if (viewer != null)
				{
					var lastPosition = MacroItems.Items.Count - 1;
					if (position >= lastPosition)
					{
						viewer.ScrollToEnd();
					}
					else if (position < lastPosition)
					{
						viewer.ScrollToVerticalOffset(position);
					}
				}
			}
		}

		private System.Windows.Controls.ScrollViewer GetScrollViewer()
		{
			if (_ScrollViewer == null)
			{
				// Takes the first child of the list's first visual child and caches it; the
				// as-cast leaves null if that element is not a ScrollViewer.
				var sp = System.Windows.Media.VisualTreeHelper.GetChild(MacroItems, 0);
				_ScrollViewer = System.Windows.Media.VisualTreeHelper.GetChild(sp, 0) as ScrollViewer;
			}

			return _ScrollViewer;
		}

		private void CreateContextMenu()
		{
			// When macros are not enabled, no menu items are created, so the name-based helpers
			// find nothing to change.
			if (Access.Setting("/features/enable_macros").Equals("true"))
			{
				MacroItems.ContextMenu = new ContextMenu();

				AddContextMenuItem("Create New Macro", (sender, args) => { ConfigurationManager.CreateNewMacro("Untitled Macro"); });
				AddContextMenuSeparator();
				AddContextMenuItem("Paste", (sender, args) =>
				{
					// Marks the click handled before pasting.
					args.Handled = true;
					ConfigurationManager.Paste();
				});
				AddContextMenuItem("Import", (sender, args) => { ConfigurationManager.ImportConfiguration(); });
				AddContextMenuItem("Reset Shortcuts", (sender, args) => { ConfigurationManager.ResetShortcuts(); });
			}
		}

		private void InitializeContextMenu()
		{
			ShowAllContextMenuItems(true);
			EnableAllContextMenuItems(true);
			// Paste is enabled only when ConfigurationManager reports pasteable content and the
			// selected folder is not read-only.
			EnableMenuItem("Paste", ConfigurationManager.CanPaste && Controller.SelectedFolder.IsReadOnly == false);
		}

		private void AddContextMenuSeparator()
		{
			// Not hit-testable, so clicks on the separator do nothing.
			Separator separator = new Separator() { IsHitTestVisible = false };
			Separators.Add(separator);
			this.MacroItems.ContextMenu?.Items.Add(separator);
		}

		private void AddContextMenuItem(string name, RoutedEventHandler handler)
		{
			var item = new MenuItem()
			{
				Header = name
			};

			if (handler != null)
			{
				item.Click += handler;
			}

			// Dictionary.Add throws on a duplicate header, so each menu name can be added only
			// once.
			MenuItems.Add(name, item);

			if (MacroItems != null && MacroItems.ContextMenu != null)
			{
				MacroItems.ContextMenu.Items.Add(item);
			}
		}

		private void RemoveContextMenuHandler(string name, RoutedEventHandler handler)
		{
			// Names that are not registered are ignored.
			if (MenuItems.ContainsKey(name))
			{
				MenuItems[name].Click -= handler;
			}
		}

		private void EnableMenuItem(string name, bool isEnabled)
		{
			// Unknown names, or names mapped to null, are ignored.
			if (MenuItems.ContainsKey(name) && MenuItems[name] != null)
			{
				MenuItems[name].IsEnabled = isEnabled;
			}
		}

		private void ShowMenuItem(string name, bool isVisible)
		{
			var vis = isVisible ? Visibility.Visible : Visibility.Collapsed;
			if (MenuItems.ContainsKey(name))
			{
				MenuItems[name].Visibility = vis;
			}
		}

		private void ShowAllContextMenuItems(bool isVisible)
		{
			// Separators take the same visibility as the menu items.
			var vis = isVisible ? Visibility.Visible : Visibility.Collapsed;
			foreach (var menuItem in MenuItems)
			{
				menuItem.Value.Visibility = vis;
			}

			foreach (var sep in Separators)
			{
				sep.Visibility = vis;
			}
		}

		private void EnableAllContextMenuItems(bool isEnabled)
		{
			// Separators are left as they are, since they are not hit-testable.
			foreach (var menuItem in MenuItems)
			{
				menuItem.Value.IsEnabled = isEnabled;
			}
		}
	}
}
