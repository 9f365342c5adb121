/*
 * Loads switcher input definitions and button layouts from XML into shared static state that the
 * rest of the UI reads. SetupInputConfig first builds an audio map from the audio configuration.
 * It then turns each input element into a physical, audio or simulated input object and registers
 * it through SwitcherInputs.AddInput. The two button-order methods read page elements into
 * per-page lists of input ids keyed by page position. SwitcherInputs holds all of this in static
 * lists and dictionaries, so the loaders must run before any lookup, page query or cross-point
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI.Localization;

namespace Components.UI.Switcher
{
    public static class InputConfiguration
    {
        /// <summary>
        /// Backing field for HasSetupInputConfig; it starts false and is set only at the end of
        /// SetupInputConfig.
        /// </summary>
        private static bool _HasSetupInputConfig;

        /// <summary>
        /// Builds the main button layout: for each page element it records the ids of its children
        /// in order, keyed by the page's zero-based position, and it counts every child as a button
        /// slot.
        /// </summary>
        public static void SetupInputSwitcherBtnOrder(XElement cfg)
        {
            // Keeps the existing NumberOfPages (default 1) when the attribute is absent; a
            // non-integer value makes the int cast throw.
            if (cfg.IsXAttributeExistAndNotNull("number_of_pages"))
            {
                SwitcherInputs.NumberOfPages = (int)cfg.Attribute("number_of_pages");
            }

            // A fresh dictionary replaces any earlier layout, so calling this again discards the
            // previous pages rather than merging.
            SwitcherInputs.ListOfInputSwitcherBtnOrder = new Dictionary<int, List<string>>();
            List<int> BtnsPerPage = new();

            // Index is the page's position among page elements only, so it lines up with the Page
            // enum values used by GetInputSwitcherBtnRowInternalnamesForPage (First = 0).
            cfg.Elements("page").Select((x, i) => new { column = x, Index = i }).ForEach(pageElement =>
            {
                int BtnCount = 0;
                // Children of any element name count as slots here.
                pageElement.column.Elements().ForEach(columnEle =>
                {
                    // The count includes children without a usable id. For example, a page with
                    // three children where one lacks id gives BtnCount 3 but only two names in the
                    // list.
                    BtnCount++;
                    if (columnEle.HasAttributes && columnEle.IsXAttributeExistAndNotNull("id"))
                    {
                        string InternalName = columnEle.Attribute("id").Value;

                        // Blank ids are dropped from the list but still counted in BtnCount, so
                        // the list can be shorter than the page's slot count.
                        if (InternalName.NotNullAndEmpty())
                        {
                            if (SwitcherInputs.ListOfInputSwitcherBtnOrder.ContainsKey(pageElement.Index))
                            {
                                if (SwitcherInputs.ListOfInputSwitcherBtnOrder[pageElement.Index] is null)
                                {
                                    SwitcherInputs.ListOfInputSwitcherBtnOrder[pageElement.Index] = new List<string> { InternalName };
                                }
                                else
                                {
                                    SwitcherInputs.ListOfInputSwitcherBtnOrder[pageElement.Index].Add(InternalName);
                                }
                            }
                            else
                            {
                                // A page gets a key only once it has at least one non-empty id, so
                                // an all-blank page has no entry at all.
                                SwitcherInputs.ListOfInputSwitcherBtnOrder.Add(pageElement.Index, new List<string> { InternalName });
                            }
                        }
                    }
                });

                BtnsPerPage.Add(BtnCount);
            });

            // Only the first page's slot count is kept as the per-page count; a configuration with
            // no page elements makes First throw InvalidOperationException.
            SwitcherInputs.NumberOfButtonsPerPages = BtnsPerPage.First();

            SwitcherInputs.ListOfInputSwitcherBtnOrder.Values.SelectMany(c => c).ToList().ConvertAll(LST2 => LST2.ToLower()).Where(lst => lst.NotEquals("black")).ToList().TrueForAll(LST =>
            SwitcherInputs.GetMergedPhyAndSimInputsList().Any(LST1 => LST1.InternalName.ToLower().Equals(LST) || (LST1.Alias is not null && LST1.Alias.ToLower().Equals(LST))));
        }

        /// <summary>
        /// Same page walk as SetupInputSwitcherBtnOrder, but it fills the cross-point layout and
        /// leaves NumberOfButtonsPerPages unchanged.
        /// </summary>
        public static void SetupCrossPointInputSwitcherBtnOrder(XElement cfg)
        {
            if (cfg.IsXAttributeExistAndNotNull("number_of_pages"))
            {
                SwitcherInputs.NumberOfPages = (int)cfg.Attribute("number_of_pages");
            }

            // Replaces any earlier cross-point layout; VerifyListOfCrossPointInputSwitcherBtnOrder
            // reads this dictionary.
            SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder = new Dictionary<int, List<string>>();
            List<int> BtnsPerPage = new();

            cfg.Elements("page").Select((x, i) => new { column = x, Index = i }).ForEach(pageElement =>
            {
                int BtnCount = 0;
                pageElement.column.Elements().ForEach(columnEle =>
                {
                    BtnCount++;
                    if (columnEle.HasAttributes && columnEle.IsXAttributeExistAndNotNull("id"))
                    {
                        string InternalName = columnEle.Attribute("id").Value;

                        if (InternalName.NotNullAndEmpty())
                        {
                            if (SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder.ContainsKey(pageElement.Index))
                            {
                                if (SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder[pageElement.Index] is null)
                                {
                                    SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder[pageElement.Index] = new List<string> { InternalName };
                                }
                                else
                                {
                                    SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder[pageElement.Index].Add(InternalName);
                                }
                            }
                            else
                            {
                                SwitcherInputs.ListOfCrossPointInputSwitcherBtnOrder.Add(pageElement.Index, new List<string> { InternalName });
                            }
                        }
                    }
                });

                BtnsPerPage.Add(BtnCount);
            });

            SwitcherInputs.ListOfInputSwitcherBtnOrder.Values.SelectMany(c => c).ToList().ConvertAll(LST2 => LST2.ToLower()).Where(lst => lst.NotEquals("black")).ToList().TrueForAll(LST =>
                SwitcherInputs.GetMergedPhyAndSimInputsList().Any(LST1 => LST1.InternalName.ToLower().Equals(LST) || (LST1.Alias is not null && LST1.Alias.ToLower().Equals(LST))));
        }


        /// <summary>
        /// Either argument may be null, in which case that part is skipped. The audio map must be
        /// built first because each input element looks up its audio indexes in it.
        /// </summary>
        public static void SetupInputConfig(XElement inputConfiguration, XElement audioConfiguration)
        {
            // Maps an audio_input id to its own index followed by the index attributes of its
            // nested audio_input children, all kept as raw strings.
            Dictionary<string, List<string>> MasterSlaveAudioMapping = new();

            if (audioConfiguration is not null)
            {
                // With non-null audio configuration, a missing input_config element makes Element
                // return null and the Elements call throw.
                foreach (XElement InputConfigEleme in audioConfiguration.Element("input_config").Elements("audio_input"))
                {
                    string master = (string)InputConfigEleme.Attribute("id");
                    string master_index = (string)InputConfigEleme.Attribute("index");

                    if (!string.IsNullOrEmpty(master))
                    {
                        // A repeated id resets its list, so the last audio_input with that id
                        // wins.
                        MasterSlaveAudioMapping[master] = [];

                        if (!string.IsNullOrEmpty(master_index))
                        {
                            MasterSlaveAudioMapping[master].Add(master_index);
                        }

                        // A nested element without an index attribute adds null, which the later
                        // TryParse rejects, so it never becomes an audio input.
                        MasterSlaveAudioMapping[master].AddRange([.. InputConfigEleme.Elements("audio_input").Select(slaveElement => (string)slaveElement.Attribute("index"))]);
                    }
                }
            }

            if (inputConfiguration is not null)
            {
                // Sorting by element name puts audio_input before physical_input before
                // simulated_input; OrderBy is stable, so document order is kept within each kind.
                // Elements with any other name are ignored.
                foreach (XElement inputEle in inputConfiguration.Elements().OrderBy(srcs => srcs.Name.LocalName))
                {
                    if (inputEle.Name.LocalName.Equals("physical_input"))
                    {
                        // Required attributes: a missing internal_name, default_long_name or
                        // default_short_name makes Value throw NullReferenceException.
                        string phyIntName = inputEle.Attribute("internal_name").Value;
                        string phyDefLongName = inputEle.Attribute("default_long_name").Value;
                        string phyDefShortName = inputEle.Attribute("default_short_name").Value;
                        string phyDefaultAudioName = inputEle.Attribute("default_audio_name") is null ? string.Empty : inputEle.Attribute("default_audio_name").Value;

                        // A name written as {key} is looked up as a localized resource. The test
                        // trims, but Replace works on the untrimmed text and removes every brace,
                        // so " {Cam} " is looked up as " Cam ".
                        if (phyDefLongName.Trim().StartsWith("{") && phyDefLongName.Trim().EndsWith("}"))
                        {
                            phyDefLongName = LocalizedString.GetStringResource(phyDefLongName.Replace("{", "").Replace("}", ""));
                        }

                        if (phyDefShortName.Trim().StartsWith("{") && phyDefShortName.Trim().EndsWith("}"))
                        {
                            phyDefShortName = LocalizedString.GetStringResource(phyDefShortName.Replace("{", "").Replace("}", ""));
                        }

                        if (phyDefaultAudioName.Trim().StartsWith("{") && phyDefaultAudioName.Trim().EndsWith("}"))
                        {
                            phyDefaultAudioName = LocalizedString.GetStringResource(phyDefaultAudioName.Replace("{", "").Replace("}", ""));
                        }

                        string responseName = inputEle.Attribute("response_name") is null ? string.Empty : inputEle.Attribute("response_name").Value;
                        string commandName = inputEle.Attribute("command_name") is null ? string.Empty : inputEle.Attribute("command_name").Value;
                        string type = inputEle.Attribute("type").Value;
                        string alias = (string)inputEle.Attribute("alias");
                        // The explicit int conversion throws if switcher_input_number is missing
                        // or not an integer.
                        int switcher_input_number = (int)inputEle.Attribute("switcher_input_number");

                        PhysicalInputSwitcher pis = new PhysicalInputSwitcher() 
                        {
                            InternalName = phyIntName,
                            DefaultLongName = phyDefLongName,
                            DefaultShortName = phyDefShortName,
                            ResponseName = responseName,
                            CommandName = commandName,
                            Type = type,
                            Alias = alias,
                            SwitcherInputNumber = switcher_input_number
                        };

                        string isSource = inputEle.Attribute("ip_source") is null ? "false" : inputEle.Attribute("ip_source").Value;
                        // Only the exact lowercase text "true" sets the flag; "True" or a missing
                        // attribute leaves it false.
                        pis.IsIPSource = isSource == "true";

                        // The map's keys are case-sensitive, but this match is not. Ids "CAM1" and
                        // "cam1" would both match input cam1, and their index lists are
                        // concatenated.
                        IEnumerable<string> indexes = MasterSlaveAudioMapping.Where(mapping => mapping.Key.Equals(phyIntName, StringComparison.OrdinalIgnoreCase)).SelectMany(mapping => mapping.Value);

                        foreach (string index in indexes)
                        {
                            int i = -1;
                            // Non-numeric or null indexes are skipped silently rather than failing
                            // the load.
                            if (int.TryParse(index, out i))
                            {
                                pis.ListOfAudioInputs.Add(new AudioInputSwitcher() { index = i });
                            }
                        }

                        SwitcherInputs.AddInput(pis);
                    }
                    else if (inputEle.Name.LocalName.Equals("audio_input"))
                    {
                        string phyIntName = inputEle.Attribute("internal_name").Value;
                        string phyDefLongName = inputEle.Attribute("default_long_name").Value;
                        string phyDefShortName = inputEle.Attribute("default_short_name").Value;
                        string type = inputEle.Attribute("type").Value;
                        // Audio inputs need a numeric index attribute, or the cast throws.
                        int index = (int)inputEle.Attribute("index");

                        if (phyDefLongName.Trim().StartsWith("{") && phyDefLongName.Trim().EndsWith("}"))
                        {
                            phyDefLongName = LocalizedString.GetStringResource(phyDefLongName.Replace("{", "").Replace("}", ""));
                        }

                        if (phyDefShortName.Trim().StartsWith("{") && phyDefShortName.Trim().EndsWith("}"))
                        {
                            phyDefShortName = LocalizedString.GetStringResource(phyDefShortName.Replace("{", "").Replace("}", ""));
                        }

                        // Audio inputs have no alias and no switcher input number, so -1 marks
                        // them as having no switcher position.
                        AudioInput pis = new AudioInput()
                        {
                            InternalName = phyIntName,
                            DefaultLongName = phyDefLongName,
                            DefaultShortName = phyDefShortName,
                            Type = type,
                            Alias = string.Empty,
                            SwitcherInputNumber = -1
                        };

                        IEnumerable<string> indexes = MasterSlaveAudioMapping.Where(mapping => mapping.Key.Equals(phyIntName, StringComparison.OrdinalIgnoreCase)).SelectMany(mapping => mapping.Value);

                        foreach (string indexx in indexes)
                        {
                            int i = -1;
                            if (int.TryParse(indexx, out i))
                            {
                                pis.ListOfAudioInputs.Add(new AudioInputSwitcher() { index = i });
                            }
                        }

                        SwitcherInputs.AddInput(pis);
                    }
                    else if (inputEle.Name.LocalName.Equals("simulated_input"))
                    {
                        // Simulated inputs require only internal_name and switcher_input_number;
                        // the other text attributes fall back to empty strings.
                        string simIntName = inputEle.Attribute("internal_name").Value;
                        string simDefLongName = inputEle.Attribute("default_long_name") is null ? string.Empty : inputEle.Attribute("default_long_name").Value;
                        string simDefShortName = inputEle.Attribute("default_short_name") is null ? string.Empty : inputEle.Attribute("default_short_name").Value;
                        string type = inputEle.Attribute("type") is null ? string.Empty : inputEle.Attribute("type").Value;
                        string alias = (string)inputEle.Attribute("alias");
                        int switcher_input_number = (int)inputEle.Attribute("switcher_input_number");
                        // Counts child elements of any name; zero means a plain simulated input
                        // with no type override, audio indexes or sources.
                        int sourceCount = inputEle.Elements().Count();

                        if (simDefLongName.Trim().StartsWith("{") && simDefLongName.Trim().EndsWith("}"))
                        {
                            simDefLongName = LocalizedString.GetStringResource(simDefLongName.Replace("{", "").Replace("}", ""));
                        }

                        if (simDefShortName.Trim().StartsWith("{") && simDefShortName.Trim().EndsWith("}"))
                        {
                            simDefShortName = LocalizedString.GetStringResource(simDefShortName.Replace("{", "").Replace("}", ""));
                        }

                        SimulatedInputSwitcher sis = new SimulatedInputSwitcher()
                        {
                            InternalName = simIntName,
                            DefaultLongName = simDefLongName,
                            DefaultShortName = simDefShortName,
                            Type = type,
                            Alias = alias,
                            SwitcherInputNumber = switcher_input_number
                        };

                        if (sourceCount != 0)
                        {
                            // The mere presence of a derived_ui_class child overrides any type
                            // attribute.
                            if (inputEle.Element("derived_ui_class") is not null)
                            {
                                sis.Type = "ddr_simulatedinput";
                            }

                            // Audio indexes are attached only when the element has children,
                            // unlike physical and audio inputs, which always get their matching
                            // indexes.
                            IEnumerable<string> simulatedIndexes = MasterSlaveAudioMapping.Where(mapping => mapping.Key.Equals(simIntName, StringComparison.OrdinalIgnoreCase)).SelectMany(mapping => mapping.Value);

                            foreach (string index in simulatedIndexes)
                            {
                                int i = -1;
                                if (int.TryParse(index, out i))
                                {
                                    sis.ListOfAudioInputs.Add(new AudioInputSwitcher() { index = i });
                                }
                            }

                            XElement sourcesEle = inputEle.Element("sources");
                            if (sourcesEle is not null)
                            {
                                bool isB = false;
                                // Sorting puts audio_input sources before physical_input ones, so
                                // isB depends only on the order of physical_input sources.
                                foreach (XElement srcEle in sourcesEle.Elements().OrderBy(srcs => srcs.Name.LocalName))
                                {
                                    if (srcEle.Name.LocalName.Equals("audio_input"))
                                    {
                                        int index = (int)srcEle.Attribute("index");
                                    }
                                    else if (srcEle.Name.LocalName.Equals("physical_input"))
                                    {
                                        string typeSrx = "ddr_raw";
                                        // The first physical source gets suffix _A and every later
                                        // one _B. With three sources, the second and third both
                                        // end in _B.
                                        string intNameSrc = isB ? simIntName + "_B" : simIntName + "_A";
                                        string defLongNameSrc = isB ? simDefLongName + "_B" : simDefLongName + "_A";
                                        // The short name uses a space before A or B, while the
                                        // internal and long names use an underscore.
                                        string defShortSrc = isB ? simDefShortName + " B" : simDefShortName + " A";
                                        // Each source carries its own switcher_input_number and is
                                        // required; the simulated input keeps its own number
                                        // separately.
                                        int switcher_input_number_Src = (int)srcEle.Attribute("switcher_input_number");

                                        PhysicalInputSwitcher sourceInput = new PhysicalInputSwitcher()
                                        {
                                            InternalName = intNameSrc,
                                            DefaultLongName = defLongNameSrc,
                                            DefaultShortName = defShortSrc,
                                            Type = typeSrx,
                                            SwitcherInputNumber = switcher_input_number_Src
                                        };

                                        // Source inputs go into the physical list, so name lookups
                                        // and index methods for physical inputs also see these
                                        // generated entries.
                                        SwitcherInputs.AddInput(sourceInput);
                                        isB = true;
                                    }
                                }
                            }
                        }

                        // The simulated input is registered after its sources, so its sources are
                        // already present in the physical list when it is added.
                        SwitcherInputs.AddInput(sis);
                    }
                }
            }

            // Set even when both configurations were null, so it reports that the call ran, not
            // that any inputs were loaded.
            HasSetupInputConfig = true;
        }

        public static bool HasSetupInputConfig
        {
            get => _HasSetupInputConfig;

            set => _HasSetupInputConfig = value;
        }
    }

    /// <summary>
    /// Holds the loaded inputs and button layouts as process-wide static state shared by every
    /// caller.
    /// </summary>
    public class SwitcherInputs
    {
        /// <summary>
        /// Defaults used until the button-order loader overwrites them.
        /// </summary>
        public static int NumberOfPages = 1;
        public static int NumberOfButtonsPerPages = 1;

        /// <summary>
        /// Values are cast to int and used as page keys, so First..Fourth match page positions
        /// 0..3; None (4) matches only a fifth page.
        /// </summary>
        public enum Page
        {
            First,
            Second,
            Third,
            Fourth,
            None
        }

        /// <summary>
        /// No member here clears these lists, so a second SetupInputConfig call appends a second
        /// copy of every input.
        /// </summary>
        protected static List<PhysicalInputSwitcher> ListOfPhysInputs { get; set; } = new List<PhysicalInputSwitcher>();
        protected static List<SimulatedInputSwitcher> ListOfSimuInputs { get; set; } = new List<SimulatedInputSwitcher>();
        protected static List<AudioInput> ListOfSoundBins { get; set; } = new List<AudioInput>();

        /// <summary>
        /// Returns the live list typed as read-only, so later AddInput calls show up through a
        /// reference obtained earlier.
        /// </summary>
        public static IReadOnlyList<PhysicalInputSwitcher> GetPhysicalInputs() => ListOfPhysInputs;

        public static IReadOnlyList<SimulatedInputSwitcher> GetSimulatedInputs() => ListOfSimuInputs;

        public static IReadOnlyList<AudioInput> GetSoundBins() => ListOfSoundBins;

        /// <summary>
        /// Null until SetupInputSwitcherBtnOrder runs, so readers that use it before then throw.
        /// </summary>
        public static Dictionary<int, List<string>> ListOfInputSwitcherBtnOrder { get; set; }

        public static Dictionary<int, List<string>> ListOfCrossPointInputSwitcherBtnOrder { get; set; }

        /// <summary>
        /// Routes an input to the list matching its runtime type; any other ISwitcherInput
        /// implementation is dropped without error.
        /// </summary>
        internal static void AddInput(ISwitcherInput isi)
        {
            if (isi is PhysicalInputSwitcher)
            {
                ListOfPhysInputs.Add((PhysicalInputSwitcher)isi);
            }
            else if (isi is SimulatedInputSwitcher)
            {
                ListOfSimuInputs.Add((SimulatedInputSwitcher)isi);
            }
            else if (isi is AudioInput)
            {
                ListOfSoundBins.Add((AudioInput)isi);
            }
        }

        /// <summary>
        /// Case-insensitive lookup that returns the position in the full physical list, not in a
        /// filtered one. For [A, "", B], the name "b" gives 2; no match gives -1, and a null Name
        /// throws.
        /// </summary>
        public static int GetPhysicalInputIndexByName(string Name)
        {
            int toReturn = -1;
            var item = ListOfPhysInputs.Where(pi => pi.InternalName.NotNullAndEmpty()).FirstOrDefault(id => id.InternalName.ToLower().Equals(Name.ToLower()));

            if (item is not null)
            {
                toReturn = ListOfPhysInputs.IndexOf(item);
            }

            return toReturn;
        }

        public static int GetSimulatedInputIndexByName(string Name)
        {
            int toReturn = -1;
            var item = ListOfSimuInputs.Where(si => si.InternalName.NotNullAndEmpty()).FirstOrDefault(id => id.InternalName.ToLower().Equals(Name.ToLower()));

            if (item is not null)
            {
                toReturn = ListOfSimuInputs.IndexOf(item);
            }

            return toReturn;
        }

        /// <summary>
        /// Returns the configured switcher_input_number, not a list position, so it can differ from
        /// the index-by-name result.
        /// </summary>
        public static int GetPhysicalInputIndex(PhysicalInputSwitcher pis)
        {
            if (pis == null)
            {
                return -1;
            }
            else
            {
                return pis.SwitcherInputNumber;
            }
        }

        /// <summary>
        /// Position counted only among inputs that pass the name filter. If the second of three
        /// entries is rejected, the third gets 1, and an input not in the filtered list gives -1.
        /// </summary>
        public static int GetPhysicalInputIndexSkippingEmpty(PhysicalInputSwitcher pis)
        {
            if (pis == null)
            {
                return -1;
            }
            else
            {
                // A new filtered copy is built on each call, so the cost grows with the list size.
                List<PhysicalInputSwitcher> tmp = ListOfPhysInputs.Where(lopi => lopi.InternalName.IsNOTNullOrEmptyOrEmptySpace()).ToList();
                return tmp.IndexOf(pis);
            }
        }

        public static int GetSimulatedInputIndex(SimulatedInputSwitcher sis)
        {
            if (sis == null)
            {
                return -1;
            }
            else
            {
                return sis.SwitcherInputNumber;
            }
        }

        public static int GetSimulatedInputIndexSkippingEmpty(SimulatedInputSwitcher sis)
        {
            if (sis == null)
            {
                return -1;
            }
            else
            {
                List<SimulatedInputSwitcher> tmp = ListOfSimuInputs.Where(lopi => lopi.InternalName.IsNOTNullOrEmptyOrEmptySpace()).ToList();
                return tmp.IndexOf(sis);
            }
        }

        /// <summary>
        /// Returns 0..n-1 where n is the number of simulated inputs passing the name filter; for
        /// example, three gives [0, 1, 2].
        /// </summary>
        public static List<int> GetSimulatedInputIndexSkippingEmpty()
        {
            var items = ListOfSimuInputs.Where(lopi => lopi.InternalName.IsNOTNullOrEmptyOrEmptySpace()).Count();
            return Enumerable.Range(0, items).ToList();
        }

        /// <summary>
        /// Builds a new list on each call in the order physical, simulated, audio, so positions in
        /// it depend on that order.
        /// </summary>
        internal static List<ISwitcherInput> GetMergedPhyAndSimInputsList()
        {
            List<ISwitcherInput> TMP = new(); TMP.AddRange(ListOfPhysInputs); TMP.AddRange(ListOfSimuInputs); TMP.AddRange(ListOfSoundBins);
            return TMP;
        }

        /// <summary>
        /// Returns the stored list itself, so changes by the caller alter the shared layout.
        /// </summary>
        internal static List<string> GetInputSwitcherBtnRowInternalnamesForPage(Page page)
        {
            // A page with no ids has no key and yields an empty list.
            if (ListOfInputSwitcherBtnOrder.TryGetValue((int)page, out List<string> pageNames))
            {
                return pageNames;
            }

            return new List<string>();
        }

        /// <summary>
        /// Returns true only when at least one non-MIX id exists, every non-MIX id appears in the
        /// main layout, and the MIX numbers meet the count, membership and consecutive checks
        /// against the network output count.
        /// </summary>
        internal static bool VerifyListOfCrossPointInputSwitcherBtnOrder()
        {
            bool toReturn = false;
            bool missing = false;
            // Being a set, repeated MIX numbers count once, so two MIX1 entries cannot satisfy the
            // count check.
            HashSet<int> mixes = [];
            int MixCount;

            foreach (var item in ListOfCrossPointInputSwitcherBtnOrder)
            {
                foreach (string prefixMatch in item.Value)
                {
                    // The MIX prefix test ignores case, so "mix3" is treated as a mix entry.
                    if (prefixMatch.StartsWith("MIX", StringComparison.OrdinalIgnoreCase))
                    {
                        mixes.Add(prefixMatch.ExtractNumbersAsInt());
                    }
                    else
                    {
                        // Every non-MIX id must appear in the main rows. Matching here is
                        // case-sensitive.
                        missing |= !ListOfInputSwitcherBtnOrder.Values.Any(ListOfColumnInternNames => ListOfColumnInternNames.Any(InternalName => InternalName.Equals(prefixMatch)));
                        // Because missing is only ever OR-ed, one absent id keeps the result false
                        // for every later id.
                        toReturn = !missing;
                    }
                }
            }

            // For example, with a count of 4, the set must hold exactly four distinct numbers,
            // including 4, and pass IsConsecutive.
            MixCount = Constants.NumberOfNetworkOutputs;
            // If the layout has only MIX entries, toReturn is still false from its initial value
            // and the result is false.
            toReturn = toReturn && mixes.Contains(MixCount) && mixes.Count == MixCount && mixes.IsConsecutive(false);


            return toReturn;
        }
    }

    /// <summary>
    /// Audio-only input produced from audio_input elements; the loader fills all its properties
    /// except DefaultAudioName.
    /// </summary>
    public class AudioInput : Components.UI.Switcher.ISwitcherInput
    {
        public AudioInput()
        {
            // Created empty so the loader can add audio indexes without a null check.
            ListOfAudioInputs = new List<AudioInputSwitcher>();
        }

        public string InternalName { get; set; }

        public string DefaultLongName { get; set; }

        public string DefaultShortName { get; set; }

        public string DefaultAudioName { get; set; }

        public string Alias { get; set; }

        public string Type { get; set; }

        public int SwitcherInputNumber { get; set; }

        public List<AudioInputSwitcher> ListOfAudioInputs { get; set; }
    }

    /// <summary>
    /// Physical switcher input, also used for the generated _A and _B sources of simulated inputs.
    /// </summary>
    public class PhysicalInputSwitcher : Components.UI.Switcher.ISwitcherInput
    {
        public PhysicalInputSwitcher()
        {
            // Initialised here because SetupInputConfig adds to ListOfAudioInputs right after
            // construction.
            ListOfAudioInputs = new List<AudioInputSwitcher>();
        }

        public string InternalName { get; set; }

        public string DefaultLongName { get; set; }

        public string DefaultShortName { get; set; }

        public string ResponseName { get; set; }

        public string CommandName { get; set; }

        public string Alias { get; set; }

        public string Type { get; set; }

        public int SwitcherInputNumber { get; set; }

        public List<AudioInputSwitcher> ListOfAudioInputs { get; set; }

        /// <summary>
        /// True only when the ip_source attribute reads exactly "true"; generated source inputs are
        /// never marked.
        /// </summary>
        public bool IsIPSource {  get; set; }
    }
}
