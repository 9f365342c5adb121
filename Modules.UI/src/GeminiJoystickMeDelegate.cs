/*
 * Maintains a numbered joystick delegate whose selection among v1–v8, main, previz and follow is
 * remembered separately for a PTZ mode and a normal mode. The constructor restores both selections
 * and the PTZ toggle from session attributes, falling back to v1 and off, and then wires the
 * handlers. The same attributes are written back on session exit. Toggling PTZ mode reselects the
 * selection remembered for the mode just entered. A selection change either updates the PTZ
 * selection and forwards it to the matching ptz delegate shortcut, or updates the normal selection
 * and leaves PTZ mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Modules.UI
{
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;

	public class GeminiJoystickMeDelegate : Components.UI.Shortcuts.Delegate
	{
		public const string BaseName = "geminijoystickme";

		private int _Index = 0;
		public int Index
		{
			get { return _Index; }
			set { _Index = value; }
		}

		public string Prefix
		{
			// For index 2 this yields "geminijoystickme2", the same name the constructor passes to
			// the base class.
			get { return BaseName + Index; }
		}

		public string PtzPrefix
		{
			// Names the paired PTZ delegate: index 2 gives "ptz2", so selections are forwarded to
			// "ptz2_delegate".
			get { return "ptz" + Index; }
		}
		public System.Collections.Generic.List<string> GeminiJoystickMeOptions
		{
			get 
			{
				// A new list is built on each read, and its first eight entries must stay v1 to v8
				// because OnSelectionChanged treats Options.Take(8) as the set allowed in PTZ
				// mode.
				System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>() { "v1", "v2", "v3", "v4", "v5", "v6", "v7", "v8", "main", "previz", "follow" };
				return options; }
		}

		public string[] GeminiJoystickMeShortcuts
		{
			get {return new string[] {};}
		}

		public string PtzModeToggleShortcut
		{
			get { return Prefix + "_ptz_mode_toggle";}
		}

		public bool InPtzMode
		{
			get
			{
				// A missing or non-boolean state reads as false.
				var ptzMode = (Shortcuts.GetShortcuts().GetState(PtzModeToggleShortcut) as bool?);
				return ptzMode != null && ptzMode.Value;
			}
			set
			{
				Shortcuts.GetShortcuts().SetState(PtzModeToggleShortcut, value);
			}
		}

		/// <summary>
		/// Each holds the last selection for its mode as option prefixes joined by "|", for example
		/// "v1|v3".
		/// </summary>
		protected string _SelectionForPtzMode = "v1";
		protected string _SelectionForNormalMode = "v1";

		public GeminiJoystickMeDelegate(int index) : base("geminijoystickme" + index, "geminijoystickme" + index + "_delegate")
		{
			Index = index;
			_SelectionForPtzMode = SessionHandler.GetSessionHandler().GetAttribute(m_delegateShortcut + "_in_ptz_mode", "delegates");
			_SelectionForNormalMode = SessionHandler.GetSessionHandler().GetAttribute(m_delegateShortcut + "_in_reg_mode", "delegates");
			if (String.IsNullOrEmpty(_SelectionForNormalMode))
				_SelectionForNormalMode = "v1";
			if (String.IsNullOrEmpty(_SelectionForPtzMode))
				_SelectionForPtzMode = "v1";

			// An absent or unparsable stored toggle starts the delegate in normal mode.
			var stored = SessionHandler.GetSessionHandler().GetAttribute(PtzModeToggleShortcut, "delegates");
			Boolean parsed;
			if (!String.IsNullOrEmpty(stored) && Boolean.TryParse(stored, out parsed))
				Shortcuts.GetShortcuts().SetState(PtzModeToggleShortcut, parsed);
			else 
				Shortcuts.GetShortcuts().SetState(PtzModeToggleShortcut, false);

			Init();

			SessionHandler.GetSessionHandler().SaveForExit += OnTCHDExit;
			SelectionChanged += OnSelectionChanged;

			// These handlers are attached after the initial SetState above, so restoring the
			// toggle does not trigger a reselection.
			Shortcuts.GetShortcuts().AttachToStateChange(PtzModeToggleShortcut, OnPtzModeStateChanged);
			Shortcuts.GetShortcuts().AttachToShortcut(PtzModeToggleShortcut, OnPtzModeShortcut);
		}

		private void OnPtzModeShortcut( object sender, ShortcutEventArgs e )
		{
			// A boolean value sets the mode directly, and any other value flips it.
			if ( e.Value is bool )
				InPtzMode = ( bool ) e.Value;
			else
				InPtzMode = !InPtzMode;
		}
			
		private void OnPtzModeStateChanged(object sender, FeedbackEventArgs e)
		{
			//send selected delegates to appropriate DM
			if (InPtzMode)
				SelectDelegate(_SelectionForPtzMode);
			else
				SelectDelegate(_SelectionForNormalMode);
		}

		private void OnTCHDExit(object sender, EventArgs e)
		{
			//store last selection in tchd file to be recalled on next session
			var ptzMode = (Shortcuts.GetShortcuts().GetState(PtzModeToggleShortcut) as bool?);
			if (ptzMode.HasValue)
				SessionHandler.GetSessionHandler().SetAttribute(PtzModeToggleShortcut, ptzMode.Value.ToString(), "delegates", false);
			//store 2 delegate selections 
			SessionHandler.GetSessionHandler().SetAttribute(m_delegateShortcut + "_in_ptz_mode", _SelectionForPtzMode, "delegates", false);
			SessionHandler.GetSessionHandler().SetAttribute(m_delegateShortcut + "_in_reg_mode", _SelectionForNormalMode, "delegates", false);
		}
		
		private void OnSelectionChanged(object sender, DelegateSelectionChangedArgs e)
		{
			// apparently we can receive null when a bad selection is going to be 
			// removed, i.e., from a user delegate script.
			if (SelectedOptions.Count() == 0 || SelectedOptions.First() == null)
				return;
			
			string OptionSel = SelectedOptions.First().Prefix;
			// In PTZ mode only v1–v8 stay in PTZ handling. Picking main, previz or follow falls
			// through to the else branch, which records a normal selection and leaves PTZ mode.
			if (InPtzMode && Options.Take(8).Any(option => option.Equals(OptionSel))) //we only restrict PTZ selection to 8 regular options
			{

				// if this is the same as last selection, exit to prevent loops
				string ids = string.Join("|", SelectedOptions.Select( so => so.Prefix));
					if (this._SelectionForPtzMode.Equals( ids))		//exit without Task.Run will block DD script receipt
					return;
				this._SelectionForPtzMode = ids;

				string coercedSelection = "";
				// Only two-character v prefixes are kept, so a new selection of v2 and main gives
				// "v2". If none qualify, the old selection's v entries are used instead.
				foreach (DelegateOption option in e.NewSelection)		//old selection doesn't matter
					if (option.Prefix.StartsWith("v") && option.Prefix.Length == 2)
					{
						if (coercedSelection.Length == 0)
							coercedSelection = option.Prefix;
						else
							coercedSelection += "|"+option.Prefix;
					}
				if (coercedSelection.Length == 0)
				{
					foreach (DelegateOption option in e.OldSelection)
						if (option.Prefix.StartsWith("v") && option.Prefix.Length == 2)
						{
							if (coercedSelection.Length == 0)
								coercedSelection = option.Prefix;
							else
								coercedSelection += "|" + option.Prefix;
						}
				}

				// Selecting and triggering run on a worker after 10 ms. Each "v" becomes
				// "ptz_input", so "v1|v3" is sent as "ptz_input1|ptz_input3".
				System.Threading.Tasks.Task.Run(() =>
					{
						System.Threading.Thread.Sleep( 10 );

						//ptzX_delegate trigger isn't passed from client select delegate so code to trigger is here
						if (coercedSelection.Length > 0)
						{
							SelectDelegate( coercedSelection );
							Shortcuts.GetShortcuts().TriggerShortcut(this.PtzPrefix + "_delegate", coercedSelection.Replace("v","ptz_input"));
						}
						else
						{
							SelectDelegate("v1");
							Shortcuts.GetShortcuts().TriggerShortcut(this.PtzPrefix + "_delegate", coercedSelection.Replace("v", "ptz_input"));
						}
					});
			}
			else
			{
				string ids = string.Join("|", SelectedOptions.Select(so => so.Prefix));
				this._SelectionForNormalMode = ids;

				if (InPtzMode)
				{
					// After 55 ms the toggle is cleared. Because _SelectionForNormalMode is
					// already updated, the state-change handler then selects the option just
					// picked.
					Task.Delay(55).ContinueWith((x) => Shortcuts.GetShortcuts().SetState(PtzModeToggleShortcut ,false));
				}
			}
			
			//Since we're going to be doing the selection manually anyway, filter out driver-originated selections here
			if (e.NewSelection.Except(e.OldSelection).Count() == 0 &&
				e.OldSelection.Except(e.NewSelection).Count() == 0)
			{
				// This runs when the old and new selections hold the same options, such as a
				// repeat pick of the current option.
				if (InPtzMode)
				{
					//ptzX_delegate doesn't respond to client unless we retrigger with same join
					Shortcuts.GetShortcuts().TriggerShortcut(PtzPrefix + "_delegate", string.Join("|", SelectedOptions.Select( so => so.Prefix)));
				}
			}
		}

		public override string[] Options
		{
			get { return GeminiJoystickMeOptions.ToArray(); }
		}

		public override string[] ClientShortcuts
		{
			get { return GeminiJoystickMeShortcuts; }
		}

		public string GetDeleFlaggedSelectShortcut()
		{
			return m_delegateFlaggedSelectShortcut;
		}
	}
 
}
