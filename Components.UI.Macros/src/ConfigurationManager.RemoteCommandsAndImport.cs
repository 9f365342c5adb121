/*
 * Turns remote requests into macro actions and imports macros from files. Requests arrive as XML
 * messages (OnOSCCommunicationsReceived, ProcessCommunications) or as shortcut events whose Value
 * is a string or a string-keyed dictionary; they play, stop, enable, find or record macros. Name
 * lookups cover the top-level Controllers and, through FindChildElementsByName, every level below
 * them. EnableMacro changes disabled state, keeps favorites in step with it, then saves and
 * refreshes gesture sorting, conflicts and transport controls. ImportXlsx and ImportConfiguration
 * build new MacroController lists from a spreadsheet or an XML file, and give back an empty list
 * on any failure.
 */
using Components.UI.Shortcuts;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using Components.UI.Config;
using Windows = System.Windows;
using FrameWork.Communication3.CLR.Experimental;

namespace Components.UI.Macros
{
    public sealed partial class ConfigurationManager
    {
        /// <summary>
        /// Handles one element, branching on its local name. A "shortcut" element acts only when
        /// its name attribute is surface_macro. A "gesture" element is forwarded as a gesture of
        /// the parsed type. A "configuration" element runs its cmd. Elements that lack the required
        /// attributes fall through every branch, and exceptions are swallowed.
        /// </summary>
        private static void ProcessCommunications(XElement element)
        {
            // Every element is handled under this semaphore, one at a time. Release sits after the
            // catch-all, so an exception swallowed inside the try still reaches it.
            MessageProcessingSemaphore.Wait();
            try
            {
                if (element.Name.LocalName == "shortcut" && element.HasAttribute("name") && element.HasAttribute("value"))
                {
                    // The comparison ignores case, so "Surface_Macro" also matches. Shortcut
                    // elements with any other name do nothing here.
                    if (string.Compare(element.Attribute("name")?.Value, "surface_macro", true) == 0) //always process surface macros
                    {
                        Macros.InputHandler.ProcessSurfaceKey(new Gesture(GestureType.Surface, element.Attribute("value")?.Value));
                    }
                }
                else if (element.Name.LocalName == "gesture" && element.HasAttribute("type") && element.HasAttribute("value"))
                {
                    // The type is parsed without regard to case. A name that is not a GestureType
                    // member leaves the element unhandled, with no message.
                    if (Enum.TryParse(element.Attribute("type")?.Value, true, out GestureType type))
                    {
                        var gesture = new Gesture(type, element.Attribute("value")?.Value);
                        // Unlike the name check above, this comparison is case-sensitive. Only the
                        // exact value record_surface_macro is held back from the input handler.
                        if(gesture.Value != "record_surface_macro") //no need to process
                        {
                            Macros.InputHandler.ProcessSurfaceKey(gesture);
                        }
                    }
                }
                else if (element.Name.LocalName == "configuration" && element.HasAttribute("cmd"))
                {

                    string cmd = element.Attribute("cmd")?.Value;
                    // The cmd values are matched exactly and case-sensitively. An unknown command
                    // is ignored.
                    switch (cmd)
                    {

                        case "stopall":
                            StopAll();
                            break;
                        case "play":
                            if (element.HasAttribute("value"))
                            {
                                var playID = element.Attribute("value")?.Value;
                                // The value must parse as a GUID. Malformed text skips the play
                                // without any report; the stop branch below behaves the same way.
                                if (Guid.TryParse(playID, out Guid outID))
                                {
                                    PlayByID(outID);
                                }
                            }
                            break;
                        case "stop":
                            if (element.HasAttribute("value"))
                            {
                                var stopID = element.Attribute("value")?.Value;
                                if (Guid.TryParse(stopID, out Guid outStopID))
                                {
                                    StopByID(outStopID);
                                }
                            }
                            break;

                        case "visible":
                            if (element.HasAttribute("value"))
                            {
                                try
                                {
                                    // With no editors the value is not read at all. The inner
                                    // catch keeps a failure while setting Visibility from reaching
                                    // the outer handler.
                                    if (Editors.Count > 0)
                                    {
                                        // If parsing fails, isVisible stays false. So any value
                                        // other than a case-insensitive "true" collapses the
                                        // editors: "yes" or "1" both give Collapsed.
                                        bool.TryParse(element.Attribute("value")?.Value, out bool isVisible);
                                        foreach (var editor in Editors)
                                        {
                                            editor.Visibility = (isVisible) ? Windows.Visibility.Visible : Windows.Visibility.Collapsed;
                                        }
                                    }
                                }
                                catch { }
                            }
                            break;




                    }
                }
            }
            catch { }
            MessageProcessingSemaphore.Release();
        }
        /// <summary>
        /// Parses the message text as XML and tests the root name against three forms, each
        /// ignoring case. The tests are separate ifs, not else-ifs, but a root has one name, so at
        /// most one matches. A message that is not XML throws in Parse, and the empty catch
        /// swallows it.
        /// </summary>
        private static void OnOSCCommunicationsReceived(object sender, CommunicationsMessageEventArgs e)
        {
            try
            {
                var args = XElement.Parse(e.Message);
                // A listener asks to be told when macros are ready. Before loading finishes, it is
                // queued in PendingListeners. Once IsLoaded is true, it gets an immediate
                // "macros_initialized" reply instead. An empty listener is ignored.
                if (string.Compare(args.Name.LocalName, "request_macro_Initialization", true) == 0 && args.HasAttribute("listener"))
                {
                    var listener = args.Attribute("listener")?.Value;
                    if (!string.IsNullOrEmpty(listener))
                    {
                        if (!IsLoaded)
                        {
                            // The lock on SyncPendingListeners guards the shared list. The
                            // Contains check keeps a listener that asks twice from being queued
                            // twice.
                            lock (SyncPendingListeners)
                            {
                                if (!PendingListeners.Contains(listener))
                                {
                                    PendingListeners.Add(listener);
                                }
                            }
                        }
                        else
                        {
                            SendMessage(new XElement("macros_initialized"), listener);
                        }
                    }
                }
                // Each child "name" element that has a value attribute subscribes the listener to
                // the macro of that name. Names with no macro get a "macro_info" reply that
                // carries only the name. The listener attribute is not checked for emptiness here.
                if (string.Compare(args.Name.LocalName, "subscription", true) == 0 && args.HasAttribute("listener") && args.HasElements)
                {

                    var listener = args.Attribute("listener")?.Value;
                    var names = args.Elements("name");
                    if (names != null)
                    {
                        foreach (var name in names)
                        {
                            if (name != null)
                            {
                                var nameElement = name;
                                if (nameElement.HasAttribute("value"))
                                {
                                    var macroName = nameElement.Attribute("value")?.Value;
                                    var macro = FindByName(macroName);
                                    // A missing or unparsable ignorefeedback attribute leaves
                                    // ignore false.
                                    bool.TryParse(nameElement.Attribute("ignorefeedback")?.Value, out bool ignore);
                                    if (macro != null)
                                    {
                                        macro.AddSubscription(listener, ignore);
                                    }
                                    else
                                    {
                                        SendMessage(new XElement("macro_info", new XAttribute("name", macroName)), listener);
                                    }
                                }
                            }
                        }
                    }
                }
                // Plays the named macro. The "parameter" children are mapped onto the macro's
                // placeholder commands by position when their counts match.
                if (string.Compare(args.Name.LocalName, "feedback", true) == 0 && args.HasAttribute("name"))
                {
                    var macro = FindByName(args.Attribute("name")?.Value);
                    var element = args.Elements("parameter");
                    if (macro != null)
                    {
                        List<ShortcutArg> trigger_params = new List<ShortcutArg>();
                        var triggers = new List<ShortcutEntry>();
                        // Placeholders are commands whose Value starts and ends with %. They are
                        // kept in command order, and a later one that equals an earlier one
                        // ignoring case is dropped. For example, commands %A%, x, %a%, %B% give
                        // the placeholders %A% and %B%.
                        foreach (var item in macro.Commands)
                        {
                            if (item.Value.StartsWith("%") && item.Value.EndsWith("%"))
                            {
                                if (triggers.Count == 0)
                                {
                                    triggers.Add(item);
                                }
                                else
                                {
                                    var value = item.Value;
                                    bool isConcatenated = false;
                                    for (int i = 0; i < triggers.Count; i++)
                                    {
                                        if (string.Compare(triggers[i].Value, value, true) == 0)
                                        {
                                            isConcatenated = true;
                                        }
                                    }
                                    if (!isConcatenated)
                                    {
                                        triggers.Add(item);
                                    }
                                }

                            }



                        }
                        // Parameters are paired with placeholders only when the counts are equal.
                        // Otherwise the macro plays with no parameters: for example, two
                        // placeholders and three parameter elements lead to the plain PlayByName
                        // call.
                        if (triggers.Count > 0 && element != null && triggers.Count == element.Count())
                        {
                            for (int j = 0; j < triggers.Count; j++)
                            {

                                // A parameter element with no value attribute supplies an empty
                                // string for its placeholder.
                                var param_value = string.Empty;
                                if (element.ElementAt(j).HasAttribute("value"))
                                {
                                    param_value = element.ElementAt(j).Attribute("value").Value;
                                }
                                trigger_params.Add(new ShortcutArg(triggers[j].Value, param_value));
                            }
                            // Each ShortcutArg pairs the placeholder text itself (for example
                            // "%A%") with the value from the matching parameter position.
                            PlayByName(macro.Name, trigger_params);
                        }
                        else
                        {
                            PlayByName(macro.Name);
                        }

                    }
                }

            }
            catch
            { }
        }
        /// <summary>
        /// Acts only when the shortcut Value is a Dictionary&lt;string, object&gt;; any other
        /// payload is ignored. The shortcut name picks between playing by id and by name. The
        /// remaining dictionary entries become trigger parameters.
        /// </summary>
        private static void OnMacroPlayShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            if (e.Value is Dictionary<string, object>)
            {
                var dict = (Dictionary<string, object>)e.Value;
                if (dict != null && dict.Count > 0)
                {
                    List<ShortcutArg> trigger_params = new List<ShortcutArg>();
                    // Every entry with a non-empty key and a non-empty string value becomes a
                    // parameter, except macro_id, macro_name and name (compared ignoring case).
                    // Keys such as "value" pass through as parameters.
                    foreach (var item in dict)
                    {
                        if (item.Value is string && item.Value != null && !string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty((string)item.Value))
                        {
                            if (string.Compare("macro_id", item.Key, true) != 0 && string.Compare("macro_name", item.Key, true) != 0 && string.Compare("name", item.Key, true) != 0)
                            {
                                trigger_params.Add(new ShortcutArg(item.Key, (string)item.Value));
                            }
                        }
                    }

                    // For play_macro_byid, macro_id takes precedence over value. Only the macro_id
                    // path passes trigger parameters on.
                    if (e.ShortcutName == "play_macro_byid")
                    {
                        Guid id = new Guid();
                        if (dict.ContainsKey("macro_id"))
                        {
                            try
                            {
                                // A macro_id that is not a string, or not a valid GUID, throws
                                // here. The empty catch then drops the request.
                                id = new Guid((string)dict["macro_id"]);
                                if (trigger_params.Count == 0)
                                {
                                    PlayByID(id);
                                }
                                else
                                {
                                    PlayByID(id, trigger_params, false);

                                }
                            }
                            catch { }

                        }
                        else if (dict.ContainsKey("value") && dict["value"] is string && Guid.TryParse(dict["value"] as string, out id))
                        {

                            PlayByID(id);
                        }
                    }
                    // This check does not depend on the shortcut name. When macro_name is absent,
                    // a non-empty string under value goes to PlayByName whichever shortcut fired,
                    // including play_macro_byid after the id path above. A macro_name entry acts
                    // only for play_macro_byname.
                    if (dict.ContainsKey("macro_name"))
                    {
                        string value = string.Empty;
                        if (dict["macro_name"] is string)
                        {
                            value = (string)dict["macro_name"];
                        }
                        if (e.ShortcutName == "play_macro_byname" && !string.IsNullOrEmpty(value))
                        {

                            if (trigger_params.Count == 0)
                            {
                                PlayByName(value);

                            }
                            else
                            {
                                PlayByName(value, trigger_params);
                            }
                        }
                    }
                    else if (dict.ContainsKey("value"))
                    {
                        string value = string.Empty;
                        if (dict["value"] is string)
                        {
                            value = dict["value"] as string;
                        }
                        if (!string.IsNullOrEmpty(value))
                        {
                            PlayByName(value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing unless a macro is currently held at an interrupt.
        /// </summary>
        private static void OnContinuePausedMacro(object sender, ShortcutEventArgs e)
        {
            if (InteruptMacro != null)
            {
                InteruptMacro.ContinueFromLastInterupt("Macros");
            }
        }
        private static void OnStopAllMacrosShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            StopAll();
        }
        /// <summary>
        /// The Value must be a non-empty string. Names match exactly and case-sensitively, both
        /// among top-level controllers and at any depth below them. All matches are collected first
        /// and stopped afterwards, so no Stop call runs while Controllers is being enumerated.
        /// </summary>
        private static void OnStopMacroByNameShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            if (e.Value is string)
            {
                string name = e.Value as string;
                if (!string.IsNullOrEmpty(name))
                {
                    var toStop = new List<MacroController>();
                    foreach (var item in Controllers)
                    {
                        if (item.Name == name)
                        {
                            toStop.Add(item);
                        }
                        if (item.Children.Count > 0)
                        {
                            toStop.AddRange(FindChildElementsByName(item, name));
                        }
                    }
                    foreach (var item in toStop)
                    {
                        item.Stop();
                    }
                }
            }
        }
        private static void OnMacroIsEnabledByIdTriggered(object sender, ShortcutEventArgs e)
        {
            // Both values must have exactly these runtime types: a string id and a boolean flag. A
            // boxed bool from some other source of the value still fails the GetType test.
            if (e.HasValue("macro_id") && e.GetValue("macro_id").GetType() == typeof(string) && e.HasValue("is_enabled") && e.GetValue("is_enabled").GetType() == typeof(bool))
            {
                Guid id;
                MacroController controller = null;
                // An id that fails to parse, or matches no controller, leaves controller null, and
                // EnableMacro then returns without doing anything.
                if (Guid.TryParse(e.GetValue("macro_id") as string, out id))
                {
                    controller = Find(id);
                }
                bool? isEnabled = e.GetValue("is_enabled") as bool?;
                if (isEnabled.HasValue)
                {
                    EnableMacro(controller, isEnabled.Value);
                }
            }

        }
        private static void OnMacroIsEnabledByNameTriggered(object sender, ShortcutEventArgs e)
        {
            // Every controller with this exact name, at the top level or below, is enabled or
            // disabled. Each one gets its own EnableMacro call, so with three matches the save and
            // refresh run three times.
            if (e.HasValue("macro_name") && e.GetValue("macro_name").GetType() == typeof(string) && e.HasValue("is_enabled") && e.GetValue("is_enabled").GetType() == typeof(bool))
            {
                var name = e.GetValue("macro_name") as string;
                bool? isEnabled = e.GetValue("is_enabled") as bool?;
                if (!string.IsNullOrEmpty(name) && isEnabled.HasValue)
                {
                    var toEnable = new List<MacroController>();
                    foreach (var item in Controllers)
                    {
                        if (item.Name == name)
                        {
                            toEnable.Add(item);
                        }
                        if (item.Children.Count > 0)
                        {
                            toEnable.AddRange(FindChildElementsByName(item, name));
                        }
                    }
                    foreach (var item in toEnable)
                    {
                        EnableMacro(item, isEnabled.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Reports, through the notification system, the identifiers of every controller whose name
        /// equals the Value with case taken into account. The HashSet keeps each identifier once.
        /// </summary>
        private static void OnFindMacroIDByNameTriggered(object sender, ShortcutEventArgs args)
        {
            if (args.Value is string)
            {
                var value = args.Value as string;
                if (!string.IsNullOrEmpty(value))
                {
                    var matches = new HashSet<Guid>();
                    foreach (var controller in Controllers)
                    {
                        if (string.Compare(controller.Name, value, false) == 0)
                        {
                            matches.Add(controller.Identifier);
                        }
                        if (controller.Children.Count > 0)
                        {
                            var children = FindChildElementsByName(controller, value);
                            foreach (var child in children)
                            {
                                matches.Add(child.Identifier);
                            }
                        }
                    }
                    var found = matches.Count;
                    if (found > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        // The message starts with the quoted name, a colon and two spaces,
                        // followed by the identifiers separated by commas. For example: "Intro" :
                        // id1, id2.
                        builder.AppendFormat("\"{0}\" :  ", value);
                        // The loop counts from 1 so that the last identifier (i equal to found)
                        // gets no trailing separator.
                        for (int i = 1; i <= found; i++)
                        {
                            var match = matches.ElementAt(i - 1);
                            builder.Append(match.ToString());
                            if (found != i)
                            {
                                builder.Append(", ");
                            }
                        }

                        NotificationSystem.Instance.AddMessage(builder.ToString(), PriorityLevel.Low);
                    }
                    else
                    {
                        // An unknown name is reported at Normal priority, while a successful
                        // lookup above uses Low.
                        NotificationSystem.Instance.AddMessage($"No Macro by the name \"{value}\" exists", PriorityLevel.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a controller's enabled state, keeps favorites consistent with it, then persists and
        /// refreshes. A null controller or one of type None changes nothing, and in that case the
        /// flag is never raised. IgnoreIsDisabledChanges stays true for the whole update and is
        /// cleared only after the refresh calls.
        /// </summary>
        private static void EnableMacro(MacroController controller, bool isEnabled)
        {
            if (controller == null || controller.Type == ElementType.None)
            {
                return;
            }
            IgnoreIsDisabledChanges = true;
            // For a folder or session folder, only the direct children get the new
            // IsParentDisabled. Each favorite child is removed from favorites while it or its
            // parent is disabled, and added back otherwise.
            if (controller.Type == ElementType.Folder || controller.Type == ElementType.SessionFolder)
            {
                controller.IsDisabled = !isEnabled;
                foreach (var child in controller.Children)
                {
                    child.IsParentDisabled = controller.IsDisabled;
                    if (child.IsFavorite)
                    {
                        if (child.IsDisabled || child.IsParentDisabled)
                        {
                            RemoveFromFavorites(child);
                        }
                        else
                        {
                            AddToFavorites(child);
                        }
                    }
                }
            }
            else
            {
                // For a single macro, favorite membership follows its combined state. For example,
                // enabling a favorite macro whose parent is disabled still removes it from
                // favorites.
                controller.IsDisabled = !isEnabled;
                if (controller.IsFavorite)
                {
                    if (controller.IsDisabled || controller.IsParentDisabled)
                    {
                        RemoveFromFavorites(controller);
                    }
                    else
                    {
                        AddToFavorites(controller);
                    }
                }
            }


            // The save, gesture sorting, conflict update and transport update run in this order
            // after every change, before the flag is cleared.
            Save(false);
            SortGestures();
            UpdateConflicts();
            UpdateTransportControls();
            IgnoreIsDisabledChanges = false;
        }

        /// <summary>
        /// Descends into every level below the parent and returns each descendant whose name
        /// matches exactly.
        /// </summary>
        private static IEnumerable<MacroController> FindChildElementsByName(MacroController parent, string name)
        {
            if (parent.Children.Count > 0)
            {
                // Direct-child matches come first in the result, followed by each child's own
                // matches in child order. A controller with no children yields an empty list. The
                // parent itself is never included, so callers check its name separately.
                var elements = parent.Children.Where(item => item.Name == name).ToList();
                if (elements != null)
                {
                    foreach (var child in parent.Children)
                    {
                        var childElements = FindChildElementsByName(child, name);
                        if (childElements != null && childElements.Count() > 0)
                        {
                            elements.AddRange(childElements);
                        }

                    }
                    return elements;
                }
            }
            return new List<MacroController>();
        }
        private static void OnStopMacroByIDShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            // The Value must be a GUID string. An unknown id is ignored.
            Guid id = new Guid();
            if ((e.Value is string) && Guid.TryParse((e.Value as string), out id))
            {
                var controller = Find(id);
                if (controller != null)
                {
                    controller.Stop();
                }
            }
        }
        private static void OnRecordMacroByNameShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            // Recording is refused when every editor is limited to system macros. All also returns
            // true for an empty Editors collection, so with no editors nothing is recorded.
            if (Editors.All(editor => editor.SystemMacrosOnly))
            {
                return;
            }
            if (e.Value is Dictionary<string, object>)
            {
                var dict = (Dictionary<string, object>)e.Value;
                // The macro name comes from the value entry, and the optional folder entry names a
                // top-level folder.
                if (dict != null && dict.Count > 0 && dict.ContainsKey("value") && dict["value"] is string)
                {
                    var macroName = dict["value"] as string;
                    if (!string.IsNullOrEmpty(macroName))
                    {
                        // With a folder name, the first top-level controller with that exact name
                        // is selected, or a folder is created when none exists. A folder entry
                        // that is an empty string leaves the current folder selection unchanged.
                        // With no folder entry at all, SessionFolder is selected.
                        if (dict.ContainsKey("folder") && dict["folder"] is string)
                        {
                            var folderName = dict["folder"] as string;
                            if (!string.IsNullOrEmpty(folderName))
                            {
                                MacroController folderController = null;
                                for (int i = 0; i < Controllers.Count; i++)
                                {
                                    if (Controllers[i].Name == folderName)
                                    {
                                        folderController = Controllers[i];
                                        break;
                                    }
                                }
                                if (folderController != null)
                                {
                                    SelectFolder(folderController, true);
                                }
                                else
                                {
                                    // Create new folder
                                    CreateNewFolder(folderName);
                                }
                            }
                        }
                        else
                        {
                            SelectFolder(SessionFolder, true);
                        }
                        // The macro is looked up only among the direct children of the selected
                        // folder, by exact name. If it is missing, a new macro is created before
                        // recording.
                        MacroController controller = null;
                        if (SelectedFolder != null)
                        {
                            for (int i = 0; i < SelectedFolder.Children.Count; i++)
                            {
                                if (SelectedFolder.Children[i].Name == macroName)
                                {
                                    controller = SelectedFolder.Children[i];
                                    break;
                                }
                            }
                        }
                        if (controller != null)
                        {
                            Select(controller, true);
                        }
                        else
                        {
                            // Create new Macro
                            CreateNewMacro(macroName);
                        }
                        // This same Record(false) call is the one
                        // OnStopRecordMacroShortcutTriggered makes while IsRecording is true.
                        Record(false);
                    }
                }
            }
        }
        private static void OnStopRecordMacroShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            // Without an active recording, the shortcut does nothing.
            if (IsRecording)
            {
                Record(false);
            }
        }
        /// <summary>
        /// Builds macros from an .xlsx file. Each worksheet becomes one macro, filled row by row:
        /// the first cell is either a setting keyword or a time, and the following cells hold that
        /// row's data. Several sheets are wrapped in one folder named after the file; a single
        /// sheet gives one top-level macro.
        /// </summary>
        private static List<MacroController> ImportXlsx(string fileLocation)
        {
            var result = new List<MacroController>();

            try
            {
                // The file is opened read-only, and FileShare.ReadWrite lets it be read even while
                // another program holds it open for writing.
                using (FileStream fs = new FileStream(fileLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var document = SpreadsheetDocument.Open(fs, false))
                    {
                        // The shared string table is optional. Without it, shared-string cells
                        // come back from CellValueToString as their raw index text.
                        SharedStringTable sst = null;
                        WorkbookPart workbookPart = document.WorkbookPart;
                        var stringTables = workbookPart.GetPartsOfType<SharedStringTablePart>();
                        if (stringTables != null && stringTables.Count() > 0)
                        {
                            sst = stringTables.First().SharedStringTable;
                        }

                        MacroController parent = null;

                        // A workbook with no sheets returns from inside the try. That path skips
                        // the empty-result message at the end and shows only this one.
                        if (workbookPart.WorksheetParts.Count() == 0)
                        {
                            NotificationSystem.Instance.AddMessage("No sheets found in spreadsheet (.xlsx) file");
                            return result;
                        }
                        // For example, Show.xlsx with three sheets gives one folder named "Show"
                        // holding three macros.
                        if (workbookPart.WorksheetParts.Count() > 1)
                        {
                            parent = new MacroController();
                            parent.Type = ElementType.Folder;
                            parent.Name = Path.GetFileNameWithoutExtension(fileLocation);
                        }
                        foreach (var part in workbookPart.WorksheetParts)
                        {
                            var worksheet = part.Worksheet;
                            if (worksheet != null)
                            {
                                MacroController macro = new MacroController();
                                macro.Type = ElementType.Macro;
                                macro.IsReadOnly = false;
                                // Each macro starts unlooped, with default settings and Playspeed
                                // 100, until a playspeed row changes it.
                                macro.Playspeed = 100;
                                var sheets = workbookPart.Workbook.Sheets.Cast<Sheet>().ToList();

                                string relationshipId = workbookPart.GetIdOfPart(part);
                                // A sheet's name is found by matching the worksheet part's
                                // relationship id against Sheet.Id. When no sheet matches, the
                                // macro is named "Untitled".
                                var sheet = sheets.FirstOrDefault(s => s.Id.HasValue && s.Id.Value == relationshipId);
                                if (sheet != null)
                                {
                                    macro.Name = sheet.Name;
                                }
                                else
                                {
                                    macro.Name = "Untitled";
                                }
                                // currentTimeRef carries the value returned by SetTimeFromString
                                // from one command row to the next within this sheet. It starts
                                // again at 0 for every sheet.
                                double currentTimeRef = 0;
                                foreach (Row row in worksheet.Descendants<Row>())
                                {
                                    // Rows with fewer than two cells are skipped completely.
                                    // Elements lists only cells actually stored in the file, so
                                    // blank cells in the middle of a row shift the positions used
                                    // below.
                                    if (row.Elements<Cell>().Count() > 1)
                                    {
                                        Cell[] row_cells = row.Elements<Cell>().ToArray();
                                        ShortcutEntry entry = new ShortcutEntry();
                                        var column_Header = CellValueToString(sst, row_cells[0]);
                                        if (!string.IsNullOrEmpty(column_Header))
                                        {
                                            if (string.Compare(column_Header, "trigger", true) == 0)
                                            {
                                                try
                                                {
                                                    // A trigger row needs at least four cells: trigger,
                                                    // a 1-based index, a gesture type and a gesture
                                                    // value. For example, trigger, 2, surface, X targets
                                                    // index 1.
                                                    if (row_cells.Count() > 3)
                                                    {
                                                        var index = CellValueToString(sst, row_cells[1]);
                                                        int int_index = 0;
                                                        if (int.TryParse(index, out int_index))
                                                        {
                                                            int_index = int_index - 1;
                                                            var g_type = CellValueToString(sst, row_cells[2]);
                                                            GestureType type = GestureType.None;
                                                            if (!Enum.TryParse(g_type, true, out type))
                                                            {
                                                                if (string.Compare(g_type, "Keyboard", true) == 0)
                                                                {
                                                                    type = GestureType.Keyboard;
                                                                }
                                                                else if (string.Compare(g_type, "Surface", true) == 0)
                                                                {
                                                                    type = GestureType.Surface;
                                                                }
                                                                else if (string.Compare(g_type, "External", true) == 0)
                                                                {
                                                                    type = GestureType.External;
                                                                }
                                                            }
                                                            // Index 0, a negative index or an unknown gesture
                                                            // type leaves the row unused.
                                                            if (type != GestureType.None && int_index > -1)
                                                            {
                                                                var value = CellValueToString(sst, row_cells[3]);
                                                                var gesture = new Gesture(type, value) { Owner = macro};
                                                                // An index at or beyond the current count appends
                                                                // the gesture at the end rather than at that
                                                                // position. For example, index 5 on an empty list
                                                                // becomes the first gesture. A smaller index
                                                                // overwrites the existing gesture's type and value.
                                                                if (macro.Gestures.Count <= int_index)
                                                                {
                                                                    macro.Gestures.Add(gesture);
                                                                    gesture.ConflictedChanged += macro.OnGestureConflictedChanged;
                                                                }
                                                                else
                                                                {
                                                                    macro.Gestures[int_index].SetGesture(gesture.Type, gesture.Value);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch { } 
                                            }
                                            else if (string.Compare(column_Header, "playspeed", true) == 0)
                                            {
                                                if (row_cells.Count() > 1)
                                                {
                                                    // Percent signs are stripped, so "75%" gives 75
                                                    // (parsed with the current culture). "snapshot",
                                                    // ignoring case, stores -1. Unparsable text keeps
                                                    // the previous Playspeed.
                                                    var valueString = CellValueToString(sst, row_cells[1]).Replace("%", "");
                                                    if (string.Compare(valueString, "snapshot", true) == 0)
                                                    {
                                                        macro.Playspeed = -1;
                                                    }
                                                    else
                                                    {
                                                        double playspeed = 100;
                                                        if (double.TryParse(valueString, out playspeed))
                                                        {
                                                            macro.Playspeed = playspeed;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (string.Compare(column_Header, "looped", true) == 0)
                                            {
                                                // The looped, disabled and favorite rows each reset
                                                // their flag to false, then set it only when the
                                                // second cell is "true" ignoring case. For example,
                                                // "TRUE" gives true and "yes" gives false.
                                                macro.IsLooped = false;
                                                if (row_cells.Count() > 1)
                                                {
                                                    if (string.Compare(CellValueToString(sst,row_cells[1]), "true", true) == 0)
                                                    {
                                                        macro.IsLooped = true;
                                                    }
                                                }
                                            }
                                            else if (string.Compare(column_Header, "disabled", true) == 0)
                                            {
                                                macro.IsDisabled = false;
                                                if (row_cells.Count() > 1)
                                                {
                                                    if (string.Compare(CellValueToString(sst, row_cells[1]), "true", true) == 0)
                                                    {
                                                        macro.IsDisabled = true;
                                                    }
                                                }
                                            }
                                            else if (string.Compare(column_Header, "favorite", true) == 0)
                                            {
                                                macro.IsFavorite = false;
                                                if (row_cells.Count() > 1)
                                                {
                                                    if (string.Compare(CellValueToString(sst, row_cells[1]), "true", true) == 0)
                                                    {
                                                        macro.IsFavorite = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other first cell is read as a time, and the
                                                // time is applied before the command name is
                                                // checked. A row with an empty second cell adds no
                                                // command but still updates currentTimeRef.
                                                currentTimeRef = SetTimeFromString(currentTimeRef, column_Header, ref entry);
                                                var name = CellValueToString(sst, row_cells[1]);
                                                if (!string.IsNullOrEmpty(name))
                                                {

                                                    entry.Key = name;
                                                    if (row_cells.Count() > 2)
                                                    {
                                                        var value = CellValueToString(sst, row_cells[2]);

                                                        entry.Value = value;
                                                        // The cells after the value are read as key/value
                                                        // pairs, and a pair is read only if both of its
                                                        // cells exist. For example, 8 cells give pairs (3,4)
                                                        // and (5,6), and cell 7 is dropped.
                                                        for (int i = 3; row_cells.Count() - i > 1; i += 2)
                                                        {
                                                            var param_key = CellValueToString(sst, row_cells[i]);

                                                            var param_value = CellValueToString(sst, row_cells[i + 1]);

                                                            var param = new ShortcutArg(param_key, param_value);
                                                            entry.EntryCollection.Add(param);
                                                        }
                                                    }
                                                    macro.Commands.Add(entry);
                                                }
                                            }
                                        }
                                    }
                                }
                                // A multi-sheet import marks each macro as parented with an
                                // enabled parent and adds it to the folder. A single-sheet import
                                // adds the macro directly to the result.
                                if (parent != null)
                                {
                                    macro.IsParented = true;
                                    macro.IsParentDisabled = false;
                                    parent.Children.Add(macro);
                                }
                                else
                                {
                                    result.Add(macro);
                                }
                            }
                        }
                        if (parent != null)
                        {
                            result.Add(parent);
                        }
                    }
                }
            }
            catch
            {


                // Any exception, including one raised while parsing cells, discards everything
                // built so far, so nothing is imported from a partly readable file.
                NotificationSystem.Instance.AddMessage("Failed to import spreadsheet (.xlsx) file");
                result = new List<MacroController>();

            }
            // After a failure the result is empty, so when _SendNotificationSystem is set this
            // second message follows the one above.
            if (result.Count == 0 && _SendNotificationSystem) {

                NotificationSystem.Instance.AddMessage("Failed to import items from spreadsheet (.xlsx) file");
            }
            return result;
        }

        /// <summary>
        /// Gets a cell's text. A shared-string cell returns the entry at the stored index in the
        /// table. An inline-string cell returns its inner text. Any other cell returns its stored
        /// value text, so numbers and dates come back as raw stored text such as "2" or "0.5". A
        /// null cell, or a cell with no value, gives null.
        /// </summary>
        private static string CellValueToString(SharedStringTable sst, Cell cell)
        {
            if (cell == null)
            {
                return null;
            }
            if (cell.DataType != null && cell.DataType == CellValues.SharedString && sst != null)
            {
                int id = int.Parse(cell.CellValue.Text);
                // InnerText joins every text run of the entry, so rich-text formatting is lost.
                return sst.ChildElements[id].InnerText;
            }
            if (cell.DataType != null && cell.DataType == CellValues.InlineString)
            {
                return cell.InnerText;
            }
            if (cell.CellValue != null)
            {
                return cell.CellValue.Text;
            }
            return null;
        }

        /// <summary>
        /// Loads macros from an XML file whose root holds "Element" children. IsOldFileType decides
        /// once, for the whole file, whether each element goes to OldParse or Parse. Elements that
        /// parse to null are skipped.
        /// </summary>
        private static List<MacroController> ImportConfiguration(string fileLocation)
        {
            List<MacroController> macros = new List<MacroController>();

            try
            {
                var xMacros = XElement.Load(fileLocation, LoadOptions.None);
                if (xMacros != null && xMacros.HasElements)
                {
                    var elements = xMacros.Elements("Element");
                    if (elements.Count() > 0)
                    {
                        var isDeprecatedConfig = IsOldFileType(xMacros);
                        foreach (var element in elements)
                        {
                            MacroController controller = null;
                            if (isDeprecatedConfig)
                            {
                                controller = MacroController.OldParse(element);
                            }
                            else
                            {
                                controller = MacroController.Parse(element);
                            }
                            if (controller != null)
                            {
                                // Imported items and their direct children are made editable.
                                // Controllers nested deeper are not touched here.
                                controller.IsReadOnly = false;
                                foreach (var child in controller.Children)
                                {
                                    child.IsReadOnly = false;
                                }
                                macros.Add(controller);
                            }
                        }
                    }
                }
            }
            catch { macros = new List<MacroController>(); }
            // An empty result, whether from failure or from a file with no usable elements, raises
            // this message only when _SendNotificationSystem is set.
            if (macros.Count == 0 && _SendNotificationSystem) {
               
                NotificationSystem.Instance.AddMessage("Failed to import items from Macro (.xdm) File");
            }
            return macros;
        }
    }
}
