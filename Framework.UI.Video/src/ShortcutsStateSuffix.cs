/*
 * Attribute that carries one suffix string, given to its constructor and readable or replaceable
 * through Value.
 */
using System;

namespace Framework.UI.Video
{
	public class ShortcutsStateSuffix : Attribute
	{
		public ShortcutsStateSuffix(string suffix)
		{
			Value = suffix;
		}

		public string Value { get; set; }
	}
}
