using System;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// Helpers for shortcut names of the form prefix_action.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// True when name is prefix followed by an underscore, so "aux_select" starts with "aux"
		/// but "aux2_select" does not.
		/// </summary>
		public static bool StartsWithPrefix(this string name, string prefix)
		{
			return name != null && prefix != null && name.Length > prefix.Length
				&& name[prefix.Length] == '_' && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Replaces only the first occurrence of oldValue; text without it is returned unchanged.
		/// </summary>
		public static string ReplaceFirst(this string text, string oldValue, string newValue)
		{
			var index = text.IndexOf(oldValue, StringComparison.Ordinal);
			return index < 0 ? text : text.Substring(0, index) + newValue + text.Substring(index + oldValue.Length);
		}
	}
}
