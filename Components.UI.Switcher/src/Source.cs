/*
 * A WPF dependency object naming one switcher source, tied to a bus, a column or neither.
 * DisplayName is a bindable dependency property that defaults to an empty string. InternalName
 * prefers the bus's internal name, then the column's Id, then the display name.
 */
using System.Windows;

namespace Components.UI.Switcher
{
    public class Source : DependencyObject
    {
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(Source), new PropertyMetadata(""));

        public Source(Bus bus, string display_name, bool clean)
        {
            m_Bus = bus;
            m_Column = null;
            DisplayName = display_name;
            // Only this constructor sets m_Clean; the others leave it false.
            m_Clean = clean;
        }

        public Source(Bus bus, string display_name)
        {
            m_Bus = bus;
            m_Column = null;
            DisplayName = display_name;
        }

        public Source(Column column, string display_name)
        {
            m_Bus = null;
            m_Column = column;
            DisplayName = display_name;
        }

        public Source(string display_name)
        {
            m_Bus = null;
            m_Column = null;
            DisplayName = display_name;
        }

        public Bus Bus { get { return m_Bus; } }
        public Column Column { get { return m_Column; } }
        /// <summary>
        /// A source built only from a display name such as "Cam 1" reports "Cam 1" as its internal
        /// name.
        /// </summary>
        public string InternalName { get { return m_Bus != null ? m_Bus.InternalName : (m_Column != null ? m_Column.Id : this.DisplayName); } }
        public bool Clean { get { return m_Clean; } }

        private Bus m_Bus;
        private Column m_Column;
        private bool m_Clean;

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
        public object Tag { get; set; }
    }
}
