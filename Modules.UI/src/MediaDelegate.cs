using System;
using System.Linq;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
	/// <summary>
	///  Shortcut Delegate Utility
	///  This Delegate supports a list of state synced Shortcuts.
	///  This means that the Delegate will receive state updates and process them.
	///
	///  These Shortcuts are defined by the list SyncedShortcuts.
	///
	///  New Delegates should avoid this one, and instead use the RowToggleDelegate class.
	/// </summary>

	public class MediaDelegate : Delegate
	{
		/// <summary>
		/// Built on every read from the current Prefix. It stays correct if Prefix is changed after
		/// construction.
		/// </summary>
		public string[] SyncedShortcuts
		{
			get => SyncedShortcutSuffixes.Select(suffix => Prefix + suffix).ToArray();
		}

		public string MediaShortcutSelect
		{
			get
			{
				return Prefix + "_delegate";
			}
		}

		const string GFX1 = "gfx1";
		const string GFX2 = "gfx2";
		const string DDR3 = "ddr3";
		const string DDR4 = "ddr4";

		/// <summary>
		/// This array is static and the constructor edits it in place. The gfx to ddr rename
		/// therefore applies to every MediaDelegate instance in the process, and it only ever runs
		/// one way.
		/// </summary>
		static readonly string[] DefaultMediaOptions = new[]
		{
			"ddr1", "ddr2", GFX1, GFX2, "sound"
		};
		static readonly string[] MediaShortcutSuffixes = new[]
		{
			"_playspeed",
			"_play", "_stop", "_back", "_forward",
			"_relative_time", "_relative_frame", "_relative_frame_full",
			"_single_mode_toggle", "_playlist_mode_toggle", "_loop_mode_toggle", "_autoplay_mode_toggle",
			"_shuttle",
			"_scrub_to_time_from_beginning", "_scrub_to_time_from_end",
			"_next_preset", "_previous_preset",
			"_mark_in", "_mark_out", "_mark_in_reset", "_mark_out_reset",
			"_show_on_switcher",
		};

		private readonly string[] SyncedShortcutSuffixes = new[]
		{
			"_loop_mode_toggle",
			"_single_mode_toggle",
			"_playlist_mode_toggle",
			"_autoplay_mode_toggle"
		};

		private string _Prefix;

		public string Prefix
		{
			get { return _Prefix; }
			set { _Prefix = value; }
		}

		public MediaDelegate(string prefix)
			: base(prefix, prefix + "_delegate")
		{
			Prefix = prefix;

			// Adapt the Media options for adjusting the number of DDRs
			// With 4 DDRs, gfx1 becomes ddr3 and gfx2 becomes ddr4
			if (Versioning.NumOfVideoDDRs == 4)
			{
				// IndexOf returns -1 once an earlier instance has already renamed the entry, so
				// constructing a second instance is harmless.
				var gfx1_index = DefaultMediaOptions.ToList().IndexOf(GFX1);
				if (gfx1_index != -1)
					DefaultMediaOptions[gfx1_index] = DDR3;
				var gfx2_index = DefaultMediaOptions.ToList().IndexOf(GFX2);
				if (gfx2_index != -1)
					DefaultMediaOptions[gfx2_index] = DDR4;
			}

			Init();
		}

		public override string[] Options
		{
			get { return DefaultMediaOptions; }
		}

		public override string[] ClientShortcuts
		{
			get
			{
				return MediaShortcutSuffixes.Select(suffix => Prefix + suffix).ToArray();
			}
		}

		protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			// A synced toggle with no value is a press that toggles. A toggle that carries a value
			// falls through to the plain fan-out below.
			if (SyncedShortcuts.Contains(e.ShortcutName) && e.Value == null)
			{
				// All selected media options are toggled to the same value; autoplay is skipped for sound

				// Work out whether all selected options are already switched on
				var alreadySynced = true;
				// Two passes are needed: all states are read before any is written, so each target
				// gets the same new value. Example: states on/off/on turn all on, and on/on/on
				// turn all off.
				foreach (var selOption in SelectedOptions)
				{
					if (selOption.Prefix.Equals("sound") && e.ShortcutName.Contains("autoplay")) continue;
					var name = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selOption.Prefix);
					var state = ms_shortcuts.GetState(name);
					// A state that is not Boolean, such as null, does not count as off.
					if (state is Boolean && (Boolean) state == false) alreadySynced = false; // if any of them is off, they all get switched on
				}
				foreach (var selOption in SelectedOptions)
				{
					if (selOption.Prefix.Equals("sound") && e.ShortcutName.Contains("autoplay")) continue;
					var name = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selOption.Prefix);
					var args = e.Clone();
					args.ShortcutName = name;
					args.CreatedByDelegate = true;
					args.Value = !alreadySynced;
					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(name, args, ShortcutProcessing.Immediate, e.IsLogged);
				}
			}
			else
			{
				// Send a begin change
				ms_shortcuts.TriggerShortcut(
					SWITCHER_BEGIN_CHANGES,
					new ShortcutEventArgs(SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.Immediate, false);

				// The begin and finish changes are sent even when the name lacks the delegate
				// prefix. This keeps the switcher change brackets balanced.
				if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
				{
					foreach (var option in SelectedOptions)
					{
						string newName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

						var args = e.Clone();
						args.ShortcutName = newName;
						args.CreatedByDelegate = true;
						e.Delegated = true;

						// The handler's default processing mode is used unless it is missing or
						// None. In that case the target is triggered immediately.
						ms_shortcuts.TriggerShortcut(
							newName, args, e.ShortcutHandlerPair == null || e.ShortcutHandlerPair.Properties.DefaultProcessing == ShortcutProcessing.None ? ShortcutProcessing.Immediate : e.ShortcutHandlerPair.Properties.DefaultProcessing, e.IsLogged);
					}
				}
				// Send an end change
				// Force flush of cached messages in case we're not sending controls, just playlist events.
				ms_shortcuts.TriggerShortcut(
					SWITCHER_FINISH_CHANGES,
					new ShortcutEventArgs(SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.Immediate, false);
			}
		}

		protected override void DelegateState(object sender, FeedbackEventArgs e)
		{
			if (DisableDelegateState)
				return;

			if (SelectedOptions.Count() > 0)
			{
				var shortcutName = e.ShortcutName;

				foreach (var option in SelectedOptions)
				{
					// When several option prefixes match, the last match in SelectedOptions wins.
					if (e.ShortcutName.StartsWith(option.Prefix))
					{
						shortcutName = e.ShortcutName.ReplaceFirst(option.Prefix, m_delegatePrefix);
					}
				}

				// An unchanged name means the feedback came from an option that is not selected,
				// so it is ignored.
				if (shortcutName != e.ShortcutName)
				{
					var equal = true;

					object equalValue = null;
					foreach (var option in SelectedOptions)
					{
						string name = shortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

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
								// The loop breaks on the first mismatch even when the mismatch is
								// ignored for sound autoplay. Later options are then never
								// compared.
								if (!option.Prefix.Equals("sound") || !e.ShortcutName.Contains("autoplay"))
									equal = false;  // skip this if it's the sync toggle 'autoplay'
								break;
							}
						}
					}

					// A mixed state shows as -1 when the first value is an int, and as "" for any
					// other type, including bool.
					ms_shortcuts.SetState(shortcutName, equal ? equalValue : (equalValue is int ? -1 : ""));
				}
			}
		}
	}
}
