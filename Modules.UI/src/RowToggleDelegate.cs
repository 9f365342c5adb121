/*
 * Fans row-toggle shortcuts out to each selected option and folds their states back into one
 * delegate state. Options are derived from the prefix by replacing the row name with each option
 * name. For prefixes starting with "strip", the first underscore-separated segment is removed from
 * option names before states are read or shortcuts are triggered. DelegateShortcut triggers each
 * option's shortcut between switcher begin-changes and finish-changes shortcuts. DelegateState
 * publishes the shared value when all selected options agree, and a fallback otherwise. SendStates
 * publishes a selection bitmask and the joined prefixes, then replays the first selected option's
 * states through DelegateState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Shortcuts;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
	/// <summary>
	///  Delegate for row toggle shortcuts.
	///  Its options are built from the prefix by replacing the row name with each option name.
	/// </summary>

	public sealed class RowToggleDelegate : Delegate
	{
		string[] m_Options = null;
		string m_RowName = null;

		string m_Prefix;
		public string Prefix { get { return m_Prefix; } }

		bool m_IsGemini = false;

		/// <summary>
		/// Rebuilt on every read. string.Replace swaps every occurrence of the row name. For
		/// example, prefix "a_row1" with row name "row1" and options {"row1","row2"} yields
		/// "a_row1" and "a_row2". m_Options must not be null here.
		/// </summary>
		public string[] RowToggleOptions
		{
			get {
				List<string> result = new List<string>();
				foreach (string option in m_Options)
				{
					result.Add(Prefix.Replace(m_RowName, option));
				}
				return result.ToArray();
			}
		}

		public string[] RowToggleShortcuts
		{
			get
			{
				return new string[] { Prefix + "_row", Prefix + "_row_named_input", Prefix + "_select_color_group"};
			}
		}

		public RowToggleDelegate( string prefix, string[] options, string rowName)
			: base( prefix, prefix + "_delegate" )
		{
			m_Prefix = prefix;
			m_Options = options;
			m_RowName = rowName;
			m_IsGemini = m_Prefix.StartsWith("strip");

			// Init runs after the fields are assigned, so anything it reads through Options or
			// ClientShortcuts sees them set.
			Init();
		}

		protected override void SendStates()
		{
			if (Disabled)
			{
				// When disabled, the state shows no selection: a bitmask of 0 and the text "none".
				ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, 0);

				ms_shortcuts.SetState(m_delegateShortcut, "none");
			}
			else
			{
				// Bit n is set when option n is selected. For example, options 0 and 2 selected
				// give 1 + 4 = 5.
				long val = 0;
				for (int n = 0; n < m_optionList.Count; ++n)
					if (m_optionList[n].IsSelected)
						val += (long)Math.Pow(2, n);

				if ((val == long.MaxValue) || (val == long.MinValue))
				{
					//something wrong, skip
				}
				else
				{
					ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, val, "Delegate", true);

					ms_shortcuts.SetState(m_delegateShortcut, string.Join("|", this.SelectedPrefixes.ToArray()), "Delegate", true);

					if (SelectedOptions.Count() > 0)
					{
						foreach (var clientShortcut in ClientShortcuts)
						{
							// The first selected option stands in for the group. The stripped name
							// is used only to look up the state, while the full option name goes
							// into args so DelegateState can map it back to the delegate name.
							string delegateName = clientShortcut.ReplaceFirst(m_delegatePrefix, SelectedOptions.First().Prefix);

							string stripRemoved = null;
							if (m_IsGemini)
							{
								var prefix = delegateName.Split('_').FirstOrDefault();
								stripRemoved = delegateName.ReplaceFirst(prefix + "_", "");
							}

							var args = new FeedbackEventArgs
							{
								Value = ms_shortcuts.GetState(stripRemoved ?? delegateName)
							};

							if (args.Value != null)
							{
								args.ShortcutName = delegateName;
								args.SenderName = "Delegate.SendStates";
								DelegateState(this, args);
							}
						}
					}
				}
			}
		}

		protected override void DelegateState(object sender, FeedbackEventArgs e)
		{
			if (DisableDelegateState)
				return;

			if (SelectedOptions.Count() > 0)
			{
				var shortcutName = e.ShortcutName;

				// If several selected prefixes match, the last match wins. If none match, the name
				// stays unchanged and nothing is published.
				foreach (var option in SelectedOptions)
				{
					if (e.ShortcutName.StartsWith(option.Prefix))
					{
						shortcutName = e.ShortcutName.ReplaceFirst(option.Prefix, m_delegatePrefix);
					}
				}

				if (shortcutName != e.ShortcutName)
				{
					var equal = true;

					object equalValue = null;
					// Each selected option's state is compared with the first non-null one,
					// stopping at the first mismatch.
					foreach (var option in SelectedOptions)
					{
						string name = shortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

						if (m_IsGemini)
						{
							var prefix = name.Split('_').FirstOrDefault();
							name = name.ReplaceFirst(prefix + "_", "");
						}

						if (equalValue == null)
						{
							// first state equals to equal value
							equalValue = ms_shortcuts.GetState(name);
						}
						else
						{
							// compare all following states to first
							if (!equalValue.Equals(ms_shortcuts.GetState(name)))
							{
								equal = false;
								break;
							}
						}
					}

					// Defaults if states aren't coherent
					object noEqualValue = null;
					// When states disagree, the published value is -1 for an int, an empty string
					// for a string, and null for any other type.
					if (equalValue is int)
						noEqualValue = -1;
					else if (equalValue is string)
						noEqualValue = "";

					var handlerPair = sender as ShortcutHandlerPair;
					var forcedValue = equal ? equalValue : noEqualValue;
					// The update is forced for strip prefixes or when the sender is a
					// ShortcutHandlerPair flagged as a forced update.
					ms_shortcuts.SetState(
						shortcutName,
						forcedValue,
						null,
						m_IsGemini || (handlerPair?.IsForcedUpdate ?? false));
				}
			}
		}

		protected sealed override void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			// Send a begin change
			ms_shortcuts.TriggerShortcut(
				SWITCHER_BEGIN_CHANGES,
				new ShortcutEventArgs(SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.Immediate, false);


			if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
			{
				// This is decided from the incoming shortcut name, not from m_IsGemini.
				var is_gemini = e.ShortcutName.StartsWith("strip");

				foreach (var option in SelectedOptions)
				{
					string newName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

					if (is_gemini)
					{
						var prefix = newName.Split('_').FirstOrDefault();
						newName = newName.ReplaceFirst(prefix + "_", "");
					}

					var args = e.Clone();

					if (newName.Contains("color_group"))
					{
						object currentState = Shortcuts.GetShortcuts().GetState(newName);
						// Choosing the color group that is already active sends -1 instead.
						// Only this option's args are changed; later options keep the chosen value.
						if (currentState is Int32 && e.Value is Int32 && ((Int32)currentState == (Int32)e.Value))
						{
							args.Value = -1;
						}
					}
					args.ShortcutName = newName;
					args.CreatedByDelegate = true;
					e.Delegated = true;

					// Unlike the media delegate, every option shortcut here is processed
					// immediately, whatever its default processing.
					ms_shortcuts.TriggerShortcut(
						newName, args, ShortcutProcessing.Immediate, e.IsLogged);
				}
			}

			// Send an end change
			// Force flush of cached messages in case we're not sending controls, just playlist events.
			ms_shortcuts.TriggerShortcut(
				SWITCHER_FINISH_CHANGES,
				new ShortcutEventArgs(SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.Immediate, false);
		}

		public override string[] Options => RowToggleOptions;

		public override string[] ClientShortcuts => RowToggleShortcuts;

	}
}
