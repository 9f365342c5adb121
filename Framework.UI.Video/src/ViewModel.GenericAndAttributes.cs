using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Components.UI.Controls;
using Components.UI.Macros;
using Components.UI.Shortcuts;
using FrameWork;
using FrameWork.Communication4.CLR;
using Google.ProtocolBuffers;

namespace Framework.UI.Video
{
	#region VmBinding Attribute
	/// <summary>
	/// This attribute is used to bind data from FC4 data stream to a View Model
	///     property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class VmBinding : Attribute
	{
		#region Constructor
		/// <summary>
		/// A null DataType leaves the data type unset; only the field name in the settings record
		/// is given.
		/// </summary>
		public VmBinding(string dataPropertyName)
		{
			DataPropertyName = dataPropertyName;
			DataType = null;
		}

		public VmBinding(string dataPropertyName, Type dataType)
		{
			DataPropertyName = dataPropertyName;
			DataType = dataType;
		}

		/// <summary>
		/// With no name given, DataPropertyName stays null.
		/// </summary>
		public VmBinding()
		{
			DataPropertyName = null;
			DataType = null;
		}
		#endregion

		public string DataPropertyName
		{
			get;
			set;
		}

		public Type DataType
		{
			get;
			set;
		}
	}
	#endregion

	#region LocalOnly Attribute
	public class LocalOnly : Attribute
	{
		public LocalOnly()
		{
		}
	}
	#endregion

	#region IgnoreExternalChanges Attribute
	public class IgnoreExternalChanges : Attribute
	{
		public IgnoreExternalChanges()
		{
		}
	}
	#endregion

	#region Fc4Default Attribute
	/// <summary>
	/// Chooses where RestoreDefaults takes a property's value from; the enum values below spell out
	/// each choice.
	/// </summary>
	public class Fc4Default : Attribute
	{
		// UseProtoDefault means that the view model will get its default value
		// from the protobuf definition.
		// UseCustomDefault indicates that the CustomDefault will be used as the
		// default value.
		// None implies that no default value is required or used to restore
		// defaults for a particular property leaving it untouched when RestoreDefaults
		// is invoked.
		public enum DefaultType
		{
			UseProtoDefault = 0,
			UseCustomDefault,
			None,
			// Another name for UseCustomDefault.
			Value = UseCustomDefault,
		}

		/// <summary>
		/// Takes the default from the protobuf definition.
		/// </summary>
		public Fc4Default()
		{
		}

		public Fc4Default(DefaultType defaultType, object customDefault)
		{
			Value = defaultType;

			CustomDefault = customDefault;
		}

		/// <summary>
		/// CustomDefault stays null with this constructor, so pair it with UseProtoDefault or None.
		/// </summary>
		public Fc4Default(DefaultType defaultType)
		{
			Value = defaultType;
		}

		public DefaultType Value
		{
			get;
			set;
		}

		public object CustomDefault
		{
			get;
			set;
		}
	}
	#endregion

	#region ViewModel Class
	/// <summary>
	/// View model bound to one settings record builder type T, adding routed shortcut support on
	/// top of the base view model.
	/// </summary>
	public class ViewModel<T> : ViewModel where T : IBuilderLite
	{
		// DependencyProperty.Register marked new to hide base class method, we are instead forwaring calls for
		// each ViewModel implementation to the WPF framework
		public new static DependencyProperty Register(string propertyName, Type propertyType,
				Type ownerType, PropertyMetadata metadata)
		{
			return DependencyProperty.Register(propertyName, propertyType, ownerType, metadata);
		}

		/// <summary>
		/// Registers a list property whose type is always a ThreadSafeObservableCollection of I,
		/// with no metadata.
		/// </summary>
		public static DependencyProperty RegisterList<I>(
			string propertyName, Type ownerType)
		{
			return DependencyProperty.Register(propertyName,
				typeof(ThreadSafeObservableCollection<I>), ownerType);

		}

		private Dictionary<string, object[]> _routedShortcutMappings = new Dictionary<string, object[]>();

		public ViewModel(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}

		// Override in inherited for routed shortcut support
		public virtual string GetRoutedPrefix(int index)
		{
			return "";
		}

		public virtual bool IsRoutedPrefixEnabled(int index)
		{
			return false;
		}

		/// <summary>
		/// Ignores an empty suffix, a null delegate or a suffix already mapped; the first mapping
		/// for a suffix wins and is never replaced.
		/// </summary>
		protected void AddRoutedShortcut(string suffix, PropertyInfo propInfo, Func<ViewModel> DelegateVM)
		{
			if (String.IsNullOrEmpty(suffix) || DelegateVM == null ||
				_routedShortcutMappings.ContainsKey(suffix))
			{ return; }

			_routedShortcutMappings.Add(suffix, new object[] { propInfo, DelegateVM });
		}

		/// <summary>
		/// Each mapped suffix is moved from the old prefix to the new one, e.g. prefix "A." to "B."
		/// moves "A.mute" to "B.mute". Mappings added after a prefix change are not attached until
		/// the next change.
		/// </summary>
		protected override void ProcessShortcutsPrefixChanged(string newValue, string oldValue)
		{
			string _newValue = newValue;
			string _oldValue = oldValue;

			base.ProcessShortcutsPrefixChanged(newValue, oldValue);

			foreach (KeyValuePair<string, object[]> item in _routedShortcutMappings)
			{
				string suffix = item.Key;

				// Remove suffix from old prefix
				Shortcuts.GetShortcuts().RemoveFromShortcut(_oldValue + suffix, OnRoutedShortcutTriggered);

				// Add suffix to new prefix
				Shortcuts.GetShortcuts().AttachToShortcut(_newValue + suffix, OnRoutedShortcutTriggered);
			}
		}

		private void OnRoutedShortcutTriggered(object sender, ShortcutEventArgs e)
		{
			// Throws if ShortcutsPrefix is null.
			if (!e.ShortcutName.StartsWith(ShortcutsPrefix)) { return;  } // This ensures that a multitude of vms dont all react to the same shortcut

			// Strips the prefix to find the suffix key, e.g. "B.mute" with prefix "B." gives
			// "mute".
			string key = e.ShortcutName.Remove(0, ShortcutsPrefix.Length);

			if (!_routedShortcutMappings.ContainsKey(key)) { return; }

			object[] routedTuple = _routedShortcutMappings[key];

			// Each mapping must be a PropertyInfo followed by a Func returning the view model;
			// anything else is dropped without notice.
			if (routedTuple == null || routedTuple.Count() < 2 ||
				!(routedTuple[0] is PropertyInfo) || !(routedTuple[1] is Func<ViewModel>))
			{ return; }

			PropertyInfo routedProperty = (PropertyInfo)routedTuple[0];

			// Invoke delegate to get instance of ViewModel function to be properly called
			// on.
			ViewModel routedVM = ((Func<ViewModel>)routedTuple[1]).Invoke();

			if (routedVM == null) { return; }

			try
			{
				// A null value leaves the property untouched. A failed conversion or setter is
				// swallowed, so a bad shortcut value is dropped without any sign.
				if ((e.Value != null) && routedProperty != null)
					routedProperty.SetValue(routedVM,
											Convert.ChangeType(e.Value, routedProperty.PropertyType));
			}
			catch
			{ }

		}
	}

	/// <summary>
	/// Marks a property to react to a routed shortcut; the index picks which prefix of the view
	/// model applies.
	/// </summary>
	public class RoutedShortcut : Attribute
	{
		// This is the unique index of a ViewModel instance. We simply notify the process that
		// instance for each routed shortcut attribute.
		private int _routIndex;

		public RoutedShortcut(string suffix) : this(suffix, 0) { }

		public string Suffix { get; set; }

		public RoutedShortcut(string suffix, int routIndex)
		{
			Suffix = suffix;
			_routIndex = routIndex;
		}

		/// <summary>
		/// Whether the shortcut is active depends only on the view model's answer for this index.
		/// </summary>
		public bool IsEnabled<T>(ViewModel<T> vm) where T : IBuilderLite
		{
			return vm.IsRoutedPrefixEnabled(_routIndex);
		}

		public string GetShortcut<T>(ViewModel<T> vm) where T : IBuilderLite
		{
			// Full shortcut name is the view model's prefix for this index followed by Suffix.
			return vm.GetRoutedPrefix(_routIndex) + Suffix;
		}
	}
	#endregion
}
