/*
 * Hands the DskModel of an EffectMixTogglerModel, taken from the first value, to a multi-binding
 * only while Mode is Dsk, and returns null otherwise. Later values are not read, but their changes
 * still re-run the conversion. ConvertBack throws, so the binding works one way only.
 */
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.UI.Switcher
{
	public class OptionsDataModelConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length < 1 || !(values[0] is EffectMixTogglerModel))
			{
				return null;
			}
			if ((values[0] as EffectMixTogglerModel).Mode != SwitcherConfigurationMode.Dsk)
			{
				return null;
			}
			return (values[0] as EffectMixTogglerModel).DskModel;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
