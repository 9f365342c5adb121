/*
 * Represents one named slot under a parent, storing its template key and display name in the
 * session handler under a section key built as slot_<parent>_<name>.
 */
using System.Collections.ObjectModel;

namespace Modules.UI
{
    public class Slot
    {
        private string templateKey = null;
        private string displayName = null;
        private Components.UI.Config.SessionHandler session = Components.UI.Config.SessionHandler.GetSessionHandler();
        public ObservableCollection<Components.UI.IsoMonitors.IsoMonitorData> IsoDataList { get; set; }

        public string TemplateKey
        {
            get
            {
                return templateKey;
            }

            set
            {
                templateKey = value;
                // Every assignment, including the one made in the constructor, is written straight
                // back to the slot's session section.
                session.SetAttribute("template_key", templateKey, "slot_" + ParentName + "_" + Name);
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                displayName = value;
                session.SetAttribute("display_name", displayName, "slot_" + ParentName + "_" + Name);
            }
        }

        public string ParentName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Prefix for the slot's ISO data keys; it differs from the session section key by the
        /// trailing _isodata_.
        /// </summary>
        public string SavePrefix { get { return "slot_" + ParentName + "_" + Name + "_isodata_"; } }

        public Slot(string name, string parentName)
        {
            Name = name;
            ParentName = parentName;
            // Name and ParentName are assigned first because the session section key is built from
            // them.
            var display_name_from_session = session.GetAttribute("display_name", "slot_" + ParentName + "_" + Name);
            TemplateKey = session.GetAttribute("template_key", "slot_" + ParentName + "_" + Name);

            // A missing or empty stored display name falls back to the slot name in upper case, so
            // "a1" becomes "A1", and the setter then saves that value.
            DisplayName = string.IsNullOrEmpty(display_name_from_session) ? name.ToUpper() : display_name_from_session;

            IsoDataList = new ObservableCollection<Components.UI.IsoMonitors.IsoMonitorData>();
        }
    }
}
