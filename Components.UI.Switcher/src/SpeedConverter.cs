/*
 * Picks a transition speed from mixed bound values. The first boxed double wins, then the first
 * DskModel's Transition.Speed, otherwise the result is null. The shared Instance serves use from
 * code, and ConvertBack throws.
 */
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Components.UI.Switcher
{
	public class SpeedConverter : IMultiValueConverter
	{
		internal static SpeedConverter Instance = new SpeedConverter();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null)
			{
				return null;
			}
			DskModel dskModel = Enumerable.FirstOrDefault(values, (object x) => x is DskModel) as DskModel;
			object transitionPreset = Enumerable.FirstOrDefault(values, (object x) => x is DskModel.TransitionPreset);
			// A null entry never matches this test, so a speed bound to null falls through to the
			// DskModel.
			double? speed = Enumerable.FirstOrDefault(values, (object x) => x is double?) as double?;
			return speed ?? ((dskModel != null) ? new double?(dskModel.Transition.Speed) : ((double?)null));
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
