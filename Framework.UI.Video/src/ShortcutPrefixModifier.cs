/*
 * Attribute that carries one string, given to its constructor and exposed through Value as a
 * shortcut prefix modifier.
 */
using System;

namespace Framework.UI.Video
{
	public class ShortcutPrefixModifier : Attribute
	{
		public ShortcutPrefixModifier(string modifier)
		{
			Value = modifier;
		}

		public string Value { get; set; }
	}
}
