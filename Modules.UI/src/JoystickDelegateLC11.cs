/*
 * Maps the axes of two joysticks onto named shortcuts for the JoystickDelegateII base. The
 * constructor passes the "joysticklc11" prefix and delegate-select name to the base, then calls
 * Init. The overridden hooks split the work. GetShortCutName picks the shortcut for each axis, and
 * Get_Shuttle_VirtualZoom_state marks virtual zoom from names ending in the zoom suffix, "panx" or
 * "pany". Process_Shuttle_VirtualZoom_Shortcut forwards zoom and pan values and clears the stored
 * positions in joystickPosition. GetPrefixList routes joystick 0 to "main_dsk1" and joystick 1 to
 * "main_dsk2".
 */
using System.Collections.Generic;
using System.Linq;
using Components.UI.Shortcuts;

namespace Modules.UI
{
	public class JoystickDelegateLC11 : JoystickDelegateII
	{
		public JoystickDelegateLC11()
			: base(PrefixLC11, JoystickLC11ShortcutSelect)
		{
			Init();
		}

		/// <summary>
		/// Holds 32 names: fourteen for joystick 0 in slots 0 to 13, fourteen for joystick 1 in
		/// slots 14 to 27, and four zoom, pan and reset names in slots 28 to 31. GetShortCutName
		/// indexes this table by position, so the order of the first 28 entries must match the axis
		/// layout.
		/// </summary>
		static readonly string[] Joysticklc11_Shortcuts = new[]{
				"joysticklc11_position_0_x", "joysticklc11_position_0_y", "joysticklc11_position_0_z",
				"joysticklc11_rotation_0_x", "joysticklc11_rotation_0_y", "joysticklc11_rotation_0_z",
				"joysticklc11_crop_0_x", "joysticklc11_crop_0_y", "joysticklc11_crop_0_z",
				"joysticklc11_crop_0_x_alt", "joysticklc11_crop_0_y_alt", "joysticklc11_crop_0_z_alt",
				"joysticklc11_scale_0_x", "joysticklc11_scale_0_y",
				"joysticklc11_position_1_x", "joysticklc11_position_1_y", "joysticklc11_position_1_z",
				"joysticklc11_rotation_1_x", "joysticklc11_rotation_1_y", "joysticklc11_rotation_1_z",
				"joysticklc11_crop_1_x", "joysticklc11_crop_1_y", "joysticklc11_crop_1_z",
				"joysticklc11_crop_1_x_alt", "joysticklc11_crop_1_y_alt", "joysticklc11_crop_1_z_alt",
				"joysticklc11_scale_1_x", "joysticklc11_scale_1_y",
				"joysticklc11_0_virtual_zoom", "joysticklc11_1_panx", "joysticklc11_0_reset_vectors",
				"joysticklc11_1_pany"
		};
		/// <summary>
		/// Indexed directly by joystick index, so only 0 and 1 are valid; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		static readonly string[] SelectedOptionPrefix = new[] { "main_dsk1", "main_dsk2" };

		static readonly string JoystickLC11ShortcutSelect = "joysticklc11_delegate";
		static readonly string PrefixLC11 = "joysticklc11";

		protected override int GetNoJoysticks()
		{
			return 2;
		}

		public override string[] ClientShortcuts
		{
			get { return Joysticklc11_Shortcuts; }
		}

		protected override string GetShortCutName(int index, int JoystickIndex, bool shuttleSelected, bool virtualZoomSelected)
		{
			// Joystick 1 names start at slot 14, right after the fourteen joystick 0 names
			// (position, rotation, crop, crop_alt and scale). The index counts Axis, whose
			// position_alt and rotation_alt (9 to 14) have no name here, so crop_alt and scale
			// (15 to 19) take slots 9 to 13. Example: joystick 1, index 2 gives
			// "joysticklc11_position_1_z".
			if (index >= 9 && index < 15)
				return null;
			var jindex = JoystickIndex == 0 ? 0 : 14 + 0;
			var ShortcutName = Joysticklc11_Shortcuts[(index < 9 ? index : index - 6) + jindex];
			// In virtual-zoom mode, only three axes are renamed: joystick 0 axis 1 becomes the
			// zoom shortcut, and joystick 1 axes 0 and 1 become pan X and pan Y. All other axes
			// keep their normal names.
			if (virtualZoomSelected)
			{
				if (JoystickIndex == 0 && index == 1)
					ShortcutName = "joysticklc11_0_virtual_zoom";
				else if (JoystickIndex == 1 && index == 0)
					ShortcutName = "joysticklc11_1_panx";
				else if (JoystickIndex == 1 && index == 1)
					ShortcutName = "joysticklc11_1_pany";
			}

			return ShortcutName;
		}

		protected override void ResetVectors(string ShortcutName)
		{
			// Any other name, including every non-reset shortcut, leaves the positions untouched.
			if (ShortcutName == "joysticklc11_0_reset_vectors")
			{
				for (int i = 0; i < joystickPosition[0].Count(); i++)
					joystickPosition[0][i] = 0;
			}
			else if (ShortcutName == "joysticklc11_1_reset_vectors")
			{
				for (int i = 0; i < joystickPosition[1].Count(); i++)
					joystickPosition[1][i] = 0;
			}
		}

		protected override void Get_Shuttle_VirtualZoom_state(ref bool shuttleSelected, ref bool virtualZoomSelected, ShortcutEventArgs e)
		{
			// Only ever sets virtualZoomSelected to true and never clears it or touches
			// shuttleSelected, so the caller's starting values stand for every other name.
			if (e.ShortcutName.EndsWith(VIRTUAL_ZOOM_PREFIX) ||
				e.ShortcutName.EndsWith("panx") ||
				e.ShortcutName.EndsWith("pany"))
			{
				virtualZoomSelected = true;
			}
		}

		protected override void Process_Shuttle_VirtualZoom_Shortcut(int found_mode, int ji, ShortcutEventArgs e, bool shuttleSelected, bool virtualZoomSelected)
		{
			if (found_mode > -1)
			{
				if (e.ShortcutName.EndsWith(VIRTUAL_ZOOM_PREFIX) ||
					e.ShortcutName.EndsWith("panx") ||
					e.ShortcutName.EndsWith("pany"))
				{
					if (virtualZoomSelected)
					{
						// The value is read before any zeroing. Axes are grouped in threes by i /
						// 3. For example, found_mode 1 is in group 0, so axes 3 and up are cleared
						// while axes 0 to 2 keep their values.
						double value = joystickPosition[ji][found_mode];
						for (int i = 0; i < Axis.Count(); ++i)
						{
							if ((i / 3) != (found_mode / 3))
								joystickPosition[ji][i] = 0;
						}

						// Joystick 0 always sends zoom. Joystick 1 sends pan X or pan Y by suffix.
						// Each target keeps its own last-sent speed, passed by ref.
						if (ji == 0)
						{
							ProcessVirtualZoom(VIRTUAL_ZOOM_SHORTCUT, value, ref m_LastVirtualSpeedSentZ);
						}
						else if (e.ShortcutName.EndsWith("_panx"))
						{
							ProcessVirtualZoom(PANX_SHORTCUT, value, ref m_LastVirtualSpeedSentX);
						}
						else if (e.ShortcutName.EndsWith("_pany"))
						{
							ProcessVirtualZoom(PANY_SHORTCUT, value, ref m_LastVirtualSpeedSentY);
						}
					}
				}

				// Outside virtual zoom, the axes in found_mode's group of three are kept. In
				// virtual zoom, every axis is cleared, so the next reading starts from zero. A
				// found_mode of -1 skips all of this.
				if (!virtualZoomSelected)
				{
					for (int i = 0; i < Axis.Count(); ++i)
					{
						if ((i / 3) != (found_mode / 3))
							joystickPosition[ji][i] = 0;
					}
				}
				else
				{
					for (int i = 0; i < Axis.Count(); ++i)
						joystickPosition[ji][i] = 0;
				}
			}
		}

		protected override IEnumerable<string> GetPrefixList(int JoystickIndex)
		{
			yield return SelectedOptionPrefix[JoystickIndex];
		}
	}
}
