using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.VideoControls;
using Xunit;

namespace FrontEnd.Tests
{
    public class LowerLibrariesTests
    {
        [Fact]
        public void DefaultTransitionsAreCutFadeThenTheEffectFilesByName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "effects_" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "b.fx", "a.fx", "a.png" })
                File.WriteAllText(Path.Combine(dir, name), "");
            DirectoryProperties.SetProperties(DirectoryProperties.ShortcutType.Effects, dir);

            string[] background = Onyx_TransitionCombo.GetDefaultTransitions(true);
            Assert.Equal(new[] { "cut", "fade", "a.fx", "b.fx" }, background.Select(x => x.Length > 4 ? Path.GetFileName(x) : x).ToArray());
            // Keys read the Transitions folder, which is not set here.
            Assert.Equal(new[] { "cut", "fade" }, Onyx_TransitionCombo.GetDefaultTransitions(false));
        }

        [Fact]
        public void ShortcutNameHelpers()
        {
            Assert.Equal("dsk1_select", "dsk1_select_dummy".RemoveStrFromEnd("_dummy"));
            Assert.Equal("dsk1_select", "dsk1_select".RemoveStrFromEnd("_dummy"));
            Assert.Equal(new[] { "ptz_input1", "ptz_input2" }, "ptz_input".RepeatStringWithIndexAppended(2, 1).ToArray());
            Assert.Equal(0b101, new BitArray(new[] { true, false, true, false }).ToInt());
        }

        [Fact]
        public void Utf8ReadsUpToTheGivenLengthOrTheTerminator()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("héllo\0xyz");
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, p, bytes.Length);
                Assert.Equal("héllo", Framework.UI.Utf8.Utf8ToString(p));
                Assert.Equal("hé", Framework.UI.Utf8.Utf8ToString(p, 3));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }
}
