/*
 * Attribute that holds one registry value name, kept unchanged in Name.
 */
using System;

namespace PrisaDex.NdiGroupEditor
{
	public class RegistryNameAttribute : Attribute
	{
		public readonly string Name;

		public RegistryNameAttribute(string name)
		{
			Name = name;
		}
	}
}
