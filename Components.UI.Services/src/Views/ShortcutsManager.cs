using System.Windows;
using System.Windows.Controls;
using System.Linq;
using k = Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Views
{
	/// <summary>
	/// Static holder for attached properties that let any UIElement join a tree of shortcut
	/// providers; it is never meant to be placed in a visual tree itself.
	/// </summary>
	public class ShortcutsManager : UIElement
	{
		/// <summary>
		/// Defaults to null, so an element with no parent set reads as a root of the shortcut tree.
		/// </summary>
		private static DependencyProperty ParentProperty =
			DependencyProperty.RegisterAttached("Parent", typeof(k.IShortcutProvider), typeof(ShortcutsManager), new PropertyMetadata(null));
		/// <summary>
		/// No metadata is given, so an unset prefix reads back as null.
		/// </summary>
		private static DependencyProperty PrefixProperty =
			DependencyProperty.RegisterAttached("Prefix", typeof(string), typeof(ShortcutsManager));

		/// <summary>
		/// Defaults to true, so a control lists its panel children as shortcut providers unless
		/// this is set to false on it.
		/// </summary>
		private static DependencyProperty ListChildrenAutomaticallyProperty =
			DependencyProperty.RegisterAttached("ListChildrenAutomatically", typeof(bool), typeof(ShortcutsManager), new PropertyMetadata(true));

		/// <summary>
		/// Helper for setting Parent property on a UIElement.
		/// </summary>
		/// <param name="element">UIElement to set Parent property on.</param>
		/// <param name="value">Parent property value.</param>
		public static void SetParent(UIElement element, k.IShortcutProvider value)
		{
			// A null element is ignored rather than throwing, so callers can pass an unchecked
			// element.
			if (element == null)
			{
				return;
			}
			element.SetValue(ParentProperty, value);
		}

		/// <summary>
		/// Helper for getting Parent property from a UIElement.
		/// </summary>
		/// <param name="element">UIElement to read Parent property from.</param>
		/// <returns>Parent property value.</returns>
		public static k.IShortcutProvider GetParent(UIElement element)
		{
			if (element == null)
			{
				return null;
			}
			var result = element.GetValue(ParentProperty);
			// The type check keeps a foreign value set through the raw property from surfacing as
			// a cast exception.
			if (result is k.IShortcutProvider)
			{
				return (k.IShortcutProvider)result;
			}
			return null;
		}

		/// <summary>
		/// Helper for setting Prefix property on a UIElement.
		/// </summary>
		/// <param name="element">UIElement to set Prefix property on.</param>
		/// <param name="value">Prefix property value.</param>
		public static void SetPrefix(UIElement element, string value)
		{
			if (element == null)
			{
				return;
			}
			element.SetValue(PrefixProperty, value);
		}

		/// <summary>
		/// Helper for getting Prefix property from a UIElement.
		/// </summary>
		/// <param name="element">UIElement to read Prefix property from.</param>
		/// <returns>Prefix property value.</returns>
		public static string GetPrefix(UIElement element)
		{
			if (element == null)
			{
				return null;
			}
			var result = element.GetValue(PrefixProperty);
			if (result is string)
			{
				return (string)result;
			}
			return null;
		}

		/// <summary>
		/// Helper for setting ListChildrenAutomatically property on a UIElement.
		/// </summary>
		/// <param name="element">UIElement to set ListChildrenAutomatically property on.</param>
		/// <param name="value">ListChildrenAutomatically property value.</param>
		public static void SetListChildrenAutomatically(UIElement element, bool value)
		{
			if (element == null)
			{
				return;
			}
			element.SetValue(ListChildrenAutomaticallyProperty, value);
		}

		/// <summary>
		/// Helper for getting ListChildrenAutomatically property from a UIElement.
		/// </summary>
		/// <param name="element">UIElement to read ListChildrenAutomatically property from.</param>
		/// <returns>ListChildrenAutomatically property value.</returns>
		public static bool GetListChildrenAutomatically(UIElement element)
		{
			// Returns false for a null element, which differs from the property default of true.
			if (element == null) return false;
			var result = element.GetValue(ListChildrenAutomaticallyProperty);
			return result is bool && (bool)result;
		}

		/// <summary>
		/// Helper for returning the collection of ShortcutProviders in the Panel's Children.
		/// </summary>
		/// <param name="panel">Panel instance.</param>
		/// <returns>IShortcutProvider array.</returns>
		public static k.IShortcutProvider[] GetShortcutProviderChildren(Panel panel)
		{
			// A null panel yields an empty array, never null, so callers can enumerate the result
			// directly.
			if (panel == null)
			{
				return new k.IShortcutProvider[] { };
			}
			// Only direct children are examined; providers nested inside child panels that are not
			// themselves providers are not found.
			return panel
				.Children
				.Cast<UIElement>()
				.Where(x => x is k.IShortcutProvider)
				.Cast<k.IShortcutProvider>()
				.ToArray();
		}
	}
}
