/*
 * Reads keyboard shortcut mappings and reserved keys from an XML file and keeps the mappings as an
 * indexable, sortable, enumerable list. TryLoad looks through the macro directories for the
 * configured file name and passes the first match to Load, which turns keyboard_mapping children
 * into KeyMapping objects and reservedkey children into reserved entries. A mapping can be skipped
 * because of its av_test_only flag or its condition children. CheckConditions tests those
 * conditions against version settings or against a static table of input counts.
 * SetInputConfiguration fills that table and has to run before Load for key-based conditions to
 * pass. Modifier text from the file goes through SortModifiers, so mappings and reserved keys
 * share a fixed upper-case token order.
 */
using Components.UI.Config;
using Framework.UI.Localization;
using FrameWork.Versions.CLR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Macros.Input
{
    /// <summary>
    /// Keyboard shortcut mappings and reserved keys read from an XML file. Instances come only from
    /// Load, because the constructor is private.
    /// </summary>
    public sealed class KeyboardConfiguration : IEnumerable<KeyMapping>
    {
        /// <summary>
        /// Counts only the loaded keyboard mappings. Reserved keys are kept separately in
        /// ReservedKeys.
        /// </summary>
        public int Count { get { return _Mappings.Count; } }
        /// <summary>
        /// Indexes the mapping list directly, so an index outside 0..Count-1 throws from the list.
        /// The order is file order until Sort is called.
        /// </summary>
        public KeyMapping this[int index] { get { return _Mappings[index]; } }

        static string _KeyboardCfgFilename;
        /// <summary>
        /// Shared by every instance. Changing it affects only later TryLoad calls, which join it
        /// onto each macro directory path. Load takes its own full path and does not read it.
        /// </summary>
        public static string KeyboardCfgFilename
        {
            get { return _KeyboardCfgFilename; }
            set { _KeyboardCfgFilename = value; }
        }

        /// <summary>
        /// Runs once before any static member is used, so the filename default, the counts table
        /// and the modifier list exist before TryLoad, Load or SetInputConfiguration run.
        /// </summary>
        static KeyboardConfiguration()
        {
            _KeyboardCfgFilename = "keyboard_cfg.xml";
            // Starts empty, so until SetInputConfiguration is called every key-based condition
            // fails its lookup in CheckCompare.
            _KeyValuePairs = new Dictionary<string, string>();

            // Every modifier combination a reserved key with modifiers="all" is expanded into.
            // "none" gives a mapping with no modifiers.
            Modies = new List<string>()
            {
                "alt",
                "alt+ctrl",
                "alt+shift",
                "alt+ctrl+shift",
                "alt+ctrl+shift+win",
                "ctrl",
                "ctrl+shift",
                "ctrl+shift+win",
                "shift",
                "shift+win",
                "win",
                "none"
                };
        }


        /// <summary>
        /// Loaded keyboard mappings, in the order their elements appear in the file until Sort
        /// reorders them.
        /// </summary>
        List<KeyMapping> _Mappings;
        /// <summary>
        /// Reserved keys. One reservedkey element can add several entries here when its modifiers
        /// are expanded.
        /// </summary>
        List<KeyMapping> _ReservedMappings;
        /// <summary>
        /// Returns the live list, not a copy, so callers that change it change this configuration.
        /// </summary>
        public List<KeyMapping> ReservedKeys { get { return _ReservedMappings; } }

        #region Constructor
        /// <summary>
        /// Private so that only Load creates instances. Both lists start empty and are filled by
        /// Load before the instance is returned.
        /// </summary>
        private KeyboardConfiguration()
        {
            _Mappings = new List<KeyMapping>();
            _ReservedMappings = new List<KeyMapping>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Empties only the keyboard mappings. ReservedKeys keeps its entries.
        /// </summary>
        public void Clear()
        {
            _Mappings.Clear();
        }
        public void Sort()
        {
            // Orders mappings by alias. The lambda maps any Compare result to -1, 0 or 1, and a
            // null alias sorts before any non-null one under string.Compare.
            _Mappings.Sort((KeyMapping left, KeyMapping right) =>
            {
                // The comparison ignores case. Equal aliases keep no guaranteed order, because
                // List.Sort is not stable.
                int _result = string.Compare(left.Alias, right.Alias, ignoreCase: true);
                if (_result > 0)
                {
                    return (1);
                }
                else if (_result < 0)
                {
                    return (-1);
                }

                return (0);
            });
        }
        #endregion

        #region IEnumerable<KeyMapping> implementation
        /// <summary>
        /// Both enumerators walk the mapping list directly, so changing the list during a foreach
        /// throws, as List enumerators do.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return (_Mappings.GetEnumerator());
        }
        IEnumerator<KeyMapping> IEnumerable<KeyMapping>.GetEnumerator()
        {
            return (_Mappings.GetEnumerator());
        }
        #endregion

        /// <summary>
        /// Searches the macro directories in order and loads the first file found. Returns false if
        /// no file exists or if the first file found fails to load. Later directories are not tried
        /// after a failed load.
        /// </summary>
        public static bool TryLoad(out KeyboardConfiguration mappings)
        {
            // Stays null when no directory holds the file, which makes the method return false.
            mappings = null;

            // Directory order decides priority. The first directory containing the file wins, even
            // if a later one also has it.
            foreach (string directoryPath in DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.MACROS))
            {
                // Combine gets one argument here, so the directory path and file name are joined
                // with no separator. The directory string must already end with one.
                string _FilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(directoryPath + KeyboardConfiguration.KeyboardCfgFilename));
                if (System.IO.File.Exists(_FilePath))
                {
                    // Load can return null here when the file has no child elements or fails to
                    // parse. That result is taken as final.
                    mappings = Load(_FilePath);
                    break;
                }
            }

            // True only when Load returned an instance.
            return mappings != null;
        }

        /// <summary>
        /// Returns null if the file is missing or has no child elements, or if any exception occurs
        /// while parsing. A single bad attribute therefore throws away the whole file.
        /// </summary>
        public static KeyboardConfiguration Load(string filelocation)
        {
            // Stays null on every path that does not reach the element loop, so a missing file
            // gives null.
            KeyboardConfiguration _KeyboardConfiguration = null;
            if (System.IO.File.Exists(filelocation))
            {
                try
                {
                    // Throws on malformed XML, and the catch turns that into a null result.
                    XElement element = XElement.Load(filelocation);
                    IEnumerable<XElement> versions = element.Elements();
                    // A root with no child elements leaves the result null rather than giving an
                    // empty configuration.
                    if (element != null && versions != null && versions.Count() > 0)
                    {
                        // Created only once children exist. A file whose mappings are all filtered
                        // out or skipped still gives an instance, just one with no mappings.
                        _KeyboardConfiguration = new KeyboardConfiguration();

                        // When this setting is "true", mappings marked av_test_only are kept too.
                        // Otherwise they are skipped.
                        bool av_test_set = FrameWork.Versions.CLR.Access.Setting("av_test") == "true";

                        // Each child is a keyboard_mapping, a reservedkey, or ignored. Names are
                        // compared exactly, so case and namespace matter.
                        foreach (var version in versions)
                        {
                            // Child elements with no attributes are ignored whatever their name.
                            if (version != null && version.HasAttributes)
                            {
                                if (version.Name == "keyboard_mapping")
                                {
                                    Guid guid = new Guid();

                                    // Built before the filter check. If av_test_only excludes it,
                                    // it is simply dropped.
                                    KeyMapping _Mapping = new KeyMapping();
                                    

                                    XAttribute _Av_test_only = version.Attribute("av_test_only");
                                    XAttribute _Shortcut = version.Attribute("shortcut");
                                    XAttribute _Alias = version.Attribute("alias");
                                    XAttribute _ShortcutValue = version.Attribute("shortcut_value");
                                    XAttribute _Key = version.Attribute("key");
                                    XAttribute _Modifiers = version.Attribute("modifiers");
                                    XAttribute _Hidden = version.Attribute("hidden");
                                    XAttribute _Identifier = version.Attribute("identifier");
                                    // Only direct condition children are read. Nested ones are
                                    // not.
                                    IEnumerable<XElement> _ConditionsElement = version.Elements("condition");

                                    // Example: av_test_only="TRUE" with the av_test setting
                                    // "false" fails all three tests, so the mapping is skipped.
                                    // With the attribute absent, or with any value other than
                                    // true, the mapping is kept.
                                    if (av_test_set || _Av_test_only == null || !string.Equals(_Av_test_only.Value, "true", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (_Shortcut != null)
                                        {
                                            // Absent attributes leave the KeyMapping property at
                                            // whatever default KeyMapping gives it.
                                            _Mapping.Shortcut = _Shortcut.Value;
                                        }
                                        if (_ShortcutValue != null)
                                        {
                                            _Mapping.Value = _ShortcutValue.Value;
                                        }
                                        // An empty key attribute is treated like a missing one.
                                        if (_Key != null && !string.IsNullOrEmpty(_Key.Value))
                                        {
                                            // Keys are stored in upper case, so "a" and "A" map
                                            // the same.
                                            _Mapping.Key = _Key.Value.ToUpper();
                                        }

                                        if (_Modifiers != null && !string.IsNullOrEmpty(_Modifiers.Value))
                                        {
                                            // Example: modifiers="shift+Ctrl" is stored as
                                            // "CTRL+SHIFT", so mappings compare by string whatever
                                            // the token order in the file.
                                            _Mapping.Modifiers = SortModifiers(_Modifiers.Value);
                                        }

                                        if(_Hidden != null && !string.IsNullOrEmpty(_Hidden.Value))
                                        {
                                            // A value other than true or false throws. Through the
                                            // catch below, that makes the whole load return null.
                                            _Mapping.IsHidden = Boolean.Parse(_Hidden.Value.ToLower()); 
                                        }

                                        // An identifier that fails to parse is ignored, and the
                                        // mapping keeps the empty Guid.
                                        if(_Identifier != null && !string.IsNullOrEmpty(_Identifier.Value) && Guid.TryParse(_Identifier.Value, out guid))
                                        {
                                            _Mapping.Identifier = guid; 
                                        }

                                        // Whitespace-only aliases trim to empty and are skipped,
                                        // leaving Alias unset.
                                        string alias = _Alias?.Value.Trim();
                                        if (!string.IsNullOrEmpty(alias))
                                        {
                                            _Mapping.Alias = alias;
                                            // An alias such as "{Res}" is a resource ID. It is
                                            // replaced with the localized string only when that
                                            // resource exists; otherwise the braced text stays as
                                            // the alias.
                                            if (_Mapping.Alias.StartsWith("{") && _Mapping.Alias.EndsWith("}"))
                                            {
                                                // Removes every brace, not only the outer pair.
                                                // "{Res}" gives "Res".
                                                string resourceID = _Mapping.Alias.Replace("{", "").Replace("}", "");
                                                if (LocalizedString.DoesStringResourceExist(resourceID))
                                                {
                                                    // The localized text replaces the alias as it
                                                    // stands. It is not trimmed or checked for braces
                                                    // again.
                                                    _Mapping.Alias = LocalizedString.GetStringResource(resourceID);
                                                }
                                            }
                                        }

                                        // A mapping with no condition children skips the check and
                                        // is added directly through the else branch.
                                        if (_ConditionsElement != null && _ConditionsElement.Any())
                                        {
                                            foreach (var condition in _ConditionsElement)
                                            {
                                                // Attribute names are case-sensitive in LINQ to XML,
                                                // so "Value" or "Type" would not be found and the
                                                // condition would be dropped.
                                                XAttribute path = condition.Attribute("version_path");
                                                XAttribute value = condition.Attribute("value");
                                                XAttribute type = condition.Attribute("type");
                                                XAttribute key = condition.Attribute("key");
                                                // A condition with version_path is checked against a
                                                // version setting. Otherwise key is looked up in the
                                                // input counts. A condition missing value or type,
                                                // or with an unknown type, is silently dropped.
                                                if (path != null)
                                                {
                                                    if (value != null && type != null)
                                                    {
                                                        ConditionComparisonType _ComparisonCondition = ConditionComparisonType.Equals;
                                                        // type is parsed ignoring case, so "greater_than"
                                                        // and "Greater_Than" give the same ComparerType.
                                                        if (Enum.TryParse(type.Value, true, out _ComparisonCondition))
                                                        {
                                                            // Path-based conditions carry no Key, so
                                                            // CheckCompare can read them only through the
                                                            // setting.
                                                            MappingCondition _MappingCondition = new MappingCondition()
                                                            {
                                                                Path = path.Value,
                                                                Value = value.Value,
                                                                ComparerType = _ComparisonCondition,
                                                            };

                                                            // Conditions are stored on the mapping even when the
                                                            // mapping is later rejected.
                                                            _Mapping.MappingConditions.Add(_MappingCondition);
                                                        }
                                                    }

                                                }else if(key != null && value != null && type != null)
                                                {
                                                    ConditionComparisonType _ComparisonCondition = ConditionComparisonType.Equals;
                                                    if (Enum.TryParse(type.Value, true, out _ComparisonCondition))
                                                    {
                                                        // Key-based conditions carry no Path. CheckCompare
                                                        // reads them from the counts table filled by
                                                        // SetInputConfiguration.
                                                        MappingCondition _MappingCondition = new MappingCondition()
                                                        {
                                                            Key = key.Value,
                                                            Value = value.Value,
                                                            ComparerType = _ComparisonCondition,
                                                        };

                                                        _Mapping.MappingConditions.Add(_MappingCondition);
                                                    }
                                                }
                                            }
                                            // Every kept condition must pass. If conditions were
                                            // declared but all were dropped, the empty list passes
                                            // and the mapping is added.
                                            if (CheckConditions(_Mapping.MappingConditions))
                                            {
                                                _KeyboardConfiguration._Mappings.Add(_Mapping);
                                            }
                                        }
                                        else
                                        {
                                            _KeyboardConfiguration._Mappings.Add(_Mapping);
                                        }
                                    }

                                }
                                else if (version.Name == "reservedkey")
                                {
                                    if (version.HasAttributes)
                                    {
                                        XAttribute _Key = version.Attribute("key");
                                        // A reservedkey without a key attribute is skipped.
                                        if (_Key != null)
                                        {
                                            // Unlike keyboard_mapping keys, the reserved key text
                                            // is kept as written and is not upper-cased.
                                            KeyMapping _Mapping = new KeyMapping()
                                            {
                                                Key = _Key.Value,
                                            };

                                            XAttribute _Modifiers = version.Attribute("modifiers");
                                            if (_Modifiers != null)
                                            {
                                                string mods = _Modifiers.Value;
                                                // "all" must match exactly. Any other value is
                                                // normalized as a modifier list. A reservedkey with
                                                // no modifiers attribute is not added at all.
                                                if (mods != "all")
                                                {
                                                   // Example: modifiers="Shift+Alt" is stored as
                                                   // "ALT+SHIFT". An empty value gives an empty
                                                   // Modifiers string.
                                                   _Mapping.Modifiers = SortModifiers(mods);
                                                    _KeyboardConfiguration._ReservedMappings.Add(_Mapping);
                                                }else
                                                {
                                                    // Adds one reserved mapping per Modies entry, twelve
                                                    // in all, each with the same key.
                                                    foreach(string value in Modies)
                                                    {
                                                        KeyMapping mapping = new KeyMapping()
                                                        {
                                                            Key = _Mapping.Key,                                                        
                                                        };
                                                        // The none entry leaves Modifiers unset, which
                                                        // reserves the bare key.
                                                        if(value != "none")
                                                        {
                                                            mapping.Modifiers = SortModifiers(value);
                                                        }
                                                        _KeyboardConfiguration._ReservedMappings.Add(mapping);
                                                    }
                                                }
                                            }

                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception, whether from XML parsing, Boolean.Parse or elsewhere in the
                    // loop, discards partial results and returns null.
                    return null;
                }
            }

            // Null for a missing file or a root with no children. Otherwise the filled instance.
            return _KeyboardConfiguration;
        }

        /// <summary>
        /// Expansion list for modifiers="all", filled by the static constructor.
        /// </summary>
        static List<string> Modies;
        

        /// <summary>
        /// Counts table read by key-based conditions. Keys are the names set by
        /// SetInputConfiguration, and values are decimal strings.
        /// </summary>
        static Dictionary<string,string> _KeyValuePairs;
        /// <summary>
        /// Must be called before Load for key-based conditions to match. A key that is not present
        /// makes its condition fail. Each call replaces the previous counts.
        /// </summary>
        public static void SetInputConfiguration(XElement inputElement)
        {
            // Clearing first lets repeated calls succeed, since Dictionary.Add below would throw
            // on a key already present.
            _KeyValuePairs.Clear();

            int hardwarecount = 0;
            // Only direct children named physical_input are counted. Deeper descendants are
            // ignored.
            IEnumerable<XElement> xElements = inputElement.Elements("physical_input");
            if(xElements != null)
            {
                foreach(var xElement in xElements)
                {
                    XAttribute hardwareType = xElement.Attribute("type");                    
                    // Elements without a type attribute add nothing to the count.
                    if(hardwareType != null)
                    {
                        // Only physical_input elements whose type is exactly "hardward_input" are
                        // counted. For example, two such elements and one of another type give
                        // "2".
                        hardwarecount += (hardwareType.Value == "hardward_input")?1:0;
                    }
                }
            }

            int mescount = 0;
            // Counts simulated_input elements the same way, for a type of exactly "virtualinput".
            // The match is case-sensitive.
            IEnumerable<XElement> xSElements = inputElement.Elements("simulated_input");
            if (xSElements != null)
            {
                foreach (var xElement in xSElements)
                {
                    XAttribute mesType = xElement.Attribute("type");                  
                    if(mesType != null)
                    {
                        mescount += (mesType.Value == "virtualinput") ? 1 : 0;
                    }
                }
            }

            _KeyValuePairs.Add("    ", hardwarecount.ToString());
            // Both counts are stored as decimal strings, and CheckCompare parses them back with
            // int.TryParse for numeric comparisons.
            _KeyValuePairs.Add("num_mes", mescount.ToString());
        }

        /// <summary>
        /// Logical AND over the conditions. An empty list returns true.
        /// </summary>
        static bool CheckConditions(List<MappingCondition> conditions)
        {
            // Stops at the first failing condition, so later conditions are not evaluated.
            foreach(var condition in conditions)
            {
               if(!KeyboardConfiguration.CheckCompare(condition))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A path condition whose setting is empty falls through to the key lookup. Numeric
        /// comparisons fail if either side does not parse as an int. Equals compares strings
        /// ignoring case.
        /// </summary>
        static bool CheckCompare(MappingCondition mCondition)
        {
            // Stays false for any case not matched below, including a comparison type the switch
            // does not list.
            bool _return = false;

            string key = mCondition.Key;
            // The setting is read only for path conditions. Key conditions skip the lookup and get
            // an empty string.
            string accessValue = string.IsNullOrEmpty(mCondition.Path) ? "" : FrameWork.Versions.CLR.Access.Setting(mCondition.Path);

            // With neither a setting value nor a key, the condition fails.
            if (string.IsNullOrEmpty(accessValue)  && string.IsNullOrEmpty(key))
            {
                return _return;
            }

            if (!string.IsNullOrEmpty(accessValue))
            {
                // Example: setting "10" with Greater_Than and value "5" gives 10 > 5, which is
                // true. Setting "abc" fails int.TryParse and leaves false.
                if (mCondition.ComparerType != ConditionComparisonType.Equals)
                {
                    int settingValue = 0;
                    int conditionValue = 0;
                    if (int.TryParse(accessValue, out settingValue))
                    {
                        if (int.TryParse(mCondition.Value, out conditionValue))
                        {
                            switch (mCondition.ComparerType)
                            {
                                case ConditionComparisonType.Greater_Than:
                                    _return = (settingValue > conditionValue);
                                    break;
                                case ConditionComparisonType.Greater_Than_Equals:
                                    _return = (settingValue >= conditionValue);
                                    break;
                                case ConditionComparisonType.Less_Than:
                                    _return = (settingValue < conditionValue);
                                    break;
                                case ConditionComparisonType.Less_Than_Equals:
                                    _return = (settingValue <= conditionValue);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Equals needs no parse, so "Yes" matches "yes". Numeric text matches only
                    // character for character, so "05" does not equal "5".
                    _return = string.Compare(accessValue, mCondition.Value, true) == 0;
                }
            }
            else if(!string.IsNullOrEmpty(key))
            {
                // A key missing from the table, as when SetInputConfiguration was never called,
                // leaves false.
                if (_KeyValuePairs.ContainsKey(key))
                {
                    if (mCondition.ComparerType != ConditionComparisonType.Equals)
                    {
                        int settingValue = 0;
                        int conditionValue = 0;
                        // Example: two counted physical inputs store "2", and a Less_Than_Equals
                        // condition with value "3" gives 2 <= 3, which is true.
                        if (int.TryParse(_KeyValuePairs[key], out settingValue))
                        {
                            if (int.TryParse(mCondition.Value, out conditionValue))
                            {
                                switch (mCondition.ComparerType)
                                {
                                    case ConditionComparisonType.Greater_Than:
                                        _return = (settingValue > conditionValue);
                                        break;
                                    case ConditionComparisonType.Greater_Than_Equals:
                                        _return = (settingValue >= conditionValue);
                                        break;
                                    case ConditionComparisonType.Less_Than:
                                        _return = (settingValue < conditionValue);
                                        break;
                                    case ConditionComparisonType.Less_Than_Equals:
                                        _return = (settingValue <= conditionValue);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // String comparison ignoring case, as in the setting branch above.
                        _return = string.Compare(_KeyValuePairs[key], mCondition.Value, true) == 0;
                    }
                }
            }

            return _return;
        }

        #region Helpers
        /// <summary>
        /// Normalizes a "+"-joined list to upper case in the order ALT, CTRL, SHIFT, WIN. Example:
        /// "shift+Ctrl" gives "CTRL+SHIFT". Unknown tokens are dropped.
        /// </summary>
        static string SortModifiers(string value)
        {
            // Empty entries are removed, so "ctrl++shift" splits into two tokens.
            var orginalSplit = value.Split("+".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            List<string> sortedList = new List<string>();
            // Tokens are matched ignoring case, and "windows" and "win" both become WIN.
            foreach (string key in orginalSplit)
            {              
                if (string.Compare(key, "alt", true) == 0)
                {
                    sortedList.Add("ALT");
                }
                if (string.Compare(key, "ctrl", true) == 0)
                {
                    sortedList.Add("CTRL");
                }
                if (string.Compare(key, "shift", true) == 0)
                {
                    sortedList.Add("SHIFT");
                }
                if (string.Compare(key, "win", true) == 0)
                {
                    sortedList.Add("WIN");
                }
                if (string.Compare(key, "windows", true) == 0)
                {
                    sortedList.Add("WIN");
                }
            }

            // The fill loop runs until the array, sized by the recognized tokens, is filled.
            // No recognized token gives an empty string.
            if (sortedList.Count != 1)
            {
                // Rebuilds the list by scanning in a fixed ALT, CTRL, SHIFT, WIN order, so the
                // output order does not depend on the input order.
                int count = 0; 
                string[] sorted = new string[sortedList.Count];

                while (count < sortedList.Count)
                {
                    // Each present modifier is written once per pass. With distinct tokens, one
                    // pass fills the array.
                    if (sortedList.Contains("ALT"))
                    {
                        sorted[count++] = "ALT";
                    }
                    if (sortedList.Contains("CTRL"))
                    {
                        sorted[count++] = "CTRL";
                    }
                    if (sortedList.Contains("SHIFT"))
                    {
                        sorted[count++] = "SHIFT";
                    }
                    if (sortedList.Contains("WIN"))
                    {
                        sorted[count++] = "WIN";
                    }
                }
                // The parts are already upper case. Example: "win+alt" gives sortedList [WIN, ALT]
                // and sorted [ALT, WIN], which are joined as "ALT+WIN".
                return string.Join("+", sorted).ToUpper();
            }else
            {
                // One recognized token is returned as it is.
                return sortedList[0];
            }
        }
        #endregion
    }
}
