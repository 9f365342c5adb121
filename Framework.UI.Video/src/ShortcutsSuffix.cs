/*
 * Attribute that holds a single suffix string, set by the constructor and exposed through Value.
 */
using System;

namespace Framework.UI.Video
{
	public class ShortcutsSuffix : Attribute
	{
		public ShortcutsSuffix(string suffix)
		{
			Value = suffix;
		}

		public string Value { get; set; }
	}
}
