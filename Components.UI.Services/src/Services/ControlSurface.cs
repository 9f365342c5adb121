/*
 * Tracks the on/off state of control-surface modifier and mode keys. The constructor subscribes to
 * a set of named shortcuts, and each one passes its value string into SetModifierKey under an
 * internal key name. SetModifierKey turns the string into a bool and updates the matching instance
 * property. For some keys it also updates a static copy shared by all instances. It then calls
 * HandleOledRequest when Ctrl, Alt and Shift stop being held together, and finally raises
 * ModifierKeyChanged.
 */
using System;
using Components.UI.Controls.Utilities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;

namespace Components.UI.Services.Services
{
	using Shortcuts = Components.UI.Shortcuts.Shortcuts;

	/// <summary>
	/// Adds no members of its own; it only binds LazySingleton to ControlSurface.
	/// </summary>
	public class LazyControlSurface : LazySingleton<ControlSurface> { }

	public class ControlSurface : IControlSurface
	{
		/// <summary>
		/// Static copies of a subset of the instance flags, written by SetModifierKey alongside
		/// them and shared by every ControlSurface instance, so with several instances the last
		/// update from any of them wins. Comp, Mem, DlgtStripe, the stripe effect flags and
		/// Keypad2Lock have no static copy.
		/// </summary>
		public static bool IsShift;
		public static bool IsCtrl;
		public static bool IsAlt;
		public static bool IsMacro;
		public static bool IsMacroJr;
		public static bool IsSelectInput;
		public static bool IsTcsStripe;
		public static bool IsTcsPreset;
		public static bool IsTcsReplay;
		public static bool IsTcsJoystickBtn;

		/// <summary>
		/// Only SetModifierKey changes these, through their private setters.
		/// </summary>
		public bool Ctrl { get; private set; }
		public bool Shift { get; private set; }
		public bool Alt { get; private set; }
		public bool Macro { get; private set; }
		public bool MacroJr { get; private set; }
		public bool Comp { get; private set; }
		public bool Mem { get; private set; }
		public bool DlgtStripe { get; private set; }
		/// <summary>
		/// These have public setters, so assigning them directly skips SetModifierKey: no event is
		/// raised, and for SelectInput and the Tcs flags the static copy is not updated.
		/// </summary>
		public bool Stripe1ShwFX { get; set; }
		public bool Stripe2ShwFX { get; set; }
		public bool Stripe3ShwFX { get; set; }
		public bool Stripe4ShwFX { get; set; }
		public bool Keypad2Lock { get; set; }
		/// <summary>
		/// Read-only alias of Keypad2Lock.
		/// </summary>
		public bool Lock { get { return Keypad2Lock; } }
		public bool SelectInput { get; set; }
		public bool TcsStripe { get; set; }
		public bool TcsPreset { get; set; }
		public bool TcsReplay { get; set; }
		public bool TcsJoystickBtn { get; set; }

	    /// <summary>
	    /// Raised at the end of every SetModifierKey call with the internal key name and parsed
	    /// value, even when the value was unchanged or the key matched no case.
	    /// </summary>
	    public event EventHandler<ModifierKeyChangedEventArgs> ModifierKeyChanged;

		/// <summary>
		/// Each handler casts e.Value with 'as string', so a non-string value arrives as null and
		/// is treated as false. Shortcut ids and internal key names differ; for example,
		/// cs_ptz_sel_changed maps to select_input.
		/// </summary>
		public ControlSurface()
		{
			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_ctrl_changed", (sender, e) => { SetModifierKey("ctrl", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_shift_changed", (sender, e) => { SetModifierKey("shift", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_alt_changed", (sender, e) => { SetModifierKey("alt", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_macro_changed", (sender, e) => { SetModifierKey("macro", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_macro_changed_jr", (sender, e) => { SetModifierKey("macroJr", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_comp_changed", (sender, e) => { SetModifierKey("comp", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_mem_changed", (sender, e) => { SetModifierKey("mem", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_dlgt_stripe_changed", (sender, e) => { SetModifierKey("dlgt_stripe", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_strip1_show_effects", (sender, e) => { SetModifierKey("strip1_show_effects", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_strip2_show_effects", (sender, e) => { SetModifierKey("strip2_show_effects", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_strip3_show_effects", (sender, e) => { SetModifierKey("strip3_show_effects", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_strip4_show_effects", (sender, e) => { SetModifierKey("strip4_show_effects", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_keypad2_lock_changed", (sender, e) => { SetModifierKey("geminikeypad2_lock", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_ptz_sel_changed", (sender, e) => { SetModifierKey("select_input", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_tcs_stripe_changed", (sender, e) => { SetModifierKey("tcs_stripe", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_tcs_preset_changed", (sender, e) => { SetModifierKey("tcs_preset", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_tcs_replay_changed", (sender, e) => { SetModifierKey("tcs_replay", e.Value as string); });

			Shortcuts
				.GetShortcuts()
					.AttachToShortcut("cs_tcs_joystick_btn_changed", (sender, e) => { SetModifierKey("tcs_joystick_btn", e.Value as string); });
		}

		private void SetModifierKey(string modifierKey, string value)
		{
			// Only 'true' or 'false', in any letter case, parse; null, empty or anything else such
			// as '1' leaves booleanValue null, which the next step turns into false.
			var booleanValue = default(bool?);
			if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase))
			{
				booleanValue = true;
			}
			else if (string.Equals(value, "false", StringComparison.OrdinalIgnoreCase))
			{
				booleanValue = false;
			}

			var newValue = booleanValue.HasValue ? booleanValue.Value : false;

			// Captured before the switch so the later check can tell whether this call released
			// the Ctrl+Alt+Shift combination.
			var ctrlShitAltPressed = Ctrl && Alt && Shift;

			// Each case writes only when the value differs; an unknown key name matches no case
			// and changes nothing.
			switch (modifierKey)
			{
				case "ctrl":
					if (Ctrl != newValue)
					{
						Ctrl = IsCtrl = newValue;
					}
					break;
				case "shift":
					if (Shift != newValue)
					{
						Shift = IsShift = newValue;
					}
					break;
				case "alt":
					if (Alt != newValue)
					{
						Alt = IsAlt = newValue;
					}
					break;
				case "macro":
					if (Macro != newValue)
					{
						Macro = IsMacro = newValue;
					}
					break;
				case "macroJr":
					if (MacroJr != newValue)
					{
						MacroJr = IsMacroJr = newValue;
					}
					break;
				case "comp":
					if (Comp != newValue)
					{
						Comp = newValue;
					}
					break;
				case "mem":
					if (Mem != newValue)
					{
						Mem = newValue;
					}
					break;
				case "dlgt_stripe":
					if (DlgtStripe != newValue)
					{
						DlgtStripe = newValue;
					}
					break;
				case "strip1_show_effects":
					if (Stripe1ShwFX != newValue)
					{
						Stripe1ShwFX = newValue;
					}
					break;
				case "strip2_show_effects":
					if (Stripe2ShwFX != newValue)
					{
						Stripe2ShwFX = newValue;
					}
					break;
				case "strip3_show_effects":
					if (Stripe3ShwFX != newValue)
					{
						Stripe3ShwFX = newValue;
					}
					break;
				case "strip4_show_effects":
					if (Stripe4ShwFX != newValue)
					{
						Stripe4ShwFX = newValue;
					}
					break;
				case "geminikeypad2_lock":
					if (Keypad2Lock != newValue)
					{
						Keypad2Lock = newValue;
					}
					break;
				case "select_input":
					if (SelectInput != newValue)
					{
						SelectInput = IsSelectInput = newValue;
					}
					break;
				case "tcs_stripe":
					if (TcsStripe != newValue)
					{
						TcsStripe = IsTcsStripe = newValue;
					}
					break;
				case "tcs_preset":
					if (TcsPreset != newValue)
					{
						TcsPreset = IsTcsPreset = newValue;
					}
					break;
				case "tcs_replay":
					if (TcsReplay != newValue)
					{
						TcsReplay = IsTcsReplay = newValue;
					}
					break;
				case "tcs_joystick_btn":
					if (TcsJoystickBtn != newValue)
					{
						TcsJoystickBtn = IsTcsJoystickBtn = newValue;
					}
					break;
			}

			var ctrlShiftAltModifierSet = Ctrl && Alt && Shift;

			// ctrl+alt+shift were all pressed and no longer are
			if (ctrlShitAltPressed && !ctrlShiftAltModifierSet)
			{
				// Example: with Ctrl, Alt and Shift all true, cs_alt_changed with 'false' sets Alt
				// false, so the combination was held before and is not held now, and this runs
				// once; pressing all three does not trigger it.
				Shortcuts.GetShortcuts().HandleOledRequest();
			}

			// fire changed event
            if (ModifierKeyChanged != null) ModifierKeyChanged(this, new ModifierKeyChangedEventArgs(modifierKey, newValue));
		}
	}
}
