/*
 * Attribute that holds one default value, kept unchanged in Value.
 */
using System;

namespace PrisaDex.NdiGroupEditor
{
	public class DefaultValueAttribute : Attribute
	{
		public readonly object Value;

		public DefaultValueAttribute(object value)
		{
			Value = value;
		}
	}
}
