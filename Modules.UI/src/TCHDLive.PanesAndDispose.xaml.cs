/*
 * Manages the main window's collapsible areas: the ME pane, the media pane and the main switcher
 * area. Show and hide of the media pane and switcher area are saved as session attributes. Ghost
 * buttons in the ME expander's template are wired to shortcuts that pick a tab and then open the
 * pane. Shortcut handlers open the diagnostics window and toggle an input's config popup, and at
 * session start the DataLink keys are seeded from saved defaults. Owned services are released
 * through the standard dispose pattern.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using static Components.UI.Controls.ControlsHelper;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using Framework.UI.Video.WebServer;
using ColumnType = Components.UI.Switcher.Interfaces.Constants.ColumnType;

namespace Modules.UI
{
	public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, IHasSwitcherHwnd, IDisposable
	{
		/// <summary>
		/// Closes the config popup, then shows the diagnostics window only when it exists and is
		/// not already visible. It is centred on the primary display on its first showing only.
		/// </summary>
		private void OnDriveSpeedOpenDiagnosticsPanel(object sender, ShortcutEventArgs args)
		{
			this.TheConfigPopup.IsOpen = false;

			if (DiagnosticWindow != null && DiagnosticWindow.Visibility != Visibility.Visible)
			{
				if (DiagnosticWindow.Owner == null)
				{
					// Make sure the window gets its owner and is not forced to open behind
					// the switcherWindow with style setting WS_EX_NOACTIVATE
					var owner = (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;
					if (owner != IntPtr.Zero)
					{
						// Writes WPF Window's non-public _ownerHandle field so a raw native handle
						// can own the window without a WPF Owner window; if that field is absent,
						// InvokeMember throws MissingFieldException.
						typeof(Window).InvokeMember("_ownerHandle",
													BindingFlags.Instance |
													BindingFlags.Public |
													BindingFlags.NonPublic |
													BindingFlags.SetField, null,
													DiagnosticWindow, new object[] { owner });
					}
				}

				DiagnosticWindow.Show();
				DiagnosticWindow.Activate();
				
				// Clearing FirstRun before centring keeps later openings at whatever position the
				// user left the window.
				if (DiagnosticWindow.FirstRun)
				{
					DiagnosticWindow.FirstRun = false;
					Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(DiagnosticWindow);
				}
			}
		}
		private TcsAudioBarViewModel _tcsAudioBarViewModel { get; set; }
		private TcsMAMEBarViewModel _tcsMAMEBarViewModel { get; set; }
		private TcsJoystickDelegateModel _tcsJoystockDelViewModel { get; set; }

		/// <summary>
		/// Exposes the backing field, which may be null; Dispose checks for that.
		/// </summary>
		public TimecodeServer TimecodeServer {
			get { return m_TimecodeServer;}
		}
		
		public AudioMixer4 AudioMixer {
			get { return m_AudioMixer;}
			set { m_AudioMixer = value; }
		}

		#region Shortcuts

		public String ShortcutPrefix
		{
			get
			{
				return ShortcutsManager.GetPrefix(this);
			}
			set
			{
				ShortcutsManager.SetPrefix(this, value);
			}
		}

		public IShortcutsService ShortcutsService { get; set; }

		public IShortcutProvider ParentShortcutsProvider
		{
			get
			{
				return ShortcutsManager.GetParent(this);
			}
			set
			{
				ShortcutsManager.SetParent(this, value);
			}
		}

		/// <summary>
		/// Builds a new array on each read, with the lower tab pane as the only child provider.
		/// </summary>
		public IShortcutProvider[] ShortcutProviderChildren
		{
			get { return new IShortcutProvider[] { m_LowerTabPane }; }
		}

		/// <summary>
		/// This window adds no commands of its own; an empty array is returned each time.
		/// </summary>
		public ICommand[] Commands
		{
			get { return new ICommand[0]; }
		}

		/// <summary>
		/// Registration hooks required by IShortcutProvider; no work is done at the start or end of
		/// registration.
		/// </summary>
		public void ShortcutsRegisterBegin()
		{
		}

		public void ShortcutsRegisterEnd()
		{
		}

		#endregion // Shortcuts

		/// <summary>
		/// The same previews handle that the diagnostics window takes as its owner.
		/// </summary>
		public IntPtr GetSwitcherHandle() {
			return (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;
		}
		public IntPtr GetContainerHandle() {
			return (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndContainer;
		}

		/// <summary>
		/// Does nothing unless at least one ME column exists. Ghost buttons are looked up by
		/// template name for i = 0..7, so i = 0 looks up "Me1GhostButton". A button stays usable
		/// only if its Tag names an existing column and i is below the number of Input columns.
		/// With 3 input columns, Me4 to Me8 are collapsed.
		/// </summary>
		private void AttachMeGhostButtons()
		{
			if (!m_Columns.Where(col => col.Type == ColumnType.Me).Any()) return;
			for (var i = 0; i < 8; i++) {
				var btn = this.ME_Pane_Expander_Button.Template.FindName("Me" + (i + 1) + "GhostButton", ME_Pane_Expander_Button) as OnyxButton;
				if (btn != null) {
					var col = this.m_Columns.GetColumnByName((string)btn.Tag);
					
					// Attach MEx tab switch behavior to the default MEx ghost
					// buttons on stock me_pane.xaml
					if (btn != null && col != null) {
						if (i < Switcher.TheColumnList.CountOfType(ColumnType.Input)) {
							// Declared inside the loop, so each click handler captures its own
							// name, for example "show_v2_tab" for i = 1.
							var scutName = "show_v" + (i + 1) + "_tab";
							btn.Click += (sender, args) => {
								Shortcuts.GetShortcuts().TriggerShortcut(scutName, null);
								// Queued at Background priority so the tab-switch shortcut is
								// handled before the pane is asked to show.
								Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
									Shortcuts.GetShortcuts().TriggerShortcut("me_pane_show", true)
								));
								// Marks the click handled so it does not travel further up the
								// routed-event chain.
								args.Handled = true;
							};

							METabHeaderBinding(col, btn);
						} else {
							btn.Visibility = Visibility.Collapsed;
						}
					}
					else {
						btn.Visibility = Visibility.Collapsed;
					}

					// The output-group ghost buttons trigger their tab shortcut and then queue
					// "me_pane_show" the same way as the ME buttons.
					var ogtabBtn = this.ME_Pane_Expander_Button.Template.FindName("OutGroup1GhostButton", ME_Pane_Expander_Button) as OnyxButton;
					if (ogtabBtn != null) {
						ogtabBtn.Click += (sender, args) => {
							Shortcuts.GetShortcuts().TriggerShortcut("show_out1_tab");
							Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
									Shortcuts.GetShortcuts().TriggerShortcut("me_pane_show", true)
								));
						};
					}

					var oghtabBtn = this.ME_Pane_Expander_Button.Template.FindName("OutGroup2GhostButton", ME_Pane_Expander_Button) as OnyxButton;
					if (oghtabBtn != null) {
						oghtabBtn.Click += (sender, args) => {
							Shortcuts.GetShortcuts().TriggerShortcut("show_out2_tab");
							Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
									Shortcuts.GetShortcuts().TriggerShortcut("me_pane_show", true)
								));
						};
					}
				}
			}
			// The Previz ghost button is wired only when the Previz tab is enabled; otherwise it
			// is collapsed so no dead button shows.
			if (Components.UI.Switcher.Entities.Versioning.ShowPrevizTab)
			{
				var ptabBtn = this.ME_Pane_Expander_Button.Template.FindName("PrevizGhostButton", ME_Pane_Expander_Button) as OnyxButton;
				if (ptabBtn != null) {
					ptabBtn.Click += (sender, args) => {
						Shortcuts.GetShortcuts().TriggerShortcut("show_previz_tab", null);
						Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
								Shortcuts.GetShortcuts().TriggerShortcut("me_pane_show", true)
							));
					};
				}
			}
			else
			{
				var ptabBtn = this.ME_Pane_Expander_Button.Template.FindName("PrevizGhostButton", ME_Pane_Expander_Button) as OnyxButton;
				if (ptabBtn != null)
				{
					ptabBtn.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
		}
		/// <summary>
		/// Binds the button's content to the column's CustomLongName through the column list's
		/// indexer. A column with Id "abc" gives the path "[abc].CustomLongName", so renaming the
		/// column updates the button. OneWay means edits never flow back.
		/// </summary>
		private void METabHeaderBinding(Column col, OnyxButton VITab)
		{
			if (col != null && VITab != null) {
				Binding b = new Binding();
				b.Path = new PropertyPath("[" + col.Id + "].CustomLongName");
				b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
				b.Mode = BindingMode.OneWay;

				// This is needed because on workspace change new column lists are generated for which there is no binding source
				// Plus SwitcherViewModel does not allow any panel to be attached to it so we need this hack to work around it.
				b.Source = Switcher.TheColumnList;

				VITab.SetBinding(ContentControl.ContentProperty, b);
			}
		}

		/// <summary>
		/// Ignored when there is no ME column. Otherwise the pane is shown locally and the same
		/// state is passed to the macro system as "me_pane_show" = true.
		/// </summary>
		private void OnMEExpandClicked(object sender, RoutedEventArgs e)
		{
			if (!m_Columns.Where(col => col.Type == ColumnType.Me).Any()) return;

			ShowMEPane();
			Shortcuts.GetShortcuts().SendShortcutToMacro("me_pane_show", true);
		}

		private void OnMECollapsedClicked(object sender, RoutedEventArgs e)
		{
			HideMEPane();
			Shortcuts.GetShortcuts().SendShortcutToMacro("me_pane_show", false);
		}

		private void HideMediaPaneHandler(object sender, EventArgs e) {
			HideMediaPane();
		}

		/// <summary>
		/// Swaps the expander and collapser buttons, mirrors the state into Switcher.MediaPane and
		/// saves it. bool.ToString() writes "False" here and "True" in HideMediaPane.
		/// </summary>
		private void ShowMediaPane() {
			MediaPane.Visibility = Visibility.Visible;
			MEDIA_Pane_Expander_Button.Visibility = Visibility.Collapsed;
			MEDIA_Pane_Collapser_Button.Visibility = Visibility.Visible;
			Switcher.MediaPane = Visibility.Visible;
			SessionHandler.GetSessionHandler().SetAttribute("media_pane_collapsed", false.ToString(),true);
		}

		private void HideMediaPane() {
			MediaPane.Visibility = Visibility.Collapsed;
			MEDIA_Pane_Expander_Button.Visibility = Visibility.Visible;
			MEDIA_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
			Switcher.MediaPane = Visibility.Collapsed;
			SessionHandler.GetSessionHandler().SetAttribute("media_pane_collapsed", true.ToString(),true);
		}

		/// <summary>
		/// Unlike the media pane attribute, this one is saved as lowercase "false" or "true".
		/// </summary>
		private void RestoreUI() {
			this.Main_Switcher_Area.Visibility = Visibility.Visible;
			SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "false", true);
		}
		
		private void HideUI() {
			this.Main_Switcher_Area.Visibility = Visibility.Collapsed;
			SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "true", true);
		}

		/// <summary>
		/// Does nothing when _isHLC100 is set. After the pane becomes visible the monitor layout is
		/// recomputed through ProcessMonitorsSizeChange.
		/// </summary>
		private void ShowMEPane() {
			if(!_isHLC100) {
				this.MePane.Visibility = Visibility.Visible;
				ME_Pane_Expander_Button.Visibility = Visibility.Collapsed;
				ME_Pane_Collapser_Button.Visibility = Visibility.Visible;
				ProcessMonitorsSizeChange();
			}
		}

		private void HideMEPane() {
			this.MePane.Visibility = Visibility.Collapsed;
			ME_Pane_Expander_Button.Visibility = Visibility.Visible;
			ME_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Both values are computed from the current visibility before anything is assigned;
		/// assigning MePane first would flip the condition for the second line. Starting from
		/// Visible, the pane and collapser become Collapsed and the expander Visible. Unlike
		/// ShowMEPane, this ignores _isHLC100 and does not recompute monitors.
		/// </summary>
		private void ToggleMEPane() {
			Visibility collapserVis = MePane.Visibility != Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
			Visibility expanderVis = MePane.Visibility != Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
			this.MePane.Visibility = collapserVis;
			ME_Pane_Expander_Button.Visibility = expanderVis;
			ME_Pane_Collapser_Button.Visibility = collapserVis;
		}

		/// <summary>
		/// Handles two shortcuts. "toggle_input_config" carries a column Id as its value, and
		/// "show_preview_config" uses the column at the current preview index. Any other name
		/// leaves column null and returns.
		/// </summary>
		private void OnToggleInputConfig(object sender, ShortcutEventArgs e)
		{
			Column column = null;
			if (String.Equals(e.ShortcutName, "toggle_input_config", StringComparison.OrdinalIgnoreCase))
			{
				var columnId = e.Value as string;
				column = m_ColumnList.GetColumnById(columnId);
			}
			else if (String.Equals(e.ShortcutName, "show_preview_config", StringComparison.OrdinalIgnoreCase))
			{
				column = m_ColumnList.GetColumnByColumnIndex(this._previewIndex);
			}

			// Stops when the column index is below -1 or the column has no switcher input number.
			if (column == null || column.ColumnIndex < -1 || !column.SwitcherInputNumber.HasValue)
				return;

			// To see the config panel for an HLive input. If the column is already opened, we close it.
			if (this.TheConfigPopup.IsOpen && String.Equals(TheConfigPanel.Column.Id, column.Id, StringComparison.OrdinalIgnoreCase))
			{
				this.TheConfigPopup.IsOpen = false;
			}
			// Otherwise we open it on the right monitor, if known
			else
			{
				// Anchors the panel to the iso monitor whose SwitcherIoIndex equals the column
				// index. Without a workspace or a match, it falls back to Monitors_Grid.
				FrameworkElement monitor = Monitors_Grid;
				if (interfaceWorkspace != null) {
					foreach (var m in interfaceWorkspace.IsoMonitors) {
						if (m.SwitcherIoIndex == column.ColumnIndex){
							monitor = m;
							break;
						}
					}
				}

				OpenConfigPanel(monitor, column, false);
			}
		}

		/// <summary>
		/// "me_pane_show" acts only when its value is a bool; any other value is ignored.
		/// "me_pane_toggle" tests IsVisible, which is also false while an ancestor is hidden, so
		/// the pane is then shown.
		/// </summary>
		private void OnMEPaneShortcutTriggered(object sender, ShortcutEventArgs e) {
			switch (e.ShortcutName)
			{
				case "me_pane_show":
				{
					if (e.Value is bool)
					{
						bool show = (bool)e.Value;
						if (show)
							this.ShowMEPane();
						else
							this.HideMEPane();
					}
				}
				break;

				case "me_pane_toggle":
				{
					if (this.MePane.IsVisible)
						this.HideMEPane();
					else
						this.ShowMEPane();
				}
				break;
			}
		}
		/// <summary>
		/// Follows the same pattern as the ME pane handler, but acts on the main switcher area and
		/// saves the result through RestoreUI or HideUI.
		/// </summary>
		private void OnHideUiShortcutTriggered(object sender, ShortcutEventArgs e)
		{
			switch (e.ShortcutName)
			{
				case "show_ui":
				{
					if (e.Value is bool)
					{
						bool show = (bool)e.Value;
						if (show)
							RestoreUI();
						else
							HideUI();
					}
				}
				break;

				case "show_ui_toggle":
				{
					if (this.Main_Switcher_Area.IsVisible)
						this.HideUI();
					else
						this.RestoreUI();
				}
				break;
			}
		}

		private void ME_Pane_Expander_Button_LayoutUpdated(object sender, EventArgs e)
		{
			
		}

		private void ME_Pane_Collapser_Button_LayoutUpdated(object sender, EventArgs e)
		{
			
		}

		private void MEPaneButtonRedoUndoSetup2(Button btn, ref OnyxButton BtnUndo, ref OnyxButton BtnRedo)
		{
			
		}

		/// <summary>
		/// Invokes the undo action held on SwitcherViewModel; redo below does the same with
		/// RedoAction.
		/// </summary>
		private void OnUndoClicked(object sender, RoutedEventArgs e) {
			SwitcherViewModel.UndoAction.Invoke();
		}

		private void OnRedoClicked(object sender, RoutedEventArgs e) {
			SwitcherViewModel.RedoAction.Invoke();
		}

		/// <summary>
		/// Clears the session when it cannot be loaded, then builds the DataLink defaults in order:
		/// saved defaults, localized title defaults, the default title image, and empty web keys.
		/// The whole set goes to SetKeys in one call.
		/// </summary>
		private void InitTriCasterSession() {
			if (!SessionHandler.GetSessionHandler().SessionIsLoadable(null, null)) {
				SessionHandler.GetSessionHandler().ClearSession();
			}

			Dictionary<String, String> datalinkDefaults = new Dictionary<String, String>();
			// The ?? fallback means a session without this element still yields an empty element,
			// so the null check below always passes.
			XElement xelDefaults = SessionHandler.GetSessionHandler().GetXmlElement("datalink_defaults") ?? new XElement("datalink_defaults");
			if (xelDefaults != null) {
				if (xelDefaults.HasElements) {
					IEnumerable<XElement> xAttribs = xelDefaults.Elements("default");
					if (xAttribs != null) {
						String key = String.Empty;
						String value = String.Empty;
						foreach (XElement xel in xAttribs) {
							XAttribute xaKey = xel.Attribute("key");
							XAttribute xaValue = xel.Attribute("value");
							if ((xaKey != null) && (xaValue != null)) {
								key = xaKey.Value;
								value = xaValue.Value;
								// Skips entries with an empty key. If a key appears twice, the
								// first value wins because later ones are not added.
								if (!String.IsNullOrEmpty(key) && !datalinkDefaults.ContainsKey(key))
									datalinkDefaults.Add(key, value);
							}
						}
					}
				}
			}

			if (!datalinkDefaults.ContainsKey("Session Title Name"))
				datalinkDefaults.Add("Session Title Name", LocalizedString.GetStringResource("DefaultSessionTitleName"));
			if (!datalinkDefaults.ContainsKey("Session Title Description"))
				datalinkDefaults.Add("Session Title Description", LocalizedString.GetStringResource("DefaultSessionTitleDescription"));
			if (!datalinkDefaults.ContainsKey("Session Title Image"))
			{
				String titleImagePath = String.Empty;
				// Uses the first editing directory that holds Default\Default Title Image.png. If
				// none holds it, the key is still added with an empty path.
				IEnumerable<string> directories = DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.EDITING);
				foreach (string directory in directories)
				{
					string path = Path.Combine(directory, @"Default\Default Title Image.png");
					if (File.Exists(path))
					{
						titleImagePath = path;
						break;
					}
				}
				datalinkDefaults.Add("Session Title Image", titleImagePath);
			}

			// Text/URL keys
			// Creates keys for websites only if needed; don't overwrite keys that already exist.
			var datalinkValues = m_TCHDCommand.DataLinkState.GetCurrentKeys();
			for (int i = 1;i < 13;i++)
			{
				// Format "00" pads the number, so the loop over 1..12 yields "WebKey 01" to
				// "WebKey 12".
				string siteKey = String.Format("WebKey {0:00}", i);
				if (!datalinkValues.Contains(siteKey) && !datalinkDefaults.ContainsKey(siteKey))
				{
					// A WebKey already supplied by the session defaults keeps its saved value.
					datalinkDefaults.Add(siteKey, "");
				}
			}
			m_TCHDCommand.DataLinkState.SetKeys(datalinkDefaults);
		}

		#region IDisposable

		/// <summary>
		/// Disposes managed members, then stops the finalizer from running, since the work is
		/// already done.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// _Disposed makes repeated calls no-ops. Owned objects are released only when disposing is
		/// true, so the finalizer path only sets the flag. The first four members are disposed
		/// without a null check, so they must already exist.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_Disposed)
			{
				if (disposing)
				{
					_ShortcutStatesFc4Queue.Dispose();
					_TallyPageQueue.Dispose();
					_TcModel.Dispose();
					_pgDict.Dispose();
					if (m_TimecodeServer != null) m_TimecodeServer.Dispose();
					if (m_SwitcherEventsServer != null) m_SwitcherEventsServer.Dispose();
					if (m_ServiceDelegate != null) m_ServiceDelegate.Dispose();
					if (m_TCHDCommand != null) m_TCHDCommand.Dispose();
					if (m_HWOutResponseServer != null) m_HWOutResponseServer.Dispose();
					if (m_AudioEffectsResponseServer != null) m_AudioEffectsResponseServer.Dispose();
					if (_CrosspointModel != null) _CrosspointModel.Dispose();
					if (m_ExternalOutputPhoneController != null) m_ExternalOutputPhoneController.Dispose();
					if (m_TimecodeController != null) m_TimecodeController.Dispose();
					if (_TcWndProc != null) _TcWndProc.Dispose();
				}
				_Disposed = true;
			}
		}

		/// <summary>
		/// Runs only if Dispose was never called, and passes false so no managed member is touched.
		/// </summary>
		~TCHDLive()
		{
			Dispose(false);
		}

		#endregion

		/// <summary>
		/// Read straight from the top bar control each time.
		/// </summary>
		public double BoostNonNativeClipsDb
		{
			get { return TopBarControl.BoostNonNativeClipsDb; }
		}

		/// <summary>
		/// Reflects the top bar menu option for ME autoplay at the moment it is read.
		/// </summary>
		public bool IsAutoPlayEnabledForMEs
		{
			get { return TopBarControl.GetOption(MenuOption.EnableMeAutoplayOut); }
		}

		/// <summary>
		/// The explicit interface version returns the same instance as the public property.
		/// </summary>
		ITimecodeServer ITCHDLiveService.TimecodeServer
		{
			get { return this.TimecodeServer; }
		}
	}
}
