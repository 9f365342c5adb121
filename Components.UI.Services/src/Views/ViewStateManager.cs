/*
 * Defines attached Parent and Name properties for WPF elements, with static accessors that
 * tolerate null: setters ignore a null element, and getters return null for a null element or a
 * value of the wrong type. It also collects a panel's direct children that implement
 * IViewStateRequester.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using k = Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Views
{
	public class ViewStateManager : UIElement
	{
		private static DependencyProperty ParentProperty =
			DependencyProperty.RegisterAttached("Parent", typeof(k.IViewStateRequester), typeof(ViewStateManager), new PropertyMetadata(null));
		private static DependencyProperty NameProperty =
			DependencyProperty.RegisterAttached("Name", typeof(string), typeof(ViewStateManager));

		public static void SetParent(UIElement element, k.IViewStateRequester value)
		{
			if (element == null)
			{
				return;
			}
			element.SetValue(ParentProperty, value);
		}

		public static k.IViewStateRequester GetParent(UIElement element)
		{
			if (element == null)
			{
				return null;
			}
			var result = element.GetValue(ParentProperty);
			// When Parent was never set, GetValue yields the null metadata default, this check
			// fails, and null is returned.
			if (result is k.IViewStateRequester)
			{
				return (k.IViewStateRequester)result;
			}
			return null;
		}

		public static string GetName(UIElement element)
		{
			if (element == null)
			{
				return null;
			}
			var result = element.GetValue(NameProperty);
			if (result is string)
			{
				return (string)result;
			}
			return null;
		}

		public static void SetName(UIElement element, string value)
		{
			if (element == null)
			{
				return;
			}
			element.SetValue(NameProperty, value);
		}

		/// <summary>
		/// Looks only at the panel's direct Children, keeping their order; a null panel yields an
		/// empty array rather than null.
		/// </summary>
		public static k.IViewStateRequester[] GetShortcutProviderChildren(Panel panel)
		{
			if (panel == null)
			{
				return new k.IViewStateRequester[] { };
			}
			return panel
				.Children
				.Cast<UIElement>()
				.Where(x => x is k.IViewStateRequester)
				.Cast<k.IViewStateRequester>()
				.ToArray();
		}
	}
}
