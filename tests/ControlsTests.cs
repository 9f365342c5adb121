using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.ComponentModel;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Xunit;

namespace FrontEnd.Tests
{
    public class ControlsTests
    {
        private sealed class Channel : DynamicBindableObject
        {
            public string StreamId
            {
                get { return GetPropertyValue<string>(); }
                set { SetPropertyValue("StreamId", value); }
            }

            public int Port
            {
                get { return GetPropertyValue<int>(); }
                set { SetPropertyValue(value); }
            }
        }

        [Fact]
        public void BindableObjectStoresByNameAndNotifiesOnlyChanges()
        {
            var channel = new Channel();
            var changed = new List<string>();
            ((INotifyPropertyChanged)channel).PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            channel.StreamId = "abc";
            channel.StreamId = "abc";
            channel.Port = 5960;
            Assert.Equal("abc", channel.StreamId);
            Assert.Equal(5960, channel.Port);
            Assert.Equal(new[] { "StreamId", "Port" }, changed);
        }

        [Fact]
        public void NamesAndNumbersComeOutOfShortcutText()
        {
            Assert.Equal(12, "dsk12".ExtractNumberAtEnd());
            Assert.Equal(0, "dsk".ExtractNumberAtEnd());
            Assert.Equal(3, "input_3".ExtractNumbersAsInt());
            Assert.Equal("2", "framebuffer2".RemoveStrFromBeginning("framebuffer"));
            Assert.Equal(@"C:\Media", @"C:\Media\".TrimIfEndsWith(@"\"));
            Assert.Equal("0.5,0.5,0.5", ControlsHelper.RepeatStringWithStrAppended("0.5", 3, ",", true));
            Assert.Equal("a|b", ControlsHelper.TrimEnd("a|b||", "|"));
        }

        [Fact]
        public void AttributesReadOnlyWhenPresentAndOfTheType()
        {
            var element = XElement.Parse("<clip speed=\"0.5\" type=\"x\" />");
            Assert.True(element.TryGetValueFromAttribute("speed", out double speed));
            Assert.Equal(0.5, speed);
            Assert.False(element.TryGetValueFromAttribute("type", out int type));
            string location = "kept";
            Assert.False(element.TryGetValueFromAttribute<string>("location", ref location));
            Assert.Equal("kept", location);
            Assert.Equal(1.0, element.Attribute("missing").GetXAttrValueOrDefault(1.0));
        }

        [Fact]
        public void DebounceRunsOnlyTheLastCallOnceCallsStop()
        {
            var debounce = new DebounceDispatcher();
            var seen = new List<object>();
            for (int i = 0; i < 3; i++)
                debounce.Debounce(30, p => seen.Add(p), i, DispatcherPriority.Normal);
            var frame = new DispatcherFrame();
            var stop = new DispatcherTimer(TimeSpan.FromMilliseconds(300), DispatcherPriority.Normal, (s, e) => frame.Continue = false, Dispatcher.CurrentDispatcher);
            stop.Start();
            Dispatcher.PushFrame(frame);
            stop.Stop();
            Assert.Equal(new object[] { 2 }, seen);
        }

        [Fact]
        public void WrappedValueOfAnotherTypeIsNotFound()
        {
            var values = new Dictionary<int, IValueWrapper>();
            values.AddOrUpdate(1, "0.4,1");
            Assert.True(values.TryGetWrappedValue(1, out ValueWrapper<string> text));
            Assert.Equal("0.4,1", text.Value);
            Assert.False(values.TryGetWrappedValue(1, out ValueWrapper<double> number));
            Assert.False(values.TryGetWrappedValue(2, out text));
        }
    }
}
