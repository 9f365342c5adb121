/*
 * Holds a fixed list of memory presets for a dock, turns user actions on them into events for the
 * host, and mirrors each action as a named shortcut so macros can record and replay it. The
 * constructor builds the preset list and registers seven shortcuts under a lowercased prefix. The
 * public Process methods serve direct UI actions and send the matching shortcut to the macro
 * system. The private Handle methods serve macro playback by index and raise the same events
 * without sending anything back. Import and export move a preset's XML file, thumbnail and
 * same-named companion folder in and out of a zip archive, and a static constructor reads or
 * creates a device config that points to a shared preset folder.
 */
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using FrameWork.Versions.CLR;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Components.UI.Config;
using Microsoft.Win32;
using Components.UI.Shortcuts;
using FrameWork.Win32Utilities;
using System.ComponentModel;

namespace Components.UI.VideoControls.PresetDock
{
    public class MemPresetDockModel : DependencyObject
    {
        #region Public Fields
        /// <summary>
        /// Preset count used when the constructor's numPresets argument is omitted.
        /// </summary>
        public const Int32 DefaultNumPresets = 9;
        #endregion

        #region Public Events

        public event EventHandler<MemPresetEventArgs> MemPresetSaveRequest;                                  // User has clicked on the memPreset Save
        public event EventHandler<MemPresetEventArgs> MemPresetLoadRequest;                                  // User has clicked on the memPreset Load
        public event EventHandler<MemPresetEventArgs> MemPresetRequestDefault;                               // User has clicked on the memPreset Default button
        public event EventHandler<MemPresetEventArgs> MemPresetGearRequest;                                  // We should open config
        public event EventHandler<MemPresetEventArgs> MemPresetImportFinished;                               // We should refresh the dock image

        /// <summary>
        /// Raised after a preset's content or name changes, carrying its list index and whether it
        /// was added, updated, removed or renamed.
        /// </summary>
        public event EventHandler<MemPresetChangedEventArgs> MemPresetChanged;
        #endregion

        #region Public Properties
        private String _DefaultThumbUri;

        /// <summary>
        /// Thumbnail URI given to presets built without a factory; setting it later does not reach
        /// presets that already exist, since each got its own copy of the reference at
        /// construction.
        /// </summary>
        public String DefaultThumbUri {

            get {
                return _DefaultThumbUri;
            }
            set {
                _DefaultThumbUri = value;
            }

        }
        
        /// <summary>
        /// Number to construct
        /// </summary>
        public Int32 NumPresets { get; set; }

        /// <summary>
        /// Shared preset folder set by the static constructor; it stays null when the feature
        /// setting is not "true", when the template folder is absent, or when an existing config
        /// has no Properties/item element.
        /// </summary>
        public static String GlobalMemPresetFolder { get; set; }
        #endregion
        #region Static
        /// <summary>
        /// Runs once, before the type is first used. Only when the feature setting equals "true"
        /// does it look for a channeltemplates folder at the root of the system drive. If that
        /// folder exists but the config file does not, it writes a new config pointing to the
        /// common application data path and uses that path. Otherwise it reads the path from the
        /// first Properties/item value attribute.
        /// </summary>
        static MemPresetDockModel()
        {
            if (FrameWork.Versions.CLR.Access.Setting("/features/support_export_to_zalviria").Equals("true") == true)
            {
                String channelTemplatePath = System.IO.Path.Combine(System.IO.Path.GetPathRoot(Environment.SystemDirectory), "channeltemplates");
                // Without the template folder nothing is created or read, so the global folder
                // keeps its default.
                if (System.IO.Directory.Exists(channelTemplatePath) == false)
                { return; } // Not TriCaster, I guess

                String filePath = System.IO.Path.Combine(channelTemplatePath, ZALVIRIA_CONFIG_FILENAME);
                if (System.IO.File.Exists(filePath) == false)
                {
                    // Built by concatenation with a trailing backslash, so the stored path ends in
                    // a separator.
                    String ememPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Selroto\Emems\";

                    MemPresetDockModel.CreateTricasterConfigXmlDocument(ememPath);
                    MemPresetDockModel.GlobalMemPresetFolder = ememPath;
                }
                else
                {

                    // Any load or parse failure sets the global folder to an empty string rather
                    // than leaving it null.
                    try
                    {
                        // Allow us to get the already existing path if the file is already there.
                        XElement TcConfig = XElement.Load(filePath);

                        if (TcConfig != null)
                        {
                            XElement properties = TcConfig.Element("Properties");
                            if (properties != null && properties.Element("item") != null)
                            {
                                XElement item = properties.Element("item");
                                // A missing value attribute also gives an empty string.
                                MemPresetDockModel.GlobalMemPresetFolder = (item.Attribute("value") != null) ? item.Attribute("value").Value : String.Empty;
                            }
                        }
                    }
                    catch
                    {
                        MemPresetDockModel.GlobalMemPresetFolder = String.Empty;
                    }
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds numPresets presets, either through presetFactory or as png presets that carry the
        /// default thumb. Shortcuts are registered under shortcutsName, which falls back to
        /// saveName when it is null or empty. For example, saveName "Switcher" with no
        /// shortcutsName registers "switcher_save_to_emem" and six siblings.
        /// </summary>
        public MemPresetDockModel(string saveName, string defaultThumbUri, Int32 numPresets = DefaultNumPresets, Func<int, string, MemPreset> presetFactory = null, String shortcutsName = null)
        {
            NumPresets = numPresets;
            _SaveName = saveName;
            _ShortcutsPrefix = shortcutsName;
            _DefaultThumbUri = defaultThumbUri;

            if (String.IsNullOrEmpty(_ShortcutsPrefix))
            {
                _ShortcutsPrefix = _SaveName;
            }

            // The Count check adds a preset only for an index not yet in the list; otherwise it
            // just rewrites that preset's save name.
            for (var i = 0; i < NumPresets; i++)
            {
                if (MemPresets.Count <= i)
                {
                    MemPresets.Add(   presetFactory != null 
                        ? presetFactory(i, _SaveName) 
                        : new MemPreset(i, _SaveName, "png") { DefaultThumbUri = DefaultThumbUri });
                }
                else
                {
                    MemPresets[i].PresetSaveName = _SaveName;
                }
            }

            // Non-null after the fallback unless saveName was null as well.
            if (_ShortcutsPrefix != null)
            {
                // Add the shortcuts for Macro Recording which allows us to handle it when we are play back a macro.
                Shortcuts.Shortcuts.GetShortcuts().AddShortcut(_ShortcutsPrefix.ToLower() + "_save_to_emem", typeof(int), typeof(int));
                Shortcuts.Shortcuts.GetShortcuts().AddShortcut(_ShortcutsPrefix.ToLower() + "_load_from_emem", typeof(int), typeof(int));
                Shortcuts.Shortcuts.GetShortcuts().AddShortcut(_ShortcutsPrefix.ToLower() + "_restore_default_emem", typeof(int), typeof(int));
                Shortcuts.Shortcuts.GetShortcuts().AddShortcut(_ShortcutsPrefix.ToLower() + "_clear_emem", typeof(int), typeof(int));
                // Import, export and rename are dynamic shortcuts whose arguments travel as named
                // values (path, index, new_name) rather than as a single int.
                Shortcuts.Shortcuts.GetShortcuts().AddDynamicShortcut(_ShortcutsPrefix.ToLower() + "_import_emem");
                Shortcuts.Shortcuts.GetShortcuts().AddDynamicShortcut(_ShortcutsPrefix.ToLower() + "_export_emem");
                Shortcuts.Shortcuts.GetShortcuts().AddDynamicShortcut(_ShortcutsPrefix.ToLower() + "_rename_emem");

                // For these, we will take in two parameters, the first will be the index (int), the second will be the source object.
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_save_to_emem", HandleSaveShortcut);
                // These handlers run on playback and act by list index without sending the
                // shortcut back to the macro system.
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_load_from_emem", HandleLoadShortcut);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_restore_default_emem", HandleRestoreShortcut);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_clear_emem", HandleClearShortcut);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_import_emem", HandleImportShortcut);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_export_emem", HandleExportShortcut);
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(_ShortcutsPrefix.ToLower() + "_rename_emem", HandleRenameShortcut);
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Presets in display order; a preset's position here is the index sent in shortcuts and
        /// change events.
        /// </summary>
        private List<MemPreset> _MemPresets = new List<MemPreset>();
        /// <summary>
        /// Passed to each preset as its save name and used as the prefix of suggested export file
        /// names.
        /// </summary>
        protected string _SaveName;
        /// <summary>
        /// Lowercased before every use to form the shortcut names.
        /// </summary>
        protected string _ShortcutsPrefix;
        #endregion
        #region Zalviria Helpers

        /// <summary>
        /// Name of the device config file kept under the channeltemplates folder; the sample below
        /// shows its layout.
        /// </summary>
        private static readonly String ZALVIRIA_CONFIG_FILENAME = "SelrotoIpSystemsVideoSwitcherConfig.xml";

        /*
         ** <DeviceConfig name="SelrotoIpSystemsVideoSwitcherConfig.xml">
            <Properties>
                <item name="PathToEmem" value="C:\ProgramData\Selroto\Emems"/>
            </Properties>
            </DeviceConfig>
         */

        public void ProcessGearRequested(MemPreset memPreset)
        {
            // Only raises the event; unlike the other requests, it sends no shortcut to the macro
            // system.
            if (MemPresetGearRequest != null && memPreset != null)
            {
                MemPresetGearRequest.Invoke(memPreset, new MemPresetEventArgs(memPreset));
            }
        }

        public void ProcessSaveRequested(MemPreset memPreset)
        {
            // HasFile is read before the save, so the change event reports Updated when it was
            // true and Added when it was false.
            bool wasMemPresetEmpty = memPreset.HasFile;
            if (MemPresetSaveRequest != null && memPreset != null)
            {
                MemPresetSaveRequest.Invoke(memPreset, new MemPresetEventArgs(memPreset));
            }

            // Sent whether or not a save listener exists; IndexOf gives -1 for a preset that is
            // not in this dock's list.
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_ShortcutsPrefix.ToLower() + "_save_to_emem", MemPresets.IndexOf(memPreset));

            if (MemPresetChanged != null)
            {
                MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), (wasMemPresetEmpty) ? MemPresetChangeType.Updated : MemPresetChangeType.Added));
            }
        }

        public void ProcessLoadRequested(MemPreset memPreset)
        {
            if (MemPresetLoadRequest != null && memPreset != null)
            {
                MemPresetLoadRequest.Invoke(memPreset, new MemPresetEventArgs(memPreset));
            }

            // A load changes nothing the dock tracks, so no change event follows.
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_ShortcutsPrefix.ToLower() + "_load_from_emem", MemPresets.IndexOf(memPreset));
        }

        public void ProcessDefaultRequested(MemPreset memPreset)
        {
            if (MemPresetRequestDefault != null && memPreset != null)
            {
                MemPresetRequestDefault.Invoke(memPreset, new MemPresetEventArgs(memPreset));
            }

            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_ShortcutsPrefix.ToLower() + "_restore_default_emem", MemPresets.IndexOf(memPreset));
            // The thumbnail reset runs after the listeners; the playback path
            // HandleRestoreShortcut does not call it.
            memPreset.LoadDefaultThumb();

            if (MemPresetChanged != null)
            {
                MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Updated));
            }
        }

        public void ProcessImportRequested(MemPreset memPreset)
        {
            // The last folder used for import or export is kept as a session attribute that both
            // dialogs share; when unset, it falls back to a Saved Presets folder under the
            // application base directory.
            var exportPath = SessionHandler.GetSessionHandler().GetAttribute("preset_export_directory");
            if (String.IsNullOrEmpty(exportPath))
            {
                exportPath = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName.ToString() + @"Saved Presets\";
            }

            // Created before the dialog opens, so InitialDirectory names an existing folder.
            System.IO.Directory.CreateDirectory(exportPath);
            var wasMemPresetEmpty = memPreset.HasFile;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = LocalizedString.GetStringResource("ImportPreset");
            openFileDialog.Filter = "ZennoNia Saved Preset (*.emem)|*.emem";
            openFileDialog.InitialDirectory = exportPath;

            // Only a confirmed dialog goes on; a cancelled or closed dialog returns false or null,
            // and nothing changes.
            bool? saveFileDialog = DialogManager.ShowDialogEx(openFileDialog);
            if (saveFileDialog == true)
            {
                // The chosen path and the index go out as named values, before the import runs, so
                // the import shortcut can repeat it on playback.
                var arg = new ShortcutEventArgs();
                arg.SetValue("path", openFileDialog.FileName);
                arg.SetValue("index", MemPresets.IndexOf(memPreset));
                arg.ShortcutName = _ShortcutsPrefix.ToLower() + "_import_emem";
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(arg.ShortcutName, arg);

                ImportPath(openFileDialog.FileName, memPreset, wasMemPresetEmpty);
                // Remembers the folder of the chosen file for the next dialog.
                SessionHandler.GetSessionHandler().SetAttribute("preset_export_directory", Path.GetDirectoryName(openFileDialog.FileName), false);
            }
        }

        public void ProcessExportRequested(MemPreset memPreset)
        {
            // Nothing can be exported without the preset's saved XML file.
            if (System.IO.File.Exists(memPreset.SavedXmlFilename) == false)
                return;

            // Writes the current display name into the saved XML root as MemPresetDisplayName so
            // ImportPath can restore it; failures are ignored and the export continues.
            try
            {
                XElement data = XElement.Parse(File.ReadAllText(memPreset.SavedXmlFilename));
                data.SetAttributeValue("MemPresetDisplayName", memPreset.DisplayName);
                data.Save(memPreset.SavedXmlFilename);
            }
            catch { }

            var exportPath = SessionHandler.GetSessionHandler().GetAttribute("preset_export_directory");
            if (string.IsNullOrEmpty(exportPath))
            {
                exportPath = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName.ToString() + @"Saved Presets\";
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = LocalizedString.GetStringResource("ExportPreset");
            saveFileDialog.DefaultExt = "preset";
            // Suggests "saveName - index - name.emem" and drops the name part when DisplayName is
            // empty; for example, save name Switcher, index string 3 and name Wide give "Switcher
            // - 3 - Wide.emem".
            saveFileDialog.FileName = (String.IsNullOrEmpty(memPreset.DisplayName)) ? _SaveName + " - " + memPreset.DisplayIndexString + ".emem" : _SaveName + " - " + memPreset.DisplayIndexString + " - " + memPreset.DisplayName + ".emem";
            saveFileDialog.Filter = "ZennoNia Saved Preset (*.emem)|*.emem";

            // If the stored folder can no longer be created, InitialDirectory stays unset and the
            // dialog picks its own start folder.
            try
            {
                System.IO.Directory.CreateDirectory(exportPath);
                saveFileDialog.InitialDirectory = exportPath;
            }
            catch
            {
                /* the saved settings are no longer valid, we'll use the default one instead. */
            }

            bool? showDialogEx = DialogManager.ShowDialogEx(saveFileDialog);
            if (showDialogEx == true)
            {
                var arg = new ShortcutEventArgs();
                arg.SetValue("path", saveFileDialog.FileName);
                arg.SetValue("index", MemPresets.IndexOf(memPreset));
                arg.ShortcutName = _ShortcutsPrefix.ToLower() + "_export_emem";
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(arg.ShortcutName, arg);

                // The archive is written after the shortcut is sent, and then the folder is saved
                // for the next dialog.
                ExportPath(saveFileDialog.FileName, memPreset);
                SessionHandler.GetSessionHandler().SetAttribute("preset_export_directory", Path.GetDirectoryName(saveFileDialog.FileName), false);
            }
        }

        /// <summary>
        /// Writes the archive straight to the given path, with no dialog, no shortcut and no
        /// session update.
        /// </summary>
        public void ProcessExportToZalviriaRequested(String memPresetPath, MemPreset memPreset)
        {
            ExportPath(memPresetPath, memPreset);
        }

        public void ProcessClearRequested(MemPreset memPreset)
        {
            // Cleared first, so Removed listeners see the emptied preset.
            memPreset.Clear();
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(_ShortcutsPrefix.ToLower() + "_clear_emem", MemPresets.IndexOf(memPreset));

            if (MemPresetChanged != null)
            {
                MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Removed));
            }
        }

        /// <summary>
        /// Renames nothing itself; it reports a name already set on DisplayName by sending the
        /// rename shortcut with that name and the index, then raising a Renamed change.
        /// </summary>
        public void SpoofRenameShortcut(MemPreset memPreset)
        {
            var newName = memPreset.DisplayName;
            var arg = new ShortcutEventArgs();
            arg.SetValue("new_name", newName);
                arg.SetValue("index", MemPresets.IndexOf(memPreset));
                arg.ShortcutName = _ShortcutsPrefix.ToLower() + "_rename_emem";
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(arg.ShortcutName, arg);
            if (MemPresetChanged != null)
            {
                MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Renamed));
            }
        }

        /// <summary>
        /// Playback form of ProcessSaveRequested: it takes the index as the shortcut's single int
        /// value and ignores values that are not int or not below the count.
        /// </summary>
        private void HandleSaveShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.Value is int)
            {
                var index = (int)e.Value;
                if (MemPresets.Count > index)
                {
                    var memPreset = MemPresets[index];
                    bool wasMemPresetEmpty = memPreset.HasFile;
                    if (MemPresetSaveRequest != null && memPreset != null)
                    {
                        MemPresetSaveRequest.Invoke(memPreset, new MemPresetEventArgs(memPreset));
                    }

                    if (MemPresetChanged != null)
                    {
                        MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), (wasMemPresetEmpty) ? MemPresetChangeType.Updated : MemPresetChangeType.Added));
                    }
                }
            }
        }

        /// <summary>
        /// Same index checks as the save handler; it only raises the load event.
        /// </summary>
        private void HandleLoadShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.Value is int)
            {
                var index = (int)e.Value;
                if (MemPresets.Count > index)
                {
                    var memPreset = MemPresets[index];
                    if (MemPresetLoadRequest != null && memPreset != null)
                    {
                        MemPresetLoadRequest.Invoke(memPreset, new MemPresetEventArgs(memPreset));
                    }
                }
            }
        }

        /// <summary>
        /// Reports Updated whether or not any listener handled the default request.
        /// </summary>
        private void HandleRestoreShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.Value is int)
            {
                var index = (int)e.Value;
                if (MemPresets.Count > index)
                {
                    var memPreset = MemPresets[index];
                    if (MemPresetRequestDefault != null && memPreset != null)
                    {
                        MemPresetRequestDefault.Invoke(memPreset, new MemPresetEventArgs(memPreset));
                    }

                    if (MemPresetChanged != null)
                    {
                        MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Updated));
                    }
                }
            }
        }

        /// <summary>
        /// Clears the preset at the given index and reports it as Removed, with the same checks as
        /// the other int handlers.
        /// </summary>
        private void HandleClearShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.Value is int)
            {
                var index = (int)e.Value;
                if (MemPresets.Count > index)
                {
                    var memPreset = MemPresets[index];
                    memPreset.Clear();
                    if (MemPresetChanged != null)
                    {
                        MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Removed));
                    }
                }
            }
        }

        /// <summary>
        /// Both values must be present as strings, and the parsed index must lie inside the list
        /// before the display name is replaced and an Updated change is raised.
        /// </summary>
        private void HandleRenameShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.HasValue("index") && e.GetValue("index") is string && e.HasValue("new_name") && e.GetValue("new_name") is string)
            {
                var index = -1;
                int.TryParse(e.GetValue("index") as string, out index);
                if (MemPresets.Count > index && index >= 0)
                {
                    var memPreset = MemPresets[index];
                    memPreset.DisplayName = e.GetValue("new_name") as String;

                    if (MemPresetChanged != null)
                    {
                        MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), MemPresetChangeType.Updated));
                    }
                }
            }
        }

        /// <summary>
        /// Playback form of the import dialog: it uses the same string index checks, then imports
        /// from the recorded path using the preset's current HasFile state.
        /// </summary>
        private void HandleImportShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.HasValue("index") && e.GetValue("index") is string && e.HasValue("path") && e.GetValue("path") is string)
            {
                var index = -1;
                int.TryParse(e.GetValue("index") as string, out index);
                if (MemPresets.Count > index && index >= 0)
                {
                    var memPreset = MemPresets[index];
                    var wasMemPresetEmpty = memPreset.HasFile;

                    ImportPath(e.GetValue("path") as String, memPreset, wasMemPresetEmpty);
                }
            }
        }

        /// <summary>
        /// Rewrites the archive at the recorded path; unlike ProcessExportRequested, it does not
        /// first store the display name in the XML.
        /// </summary>
        private void HandleExportShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.HasValue("index") && e.GetValue("index") is string && e.HasValue("path") && e.GetValue("path") is string)
            {
                var index = -1;
                int.TryParse(e.GetValue("index") as string, out index);
                if (MemPresets.Count > index && index >= 0)
                {
                    var memPreset = MemPresets[index];
                    ExportPath(e.GetValue("path") as String, memPreset);
                }
            }
        }

        /// <summary>
        /// Extracts the archive into a new random folder under the temp path. It copies the first
        /// XML file onto the preset's saved XML, the first file with the preset's thumb extension
        /// onto its thumbnail, and the first subfolder onto the companion folder, then reads the
        /// display name back and refreshes the thumbnail. Failures after the old thumbnail is
        /// deleted post one notice and still raise both events; earlier failures post a
        /// high-priority notice instead.
        /// </summary>
        private void ImportPath(string path, MemPreset memPreset, bool wasMemPresetEmpty)
        {
            try
            {
                var zip = new ZipFile(path);
                var tempFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
                System.IO.Directory.CreateDirectory(tempFolder);

                foreach (ZipEntry entry in zip)
                {
                    // Entries whose resolved path would leave the temp folder, such as names with
                    // ".." segments, are skipped.
                    if (IsInsideFolder(tempFolder, entry.FileName))
                    {
                        entry.Extract(tempFolder);
                    }
                }

                var sourceXmlFiles = Directory.GetFiles(tempFolder, "*.xml");
                var sourceThumbFile = Directory.GetFiles(tempFolder, "*." + memPreset.ThumbExtension);
                var sourceThumbFolders = Directory.GetDirectories(tempFolder, "*.");

                // An archive with no XML file changes no preset files, yet the finished and
                // changed events below still fire.
                if (sourceXmlFiles.Count() > 0)
                {
                    // The old thumbnail is removed even when the archive holds none, which leaves
                    // the preset without one.
                    if (System.IO.File.Exists(memPreset.SavedThumbFilename))
                    {
                        System.IO.File.Delete(memPreset.SavedThumbFilename);
                    }

                    try
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(memPreset.SavedXmlFilename)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(memPreset.SavedXmlFilename));
                        }
                        System.IO.File.Copy(sourceXmlFiles[0], memPreset.SavedXmlFilename, true);

                        if (sourceThumbFile.Count() > 0)
                        {
                            System.IO.File.Copy(sourceThumbFile[0], memPreset.SavedThumbFilename, true);
                        }

                        // Companion folder beside the thumbnail, named after it without the
                        // extension; for example, Presets\Switcher_1.png pairs with
                        // Presets\Switcher_1.
                        var destFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(memPreset.SavedThumbFilename), System.IO.Path.GetFileNameWithoutExtension(memPreset.SavedThumbFilename));
                        // Errors while copying the folder go only to debug output and do not stop
                        // the import.
                        try
                        {
                            if (Directory.Exists(destFolder))
                            {
                                // Deleted first, so files from the previous preset do not mix with
                                // the imported ones.
                                Directory.Delete(destFolder, true);
                            }
                            if (sourceThumbFolders.Count() > 0)
                            {
                                IoPathUtilities.CopyDirectory(sourceThumbFolders[0], destFolder, true);
                            }
                        }
                        catch (Exception ee)
                        {
                            Utilities.FrameworkDebugOutput(ee.Message, "WPF");
                        }

                        // The display name comes from the copied XML's root attribute; if the
                        // attribute is missing, the explicit string conversion sets DisplayName to
                        // null.
                        XElement data = XElement.Parse(File.ReadAllText(memPreset.SavedXmlFilename));
                        memPreset.DisplayName = (String)data.Attribute("MemPresetDisplayName");
                        memPreset.RefreshThumbnail(false);
                    }
                    catch
                    {
                        NotificationSystem.Instance.AddMessage("Import failed, the source/destination may no longer be available.");
                    }
                }

                // The temp folder is removed on success and after the inner failure notice.
                Directory.Delete(tempFolder, true);

                if (MemPresetImportFinished != null)
                {
                    MemPresetImportFinished.Invoke(memPreset, new MemPresetEventArgs(memPreset));
                }

                if (MemPresetChanged != null)
                {
                    MemPresetChanged.Invoke(memPreset, new MemPresetChangedEventArgs(MemPresets.IndexOf(memPreset), (wasMemPresetEmpty) ? MemPresetChangeType.Updated : MemPresetChangeType.Added));
                }
            }
            catch
            {
                NotificationSystem.Instance.AddMessage("Preset Import Failed.", PriorityLevel.High);
            }
        }

        private static bool IsInsideFolder(string baseFolder, string entryName)
        {
            // Appends exactly one separator, so a sibling such as "tempX" does not pass the prefix
            // test against "temp".
            var root = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entryName));
            // Compared without regard to case, as Windows compares paths.
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes any file already at the path, then puts the XML and thumbnail at the archive
        /// root and the companion folder under its own name, the layout ImportPath reads back.
        /// </summary>
        private void ExportPath(string path, MemPreset memPreset)
        {
            var zipName = path;
            if (System.IO.File.Exists(zipName))
            {
                System.IO.File.Delete(zipName);
            }

            var zip = new ZipFile(zipName);
            zip.AddItem(memPreset.SavedXmlFilename, "");
            if (System.IO.File.Exists(memPreset.SavedThumbFilename))
            {
                zip.AddItem(memPreset.SavedThumbFilename, "");
            }

            var sourceFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(memPreset.SavedThumbFilename), System.IO.Path.GetFileNameWithoutExtension(memPreset.SavedThumbFilename));
            if (System.IO.Directory.Exists(sourceFolder))
            {
                zip.AddDirectory(sourceFolder, System.IO.Path.GetFileNameWithoutExtension(memPreset.SavedThumbFilename));
            }
            zip.Save();
        }

        /// <summary>
        /// Builds a DeviceConfig root holding one Properties/item named PathToEmem with ememPath as
        /// its value, the shape the static constructor reads back; errors are swallowed.
        /// </summary>
        public static void CreateTricasterConfigXmlDocument(String ememPath)
        {
            try
            {
                XElement item = new XElement("DeviceConfig", new XAttribute("name", ZALVIRIA_CONFIG_FILENAME));
                XElement properties = new XElement("Properties");

                properties.Add(new XElement("item", new XAttribute("name", "PathToEmem"), new XAttribute("value", ememPath)));

                item.Add(properties);

                WriteToXmlFile(item);
            }
            catch { }
        }

        /// <summary>
        /// Creates the channeltemplates folder at the system drive root when it is missing and
        /// writes the XML there. The plain text written first is then replaced by an indented copy
        /// through XmlWriter, and errors are swallowed.
        /// </summary>
        private static void WriteToXmlFile(XElement xml)
        {
            try
            {
                String channelTemplatePath = System.IO.Path.Combine(System.IO.Path.GetPathRoot(Environment.SystemDirectory), "channeltemplates");
                if (System.IO.Directory.Exists(channelTemplatePath) == false)
                {
                    System.IO.Directory.CreateDirectory(channelTemplatePath);                 
                }

                String filePath = System.IO.Path.Combine(channelTemplatePath, ZALVIRIA_CONFIG_FILENAME);
                System.IO.File.WriteAllText(filePath, xml.ToString());

                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(filePath, settings))
                {
                    xml.WriteTo(writer);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Replacing the list registers no new shortcuts; the handlers look presets up in whichever
        /// list is current.
        /// </summary>
        public List<MemPreset> MemPresets
        {
            get
            {
                return _MemPresets;
            }
            set
            {
                _MemPresets = value;
            }
        }
    }
}
