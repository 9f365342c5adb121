/*
 * Holds reflection data for one view-model class: its property list, plus attributes, setters and
 * getters in dictionaries keyed by string. All four start null until assigned, so callers must set
 * them before reading.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Framework.UI.Video
{
	public class VmClassInfo
	{
		private List<PropertyInfo> _Properties;
		private Dictionary<string, IEnumerable<Attribute>> _propertyAttributes;
		private Dictionary<string, MethodInfo> _propertySetters;
		private Dictionary<string, MethodInfo> _propertyGetters;

		public List<PropertyInfo> Properties
		{
			get { return _Properties; }
			set { _Properties = value; }
		}

		public Dictionary<string, IEnumerable<Attribute>> PropertyAttributes
		{
			get { return _propertyAttributes; }
			set { _propertyAttributes = value; }
		}

		public Dictionary<string, MethodInfo> PropertySetters
		{
			get { return _propertySetters; }
			set { _propertySetters = value; }
		}

		public Dictionary<string, MethodInfo> PropertyGetters
		{
			get { return _propertyGetters; }
			set { _propertyGetters = value; }
		}
	}
}
