/*
 * Reacts to modifier key changes from the control surface once every switcher preset has loaded.
 * With individual strip support, Ctrl+Alt without Shift blanks all Gemini LCDs. If a Gemini is
 * then connected and a bank count is known, it writes up to that many of three bank labels to each
 * of four strips. In every other case it refreshes the Gemini display, then handles Shift on the
 * TC2110 product by replaying the chosen DSK source selection. It handles select_input, or Alt
 * while selecting input, by finding the selected input in each surface's bank 1 and bank 2 lists
 * and setting that surface's select_input and blink states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork.Versions;
using Services = Components.UI.Services.Services;
using Components.UI.Services.Interfaces;
using System.Windows;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Framework.UI;

namespace Modules.UI
{
    public partial class ProductSurfaceDelegate
    {

        /// <summary>
        /// The order of the members gives the strip numbers: strip1 is 0, so a strip number is the
        /// value plus 1.
        /// </summary>
        private enum Stripe
        {
            strip1,
            strip2,
            strip3,
            strip4,
        }

        #region event handlers

        void OnModifierKeyChanged(object o, Components.UI.Services.Interfaces.Services.ModifierKeyChangedEventArgs e)
        {
            if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
            {
                if (o is Services.ControlSurface)
                {
                    if (Components.UI.Switcher.Entities.Versioning.GeminiIndividualStripSupport && !_cS.Shift && _cS.Ctrl && _cS.Alt)
                    {
                        _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.BlankAllLCDs());
                        if (!GeminiConnected) return;
                        // A value of -1 means no bank count is known, and the LCDs stay blank.
                        var banks_allowed = GetGeminiBanksAllowed4ConnectedSurface(); // -1 default
                        if (banks_allowed == -1)
                        {
                            return;
                        }
                        // Maps each stripe name to its strip number starting from 1; for example,
                        // strip3 maps to 3.
                        Dictionary<string, int> strip2SstrUnderSomeCircumstances = new Dictionary<string, int>()
                        {
                            {Stripe.strip1.ToString(), (int)Stripe.strip1 + 1},
                            {Stripe.strip2.ToString(), (int)Stripe.strip2 + 1},
                            {Stripe.strip3.ToString(), (int)Stripe.strip3 + 1},
                            {Stripe.strip4.ToString(), (int)Stripe.strip4 + 1},
                        };
                        foreach (var stripeDel in strip2SstrUnderSomeCircumstances)
                        {
                            var theCompList = new List<string>() { "Bank 1", "Bank 2", "Bank 3" };
                            // banks_allowed limits how many labels each strip shows: with 2, each
                            // strip gets "Bank 1" and "Bank 2". Take with a count above three
                            // returns all three labels.
                            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeDel.Value, theCompList.Take(banks_allowed).ToList()));
                            // The state is sent only after the fill, so each strip's LCD receives
                            // the new labels.
                            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeDel.Value));
                        }
                        return;
                    }
                    GeminiDisplay();
                    if (e.ModifierKey.FastEquals("dlgt_stripe"))
                    {
                    }
                    else if (e.ModifierKey.FastEquals("shift"))
                    {
                        if (_cS.Shift)
                        {
                            // Acts only when Shift is now held and the current product is TC2110;
                            // releasing Shift does nothing here.
                            if (_currentProduct == FrameWork.Versions.Base.CLR.ProductType.TC2110.ToString())
                            {
                                var objSDkmEnabled = m_shortKuts.GetState("tcs_dsk_src_delegate");
                                // The DSK source state must be a string. For dsk1 or dsk2, that
                                // keyer's current named-input selection is sent again through
                                // TranslateTCSStateChange as if feedback had arrived. Any other
                                // source sets both DSK row bank states to -1.
                                if (objSDkmEnabled is string src)
                                {
                                    if (src.FastEquals("dsk1"))
                                    {
                                        object seldsk1Src = m_shortKuts.GetState("tcs_dsk1_select_named_input");
                                        TranslateTCSStateChange(null, new FeedbackEventArgs()
                                        { ShortcutName = "tcs_dsk1_select_named_input", Value = seldsk1Src });
                                    }
                                    else if (src.FastEquals("dsk2"))
                                    {
                                        object seldsk2Src = m_shortKuts.GetState("tcs_dsk2_select_named_input");
                                        TranslateTCSStateChange(null, new FeedbackEventArgs()
                                        { ShortcutName = "tcs_dsk2_select_named_input", Value = seldsk2Src });
                                    }
                                    else
                                    {
                                        m_shortKuts.SetState("tcs_main_virtualinputs_dskrow_bank1", -1);
                                        m_shortKuts.SetState("tcs_main_virtualinputs_dskrow_bank2", -1);
                                    }
                                }
                            }
                        }
                    }
                    else if (e.ModifierKey.FastEquals("select_input") || (e.ModifierKey.FastEquals("alt") && _cS.SelectInput))
                    {
                        var followPreview = m_shortKuts.GetState("follow_preview");
                        // While follow_preview is true, the input selection is not copied to the
                        // surfaces.
                        if (followPreview is bool && (bool)followPreview )
                        {
                            return;
                        }
                        var selectedInputs = m_shortKuts.GetState("select_input");
                        if (selectedInputs != null)
                        {
                            Dictionary<string, List<string>> dicts = new Dictionary<string, List<string>>();
                            Dictionary<string, List<string>> dictsB2 = new Dictionary<string, List<string>>();
                            string strRowType = "virtualinputs_dskrow";
                            // Holding Alt makes bank 2 the active bank; without Alt, bank 1 is
                            // active.
                            var BankAllowed = _cS.Alt ? 2 : 1;
                            // Each surface is looked up in both banks of the virtualinputs_dskrow
                            // row. A bank with no entry keeps index -1.
                            foreach (var surfaceSel in new string[] { "cs450", "cs850", "cs8000", "tc1l", "tcs" })
                            {
                                List<string> compNames = null;
                                SurfaceBank blue = new SurfaceBank(_currentProduct, surfaceSel, strRowType, 1);
                                var indexInSurfaceBank1 = -1;
                                if (_lookupDictionary.TryGetValue(blue, out compNames))
                                {
                                    dicts[surfaceSel] = compNames;
                                    // selectedInputs is cast to string, and IndexOf gives its
                                    // position in that bank's component list.
                                    indexInSurfaceBank1 = dicts[surfaceSel].IndexOf((string)(selectedInputs));
                                }
                                SurfaceBank red = new SurfaceBank(_currentProduct, surfaceSel, strRowType, 2);
                                var indexInSurfaceBank2 = -1;
                                if (_lookupDictionary.TryGetValue(red, out compNames))
                                {
                                    dictsB2[surfaceSel] = compNames;
                                    indexInSurfaceBank2 = dictsB2[surfaceSel].IndexOf((string)(selectedInputs));
                                }

                                // If the input is in the active bank, select_input gets its index.
                                // If it is only in the other bank, select_input gets 255 and
                                // select_input_blink gets its index there. If it is in neither
                                // bank, nothing is set. Example: with Alt held and the input at
                                // index 4 of bank 1 only, select_input becomes 255 and the blink
                                // state becomes 4.
                                if (BankAllowed == 1)
                                {
                                    if (indexInSurfaceBank1 != -1)
                                    {
                                        m_shortKuts.SetState($"{surfaceSel}_select_input", indexInSurfaceBank1);
                                    }
                                    else if (indexInSurfaceBank2 != -1)
                                    {
                                        m_shortKuts.SetState($"{surfaceSel}_select_input", 255);
                                        m_shortKuts.SetState($"{surfaceSel}_select_input_blink", indexInSurfaceBank2);
                                    }
                                }
                                else if (BankAllowed == 2)
                                {
                                    // In bank 2 mode a bank 1 match is checked first, so an input
                                    // found in both banks blinks instead of being selected.
                                    if (indexInSurfaceBank1 != -1)
                                    {
                                        m_shortKuts.SetState($"{surfaceSel}_select_input", 255);
                                        m_shortKuts.SetState($"{surfaceSel}_select_input_blink", indexInSurfaceBank1);
                                    }
                                    else if (indexInSurfaceBank2 != -1)
                                    {
                                        m_shortKuts.SetState($"{surfaceSel}_select_input", indexInSurfaceBank2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
