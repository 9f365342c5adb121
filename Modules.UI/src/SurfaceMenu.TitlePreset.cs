/*
 * Runs a title-preset page whose options are title presets (IDs starting "TTL") followed by
 * sources. Pressing a title option recalls or stores that preset, depending on the alt-modifier
 * shortcut, and also selects the last source. Pressing a source option selects that source.
 * Shortcut callbacks and presses update the private fields and then call HandleLights.
 * HandleLights rebuilds PipSourceFlags and raises RequestRefresh only when the flags change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Components.UI.Shortcuts;

namespace Modules.UI
{
	internal class TitlePresetMenu : SurfaceMenu.SubMenu
	{
		/// <summary>
		/// Every option is cast to string, and title options must come first; with the 21 options
		/// SurfaceMenu passes, this gives 8 titles and 13 non-titles.
		/// </summary>
		protected int _numberOfTitleOptions;
		protected int _numberOfNonTitleOptions;

		/// <summary>
		/// Option index to light briefly after a preset press; -1 means none.
		/// </summary>
		protected int _presetButtonToFlash = -1;
		protected int _sourceSelected = -1;
		protected int _titlesPresetSelected = -1;
		protected PresetMode _presetMode = PresetMode.Recall;

		public override event EventHandler RequestRefresh;

		public enum PresetMode { Store, Recall };

		public TitlePresetMenu(int selectedIndexFlags, SurfaceMenu.ButtonType buttonType, params object[] options)
			: base(selectedIndexFlags, buttonType, options)
		{
			Shortcuts.GetShortcuts().AttachToShortcut("cs_alt_changed", (object sender, ShortcutEventArgs args) =>
				{
					if (string.Equals(args.Value as string, "true", StringComparison.OrdinalIgnoreCase))
						_presetMode = PresetMode.Store;
					else
						_presetMode = PresetMode.Recall;
				});

			_numberOfTitleOptions = options.Count(o => ((string)o).StartsWith("TTL"));
			_numberOfNonTitleOptions = options.Count() - _numberOfTitleOptions;

			Shortcuts.GetShortcuts().AttachToStateChange("main_dsk2_select", (object sender, FeedbackEventArgs args) =>
				{
					_sourceSelected = (int)args.Value;
					HandleLights();
				});

			Shortcuts.GetShortcuts().AttachToStateChange("titlesbin_select", (object sender, FeedbackEventArgs args) =>
				{
					_titlesPresetSelected = (int)args.Value;
					HandleLights();
				});
		}

		public int PipSourceFlags { get; set; }

		public override int GetSelectedOptionFlags()
		{
			return PipSourceFlags;
		}

		public override bool HandleOptionPressed(int optionIndex)
		{
			if (optionIndex >= 0 && optionIndex < Options.Count)
			{
				if (Options[optionIndex].Id.StartsWith("TTL"))
				{
					Shortcuts.GetShortcuts().TriggerShortcut(_presetMode == PresetMode.Recall ? "titlesbin_select" : "titlesbin_save", optionIndex);
					// Selects the last non-title entry (index 12 of 13 with SurfaceMenu's list)
					// every time a preset is stored or recalled.
					Shortcuts.GetShortcuts().TriggerShortcut("main_dsk2_select", _numberOfNonTitleOptions - 1);
					_presetButtonToFlash = optionIndex;
					HandleLights();
					// Keeps the pressed preset lit for at least 75 ms, then clears it and
					// recomputes the lights.
					Task.Delay(75).ContinueWith(_ =>
					{
						_presetButtonToFlash = -1;

						HandleLights();
					});
					return true;
				}
				else
				{
					// Source indexes follow the titles, so option 10 ("IN 3" with 8 titles) sends
					// source 2.
					Shortcuts.GetShortcuts().TriggerShortcut("main_dsk2_select", optionIndex - _numberOfTitleOptions);
					return true;
				}
			}
			else
				return false;
		}

		protected void HandleLights()
		{
			var newFlags = 0;
			if (_sourceSelected >= 0 && _sourceSelected < _numberOfNonTitleOptions)
			{
				// Source bits sit above the title bits, so source 2 with 8 titles gives 2^10 =
				// 1024; sources outside the range light nothing.
				newFlags = (int)Math.Pow(2, _sourceSelected + _numberOfTitleOptions);
			}
			if (_presetButtonToFlash >= 0)
			{
				newFlags |= (int)Math.Pow(2, _presetButtonToFlash);
			}

			if (PipSourceFlags != newFlags)
			{
				PipSourceFlags = newFlags;

				if (RequestRefresh != null)
					RequestRefresh(this, EventArgs.Empty);
			}
		}
	}
}
