using Components.UI.Macros;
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
            Assert.Equal("Control+F1", copy.PrimaryGesture.Value);
        }
    }
}
