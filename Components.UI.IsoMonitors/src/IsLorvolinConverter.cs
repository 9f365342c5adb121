/*
 * Searches the bound values for a remote source and a protocol, and lets the source's capabilities
 * win over the protocol id. The parameter string then picks what comes back: the flag itself, a
 * white-balance label, a visibility, or the source's white-balance capability.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using Components.UI.PTZ.Models;
using Framework.UI.Localization;
using System.Windows;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Decides from the bound values whether the camera uses the Lorvolin protocol, then returns a
    /// label, visibility or flag picked by the converter parameter.
    /// </summary>
    public class IsLorvolinConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Components.UI.Services.Interfaces.Entities.IRemoteSource source = null;
            // A null array yields false whatever the parameter asks for, even a label.
            if (values == null)
                return false;


            // Each lookup takes the first element of the wanted type, so the order of values in
            // the binding does not matter.
            var protocol = values.FirstOrDefault(x => x is Protocol) as Protocol;
            source = values.FirstOrDefault(x => x is Components.UI.Services.Interfaces.Entities.IRemoteSource) as Components.UI.Services.Interfaces.Entities.IRemoteSource;

            var is_lorvolin = false;
            if (source != null)
            {
                // The capability must equal "lorvolin" exactly, including case.
                var ptz_protocol_name = source.GetCaps("ntk_ptz_custom");
                is_lorvolin = ptz_protocol_name == "lorvolin";
            }
            else if (protocol != null)
            {
                // This is consulted only when no source is bound, and the protocol id must match
                // this fixed id exactly.
                if (protocol.Id == "7EA00BA3-E7CC-4478-B437-1840430B0AA0")
                    is_lorvolin = true;
            }
            if (parameter == null)
                return is_lorvolin;
            // String parameters are matched by value, and any unrecognised parameter falls through
            // to the last branch and returns the flag.
            if (parameter.Equals("auto_label"))
            {
                if (!is_lorvolin)
                    return "Auto";
                else
                    return "ATW";
            }
            else if (parameter.Equals("indoor_label"))
            {
                if (!is_lorvolin)
                    return Framework.UI.Localization.Strings.Indoor;
                else
                    return Framework.UI.Localization.Strings.P3200K;
            }
            else if (parameter.Equals("outdoor_label"))
            {
                if (!is_lorvolin)
                    return Framework.UI.Localization.Strings.Outdoor;
                else
                    return Framework.UI.Localization.Strings.P5600K;
            }
            else if (parameter.Equals("visibility"))
            {
                return is_lorvolin ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (parameter.Equals("inverted_visibility"))
            {
                return !is_lorvolin ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (parameter.Equals("has_white_balance") &&
                source != null)
            {
                // Ignoring case, any capability value other than "false", including null, reports
                // white balance as present. Without a source this branch is skipped and the flag
                // is returned instead.
                return string.Compare(source.GetCaps("ntk_white_balance"),
                    "false", true) != 0;
            }
            else
            {
                return is_lorvolin;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
