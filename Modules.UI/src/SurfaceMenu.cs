/*
 * Builds the control-surface menus and routes the surface's shortcut events to the current Menu
 * and its current SubMenu. These events are option buttons, scroll, cycle, volume knob, menu
 * select and joystick. It then pushes LCD text and option lights back out. A Menu steps through an
 * ordered list of SubMenus, and stepping past either end raises RequestExit, which returns to
 * DefaultMenu. A SubMenu shows eight options at a time from DisplayOffset and converts between
 * button bits (one per visible button) and option bits (one per option index). Refresh requests
 * travel from SubMenu to Menu to SurfaceMenu and redraw only when the sender is the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.PTZ;
using Components.UI.Services.Services;
using Components.UI.VideoControls;
using Components.UI.Shortcuts;
using System.Windows.Threading;
using Components.UI.Config;

namespace Modules.UI
{
	public class SurfaceMenu
	{
		public const string LcdShortcut = "lcd_panel_hlc";
		public const int NumLcdOptions = 8;
		public const int NumPtzOptions = 8;

		private Menu _CurrentMenu = null;
		private List<Menu> _Menus = new List<Menu>();
		private ControlSurfaceLCDPanels _lcdPanel = new ControlSurfaceLCDPanels(1, 1, LcdShortcut);
		/// <summary>
		/// Null makes the focus light mirror the auto-focus state; true or false forces one phase
		/// of the joystick blink.
		/// </summary>
		protected bool? _FocusLightBlink = null;
		protected DispatcherTimer _JoystickZeeModeBlinker = null;
		protected int _ZeeModeBlinks = 0;


		public SurfaceMenu()
		{
			// On exit, the panel's first strip is overwritten with a fixed banner.
			SessionHandler.GetSessionHandler().SaveForExit += (object sender, EventArgs args) =>
				{
					_lcdPanel.FillByStripAndPanel(1,0,"               AV-HLC100                        Live Production Center");
					_lcdPanel.SendLCDStateForAll();
				};

			// Order matters: Menus[0], the PTZ menu, becomes the initial DefaultMenu.
			Menus.Add(new Menu(Mode.Ptz,
				new PtzSubMenu(0, ButtonType.Toggle, "IN 1 PTZ", "IN 2 PTZ", "IN 3 PTZ", "IN 4 PTZ", "IN 5 PTZ", "IN 6 PTZ", "IN 7 PTZ", "IN 8 PTZ")));
			Menus.Add(new Menu(Mode.PtzPreset,
				new PtzPresetSubMenu(0, ButtonType.Push)));
			Menus.Add(new Menu(Mode.Pip,
				new PipSubMenu(0, ButtonType.Toggle, "IN 1", "IN 2", "IN 3", "IN 4", "IN 5", "IN 6", "IN 7", "IN 8", "CLIP", "STIL")));
			Menus.Add(new Menu(Mode.TitlePreset,
				new TitlePresetMenu(0, ButtonType.Push, "TTL 1", "TTL 2", "TTL 3", "TTL 4", "TTL 5", "TTL 6", "TTL 7", "TTL 8",
															  "IN 1", "IN 2", "IN 3", "IN 4", "IN 5", "IN 6", "IN 7", "IN 8", "CLIP", "STIL", "TITL")));
			Menus.Add(new Menu(Mode.SelTrans,
				new TransPresetMenu(0, ButtonType.Push, "TRNS 1", "TRNS 2", "TRNS 3", "TRNS 4", "TRNS 5", "TRNS 6", "TRNS 7", "TRNS 8")));
			Menus.Add(new AudioMenu(Mode.CfgAudio,
				new AudioMenu.ConfigMenu(0, ButtonType.Toggle),
				new AudioMenu.GainMenu(0, ButtonType.Toggle),
				new AudioMenu.MachineMenu(0, ButtonType.Toggle),
				new AudioMenu.SrcMenu(0, ButtonType.Toggle),
				new AudioMenu.ConnectionMenu(0, ButtonType.Toggle)));
			Menus.Add(new VideoMenu(Mode.CfgInput,
				new VideoMenu.ConfigMenu(0, ButtonType.Toggle),
				new VideoMenu.ColorMenu(0, ButtonType.Toggle),
				new VideoMenu.ColorAdjMenu(0, ButtonType.Toggle, "-5 {unit}", "-1 {unit}", "+1 {unit}", "+5 {unit}"),
				new VideoMenu.MachineMenu(0, ButtonType.Toggle),
				new VideoMenu.SrcMenu(0, ButtonType.Toggle),
				new VideoMenu.ConnectionMenu(0, ButtonType.Toggle)));
			Menus.Add(new OsdMenu(Mode.Osd,
				new OsdSubMenu(0, ButtonType.Push)));

			foreach (var menu in Menus)
			{
				menu.RequestExit += (object sender, EventArgs args) =>
					{
						CurrentMenu = DefaultMenu;
					};
				menu.RequestRefresh += (object sender, EventArgs args) =>
					{
						// Menus that are not shown may still raise refreshes; only the current one
						// redraws the LCD and lights.
						if (sender == CurrentMenu)
						{
							SendToLcd();
							RefreshOptionLights();
						}
					};
			}

			// Attach to shortcuts
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_option_flags", (object sender, ShortcutEventArgs args) =>
			{
				// Each press runs both paths: the multi-flag handler and then the single-index
				// handler.
				if (CurrentMenu != null && CurrentMenu.CurrentSubMenu != null && args.Value is int)
				{
				    if (CurrentMenu.CurrentSubMenu.Options.Count < 64) // All our methods use a long for flags, but we're only using ints right now
				    {
						var optionFlags = CurrentMenu.CurrentSubMenu.ConvertButtonFlagsToOptionFlags((int) args.Value);
						CurrentMenu.CurrentSubMenu.HandleOptionFlagsPressed(optionFlags);
				    }

				    // Yields -1 when no visible button bit is set; TitlePresetMenu answers false
				    // for -1, so no advance happens.
				    var selectedOption = CurrentMenu.CurrentSubMenu.ConvertButtonFlagsToOptionIndex((int)args.Value);
					var goToNextMenu = CurrentMenu.CurrentSubMenu.HandleOptionPressed(selectedOption);

					// On the last sub menu, advancing wraps to the first and raises RequestExit,
					// which returns to DefaultMenu.
					if (goToNextMenu)
						CurrentMenu.AdvanceToNextSubMenu();
				}
			});
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_select_menu", (object sender, ShortcutEventArgs args) =>
			{
			    // Choosing the menu already shown toggles back to the default menu; the mode name
			    // is compared case-insensitively.
			    if (string.Equals(CurrentMenu.Mode.ToString(), args.Value as string, StringComparison.OrdinalIgnoreCase))
			        CurrentMenu = DefaultMenu;
			    else
			        SelectMenu(args.Value as string);
			});
			Shortcuts.GetShortcuts().AttachToStateChange("ptzs_set_auto_focus", (object sender, FeedbackEventArgs args) =>
			{
				SendFocusLight();
			});
			// Syncs the focus light once at startup, before any auto-focus change arrives.
			SendFocusLight();
			Shortcuts.GetShortcuts().AttachToStateChange("hlc_joystick_button_down", (object sender, FeedbackEventArgs args) =>
			{
				// Any new press or release stops a running blink before the state is handled.
				if (_JoystickZeeModeBlinker != null)
					_JoystickZeeModeBlinker.Stop();
				if (args.Value is bool && (bool)args.Value)
				{
					_ZeeModeBlinks = 0;
					_JoystickZeeModeBlinker = new DispatcherTimer();
					// With 80 ms ticks, ticks 1 to 6 set the light true, false, true, false, true,
					// false; tick 7 restores the auto-focus state, about 560 ms in all.
					_JoystickZeeModeBlinker.Interval = TimeSpan.FromMilliseconds(80);
					_JoystickZeeModeBlinker.Tick += (object tsender, EventArgs targs) =>
						{
							_ZeeModeBlinks++;
							if (_ZeeModeBlinks > 6)
							{
								_FocusLightBlink = null;
								SendFocusLight();
								_JoystickZeeModeBlinker.Stop();
							}
							else
							{
								if (_FocusLightBlink == null)
									_FocusLightBlink = true;
								else
									_FocusLightBlink = !_FocusLightBlink.Value;
								SendFocusLight();
							}
						};
					_JoystickZeeModeBlinker.Start();
				}
				else
				{
					_FocusLightBlink = null;
					SendFocusLight();
				}
			});
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_cycle", OnCycle);
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_volume_knob_click", OnVolumeKnobClick);

			DefaultMenu = Menus[0];
			Shortcuts.GetShortcuts().AttachToStateChange("joystick_delegate", (object sender, FeedbackEventArgs args) =>
			{
				var shortcutName = args.Value as string;
				if (shortcutName == null)
					return;
				// The delegated joystick shortcut decides which menu becomes both current and
				// default; checks run in order, so a name containing "ptzs" wins.
				if (shortcutName.Contains("ptzs"))
				{
					SelectMenu(Mode.Ptz);
					DefaultMenu = CurrentMenu;
				}
				else if (shortcutName.Contains("dsk1"))
				{
					SelectMenu(Mode.Pip);
					DefaultMenu = CurrentMenu;
				}
				else if (shortcutName.Contains("dsk2"))
				{
					SelectMenu(Mode.TitlePreset);
					DefaultMenu = CurrentMenu;
				}
			});
			// The setter already publishes the mode and draws; the panel is then initialised,
			// blanked and drawn again.
			CurrentMenu = DefaultMenu;

			_lcdPanel.Init();
			_lcdPanel.BlankAllLCDs();
			SendToLcd();
			RefreshOptionLights();
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_scroll", OnScroll);
			Shortcuts.GetShortcuts().AttachToShortcut("surface_menu_volume_knob", OnVolumeKnobTwist);
		}

		#region Properties

		public Menu CurrentMenu
		{
			get { return _CurrentMenu; }
			set
			{
				// Assigning the same menu does nothing. Otherwise the new mode is published first,
				// the LCD and lights are redrawn, and then the old menu exits (resetting it to its
				// first sub menu) before the new one enters.
				if (_CurrentMenu != value)
				{
					var oldmenu = _CurrentMenu;
					_CurrentMenu = value;
					Shortcuts.GetShortcuts().SetState("surface_menu_select_menu", _CurrentMenu.Mode.ToString());
					SendToLcd();
					RefreshOptionLights();
					if (oldmenu != null)
						oldmenu.ExitMenu();
					if (_CurrentMenu != null)
						_CurrentMenu.EnterMenu();
				}
			}
		}

		public Menu DefaultMenu { get; set; } // This is the default menu, and it will get reset to the previous one after other menus are exited (e.g., Audio is pressed, which changes default menu to cfgAudio menu; select a channel to adjust its gain and then exit it, which advances back to cfgAudio menu)

		public List<Menu> Menus
		{
			get { return _Menus; }
			set { _Menus = value; }
		}

		#endregion

		/// <summary>
		/// Parses case-insensitively; strings that match no Mode are ignored.
		/// </summary>
		public void SelectMenu(string menuModeStr)
		{
		    var mode = Mode.Count;
		    if (Enum.TryParse(menuModeStr, true, out mode))
		    {
				SelectMenu(mode);
		    }
		}
		public void SelectMenu(Mode menuMode)
		{
			// Takes the first menu with that mode; the Count sentinel is never selected.
			var foundMenu = Menus.Where(menu => menu.Mode == menuMode).FirstOrDefault();
			if (foundMenu != null && menuMode != Mode.Count)
				CurrentMenu = foundMenu;
		}

		public void SendToLcd()
		{
			// An override replaces strip 1, panel 0 with a single string; otherwise up to eight
			// strings fill the panels in order.
			if (CurrentMenu.CurrentSubMenu.LcdOutputOverride != null)
				_lcdPanel.FillByStripAndPanel(1, 0, CurrentMenu.CurrentSubMenu.LcdOutputOverride);
			else
				_lcdPanel.FillAllPanelsFromList(CurrentMenu.CurrentSubMenu.LcdOutput);
			_lcdPanel.SendLCDStateForAll();
		}
		public void RefreshOptionLights()
		{
			if (CurrentMenu != null && CurrentMenu.CurrentSubMenu != null)
			{
				CurrentMenu.CurrentSubMenu.RefreshOptionLights();
			}
		}

		protected void SendFocusLight()
		{
			if (_FocusLightBlink != null)
			{
				// A forced blink phase wins over the auto-focus state.
				Shortcuts.GetShortcuts().SetState("hlc_focus_light", _FocusLightBlink.Value);
			}
			else
			{
				// If the auto-focus state is not a bool, the light is left as it is.
				var state = Shortcuts.GetShortcuts().GetState("ptzs_set_auto_focus") as bool?;
				if (state != null)
				{
					Shortcuts.GetShortcuts().SetState("hlc_focus_light", state.Value);
				}
			}
		}

		protected virtual void OnScroll(object sender, ShortcutEventArgs args)
		{
			if (args.Value is int)
			{
				CurrentMenu.CurrentSubMenu.HandleScroll((int)args.Value);
				SendToLcd();
				RefreshOptionLights();
			}
		}
		protected virtual void OnVolumeKnobTwist(object sender, ShortcutEventArgs args)
		{
			if (args.Value is double)
			{
				// A knob twist that the sub menu does not consume is re-raised as a delegated
				// master volume adjustment with the same value.
				if (!CurrentMenu.CurrentSubMenu.HandleVolumeKnobTwist((double)args.Value))
				{
					ShortcutEventArgs newEvent = new ShortcutEventArgs("master_adjust_volume", (double)args.Value);
					newEvent.Delegated = true;
					Shortcuts.GetShortcuts().TriggerShortcut(newEvent.ShortcutName, newEvent);
				}
			}
		}

		private void OnCycle(object sender, ShortcutEventArgs args)
		{
			// The sub menu gets the first chance; if it does not consume the event, a positive
			// value moves forward, a negative value moves back, and zero does nothing.
			if (!CurrentMenu.CurrentSubMenu.HandleCycle((int)args.Value))
			{
				if (args.Value is int && (int) args.Value > 0)
				{
					CurrentMenu.AdvanceToNextSubMenu();
				}
				else if (args.Value is int && (int)args.Value < 0)
				{
					CurrentMenu.RetreatToPreviousSubMenu();
				}
			}
		}
		private void OnVolumeKnobClick(object sender, ShortcutEventArgs args)
		{
			// Handle for any menu
			CurrentMenu.CurrentSubMenu.HandleVolumeKnobClick();
		}

		/// <summary>
		/// A Menu contains sub menus. The user navigates to the menu (e.g., PTZ Select), and then goes through each sub menu
		/// until they exit (or press stop). Then the user is returned to the default menu.
		/// </summary>
		public class Menu
		{
			private SubMenu _CurrentSubMenu = null;
			private List<SubMenu> _SubMenus = new List<SubMenu>();

			/// <summary>
			/// Arguments that are not SubMenus are ignored. A sub menu's refresh is forwarded only
			/// while it is the current one, and the first sub menu becomes current.
			/// </summary>
			public Menu(Mode mode, params object[] subMenus)
			{
				this.Mode = mode;

				foreach (var subMenu in subMenus)
				{
					if (subMenu is SubMenu)
					{
						SubMenus.Add(subMenu as SubMenu);
						(subMenu as SubMenu).RequestRefresh += (object sender, EventArgs args) =>
							{
								if (subMenu == CurrentSubMenu && RequestRefresh != null)
									RequestRefresh(this, EventArgs.Empty);
							};
					}
				}
				if (SubMenus.Where(x => true).Count() > 0)
					CurrentSubMenu = SubMenus[0];
			}

			public event EventHandler RequestExit;
			public event EventHandler RequestRefresh;

			#region Properties
			public Mode Mode { get; set; }

			public SubMenu CurrentSubMenu
			{
				get { return _CurrentSubMenu; }
				set {
					// Null assignments and reassigning the same sub menu are ignored. The outgoing
					// sub menu gets ExitSubMenu before the refresh is raised.
					if (_CurrentSubMenu != value && value != null)
					{
						var oldsubmenu = _CurrentSubMenu;
						_CurrentSubMenu = value;
						if (oldsubmenu != null)
							oldsubmenu.ExitSubMenu();
						if (RequestRefresh != null)
							RequestRefresh(this, EventArgs.Empty);
					}
				}
			}

			public List<SubMenu> SubMenus
			{
				get { return _SubMenus; }
				set { _SubMenus = value; }
			}
			#endregion

			public virtual void EnterMenu()
			{
				// Derived classes should override. Nothing required in base class
			}
			public virtual void ExitMenu()
			{
				// Resets to the first sub menu so the next entry starts from the beginning.
				if (SubMenus.Where(x => true).Count() > 0)
					CurrentSubMenu = SubMenus[0];
			}

			public virtual void AdvanceToNextSubMenu()
			{
				if (CurrentSubMenu != null)
				{
					var currentIndex = SubMenus.IndexOf(CurrentSubMenu);
					if (currentIndex >= 0)
					{
						currentIndex++;
						// With 3 sub menus at index 2, the index becomes 3, wraps to 0 and raises
						// RequestExit; with one sub menu, every advance exits.
						if (currentIndex >= SubMenus.Where(x => true).Count())
						{
							CurrentSubMenu = SubMenus[0];
							if (RequestExit != null)
								RequestExit(this, EventArgs.Empty);
						}
						else
						{
							CurrentSubMenu = SubMenus[currentIndex];
						}
					}
				}
			}

		    public virtual void RetreatToPreviousSubMenu()
		    {
                if (CurrentSubMenu != null)
                {
                    var currentIndex = SubMenus.IndexOf(CurrentSubMenu);
                    if (currentIndex >= 0)
                    {
                        currentIndex--;
                        // Retreating from the first sub menu wraps to the last and raises
                        // RequestExit.
                        if (currentIndex < 0)
                        {
                            CurrentSubMenu = SubMenus[SubMenus.Where(x => true).Count() - 1];
                            if (RequestExit != null)
                                RequestExit(this, EventArgs.Empty);
                        }
                        else
                        {
                            CurrentSubMenu = SubMenus[currentIndex];
                        }
                    }
                }
            }
		}

		/// <summary>
		/// A SubMenu has a list of options (e.g., IN 1 PTZ, IN 2 PTZ, ... IN 8 PTZ for the PTZ Select Menu). The options
		/// are broken into groups of eight, and the user can press the options to select and modify the option (e.g., IN 1 PTZ
		/// pressed toggles between on and off). After the user exits the menu, the modified information is saved in some way.
		/// </summary>
		public class SubMenu
		{
			private int _SelectedIndexFlags = 0;
			private int _DisplayOffset = 0; // Which index in Options should we start displaying at
			private List<Option> _Options = new List<Option>();
		    protected Dictionary<string, string> _emptyReplacementTable = new Dictionary<string, string>();

			public SubMenu(int selectedIndexFlags, ButtonType buttonType, params object[] options)
			{
				// Only string arguments become Options; each Option's Index is its position in the
				// argument list.
				for (int i = 0; i < options.Count(); i++)
				{
					if (options[i] is string)
						Options.Add(new Option(i, options[i] as string));
				}
				this.ButtonType = buttonType;
				SelectedIndexFlags = selectedIndexFlags;
				DisplayOffset = 0;
			}

		    /// <summary>
		    /// The base accessors discard handlers, so only subclasses that override this event,
		    /// such as TitlePresetMenu, ever raise refreshes.
		    /// </summary>
		    public virtual event EventHandler RequestRefresh
		    {
                add { /* derived classes only */ }
                remove { /* derived classes only */ }
		    }

			#region Properties
			public int SelectedIndexFlags
			{
				get { return _SelectedIndexFlags; }
				set {
					if (_SelectedIndexFlags != value)
					{
						_SelectedIndexFlags = value;
					}
				}
			}
			public int DisplayOffset
			{
				get { return _DisplayOffset; }
				set
				{
					if (_DisplayOffset != value)
					{
						// A negative offset jumps to the start of the last page: 21 options leave
						// 21 % 8 = 5, giving offset 16; 16 options give 0, become 8, and give
						// offset 8.
						if (value < 0)
						{
							int blanks = Options.Count() % NumLcdOptions;
							if (blanks == 0)
								blanks = NumLcdOptions;
							_DisplayOffset = Options.Count() - blanks;
						}
						else
						{
							_DisplayOffset = value;
						}
						// Offsets at or past the option count fall back to 0, so scrolling beyond
						// the last page returns to the first.
						if (_DisplayOffset >= Options.Count() || _DisplayOffset < 0)
							_DisplayOffset = 0;
					}
				}
			}
			public List<Option> Options
			{
				get { return _Options; }
				set { _Options = value; }
			}
			public ButtonType ButtonType { get; set; }
			public List<string> LcdOutput
			{
				get
				{
					var outputList = new List<string>();
					var tempOffset = DisplayOffset;
					// Yields up to eight strings starting at DisplayOffset, so the last page can
					// be short; each replacement-table tag is substituted in every display name.
					for (int i = 0; i < NumLcdOptions; i++)
					{
						tempOffset = DisplayOffset + i;
						if (tempOffset >= Options.Count())
							break;
						var toDisplay = Options[tempOffset].DisplayName;
						var replacementTable = GetReplacementTable();
						foreach (var tag in replacementTable.Keys)
							toDisplay = toDisplay.Replace(tag, replacementTable[tag]);
						outputList.Add(toDisplay);
					}
					return outputList;
				}
			}
			public virtual string LcdOutputOverride
			{
				get { return null; }
			}
			#endregion

			public virtual bool HandleScroll(int scrollValue)
			{
				// One scroll step moves a whole page: with 21 options, offset 16 plus 8 gives 24,
				// which wraps to 0, and offset 0 minus 8 gives -8, which becomes 16.
				DisplayOffset += scrollValue * 8;
				return true;
			}
			public virtual bool HandleVolumeKnobTwist(double scrollValue)
			{
				return false;
			}
			public virtual bool HandleCycle(int cycleValue)
			{
				return false;
			}
			public virtual bool HandleVolumeKnobClick()
			{
				return false;
			}

			public virtual int GetSelectedOptionFlags()
			{
				return 0; // Derived classes should override, but should probably always implement cs_alt menu flags
			}
			public virtual void HandleOptionFlagsPressed(Int64 newOptionFlags)
			{
				// Derived classes should override, but should probably always implement cs_alt menu flags
			}
			public virtual bool HandleOptionPressed(int optionIndex)
			{
				return true;
			}

		    public virtual Dictionary<string, string> GetReplacementTable()
		    {
		        return _emptyReplacementTable;
		    }

			public virtual void ExitSubMenu()
			{
				// Derived clases may override, but not required to
			}

			public Int64 ConvertButtonFlagsToOptionFlags(int buttonFlags)
			{
				Int64 optionFlags = 0;
				// Button bit i maps to option bit DisplayOffset + i: at offset 8, button flags
				// 0b101 set option bits 8 and 10, giving 1280.
				for (int i = 0; i < NumLcdOptions; i++)
				{
					int tempOffset = DisplayOffset + i;
					if (tempOffset >= Options.Count())
						break;
					var tempFlag = (Int64) Math.Pow(2, i);
					var tempOptionFlag = (Int64) Math.Pow(2, tempOffset);

					if ((buttonFlags & tempFlag) == tempFlag)
					{
						optionFlags += tempOptionFlag;
					}
				}
				return optionFlags;
			}
			public int ConvertButtonFlagsToOptionIndex(int buttonFlags)
			{
				// Returns the option index of the lowest set visible button, or -1 if none is set
				// or that button is past the last option.
				for (int i = 0; i < NumLcdOptions; i++) // Assume only a single flag will be set
				{
					int tempOffset = DisplayOffset + i;
					if (tempOffset >= Options.Count())
						break;
					var tempFlag = (Int64)Math.Pow(2, i);

					if ((buttonFlags & tempFlag) == tempFlag)
					{
						return tempOffset;
					}
				}
				return -1;
			}

			/// <summary>
			/// Some menus are actually just buttons. If this menu should be a single button,
			/// then it will return true and you should take action (and you should then make sure this
			/// sub menu is being added to its parent menu with a single argument in the first position)
			/// </summary>
			public bool CheckIfEmptyMenu()
			{
				// A single-option sub menu is pressed at once and returns the press result; with
				// no options it returns true.
				if (Options.Count == 1)
				{
					var retval = HandleOptionPressed(0);
					return retval;
				}
				else if (Options.Count == 0)
				{
					return true; // Better to do nothing on press native behavior.
				}
				return false;
			}

			public void RefreshOptionLights()
			{
				// Works the other way from ConvertButtonFlagsToOptionFlags: with offset 8 and
				// option flags 1024 (bit 10), button bit 2 lights, so 4 is sent.
				int lights = 0;
				int flags = GetSelectedOptionFlags();
				for (int i = 0; i < NumLcdOptions; i++)
				{
					int tempOffset = DisplayOffset + i;
					if (tempOffset >= Options.Count())
						break;
					int tempFlag = (int)Math.Pow(2, i);
					var tempOptionFlag = (int)Math.Pow(2, tempOffset);

					if ((flags & tempOptionFlag) == tempOptionFlag)
					{
						lights += tempFlag;
					}
				}
				Shortcuts.GetShortcuts().SetAndSendState("surface_menu_option_flags", lights);
			}

			public void SetOptionDisplayName(int index, string displayname)
			{
				// Throws IndexOutOfRangeException for any index outside the option list.
				if (index >= 0 && index < Options.Count() && Options[index] != null)
					Options[index].DisplayName = displayname;
				else
					throw new IndexOutOfRangeException("No SurfaceMenu Option at this index.");
			}
		}
		public class Option
		{
			public Option(int index, string displayName, string id = null)
			{
				Index = index;
				DisplayName = displayName;
				Id = id;
				// The ID defaults to the display name; TitlePresetMenu classifies options by the
				// ID prefix.
				if (Id == null)
					Id = displayName;
			}
			public int Index { get; set; }
			public string DisplayName { get; set; }
			public string Id { get; set; }
		}

		#region Enums
			public enum ButtonType
			{
				Push,
				Toggle,
			}
			public enum Mode
			{
				CfgAudio,
				CfgInput,
				SelTrans,
				PtzPreset,
				Ptz,
				/// <summary>
				/// Count sits among real modes and acts as a sentinel: SelectMenu refuses it, and
				/// the string overload starts from it before parsing.
				/// </summary>
				Count,
				Pip,
				TitlePreset,
				Osd,
			}
		#endregion
  }
}
