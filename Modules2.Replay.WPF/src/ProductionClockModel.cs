/*
 * Holds the chosen production clock source as a display string, along with the list of strings a
 * picker can offer for it. The constructor lists the system clock first, then one entry per input,
 * and restores the choice from the session's ProductionClockType attribute. Each later change is
 * written back to the session and announced through PropertyChanged. Two static helpers translate
 * between enum values and their Description text.
 */
using Components.UI.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
namespace Modules2.Replay.WPF
{
    public class ProductionClockModel  : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Inputs map to ClockSourceType values 0 to no_inputs - 1. An index with no named member
        /// yields an empty entry, because GetEnumDescription finds no matching name for it.
        /// </summary>
        public ProductionClockModel(int no_inputs)
        {
            // add system clock
            string system_clock_name = GetEnumDescription<ClockSourceType>(ClockSourceType.eSystemclock);
            m_source_description_list.Add(system_clock_name);

            for (int i = 0; i < no_inputs; i++)
            {
                string input_name = GetEnumDescription<ClockSourceType>((ClockSourceType)i);
                m_source_description_list.Add(input_name);
            }

            string settings_clock_type = SessionHandler.GetSessionHandler().GetAttribute("ProductionClockType");
            // Assigning through the property also writes the value back to the session, since the
            // field starts as null.
            this.ClockType = !string.IsNullOrEmpty(settings_clock_type) ? settings_clock_type : system_clock_name;
        }

        private string m_clock_type;
        
        public string ClockType
        {
            get
            {
                return m_clock_type;
            }
            set
            {
                // Equal values are ignored, so no notification or session write happens.
                if (value == m_clock_type)
                {
                    return;
                }
                m_clock_type = value;
                NotifyPropertyChanged("ClockType");

                SessionHandler.GetSessionHandler().SetAttribute("ProductionClockType", this.ClockType, true);
            }
        }

        private List<string> m_source_description_list = new List<string>();
        public List<string> SourceDescriptions { get => m_source_description_list; }

        public static string GetEnumDescription<T>(Enum value)
        {
            Type enumType = typeof(T);

            if (!enumType.IsEnum)
                throw new InvalidOperationException();

            // Matches on the name string case-insensitively, so value need not be of type T. No
            // match returns an empty string.
            string name = (from field in Enum.GetNames(enumType)
                           where field.Equals(value.ToString(), StringComparison.CurrentCultureIgnoreCase)
                           select field).FirstOrDefault();

            if (name == null)
                return String.Empty;

            var fieldInfo = enumType.GetField(name);

            // Falls back to the member name when the member has no Description attribute.
            return (!(fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false) is DescriptionAttribute[] descriptionAttributes) || descriptionAttributes.Length <= 0)
                ? name
                : descriptionAttributes[0].Description;
        }

        public static T GetValueFromDescription<T>(string description)
        {
            Type type = typeof(T);
            if (!type.IsEnum)
                throw new InvalidOperationException();
            foreach (var field in type.GetFields())
            {
                // A member with a Description is matched only by that exact, case-sensitive text,
                // not by its name; members without one are matched by name. If nothing matches,
                // ArgumentException is thrown.
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            throw new ArgumentException("Not found.", nameof(description));
        }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
