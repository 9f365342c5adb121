using System.Xml.Linq;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// The markup the state pages publish for shortcut states.
	/// </summary>
	public static class ShortcutsServer
	{
		/// <summary>
		/// One state as &lt;state name= value= /&gt;; a null value gives an empty value.
		/// </summary>
		public static string GenerateShortcutStateTag(FeedbackEventArgs state)
		{
			return StateElement(state.ShortcutName, state.Value).ToString();
		}

		internal static XElement StateElement(string name, object value)
		{
			return new XElement("state", new XAttribute("name", name ?? ""), new XAttribute("value", value ?? ""));
		}
	}
}
