using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.Macros;
using Components.UI.Macros.Input;
using Xunit;

namespace FrontEnd.Tests
{
    public class MacrosTests
    {
        [Fact]
        public void MacroSurvivesSaveAndLoad()
        {
            var macro = new MacroController { Name = "Intro", Type = ElementType.Macro };
            ShortcutEntry entry = ShortcutEntry.Create("<shortcut name=\"ddr_play\"><entry key=\"index\" value=\"2\" /></shortcut>");
            entry.TimeCode = 1500;
            macro.Commands.Add(entry);
            macro.PrimaryGesture.SetGesture(GestureType.Keyboard, "Control+F1");

            MacroController copy = MacroController.Parse(macro.GetObjectData(), true);

            Assert.Equal("Intro", copy.Name);
            Assert.Equal("ddr_play", copy.Commands[0].Key);
            Assert.Equal(1500, copy.Commands[0].TimeCode);
            Assert.Equal("2", copy.Commands[0].EntryCollection[0].Value);
            Assert.Equal("CTRL+F1", copy.PrimaryGesture.Value);
        }

        // A key-map gesture (modifiers as the key map sorts them) and the same key press (modifiers
        // as ModifierKeys prints them, joined as Input.ProcessKeyCombo joins them) meet in one
        // Gesture value, as the gesture lookup compares them. (Firing plays through
        // ConfigurationManager, which needs PresentationFramework.)
        [Fact]
        public void KeyMapGestureAndKeyPressMeetInOneForm()
        {
            var keyMap = new Gesture(GestureType.Keyboard, new KeyMapping { Modifiers = "CTRL+SHIFT", Key = "Space" }.GetKeyboardShortcut());
            string press = (ModifierKeys.Control | ModifierKeys.Shift).ToString().Replace(",", " +") + " + " + Key.Space;
            var pressed = new Gesture(GestureType.Keyboard, press);

            Assert.Equal("CTRL+SHIFT+Space", pressed.Value);
            Assert.Equal(keyMap.Value, pressed.Value);
            Assert.Equal("Control + Space", new Gesture(GestureType.Surface, "Control + Space").Value);
        }

        // Play (MacroController.Execute) hands the commands to PlayExecutor between two updates of
        // ConfigurationManager's play count; that class's static constructor needs
        // PresentationFramework, so here the executor runs alone and its closing update throws.
        [Fact]
        public void MacroPlaysItsCommandsInTimedBatchesToTheShortcuts()
        {
            var macro = new MacroController { Name = "Intro", Type = ElementType.Macro, IsPlaying = true };
            foreach (var (time, name) in new[] { (0.0, "cmd_a"), (0.0, "cmd_b"), (300.0, "cmd_c") })
                macro.Commands.Add(new ShortcutEntry { Key = name, Value = "1", TimeCode = time });
            var got = new List<(string, string, long)>();
            var clock = Stopwatch.StartNew();
            EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> heard = (s, e) => got.Add((e.ShortcutName, e.SenderName, clock.ElapsedMilliseconds));
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut += heard;

            Record.Exception(() => typeof(MacroController).GetMethod("PlayExecutor", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(macro, new object[] { "keyboard", macro.Commands.ToList(), true, 0.0 }));
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut -= heard;

            Assert.Equal(new[] { "cmd_a", "cmd_b", "cmd_c" }, got.Select(g => g.Item1));
            Assert.All(got, g => Assert.Equal("macros", g.Item2));
            Assert.InRange(got[2].Item3 - got[1].Item3, 250, 1000);
        }

        // A macro paused between its timed batches and then stopped (the transport's Pause, then
        // Stop) sends nothing more: the waiting batch is dropped, not sent at once.
        [Fact]
        public void MacroPausedThenStoppedSendsNoMoreBatches()
        {
            var macro = new MacroController { Name = "Intro", Type = ElementType.Macro, IsPlaying = true };
            macro.Commands.Add(new ShortcutEntry { Key = "cmd_first", Value = "1", TimeCode = 0.0 });
            macro.Commands.Add(new ShortcutEntry { Key = "cmd_later", Value = "1", TimeCode = 800.0 });
            var got = new List<string>();
            EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> heard = (s, e) => { lock (got) got.Add(e.ShortcutName); };
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut += heard;

            var transport = new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(200);
                macro.Pause();
                System.Threading.Thread.Sleep(150);
                Record.Exception(() => macro.Stop());
            });
            transport.Start();
            Record.Exception(() => typeof(MacroController).GetMethod("PlayExecutor", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(macro, new object[] { "keyboard", macro.Commands.ToList(), true, 0.0 }));
            transport.Join();
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut -= heard;

            lock (got) Assert.Equal(new[] { "cmd_first" }, got);
        }

        // MacroController.Record hooks the recorder's timed shortcuts to OnShortcutRecorded (and then
        // tells ConfigurationManager, which needs PresentationFramework): each shortcut becomes a
        // command at its time, and a switcher batch is stored at its begin time without its markers.
        [Fact]
        public void RecordedShortcutsBecomeTimedCommandsAndABatchOneTime()
        {
            var macro = new MacroController { Name = "Take", Type = ElementType.Macro };
            MethodInfo recorded = typeof(MacroController).GetMethod("OnShortcutRecorded", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var (time, name) in new[] { (-2.0, "ddr_play"), (400.0, "switcher_begin_changes"), (450.0, "switcher_cut"),
                (520.0, "switcher_auto"), (530.0, "switcher_finish_and_send_changes"), (900.0, "ddr_stop") })
                recorded.Invoke(macro, new object[] { time, "<shortcut name=\"" + name + "\" value=\"1\" />" });

            Assert.Equal(new[] { "ddr_play", "switcher_cut", "switcher_auto", "ddr_stop" }, macro.Commands.Select(c => c.Key));
            Assert.Equal(new[] { 0.0, 400, 400, 900 }, macro.Commands.Select(c => c.TimeCode));
        }

        // A switcher change fired on the hub is bracketed by Delegate's begin and finish names; the
        // recorder (hooked to the hub as MacroController.Record hooks it) stores the batch without
        // them and ends it there, so a later shortcut keeps its own time.
        [Fact]
        public void SwitcherBatchFiredOnTheHubEndsInTheRecordedMacro()
        {
            var macro = new MacroController { Name = "Batch", Type = ElementType.Macro };
            Type recorderType = typeof(MacroController).Assembly.GetType("Components.UI.Macros.ShortcutRecorder");
            object recorder = Activator.CreateInstance(recorderType, true);
            EventInfo recorded = recorderType.GetEvent("ShortcutRecorded");
            recorded.AddEventHandler(recorder, Delegate.CreateDelegate(recorded.EventHandlerType, macro,
                typeof(MacroController).GetMethod("OnShortcutRecorded", BindingFlags.NonPublic | BindingFlags.Instance)));
            var hook = (EventHandler<Components.UI.Shortcuts.ShortcutEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<Components.UI.Shortcuts.ShortcutEventArgs>), recorder, recorderType.GetMethod("OnRecordShortcut"));
            var hub = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
            hub.RecordShortcut += hook;
            recorderType.GetMethod("Record").Invoke(recorder, null);
            try
            {
                hub.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new Components.UI.Shortcuts.ShortcutEventArgs());
                hub.TriggerShortcut("m8_b_row_named_input", "input2");
                hub.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new Components.UI.Shortcuts.ShortcutEventArgs());
                System.Threading.Thread.Sleep(300);
                hub.TriggerShortcut("m8_take");
            }
            finally
            {
                hub.RecordShortcut -= hook;
                recorderType.GetMethod("Stop").Invoke(recorder, null);
            }

            Assert.Equal(new[] { "m8_b_row_named_input", "m8_take" }, macro.Commands.Select(c => c.Key));
            Assert.True(macro.Commands[1].TimeCode > macro.Commands[0].TimeCode);
        }

        // Export writes each selected item's Clone(true) under a header; import parses each
        // Element without forcing its identifier, so a macro imported into the library it came
        // from is a new item with the same commands and gestures.
        [Fact]
        public void ExportedMacroImportsAsANewItem()
        {
            var macro = new MacroController { Name = "Intro", Type = ElementType.Macro };
            macro.Commands.Add(new ShortcutEntry { Key = "ddr_play", Value = "2", TimeCode = 250 });
            macro.PrimaryGesture.SetGesture(GestureType.Keyboard, "Control + F2");

            var file = new XElement("header", macro.Clone(true).GetObjectData());
            MacroController imported = MacroController.Parse(XElement.Parse(file.ToString()).Element("Element"));

            Assert.NotEqual(macro.Identifier, imported.Identifier);
            Assert.Equal(("ddr_play", "2", 250.0), (imported.Commands[0].Key, imported.Commands[0].Value, imported.Commands[0].TimeCode));
            Assert.Equal("CTRL+F2", imported.PrimaryGesture.Value);
        }

        // The key map file (KeyboardConfiguration.Load, as TryLoad reads it from the macros folder)
        // keeps its mappings when a reserved key names no modifier ("none", as the "all" expansion
        // spells it) or a mapping lists a token that is no modifier.
        [Fact]
        public void KeyMapWithAReservedKeyOfNoModifierLoads()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "<keyboard>" +
                "<keyboard_mapping shortcut=\"record_toggle\" alias=\"Record\" key=\"R\" modifiers=\"shift+ctrl\" />" +
                "<keyboard_mapping shortcut=\"record_stop\" key=\"2\" modifiers=\"ctrl+shift+fn\" />" +
                "<reservedkey key=\"F1\" modifiers=\"none\" />" +
                "</keyboard>");
            try
            {
                KeyboardConfiguration map = KeyboardConfiguration.Load(path);

                Assert.NotNull(map);
                Assert.Equal(new[] { "CTRL+SHIFT+R", "CTRL+SHIFT+D2" }, map.Select(m => m.GetKeyboardShortcut()));
                Assert.Equal("F1", map.ReservedKeys.Single().GetKeyboardShortcut());
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        // The macro editor (MacroEditor.xaml.cs, WPF) gives every step its eight argument pairs,
        // keyless ones included; saved and read back, such a step plays with its value.
        [Fact]
        public void EditedStepWithKeylessArgumentPairsPlaysItsValue()
        {
            var edited = new MacroController { Name = "Row", Type = ElementType.Macro };
            var step = new ShortcutEntry { Key = "main_a_row", Value = "3" };
            for (int i = 0; i < 8; i++)
                step.EntryCollection.Add(new ShortcutArg(string.Empty, string.Empty));
            edited.Commands.Add(step);
            MacroController macro = MacroController.Parse(edited.GetObjectData(), true);
            macro.IsPlaying = true;
            object played = null;
            EventHandler<Components.UI.Shortcuts.ShortcutEventArgs> heard = (s, e) => played = e.Value;
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("main_a_row", heard);

            Record.Exception(() => typeof(MacroController).GetMethod("PlayExecutor", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(macro, new object[] { "keyboard", macro.Commands.ToList(), true, 0.0 }));
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut("main_a_row", heard);

            Assert.Equal(8, macro.Commands[0].EntryCollection.Count);
            Assert.Equal("3", played);
        }
    }
}
