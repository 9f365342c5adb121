using System;
using System.Linq;
using Components.UI.Shortcuts;

namespace Modules.UI
{
	/// <summary>
	/// Base of the sub menus whose lights mirror one shortcut state: a state change asks for a
	/// redraw.
	/// </summary>
	public abstract class StateSubMenu : SurfaceMenu.SubMenu
	{
		public override event EventHandler RequestRefresh;

		protected StateSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base(selectedIndexFlags, buttonType, options)
		{
		}

		protected void Watch(string shortcut)
		{
			Shortcuts.GetShortcuts().AttachToStateChange(shortcut, (object sender, FeedbackEventArgs args) => Refresh());
		}

		protected void Refresh()
		{
			if (RequestRefresh != null)
				RequestRefresh(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Picks the cameras the PTZ joystick drives: option n is bit n of "ptzs_delegate_flags".
	/// </summary>
	public class PtzSubMenu : StateSubMenu
	{
		const string Flags = "ptzs_delegate_flags";

		public PtzSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base(selectedIndexFlags, buttonType, options)
		{
			Watch(Flags);
		}

		public override int GetSelectedOptionFlags()
		{
			var state = Shortcuts.GetShortcuts().GetState(Flags);
			return state == null ? 0 : Convert.ToInt32(state);
		}

		public override void HandleOptionFlagsPressed(Int64 newOptionFlags)
		{
			if (newOptionFlags != 0)
				Shortcuts.GetShortcuts().TriggerShortcut(Flags, newOptionFlags);
		}

		public override bool HandleOptionPressed(int optionIndex)
		{
			return false;
		}
	}

	/// <summary>
	/// Eight preset buttons of the delegated PTZ camera; with cs_alt held a press stores the
	/// preset instead of recalling it.
	/// </summary>
	public class PtzPresetSubMenu : StateSubMenu
	{
		bool _store;

		public PtzPresetSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
			: base(selectedIndexFlags, buttonType, Enumerable.Range(1, SurfaceMenu.NumPtzOptions).Select(n => (object)("PRE " + n)).ToArray())
		{
			Shortcuts.GetShortcuts().AttachToShortcut("cs_alt_changed", (object sender, ShortcutEventArgs args) =>
				_store = string.Equals(args.Value as string, "true", StringComparison.OrdinalIgnoreCase));
			Watch("ptzs_preset_select");
		}

		public override int GetSelectedOptionFlags()
		{
			var state = Shortcuts.GetShortcuts().GetState("ptzs_preset_select");
			return state is int && (int)state >= 0 && (int)state < Options.Count ? 1 << (int)state : 0;
		}

		public override bool HandleOptionPressed(int optionIndex)
		{
			if (optionIndex < 0 || optionIndex >= Options.Count)
				return false;
			Shortcuts.GetShortcuts().TriggerShortcut(_store ? "ptzs_save_preset" : "ptzs_select_preset", optionIndex);
			return false;
		}
	}

	/// <summary>
	/// Selects the source of a fixed shortcut (option n is source n) and lights the one on air.
	/// </summary>
	public class SourceSubMenu : StateSubMenu
	{
		readonly string _shortcut;

		public SourceSubMenu(string shortcut, int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base(selectedIndexFlags, buttonType, options)
		{
			_shortcut = shortcut;
			Watch(shortcut);
		}

		/// <summary>The state that lights option 0.</summary>
		protected virtual int FirstState { get { return 0; } }

		public override int GetSelectedOptionFlags()
		{
			var state = Shortcuts.GetShortcuts().GetState(_shortcut);
			var index = state is int ? (int)state - FirstState : -1;
			return index >= 0 && index < Options.Count ? 1 << index : 0;
		}

		public override bool HandleOptionPressed(int optionIndex)
		{
			if (optionIndex < 0 || optionIndex >= Options.Count)
				return false;
			Shortcuts.GetShortcuts().TriggerShortcut(_shortcut, optionIndex);
			return true;
		}
	}

	/// <summary>PiP (DSK1) source select on the main switcher.</summary>
	public class PipSubMenu : SourceSubMenu
	{
		public PipSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base("main_dsk1_select", selectedIndexFlags, buttonType, options)
		{
		}
	}

	/// <summary>
	/// Transition preset select on the main switcher's background: option n is select_index n
	/// (0 is Fade), whose state counts the slots from Cut, so state n + 1 lights it.
	/// </summary>
	public class TransPresetMenu : SourceSubMenu
	{
		public TransPresetMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base("main_background_select_index", selectedIndexFlags, buttonType, options)
		{
		}

		protected override int FirstState { get { return 1; } }
	}

	/// <summary>On-screen display of the PTZ camera menu.</summary>
	public class OsdMenu : SurfaceMenu.Menu
	{
		public OsdMenu(SurfaceMenu.Mode mode, params object[] subMenus)
			: base(mode, subMenus)
		{
		}

		public override void EnterMenu()
		{
			Shortcuts.GetShortcuts().TriggerShortcut("ptzs_show_osd", true);
		}

		public override void ExitMenu()
		{
			Shortcuts.GetShortcuts().TriggerShortcut("ptzs_show_osd", false);
			base.ExitMenu();
		}
	}

	/// <summary>
	/// Camera OSD navigation: four buttons move the cursor, the fifth (or the knob click) selects.
	/// </summary>
	public class OsdSubMenu : SurfaceMenu.SubMenu
	{
		static readonly string[] Keys = { "up", "down", "left", "right", "enter" };

		public OsdSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
			: base(selectedIndexFlags, buttonType, "UP", "DOWN", "LEFT", "RGHT", "ENTR")
		{
		}

		public override bool HandleOptionPressed(int optionIndex)
		{
			if (optionIndex < 0 || optionIndex >= Keys.Length)
				return false;
			if (optionIndex == 4)
				Shortcuts.GetShortcuts().TriggerShortcut("ptzs_osd_cursor_select");
			else
				Shortcuts.GetShortcuts().TriggerShortcut("ptzs_osd_cursor_move", Keys[optionIndex]);
			return false;
		}

		public override bool HandleVolumeKnobClick()
		{
			return HandleOptionPressed(4);
		}
	}
}
