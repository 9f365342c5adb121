/*
 * Combines several bound values with a logical AND. The result is true unless some value is a
 * boolean false, so an empty array gives true.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace Components.UI.RemoteStreaming.ViewModels
{
	public class MultibindingAndConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			bool boolResult = true;

			foreach (var value in values)
			{
				// Non-bool entries such as null or unset values are skipped, so {true, "x", false}
				// gives false and {true, null} gives true.
				if (value is bool && (bool)value == false)
				{
					boolResult = false;
				}
			}

			return boolResult;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
