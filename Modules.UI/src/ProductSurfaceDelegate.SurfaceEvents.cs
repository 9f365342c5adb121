/*
 * Turns hardware control-surface events into application state: surface connect and disconnect,
 * bank changes, select-input and record/replay button presses, and macro deletion. Each handler
 * either pushes state back to the surfaces (cached shortcut states, procamp/matte bitmasks, LCD
 * labels) or resolves a pressed button index into a source or clip name and triggers a shortcut.
 * The shared data are the lookup dictionaries keyed by SurfaceBank (product, surface, row, bank),
 * whose lists map button positions to source names. Other shared state is the _connectedSurfaces
 * and _connectedSurfacesByName collections, the per-surface state cache, and
 * dictGeminiBankPerStripe with the static global bank. Surfaces whose names contain _gemini take
 * separate paths with per-strip banks, LCD panel layouts and delayed switcher notifications, and
 * connections reported before initialization are only queued.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.LiveStory;
using Components.UI.Macros;
using Components.UI.RemoteStreaming;
using Components.UI.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using FrameWork.Debug.CLR;
using Framework.UI;
using Modules.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using ControlSurfaceLCDPanels = Components.UI.Services.Services.ControlSurfaceLCDPanels;

namespace Modules.UI
{
    public partial class ProductSurfaceDelegate
    {

        /// <summary>
        /// in 'CS8K' and 'TC50' products, there are some of 'ProcAmp' and 'Live Matte' buttons on control surfaces in 'available inputs' row.
        /// these buttons are able to enable/disable 'ProcAmp' and 'Live Matte' for their 'source'.
        /// this method is going to update the state of buttons on control surfaces every time they are connected and every time controls surface 'input row' changes (eg. go next)
        /// </summary>
        protected void SetProcampAndLiveMatteEnableStates(SurfaceBank? restrictToSurfaceBank = null)
        {
            // When no lookup table has been loaded there is nothing to map, so no state is sent.
            if (_lookupDictionary != null)
            {
                // Surfaces are taken from the table keys, but any that is not currently connected
                // is skipped, so state goes only to hardware that is present.
                foreach (string surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                {
                    if (!_connectedSurfaces.Contains(surface))
                        continue;

                    // Makes sure a connected surface has a cache entry; this method only creates
                    // it and does not write into it.
                    if (this._surfaceStateCache.ContainsKey(surface) == false)
                        this._surfaceStateCache[surface] = new Dictionary<string, int>();

                    // Banks are gathered across all keys, not only this surface's, so some
                    // surface/bank pairs have no entry; the ContainsKey check below drops those.
                    foreach (int bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                    {
                        // The row is fixed to "main", so only main-row buttons get procamp and
                        // matte states.
                        SurfaceBank surfaceBank = new SurfaceBank(_currentProduct, surface, "main", bank);
                        // With a restriction only that single surface/bank pair is refreshed; with
                        // null every connected pair is.
                        if (restrictToSurfaceBank.HasValue && restrictToSurfaceBank != surfaceBank)
                            continue;

                        int procampValueForBank = 0;
                        int livematteValueForBank = 0;

                        if (_lookupDictionary.ContainsKey(surfaceBank))
                        {
                            // The mask computation and the sends are handed to
                            // NetUtilities.BeginInvokeIfNecessary as a delegate; the counters and
                            // the loop values it reads are declared inside the loop body, so each
                            // delegate works on its own copies.
                            NetUtilities.BeginInvokeIfNecessary(() =>
                            {
                                const int powerBase = 2;

                                // Button position i contributes bit i when its column's feature is
                                // enabled. For example, enabled columns at positions 0 and 2 give
                                // 1 + 4 = 5, and a surface decodes that to light buttons 1 and 3.
                                for (int i = 0; i < _lookupDictionary[surfaceBank].Count; i++)
                                {
                                    string columnName = _lookupDictionary[surfaceBank][i];
                                    var column = Components.UI.Switcher.ColumnList.GetColumnList().GetColumnByName(columnName);
                                    // A name with no matching column, or a column without an
                                    // input, leaves its bit at 0.
                                    if (column != null && column.Input != null)
                                    {
                                        procampValueForBank += (column.Input.Procamp.IsUiEnabled) ? (int)Math.Pow(powerBase, i) : 0;
                                        livematteValueForBank += (column.Input.Matte.IsUiEnabled) ? (int)Math.Pow(powerBase, i) : 0;
                                    }
                                }

                                // The shortcut name has the form
                                // "<surface>_bank<bank>_toggle_procamp"; for surface X and bank 2
                                // it is "X_bank2_toggle_procamp".
                                string procAmpShortcutName = string.Format("{0}_bank{1}_{2}", surface, bank.ToString(), "toggle_procamp");
                                m_shortKuts.SetState(procAmpShortcutName, procampValueForBank);

                                string livematteShortcutname = string.Format("{0}_bank{1}_{2}", surface, bank.ToString(), "toggle_livematte");
                                m_shortKuts.SetState(livematteShortcutname, livematteValueForBank);
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// called when a new control surface is connected to system.
        /// this method creates an entry for the given surface if not present in '_connectedSurfaces' list, and
        /// places its corresponding cached states from '_surfaceStateCache' dictionary if present
        /// </summary>
        /// <param name="newSurface">surface name</param>
        /// <param name="forceRefreshState">re-sends the cached states even if the surface is already known</param>
        private void HandleSurfaceConnected(string newSurface, bool forceRefreshState = false)
        {
            // Before initialization the raw name is only queued in _startupConnectedSurfaces; none
            // of the state below is touched.
            if (_IsInitialized == false)
            {
                _startupConnectedSurfaces.Add(newSurface);
                return;
            }
            // _connectedSurfacesByName keeps the name as reported, while _connectedSurfaces holds
            // the translated name that the lookup tables use.
            _connectedSurfacesByName.Add(newSurface);
            var surfaceName = newSurface;
            // Names without a translation entry are used unchanged.
            if (_surfaceNameTranslations.ContainsKey(surfaceName)) surfaceName = _surfaceNameTranslations[surfaceName];

            // The state replay runs for a surface seen for the first time, or again for a known
            // one when the caller forces a refresh.
            if (!_connectedSurfaces.Contains(surfaceName) || forceRefreshState)
            {
                // Only a first connection registers the surface and builds its LCD layout; a
                // forced refresh goes straight to the replay.
                if (!_connectedSurfaces.Contains(surfaceName))
                {
                    _connectedSurfaces.Add(surfaceName);
                    DebugOut.FrameworkDebugOutput(surfaceName + "connected", "UISURF");


                    if (surfaceName.Contains(_gemini))
                    {
                        // The _geminiJR name gets a layout built with (2, 2) and the "geminijr"
                        // format, and any other name containing _gemini gets (4, 3). Entries are
                        // keyed by translated name and are later read by PrepareMacroSurfaceNames
                        // and ShowSelectedInputs.
                        _cSLCDPanelsPerGeminiType[surfaceName] = ControlsHelper.FastEquals(surfaceName, _geminiJR) ? new ControlSurfaceLCDPanels(2, 2, "panel{0}_row{1}_geminijr") : new ControlSurfaceLCDPanels(4, 3, "panel{0}_row{1}_gemini");
                        GeminiConnected = true;
                    }
                }

                // The new dictionary is replaced by TryGetValue's out value; on a miss states
                // becomes null and the replay loop is skipped.
                Dictionary<string, int> states = new Dictionary<string, int>();
                if (_surfaceStateCache.TryGetValue(surfaceName, out states))
                {
                    // Iterates a copy of the cached states, so the loop enumerates a snapshot even
                    // if the cache changes while SetState runs.
                    foreach (var state in new Dictionary<string, int>(states))
                        m_shortKuts.SetState(state.Key, state.Value);
                }
                // Runs after the cached replay, so freshly computed masks for every connected
                // surface follow any cached values for the same shortcuts.
                SetProcampAndLiveMatteEnableStates();
            }

            // The connected flags are matched against the reported name, not the translated one,
            // and only the first matching entry is set.
            if (surfaceName.Contains(_gemini))
            {
                if (gemini26.SurfaceName.Equals(newSurface)) gemini26.Connected = true;
                else if (gemini23.SurfaceName.Equals(newSurface)) gemini23.Connected = true;
                else if (gemini.SurfaceName.Equals(newSurface)) { gemini.Connected = true; }
                else if (geminijr.SurfaceName.Equals(newSurface)) geminijr.Connected = true;
            }
            // Every connection of a name containing _gemini, repeats and forced refreshes
            // included, rebuilds macro names, resets, and after a 555 ms delay tells the switcher
            // MAINONLY from a continuation task.
            if (surfaceName.Contains(_gemini))
            {
                PrepareMacroSurfaceNames();
                ResetGemini();

                Task.Delay(555).ContinueWith((_) =>
                {
                    Components.UI.Switcher.Switcher.GeminiConnect(Components.UI.Switcher.GeminiEventArgs.Geminis.MAINONLY);
                });
            }
        }

        /// <summary>
        /// Returns the highest bank from 1 to 3 that has a "strip1" lookup entry for the connected
        /// surface type, or -1 when no qualifying surface is connected. OnSurfaceBankChanged uses
        /// this as the upper limit, so -1 rejects every bank of 0 or more.
        /// </summary>
        private int GetGeminiBanksAllowed4ConnectedSurface()
        {
            int banks2show = -1;

            // geminijr takes precedence over gemini26; if only gemini23 or gemini are connected,
            // gemType stays empty and the result is -1.
            string gemType = geminijr.Connected ? _geminiJR :
                             gemini26.Connected ? _gemini : string.Empty;
            if (!string.IsNullOrEmpty(gemType))
            {
                
                // All three banks are checked and the last hit wins, so gaps are allowed: entries
                // for banks 1 and 3 give 3.
                foreach (int b in Enumerable.Range(1, 3))
                {
                    SurfaceBank SBTocheck = new SurfaceBank(_currentProduct, gemType, "strip1", b);
                    List<string> inputs;
                    if (_lookupDictionary.TryGetValue(SBTocheck, out inputs))
                    {
                        banks2show = b;
                    }
                }
            }

            return banks2show;

        }

        /// <summary>
        /// Does nothing unless GeminiConnected is set. For each LCD layout it reads bank 1 of the
        /// fifth row type from the default lookup table. For each stripe prefix and each input
        /// position it then adds the name stripe + _cS_PROG_row + (position + 1) under the key
        /// "&lt;surface&gt;|&lt;stripe&gt;".
        /// </summary>
        private void PrepareMacroSurfaceNames()
        {
            if (GeminiConnected)
            {
                foreach (KeyValuePair<string, ControlSurfaceLCDPanels> CSLCDPanelsPerGemini in _cSLCDPanelsPerGeminiType)
                {
                    // Skip(4).First() requires _rowTypes to hold at least five entries and throws
                    // InvalidOperationException otherwise.
                    SurfaceBank surfaceBank = new SurfaceBank(_currentProduct, CSLCDPanelsPerGemini.Key, _rowTypes.Skip(4).First(), 1);
                    List<string> inputs;
                    // Reads _defLookupDictionary rather than _lookupDictionary, so the names
                    // follow the default input layout.
                    if (_defLookupDictionary.TryGetValue(surfaceBank, out inputs))
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var stripe in _stripes_prefix)
                        {
                            foreach (var s in inputs.Select((x, i) => new { value = x, Index = i }))
                            {
                                // Positions are 1-based in the name: with three inputs a stripe
                                // gets suffixes 1, 2 and 3 after _cS_PROG_row.
                                sb.Append(stripe).Append(_cS_PROG_row).Append(s.Index + 1);
                                m_GeminiMacroNamesPerGeminiTypePIPEdStripe.AddOrUpdateList(CSLCDPanelsPerGemini.Key + "|" + stripe, sb.ToString());
                                // Resetting the builder keeps each appended name separate from the
                                // previous one.
                                sb.Length = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the surface from both connection collections, clears the per-model connected
        /// flag, and withdraws the switcher connection when appropriate.
        /// </summary>
        private void HandleSurfaceDisconnected(string oldSurface)
        {
            string surfaceName = oldSurface;
            
            // Names are translated the same way as on connect, so the translated name removed here
            // matches the one added there.
            if (_surfaceNameTranslations.ContainsKey(surfaceName))
            {
                surfaceName = _surfaceNameTranslations[surfaceName];
                DebugOut.FrameworkDebugOutput(surfaceName + "disconnected", "UISURF");

            }
            _connectedSurfaces.Remove(surfaceName);

            // As on connect, the per-model flags are matched against the reported name.
            if (gemini26.SurfaceName.Equals(oldSurface)) { gemini26.Connected = false; }
            else if (gemini23.SurfaceName.Equals(oldSurface)) { gemini23.Connected = false; }
            else if (gemini.SurfaceName.Equals(oldSurface)) { gemini.Connected = false; }
            else if (geminijr.SurfaceName.Equals(oldSurface)) { geminijr.Connected = false; }

            _connectedSurfacesByName.Remove(oldSurface);
            // The switcher is told NONE only when the surface named exactly _gemini is absent and
            // the departing name contains _gemini; for example, the jr surface leaving while the
            // main one stays keeps GeminiConnected true.
            if (!_connectedSurfaces.Contains(_gemini) && surfaceName.Contains(_gemini))
            {
                GeminiConnected = false;
                Components.UI.Switcher.Switcher.GeminiConnect(Components.UI.Switcher.GeminiEventArgs.Geminis.NONE);
            }
        }

        private void OnSurfaceConnected(object sender, ShortcutEventArgs e)
        {
            // The shortcut payload is read as the surface name; a non-string payload becomes null.
            HandleSurfaceConnected(e.Value as string);
        }

        private void OnSurfaceDisconnected(object sender, ShortcutEventArgs e)
        {
            HandleSurfaceDisconnected(e.Value as string);
        }

        private void OnSurfaceBankChanged(object sender, ShortcutEventArgs e)
        {
            // Unboxing cast: the payload must be a boxed int.
            int bank = (int)e.Value;
            // Presses above the highest bank with a strip1 entry are ignored before any state or
            // LCD change.
            int geminiBanksAllowed4SurfaceConnected = GetGeminiBanksAllowed4ConnectedSurface();
            if (bank > geminiBanksAllowed4SurfaceConnected)
                return;

            //if ctrl and alt keys are pressed we change the bank only for the gemini strip
            if (Components.UI.Switcher.Entities.Versioning.GeminiIndividualStripSupport && (_cS.Ctrl && _cS.Alt))
            {
                // The strip is identified from which of the four strip bank shortcuts fired; any
                // other name leaves gemStrip empty and the lookup uses an empty key.
                string gemStrip = String.Empty;
                if (e.ShortcutName.FastEquals("strip1_switcher_surface_bank")) gemStrip = "strip1";
                else if (e.ShortcutName.FastEquals("strip2_switcher_surface_bank")) gemStrip = "strip2";
                else if (e.ShortcutName.FastEquals("strip3_switcher_surface_bank")) gemStrip = "strip3";
                else if (e.ShortcutName.FastEquals("strip4_switcher_surface_bank")) gemStrip = "strip4";

                GeminiSurfaceBankPerStripe gs = null;
                if (dictGeminiBankPerStripe.TryGetValue(gemStrip, out gs))
                {
                    // Per-strip bank cycle: a strip on the global bank moves to the pressed bank;
                    // a strip already on a bank moves to a different pressed bank, or back to
                    // global when the same bank is pressed again. Example: on bank 2, pressing 2
                    // returns to global, pressing 3 selects 3.
                    if (gs.IsGlobalBank)
                    {
                        gs.StripeBank = bank;
                        gs.IsGlobalBank = false;
                        m_shortKuts.SetState(e.ShortcutName, bank);
                        // The strip's bank and global flag are persisted as session attributes
                        // "<strip>_bank" and "<strip>_is_global_bank".
                        SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_bank", bank.ToString(), false);
                        SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_is_global_bank", false.ToString(), false);
                    }
                    else
                    {
                        // A null state means no bank has been recorded for this shortcut yet, so
                        // it is treated as a fresh selection.
                        object o = m_shortKuts.GetState(e.ShortcutName);
                        if (o is null)
                        {
                            gs.StripeBank = bank;
                            gs.IsGlobalBank = false;
                            m_shortKuts.SetState(e.ShortcutName, bank);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_bank", bank.ToString(), false);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_is_global_bank", false.ToString(), false);

                        }
                        else if ((int)o == bank) //cycling between global and bank
                        {
                            // Returning to global copies the current static GlobalBank into the
                            // strip and sets shortcut state 0, which marks the strip as following
                            // the global bank.
                            gs.StripeBank = GeminiSurfaceBankPerStripe.GlobalBank;
                            gs.IsGlobalBank = true;
                            m_shortKuts.SetState(e.ShortcutName, 0);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_bank", GeminiSurfaceBankPerStripe.GlobalBank.ToString(), false);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_is_global_bank", true.ToString(), false);
                        }
                        else
                        {
                            gs.StripeBank = bank;
                            gs.IsGlobalBank = false;
                            m_shortKuts.SetState(e.ShortcutName, bank);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_bank", bank.ToString(), false);
                            SessionHandler.GetSessionHandler().SetAttribute(gemStrip + "_is_global_bank", false.ToString(), false);
                        }
                    }
                }
            }
            else //no alts are pressed, so change the global bank for the gemini surface
            {
                // Bank 3 is blocked only when the current product is listed in
                // _productsWithNoGeminiBank3Surface, some reported surface name contains _gemini,
                // and "CS-gemini_Jr" is not among the reported names. For example, a listed
                // product with only the main surface connected ignores bank 3, while adding the jr
                // surface allows it.
                bool setIsBlocked = false;
                if (bank == 3)
                {
                    if (_productsWithNoGeminiBank3Surface.Count > 0 && _productsWithNoGeminiBank3Surface.Contains(_currentProduct))
                    {
                        if (_connectedSurfacesByName.Count > 0 && _connectedSurfacesByName.Any(gemi => gemi.Contains(_gemini)))
                        {
                            if (_connectedSurfacesByName.Contains("CS-gemini_Jr"))
                            {
                                setIsBlocked = false;
                            }
                            else
                            {
                                setIsBlocked = true;
                            }
                        }
                    }
                }

                if (setIsBlocked) return; //if bank3 is not supported in current product, with connected gemini, return

                // GlobalBank is static, so it applies at once to every strip whose IsGlobalBank is
                // true.
                GeminiSurfaceBankPerStripe.GlobalBank = bank;
                m_shortKuts.SetState("switcher_surface_bank", bank);
            }

            // Reached from both branches unless an early return happened, so LCD labels and lit
            // states always follow an accepted bank change.
            SendSourcesToLcds();
            SetGeminiSwitcherSourcesLitStates();
        }

        private void OnSurfaceMacroStateChanged(object sender, FeedbackEventArgs e)
        {
            // Only a non-empty string payload is handled.
            if (e.Value != null && e.Value is string && !string.IsNullOrEmpty((string)e.Value))
            {
                // There is macro on PVWLabel, if Gemini surface0 is disconnected/re-connected, we did not re-send the macro list containing PVW tally => no PVW display anymore
                if (_cS.Macro || _cS.MacroJr)
                {
                    // The LCD macro resend is deferred by 55 ms instead of being sent inline.
                    DeferSendUIMacroNamesToGeminiLCDs.Defer(TimeSpan.FromMilliseconds(55));
                }

                string macros = (e.Value.ToString()).Trim('|');
                macros.Split('|').ForEach(macroName =>
                {
                });
            }
        }

        private void OnSurfaceDeleteMacroChanged(object sender, ShortcutEventArgs e)
        {
            // Direct cast: the payload must be a string or null; null or empty does nothing.
            string gestureKey = (string)e.Value;
            if (!string.IsNullOrEmpty(gestureKey))
            {
                // The gesture key is mapped to a macro name first; an empty result means no macro
                // is bound to that button.
                string macroName = Components.UI.Macros.Macros.InputHandler.GetMacroNameForSurfaceButton(gestureKey, false);
                if (!string.IsNullOrEmpty(macroName))
                {
                    bool cleared = Components.UI.Macros.Macros.InputHandler.TryClearGestureAssignment(macroName, gestureKey);
                    if (cleared)
                    {
                        // States are refreshed only when an assignment was actually cleared.
                        Components.UI.Macros.Macros.InputHandler.UpdateStates();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless GeminiConnected is set. It reloads both selected inputs from the
        /// session into the fields that OnSelectInputChanged reads. The main layout is blanked,
        /// then strip 2 is shown for input 1 and strip 4 for input 2; the jr layout is blanked and
        /// shows only strip 2 for input 1.
        /// </summary>
        private void ShowSelectedInputs()
        {
            if (!GeminiConnected) return;

            _selected_input_1 = SessionHandler.GetSessionHandler().GetAttribute(_get_selected_input_1);
            _selected_input_2 = SessionHandler.GetSessionHandler().GetAttribute(_get_selected_input_2);

            ControlSurfaceLCDPanels cSLCDPane;
            if (_cSLCDPanelsPerGeminiType.TryGetValue(_gemini, out cSLCDPane))
            {
                cSLCDPane.BlankAllLCDs();

                ShowSelectInputs(cSLCDPane, _selected_input_1, "gemini_bank_strip2_dskrow_select_input", "strip2_dskrow");
                ShowSelectInputs(cSLCDPane, _selected_input_2, "gemini_bank_strip4_dskrow_select_input", "strip4_dskrow");
            }
            if (_cSLCDPanelsPerGeminiType.TryGetValue(_geminiJR, out cSLCDPane))
            {
                cSLCDPane.BlankAllLCDs();
                ShowSelectInputs(cSLCDPane, _selected_input_1, "gemini_bank_strip2_dskrow_select_input", "strip2_dskrow");
            }
        }


        private void ShowSelectInputs(ControlSurfaceLCDPanels ControlSurfaceLCDPane, String selected_input, String strip_dskrow_select_input, String strip_dskrow)
        {
            // The only digit in the shortcut names passed by ShowSelectedInputs is the strip's,
            // and the result is used as the strip number for filling and sending that strip's
            // LCDs.
            var temp = ControlsHelper.ExtractNumbersAsInt(strip_dskrow_select_input); // stripNr
            // With no selection the strip shows its current bank's sources with state -1;
            // otherwise the first bank from 1 to 3 whose list contains the selection is shown,
            // with the state set to that index.
            if (string.IsNullOrEmpty(selected_input))
            {
                bool isSelInputSet = false;
                // The strip key is the text before the first underscore, for example "strip2" from
                // "strip2_dskrow".
                string[] splitted_dskrowlName = strip_dskrow.Split('_');
                GeminiSurfaceBankPerStripe gs = new GeminiSurfaceBankPerStripe();
                // A strip missing from dictGeminiBankPerStripe shows nothing, so its LCDs stay
                // blank after BlankAllLCDs.
                if (dictGeminiBankPerStripe.TryGetValue(splitted_dskrowlName.FirstOrDefault(), out gs))
                {
                    foreach (var b in Enumerable.Range(1, 3))
                    {
                        // GetGeminiLookupDictList returns one entry per connected surface starting
                        // with _gemini that has a list for this row and bank; only the first is
                        // used because of the break.
                        foreach (KeyValuePair<string, List<string>> GeminiLookupDictList in GetGeminiLookupDictList(strip_dskrow, b))
                        {
                            List<string> availableSources = GeminiLookupDictList.Value;

                            // This is an assignment inside the condition: isSelInputSet records
                            // whether b is the strip's current bank, and the outer check then
                            // stops the bank loop.
                            if (isSelInputSet = (gs.Bank == b))
                            {
                                m_shortKuts.SetState(strip_dskrow_select_input, -1);
                                // Each source id must resolve to a column through GetColumnById,
                                // since its CustomShortName is read directly.
                                ControlSurfaceLCDPane.FillByStripFromList(temp, availableSources.Select(src => Components.UI.Switcher.ColumnList.GetColumnList().GetColumnById(src).CustomShortName).ToList());
                                ControlSurfaceLCDPane.SendLCDStateForStrip(temp);
                                break;
                            }

                        }
                        if (isSelInputSet)
                        {
                            break;
                        }
                    }
                }

            }
            else
            {
                bool isInColumnList = false;
                foreach (var b in Enumerable.Range(1, 3))
                {
                    foreach (KeyValuePair<string, List<string>> GeminiLookupDictList in GetGeminiLookupDictList(strip_dskrow, b))
                    {

                        List<string> availableSources = GeminiLookupDictList.Value;
                        // Only the selected input is lowered, so it matches list entries stored in
                        // lower case; if no bank contains it nothing is sent.
                        isInColumnList = availableSources.Contains(selected_input.ToLower());
                        if (isInColumnList)
                        {
                            var index = availableSources.IndexOf(selected_input.ToLower());
                            m_shortKuts.SetState(strip_dskrow_select_input, index);
                            ControlSurfaceLCDPane.FillByStripFromList(temp, availableSources.Select(src => Components.UI.Switcher.ColumnList.GetColumnList().GetColumnById(src).CustomShortName).ToList());
                            ControlSurfaceLCDPane.SendLCDStateForStrip(temp);
                            break;
                        }

                    }

                    if (isInColumnList)
                    {
                        break;
                    }
                }
            }
        }

        private void OnSelectInputChanged(object sender, ShortcutEventArgs e)
        {
            string[] splittedShortkutName = e.ShortcutName.Split('_');

            // The payload must be an int or null, and it is used through .Value below, so a null
            // payload is not supported here.
            int? value = (int?)e.Value;
            // Any "2" in the shortcut name routes to input 1 and joystick layer 1; names without a
            // "2" (for example strip 4's) route to input 2 and layer 2.
            bool isForStrip2 = e.ShortcutName.Contains("2");
            string selecedInput = isForStrip2 ? _selected_input_1 : _selected_input_2;
            string shortkutMixerInput = "geminijoysticklayer" + (isForStrip2 ? "1_select_input" : "2_select_input");

            string shortkut = e.ShortcutName;
            int index = value.Value;
            // The gemini path rebuilds the strip row from the third and fourth underscore parts,
            // for example "strip2_dskrow" from "gemini_bank_strip2_dskrow_select_input".
            if (e.ShortcutName.StartsWith(_gemini))
            {
                bool bMixerInputChanged = false;
                StringBuilder sb = new StringBuilder().Append(splittedShortkutName.ElementAt(2)).Append("_").Append(splittedShortkutName.ElementAt(3));
                string[] splitted_dskrowlName = sb.ToString().Split('_');
                GeminiSurfaceBankPerStripe gs = new GeminiSurfaceBankPerStripe();
                //if select input is not set, use current bank for stripe
                if (string.IsNullOrEmpty(selecedInput))
                {
                    // Without a selection the strip's current bank is used; with one, gs stays a
                    // fresh instance because banks 1 to 3 are searched instead.
                    dictGeminiBankPerStripe.TryGetValue(splitted_dskrowlName.FirstOrDefault(), out gs);
                }

                foreach (var b in Enumerable.Range(1, 3))
                {
                    // Without a selection every iteration uses the same bank, so at most that bank
                    // is tried three times.
                    int bank = (string.IsNullOrEmpty(selecedInput)) ? gs.Bank : b;

                    foreach (KeyValuePair<string, List<string>> GeminiLookupDictList in GetGeminiLookupDictList(sb.ToString(), bank))
                    {
                        List<string> availableSources = GeminiLookupDictList.Value;

                        // An index outside this surface's source list skips that list.
                        if (value.Value >= 0 && value.Value < availableSources.Count)
                        {
                            // Without a selection the pressed source becomes the layer's input. It
                            // is triggered, stored in the session, and once all presets are loaded
                            // the pressed shortcut's state is set to the index after 555 ms.
                            if (string.IsNullOrEmpty(selecedInput)) // to make Gemini select input always available on switcher
                            {
                                string newSelectedInput = availableSources[value.Value];
                                m_shortKuts.TriggerShortcut(shortkutMixerInput, newSelectedInput);
                                if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
                                {
                                    Task.Delay(555).ContinueWith((x) =>
                                    {
                                        m_shortKuts.SetState(shortkut, index);
                                    });
                                }
                                SessionHandler.GetSessionHandler().SetAttribute(shortkutMixerInput, newSelectedInput, false);

                                bMixerInputChanged = true;
                                break;
                            }
                            else
                            {
                                // With a selection, only a bank whose list contains the current
                                // selection is acted on; otherwise break leaves this bank and the
                                // outer loop tries the next one.
                                bool isInColumnList = availableSources.Contains(selecedInput.ToLower());
                                if (isInColumnList)
                                {
                                    string newSelectedInput = availableSources[value.Value];


                                    // Pressing the source that is already selected clears it: an
                                    // empty input and index -1 are sent, and the delayed SetState
                                    // picks up the -1.
                                    if (selecedInput.Equals(newSelectedInput)) // toggle case - to make it work for both strips 
                                    {
                                        newSelectedInput = String.Empty;
                                        index = -1;
                                    }

                                    m_shortKuts.TriggerShortcut(shortkutMixerInput, newSelectedInput);
                                    if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
                                    {
                                        Task.Delay(555).ContinueWith((x) =>
                                        {
                                            m_shortKuts.SetState(shortkut, index);
                                        });
                                    }
                                    SessionHandler.GetSessionHandler().SetAttribute(shortkutMixerInput, newSelectedInput, false);

                                    bMixerInputChanged = true;
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (bMixerInputChanged)
                    {
                        break;
                    }
                }


            }
            else
            {
                Dictionary<string, List<string>> GeminiLookupDictList = new Dictionary<string, List<string>>();
                string surf = splittedShortkutName.FirstOrDefault();
                string rowType = e.ShortcutName; 
                // Non-gemini surfaces always use the "virtualinputs_dskrow" row; the surface is
                // the text before the first underscore.
                string actualRow = "virtualinputs_dskrow";
                int bnk = 1;
          
                // Alt selects bank 2, but names starting with tcs_a or tcs_b override this with 1
                // or 2 respectively.
                if (_cS.Alt) bnk = 2;

                //by default tcs_a has a bank1 and tcs_b has a bank2, no matter which alts are pressed
                if (rowType.StartsWith("tcs_a")) bnk = 1;
                else if (rowType.StartsWith("tcs_b")) bnk = 2;

                if (!string.IsNullOrEmpty(surf) && value.HasValue)
                {
                    SurfaceBank sb = new SurfaceBank(_currentProduct, surf, actualRow, bnk);
                    List<string> availableSources0 = null;
                    if (_lookupDictionary.TryGetValue(sb, out availableSources0))
                    {
                        GeminiLookupDictList[surf] = availableSources0;
                        // Only the upper bound is checked here; an index past the list end does
                        // nothing.
                        if (value.Value < GeminiLookupDictList[surf].Count)
                        {
                            string newSelectedInput = GeminiLookupDictList[surf][value.Value];
                            if (!string.IsNullOrEmpty(newSelectedInput))
                            {
                                // Toggle against the global "select_input" state: pressing the
                                // source already selected sends an empty input and index -1.
                                var get = m_shortKuts.GetState("select_input") as string;
                                if (get != null && ControlsHelper.FastEquals(get, newSelectedInput))  //toggle bit
                                {
                                    newSelectedInput = String.Empty;
                                    index = -1;
                                }
                                
                                m_shortKuts.TriggerShortcut("select_input", newSelectedInput);
                                // theValue captures the index after any toggle, so the delayed
                                // state matches what was triggered.
                                int? theValue = index;
                                if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
                                {
                                    Task.Delay(555).ContinueWith((x) =>
                                    {
                                        // After 555 ms the surface-specific select state is set;
                                        // tcs_a and tcs_b exclude each other by setting the other
                                        // one to 255, and any other name sets both the tc1l and
                                        // cs8000 states.
                                        if (shortkut.Equals("cs450_select_input"))
                                        {
                                            m_shortKuts.SetState("cs450_select_input", theValue.Value);
                                        }
                                        else
                                        if (shortkut.Equals("cs850_select_input"))
                                        {
                                            m_shortKuts.SetState("cs850_select_input", theValue.Value);
                                        }
                                        else
                                        if (shortkut.Equals("tcs_a_select_input")) //pressing either a or b clears the other one
                                        {
                                            m_shortKuts.SetState("tcs_a_select_input", theValue.Value);
                                            m_shortKuts.SetState("tcs_b_select_input", 255);
                                        }
                                        else if (shortkut.Equals("tcs_b_select_input"))
                                        {
                                            m_shortKuts.SetState("tcs_a_select_input", 255);
                                            m_shortKuts.SetState("tcs_b_select_input", theValue.Value);
                                        }
                                        else
                                        {
                                            m_shortKuts.SetState("tc1l_select_input", theValue.Value);
                                            m_shortKuts.SetState("cs8000_select_input", theValue.Value);
                                        }    
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts playback of a clip chosen by button index by triggering "record_replay_cs" with
        /// "name:&lt;clip&gt;|replay:true", plus "|dur_factor:2" when the shortcut name ends with
        /// "_x2dur". For example, clip c with the suffix gives "name:c|replay:true|dur_factor:2".
        /// </summary>
        private void OnRecordReplayAddPlayChanged(object sender, ShortcutEventArgs e)
        {
            string[] splittedShortkutName = e.ShortcutName.Split('_');
            int? value = (int?)e.Value;
            if(value.HasValue == false) return;

            bool SetDuractionx2 = e.ShortcutName.EndsWith("_x2dur") ? true : false;

            string shortkutRecordReplay = "record_replay_cs";

            if (e.ShortcutName.StartsWith(_gemini))
            {
                bool bMixerInputChanged = false;
                // On the gemini path the row key is only the third underscore part of the shortcut
                // name.
                StringBuilder sb = new StringBuilder().Append(splittedShortkutName.ElementAt(2));
                // The first bank from 1 to 3 where any connected gemini surface has an in-range
                // index wins, and its clip name is sent unchanged.
                foreach (var b in Enumerable.Range(1, 3))
                {
                    int bank = b;

                    foreach (KeyValuePair<string, List<string>> GeminiLookupDictList in GetGeminiLookupDictList(sb.ToString(), bank))
                    {
                        List<string> availableSources = GeminiLookupDictList.Value;

                        if (value.Value >= 0 && value.Value < availableSources.Count)
                        {
                            string clipName = availableSources[value.Value];

                             if(SetDuractionx2)
                                 m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName + "|replay:true" + "|dur_factor:2");
                             else
                                 m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName + "|replay:true");

                            bMixerInputChanged = true;
                            break;
                        }
                    }
                    if (bMixerInputChanged)
                    {
                        break;
                    }
                }
            }
            else
            {
                Dictionary<string, List<string>> GeminiLookupDictList = new Dictionary<string, List<string>>();
                string surf = splittedShortkutName.FirstOrDefault();
                string actualRow = "main";
                // Non-gemini surfaces use the "main" row, with the bank taken from "bank1" or
                // "bank2" in the name; only tcs falls back to Alt (2) or 1, and other surfaces
                // without bank text do nothing.
                var Bank = e.ShortcutName.Contains("bank1") ? 1 : e.ShortcutName.Contains("bank2") ? 2 : (int?)null;
                if (surf.FastEquals("tcs") && Bank.HasValue == false)
                    Bank = _cS.Alt ? 2 : 1;
                if (!string.IsNullOrEmpty(surf) && value.HasValue && Bank.HasValue)
                {
                    SurfaceBank sb = new SurfaceBank(_currentProduct, surf, actualRow, Bank.Value);
                    List<string> availableSources0 = null;
                    if (_lookupDictionary.TryGetValue(sb, out availableSources0))
                    {
                        GeminiLookupDictList[surf] = availableSources0;
                        if (value.Value < GeminiLookupDictList[surf].Count)
                        {
                            string clipName = GeminiLookupDictList[surf][value.Value];
                            if (!string.IsNullOrEmpty(clipName))
                            {

                                // Clip names from the non-gemini path are upper-cased before
                                // sending, unlike the gemini path.
                                if (SetDuractionx2)
                                    m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName.ToUpper() + "|replay:true" + "|dur_factor:2");
                                else
                                    m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName.ToUpper() + "|replay:true");


                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same resolution as OnRecordReplayAddPlayChanged but sends "replay:false", and on
        /// non-gemini surfaces the bank always comes from Alt (2) or defaults to 1, whatever the
        /// shortcut name says.
        /// </summary>
        private void OnRecordReplayAddSelectChanged(object sender, ShortcutEventArgs e)
        {
            string[] splittedShortkutName = e.ShortcutName.Split('_');
            int? value = (int?)e.Value;
            if (value.HasValue == false) return;

            bool SetDuractionx2 = e.ShortcutName.EndsWith("_x2dur") ? true : false;

            string shortkutRecordReplay = "record_replay_cs";

            if (e.ShortcutName.StartsWith(_gemini))
            {
                bool bMixerInputChanged = false;
                StringBuilder sb = new StringBuilder().Append(splittedShortkutName.ElementAt(2));
                foreach (var b in Enumerable.Range(1, 3))
                {
                    int bank = b;

                    foreach (KeyValuePair<string, List<string>> GeminiLookupDictList in GetGeminiLookupDictList(sb.ToString(), bank))
                    {
                        List<string> availableSources = GeminiLookupDictList.Value;

                        if (value.Value >= 0 && value.Value < availableSources.Count)
                        {
                            string clipName = availableSources[value.Value];
                            if (SetDuractionx2)
                                m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName + "|replay:false" + "|dur_factor:2");
                            else
                                m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName + "|replay:false");
                           
                            bMixerInputChanged = true;
                            break;
                        }
                    }
                    if (bMixerInputChanged)
                    {
                        break;
                    }
                }
            }
            else
            {
                Dictionary<string, List<string>> GeminiLookupDictList = new Dictionary<string, List<string>>();
                string surf = splittedShortkutName.FirstOrDefault();
                string actualRow = "main";
                int Bank = _cS.Alt ? 2 : 1;
                if (!string.IsNullOrEmpty(surf) && value.HasValue)
                {
                    SurfaceBank sb = new SurfaceBank(_currentProduct, surf, actualRow, Bank);
                    List<string> availableSources0 = null;
                    if (_lookupDictionary.TryGetValue(sb, out availableSources0))
                    {
                        GeminiLookupDictList[surf] = availableSources0;
                        if (value.Value < GeminiLookupDictList[surf].Count)
                        {
                            string clipName = GeminiLookupDictList[surf][value.Value];
                            if (!string.IsNullOrEmpty(clipName)) {
                                if (SetDuractionx2)
                                    m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName.ToUpper() + "|replay:false" + "|dur_factor:2");
                                else
                                    m_shortKuts.TriggerShortcut(shortkutRecordReplay, "name:" + clipName.ToUpper() + "|replay:false");
                            }
                        }
                    }
                }
            }
        }

        private void OnSurfaceMacroChanged(object sender, ShortcutEventArgs e)
        {
        }

        /// <summary>
        /// Builds a map from every connected surface starting with _gemini to its source list for
        /// the given row and bank; surfaces without an entry are left out, so the map may be empty.
        /// When no bank is given, the strip's current bank is read from dictGeminiBankPerStripe
        /// using the text before the first underscore.
        /// </summary>
        private Dictionary<string, List<string>> GetGeminiLookupDictList(string RowType, int? Bank = null)
        {
            Dictionary<string, List<string>> GeminiLookupDictList = new Dictionary<string, List<string>>();
            string[] splitted_dskrowlName = RowType.Split('_');

            GeminiSurfaceBankPerStripe gs = new GeminiSurfaceBankPerStripe();
            if (!Bank.HasValue && dictGeminiBankPerStripe.TryGetValue(splitted_dskrowlName.FirstOrDefault(), out gs))
            {
                Bank = gs.Bank;
            }
            foreach (string surface in _connectedSurfaces)
            {
                if (surface.StartsWith(_gemini))
                {
                    // Bank.Value requires a bank here: callers must pass one or name a strip
                    // present in dictGeminiBankPerStripe once a gemini surface is connected.
                    SurfaceBank sb = new SurfaceBank(_currentProduct, surface, RowType, Bank.Value);
                    List<string> availableSources = null;
                    if (_lookupDictionary.TryGetValue(sb, out availableSources))
                    {
                        GeminiLookupDictList[surface] = availableSources;
                    }
                }
            }
            return GeminiLookupDictList;
        }

        /// <summary>
        /// Returns the shared static array itself, not a copy, so changes made by a caller alter
        /// _stripes_prefix for PrepareMacroSurfaceNames as well.
        /// </summary>
        public static string[] GetStripeNames()
        {
            return _stripes_prefix;
        }
    }
}
