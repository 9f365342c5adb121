using System.Windows.Input;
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
    }
}
