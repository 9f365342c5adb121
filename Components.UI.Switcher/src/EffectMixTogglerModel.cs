/*
 * Switches between a DskModel and a LiveSetModel and keeps a bin of nine preset slots that drive
 * them. Shortcut commands, macro playback and the DskModel's own events change PresetIndex or
 * Mode. A PresetIndex change runs UpdatePreset, which loads the slot's file into one of the two
 * models and sets Mode to match. OnModeChanged then marks the model matching Mode active and the
 * other inactive, and reports the toggle state to the shortcut service. SaveState and LoadState
 * persist slots 2 onward plus the index, and a counter taken by SuspendChanges and ResumeChanges
 * stops re-entrant updates while this code sets these properties itself.
 */
using Components.UI.Config;
using Components.UI.LiveSetControls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
	public class EffectMixTogglerModel : FrameworkElement, IPreviewModeSupport, IShortcutProvider
	{
		/// <summary>
		/// Changing Mode runs OnModeChanged through DP_ModeChanged whether or not changes are
		/// locked; the default None leaves both models inactive.
		/// </summary>
		public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(SwitcherConfigurationMode), typeof(EffectMixTogglerModel), new PropertyMetadata(SwitcherConfigurationMode.None, DP_ModeChanged));

		public static readonly DependencyProperty RowASelectionProperty = DependencyProperty.Register("RowASelection", typeof(string), typeof(EffectMixTogglerModel), new PropertyMetadata("black"));

		public static readonly DependencyProperty RowBSelectionProperty = DependencyProperty.Register("RowBSelection", typeof(string), typeof(EffectMixTogglerModel), new PropertyMetadata("black"));

		public static readonly DependencyProperty IsDelegatedProperty = DependencyProperty.Register("IsDelegated", typeof(bool), typeof(EffectMixTogglerModel));

		/// <summary>
		/// PresetIndex is a position in CompPresets, one less than that slot's PresetItem.Index,
		/// and -1 selects no slot. Its change callback loads the slot unless changes are locked.
		/// </summary>
		public static readonly DependencyProperty PresetIndexroperty = DependencyProperty.Register("PresetIndex", typeof(int), typeof(EffectMixTogglerModel), new PropertyMetadata(-1, DP_PresetIndexChanged, DP_PresetIndexCoerce));

		/// <summary>
		/// Its change callback fills the slots with defaults for values above 0 and forces Dsk mode
		/// for 0. SwitcherIndex also decides whether this model or DskModel answers bin switching
		/// and transition events.
		/// </summary>
		public static readonly DependencyProperty SwitcherIndexProperty = DependencyProperty.Register("SwitcherIndex", typeof(int), typeof(EffectMixTogglerModel), new PropertyMetadata(-1, DP_Changed));

		/// <summary>
		/// Nesting depth of SuspendChanges calls; while it is above zero, IsChangesLocked is true.
		/// </summary>
		private int _callingFromThisCode;

		public DskModel DskModel { get; private set; }

		public LiveSetModel LiveSetModel { get; private set; }

		/// <summary>
		/// Parent and prefix are stored by ShortcutsManager against this instance instead of in
		/// fields.
		/// </summary>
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

		public string ShortcutPrefix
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

		public IShortcutProvider[] ShortcutProviderChildren => new IShortcutProvider[0];

		/// <summary>
		/// A new array of seven commands is built on every read, each calling back into one of the
		/// private handlers below.
		/// </summary>
		public ICommand[] Commands
		{
			get
			{
				return new Command[7]
				{
					new Command(this, "toggle_mix_effect_mode", ModeHandler, true),
					new Command(this, "select_effect_mode", EffectModeHandler, true),
					new Command(this, "select_bkgd_mode", BackgroundModeHandler, true),
					new Command(this, "zoom_speed_next_preset", TransitionSpeedCycleHandler, true),
					new Command(this, "set_mix_effect_bin_index", SetCompPresetIndex, true),
					new Command(this, "set_mix_effect_bin_file", SetCompPresetFile, true),
					new Command(this, "background_switch_transition", SwitchBinHandler, false)
				};
			}
		}

		public SwitcherConfigurationMode Mode
		{
			get
			{
				return (SwitcherConfigurationMode)GetValue(ModeProperty);
			}
			set
			{
				SetValue(ModeProperty, value);
			}
		}

		public bool PreviewMode { get; set; }

		public int SwitcherIndex
		{
			get
			{
				return (int)GetValue(SwitcherIndexProperty);
			}
			set
			{
				SetValue(SwitcherIndexProperty, value);
			}
		}

		public int PresetIndex
		{
			get
			{
				return (int)GetValue(PresetIndexroperty);
			}
			set
			{
				SetValue(PresetIndexroperty, value);
			}
		}

		public string RowASelection
		{
			get
			{
				return (string)GetValue(RowASelectionProperty);
			}
			set
			{
				SetValue(RowASelectionProperty, value);
			}
		}

		public string RowBSelection
		{
			get
			{
				return (string)GetValue(RowBSelectionProperty);
			}
			set
			{
				SetValue(RowBSelectionProperty, value);
			}
		}

		public bool IsDelegated
		{
			get
			{
				return (bool)GetValue(IsDelegatedProperty);
			}
			set
			{
				SetValue(IsDelegatedProperty, value);
			}
		}

		/// <summary>
		/// Nine slots are created in the constructor. Slots 0 and 1 get cut and fade from
		/// DefaultPresets, and only slots 2 to 8 are written by commands or persisted.
		/// </summary>
		public IBinDataItem[] CompPresets { get; private set; }

		public void CopyFromEffectsToComp()
		{
			if (CompPresets != null && !(DskModel == null))
			{
				// Starts at 2 so the cut and fade slots stay as they are; setting PresetIndex
				// afterwards loads the copied slot unless changes are locked.
				for (int i = 2; i < Math.Min(CompPresets.Length, DskModel.CompPresets.Length); i++)
				{
					CompPresets[i].Filename = DskModel.CompPresets[i].Filename;
				}
				PresetIndex = DskModel.PresetIndex;
			}
		}

		public void CopyFromCompToEffects()
		{
			if (CompPresets != null && DskModel != null)
			{
				// Every .liveset path becomes null, so DskModel receives only effect entries with
				// positions kept: {"cut","fade","a.liveset","b.fx"} gives
				// {"cut","fade",null,"b.fx"}. Null or empty names pass through unchanged.
				DskModel.LoadEffects(CompPresets.Select((IBinDataItem x) => (string.IsNullOrEmpty(x.Filename) || !string.Equals(".liveset", System.IO.Path.GetExtension(x.Filename), StringComparison.OrdinalIgnoreCase)) ? x.Filename : null).ToArray(), PresetIndex);
			}
		}

		private static void DP_ModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((EffectMixTogglerModel)d).OnModeChanged();
		}

		public event EventHandler ModeChanged;

		public EffectMixTogglerModel(IShortcutProvider parentShorcutProvider, DskModel dskModel, LiveSetModel livesetModel, int switcherIndex)
		{
			ParentShortcutsProvider = parentShorcutProvider;
			DskModel = dskModel;
			LiveSetModel = livesetModel;
			// CompPresets must exist before SwitcherIndex is set, because its change callback
			// writes default filenames into the slots and sets PresetIndex to 1.
			CompPresets = (from x in System.Linq.Enumerable.Range(0, 9)
			select new PresetItem
			{
				Index = x + 1
			}).ToArray();
			SwitcherIndex = switcherIndex;
			// Two-way bindings tie IsDelegated of both child models to this one, so a change on
			// any of the three reaches the others.
			livesetModel.SetBinding(LiveSetModel.IsDelegatedProperty, new Binding("IsDelegated")
			{
				Source = this,
				Mode = BindingMode.TwoWay
			});
			dskModel.SetBinding(DskModel.IsDelegatedProperty, new Binding("IsDelegated")
			{
				Source = this,
				Mode = BindingMode.TwoWay
			});
			// Called directly because Mode may still be the default None, in which case no change
			// callback has run and IsActive would never be pushed to either model.
			OnModeChanged();
			DskModel.SwitchBin += DskModel_SwitchBin;
			DskModel.UpdatingTransition += DskModel_UpdatingTransition;
		}

		private void DskModel_SwitchBin(object sender, SwitchBinEventArgs e)
		{
			// Handled is set only for SwitcherIndex above 0, the same condition under which
			// SwitchBinHandler steps this model's own PresetIndex.
			e.Handled = SwitcherIndex > 0;
		}

		private void DskModel_UpdatingTransition(object sender, UpdatingTransitionEventArgs e)
		{
			// For SwitcherIndex above 0 the transition's preset becomes this model's PresetIndex,
			// loading that slot unless locked, and the previous index is handed back in
			// SavePresetIndex.
			if (SwitcherIndex > 0)
			{
				e.SavePresetIndex = PresetIndex;
				PresetIndex = e.PresetIndex;
				e.Handled = true;
			}
		}

		public void ShortcutsRegisterBegin()
		{
		}

		public void ShortcutsRegisterEnd()
		{
			if (ShortcutsService != null)
			{
				// Reports the toggle state once registration is done, since OnModeChanged may have
				// run while ShortcutsService was still null.
				ShortcutsService.UpdateState(this, "toggle_mix_effect_mode", Mode == SwitcherConfigurationMode.LiveSet);
			}
		}

		public XElement MacroState
		{
			get
			{
				string prefix = ShortcutsService.GetShortcutName(this);
				return new XElement("Commands");
			}
		}

		internal void SuspendChanges()
		{
			_callingFromThisCode++;
		}

		internal void ResumeChanges()
		{
			_callingFromThisCode--;
			// Clamped so an extra ResumeChanges cannot leave the counter negative, which would
			// make the next SuspendChanges bring it only to zero and leave changes unlocked.
			if (_callingFromThisCode < 0)
			{
				_callingFromThisCode = 0;
			}
		}

		/// <summary>
		/// True while IsLoading is set or any SuspendChanges is outstanding. The mode handlers,
		/// UpdatePreset and the PresetIndex callback skip their work while it is true.
		/// </summary>
		internal bool IsChangesLocked
		{
			get
			{
				if (!IsLoading)
				{
					return _callingFromThisCode > 0;
				}
				return true;
			}
		}

		public bool IsLoading { get; internal set; }

		private void OnModeChanged()
		{
			DskModel.IsActive = (Mode == SwitcherConfigurationMode.Dsk);
			if (LiveSetModel != null)
			{
				LiveSetModel.IsActive = (Mode == SwitcherConfigurationMode.LiveSet);
			}
			if (ShortcutsService != null)
			{
				ShortcutsService.UpdateState(this, "toggle_mix_effect_mode", Mode == SwitcherConfigurationMode.LiveSet);
			}
			if (this.ModeChanged != null)
			{
				this.ModeChanged(this, new EventArgs());
			}
		}

		private void BackgroundModeHandler(ICommandState state)
		{
			if (!IsChangesLocked)
			{
				// While Mode is set, the lock makes any nested mode command or PresetIndex change
				// triggered from OnModeChanged return without acting.
				SuspendChanges();
				try
				{
					Mode = SwitcherConfigurationMode.Dsk;
				}
				finally
				{
					ResumeChanges();
				}
			}
		}

		private void EffectModeHandler(ICommandState state)
		{
			if (!IsChangesLocked)
			{
				SuspendChanges();
				try
				{
					Mode = SwitcherConfigurationMode.LiveSet;
				}
				finally
				{
					ResumeChanges();
				}
			}
		}

		private void ModeHandler(ICommandState state)
		{
			if (!IsChangesLocked)
			{
				SuspendChanges();
				try
				{
					// A value of type SwitcherConfigurationMode is applied as is. Any other value
					// toggles, with Dsk going to LiveSet and both LiveSet and None going to Dsk.
					if (state.Value != null && state.Value is SwitcherConfigurationMode)
					{
						Mode = (SwitcherConfigurationMode)state.Value;
					}
					else
					{
						Mode = ((Mode == SwitcherConfigurationMode.Dsk) ? SwitcherConfigurationMode.LiveSet : SwitcherConfigurationMode.Dsk);
					}
				}
				finally
				{
					ResumeChanges();
				}
			}
		}

		private void TransitionSpeedCycleHandler(ICommandState state)
		{
			// Speed cycling applies only in Dsk mode and is forwarded to the global
			// virtualinputs_speed_next_preset shortcut.
			if (Mode == SwitcherConfigurationMode.Dsk)
			{
				Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("virtualinputs_speed_next_preset");
			}
		}

		private void SetCompPresetIndex(ICommandState state)
		{
			try
			{
				if (state.Value != null)
				{
					// Incoming indexes are zero-based and PresetIndex is one higher, so value 3
					// selects slot 4. This matches the -1 applied when DP_PresetIndexChanged sends
					// the index to macros. A value that is not a boxed int fails the cast and is
					// dropped by the empty catch.
					PresetIndex = (int)state.Value + 1;
				}
			}
			catch
			{
			}
		}

		private void SetCompPresetFile(ICommandState state)
		{
			try
			{
				Dictionary<string, object> arguments = state.Value as Dictionary<string, object>;
				if (arguments != null && arguments.ContainsKey("index") && arguments.ContainsKey("filename"))
				{
					// The index is shifted by one as in SetCompPresetIndex, and only slots 2 to 8
					// are accepted, so index 1 writes slot 2 while index 0 is ignored. The file
					// must exist, and if its slot is the current one it is reloaded at once.
					int slot = (int)arguments["index"] + 1;
					if (slot >= 2)
					{
						string filename = (string)arguments["filename"];
						if (slot >= 0 && slot < CompPresets.Length && !string.IsNullOrEmpty(filename) && File.Exists(filename))
						{
							CompPresets[slot].Filename = filename;
							if (PresetIndex == slot)
							{
								UpdatePreset();
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		private void SwitchBinHandler(ICommandState state)
		{
			try
			{
				if (SwitcherIndex >= 1)
				{
					int count = (CompPresets == null) ? 0 : CompPresets.Length;
					// Steps PresetIndex by the command value and clamps it to 0..Length-1: at 8
					// with +1 it stays 8, and at 0 with -1 it stays 0. A null value converts to 0
					// and leaves the index unchanged.
					PresetIndex = Math.Min(count - 1, Math.Max(0, PresetIndex + Convert.ToInt32(state.Value)));
				}
			}
			catch
			{
			}
		}

		public XElement SaveState()
		{
			// In the version 2 layout, items start at slot 2 and null names become empty paths.
			// For SwitcherIndex 0, both the index and the items come from DskModel instead of this
			// model's slots.
			return new XElement("mix_effect", 
				new XAttribute("ver", 2), 
				new XElement("switcher", 
					new XAttribute("index", SwitcherIndex), 
					new XAttribute("preset_index", (SwitcherIndex == 0) ? DskModel.PresetIndex : PresetIndex),
					(SwitcherIndex == 0)
					? from x in DskModel.CompPresets.Skip(2)
					select new XElement("item", 
						new XAttribute("path", x.Filename ?? string.Empty))
					: from x in CompPresets.Skip(2)
					select new XElement("item", 
						new XAttribute("path", x.Filename ?? string.Empty))));
		}

		public void LoadState(XElement element)
		{
			if (element != null)
			{
				XElement switcher = element.Element("switcher");
				if (switcher != null)
				{
					string[] defaultPresets = DefaultPresets;
					XElement[] items = (from x in switcher.Elements("item")
					select x).ToArray();
					int skip = 0;
					// Files before version 2 may begin with a fade entry, recognised by an empty,
					// "fade" or directory-only first path. skip = 1 skips that entry and shifts
					// preset_index by one.
					int version = (element.Attribute("ver") == null) ? 0 : ((int)element.Attribute("ver"));
					string firstPath = (items.Length != 0 && items[0].Attribute("path") != null) ? items[0].Attribute("path").Value : null;
					if (version < 2 && (string.IsNullOrEmpty(firstPath) || string.Compare(firstPath, "fade", ignoreCase: true) == 0 || string.IsNullOrEmpty(Path.GetFileName(firstPath))))
					{
						skip = 1;
					}
					// Only as many slots as the file lists are touched: three items fill slots 2
					// to 4 and leave 5 to 8 as they were. Defaults are used only when skip runs
					// past the last item or an item has no path.
					for (int i = 0; i < Math.Min(items.Length, CompPresets.Length - 2); i++)
					{
						int slot = i + 2;
						int itemIndex = i + skip;
						IBinDataItem binDataItem = CompPresets[slot];
						if (itemIndex < items.Length && items[itemIndex].Attribute("path") != null)
						{
							binDataItem.Filename = items[itemIndex].Attribute("path").Value;
						}
						else if (slot < defaultPresets.Length)
						{
							binDataItem.Filename = defaultPresets[slot];
						}
					}
					// Set under the lock, so the PresetIndex callback neither loads the slot nor
					// notifies shortcuts and macros; the index is only stored.
					SuspendChanges();
					try
					{
						// A missing preset_index selects slot 0.
						PresetIndex = ((switcher.Attribute("preset_index") != null) ? ((int)switcher.Attribute("preset_index") + skip) : 0);
					}
					finally
					{
						ResumeChanges();
					}
				}
			}
		}

		/// <summary>
		/// Position 0 is "cut" and 1 is "fade". Later positions take the matching
		/// Defaults.DefaultCompPresets entry when that file is found, resolved against the first
		/// LiveSet directory for .liveset and the Effects directory otherwise. Failing that, they
		/// take the BackgroundEffects entry under the Effects directory. The result is as long as
		/// BackgroundEffects.
		/// </summary>
		private string[] DefaultPresets
		{
			get
			{
				string[] compPresets = Defaults.DefaultCompPresets.ToArray();
				string[] effects = Defaults.BackgroundEffects.ToArray();
				for (int i = 2; i < compPresets.Length; i++)
				{
					string path = Path.Combine(DirectoryProperties.GetFirstDirectory(Path.GetExtension(compPresets[i]).ToLower() == ".liveset" ? DirectoryProperties.ShortcutType.LiveSet : DirectoryProperties.ShortcutType.Effects), compPresets[i]);
					if (File.Exists(path))
					{
						compPresets[i] = path;
					}
				}
				for (int i = 2; i < effects.Length; i++)
				{
					effects[i] = Path.Combine(DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Effects), effects[i]);
				}
				return effects.Select(delegate(string x, int i)
				{
					if (i == 0)
					{
						return "cut";
					}
					if (i == 1)
					{
						return "fade";
					}
					if (i < compPresets.Length && File.Exists(compPresets[i]))
					{
						return compPresets[i];
					}
					return (i < effects.Length) ? effects[i] : null;
				}).ToArray();
			}
		}

		internal void UpdatePreset()
		{
			if (IsChangesLocked)
			{
				return;
			}
			SuspendChanges();
			try
			{
				// An index outside the slots, or a file that does not exist, leaves both models
				// untouched; "cut" and "fade" are matched case-sensitively here.
				IBinDataItem binDataItem = (CompPresets != null && PresetIndex >= 0 && PresetIndex < CompPresets.Length) ? CompPresets[PresetIndex] : null;
				if (binDataItem != null && (binDataItem.Filename == "cut" || binDataItem.Filename == "fade" || (!string.IsNullOrEmpty(binDataItem.Filename) && File.Exists(binDataItem.Filename))))
				{
					// .liveset files switch to LiveSet mode and load into LiveSetModel. Everything
					// else goes to DskModel in Dsk mode, with cut and fade sent to their own
					// setters and files loaded together with PresetIndex.
					if (binDataItem.Filename != "cut" && binDataItem.Filename != "fade" && System.IO.Path.GetExtension(binDataItem.Filename).ToLower().Equals(".liveset"))
					{
						Mode = SwitcherConfigurationMode.LiveSet;
						LiveSetModel.Load(binDataItem.Filename);
					}
					else
					{
						Mode = SwitcherConfigurationMode.Dsk;
						if (binDataItem.Filename == "fade")
						{
							DskModel.SetToFade();
						}
						else if (binDataItem.Filename == "cut")
						{
							DskModel.SetToCut();
						}
						else
						{
							DskModel.Load(binDataItem.Filename, PresetIndex);
						}
					}
				}
			}
			finally
			{
				ResumeChanges();
			}
		}

		private static void DP_PresetIndexChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Loading and notification run only for changes made outside a locked section. The
			// shortcut state receives the raw index, while macros receive it minus one, the
			// zero-based form SetCompPresetIndex expects.
			if (sender is EffectMixTogglerModel effectMixTogglerModel && !effectMixTogglerModel.IsChangesLocked)
			{
				effectMixTogglerModel.UpdatePreset();
				if (effectMixTogglerModel.ShortcutsService != null)
				{
					Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState(effectMixTogglerModel.ParentShortcutsProvider.ShortcutPrefix + "_set_mix_effect_bin_index", e.NewValue);
					effectMixTogglerModel.ShortcutsService.SentToMacros(effectMixTogglerModel, "set_mix_effect_bin_index", Convert.ToInt32(e.NewValue) - 1);
				}
			}
		}

		private static object DP_PresetIndexCoerce(DependencyObject d, object v)
		{
			// The cast only unboxes the value, which must be an int, and no clamping happens here.
			// Ranges rest on callers such as SwitchBinHandler and on the bounds check in
			// UpdatePreset.
			_ = (int)v;
			return v;
		}

		private static void DP_Changed(object sender, DependencyPropertyChangedEventArgs e)
		{
			EffectMixTogglerModel effectMixTogglerModel = sender as EffectMixTogglerModel;
			if (e.Property == SwitcherIndexProperty)
			{
				int switcherIndex = (int)e.NewValue;
				// Any index above 0 overwrites every slot that has a non-empty default and selects
				// slot 1, which holds "fade" when the defaults reach that far. That selection
				// loads through the PresetIndex callback when the index actually changes. Negative
				// values change nothing.
				if (switcherIndex > 0)
				{
					string[] defaultPresets = effectMixTogglerModel.DefaultPresets;
					for (int i = 0; i < effectMixTogglerModel.CompPresets.Length; i++)
					{
						string filename = (i < defaultPresets.Length) ? defaultPresets[i] : null;
						if (!string.IsNullOrEmpty(filename))
						{
							effectMixTogglerModel.CompPresets[i].Filename = filename;
						}
					}
					effectMixTogglerModel.PresetIndex = 1;
				}
				else if (switcherIndex == 0)
				{
					// For index 0, SaveState takes the bin from DskModel rather than these slots,
					// and only Dsk mode is forced here.
					effectMixTogglerModel.Mode = SwitcherConfigurationMode.Dsk;
				}
			}
		}
	}
}
