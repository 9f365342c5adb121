/*
 * Keeps hardware control-surface button lights in step with the shortcut state store, and turns
 * surface button presses into source-selection shortcuts. For every stripe,
 * SetGeminiSwitcherSourcesLitStates reads the stripe's delegate state and its layer or DSK flag
 * states, then writes a button position for each bank row; stripes whose first sorted delegate is
 * a mix-out go to SetMixOutGeminiState instead. HandleShortcut, HandleMiniCSShortcut,
 * HandleTCSShortcut and TranslateCSesShortcutChange take an incoming button value and re-trigger
 * it as a named input, color group, crosspoint or unprefixed shortcut, mostly by indexing the
 * ordered source list that _lookupDictionary holds per SurfaceBank. SendSourcesToLcds sends OLED
 * bitmaps and LCD labels to the connected surfaces. Several StringBuilder fields are shared
 * between these methods and must be emptied before each key is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using System.Xml.Linq;
using Components.UI.Switcher;
using Components.UI.Shortcuts;
using Components.UI.Macros;
using Components.UI.Controls;
using Components.UI.CG;
using Components.UI.LiveStory;
using System.Windows;
using Components.UI.Services;
using System.Timers;
using System.Media;
using Framework.UI;
using System.Text;
using Components.UI.Styles;
using Components.UI.DDR;
using Components.UI.Services.Services;
using Components.UI.Record;
using Components.UI.PTZ;
using Components.UI.FileBrowsers;
using System.Windows.Input;

namespace Modules.UI
{
    public partial class ProductSurfaceDelegate
    {
        #region Gemini

        /// <summary>
        /// SetSurfaceSourcesShortcuts => set virtual input software surface shortcuts (those named row_b_row and row_a_row). 
        /// </summary>
        private void SetGeminiSwitcherSourcesLitStates()
        {

            // The lock on objGemini covers the shared StringBuilder fields for the whole pass.
            // SetMixOutGeminiState, which also writes _sbGeminiBankShortcut, is called from inside
            // this lock.
            lock (objGemini)
            {
                // Every builder is emptied first, so text left by an earlier pass cannot end up as
                // a prefix of the keys built here.
                _sbDskDelegateSelectShortCUt.Clear();
                _sbLayerFlagShortCut.Clear();
                _sbShortCut.Clear();
                _sbState.Clear();
                _sbGeminiBankShortcut.Clear();
                _sbDelegateShortCut.Clear();
                _sbDelegateState.Clear();
                _sbStripDelegateState.Clear();

                // With no Gemini connected, no state is written and the builders stay empty.
                if (GeminiConnected)
                {
                    // Each stripe is handled on its own. Its delegate state is read from the key
                    // strip + _delegate and holds one or more delegate names separated by '|'.
                    foreach (string strip in _stripes_prefix)
                    {
                        #region this is the handling when working with Delegates.

                        // The state is cast to string, so a non-string state throws
                        // InvalidCastException. A null state appends nothing, and the emptiness
                        // check below then skips the stripe.
                        _sbDelegateState.Append((string)m_shortKuts.GetState(_sbDelegateShortCut.Append(strip)
                        .Append(_delegate).ToString()));

                        if (!String.IsNullOrEmpty(_sbDelegateState.ToString()))
                        {

                            // True only when the whole delegate state is exactly _main. In that
                            // case the layer flag below is forced to 1 and the stored flag is
                            // ignored.
                            bool StripeOutput = _sbDelegateState.ToString().Equals(_main);
                            // Sorting with the default string comparer makes the first delegate
                            // the same whatever order the names were stored in; for example "b|a"
                            // gives "a" first.
                            List<string> StripeDelegates = _sbDelegateState.ToString().Split('|').ToList();
                            StripeDelegates.Sort();

                            string firstStripeDel = StripeDelegates.First();
                            // The first sorted delegate alone decides the path: if it is in
                            // _stripe_mix_out_middle the stripe is lit as a mix-out, otherwise it
                            // is lit per source row.
                            bool IsMixOutMiddle = _stripe_mix_out_middle.Contains(firstStripeDel);

                            if (IsMixOutMiddle)
                            {
                                SetMixOutGeminiState(strip, StripeDelegates);
                            }
                            else
                            {
                                // Sources ending in _row are main rows gated by a layer flag.
                                // Every other source is treated as a DSK row gated by the DSK
                                // select flags.
                                foreach (var source in _source_middle)
                                {
                                    // The continue statements below skip the clears at the end of
                                    // the loop. That is harmless, because the only builders filled
                                    // before any continue are these two, and they are emptied here
                                    // at the top of each iteration.
                                    _sbLayerFlagShortCut.Clear();
                                    _sbDskDelegateSelectShortCUt.Clear();

                                    bool isMainRow = source.EndsWith(_row);
                                    bool skipLayer = false;
                                    if (isMainRow)
                                    {
                                        // The layer flag key is strip followed by this source's
                                        // rowLayerflag entry.
                                        string fullLayerFlagShortCut = _sbLayerFlagShortCut.Append(strip).Append(rowLayerflag[source]).ToString();
                                        Object layerObj = m_shortKuts.GetState(fullLayerFlagShortCut);

                                        // A source with no stored layer flag for this stripe is
                                        // not lit on this pass.
                                        if (layerObj == null)
                                            continue;

                                        long layerFlag = 0;
                                        if (StripeOutput) layerFlag = 1;
                                        else
                                        {
                                            // The flag may be stored as either a boxed long or a
                                            // boxed int. A value of any other type skips the
                                            // source.
                                            if (layerObj is long) layerFlag = (long)layerObj;
                                            else if (layerObj is int) layerFlag = Convert.ToInt64(layerObj);
                                            else
                                                continue;
                                        }

                                        // A zero flag is written back as 1 and the source is
                                        // skipped for this pass. On the next pass the stored 1 is
                                        // read back, so a source whose rowLayerIndex is 1 then
                                        // matches.
                                        if (layerFlag == 0)
                                        {
                                            layerFlag = 1;
                                            m_shortKuts.SetState(fullLayerFlagShortCut, layerFlag);
                                            continue;
                                        }

                                        // Every bit of this source's rowLayerIndex must also be
                                        // set in the flag. For example, index 2 with flag 3 gives
                                        // 3 & 2 = 2 and matches, while flag 1 gives 0 and does
                                        // not.
                                        if ((rowLayerIndex[source] & layerFlag) == rowLayerIndex[source])
                                        {
                                            #region then, continue, as this source is in a layer UI in a stripe state that contains the selected Strip Delegate
                                            // This builds the same strip + _delegate key read at
                                            // the top of the stripe loop, to get the raw delegate
                                            // string again.
                                            _sbStripDelegateState.Append(strip).Append(_delegate);
                                            string StripeDelegate = (string)m_shortKuts.GetState(_sbStripDelegateState.ToString());

                                            if (!String.IsNullOrEmpty(StripeDelegate))
                                            {
                                                // The named-input key is the first delegate as
                                                // stored (unsorted) + source + _named_input_suffix.
                                                // Its state is the source currently selected on that
                                                // row.
                                                _sbShortCut.Append(StripeDelegate.Split('|').FirstOrDefault())
                                                .Append(source).Append(_named_input_suffix);
                                                // The state object is appended through its text
                                                // form; a null state leaves _sbState empty and
                                                // nothing is lit.
                                                _sbState.Append(m_shortKuts.GetState(_sbShortCut.ToString()));
                                                if (!String.IsNullOrEmpty(_sbState.ToString()))
                                                {

                                                    // Each lookup key for the stripe maps to an ordered
                                                    // list of source names. The position of the current
                                                    // source in that list is the button to light on that
                                                    // key's bank.
                                                    foreach (KeyValuePair<string, List<string>> keyValuePair in GetGeminiLookupDictList(strip))
                                                    {
                                                        var val = keyValuePair.Value;
                                                        if (val.Count() != 0)
                                                        {
                                                            // The state is lowercased before IndexOf, so list
                                                            // entries must be lowercase to match. For example,
                                                            // list ["cam1","cam2"] with state "CAM2" gives 1. A
                                                            // source that is not in the list gives -1, and that
                                                            // -1 is still written.
                                                            int GeminiState = val.IndexOf(_sbState.ToString().ToLower());
                                             
                                                            // Bank key = lookup key + _gemini_bank_prefix +
                                                            // strip + this row's rowToggle entry.
                                                            _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                                                            .Append(strip).Append(rowToggle[source]);

                                                            m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), GeminiState);

                                                            // Reset so the key built for the next lookup list
                                                            // does not carry over this one.
                                                            _sbGeminiBankShortcut.Length = 0;
                                                        }
                                                    }

                                                }
                                            }

                                            #endregion
                                        }
                                    }
                                    else
                                    {
                                        // this is DSK rows source handling.
                                        string fullkeyandertShortCut = _sbDskDelegateSelectShortCUt.Append(strip).Append(dskDelegateSelect).ToString();
                                        // DSK rows are gated by one shared flag set stored under
                                        // strip + dskDelegateSelect, not by a flag per row.
                                        Object keyAndFillObj = m_shortKuts.GetState(fullkeyandertShortCut);

                                        if (keyAndFillObj == null)
                                            continue;

                                        // As with layer flags, only boxed long or int values are
                                        // accepted; any other type skips the source.
                                        long key_and_fill_state = 0;
                                        if (keyAndFillObj is long) key_and_fill_state = (long)keyAndFillObj;
                                        else if (keyAndFillObj is int) key_and_fill_state = Convert.ToInt64(keyAndFillObj);
                                        else
                                            continue;

                                        // Same all-bits mask test as for main rows, here against
                                        // this source's dskSelectedflag entry.
                                        if ((dskSelectedflag[source] & key_and_fill_state) == dskSelectedflag[source] && !skipLayer)
                                        {

                                            #region then, continue, as this source is in a layer UI in a stripe state that contains the selected Strip Delegate
                                            _sbStripDelegateState.Append(strip).Append(_delegate);
                                            string StripeDelegate = (string)m_shortKuts.GetState(_sbStripDelegateState.ToString());

                                            if (!String.IsNullOrEmpty(StripeDelegate))
                                            {
                                                _sbShortCut.Append(StripeDelegate.Split('|').FirstOrDefault())
                                                .Append(source).Append(_named_input_suffix);

                                                _sbState.Append(m_shortKuts.GetState(_sbShortCut.ToString()));

                                                if (!String.IsNullOrEmpty(_sbState.ToString()))
                                                {

                                                    foreach (KeyValuePair<string, List<string>> keyValuePair in GetGeminiLookupDictList(strip))
                                                    {
                                                        var val = keyValuePair.Value;
                                                        if (val.Count() != 0)
                                                        {
                                                            int GeminiState = val.IndexOf(_sbState.ToString().ToLower());
                                                            // Every DSK source writes to the single key ending
                                                            // in _dskrow_select_suffix. When several DSK sources
                                                            // match, the one handled last in _source_middle sets
                                                            // the final value.
                                                            _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                                                            .Append(strip).Append(_dskrow_select_suffix);
                                                            m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), GeminiState);

                                                            _sbGeminiBankShortcut.Length = 0;
                                                        }
                                                    }
                                                }
                                                skipLayer = true;
                                            }

                                            #endregion

                                        }
                                    }

                                    // The per-source builders are reset so the next source in
                                    // _source_middle starts its keys from empty text.
                                    _sbDskDelegateSelectShortCUt.Clear();
                                    _sbLayerFlagShortCut.Clear();
                                    _sbShortCut.Clear();
                                    _sbState.Clear();
                                    _sbGeminiBankShortcut.Clear();
                                    _sbStripDelegateState.Clear();
                                }
                            }
                        }

                        // The delegate builders are reset per stripe; the Append on the first line
                        // of the stripe loop depends on them being empty.
                        _sbDelegateShortCut.Length = 0;
                        _sbDelegateState.Length = 0;
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Works out one mix-out source shared by all of the stripe's delegates and turns it into a
        /// surface name. On every lookup list for the delegate prefix it then lights the A and C
        /// rows at that name's position and sets the B and D rows to -1.
        /// </summary>
        private void SetMixOutGeminiState(string strip, List<string> StripeDelegates)
        {
            string mixOutState = String.Empty;
            // The lookup prefix is the first three characters of the first sorted delegate; for
            // example "mixout1" gives "mix". A name shorter than three characters is used whole.
            string StripeDelNamePrefix = new string(StripeDelegates.First().Take(3).ToArray());
            List<string> DelStateValues = new List<string>();

            StripeDelegates.ForEach((del) =>
            {
                // Delegates starting with _mix read their crosspoint from suffix [0]; all other
                // delegates use suffix [1].
                string mixOutStripeShrtCut = del.StartsWith(_mix) ? _stripe_output_crosspoint_suffix[0] : _stripe_output_crosspoint_suffix[1];

                sbMixOutShortcut.Length = 0;
                sbMixOutShortcut.Append(del).Append(mixOutStripeShrtCut);
                // Each delegate's crosspoint state is cast to string, so an unset state is added
                // as null.
                DelStateValues.Add((string)m_shortKuts.GetState(sbMixOutShortcut.ToString()));
            });

            // A state is used only when every delegate reports the same non-null value. For
            // example, ["cam1","cam1"] gives "cam1", while ["cam1","cam2"] leaves mixOutState
            // empty. StripeDelegates comes from a Split and so always has at least one entry,
            // which keeps First() from throwing.
            if (DelStateValues.All(item => item == DelStateValues.First()) && DelStateValues.First() != null)
                mixOutState = DelStateValues.First();

            sbMixOutName.Length = 0;

            // The UI-to-surface mapping is matched on its key without regard to case; a match with
            // a non-empty value supplies the surface name.
            var val = dictUI2SurfaceMappings.Where(x => x.Key.ToLower() == mixOutState.ToLower()).FirstOrDefault();
            if ( Components.UI.Controls.ControlsHelper.IsKeyValuePairNotDefault(val) && !String.IsNullOrEmpty(val.Value))
            {
                sbMixOutName.Append(val.Value);
            }
            else if (String.IsNullOrEmpty(mixOutState))
            {
                // An empty or disagreeing state becomes "-1". IndexOf below then gives -1 unless a
                // list actually contains "-1".
                sbMixOutName.Append("-1");
            }
            else
            {
                // Otherwise the state is taken as a column id, and the column's lowercased id is
                // used. If no column is found, the name stays empty.
                Column col = ColumnList.GetColumnList().GetColumnById(mixOutState);
                if (col != null)
                    sbMixOutName.Append(col.Id.ToLower());
            }

            // Lookup key = strip + _underline + the three-character delegate prefix.
            string geminiStateDictionaryKey = strip + _underline + StripeDelNamePrefix;

            foreach (KeyValuePair<string, List<string>> keyValuePair in GetGeminiLookupDictList(geminiStateDictionaryKey))
            {
                var val2 = keyValuePair.Value;
                if (val2.Count() != 0)
                {

                    #region A row
                    // The name is lowercased before the search, so a mapped surface name matches
                    // lowercase list entries.
                    int GeminiState = val2.IndexOf(sbMixOutName.ToString().ToLower());
                    _sbGeminiBankShortcut.Length = 0;
                    _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                                .Append(strip).Append(rowToggle[_a_row]);
                    m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), GeminiState);
                    #endregion

                    #region B row - Set to OFF
                    _sbGeminiBankShortcut.Length = 0;
                    _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                               .Append(strip).Append(rowToggle[_b_row]);
                    m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), -1);
                    #endregion

                    #region C row
                    _sbGeminiBankShortcut.Length = 0;
                    _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                               .Append(strip).Append(rowToggle[_c_row]);
                    m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), GeminiState);
                    #endregion

                    #region D row - Set to OFF
                    _sbGeminiBankShortcut.Length = 0;
                    _sbGeminiBankShortcut.Append(keyValuePair.Key).Append(_gemini_bank_prefix)
                                .Append(strip).Append(rowToggle[_d_row]);
                    m_shortKuts.SetState(_sbGeminiBankShortcut.ToString(), -1);
                    #endregion
                }
            }

            sbMixOutName.Length = sbMixOutShortcut.Length; // maintain the current ORA shortcut name without the _named_input portion

        }

        /// <summary>
        /// ShortCutChanged -
        /// Translates surface button presses into named input or color group shortcuts,
        /// and into mix-out crosspoint shortcuts for mix and DSK delegates.
        /// </summary>
        /// <param name="sender">The originator of the sortcut change</param>
        /// <param name="args">The shortcut change sender arguements struct.</param>
        protected void HandleShortcut(object sender, ShortcutEventArgs args)
        {
            #region Gemini Switcher Data and Lookup Handling.

            // The shortcut name must have at least three '_' parts: stripe, bank token, then the
            // key. For example, "strip1_bank2_a_row" gives stripe "strip1", bank 2 and key
            // "a_row".
            string[] split = args.ShortcutName.Split('_');
            if (split.Length <= 2)
                return;

            // Only non-negative int values are button positions; any other value is ignored.
            if (!(args.Value is int) || (int)args.Value < 0)
                return;

            string rowType = null;
            int keyIndex = (int)args.Value;

            string Stripe = split[0];
            int bank = 1;
            // The bank is the last character of the second part. If that character is not a digit,
            // TryParse overwrites bank with 0.
            int.TryParse(split[1].Last().ToString(), out bank);

            // The remaining parts are joined back with '_' so keys that contain underscores stay
            // whole.
            string parsedKey = string.Join("_", split.Skip(2));

            // Toggle shortcuts belong to the main row.
            if (parsedKey.StartsWith("toggle"))
                parsedKey = "main_" + parsedKey;

            // The first _rowTypes entry that parsedKey starts with wins, so the order of _rowTypes
            // matters when one type is a prefix of another.
            foreach (var type in _rowTypes)
            {
                if (parsedKey.StartsWith(type))
                {
                    rowType = type;
                    break;
                }
            }

            // Gemini stripes take their bank from dictGeminiBankPerStripe instead of from the
            // shortcut name.
            bool isGemini = Stripe.StartsWith(_gemini);

            #endregion

            #region Processing for fill & key rows
            if (!string.IsNullOrEmpty(rowType))
            {

                #region This strip is responsible for the DSK rowtoggle_ac_row state - set the delegate states
                List<string> StripeDelegates;
                // When IsDelegateMixOut returns true, StripeDelegates is the list it outputs, and
                // the button becomes crosspoint shortcuts instead of a named input.
                if (IsDelegateMixOut(rowType, out StripeDelegates))
                {
                    // This is a mix or dsk delegate
                    // Only trigger changes off Shortcut name rowtoggle_row state change
                    if (args.ShortcutName.EndsWith("rowtoggle_ac_row"))
                    {
                        // since there a potentially multiple Mix-Out values per A or B row we need to 
                        // update all of the delegates
                        StripeDelegates.ForEach((mixoutDel) =>
                        {
                            // Lookup key = rowType + _underline + the first three characters of
                            // the delegate, matching the key SetMixOutGeminiState lights.
                            string MixOutDelLookupShortcut = rowType + _underline + new string(mixoutDel.Take(3).ToArray());

                            foreach (KeyValuePair<string, List<string>> keyValuePair in GetGeminiLookupDictList(MixOutDelLookupShortcut))
                            {
                                var val = keyValuePair.Value;
                                if (val.Count() != 0)
                                {
                                    // A keyIndex at or past the list count gives null, which is
                                    // skipped below.
                                    string state = val.ElementAtOrDefault(keyIndex);
                                    {
                                        // The source name at the pressed position is turned back
                                        // into a crosspoint value, using the UI-mapping key found
                                        // by value or else the matching column id.
                                        if ( !string.IsNullOrEmpty(state))
                                        {
                                            string mixOutStripeShrtCut = mixoutDel.StartsWith(_mix) ? _stripe_output_crosspoint_suffix[0] : _stripe_output_crosspoint_suffix[1];

                                            StringBuilder sbMixOutShortcutState = new StringBuilder();

                                            var valDict = dictUI2SurfaceMappings.FirstOrDefault(KV => KV.Value.Equals(state));
                                            if (Components.UI.Controls.ControlsHelper.IsKeyValuePairNotDefault(valDict)) 
                                            {
                                                sbMixOutShortcutState.Append(valDict.Key);
                                            }
                                            else
                                            {// strictly to get all list Column entries to show up in the view panel when we get the event handling for the
                                                // ColumnList OnDataChanged routine.
                                                Column col = ColumnList.GetColumnList().GetColumnById(state);
                                                if (col != null)
                                                    sbMixOutShortcutState.Append(col.Id.ToLower());
                                            }

                                            // The original args are cloned and renamed to the
                                            // delegate's crosspoint shortcut. The original is
                                            // marked Delegated and the clone CreatedByDelegate.
                                            // One trigger is sent per delegate per lookup list
                                            // that has a source at this position.
                                            ShortcutEventArgs newargs = args.Clone();
                                            newargs.ShortcutName = mixoutDel + mixOutStripeShrtCut;
                                            newargs.CreatedByDelegate = true;

                                            newargs.Value = sbMixOutShortcutState.ToString();
                                            args.Delegated = true;
                                            m_shortKuts.TriggerShortcut(newargs.ShortcutName, newargs, ShortcutProcessing.DontBypassDelegate, args.IsLogged);
                                            sbMixOutShortcutState.Length = 0;
                                        }
                                    }
                                }
                            }
                        });
                    }

                }
                #endregion
                else
                {
                    // only handle Gemini surfaces in this region
                    GeminiSurfaceBankPerStripe GeminiSurface_BankPerStrip = new GeminiSurfaceBankPerStripe();
                    // Non-Gemini stripes build the bank from the name. Gemini stripes build it
                    // from their stored bank, and stay default(SurfaceBank) when rowType has no
                    // stored entry.
                    SurfaceBank surfaceBank = isGemini ? default(SurfaceBank) : new SurfaceBank(_currentProduct, Stripe, rowType, bank);

                    if (isGemini)
                    {
                        if (dictGeminiBankPerStripe.TryGetValue(rowType, out GeminiSurface_BankPerStrip))
                            surfaceBank = new SurfaceBank(_currentProduct, Stripe, rowType, GeminiSurface_BankPerStrip.Bank);
                    }

                    // A bank with no lookup list produces no shortcut.
                    if (_lookupDictionary.ContainsKey(surfaceBank))
                    {
                        #region Entry for Procamp and Live matte toggle, they do not exist in the platform shortcuts...and the rest of the processing is not necessary.
                        // Procamp and live matte toggles act on the column directly and stop here,
                        // without re-triggering a shortcut.
                        bool ProcAmpToggle = parsedKey.EndsWith("_toggle_procamp");
                        bool LiveMatteToggle = parsedKey.EndsWith("_toggle_livematte");

                        if (ProcAmpToggle || LiveMatteToggle)
                        {
                            // For these toggles the value is a bit, and its base-2 log gives the
                            // list position. For example, 8 gives 3; a value that is not a power
                            // of two truncates, so 6 gives 2. Positions outside the list return.
                            int xIndex = (int)Math.Log(keyIndex, 2);
                            if (xIndex >= _lookupDictionary[surfaceBank].Count || xIndex < 0)
                                return;

                            string CustomName = _lookupDictionary[surfaceBank][xIndex];
                            Column column = ColumnList.GetColumnList().GetColumnByName(CustomName);
                            if (column != null && column.Input != null)
                            {
                                // Flips the UI-enabled flag on the input of the column named at
                                // that position.
                                if (ProcAmpToggle)
                                    column.Input.Procamp.IsUiEnabled = !column.Input.Procamp.IsUiEnabled;
                                else if (LiveMatteToggle)
                                    column.Input.Matte.IsUiEnabled = !column.Input.Matte.IsUiEnabled;
                            }
                            return;
                        }

                        #endregion

                        // Here keyIndex is a plain list position. A position past the end of the
                        // list does nothing.
                        if (_lookupDictionary[surfaceBank].Count() > keyIndex)
                        {
                            string name = _lookupDictionary[surfaceBank][keyIndex]; // custom short name of source
                            object origValue = name;
                            string newcontainerName = "named_input";
                            // Sources with a color group translation are sent as a color group
                            // value, except on rowtoggle keys.
                            if (_colorGroupTranslations.ContainsKey(name) && !parsedKey.Contains("rowtoggle"))
                            {
                                origValue = _colorGroupTranslations[name];
                                newcontainerName = "color_group";
                                // The row key becomes a select key; for example "a_row" becomes
                                // "a_select", giving the shortcut "a_select_color_group".
                                if (!parsedKey.Contains("rowtoggle")) parsedKey = parsedKey.Replace("_row", "_select");

                                // Prevent button illumination from occurring if we already have this key/value pair (accounts for CG uber key)
                                object objwasPushed = m_shortKuts.GetState(string.Join("_", parsedKey, newcontainerName));

                                // If the stored color group value already equals the translated
                                // int, -1 is sent instead; for example, stored 4 with translated 4
                                // sends -1.
                                int intown = (int)((objwasPushed is int) ? objwasPushed : 0);
                                int newNamedInputIndex = (int)(origValue is int ? origValue : 0);

                                if (objwasPushed is int && origValue is int && intown == newNamedInputIndex) origValue = -1;
                            }

                            ShortcutEventArgs newargs = args.Clone();
                            // The new shortcut is parsedKey + "_" + container, for example
                            // "main_toggle_x" + "_named_input", and its value is the source name
                            // or the color group value.
                            newargs.ShortcutName = string.Join("_", parsedKey, newcontainerName);
                            newargs.CreatedByDelegate = true;
                            newargs.Value = origValue;
                            args.Delegated = true;
                            m_shortKuts.TriggerShortcut(newargs.ShortcutName, newargs, ShortcutProcessing.DontBypassDelegate, args.IsLogged);
                        }
                    }
                }
            }
            #endregion
        }

        #region mini control surface handshaking - outbound and inbound
        protected void HandleMiniCSShortcut(object sender, ShortcutEventArgs args)
        {
            // Names starting with "swit45" use that controller prefix; every other name is treated
            // as "minics".
            string controllerName = (args.ShortcutName.StartsWith("swit45")) ? "swit45" : "minics";

            // Only these six names are handled; any other shortcut name fails the lookup below and
            // is ignored. The bank token in the name only selects the row type. The bank used for
            // the lookup comes from the modifier state read below.
            Dictionary<string, string> QackControllerBankMapping = new Dictionary<string, string>
            {
                {controllerName + "_bank1_a_row" ,       "main" },
                {controllerName + "_bank1_b_row" ,       "main" },
                {controllerName + "_bank1_toprow" ,      "virtualinputs_dskrow"},
                {controllerName + "_bank2_a_row" ,       "main" },
                {controllerName + "_bank2_b_row" ,       "main" },
                {controllerName + "_bank2_toprow" ,      "virtualinputs_dskrow"}
        };

            SurfaceBank surfaceBank = default(SurfaceBank);

            // Alt-Shift CTRL - are these buttons that affect MiniCS surface entries in the Cuts system, currently we only process
            // these 'MODIFIERS' and 'BANK SELECT" buttons for the MINICS and will expand that to include Gemini.
            int bank = _cS.Alt ? 2 : 1;

            string SwitcherRowType = String.Empty;

            if (QackControllerBankMapping.TryGetValue(args.ShortcutName, out SwitcherRowType))
            {

                surfaceBank = new SurfaceBank(_currentProduct, controllerName, SwitcherRowType, bank);
                List<string> QackSwitcherLookupDict = null;
                int miniRowIndex;

                // Without a lookup list for this bank, or without an int value, nothing is
                // triggered.
                var bankExists = _lookupDictionary.TryGetValue(surfaceBank, out QackSwitcherLookupDict);
                if (bankExists && args.Value is int intVal)
                {
                    miniRowIndex = intVal;
                }
                else
                    return;

                if (miniRowIndex >= 0 && miniRowIndex < QackSwitcherLookupDict.Count)
                {
                        // The bank token is removed and the suffix added; for example
                        // "minics_bank2_a_row" becomes "minics_a_row_named_input". Empty list
                        // entries trigger nothing.
                        string SwitcherShortcutName = args.ShortcutName.Replace("_bank1", string.Empty).Replace("_bank2", string.Empty) + "_named_input";
                        string CustomInputName  = QackSwitcherLookupDict[miniRowIndex];
                        if ( !string.IsNullOrEmpty(CustomInputName))
                        {
                            m_shortKuts.TriggerShortcut(SwitcherShortcutName, CustomInputName);
                        }
                    
                }
            }
        }
        protected void HandleMiniCSState(object sender, FeedbackEventArgs args)
        {
            string controller = (args.ShortcutName.StartsWith("swit45")) ? "swit45" : "minics";
            int columnIndex = 0;
            // The feedback value is a column index. Any value that is not an int is ignored.
            if (args.Value is int intVal)
                columnIndex = intVal;
            else
                return;

            // Entry 0 of each list is empty so that bank numbers 1 and 2 index their shortcuts
            // directly. args.ShortcutName must be one of these three keys, or the indexer below
            // throws KeyNotFoundException.
            Dictionary<string, List<string>> QackControllerRowA = new Dictionary<string, List<string>>
            {
                {controller + "_a_row" ,  new List<string> {"",  controller + "_bank1_a_row",  controller +"_bank2_a_row"} },
                {controller + "_b_row" ,  new List<string> {"",  controller + "_bank1_b_row",  controller +"_bank2_b_row"} },
                {controller + "_toprow" , new List<string> {"",  controller + "_bank1_toprow", controller +"_bank2_toprow"}}
            };

            string ShortcutBase = columnIndex.ToString();

            Column column = ColumnList.GetColumnList().GetColumnByColumnIndex(columnIndex);

            string MainRowType = "main";
            string SwitcherStateShortcut = controller;

            // Feedback is applied only when the column exists and the controller name is in
            // _connectedSurfaces.
            if (column != null && _connectedSurfaces.Contains(SwitcherStateShortcut))
            {

                // Both banks are updated, each from its own "main" lookup list.
                foreach (int bank in Enumerable.Range(1, 2))
                {
                    SurfaceBank surfaceBank = new SurfaceBank(_currentProduct, SwitcherStateShortcut, MainRowType, bank);
                    List<string> LookupDict = new List<string>();
                    if (_lookupDictionary.TryGetValue(surfaceBank, out LookupDict))
                    {
                        // The column's lowercased id is searched in the bank's list; a column that
                        // is not on that bank sets the state to -1.
                        int buttonIndex = LookupDict.IndexOf(column.Id.ToLower());
                        string shortCut = QackControllerRowA[args.ShortcutName][bank];
                        m_shortKuts.SetState(shortCut, buttonIndex);
                    }
                }

            }

        }
        /// <summary>
        /// TCS and Columns sync - The routine that triggers the named input for each A, B or DSK row button of a TCS.
        /// </summary>
        /// <param name="sender">the sender of the event.  All shortcuts can have a delegate attached to it</param>
        /// <param name="args"></param>
        protected void HandleTCSShortcut(object sender, ShortcutEventArgs args)
        {
            SurfaceBank surfaceBank = default(SurfaceBank);

            // Alt-Shift CTRL - are these buttons that affect MiniCS surface entries in the Cuts system, currently we only process
            // these 'MODIFIERS' and 'BANK SELECT" buttons for the MINICS and will expand that to include Gemini.
            int bank = _cS.Alt ? 2 : 1;


            // A and B row presses both use the "main_virtualinputs" lookup list of the
            // modifier-selected bank.
            if (args.ShortcutName.FastEquals("tcs_main_virtualinputs_a_row") || args.ShortcutName.FastEquals("tcs_main_virtualinputs_b_row"))
            {
                // When the TCS delegate state is "audio", row presses are not turned into named
                // inputs.
                object delegateValue = m_shortKuts.GetState("tcs_delegate");
                string ShortCutDel = delegateValue as string;

                // if delegate state is set to audio then we do not propogate the button states between rows
                if (ShortCutDel != null && ShortCutDel.FastEquals("audio")) return;

                surfaceBank = new SurfaceBank(_currentProduct, "tcs", "main_virtualinputs", bank);
                List<string> TCSLookupDict = null;
                int tcsRowIndex;

                var bankExists = _lookupDictionary.TryGetValue(surfaceBank, out TCSLookupDict);

                if (bankExists && args.Value is int intVal)
                {
                    tcsRowIndex = intVal;
                }
                else
                    return;

                // Positions outside the list, and empty entries, trigger nothing.
                if (tcsRowIndex >= 0 && tcsRowIndex < TCSLookupDict.Count)
                {
                    // The row prefix is swapped for that row's named-input shortcut; for example
                    // "tcs_main_virtualinputs_a_row" becomes "tcs_a_row_named_input".
                    string NamedSrcSetShortcut = args.ShortcutName.Contains("_a_") ?
                        args.ShortcutName.Replace("tcs_main_virtualinputs_a_row", "tcs_a_row_named_input") :
                        args.ShortcutName.Replace("tcs_main_virtualinputs_b_row", "tcs_b_row_named_input");

                    #region Trigger the named input of the pressed row button
                    string portedptr_src = TCSLookupDict[tcsRowIndex];
                    if (!String.IsNullOrEmpty(portedptr_src))
                    {
                        m_shortKuts.TriggerShortcut(NamedSrcSetShortcut, portedptr_src);
                    }
                    #endregion
                }
            }// DSK handling below...
            else if (args.ShortcutName.StartsWith("tcs_main_virtualinputs_dskrow_bank"))
            {
                bool bank1 = args.ShortcutName.EndsWith("_bank1");
                bool bank2 = args.ShortcutName.EndsWith("_bank2");

                if (bank1 || bank2)
                {
                    surfaceBank = new SurfaceBank(_currentProduct, "tcs", "main_virtualinputs", bank1 ? 1 : 2);
                    List<string> TCS_DSKLookupDict = null;
                    int rowIndex;

                    var bankExists = _lookupDictionary.TryGetValue(surfaceBank, out TCS_DSKLookupDict);

                    if (bankExists && args.Value is int intVal)
                    {
                        rowIndex = intVal;
                    }
                    else
                        return;

                    if (rowIndex >= 0 && rowIndex < TCS_DSKLookupDict.Count)
                    {
                        // Both DSK banks feed the single "tcs_dsk_select_named_input" shortcut.
                        string NamedSrcSetShortcut = "tcs_dsk_select_named_input";

                        string portedptr_src = TCS_DSKLookupDict[rowIndex];
                        if (!String.IsNullOrEmpty(portedptr_src))
                        {
                            m_shortKuts.TriggerShortcut(NamedSrcSetShortcut, portedptr_src);
                        }
                    }
                }
            }
        }
        protected void TranslateCSesShortcutChange(object sender, ShortcutEventArgs args)
        {
            string shortcut = args.ShortcutName;

            // A button value from any of these prefixed surfaces is re-triggered under the name
            // with the prefix removed. The loop stops at the first prefix that matches.
            string[] commonPrefixes = { "cs8000_", "tc1l_", "strip1_", "strip2_", "strip3_", "strip4_" };

            // Only int button values are forwarded.
            if (args.Value is int)
            {
                int? btnIndex = (int)args.Value;

                foreach (string prefix in commonPrefixes)
                {
                    if (shortcut.StartsWith(prefix))
                    {
                        ShortcutEventArgs newargs = new ShortcutEventArgs();

                        // The matched prefix is replaced with empty text; for example
                        // "strip2_a_row" becomes "a_row".
                        newargs.ShortcutName = shortcut.ReplaceFirst(prefix, String.Empty);

                        // Framebuffer shortcuts carry the button index as a "preset" value; all
                        // others carry it as the plain Value.
                        if (shortcut.Contains("framebuffer")) newargs.SetValue("preset", btnIndex);
                        else newargs.Value = btnIndex;

                        m_shortKuts.TriggerShortcut(newargs.ShortcutName, newargs);

                        break;

                    }
                }
            }

        }


        /// <summary>
        /// Send the events to the Gemini LCD panels - DSK, KeyAndFill row, and Gemini1-Gemini2
        /// It does all of the work to resolve source string to provide consistent labeling across.
        /// </summary>
        protected void SendSourcesToLcds()
        {
            // OLED bitmaps are set before the labels. Stripes whose delegate state is empty are
            // skipped.
            if (!GeminiConnected) return;

            SetGeminiBitmapsForAllStripes();

            _stripes_prefix.ForEach(strip =>
            {
              
                string StripeOutput = strip + _delegate;
                string StripeDelegate = (string)m_shortKuts.GetState(StripeOutput);

                if (string.IsNullOrEmpty(StripeDelegate))
                    return;

                // As in the lighting pass, the delegates are sorted and only the first one decides
                // the path. Here that first delegate is checked against the TheMixOutNames keys,
                // with whitespace removed and lowercased.
                List<string> StripeDelegates = StripeDelegate.Split('|').ToList();
                StripeDelegates.Sort();

                string firstStripeDel = StripeDelegates.First();
                bool IsMixOutMiddle = TheMixOutNames.Select(KV => KV.Key.RemoveWhitespace().ToLower()).Contains(firstStripeDel);
                // The stripe number is taken from the digits in the stripe name and selects which
                // LCD strip receives the labels.
                int stripeIndex = strip.ExtractNumbersAsInt();

                if (IsMixOutMiddle)
                {
                    string DefaultDelegateLookupShortcut = strip + _underline +  new string(firstStripeDel.Take(3).ToArray());
                    foreach (KeyValuePair<string, List<string>> kv in GetGeminiLookupDictList(DefaultDelegateLookupShortcut))
                    {
                        var val = kv.Value;
                        if (val.Count() != 0)
                        {
                            List<string> ThaList = new List<string>();

                            foreach (string src in val)
                            {
                                Column column = null;
                                // Each label is chosen in order: mix-out display name, then mapped
                                // surface name, then column short name. An unmatched entry adds an
                                // empty string, so each label keeps the position of its button.
                                KeyValuePair<string, string> MixOutNames =  TheMixOutNames.FirstOrDefault(KV => KV.Key.RemoveWhitespace().ToLower().Equals(src));
                                KeyValuePair<string, string> validMappedName = dictUI2SurfaceMappings.FirstOrDefault(KV => KV.Value.Equals(src));

                                if (Components.UI.Controls.ControlsHelper.IsKeyValuePairNotDefault(MixOutNames))
                                    ThaList.Add(MixOutNames.Value);
                                else if (Components.UI.Controls.ControlsHelper.IsKeyValuePairNotDefault(validMappedName))
                                    ThaList.Add(validMappedName.Value);
                                else if ((column = ColumnList.GetColumnList().GetColumnById(src)) != null)
                                    ThaList.Add(column.CustomShortName);
                                else ThaList.Add(string.Empty);
                            }

                            // Every panel group gets its own copy of the label list, and each
                            // group is then told to send that strip.
                            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.FillByStripFromList(stripeIndex, ThaList.ToList()));
                            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.SendLCDStateForStrip(stripeIndex));
                        }
                    }
                }
                else
                {
                    SendSourcesToLcd(strip);

                    #region Attach to Dsk Select Delegate and DSKSelectNamedInput if DSK Rowselect flags change.
                    // Non-mix-out stripes are refreshed through DskRowDelegateFlags and
                    // DskSelectNamedInput whenever the DSK row flags or the DSK select named input
                    // of this stripe change.
                    m_shortKuts.AttachToStateChange(strip + "_select_dskrow_delegate_flags", DskRowDelegateFlags);
                    m_shortKuts.AttachToStateChange($"{strip}_dsk{stripeIndex}_select_named_input", DskSelectNamedInput);

                    #endregion
                }
            });
        }

        private void SetGeminiBitmapsForAllStripes()
        {
            // Only connected surfaces are updated. Each one uses its stripe's "_oled_delegates"
            // session attribute, or "main" when that attribute is empty.
            foreach (KeyValuePair<string, List<GeminiSurface>> GeminiSurfList in GeminiSurfacesPerStrip)
            {
                foreach (var GeminiSurf in GeminiSurfList.Value)
                {
                    if (GeminiSurf.Connected)
                    {
                        string strip = GeminiSurfList.Key;

                        string StripeOutput = strip + _delegate;
                        string oledDelegates = Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute(strip + "_oled_delegates");
                     
                        if (String.IsNullOrEmpty(oledDelegates))
                        {
                            SetGeminiBitmapForStripe(strip, GeminiSurf, "main");
                       }
                        else
                        {
                            SetGeminiBitmapForStripe(strip, GeminiSurf, oledDelegates);
                        }
                    }
                }
            }


        }

        private void SetGeminiBitmapForStripe(string strip, GeminiSurface geminiSurf, string selectedDel)
        {
            // An empty selection changes nothing.
            if (String.IsNullOrEmpty(selectedDel)) return;

    
                // The selection is stored back into the session so that later passes reuse it.
                Components.UI.Config.SessionHandler.GetSessionHandler().SetAttribute(strip + "_oled_delegates", selectedDel, false);

                int stripeIndex = strip.ExtractNumbersAsInt();
                // A selection with more than one delegate is marked as a combination in the
                // bitmap.
                bool isCombo = selectedDel.Contains('|');

                List<string> StripeDelegates = selectedDel.Split('|').ToList();
                StripeDelegates.Sort();

                string firstStripeDel = StripeDelegates.First();

                // The bitmap is built from the first sorted delegate. An even stripe number gives
                // position 1 and an odd one gives 2; for example stripe 4 gives 1 and stripe 3
                // gives 2.
                bool setsBitMap = geminiSurf.SetStripeBitmap(strip, new GeminiBitmap(firstStripeDel, stripeIndex % 2 == 0 ? 1 : 2, isCombo).GetBase16());
                
                geminiSurf.BitmapId        = firstStripeDel;
                geminiSurf.StripeIndex     = stripeIndex % 2 == 0 ? 1 : 2;
                geminiSurf.SelectedStripe  = strip;

                // An oled_bitmap command is sent only when SetStripeBitmap returns true. It
                // carries the surface name and the bitmap data read from a clone of the surface.
                if (setsBitMap)
                {
                    Action<GeminiSurface> Act = (gemSurf) =>
                    {
                        XElement oled_bitmap = new XElement("oled_bitmap",
                            new XAttribute("surface_name", gemSurf.SurfaceName),
                            new XAttribute("data", gemSurf.GetStripeBitmap()));

                        m_shortKuts.SendSurfaceCommand(oled_bitmap, _exiting);
                    };
                    Act(geminiSurf.CloneMe());
                }
        }
        #endregion

        #endregion

    } // ProductSurfaceDelegate CLASS
} // namespace Modules.UI
