using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Modules.UI
{
	using Components.UI.Controls;
	using Components.UI.Services.Interfaces.Services;
	using Components.UI.Shortcuts;
    using Components.UI.Services.Services;
    using Components.UI.Controls.Utilities;

	/// <summary>
	/// Collects numeric keypad presses into three-digit macros when NumLock is on; with it off,
	/// keys 1-4 run replays, 8 grabs a still and 9 controls recording.
	/// </summary>
	public class GeminiKeypad : IDisposable
	{
        protected const int ReplayRangeMinimum = 1;
        protected const int ReplayRangeMaximum = 4;
        protected const int LockIndex = 7;
        protected const int GrabIndex = 8;
        protected const int RecordIndex = 9;
        /// <summary>
        /// Unfinished digit sequences are dropped after this long without a new digit.
        /// </summary>
        protected const int KeypadTimeoutMilliseconds = 2000;

        protected string _Name;
		protected string _DisplayName;
		protected Boolean _IsNumLockAlwaysOn;
		protected Boolean _IsNumLockOn;
		protected System.Windows.Forms.Timer _KeypadTimeoutTimer;
	    protected ControlSurface _CS;

		public Boolean IsKeyLockOn
		{
			get { return _IsKeyLockOn; }
			set
			{
				if (_IsKeyLockOn == value)
					return;

				_IsKeyLockOn = value;

				SetKeyStates();

				// Tells the surface whether keys should show as disabled; runs only on a real
				// change because of the early return.
				Shortcuts.GetShortcuts().SendSurfaceCommand(new System.Xml.Linq.XElement("disabled_keys_trigger", new System.Xml.Linq.XAttribute("enable", _IsKeyLockOn)), false);
			}
		}
		private Boolean _IsKeyLockOn = false;

		private bool _Disposed = false;

		protected Queue<int> _DigitsPressed = new Queue<int>();

		public GeminiKeypad(string name, string displayName, Boolean isNumLockAlwaysOn)
		{
            _CS = LazySingleton<ControlSurface>.Instance;
			_KeypadTimeoutTimer = new Timer();
			_KeypadTimeoutTimer.Interval = KeypadTimeoutMilliseconds;
			_KeypadTimeoutTimer.Tick += (object sender, EventArgs args) => {
				ResetDigits();
			};

			_Name = name;
			_DisplayName = displayName;
			_IsNumLockAlwaysOn = isNumLockAlwaysOn;
			_IsKeyLockOn = false; // lock state 
			_IsNumLockOn = true; // This is really state of flashing gface. But we need start with Num on so we set Lock on
			Shortcuts.GetShortcuts().SetState("gemini_numlock", _IsNumLockOn);
			if (!_IsNumLockAlwaysOn)
			{
				Shortcuts.GetShortcuts().AttachToShortcut("gemini_numlock", (object sender, ShortcutEventArgs e) => 
				{
					_IsNumLockOn = !_IsNumLockOn;
					ResetDigits();
					SetKeyStates();
				});
			}
				
			Shortcuts.GetShortcuts().AttachToShortcut(_Name + "_digit", (object sender, ShortcutEventArgs e) => 
			{
				var value = -1;
				if (e.Value is int) value = (int)e.Value;
				else if (e.Value is string) Int32.TryParse((string)e.Value, out value);
				// Keys arrive as single bit masks, so the digit is the bit position, e.g. 8 gives
				// 3 and 512 gives 9. Invalid or zero input gives a negative or huge result and is
				// rejected by the range check.
				var x = (int)Math.Log(value, 2);
				if ( x < 0 || x > 9 ) return;

                if (_IsNumLockOn)
				{
					EnqueueDigit(x);
				}
                else 
				{
					// Keep in mind, we toggle numlock if in a non-numLock mode.
					// so this code happens for 3-shortcuts 
					if (x >= ReplayRangeMinimum && x <= ReplayRangeMaximum)
					{  
                        // Ctrl and Shift together must be tested before either alone, or that
                        // branch would never run.
                        if (ControlSurface.IsCtrl && ControlSurface.IsShift)   // on the license, both ctrl-shift is called PLAY+ and halve the duration
                        {
                            Shortcuts.GetShortcuts().TriggerShortcut("record_replay_cs", "name:output" +  x + "|replay:false|dur_factor:2");
                        }
                        else if (ControlSurface.IsShift)   // on the license, shift button is called PLAY and does replay command (from record in without selectPlayPosition)
						{
                            Shortcuts.GetShortcuts().TriggerShortcut("record_replay_cs", "name:output" +  x + "|replay:true|dur_factor:2");
						}
						else if (ControlSurface.IsCtrl)   // on the license, ctrl button is called REC+ and does instant replay
						{
                            Shortcuts.GetShortcuts().TriggerShortcut("record_replay_cs", "name:output" +  x + "|replay:false");
						}
						else // default button does quick replay
						{
                            Shortcuts.GetShortcuts().TriggerShortcut("record_replay_cs", "name:output" +  x + "|replay:true");
						}
					}
					else if (x == GrabIndex)
					{
						Shortcuts.GetShortcuts().TriggerShortcut("grab_still");
					}
					else if (x == RecordIndex)
					{
                        if (ControlSurface.IsShift)       // REC now has only shift dependent mode
						    Shortcuts.GetShortcuts().TriggerShortcut("record_stop");
                        else
						{
							object recordState = Shortcuts.GetShortcuts().GetState("record_toggle");
							// While recording, REC without Shift only blinks the shift light
							// instead of starting another recording.
							if (recordState is Int32 && (Int32)recordState > 0)
							{
								PeriodicTask.RunSuccessive(TimeSpan.FromMilliseconds(KeypadTimeoutMilliseconds), default(System.Threading.CancellationToken),
								()=> { Shortcuts.GetShortcuts().SetState("gemini_shift_blink", true); },	// Needed to have this state switch multiple times over
								()=> { Shortcuts.GetShortcuts().SetState("gemini_shift_blink", false); });  // short (2s) period for users with microswitch issues
							}
							else
								Shortcuts.GetShortcuts().TriggerShortcut("record_start");
						}
                    }                       
				}
			});

			Shortcuts.GetShortcuts().AttachToShortcut(_Name + "_reset", (object sender, ShortcutEventArgs e) =>  
			{
				ResetDigits();
			});

            _CS.ModifierKeyChanged += (object o, ModifierKeyChangedEventArgs e) =>
            {
				if (e.ModifierKey == _Name + "_lock")
				{
				    // With Alt held, the lock key does nothing here.
				    if (_CS.Alt)  // just off Alt pass if Alt has already been pressed)
				    {
				        // Dev2Surface for numbers spec says hitting alt should do nothing (or the shortcut if defined for that combination)
				    }
					else if (IsNumLockOn) // don't do locks if NumLock is off
					{
						// In NumLock mode the lock key acts as digit 7 on press, and clears the
						// key lock.
						IsKeyLockOn = false;
						if (e.NewValue)
							EnqueueDigit(LockIndex);
					}
					else
					{
						IsKeyLockOn = _CS.Lock;
					}
				}
				else 
				{
					// if ctrl or shift modifiers are reset, do nothing to ensure a really fast
					// ctrl/shift sequence which dev can't reset before executing command works
				    if (e.ModifierKey == "alt" && _CS.Alt)
				    {
				        return;
				    }
					ResetDigits();
				}
			};


			if (!isNumLockAlwaysOn) {
				Shortcuts.GetShortcuts().AttachToStateChange("record_toggle", OnRecordStateChanged);
			}


		}

		private void OnRecordStateChanged(object sender, FeedbackEventArgs e)
		{
			if (!IsNumLockOn)
			{
				var value = e.Value;
				if (value is Int32)
				{
					var digits = 0;
					// Lights key 9 (bit 2^9 = 512) on the surface while recording is active.
					if ((Int32)value > 0)
						digits += (Int32)Math.Pow(2, RecordIndex);
					Shortcuts.GetShortcuts().SetState(_Name + "_digit", digits);
				}
			}
		}

		public Boolean IsNumLockOn
		{
			// A keypad built with NumLock always on ignores the toggle.
			get { return _IsNumLockAlwaysOn || _IsNumLockOn; }
		}

		public void EnqueueDigit(int digit)
		{
			// A fourth digit starts a new sequence rather than extending the old one.
			if (!(_DigitsPressed.Count < 3))
				ResetDigits();
			
			_DigitsPressed.Enqueue(digit);
			if (_DigitsPressed.Count == 3) // all digits have been pressed, compile and execute
			{
                string digits = _DigitsPressed.Select(d => d.ToString()).Aggregate(
					(string current, string next) => current + next);
				if (!String.IsNullOrEmpty(_DisplayName))
					Shortcuts.GetShortcuts().TriggerShortcut("surface_macro", String.Format("{0} {1}", _DisplayName, digits));
				ResetDigits();
			}
			else
			{
				// Each digit before the third restarts the timeout window.
				_KeypadTimeoutTimer.Stop();
				_KeypadTimeoutTimer.Start();
			}
		}

		public void ResetDigits()
		{
			_KeypadTimeoutTimer.Stop();
			_DigitsPressed.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_Disposed) {
				// Free the timer
				if (_KeypadTimeoutTimer != null)
					_KeypadTimeoutTimer.Dispose();
		
				_Disposed = true;
			}
		}

		~GeminiKeypad()
		{
			Dispose(false);
		}

		protected void SetKeyStates()
		{

			Shortcuts.GetShortcuts().SetState("gemini_numlock", _IsNumLockOn);
			Shortcuts.GetShortcuts().SetState("gemini_keylock", _IsKeyLockOn);
			// Bit mask of lit keys: 2^7 = 128 for key lock, 2^9 = 512 for recording, so both give
			// 640.
			Int32 digits = 0;
			if (!IsNumLockOn)
			{
				object recordState = Shortcuts.GetShortcuts().GetState("record_toggle");
				
				if (_IsKeyLockOn)
				{
					digits += (Int32)Math.Pow(2, LockIndex);   // 2^7
				}
				if (recordState is Int32 && (Int32)recordState > 0)
					digits += (Int32)Math.Pow(2, RecordIndex); // 2^9
			}
			Shortcuts.GetShortcuts().SetState(_Name + "_digit", digits);
		}
	}
}
