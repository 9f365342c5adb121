/*
 * Turns a double width into a star-sized GridLength for binding, and turns a GridLength back into
 * its plain number; for example, 175.0 becomes 175*, a proportional share of the grid.
 */
using System;

using System.Windows.Data;
using System.Windows;

namespace Components.UI.Publishing.Data
{
	public sealed class GridLengthConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			GridLength returnValue = new GridLength();
			if ( value is not null )
			{
				// The exact type test means a boxed int or other numeric type is not converted and
				// yields the default GridLength.
				if ( value.GetType() == typeof( Double ) )
				{
					returnValue = new GridLength( (Double)value, GridUnitType.Star );
				}
			}

			return returnValue;
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			double returnValue = 0.0;
			if ( value is not null )
			{
				if ( value.GetType() == typeof( GridLength ) )
				{
					returnValue = ( (GridLength)value ).Value;
				}
			}

			return returnValue;
		}
		#endregion
	}
}
