using System;
using System.Collections.Generic;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// One firing of a shortcut: its name and value. Named parameters set through SetValue turn
	/// Value into a Dictionary&lt;string, object&gt;.
	/// </summary>
	public class ShortcutEventArgs : EventArgs, IUnityShortcutEventArgs
	{
		public ShortcutEventArgs()
		{
			IsLogged = true;
		}

		public ShortcutEventArgs(string key) : this()
		{
			ShortcutName = key;
		}

		public ShortcutEventArgs(string key, object value) : this(key)
		{
			Value = value;
		}

		public string ShortcutName { get; set; }
		public object Value { get; set; }
		public string SenderName { get; set; }
		/// <summary>
		/// False keeps this firing out of the log and the macro recorder.
		/// </summary>
		public bool IsLogged { get; set; }
		/// <summary>
		/// Set by a filter or handler to stop the remaining handlers.
		/// </summary>
		public bool Handled { get; set; }
		/// <summary>
		/// Set when a delegate forwarded this shortcut to its selected options.
		/// </summary>
		public bool Delegated { get; set; }
		/// <summary>
		/// Set on the copies a delegate fires.
		/// </summary>
		public bool CreatedByDelegate { get; set; }
		/// <summary>
		/// The registration the shortcut was fired through; null before it reaches the hub.
		/// </summary>
		public ShortcutHandlerPair ShortcutHandlerPair { get; set; }

		public bool HasValue(string name)
		{
			var values = Value as Dictionary<string, object>;
			return values != null && values.ContainsKey(name);
		}

		string IUnityShortcutEventArgs.this[string name]
		{
			get
			{
				var value = GetValue(name);
				return value == null ? null : value.ToString();
			}
		}

		public object GetValue(string name)
		{
			object value;
			var values = Value as Dictionary<string, object>;
			return values != null && values.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Sets the plain value, replacing any named values.
		/// </summary>
		public void SetValue(object value)
		{
			Value = value;
		}

		public void SetValue(string name, object value)
		{
			var values = Value as Dictionary<string, object>;
			if (values == null)
			{
				Value = values = new Dictionary<string, object>();
			}
			values[name] = value;
		}

		/// <summary>
		/// Reads the value of e as an int into value; false, leaving value alone, when it is not
		/// a whole number.
		/// </summary>
		public static bool GetValueAsInteger(ShortcutEventArgs e, ref int value)
		{
			if (e == null || e.Value == null)
				return false;
			int result;
			if (e.Value is int)
				result = (int)e.Value;
			else if (!int.TryParse(Convert.ToString(e.Value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
				return false;
			value = result;
			return true;
		}

		public bool GetValueAsInteger(ref int value)
		{
			return GetValueAsInteger(this, ref value);
		}

		/// <summary>
		/// A copy whose parameter dictionary, if any, is its own.
		/// </summary>
		public ShortcutEventArgs Clone()
		{
			var copy = (ShortcutEventArgs)MemberwiseClone();
			var values = Value as Dictionary<string, object>;
			if (values != null)
			{
				copy.Value = new Dictionary<string, object>(values);
			}
			return copy;
		}
	}
}
