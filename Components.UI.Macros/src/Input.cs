/*
 * Turns keyboard events and surface-button presses into Gesture values and dispatches them through
 * ConfigurationManager. Key events are normalized first: an Alt chord is resolved through
 * SystemKey, a bare modifier press is ignored, and held modifiers are prefixed to the key name.
 * TryTriggerGestures then takes one of two paths. While the transport controller is recording a
 * gesture slot, it binds the gesture to the selected macros and saves. Otherwise it
 * binary-searches ConfigurationManager.Gestures, which must be ordered by Value ignoring case, and
 * triggers each match. The surface-button queries scan that same shared list.
 */
using Components.UI.Controls;
using Framework.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Components.UI.Macros
{
    /// <summary>Type of interaction used to trigger the macro</summary>
    public enum GestureType
    {
        /// <summary>Surface button</summary>
        Surface = 0,
        /// <summary>Keyboard command</summary>
        Keyboard = 1,
        /// <summary>Custom command processed by this library</summary>
        External = 2,
        /// <summary>Not defined. Used for internal queries and current gesture settings when a macro has not previously been triggered</summary>
        None = 3,
    }

    /// <summary>
    /// Static container only; all input state lives in ConfigurationManager.
    /// </summary>
    public static class Macros
    {
        public static class InputHandler
        {
            /// <summary>
            /// A press of any of these keys on its own returns 0, so pressing Ctrl before A does
            /// not fire a gesture for Ctrl itself.
            /// </summary>
            static public System.Windows.Input.Key[] SystemModifierKeys = new System.Windows.Input.Key[]
            {
                System.Windows.Input.Key.LeftAlt,
                System.Windows.Input.Key.LeftCtrl,
                System.Windows.Input.Key.LeftShift,
                System.Windows.Input.Key.LWin,
                System.Windows.Input.Key.RightAlt,
                System.Windows.Input.Key.RightCtrl,
                System.Windows.Input.Key.RightShift,
                System.Windows.Input.Key.RWin
            };

            /// <summary>
            /// Raised with a null sender after each dispatch attempt, on both the learning and
            /// search paths. It is not raised for ignored keys or for an empty gesture value
            /// outside recording.
            /// </summary>
            static public event EventHandler TriggerGestureFired;

            /// <summary>
            /// Builds a key event on the keyboard's active presentation source, or the first open
            /// one, with a zero timestamp, so only the key itself and the current modifier state
            /// reach the lookup.
            /// </summary>
            static public int ProcessKey(Key key)
            {
                // Modifiers are not part of the synthesized event; ProcessKeyCombo reads the live
                // Keyboard.Modifiers, so keys held at call time still form a combo.
                return ProcessKeyCombo(new KeyEventArgs(System.Windows.Input.Keyboard.PrimaryDevice,
                    System.Windows.Input.Keyboard.PrimaryDevice.ActiveSource ?? System.Windows.PresentationSource.CurrentSources.Cast<System.Windows.PresentationSource>().FirstOrDefault(),
                    0, key));
            }

            /// <summary>
            /// Returns the number of gestures triggered, 1 when a gesture was learned or recording
            /// ended, or 0 when the key was ignored or nothing matched.
            /// </summary>
            static public int ProcessKeyCombo(KeyEventArgs args)
            {
                return ProcessKeyCombo(args, string.Empty);
            }

            static public int ProcessKeyCombo(KeyEventArgs args, string sender)
            {
                Key key = args.Key;
                bool isRepeat = args.IsRepeat;
                // Modifiers come from the current keyboard state, not from args, so the combo
                // reflects what is held when this runs.
                ModifierKeys modifierKeys = System.Windows.Input.Keyboard.Modifiers;
                // With Alt held, WPF reports Key.System and puts the real key in SystemKey;
                // swapping it in makes Alt+F4 map to F4 rather than System.
                if (key == Key.System)
                {
                    key = args.SystemKey;
                }

                // Returning here skips TryTriggerGestures entirely, so TriggerGestureFired is not
                // raised.
                if (key == Key.None || SystemModifierKeys.Contains(key))
                {
                    return 0;
                }

                if (modifierKeys != ModifierKeys.None)
                {
                    // ModifierKeys flags print as "Control, Shift"; replacing the commas gives
                    // names like "Control + Shift + A", which the Gesture turns into the key map's
                    // form ("CTRL+SHIFT+A") that the stored gesture values have.
                    string combo = modifierKeys.ToString().Replace(",", " +");
                    combo += " + " + Enum.GetName(typeof(Key), key == Key.System ? args.SystemKey : key);
                    // IsRepeat travels with the gesture and is copied onto each stored gesture the
                    // search matches.
                    return TryTriggerGestures(new Gesture(GestureType.Keyboard, combo) { IsRepeat = args.IsRepeat });
                }
                else
                {
                    // With no modifiers the value is just the key's enum name, for example "F5".
                    return TryTriggerGestures(new Gesture(GestureType.Keyboard, Enum.GetName(typeof(Key), key)) { IsRepeat = isRepeat });
                }
            }

            /// <summary>
            /// Overload for hook events; it follows the same normalization as the KeyEventArgs
            /// version.
            /// </summary>
            static public int ProcessKeyCombo(KeyboardHookEventArgs args)
            {
                return ProcessKeyCombo(args, string.Empty);
            }

            static public int ProcessKeyCombo(KeyboardHookEventArgs args, string sender)
            {
                Key key = args.Key;
                bool isRepeat = args.IsRepeat;
                // Modifiers are still read from WPF's Keyboard state, not from the hook arguments.
                ModifierKeys modifierKeys = System.Windows.Input.Keyboard.Modifiers;

                if(key == Key.System)
                {
                    key = args.SystemKey;
                }

                if (key == Key.None || SystemModifierKeys.Contains(key))
                {
                    return 0;
                }

                if (modifierKeys != ModifierKeys.None)
                {
                    string combo = modifierKeys.ToString().Replace(",", " +");
                    combo += " + " + Enum.GetName(typeof(System.Windows.Input.Key), key == Key.System ? args.SystemKey : key);
                    return TryTriggerGestures(new Gesture(GestureType.Keyboard, combo) { IsRepeat = args.IsRepeat });
                }
                else
                {
                    return TryTriggerGestures(new Gesture(GestureType.Keyboard, Enum.GetName(typeof(System.Windows.Input.Key), key)) { IsRepeat = isRepeat });
                }
            }

            /// <summary>
            /// The caller builds the surface gesture, so no key normalization happens, and the
            /// trigger count is discarded.
            /// </summary>
            static public void ProcessSurfaceKey(Gesture gesture)
            {
                TryTriggerGestures(gesture);
            }

            /// <summary>
            /// Returns true only when a matching surface gesture is found and cleared; an empty
            /// name returns false at once.
            /// </summary>
            static public bool TryClearGestureAssignment(string macroName, string surfaceButtonName)
            {
                bool result = false;
                if (string.IsNullOrEmpty(surfaceButtonName) || string.IsNullOrEmpty(macroName)) return result;

                // The macro name is compared ignoring case, but the button name must match
                // UserFriendlyValue with exact case.
                IEnumerable<Gesture> surfaceButtonGestures = ConfigurationManager.Gestures.Where(
                    gesture => gesture.Type == GestureType.Surface
                    && string.Compare(gesture.Owner.Name, macroName, true) == 0
                    && string.Compare(surfaceButtonName, gesture.UserFriendlyValue) == 0);

                if (surfaceButtonGestures != null)
                {
                    Gesture gestureToClear = surfaceButtonGestures.FirstOrDefault();
                    if (gestureToClear != null)
                    {
                        MacroController macroController = gestureToClear.Owner;
                        Gesture defaultGesture = macroController.DefaultGesture;
                        // The primary slot is never left empty: it reverts to the macro's default
                        // type and value, while the other slots are reset.
                        if (gestureToClear == macroController.PrimaryGesture)
                        {
                            gestureToClear.SetGesture(defaultGesture.Type, defaultGesture.Value);
                        }
                        else
                        {
                            gestureToClear.Reset();
                        }
                        result = true;
                    }
                }

                return result;
            }

            /// <summary>
            /// Returns the owner of the first match in list order, or an empty string. With
            /// includeDisabled false, only enabled gestures count.
            /// </summary>
            static public string GetMacroNameForSurfaceButton(string surfaceButtonName, bool includeDisabled = true)
            {
                if (string.IsNullOrEmpty(surfaceButtonName)) return string.Empty;
                string result = string.Empty;

                Gesture surfaceButtonGesture = ConfigurationManager.Gestures
                    .Where(gesture => (includeDisabled || gesture.IsEnabled) && gesture.Type == GestureType.Surface && string.Compare(surfaceButtonName, gesture.UserFriendlyValue) == 0)
                    .FirstOrDefault();
                if (surfaceButtonGesture != null)
                {
                    result = surfaceButtonGesture.Owner.Name;
                }

                return result;
            }

            /// <summary>
            /// Unlike the single-name lookup, this collects every matching owner. A name appears
            /// once per matching gesture, and an empty button name gives an empty list.
            /// </summary>
            static public IEnumerable<string> GetMacroNameCollectionForSurfaceButton(string surfaceButtonName, bool includeDisabled = true)
            {
                List<string> results = new List<string>();
                if (string.IsNullOrEmpty(surfaceButtonName)) return results;
                
                IEnumerable<Gesture> surfaceButtonGestures = ConfigurationManager.Gestures
                    .Where(gesture => (includeDisabled || gesture.IsEnabled) && gesture.Type == GestureType.Surface && string.Compare(surfaceButtonName, gesture.UserFriendlyValue) == 0);

                if(surfaceButtonGestures != null)
                {
                    foreach(Gesture gesture in surfaceButtonGestures)
                    {
                        results.Add(gesture.Owner.Name);
                    }
                }

                return results;
            }

            /// <summary>
            /// The return value is 1 when a recording was completed or cancelled, 0 on a learn
            /// error or an empty value, and otherwise the number of stored gestures triggered.
            /// </summary>
            static private int TryTriggerGestures(Gesture gesture)
            {
                int result = 0;

                // If any of the four recording flags is set, the gesture is learned instead of
                // fired.
                if (ConfigurationManager.TransportController.IsRecordingPrimaryGesture ||
                    ConfigurationManager.TransportController.IsRecordingSecondaryGesture ||
                    ConfigurationManager.TransportController.IsRecordingAlternateGesture ||
                    ConfigurationManager.TransportController.IsRecordingSecondAlternateGesture)
                {
                    // learn keyboard, no gesture(s) processed...
                    ConfigurationManager.TransportController.IsHitTestVisible = true;
                    // For a non-bindable keyboard gesture other than Escape, the recording slot is
                    // flagged with an error and recording continues. Escape, or a non-bindable
                    // gesture of another type, cancels every recording and returns 1.
                    if (ConfigurationManager.IsNonBindableGesture(gesture))
                    {
                        // Built through the same constructor as incoming gestures, so the two
                        // Values compare like for like; the comparison is case-sensitive.
                        Gesture escGesture = new Gesture(GestureType.Keyboard, Key.Escape.ToString());
                        if (gesture.Type == escGesture.Type && string.Compare(gesture.Value, escGesture.Value) != 0)
                        {
                            // If several recording flags are set, only the first in this order is
                            // flagged: alternate, primary, second alternate, secondary. This order
                            // differs from the one used for assignment below.
                            if (ConfigurationManager.TransportController.IsRecordingAlternateGesture)
                            {
                                ConfigurationManager.TransportController.HasAlternateLearnError = true;
                            }
                            else if (ConfigurationManager.TransportController.IsRecordingPrimaryGesture)
                            {
                                ConfigurationManager.TransportController.HasPrimaryLearnError = true;
                            }
                            else if (ConfigurationManager.TransportController.IsRecordingSecondAlternateGesture)
                            {
                                ConfigurationManager.TransportController.HasSecondAlternateLearnError = true;
                            }
                            else if (ConfigurationManager.TransportController.IsRecordingSecondaryGesture)
                            {
                                ConfigurationManager.TransportController.HasSecondaryLearnError = true;
                            }
                        }
                        else
                        {
                            ConfigurationManager.TransportController.IsRecordingPrimaryGesture = false;
                            ConfigurationManager.TransportController.IsRecordingSecondaryGesture = false;
                            ConfigurationManager.TransportController.IsRecordingAlternateGesture = false;
                            ConfigurationManager.TransportController.IsRecordingSecondAlternateGesture = false;

                            ConfigurationManager.UpdateTransportControls();
                            result = 1;
                        }
                    }
                    else
                    {
                        // assign the gesture to the selected macros...
                        foreach (MacroController currentSelection in ConfigurationManager.SelectedItems)
                        {
                            if (currentSelection.Type == ElementType.Macro)
                            {
                                if (ConfigurationManager.TransportController.IsRecordingSecondAlternateGesture)
                                {
                                    currentSelection.SetSecondAlternateGesture(gesture);
                                }
                                else if (ConfigurationManager.TransportController.IsRecordingAlternateGesture)
                                {
                                    currentSelection.SetAlternateGesture(gesture);
                                }
                                else if (ConfigurationManager.TransportController.IsRecordingSecondaryGesture)
                                {
                                    currentSelection.SetSecondaryGesture(gesture);
                                }
                                else
                                {
                                    currentSelection.SetPrimaryGesture(gesture);
                                }
                            }
                        }

                        // Clearing all four flags ends learning after a single gesture.
                        ConfigurationManager.TransportController.IsRecordingPrimaryGesture = false;
                        ConfigurationManager.TransportController.IsRecordingSecondaryGesture = false;
                        ConfigurationManager.TransportController.IsRecordingAlternateGesture = false;
                        ConfigurationManager.TransportController.IsRecordingSecondAlternateGesture = false;

                        ConfigurationManager.Save(false);
                        // The gesture list is re-sorted after new values are assigned, because the
                        // search path binary-searches it.
                        ConfigurationManager.SortGestures();
                        ConfigurationManager.UpdateConflicts();
                        ConfigurationManager.UpdateTransportControls();
                        result = 1;
                    }
                }
                else
                {
                    // find and fire gestures...
                    if (string.IsNullOrEmpty(gesture.Value)) return 0;

                    // With an empty list maxIndex is -1, the loop never runs, and the result is 0.
                    int minIndex = 0, maxIndex = ConfigurationManager.Gestures.Count - 1, currentIndex;
                    List<Gesture> gesturesToTrigger = new List<Gesture>();

                    Gesture gestureAtIndex;
                    int comparisonResult;
                    double increment;
                    while (minIndex <= maxIndex)
                    {
                        increment = (minIndex + maxIndex) / 2.0;
                        // The midpoint rounds away from zero, for example 0..3 gives 1.5, which
                        // becomes 2. The search still ends because each step moves a bound past
                        // currentIndex.
                        currentIndex = (int)Math.Round(increment, MidpointRounding.AwayFromZero);
                        gestureAtIndex = ConfigurationManager.Gestures[currentIndex];
                        // This uses the same ordinal, case-insensitive order that the list must be
                        // sorted by. If the orders differ, present matches can be missed.
                        comparisonResult = string.Compare(gesture.Value, gestureAtIndex.Value, StringComparison.OrdinalIgnoreCase);
                        if (comparisonResult < 0) // item is less than the current index...
                        {
                            maxIndex = currentIndex - 1;
                        }
                        else if (comparisonResult > 0) // item is greater than the current index...
                        {
                            minIndex = currentIndex + 1;
                        }
                        else if (comparisonResult == 0) // foundit, pick any repeats above and below in the list...
                        {
                            // set repeat...
                            gestureAtIndex.IsRepeat = gesture.IsRepeat;
                            // IsRepeat was set on the shared stored gesture itself, so it persists
                            // until the next match overwrites it.
                            gesturesToTrigger.Add(gestureAtIndex); // at least one macro has this gesture

                            // we need to check items above or below in the sorted list
                            // as we can have multiple macros with the same gesture...
                            // also need to respect the macros gesture grouping...
                            // test lower portion of the list...
                            for (int i = currentIndex - 1; i >= minIndex; i--)
                            {
                                gestureAtIndex = ConfigurationManager.Gestures[i];
                                comparisonResult = string.Compare(gesture.UserFriendlyValue, gestureAtIndex.UserFriendlyValue, StringComparison.OrdinalIgnoreCase);
                                if (comparisonResult != 0) break; // not in a macro group...
                                // set repeat...
                                gestureAtIndex.IsRepeat = gesture.IsRepeat;
                                gesturesToTrigger.Add(gestureAtIndex);
                            }

                            // test upper portion of the list...
                            for (int i = currentIndex + 1; i <= maxIndex; i++)
                            {
                                gestureAtIndex = ConfigurationManager.Gestures[i];
                                comparisonResult = string.Compare(gesture.UserFriendlyValue, gestureAtIndex.UserFriendlyValue, StringComparison.OrdinalIgnoreCase);
                                if (comparisonResult != 0) break; // not in a macro group...
                                // set repeat...
                                gestureAtIndex.IsRepeat = gesture.IsRepeat;
                                gesturesToTrigger.Add(gestureAtIndex);
                            }

                            // One contiguous run of equal entries is all that can match, so the
                            // search stops after collecting it.
                            break; // there is no point in going any further into the list
                        }
                    }

                    if (gesturesToTrigger.Count > 0) // at least one macro has a match for the gesture
                    {
                        // Trigger order is the found entry first, then the lower neighbours going
                        // down, then the upper ones going up.
                        foreach (Gesture g in gesturesToTrigger)
                        {
                            g.Trigger();
                        }

                        // if the macroController is playing then update the control status
                        if (ConfigurationManager.SelectedItems.Count > 0)
                        {
                            // Transport controls are refreshed at most once, and only if some
                            // selected controller is now playing.
                            foreach (MacroController currentController in ConfigurationManager.SelectedItems)
                            {
                                if (currentController.IsPlaying)
                                {
                                    ConfigurationManager.UpdateTransportControls();
                                    break;
                                }
                            }
                        }

                    }

                    // This is the count of gestures triggered, including every macro sharing the
                    // gesture.
                    result = gesturesToTrigger.Count;
                }

                // The null check avoids raising the event when it has no handlers.
                if (TriggerGestureFired != null)
                {
                    TriggerGestureFired(null, EventArgs.Empty);
                }

                return result;
            }

            /// <summary>
            /// Only recomputes gesture conflicts; it does not re-sort or save.
            /// </summary>
            static public void UpdateStates()
            {
                ConfigurationManager.UpdateConflicts();
            }
        }
    }

    /// <summary>
    /// Manager of a list of macro events, with a global enable switch, event registration, and
    /// triggering by sender with optional logging.
    /// </summary>
    public interface IMacroManagerComponent
    {
        string Name { get; }

        bool GloballyEnabled { get; set; }

        IList<IMacroEventComponent> MacroEvents { get; }

        void RemoveAllEvents();

        void RegisterEvent(IMacroEventComponent eventComponent);
        bool UnregisterEvent(IMacroEventComponent eventComponent);
        bool TriggerEvent(IMacroEventComponent eventComponent, string sender, bool isLogged = true);
    }

    /// <summary>
    /// A triggerable macro event, identified by a Guid, that can be disabled and reports through
    /// Execute whether it ran.
    /// </summary>
    public interface IMacroEventComponent
    {
        Guid ID { set; get; }

        bool IsEnabled { get; set; }

        bool Execute();

        int MinimumDelayBetweenTriggers { get; set; }
    }
}

namespace Components.UI.Macros.Input
{
    /// <summary>
    /// Values are fixed explicitly, so reordering the members does not change their numbers.
    /// </summary>
    public enum ConditionComparisonType
    {
        Greater_Than = 0,

        Greater_Than_Equals = 1,

        Less_Than = 2,

        Less_Than_Equals = 3,

        Equals = 4
    }
}
