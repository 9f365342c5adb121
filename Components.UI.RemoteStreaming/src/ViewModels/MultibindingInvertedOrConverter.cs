/*
 * Combines several bound values with an inverted OR. The result is false if any value is a boolean
 * true, and true otherwise, so an empty array gives true.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace Components.UI.RemoteStreaming.ViewModels
{
	public class MultibindingInvertedOrConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			bool boolResult = false;

			foreach (var value in values)
			{
				// Non-bool entries are skipped, so {false, null} gives true and {"x", true} gives
				// false.
				if (value is bool && (bool)value == true)
				{
					boolResult = true;
				}
			}

			return !boolResult;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
