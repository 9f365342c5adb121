/*
 * Fills the per-strip LCD text of control-surface panels and sends it out: source names, macro
 * names, transition effect names, mix names, memory presets, comps and plain numbered lists. Each
 * panel type in _cSLCDPanelsPerGeminiType is filled with FillByStripFromList or
 * FillAllPanelsFromList and then sent with SendLCDStateForStrip or SendLCDStateForAll, so the fill
 * step comes before the send. Strips are numbered from 1. Several methods choose the switcher for
 * a strip from the '|'-joined names stored under that strip's delegate shortcut, taking the first
 * name after sorting. Except for the procamp and matte watcher, each method does nothing while
 * GeminiConnected is false.
 */
using Framework.UI;
using Framework.UI.Video;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Components.UI.Macros;
using Components.UI.Switcher;
using Components.UI.Switcher.Models;
using Components.UI.Services.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Components.UI.Controls;
using Columns = Components.UI.Switcher.ColumnList;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using System.Runtime.CompilerServices;

namespace Modules.UI
{
    public partial class ProductSurfaceDelegate
    {
        /// <summary>
        /// Shows the source names assigned to one stripe on that stripe's LCDs, for every panel
        /// type. The stripe's bank from dictGeminiBankPerStripe, together with the product, the
        /// panel type and the fixed "strip1" label, forms the SurfaceBank key into
        /// _lookupDictionary. That dictionary holds the ordered list of source names.
        /// </summary>
        protected void SendSourcesToLcd(string stripe)
        {
            if (!GeminiConnected) return;

            // Serializes callers of this method, so one stripe's fill and send finish before
            // another's start.
            lock (lockSrcsToLcd)
            {
                foreach (var geminiType in _cSLCDPanelsPerGeminiType)
                {
                    GeminiSurfaceBankPerStripe geminiSurfBank = new GeminiSurfaceBankPerStripe();
                    // A stripe with no bank entry is skipped for this panel type, and nothing is
                    // sent for it.
                    if (dictGeminiBankPerStripe.TryGetValue(stripe, out geminiSurfBank))
                    {
                        _surfBank = new SurfaceBank(_currentProduct, geminiType.Key, "strip1", geminiSurfBank.Bank);

                        // A null lookup table leaves the whole method, not just this panel type.
                        // The lock is released on return.
                        if (_lookupDictionary == null) return;

                        List<string> sources;
                        // The stripe's position in _stripes_prefix gives the strip number. A
                        // result of -1 means the stripe is unknown, and nothing is shown.
                        var index = _stripes_prefix.ToList().IndexOf(stripe);
                        if (index != -1 && _lookupDictionary.TryGetValue(_surfBank, out sources))
                        {
                            // Positions are zero-based and panel strips start at 1, so position 0
                            // becomes strip 1.
                            index++;

                            var surfaceLeds = dictSurfNumLedsPerRow[geminiType.Key];
                            // The list must hold exactly 8 times the per-row LED count from
                            // dictSurfNumLedsPerRow; with a count of 2 that is 16 names. A null
                            // list or any other length goes to the debugger break instead of
                            // sending.
                            if (sources != null && (sources.Count == 8 * surfaceLeds))
                            {
                                var TheColumnsListInOrder = new List<Column>();
                                // Names are resolved to columns in list order. Null results are
                                // shown as empty strings below, so every position keeps its slot.
                                sources.ForEach(source => TheColumnsListInOrder.Add(Columns.GetColumnList().GetColumnByName(source)));

                                var geminiPnl = geminiType.Value;

                                geminiPnl.FillByStripFromList(index, TheColumnsListInOrder.Select(Col => Col == null ? "" : Col.CustomShortName).ToList());

                                geminiPnl.SendLCDStateForStrip(index);
                            }
                            else
                            {
                                // Reached for a null or wrong-length list. The LCDs for this
                                // stripe keep their previous text.
                                Switcher.DebuggerBreak();
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// show macro names on geministrips
        /// </summary>
        protected void SendUIMacroNamesToGeminiLCDs(bool IsJr, bool IsMacroStateChange = false)
        {
            if (!GeminiConnected) return;
            // Four builders are reused across iterations and emptied by setting Length to 0. They
            // hold the panel-type half and the stripe half of each key, the prefix being matched,
            // and the macro name being looked up.
            System.Text.StringBuilder targetMacroNameKey = new System.Text.StringBuilder();

            System.Text.StringBuilder targetStripeEq = new System.Text.StringBuilder();

            System.Text.StringBuilder targetMacroNamewoStripe = new System.Text.StringBuilder();

            System.Text.StringBuilder targetStripewoStripe = new System.Text.StringBuilder();

            HashSet<string> stripeMacroListEntry = null;

            List<string> MacroNamesList = new List<string>();

            // Each key is "panelType|stripe" and each value is the set of surface control names on
            // that stripe. Only keys whose type equals _geminiJR when IsJr is set, or _gemini
            // otherwise, are shown.
            foreach (var keyValCsUiNamesPerStripe in m_GeminiMacroNamesPerGeminiTypePIPEdStripe)
            {
                targetMacroNamewoStripe.Append(keyValCsUiNamesPerStripe.Key.Split('|')[0]);
                targetStripewoStripe.Append(keyValCsUiNamesPerStripe.Key.Split('|')[1]);

                stripeMacroListEntry = keyValCsUiNamesPerStripe.Value;

                if ((IsJr && targetMacroNamewoStripe.ToString().FastEquals(_geminiJR)) ||
                    (!IsJr && targetMacroNamewoStripe.ToString().FastEquals(_gemini)))
                {
                    // Names are taken in the hash set's enumeration order, which becomes the order
                    // of the list handed to the panel.
                    foreach (var macroSurfaceCSName in stripeMacroListEntry)
                    {
                        // Only names that start with the stripe followed by _cS_PROG_row count.
                        // The builder is appended to inside this test, which is why it is cleared
                        // after every item.
                        if (macroSurfaceCSName.StartsWith(targetStripeEq.Append(targetStripewoStripe.ToString()).Append(_cS_PROG_row).ToString()))
                        {
                            // For each matching control, GetMacroNameForSurfaceButton is called
                            // with false as its second argument.
                            targetMacroNameKey.Append(Components.UI.Macros.Macros.InputHandler.GetMacroNameForSurfaceButton(macroSurfaceCSName, false));
                            if (!string.IsNullOrEmpty(targetMacroNameKey.ToString()))
                            {
                                MacroNamesList.Add(targetMacroNameKey.ToString());
                            }
                            else
                            {
                                // A control without a macro still takes a slot, filled with
                                // _emptyField, so the names after it keep their positions.
                                MacroNamesList.Add(_emptyField);
                            }
                            targetMacroNameKey.Length = 0;
                        }
                        // Without this reset, the next item's prefix would be appended to the
                        // previous one and would never match.
                        targetStripeEq.Length = 0;
                    }
                    var relevantPanel = default(ControlSurfaceLCDPanels);
                    if (_cSLCDPanelsPerGeminiType.TryGetValue(targetMacroNamewoStripe.ToString(), out relevantPanel))
                    {
                        // The strip number is the stripe's index in _stripes_prefix plus one, so a
                        // stripe not found there gives strip 0.
                        relevantPanel.FillByStripFromList(_stripes_prefix.ToList().IndexOf(targetStripewoStripe.ToString()) + 1, MacroNamesList);
                        relevantPanel.SendLCDStateForStrip(_stripes_prefix.ToList().IndexOf(targetStripewoStripe.ToString()) + 1);
                    }
                    // Cleared so that each matching key starts its own list.
                    MacroNamesList.Clear();
                }

                // Reset even for skipped keys, because the next key's halves are appended to these
                // builders.
                targetMacroNamewoStripe.Length = 0;
                targetStripewoStripe.Length = 0;
            }


        }

        /// <summary>
        /// Shows the transition effect names of the switcher delegated to a strip. Any Stripe value
        /// other than strip1 to strip3 is treated as strip4, both for the shortcut key and for the
        /// strip number.
        /// </summary>
        private void OnShortCutShowEffects(Stripe stripe)
        {
            if (!GeminiConnected) return;
            var swName = m_shortKuts.GetState((stripe==Stripe.strip1) ? "strip1_delegate" : (stripe == Stripe.strip2) ? "strip2_delegate" : (stripe == Stripe.strip3) ? "strip3_delegate" : "strip4_delegate") as string;
            var index = (stripe == Stripe.strip1) ? 1 : (stripe == Stripe.strip2) ? 2 : (stripe == Stripe.strip3) ? 3 : 4;

            if (string.IsNullOrEmpty(swName)) return;

            // The state may join several switcher names with '|'. After sorting, the first is
            // used, so "B|A" picks "A".
            var sorted = swName.Split('|').ToList(); sorted.Sort(); swName = sorted.First();
            SwitcherViewModel swVm = Switcher.ListOfTheSwitcherViewModels.FirstOrDefault(svm => svm.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName));
            // If no listed view model matches, the previz view model is tried by name.
            if (swVm == null && Switcher.PREVIZSwitcherVIewModel.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName)) swVm = Switcher.PREVIZSwitcherVIewModel;

            if (swVm != null)
            {
                // A second shortcut, keyed by the switcher name plus _delegate, holds '|'-joined
                // targets. Only its first segment decides which effect source is shown.
                var swParams = m_shortKuts.GetState(swName + _delegate);
                if (swParams != null)
                {
                    var mainPipbgME = (swParams as string).Split('|').FirstOrDefault();
                    List<string> theFXList = null;
                    // The main_background test comes first because that text also contains
                    // "background" and would otherwise take the next branch.
                    if (mainPipbgME != null && mainPipbgME.StartsWith("main_background"))
                    {
                        //-- Get the background pane - DSK1 is reserved for this background transition  
                        var mx = swVm.TheSwitcherPaneData.FXMIXModel.DskModel;
                        var TransitionPresets = mx.CompPresets;
                        // PresetIndex minus one is stored, so preset 3 is recorded as 2 under the
                        // strip's bin shortcut.
                        SetGeminiEffectState(stripe.ToString(), mx.PresetIndex - 1);
                        // Each preset is shown by its file name without extension; a blank name
                        // shows as "Fade".
                        theFXList = TransitionPresets.Select(fx =>
                        {
                            var name = Path.GetFileNameWithoutExtension(fx.Filename);
                            if (string.IsNullOrWhiteSpace(name)) name = "Fade";
                            return name;
                        }).ToList();
                    }
                    else if (mainPipbgME != null && mainPipbgME.Contains("background"))
                    {
                        // Any other target containing "background" uses the mix model's own
                        // presets rather than its DskModel.
                        var mx = swVm.TheSwitcherPaneData.FXMIXModel;
                        var TransitionPresets = mx.CompPresets;
                        SetGeminiEffectState(stripe.ToString(), mx.PresetIndex - 1);
                        theFXList = TransitionPresets.Select(fx =>
                        {
                            var name = Path.GetFileNameWithoutExtension(fx.Filename);
                            if (string.IsNullOrWhiteSpace(name)) name = "Fade";
                            return name;
                        }).ToList();
                    }
                    else
                    {
                        // The number from ExtractNumberAtEnd indexes DSKs. ElementAtOrDefault
                        // gives null for an index outside the list, and then no effect list is
                        // built.
                        var dsk = swVm.TheSwitcherPaneData.DSKs.ElementAtOrDefault(mainPipbgME.ExtractNumberAtEnd());
                        if (dsk != null)
                        {
                            var TransitionPresets = dsk.CompPresets;
                            SetGeminiEffectState(stripe.ToString(), dsk.PresetIndex - 1);
                            theFXList = TransitionPresets.Select(fx => { 
                                var name = Path.GetFileNameWithoutExtension(fx.Filename);
                                if (string.IsNullOrWhiteSpace(name)) name = "Fade";
                                return name; }).ToList();
                        }
                    }

                    // Every panel type gets the same list. The send on the next line runs even
                    // when no list was built, so the strip then shows the text it already held.
                    if (theFXList != null) _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(index, theFXList));
                    _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(index));
                }
            }
        }

        /// <summary>
        /// Stores a preset index under the strip plus _MixFXBinIndex, but only when the strip's
        /// delegate state is a non-empty string. Being static, it reads the shared Shortcuts
        /// instance rather than m_shortKuts.
        /// </summary>
        internal static void SetGeminiEffectState(string strip, int Value)
        {
            var swParams = Shortcuts.GetShortcuts().GetState(strip + "_delegate");
            if (!string.IsNullOrEmpty(swParams as string))
            {
                var mainPipbgME = (swParams as string).Split('|').ToList(); mainPipbgME.Sort();
                string workingBin = strip + _MixFXBinIndex;
                Shortcuts.GetShortcuts().SetState(workingBin, Value);
            }
        }

        /// <summary>
        /// Shows the mix names across all panels at once. The order is "Main", each Mix column's
        /// short name, "PrVz", two empty slots, then the values of TheMixOutNames. With mixes A and
        /// B and one output O, that gives Main, A, B, PrVz, "", "", O.
        /// </summary>
        private void SendMAMEnames()
        {
            if (!GeminiConnected) return;
            // Panel0LcdString to Panel2LcdString are emptied before the new list is built.
            Panel0LcdString.Length = Panel1LcdString.Length = Panel2LcdString.Length = 0;
            
            var ListOfMEs = Columns.GetColumnList().GetColumnByType(Constants.ColumnType.Mix).Select(me => me.CustomShortName).ToList();

            ListOfMEs.Insert(0, "Main");
            ListOfMEs.Add("PrVz");
            ListOfMEs.Add(string.Empty);
            ListOfMEs.Add(string.Empty);
            if (TheMixOutNames.Count > 0)
            {
                ListOfMEs.AddRange(TheMixOutNames.Select(kv => kv.Value));
            }

            // Every panel type is filled before any of them is sent.
            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillAllPanelsFromList(ListOfMEs));
            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForAll());
        }

        /// <summary>
        /// For each of the four strips, lists the memory presets of the strip's delegated switcher.
        /// Each preset shows its display name, or its display index when the name is empty. Strips
        /// with no delegate state or no matching switcher are left unchanged.
        /// </summary>
        protected void ShowMemPresets()
        {
            if (!GeminiConnected) return;

            new Dictionary<string, int>() { { "strip1", 1 }, { "strip2", 2 }, { "strip3", 3 }, { "strip4", 4 } }.ForEach(stripeDel =>
            {
                var swName = m_shortKuts.GetState(stripeDel.Key + _delegate) as string;
                // Returning here leaves only this strip's lambda; the remaining strips are still
                // processed.
                if (string.IsNullOrEmpty(swName)) return;

                var sorted = swName.Split('|').ToList(); sorted.Sort(); swName = sorted.FirstOrDefault();
                SwitcherViewModel swVm = Switcher.ListOfTheSwitcherViewModels.FirstOrDefault(svm => svm.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName));
                if (swVm == null && Switcher.PREVIZSwitcherVIewModel.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName)) swVm = Switcher.PREVIZSwitcherVIewModel;

                if (swVm != null)
                {
                    List<string> theMemList = swVm.MemPresetDockModel.MemPresets.Select(mem =>
                    {
                        return string.IsNullOrEmpty(mem.DisplayName) ? mem.DisplayIndexString.ToString() : mem.DisplayName;
                    }).ToList();

                    _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theMemList));
                    _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
                    // The modifier state picks which shortcut is set to -1. Alt (clear) wins over
                    // Ctrl (save), and load is used when neither is held.
                    if (_cS.Alt)
                        m_shortKuts.SetState(stripeDel.Key + "_clear_emem", -1);
                    else if (_cS.Ctrl)
                        m_shortKuts.SetState(stripeDel.Key + "_save_to_emem", -1);
                    else
                        m_shortKuts.SetState(stripeDel.Key + "_load_from_emem", -1);
                }
            });
        }

        /// <summary>
        /// Follows the same flow as ShowMemPresets, but lists the switcher's comps. Each comp shows
        /// its alias if set, otherwise its index, padded to 10 characters; index 7 becomes "7"
        /// followed by nine spaces.
        /// </summary>
        protected void ShowMaMEComps()
        {
            if (!GeminiConnected) return;

            new Dictionary<string, int>() { { "strip1", 1 }, { "strip2", 2 }, { "strip3", 3 }, { "strip4", 4 } }.ForEach(stripeDel =>
            {
                var swName = m_shortKuts.GetState(stripeDel.Key + _delegate) as string;
                if (string.IsNullOrEmpty(swName)) return;

                var sorted = swName.Split('|').ToList(); sorted.Sort(); swName = sorted.First();
                SwitcherViewModel swVm = Switcher.ListOfTheSwitcherViewModels.FirstOrDefault(svm => svm.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName));
                if (swVm == null && Switcher.PREVIZSwitcherVIewModel.TheSwitcherPaneData.SwitcherName.ToString().Equals(swName)) swVm = Switcher.PREVIZSwitcherVIewModel;

                if (swVm != null)
                {
                    List<string> theCompList = swVm.TheSwitcherPaneData.CompDataItems.Select(comp =>
                    {
                        return string.IsNullOrEmpty(comp.Alias) ? comp.Index.ToString().PadRight(10) : comp.Alias.PadRight(10);
                    }).ToList();

                    _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theCompList));
                    _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
                    // Alt sets the delete shortcut, Ctrl the save shortcut, and otherwise load,
                    // each to -1.
                    if (_cS.Alt)
                        m_shortKuts.SetState(stripeDel.Key + "_delete_compbin", -1);
                    else if (_cS.Ctrl)
                        m_shortKuts.SetState(stripeDel.Key + "_save_compbin", -1);
                    else
                        m_shortKuts.SetState(stripeDel.Key + "_load_compbin", -1);
                }
            });
        }
        /// <summary>
        /// Writes any existing framebuffer_select value back through the four-argument SetState,
        /// then labels every strip 1 to 10.
        /// </summary>
        protected void ShowFramebufferSelect()
        {
            if (!GeminiConnected) return;
            // The as int? cast gives null when the state is missing or not an int, and then
            // nothing is written back.
            var target = m_shortKuts.GetState("framebuffer_select") as int?;
            if (target.HasValue) m_shortKuts.SetState("framebuffer_select", target.Value, string.Empty, true);

            new Dictionary<string, int>() { { "strip1", 1 }, { "strip2", 2 }, { "strip3", 3 }, { "strip4", 4 } }.ForEach(stripeDel =>
            {
                var theList = Enumerable.Range(1, 10).Select(index => index.ToString()).ToList();
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theList));
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
            });
        }
        /// <summary>
        /// Labels every strip with the numbers 1 to 16; no preset data is read.
        /// </summary>
        protected void ShowFrameBufferDataPreset()
        {
            if (!GeminiConnected) return;

            new Dictionary<string, int>() { { "strip1", 1 }, { "strip2", 2 }, { "strip3", 3 }, { "strip4", 4 } }.ForEach(stripeDel =>
            {
                var theList = Enumerable.Range(1, 16).Select(index => index.ToString()).ToList();
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theList));
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
            });
        }
        /// <summary>
        /// Uses the same 1 to 16 labels as the data preset view.
        /// </summary>
        protected void ShowFrameBufferAnimationPreset()
        {
            if (!GeminiConnected) return;

            new Dictionary<string, int>() { { "strip1", 1 }, { "strip2", 2 }, { "strip3", 3 }, { "strip4", 4 } }.ForEach(stripeDel =>
            {
                var theList = Enumerable.Range(1, 16).Select(index => index.ToString()).ToList();
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theList));
                _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
            });
        }

        /// <summary>
        /// Hooks every column that has an input. A change to the procamp's IsUiEnabled property, or
        /// the matte's IsUiEnabledChanged event, re-runs SetProcampAndLiveMatteEnableStates with
        /// null. This method does not check GeminiConnected, and the handlers are anonymous, so
        /// each call adds another pair of handlers per input.
        /// </summary>
        protected void WatchProcampAndLiveMatteChanges()
        {
            foreach (var col in Columns.GetColumnList())
            {
                if (col.Input != null)
                {
                    // Other procamp property changes are ignored.
                    col.Input.Procamp.PropertyChanged += (sender, e) => { if (e.PropertyName == "IsUiEnabled") SetProcampAndLiveMatteEnableStates(null); };
                    col.Input.Matte.IsUiEnabledChanged += (sender, e) => { SetProcampAndLiveMatteEnableStates(null); };
                }
            }
        }
    }
}
