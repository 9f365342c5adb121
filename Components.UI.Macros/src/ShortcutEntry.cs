using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Components.UI.Macros
{
    /// <summary>
    /// One command of a macro: a shortcut name, its value and arguments, and when it is sent
    /// (TimeCode in ms from the start, or an absolute or relative time).
    /// </summary>
    public sealed class ShortcutEntry : BaseNotifier
    {
        /// <summary>
        /// The key of the marker the recorder stores for an inserted pause.
        /// </summary>
        private const string PauseKey = "#pause";

        public ShortcutEntry()
        {
            this.Key = string.Empty;
            this.Value = string.Empty;
            this.EntryCollection = new ObservableCollection<ShortcutArg>();
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public double TimeCode { get; set; }
        public bool IsAbsTime { get; set; }
        public DateTime AbsDateTime { get; set; }
        public bool IsRelativeTimeSpan { get; set; }
        public TimeSpan RelativeTimeSpan { get; set; }
        public ObservableCollection<ShortcutArg> EntryCollection { get; private set; }

        /// <summary>
        /// A pause marker: playback stops there until it is continued, and it is never sent.
        /// </summary>
        public bool IsInterupt
        {
            get { return string.Compare(this.Key, PauseKey, true) == 0; }
        }

        /// <summary>
        /// Entries without a shortcut name are not played.
        /// </summary>
        public bool IsEnabled
        {
            get { return !string.IsNullOrEmpty(this.Key); }
        }

        /// <summary>
        /// Builds an entry from a recorded shortcut element
        /// (&lt;shortcut name="" value=""&gt;&lt;entry key="" value=""/&gt;&lt;/shortcut&gt;).
        /// </summary>
        public static ShortcutEntry Create(string shortcut)
        {
            XElement element = XElement.Parse(shortcut);
            var result = new ShortcutEntry
            {
                Key = (string)element.Attribute("name") ?? string.Empty,
                Value = (string)element.Attribute("value") ?? string.Empty
            };

            foreach (XElement entry in element.Elements("entry"))
            {
                result.EntryCollection.Add(new ShortcutArg((string)entry.Attribute("key") ?? string.Empty, (string)entry.Attribute("value") ?? string.Empty));
            }
            return result;
        }

        /// <summary>
        /// The shortcut element sent to the bus inside a &lt;shortcuts&gt; batch.
        /// </summary>
        public string GetShortcut(string sender)
        {
            var element = new XElement("shortcut", new XAttribute("name", this.Key), new XAttribute("sender", sender ?? string.Empty));
            if (this.EntryCollection.Any(arg => !string.IsNullOrEmpty(arg.Key)))
            {
                element.Add(this.EntryCollection.Where(arg => !string.IsNullOrEmpty(arg.Key)).Select(arg => new XElement("entry", new XAttribute("key", arg.Key ?? string.Empty), new XAttribute("value", arg.Value ?? string.Empty))));
            }
            else
            {
                element.Add(new XAttribute("value", this.Value ?? string.Empty));
            }
            return element.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The &lt;command&gt; element of the macro file, read back by MacroController.Parse.
        /// </summary>
        public XElement GetObjectData()
        {
            var element = new XElement("command",
                new XAttribute("key", this.Key ?? string.Empty),
                new XAttribute("time", this.TimeCode.ToString(CultureInfo.CurrentCulture)),
                new XAttribute("value", this.Value ?? string.Empty));

            if (this.IsAbsTime)
            {
                element.Add(new XAttribute("is_abs_time", true), new XAttribute("abs_time", this.AbsDateTime.ToString(CultureInfo.CurrentCulture)));
            }
            if (this.IsRelativeTimeSpan)
            {
                element.Add(new XAttribute("is_rel_time", true), new XAttribute("rel_time", this.RelativeTimeSpan.ToString()));
            }

            foreach (ShortcutArg arg in this.EntryCollection)
            {
                element.Add(new XElement("entry", new XAttribute("key", arg.Key ?? string.Empty), new XAttribute("value", arg.Value ?? string.Empty)));
            }
            return element;
        }

        /// <summary>
        /// The command for the JSON export: its delay is the time since the previous command,
        /// whose time code shortcutTime carries from call to call.
        /// </summary>
        public JObject GetJsonObject(ref double shortcutTime)
        {
            var result = new JObject
            {
                ["shortcut"] = this.Key,
                ["value"] = this.Value,
                ["delay"] = this.TimeCode - shortcutTime
            };

            if (this.EntryCollection.Count > 0)
            {
                var entries = new JObject();
                foreach (ShortcutArg arg in this.EntryCollection)
                {
                    entries[arg.Key] = arg.Value;
                }
                result["entries"] = entries;
            }

            shortcutTime = this.TimeCode;
            return result;
        }
    }
}
