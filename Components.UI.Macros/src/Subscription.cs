using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Components.UI.Shortcuts;

namespace Components.UI.Macros
{
    /// <summary>
    /// A placeholder command of a macro as described to a remote client.
    /// </summary>
    public sealed class CommandInfo
    {
        public string Type { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
        public string CurrentValue { get; set; }
    }

    /// <summary>
    /// A remote client (a bus endpoint) told about a macro's placeholder commands: the macro_info
    /// message is sent again whenever the state of a followed shortcut changes.
    /// </summary>
    public sealed class Subscription
    {
        private readonly List<string> AttachedShortcuts = new List<string>();

        public Subscription(string clientName)
        {
            this.ClientName = clientName;
            this.Values = new Dictionary<string, CommandInfo>();
        }

        public string ClientName { get; private set; }
        public string Name { get; set; }
        public Dictionary<string, CommandInfo> Values { get; private set; }

        /// <summary>
        /// Sends &lt;macro_info name=""&gt; with one &lt;command key type min max value/&gt; per placeholder.
        /// </summary>
        public void SendInfo()
        {
            var element = new XElement("macro_info", new XAttribute("name", this.Name ?? string.Empty));
            lock (this.Values)
            {
                foreach (var pair in this.Values)
                {
                    element.Add(new XElement("command",
                        new XAttribute("key", pair.Key),
                        new XAttribute("type", pair.Value.Type ?? string.Empty),
                        new XAttribute("min", pair.Value.Min ?? string.Empty),
                        new XAttribute("max", pair.Value.Max ?? string.Empty),
                        new XAttribute("value", pair.Value.CurrentValue ?? string.Empty)));
                }
            }

            using (var cmd = new FrameWork.Communication3.CLR.Xml(element.ToString(SaveOptions.None)))
            {
                cmd.Send(this.ClientName, 500);
            }
        }

        public void AttachToShortcuts()
        {
            foreach (string key in new List<string>(this.Values.Keys))
            {
                this.AttachToShortcut(key);
            }
        }

        public void AttachToShortcut(string shortcut)
        {
            lock (this.AttachedShortcuts)
            {
                if (this.AttachedShortcuts.Contains(shortcut))
                {
                    return;
                }
                this.AttachedShortcuts.Add(shortcut);
            }
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToStateChange(shortcut, this.OnStateChanged);
        }

        public void DetachFromShortcuts()
        {
            List<string> shortcuts;
            lock (this.AttachedShortcuts)
            {
                shortcuts = new List<string>(this.AttachedShortcuts);
                this.AttachedShortcuts.Clear();
            }

            foreach (string shortcut in shortcuts)
            {
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().RemoveFromStateChange(shortcut, this.OnStateChanged);
            }
        }

        /// <summary>
        /// Takes the new state as the command's current value and resends the info.
        /// </summary>
        private void OnStateChanged(object sender, FeedbackEventArgs e)
        {
            string value = e.Value == null ? string.Empty : e.Value.ToString();
            lock (this.Values)
            {
                CommandInfo info;
                if (this.Values.TryGetValue(e.ShortcutName, out info))
                {
                    info.CurrentValue = value;
                }
                else
                {
                    this.Values.Add(e.ShortcutName, new CommandInfo { Type = e.Value == null ? "String" : e.Value.GetType().Name, CurrentValue = value });
                }
            }
            this.SendInfo();
        }
    }
}
