/*
 * Maps product UI shortcut and state names to control surface shortcut names and back, using XML
 * mapping files. InitLookupDictionary loads a main and a default mapping file into dictionaries
 * keyed by SurfaceBank (product, surface, row type, bank), each holding an ordered list of
 * lowercased source names. It then attaches handlers to generated surface shortcut names and to UI
 * state names. When a UI state changes, the Translate handlers find the new input's position in
 * the matching source list and send that index to each connected surface's shortcut. The lookup
 * dictionary, the connected-surface set, the state cache and the one-shot missing-surface log flag
 * are shared by all handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.Macros;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using FrameWork.Debug.CLR;
using FrameWork.Versions.CLR;


namespace Modules.UI
{
    /// <summary>
    /// Uses a series of xml files to determine what control surface shortcuts translate to what UI shortcuts
    /// </summary>
    public partial class ProductSurfaceDelegate
    {
        /// <summary>
        /// Builds the lookup tables and attaches every handler; when configFilename does not exist,
        /// the method does nothing at all, so no handlers are attached and the initialized flag is
        /// not set here.
        /// </summary>
        public void InitLookupDictionary(string configFilename)
        {
            // Must be read first because BuildLookupDictionary keeps only product elements whose
            // name attribute matches this value, ignoring case.
            _currentProduct = Access.ProductName();
            if (File.Exists(configFilename))
            {
                // A new dictionary is created on each call, so re-running with another file
                // replaces the previous mappings instead of merging them.
                _lookupDictionary = new Dictionary<SurfaceBank, List<string>>();
                BuildLookupDictionary(_lookupDictionary, configFilename);

                // The default mappings come from a fixed file name in a per-product folder under
                // the shared program data directory.
                string defaultCfg = string.Format(@"C:\ProgramData\ZennoNia\{0}\Configuration\product_surface_mappings.xml", this._currentProduct);
              
                if (File.Exists(defaultCfg))
                {
                    _defLookupDictionary = new Dictionary<SurfaceBank, List<string>>();
                    BuildLookupDictionary(_defLookupDictionary, defaultCfg);
                }
                else
                {
                    // When the current product has no default file, the same file name is tried
                    // under a fixed product folder.
                    defaultCfg = string.Format(
                        @"C:\ProgramData\ZennoNia\{0}\Configuration\product_surface_mappings.xml",
                        "TriCaster"); 
                    
                    if (File.Exists(defaultCfg))
                    {
                        _defLookupDictionary = new Dictionary<SurfaceBank, List<string>>();
                        BuildLookupDictionary(_defLookupDictionary, defaultCfg);
                    }
                    else
                    {
                        defaultCfg = string.Format(@"C:\ProgramData\ZennoNia\{0}\Configuration\product_surface_mappings.xml", this._currentProduct);
                        // With neither default file present, the default table becomes a copy of
                        // the main one; the Dictionary copy constructor copies only references, so
                        // both tables share the same source lists.
                        _defLookupDictionary = new Dictionary<SurfaceBank, List<string>>(_lookupDictionary);
                    }
                }
                
                //Adding support for most base shortcuts

                HashSet<string> attachments = new HashSet<string>();
                HashSet<string> toggle_attachments = new HashSet<string>();
                // Loops over the full cross product of distinct surfaces, row types and banks from
                // the keys, so a combination that is not itself a key still gets attached.
                // Example: surface "s", bank 2, row type "r" and supported shortcut "x" give
                // "s_bank2_r_x", while a gemini surface drops the bank number and gives
                // "s_bank_r_x".
                foreach (var surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                {
                    foreach (var rowtype in _lookupDictionary.Keys.Select(k => k.RowType).Distinct())
                    {
                        foreach (var bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                        {
                            if (_supportedShortcuts.ContainsKey(rowtype))
                            {
                                foreach (var supportedshortcut in _supportedShortcuts[rowtype])
                                {
                                    bool isgemini = surface.StartsWith(_gemini);
                                    string shortcut = string.Format("{0}_bank{1}_{2}_{3}",
                                        surface, isgemini ? string.Empty : bank.ToString(), rowtype, supportedshortcut);
                                    // Gemini names are identical for every bank, so this set check
                                    // stops the same name being attached more than once; it is
                                    // tested before the toggle rename, and the renamed form is
                                    // what gets stored.
                                    if (!attachments.Contains(shortcut))
                                    {
                                        // For example, "s_bank1_main_toggle_x" becomes
                                        // "s_bank1_toggle_x".
                                        shortcut = shortcut.Replace("main_toggle", "toggle");
                                        m_shortKuts.AttachToShortcut(shortcut, HandleShortcut);
                                        attachments.Add(shortcut);
                                    }
                                }
                            }
                        }
                    }
                }

                //Added support for additional addons
                foreach (var surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                {
                    //cs850 or cs450 addon
                    if (surface.FastEquals("cs850") || surface.FastEquals("cs450"))
                    {
                        // cs850 and cs450 surfaces with a "main_dskrow" row type get two select
                        // shortcuts per bank, for example "cs850_bank1_main_dsk1_select" and
                        // "cs850_bank1_main_dsk2_select".
                        foreach (var rowtype in _lookupDictionary.Keys.Select(k => k.RowType).Distinct())
                        {
                            if (rowtype.FastEquals("main_dskrow"))
                            {
                                foreach (var bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                                {
                                    if (_supportedShortcuts.ContainsKey(rowtype))
                                    {
                                        foreach (var dsk in new string[] { "_dsk1_select", "_dsk2_select" })
                                        {
                                            string nrow = rowtype.Replace("_dskrow", dsk);
                                            string shortcut = string.Format("{0}_bank{1}_{2}",
                                                surface, bank.ToString(), nrow);
                                            m_shortKuts.AttachToShortcut(shortcut, HandleShortcut);
                                            attachments.Add(shortcut);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (surface.FastEquals("tcs"))
                    {
                        // The tcs names are fixed and do not depend on bank:
                        // "tcs_main_virtualinputs_a_row" and "tcs_main_virtualinputs_b_row" go to
                        // HandleTCSShortcut.
                        foreach (var rowtype in _lookupDictionary.Keys.Select(k => k.RowType).Distinct())
                        {
                            if (rowtype.FastEquals("main_virtualinputs"))
                            {
                                foreach (var action in new string[] {"a_row", "b_row"})
                                {
                                    string shortcut = string.Format("{0}_{1}_{2}",
                                        "tcs", "main_virtualinputs", action);
                                    m_shortKuts.AttachToShortcut(shortcut, HandleTCSShortcut);
                                    attachments.Add(shortcut);
                                }
                            }
                            else if (rowtype.FastEquals("virtualinputs_dskrow"))
                            {
                                // Yields "tcs_main_virtualinputs_dskrow_bank1" and
                                // "tcs_main_virtualinputs_dskrow_bank2".
                                foreach (var bank in  new string[] {"bank1", "bank2"})
                                {
                                    string shortcut = string.Format("{0}_{1}_{2}",
                                        "tcs", "main_virtualinputs_dskrow", bank);
                                    m_shortKuts.AttachToShortcut(shortcut, HandleTCSShortcut);
                                    attachments.Add(shortcut);
                                }
                            }
                        }       
                    }
                    //swit4/5 addon
                    else if (surface.FastEquals("swit45") || surface.FastEquals("minics"))
                    {
                        foreach (var rowtype in _lookupDictionary.Keys.Select(k => k.RowType).Distinct())
                        {
                            if (rowtype.FastEquals("main"))
                            {
                                // Six button names per swit45 or minics surface, for example
                                // "minics_bank2_toprow", all routed to HandleMiniCSShortcut.
                                foreach (var button in new string[] {"bank1_a_row", "bank1_b_row", "bank1_toprow", "bank2_a_row",
                                    "bank2_b_row", "bank2_toprow"})
                                {
                                    string shortcut = string.Format("{0}_{1}",
                                        surface, button);
                                    m_shortKuts.AttachToShortcut(shortcut, HandleMiniCSShortcut);
                                    attachments.Add(shortcut);

                                    // Removes the bank segment, so "minics_bank2_toprow" becomes
                                    // the state name "minics_toprow"; the bank1 and bank2 buttons
                                    // therefore reduce to the same state name.
                                    shortcut = shortcut.Replace(button.Split('_')[0] + "_", string.Empty);
                                    m_shortKuts.AttachToStateChange(shortcut, HandleMiniCSState);
                                }
                            }
                        } 
                    }

                    
                }
                //Those open shortcuts perhaps not the best solution perf. wise so adding support by hard link by product surface combo for variants & cs8000 android stuffs....
                foreach (string magicblade in new string[] {"cs8000", "tc1l", "strip1", "strip2", "strip3","strip4"})
                {
                    // These names are attached whatever the mapping file holds, and both go to
                    // TranslateCSesShortcutChange.
                    m_shortKuts.AttachToShortcut(magicblade + "_framebuffer_title_select_anim_preset", TranslateCSesShortcutChange);
                    m_shortKuts.AttachToShortcut(magicblade + "_framebuffer_title_select_data_preset", TranslateCSesShortcutChange);
                }

                //Adding support for all states we can retrieve
                foreach (var rowtype in _lookupDictionary.Keys.Select(k => k.RowType).Distinct())
                {
                    if (_supportedShortcuts.ContainsKey(rowtype))
                    {
                        foreach (var shortcut in _supportedShortcuts[rowtype])
                        {
                            // Example: row type "r" and shortcut "x" give "r_x_named_input".
                            var state = string.Join("_", new string[] {rowtype, shortcut, "named_input"});
                            if (!attachments.Contains(state))
                            {
                                m_shortKuts.AttachToStateChange(state, TranslateStateChange);
                                toggle_attachments.Add(state);
                            }
                        }
                    }
                }

                // Both DSK select states share one handler, which reads the DSK number back out of
                // the shortcut name.
                m_shortKuts.AttachToStateChange("main_dsk1_select_named_input", TranslateMainDSKStateChange);
                m_shortKuts.AttachToStateChange("main_dsk2_select_named_input", TranslateMainDSKStateChange);

                // Composes one state name for each pairing of stripe prefix and virtual input
                // option, with three suffixes each, all routed to TranslateStateChange.
                for (int i = 0; i < _stripes_prefix.Length; i++)
                {
                    for (int j = 0; j < VirtualInputsOptions.Length; j++)
                    {
                        m_shortKuts.AttachToStateChange(_stripes_prefix[i] + _underline + VirtualInputsOptions[j] +  _rowtoggle_ac_row_named_input, TranslateStateChange); 
                        m_shortKuts.AttachToStateChange(_stripes_prefix[i] + _underline + VirtualInputsOptions[j] + _rowtoggle_bd_row_named_input, TranslateStateChange);
                        m_shortKuts.AttachToStateChange(_stripes_prefix[i] + _underline + VirtualInputsOptions[j] + _dskrow_select_named_input, TranslateStateChange);
                    }
                }

                // The tcs row and DSK states go to TranslateTCSStateChange, which splits on the
                // shortcut name.
                m_shortKuts.AttachToStateChange("tcs_a_row_named_input", TranslateTCSStateChange);
                m_shortKuts.AttachToStateChange("tcs_b_row_named_input", TranslateTCSStateChange);
                m_shortKuts.AttachToStateChange("tcs_dsk1_select_named_input", TranslateTCSStateChange);
                m_shortKuts.AttachToStateChange("tcs_dsk2_select_named_input", TranslateTCSStateChange);

                // Frame buffer selection is forwarded to six device prefixes by
                // TranslateFrameBufferStateChange.
                m_shortKuts.AttachToStateChange("framebuffer_select", TranslateFrameBufferStateChange);


                // Each name produced from the "ptz_input" base gets an auto focus and an auto iris
                // state handler.
                foreach (var ptzname in "ptz_input".RepeatStringWithIndexAppended(16, 1))
                {
                    m_shortKuts.AttachToStateChange(ptzname + "_set_auto_focus", TranslatePTZStateChange);
                    m_shortKuts.AttachToStateChange(ptzname + "_set_auto_iris", TranslatePTZStateChange);
                }

                // Set only after the tables and attachments exist, so the startup replay below
                // runs against a complete setup.
                _IsInitialized = true;

                // Surfaces that connected before initialization are replayed from a copy of the
                // list, and the list is cleared afterward so each one is replayed once.
                foreach (var surfaceName in _startupConnectedSurfaces.ToList())
                {
                    HandleSurfaceConnected(surfaceName, true);
                }

                _startupConnectedSurfaces.Clear();

                //required for not losing any cs that doesn't produce connection pulse...
                HandleSurfaceConnected("Keyboard", false);
            }
        }

        /// <summary>
        /// Fills TheLookUp from one XML file by walking product, then surface, then surface_bank
        /// elements, keeping only the product whose name matches _currentProduct. Keys that already
        /// exist are overwritten, so a later bank entry for the same key wins. As a side effect,
        /// any module_name attributes are recorded in _surfaceNameTranslations as aliases of the
        /// surface name.
        /// </summary>
        private void BuildLookupDictionary(Dictionary<SurfaceBank, List<string>> TheLookUp, string configFilename)
        {
            XElement xDoc = XElement.Load(configFilename);
            foreach (XElement product in xDoc.Elements("product")
                .Where(el => string.Equals(_currentProduct, (string)el.Attribute("name"), StringComparison.OrdinalIgnoreCase)))
            {
                foreach (XElement surface in product.Elements("surface"))
                {
                    foreach (XElement bank in surface.Elements("surface_bank"))
                    {
                        string product_name = (string)product.Attribute("name");
                        string surface_name = (string)surface.Attribute("name");
                        // Aliases are recorded once per bank element and before the empty-name
                        // check below, so a surface with no name still registers its module names.
                        if(surface.HasAttribute("module_name"))
                            _surfaceNameTranslations[(string) surface.Attribute("module_name")] = surface_name;
                        if(surface.HasAttribute("module_name2"))
                            _surfaceNameTranslations[(string) surface.Attribute("module_name2")] = surface_name;
                        if (surface.HasAttribute("module_name3"))
                            _surfaceNameTranslations[(string)surface.Attribute("module_name3")] = surface_name;
                        // Banks under a product or surface with no name are skipped, although the
                        // aliases above are already stored.
                        if (string.IsNullOrEmpty(product_name) || string.IsNullOrEmpty(surface_name)) continue;
                        string banknumber = (string)bank.Attribute("bank");
                        // A missing or non-numeric bank attribute leaves 0, because int.TryParse
                        // writes 0 to its out value on failure.
                        int int_banknumber = 1;
                        int.TryParse(banknumber, out int_banknumber);                        
                        List<string> sources = new List<string>();
                        SurfaceBank sb = new SurfaceBank(product_name, surface_name, (string)bank.Attribute("rowtype"), int_banknumber);
                        foreach (XElement sourcePath in bank.Elements("source"))
                        {
                            // Sources are lowercased and kept in file order; the translators
                            // lowercase the incoming value and use its position in this list as
                            // the index they send.
                            sources.Add(sourcePath.Value.ToLower());
                        }

                        // A "stripX" row type is a wildcard: "stripX_r" is stored under "strip1_r"
                        // through "strip4_r" and also "main_r", and all five keys share the same
                        // list instance.
                        if (sb.RowType.Contains("stripX"))
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                string rt2 = sb.RowType.Replace("stripX", "strip" + (i + 1));
                                SurfaceBank sb2 = new SurfaceBank(sb.Product, sb.Surface, rt2, sb.Bank);
                                TheLookUp[sb2] = sources;
                            }

                            SurfaceBank sb1 =
                                new SurfaceBank(sb.Product, sb.Surface, sb.RowType.Replace("stripX", "main"), sb.Bank);
                            TheLookUp[sb1] = sources;

                        }
                        else
                        {

                            TheLookUp[sb] = sources;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sends the main DSK selection to cs850 and cs450 surfaces. The DSK number comes from the
        /// shortcut name (1 or 2), and non-string values are ignored. For every bank that has a
        /// "main_dskrow" entry for the surface, the position of the input in that list is sent; an
        /// input that is not listed gives -1, and that value is sent as is.
        /// </summary>
        protected void TranslateMainDSKStateChange(object sender, FeedbackEventArgs args)
        {
            if (!(args.Value is string)) return;
            var input = ((string)args.Value).ToLower();
            var rowtype = "main_dskrow";
            var dskNo = args.ShortcutName.Contains("dsk1") ? 1 : ((args.ShortcutName.Contains("dsk2") ? 2 : (int?) null));
            if (string.IsNullOrEmpty(rowtype) && !dskNo.HasValue) return;
            if (_supportedShortcuts.ContainsKey(rowtype) && dskNo.HasValue)
            {
                foreach (var surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                {
                    // Only surfaces whose name starts with "cs850" or "cs450" take this branch.
                    bool iscs850 = surface.StartsWith("cs850");
                    bool iscs450 = surface.StartsWith("cs450");
                    bool istcs = surface.StartsWith("tcs");

                    // tcs surfaces are recognized but take no action here; their DSK state arrives
                    // through TranslateTCSStateChange.
                    if (iscs850 || iscs450)
                    {
                        foreach (var bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                        {
                            var product_surface_dskrowselect = new SurfaceBank(
                                _currentProduct, surface, rowtype, bank);
                            if (_lookupDictionary.ContainsKey(product_surface_dskrowselect))
                            {
                                var idx = _lookupDictionary[product_surface_dskrowselect].IndexOf(input);
                                string retrno = surface;
                                string extbank = bank.ToString();
                                // Example: with DSK number 2, "main_dskrow" becomes "main_dsk2",
                                // so the shortcut for cs850 bank 1 is
                                // "cs850_bank1_main_dsk2_select", the same name attached during
                                // initialization.
                                string sfx = iscs850 || iscs450 && rowtype.FastEquals("main_dskrow") ? rowtype.Replace("dskrow", "dsk" + dskNo.Value) : rowtype;

                                string row = sfx + "_select";

                                string shortcut = string.Format("{0}_bank{1}_{2}",
                                    retrno, extbank, row);


                                // Logs only the first time no surface is connected; the flag is
                                // not reset in this file, so later misses stay silent.
                                if (_connectedSurfaces.Count() == 0 && !_HasFailedDueToMissingSurface)
                                {
                                    DebugOut.FrameworkDebugOutput($"Tried to send product/surface states but there was no surface connected", "UISURF");
                                    _HasFailedDueToMissingSurface = true;
                                }

                                // The lookup still runs for surfaces that are not connected, but
                                // only connected ones receive the state.
                                if (_connectedSurfaces.Contains(surface))
                                {
                                    m_shortKuts.SetState(shortcut, idx);
                                }


                            }
                        }
                    }
                    else if (istcs)
                    {
                    }

                }


            }
        }

        /// <summary>
        /// Handles tcs states in two ways. DSK select names resolve the value to a column and send
        /// the column Id's position for banks 1 and 2. A/B row names send the input's position for
        /// the single bank picked by the Alt state, along with a matching VU meter bit mask.
        /// </summary>
        protected void TranslateTCSStateChange(object sender, FeedbackEventArgs args)
        {

            if (!(args.Value is string)) return;
            var input = ((string) args.Value).ToLower();
            var rowtype = "main_virtualinputs";
            if (string.IsNullOrEmpty(rowtype)) return;

            if (args.ShortcutName.Equals("tcs_dsk1_select_named_input") ||
                args.ShortcutName.Equals("tcs_dsk2_select_named_input"))
            {
                // The value is treated as a column name, and the column's lowercased Id is what
                // gets looked up; if no column has that name, nothing is sent.
                Column dskcol = ColumnList.GetColumnList().GetColumnByName((string)args.Value);
                // Index 0 of each list is a placeholder, so the bank number (1 or 2) can be used
                // directly as the index; bank 2 picks "tcs_main_virtualinputs_dskrow_bank2".
                IDictionary<string, List<string>> dictShortcuts = new Dictionary<string, List<string>>()
                {
                    { "tcs_dsk1_select_named_input", new List<string>(){"", "tcs_main_virtualinputs_dskrow_bank1", "tcs_main_virtualinputs_dskrow_bank2"}},
                    { "tcs_dsk2_select_named_input", new List<string>(){"", "tcs_main_virtualinputs_dskrow_bank1", "tcs_main_virtualinputs_dskrow_bank2"}}
                };
                rowtype = "virtualinputs_dskrow";
                string surface = "tcs";
                if ( dskcol != null && _connectedSurfaces.Contains(surface))
                {
                    foreach (var bank in Enumerable.Range(1, 2))
                    {
                        var sb = new SurfaceBank(_currentProduct, surface, rowtype, bank);
                        List<string> optionsAvailable = new List<string>();
                        // The list created above is replaced by TryGetValue; banks that have no
                        // entry are skipped.
                        if(_lookupDictionary.TryGetValue(sb, out optionsAvailable))
                        {
                            var idx = optionsAvailable.IndexOf(dskcol.Id.ToLower());
                            string shortcut = dictShortcuts[args.ShortcutName][bank];
                            m_shortKuts.SetState(shortcut, idx);
                        }
                    }
                }
            }
            else
            {
                foreach (var surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                {
                    foreach (var bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                    {
                        // Only one bank is active at a time: bank 1 when Alt is off and bank 2
                        // when it is on.
                        bool cdt1 = bank == 1 && !_cS.Alt;
                        bool cdt2 = bank == 2 && _cS.Alt;
                        var sb = new SurfaceBank(_currentProduct, surface, rowtype, bank);
                        if (_lookupDictionary.ContainsKey(sb) && (cdt1 || cdt2))
                        {
                            var idx = _lookupDictionary[sb].IndexOf(input);
                            // "tcs_a_row_named_input" becomes "tcs_main_virtualinputs_a_row"; any
                            // name without "_a_" is treated as the B row.
                            string shortcut = args.ShortcutName.Contains("_a_") ? args.ShortcutName.Replace( "tcs_a_row_named_input",  "tcs_main_virtualinputs_a_row") : args.ShortcutName.Replace("tcs_b_row_named_input",  "tcs_main_virtualinputs_b_row");

                            if (_connectedSurfaces.Count() == 0 && !_HasFailedDueToMissingSurface)
                            {
                                DebugOut.FrameworkDebugOutput($"Tried to send product/surface states but there was no surface connected", "UISURF");
                                _HasFailedDueToMissingSurface = true;
                            }

                            if (_connectedSurfaces.Contains(surface))
                            {
                                m_shortKuts.SetState(shortcut, idx);
                                shortcut = args.ShortcutName.Contains("_a_") ? args.ShortcutName.Replace("tcs_a_row_named_input", "tcs_a_vu_meter") : args.ShortcutName.Replace("tcs_b_row_named_input", "tcs_b_vu_meter");
                                // The VU meter receives a one-hot mask of the index: an index of 3
                                // gives 8, and an index of -1 gives Math.Pow 0.5, which the int
                                // cast turns into 0.
                                m_shortKuts.SetState(shortcut, (int)Math.Pow(2, idx), string.Empty, true);
                            }
                        }

                    }
                }
            }

        }


        /// <summary>
        /// Forwards a frame buffer state to six device prefixes, for example
        /// "cs8000_framebuffer_select". Value must be a boxed int or null, because the nullable
        /// cast unboxes it; null sends nothing.
        /// </summary>
        protected void TranslateFrameBufferStateChange(object sender, FeedbackEventArgs args)
        {
            var tcsrenderbuffer = args.ShortcutName;
            var value = (int?) args.Value;
            if (value.HasValue)
            {
                foreach (string co5_derivatives in new string[] {"cs8000_","tc1l_", "strip1_", "strip2_", "strip3_", "strip4_"})
                {
                    // The event args object only carries the name and value into SetState and is
                    // not raised as an event.
                    ShortcutEventArgs ee = new ShortcutEventArgs();
                    ee.ShortcutName = co5_derivatives + tcsrenderbuffer;
                    ee.Value = value.Value;
                    m_shortKuts.SetState(ee.ShortcutName, ee.Value, null, true);
                }
            }
        }


        /// <summary>
        /// Keeps one flag array each for auto focus and auto iris across all PTZ inputs, and sends
        /// the whole array as a single int on every change. The number taken from the shortcut
        /// name, minus one, is the position that gets updated. Value must be a boxed bool.
        /// </summary>
        protected void TranslatePTZStateChange(object sender, FeedbackEventArgs args)
        {
            var incoming_shortcut = args.ShortcutName;
            var value = (bool) args.Value;
            int input_number = incoming_shortcut.ExtractNumbersAsInt()-1;

            if (args.ShortcutName.EndsWith("_set_auto_focus"))
            {
                arrPtzAutoFocus.Set(input_number, value);
                ShortcutEventArgs ee = new ShortcutEventArgs();
                ee.Value = arrPtzAutoFocus.ToInt();
                ee.ShortcutName = "ptzs_flags_set_auto_focus";
                m_shortKuts.SetState(ee.ShortcutName, ee.Value, null, true);
            }

            else  if (args.ShortcutName.EndsWith("_set_auto_iris"))
            {
                arrPtzAutoIris.Set(input_number, value);
                ShortcutEventArgs ee = new ShortcutEventArgs();
                ee.Value = arrPtzAutoIris.ToInt();
                ee.ShortcutName = "ptzs_flags_set_auto_iris";
                m_shortKuts.SetState(ee.ShortcutName, ee.Value, null, true);
            }
            
        }

        /// <summary>
        /// Translates a generic row state into surface shortcut indexes. Non-string values and the
        /// literal "framebuffer" are ignored. The name is first reduced by removing any virtual
        /// input option prefix, and then split into a row type and a mix type by prefix matching.
        /// Delegated mix-out rows go to SetMixOutGeminiState; all other rows are looked up per
        /// surface and bank as in the other translators.
        /// </summary>
        protected void TranslateStateChange(object sender, FeedbackEventArgs args)
        {
            if (!(args.Value is string)) return;
            if (string.Equals((string)args.Value, "framebuffer")) return;
            #region shortcut_name_reduction

            string ShortcutName = args.ShortcutName;
            // Reduction applies only to names that begin with an entry of _rowTypesI; the option
            // found inside that entry, plus the underline, is removed from the name.
            string found = _rowTypesI.FirstOrDefault(strip_me => args.ShortcutName.StartsWith(strip_me));
            if (!string.IsNullOrEmpty(found))
            {
                string strip_assigned = VirtualInputsOptions.FirstOrDefault(me => found.Contains(me));
                if (!string.IsNullOrEmpty(strip_assigned))
                {
                    ShortcutName = ShortcutName.Replace($"{strip_assigned}{_underline}", "");

                    // For a strip-prefixed name, the state is dropped unless the strip's delegate
                    // state names the same option or contains it; an empty delegate state also
                    // drops the state.
                    if (ShortcutName.StartsWith("strip"))
                    {
                        var strip = ShortcutName.Split('_').FirstOrDefault();

                        string strip_specified_cs = (string)m_shortKuts.GetState(strip + _delegate);

                        if(string.IsNullOrEmpty(strip_specified_cs)) return;

                        if(strip_assigned.Equals(strip_specified_cs) || strip_specified_cs.Contains(strip_assigned)) { }
                        else return;
                    }
                }
            }

            #endregion
            var input = ((string) args.Value).ToLower();
            // The first entry of _rowTypes that prefixes the name wins, so if one row type is a
            // prefix of another, list order decides which one matches.
            var rowType = _rowTypes.FirstOrDefault(rtype => ShortcutName.StartsWith(rtype));
            string mixType = null;
            if (string.IsNullOrEmpty(rowType)) return;
            // Example: row type "r" with a supported shortcut "x" matches the name
            // "r_x_named_input", giving the mix type "x".
            if (_supportedShortcuts.ContainsKey(rowType)) mixType = _supportedShortcuts[rowType].FirstOrDefault(scut => ShortcutName.StartsWith(string.Join("_", new[]{rowType, scut})));
            if (!string.IsNullOrEmpty(mixType))
            {
                List<string> bind_stuff = null;
                if (IsDelegateMixOut(rowType, out bind_stuff))
                {
                    SetMixOutGeminiState(rowType, bind_stuff);
                }
                else
                {
                    foreach (var surface in _lookupDictionary.Keys.Select(k => k.Surface).Distinct())
                    {
                        bool isgemini = surface.StartsWith(_gemini);

                        // The per-surface cache is created on demand and records every computed
                        // index, including those for surfaces that are not connected.
                        if (!_surfaceStateCache.ContainsKey(surface)) _surfaceStateCache[surface] = new Dictionary<string, int>();

                        foreach (var bank in _lookupDictionary.Keys.Select(k => k.Bank).Distinct())
                        {
                            var sb = new SurfaceBank(_currentProduct, surface, rowType, bank);
                            if (_lookupDictionary.ContainsKey(sb))
                            {
                                var idx = _lookupDictionary[sb].IndexOf(input);
                                string retrno = surface;
                                string extbank = isgemini ? string.Empty: bank.ToString();

                                string sfx = string.Join("_", new[]{rowType, mixType});
                                
                                string row = sfx;

                                // Reproduces the names attached in InitLookupDictionary: surface
                                // "s", bank 2 and "r_x" give "s_bank2_r_x", and a gemini surface
                                // gives "s_bank_r_x".
                                string shortcut = $"{retrno}_bank{extbank}_{row}";

                                GeminiSurfaceBankPerStripe surfaceBankPerStripe = new GeminiSurfaceBankPerStripe(); 

                                // For gemini surfaces that have a bank assigned to this row type,
                                // every other bank is skipped before caching; when no entry
                                // exists, all banks go through.
                                if (isgemini && dictGeminiBankPerStripe.TryGetValue(rowType, out surfaceBankPerStripe))
                                {
                                    if (sb.Bank != surfaceBankPerStripe.Bank)
                                    {
                                        continue;
                                    }
                                }
                                _surfaceStateCache[surface][shortcut] = idx;

                                if (_connectedSurfaces.Count() == 0 && !_HasFailedDueToMissingSurface)
                                {
                                    DebugOut.FrameworkDebugOutput($"Tried to send product/surface states but there was no surface connected", "UISURF");
                                    _HasFailedDueToMissingSurface = true;
                                }

                                if (_connectedSurfaces.Contains(surface))
                                {
                                    // Only connected surfaces receive the state, which is sent
                                    // with the same extra arguments used by the frame buffer and
                                    // PTZ translators.
                                    m_shortKuts.SetState(shortcut, idx, null, true);
                                }


                            }
                        }
                    }
                }

            }
        }
    }
}
