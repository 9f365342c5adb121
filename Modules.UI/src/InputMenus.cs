using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Ext;
using Components.UI.Shortcuts;

namespace Modules.UI
{
	/// <summary>
	/// Configures one external input: ConfigMenu picks the input, the following sub menus act on
	/// the controller of that input.
	/// </summary>
	public class InputMenu : SurfaceMenu.Menu
	{
		public InputMenu(SurfaceMenu.Mode mode, params object[] subMenus)
			: base(mode, subMenus)
		{
			foreach (var sub in SubMenus.OfType<InputSubMenu>())
				sub.Owner = this;
		}

		public List<ExternalInputSourceController> Controllers { get; set; }

		/// <summary>Index of the input chosen in ConfigMenu.</summary>
		public int SelectedInput { get; set; }

		public ExternalInputSourceController SelectedController
		{
			get { return Controllers != null && SelectedInput >= 0 && SelectedInput < Controllers.Count ? Controllers[SelectedInput] : null; }
		}

		public abstract class InputSubMenu : SurfaceMenu.SubMenu
		{
			protected InputSubMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
				: base(selectedIndexFlags, buttonType, options)
			{
			}

			public InputMenu Owner { get; set; }

			protected string InputPrefix
			{
				get { return "input" + (Owner.SelectedInput + 1); }
			}
		}

		/// <summary>Picks the input to configure; a press moves on to the next sub menu.</summary>
		public class ConfigMenu : InputSubMenu
		{
			public ConfigMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType, "IN 1", "IN 2", "IN 3", "IN 4", "IN 5", "IN 6", "IN 7", "IN 8")
			{
			}

			public override int GetSelectedOptionFlags()
			{
				return 1 << Owner.SelectedInput;
			}

			public override bool HandleOptionPressed(int optionIndex)
			{
				if (optionIndex < 0 || optionIndex >= Options.Count)
					return false;
				Owner.SelectedInput = optionIndex;
				return true;
			}
		}

		/// <summary>
		/// Lists the sources of the chosen input (rebuilt each time the list is drawn); a press
		/// makes one current.
		/// </summary>
		public class SrcMenu : InputSubMenu
		{
			public SrcMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType)
			{
			}

			protected virtual IEnumerable<ExternalSourceModel> Sources(ExternalInputSourceController controller)
			{
				return controller.ExternalSources;
			}

			List<ExternalSourceModel> Current()
			{
				var controller = Owner.SelectedController;
				var sources = controller == null ? new List<ExternalSourceModel>() : Sources(controller).ToList();
				Options = sources.Select((s, i) => new SurfaceMenu.Option(i, s.Name)).ToList();
				return sources;
			}

			public override string LcdOutputOverride
			{
				get
				{
					Current();
					return Options.Count == 0 ? "NO SOURCES" : null;
				}
			}

			public override int GetSelectedOptionFlags()
			{
				var controller = Owner.SelectedController;
				var index = controller == null ? -1 : Current().IndexOf(controller.CurrentExternalSource as ExternalSourceModel);
				return index >= 0 && index < 32 ? 1 << index : 0;
			}

			public override bool HandleOptionPressed(int optionIndex)
			{
				var sources = Current();
				if (optionIndex < 0 || optionIndex >= sources.Count)
					return false;
				Owner.SelectedController.CurrentExternalSource = sources[optionIndex];
				return true;
			}
		}

		/// <summary>Lists the hardware sources (capture machines) of the chosen input.</summary>
		public class MachineMenu : SrcMenu
		{
			public MachineMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType)
			{
			}

			protected override IEnumerable<ExternalSourceModel> Sources(ExternalInputSourceController controller)
			{
				return controller.GetHWSourceList();
			}
		}

		/// <summary>Shows the source the chosen input is connected to; any press confirms.</summary>
		public class ConnectionMenu : InputSubMenu
		{
			public ConnectionMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType)
			{
			}

			public override string LcdOutputOverride
			{
				get
				{
					var controller = Owner.SelectedController;
					return InputPrefix.ToUpper() + ": " + (controller == null ? "NONE" : controller.SelectedSourceDisplayName);
				}
			}
		}
	}

	public class AudioMenu : InputMenu
	{
		public AudioMenu(SurfaceMenu.Mode mode, params object[] subMenus)
			: base(mode, subMenus)
		{
		}

		public List<ExternalInputSourceController> AudioSourceControllers
		{
			get { return Controllers; }
			set { Controllers = value; }
		}

		/// <summary>The volume knob sets the gain of the chosen input.</summary>
		public class GainMenu : InputSubMenu
		{
			public GainMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType)
			{
			}

			public override string LcdOutputOverride
			{
				get { return InputPrefix.ToUpper() + " GAIN: TURN VOLUME KNOB"; }
			}

			public override bool HandleVolumeKnobTwist(double scrollValue)
			{
				Shortcuts.GetShortcuts().TriggerShortcut(InputPrefix + "_adjust_volume", scrollValue);
				return true;
			}
		}
	}

	public class VideoMenu : InputMenu
	{
		static readonly string[] ColorParameters = { "brightness", "contrast", "saturation", "hue" };

		public VideoMenu(SurfaceMenu.Mode mode, params object[] subMenus)
			: base(mode, subMenus)
		{
		}

		public List<ExternalInputSourceController> VideoSourceControllers
		{
			get { return Controllers; }
			set { Controllers = value; }
		}

		/// <summary>Index into the colour parameters, chosen in ColorMenu.</summary>
		public int SelectedColorParameter { get; set; }

		/// <summary>Picks the colour parameter that ColorAdjMenu changes.</summary>
		public class ColorMenu : InputSubMenu
		{
			public ColorMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType)
				: base(selectedIndexFlags, buttonType, "BRIT", "CONT", "SAT", "HUE")
			{
			}

			public override int GetSelectedOptionFlags()
			{
				return 1 << ((VideoMenu)Owner).SelectedColorParameter;
			}

			public override bool HandleOptionPressed(int optionIndex)
			{
				if (optionIndex < 0 || optionIndex >= Options.Count)
					return false;
				((VideoMenu)Owner).SelectedColorParameter = optionIndex;
				return true;
			}
		}

		/// <summary>
		/// Steps the chosen colour parameter by the number in the pressed option ("-5 {unit}" is
		/// -5); hue is in degrees, the others in percent.
		/// </summary>
		public class ColorAdjMenu : InputSubMenu
		{
			public ColorAdjMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
				: base(selectedIndexFlags, buttonType, options)
			{
			}

			string Parameter
			{
				get { return ColorParameters[((VideoMenu)Owner).SelectedColorParameter]; }
			}

			public override Dictionary<string, string> GetReplacementTable()
			{
				return new Dictionary<string, string> { { "{unit}", Parameter == "hue" ? "DEG" : "%" } };
			}

			public override bool HandleOptionPressed(int optionIndex)
			{
				if (optionIndex < 0 || optionIndex >= Options.Count)
					return false;
				var step = int.Parse(Options[optionIndex].DisplayName.Split(' ')[0]);
				Shortcuts.GetShortcuts().TriggerShortcut(InputPrefix + "_adjust_" + Parameter, step);
				return false;
			}
		}
	}
}
