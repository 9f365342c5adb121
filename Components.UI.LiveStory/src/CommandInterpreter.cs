/*
 * Builds a fuzzy command parser from on-disk language configuration, then feeds it everything it
 * can match against: media files, macros, PTZ presets and switcher comps. The constructor does all
 * loading in a fixed order: find the config folder, pick the language subfolder, create the
 * parser, apply search_locations.xml entries, fill default file lists for types not overridden,
 * then add macros, presets and comps. If the folder or language subfolder is missing, construction
 * stops early with ConfigError set and the parser left null, and every public method then returns
 * an empty result or does nothing. Parsed commands are sent as shortcut XML batches, split
 * wherever a shortcut carries a delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Processing.FuzzyCommands.CLR;
using Components.UI.Config;
using Components.UI.AudioMixer;
using Components.UI.Macros;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher;
using Components.UI.Shortcuts;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Wraps a single FuzzyParser. The notification identifier is used both as the sender attribute
    /// on outgoing shortcuts and as the prefix of every configuration error message.
    /// </summary>
    internal class CommandInterpreter
    {
        // Members

        private FuzzyParser     _parser = null;
        /// <summary>
        /// Also written into the sender attribute of each shortcut batch built in ExecuteCommand.
        /// </summary>
        private String          _notificationId = String.Empty;
        
        /// <summary>
        /// True only when no usable configuration folder or language folder was found; in that case
        /// _parser stays null.
        /// </summary>
        public bool ConfigError { get; private set; }

        // Functions

        public CommandInterpreter(String notificationIdentifier, String configFolderName, AudioMixer4 audioMixerReference = null)
        {
            _notificationId = notificationIdentifier;

            /// Get current ui culture, locates language specific configuration files for the fuzzy logic subsystem
            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The fallback keeps a culture available for the TwoLetterISOLanguageName lookup
            // below.
            if (culture == null)
                culture = new System.Globalization.CultureInfo("en-US", false);

            // Configuration files can be located from two directory locations, either the main application directory or external drive directory
            // Have to set a default value before attempting to search the two directories for the configuration
            // If configuration not found the set value will indicate this / trigger validation for the next directory location

            String fullDirectoryPath = String.Empty;
            // The first configuration directory that contains configFolderName wins; later
            // directories are not examined once a match is found.
            foreach (String vDirectory in DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.Configuration))
            {
                String fullDirectoryPathTemp = Path.Combine(vDirectory, configFolderName);

                if (Directory.Exists(fullDirectoryPathTemp))
                {
                    fullDirectoryPath = fullDirectoryPathTemp;
                    break;
                }
            }

            // Still empty means no candidate directory held the folder, so nothing can be loaded.
            if (String.IsNullOrEmpty(fullDirectoryPath))
            {
                Config.NotificationSystem.Instance.AddMessage(String.Format("Failed to load any {0} language configuration.", _notificationId), PriorityLevel.Critical);
                ConfigError = true;
                return;
            }

            /// Construct full directory path
            String fullLanguageConfigPath = Path.Combine(fullDirectoryPath, culture.TwoLetterISOLanguageName);

            // Example: a UI culture of fr-FR looks for <folder>\fr. If that is missing, a
            // Problem-level message is raised and <folder>\en is tried before giving up with a
            // Critical message.
            if (!Directory.Exists(fullLanguageConfigPath))
            {
                Config.NotificationSystem.Instance.AddMessage(String.Format(String.Format("Unable to load {0} {1} language configuration.", _notificationId, culture.NativeName)), PriorityLevel.Problem);
                fullLanguageConfigPath = Path.Combine(fullDirectoryPath, "en");

                if (!Directory.Exists(fullLanguageConfigPath))
                {
                    Config.NotificationSystem.Instance.AddMessage(String.Format("Failed to load any {0} language configuration.", _notificationId), PriorityLevel.Critical);
                    ConfigError = true;
                    return;
                }
            }

            // The parser is built before any search-location or default file assignment, because
            // all of those call into it.
            _parser = new FuzzyParser(fullLanguageConfigPath, audioMixerReference);

            // Provide our search patterns to the fuzzy command lib for locating media / app resources
            // First attempt to load any search pattern framework configuration
            // Valid entries will be added to a directory exclude list
            // Then finally defaults will be loaded in for any valid resource patterns not already assigned

            List<Config.DirectoryProperties.ShortcutType> overrideTypes = new List<Config.DirectoryProperties.ShortcutType>();

            // search_locations.xml sits in the config folder itself, not in the language
            // subfolder, so it applies whatever the language.
            String fullSearchLocations = Path.Combine(fullDirectoryPath, "search_locations.xml");

            if (File.Exists(fullSearchLocations))
            {
                try
                {
                    XElement searchLocationsXML = XElement.Load(fullSearchLocations);
                    // The root must be named livestory_cfg and have child elements; otherwise the
                    // file is ignored without a message and only the defaults apply.
                    if (searchLocationsXML != null && searchLocationsXML.Name == "livestory_cfg" && searchLocationsXML.HasElements)
                    {
                        foreach (var vnEntry in searchLocationsXML.Elements("location"))
                        {
                            XAttribute vAttribType   = vnEntry.Attribute("type");
                            XAttribute vAttribPath   = vnEntry.Attribute("path");
                            XAttribute vAttribRecurse = vnEntry.Attribute("recurse");
                            XAttribute vAttribOverride = vnEntry.Attribute("override");

                            // Validate config parse
                            if (vAttribType == null)
                            {
                                Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations configuration - Location missing type.", PriorityLevel.Critical);
                                continue;
                            }
                            else if (vAttribPath == null)
                            {
                                Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations configuration - Location missing path.", PriorityLevel.Critical);
                                continue;
                            }

                            // recurse defaults to true and override to false when the attributes
                            // are absent. Boolean.TryParse sets its output to false on failure, so
                            // an unparsable recurse value such as "yes" turns recursion off
                            // instead of keeping the default.
                            Boolean recurse = true;
                            Boolean overrideDefault = false;

                            // Declaration and assignment to prevent recurse modification inside try / catch
                            String locationPath = vAttribPath.Value;

                            Config.DirectoryProperties.ShortcutType locationType;
                            // The ignoreCase flag lets "video" match the Video member. An unknown
                            // type skips the entry with a Critical message.
                            if (!Enum.TryParse(vAttribType.Value, true, out locationType))
                            {
                                Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations configuration - Location missing or invalid type.", PriorityLevel.Critical);
                                continue;
                            }
                            else if (String.IsNullOrEmpty(locationPath))
                            {
                                Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations configuration - Location missing path.", PriorityLevel.Critical);
                                continue;
                            }

                            if (vAttribRecurse != null)
                                Boolean.TryParse(vAttribRecurse.Value, out recurse);

                            if (vAttribOverride != null)
                                Boolean.TryParse(vAttribOverride.Value, out overrideDefault);

                            try
                            {
                                // ToList forces the lazily produced file sequence inside this try,
                                // so enumeration errors, and a type with no entry in
                                // CategoryExtensions, are reported here instead of escaping. Each
                                // location element calls AssignFiles separately, so several
                                // entries may target the same type.
                                _parser.AssignFiles(MyMedia.GetListOfFiles(locationPath, MyMedia.CategoryExtensions[locationType], recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).ToList(), locationType);
                            }
                            catch
                            {
                                Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations internal failure.", PriorityLevel.Critical);
                            }
                            // The override flag is recorded even when the file assignment above
                            // failed, so a failed overriding entry still suppresses the default
                            // list for that type.
                            if (overrideDefault)
                                overrideTypes.Add(locationType);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Config.NotificationSystem.Instance.AddMessage($"{_notificationId} search locations configuration failed to load.", PriorityLevel.Critical);
                }
            }

            // Assign default search locations if none were given

            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Media))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Media), Config.DirectoryProperties.ShortcutType.Media);
            // Like the Media check above, each type not flagged as override by the XML gets its
            // default file list from MyMedia. An override entry suppresses the defaults only for
            // its own type.
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Audio))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Audio), Config.DirectoryProperties.ShortcutType.Audio);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Images))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Images), Config.DirectoryProperties.ShortcutType.Images);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Video))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Video), Config.DirectoryProperties.ShortcutType.Video);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.CGMedia))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.CGMedia), Config.DirectoryProperties.ShortcutType.CGMedia);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Flash))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Flash), Config.DirectoryProperties.ShortcutType.Flash);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Applications))
            _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Applications), Config.DirectoryProperties.ShortcutType.Applications);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.Documents))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.Documents), Config.DirectoryProperties.ShortcutType.Documents);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.CGTemplate))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.CGTemplate), Config.DirectoryProperties.ShortcutType.CGTemplate);
            if (!overrideTypes.Contains(Config.DirectoryProperties.ShortcutType.SvgImages))
                _parser.AssignFiles(MyMedia.GetFilesInfoByType(Config.DirectoryProperties.ShortcutType.SvgImages), Config.DirectoryProperties.ShortcutType.SvgImages);


            // Macros are passed as identifier/name pairs gathered from the leaf controllers under
            // every configured controller.
            _parser.AssignMacros(GetAllMacros());

            // Retrieve configured preset data from preset service. Assign to the fuzzy command parser.
            List<PtzData> ptzData = new List<Processing.FuzzyCommands.CLR.PtzData>();
            var presetService = Services.Interfaces.Services.ServiceResolver.ResolveService<IPresetService>();
            if (presetService != null)
            {
                // Presets without a Source get a null switcher id and a null shortcut prefix
                // through the null-conditional access.
                ptzData.AddRange(presetService.GetPresets(true).Select(x => new PtzData() { Alias = x.Alias, Comment = x.Comment, Index = x.Index, InputSwitcherId = x.Source?.SwitcherId, InputShortcutPrefix = x.Source?.ShortcutPrefix })); 
            }
            // Called even when no preset service resolves, in which case the parser receives an
            // empty list.
            _parser.AssignPtzPresets(ptzData);

            List<CompData> compData = new List<Processing.FuzzyCommands.CLR.CompData>();
            foreach (var switcher in Switcher.Switcher.ListOfTheSwitcherViewModels)
            {
                foreach (var comp in switcher.TheSwitcherPaneData.CompDataItems)
                {
                    // Each comp carries an empty second field and the shortcut prefix of the
                    // switcher it came from.
                    compData.Add(new Processing.FuzzyCommands.CLR.CompData(comp.Alias, String.Empty, comp.Index, switcher.ShortcutPrefix));
                }
            }

            _parser.AssignComps(compData);
        }

        /// <summary>
        /// Parses and executes in one call. Returns an empty string when parsing yields nothing,
        /// otherwise the parser's MatchedCommand text.
        /// </summary>
        public String ExecuteCommand(String text, bool logShortcuts = true)
        {
            var command = CreateCommand(text);
            if (command == null)
                return String.Empty;

            ExecuteCommand(command, logShortcuts);

            return command.MatchedCommand;
        }

        /// <summary>
        /// Returns null without calling Parse when the parser was never built or the text is null
        /// or empty.
        /// </summary>
        public AutomationCommand CreateCommand(String text)
        {
            if (_parser == null)
                return null;

            if (String.IsNullOrEmpty(text))
                return null;

            return _parser.Parse(text);
        }

        /// <summary>
        /// Blocks the calling thread for the sum of all shortcut delays, because each delay is
        /// served with Thread.Sleep.
        /// </summary>
        public void ExecuteCommand(AutomationCommand command, bool logShortcuts = true)
        {
            if (command == null)
                return;

            // Consecutive shortcuts accumulate into one batch. Example: shortcuts A, B with delay
            // 200, and C produce a send of [A], a 200 ms sleep, then a send of [B, C]. A delayed
            // shortcut starts a new batch; it does not close the previous one.
            XElement vxShortcuts = new XElement("shortcuts", new XAttribute("sender", _notificationId), new XAttribute("islogged", logShortcuts));
            foreach (var vxElement in command.Shortcuts)
            {
                int vDelay = 0; // in milliseconds

                XAttribute vxDelay = vxElement.Attribute("delay");
                if (vxDelay != null)
                {
                    Int32.TryParse(vxDelay.Value, out vDelay);
                    // Clamps the delay to 0..1000 ms: "5000" becomes 1000, "-20" becomes 0, and an
                    // unparsable value leaves 0 from TryParse, so no wait happens.
                    vDelay = Math.Max(0, Math.Min(vDelay, 1000));
                }

                if (vDelay > 0)
                {
                    // Flushing before sleeping makes the shortcuts that precede the delay go out
                    // before the wait, not after it.
                    if (vxShortcuts.HasElements)
                    {
                        Shortcuts.Shortcuts.GetShortcuts().SendXmlDirectly(vxShortcuts.ToString());
                        vxShortcuts.RemoveNodes();
                    }

                    Thread.Sleep(vDelay);
                }

                vxShortcuts.Add(vxElement);
            }

            // Sends whatever remains after the last delay, or everything when no shortcut had a
            // delay.
            if (vxShortcuts.HasElements)
            {
                Shortcuts.Shortcuts.GetShortcuts().SendXmlDirectly(vxShortcuts.ToString());
            }
        }

        /// <summary>
        /// Type Unknown is passed straight to the parser. Returns an empty string when
        /// configuration failed.
        /// </summary>
        public String FindFile(String fileName, DirectoryProperties.ShortcutType type = DirectoryProperties.ShortcutType.Unknown)
        {
            if (_parser == null)
                return String.Empty;

            return _parser.FindFile(fileName, type);
        }

        /// <summary>
        /// Returns an InputData with two empty strings, not null, when there is no parser or no
        /// name.
        /// </summary>
        public InputData FindInput(String inputName)
        {
            if (_parser == null || String.IsNullOrEmpty(inputName))
                return new InputData(String.Empty, String.Empty);

            return _parser.FindInput(inputName);
        }

        public void RemoveAllAliases()
        {
            if (_parser == null)
                return;

            _parser.RemoveAllAliases();
        }

        /// <summary>
        /// Like the other wrappers, this is ignored without any message when configuration failed.
        /// </summary>
        public void AssignInputAlias(String switcherID, String alias)
        {
            if (_parser == null)
                return;

            _parser.AssignInputAlias(switcherID, alias);
        }

        /// <summary>
        /// Top-level controllers are never added themselves, only the leaves GetMacros finds
        /// beneath them, so a top-level controller without children contributes nothing.
        /// </summary>
        private List<KeyValuePair<String, String>> GetAllMacros()
        {
            List<KeyValuePair<String, String>> macros = new List<KeyValuePair<String, String>>();

            foreach (var macro in ConfigurationManager.Controllers)
            {
                var controllers = GetMacros(macro);

                foreach (var mc in controllers)
                {
                    macros.Add(new KeyValuePair<String, String>(mc.Identifier.ToString(), mc.Name));
                }
            }

            return macros;
        }

        /// <summary>
        /// Depth-first walk that returns only leaf controllers. Nodes with children are descended
        /// into but not listed, and null children are skipped.
        /// </summary>
        private List<MacroController> GetMacros(Macros.MacroController Parent)
        {
            List<MacroController> macroControllers = new List<MacroController>();

            if (Parent != null && Parent.Children.Count() > 0)
            {
                foreach (MacroController child in Parent.Children)
                {
                    if (child != null)
                    {
                        if (child.Children.Count() > 0)
                        {
                            macroControllers.AddRange(GetMacros(child));
                        }
                        else
                        {
                            macroControllers.Add(child);
                        }
                    }
                }
            }

            return macroControllers;
        }
    }
}
