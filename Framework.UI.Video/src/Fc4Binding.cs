using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Framework.UI.Video
{
	/// <summary>
	/// Pairs one view-model property with one field of a settings record builder. The kind of
	/// binding follows from the view-model property's type.
	/// </summary>
	public class Fc4Binding
	{
		public enum BindingType
		{
			Value = 0,
			ViewModel,
			ListOfViewModel,
			ListOfOther,
		}

		public Fc4Binding(string viewModelPropertyName, Type viewModelType, string dataPropertyName, Type dataType)
		{
			ViewModelProperty = TypeDescriptor.GetProperties(viewModelType).Find(viewModelPropertyName, false);
			DataType = dataType;
			// Record field names are matched ignoring case.
			DataProperty = dataType == null ? null : TypeDescriptor.GetProperties(dataType).Find(dataPropertyName, true);

			Type propertyType = ViewModelProperty.PropertyType;
			if (typeof(ViewModel).IsAssignableFrom(propertyType))
			{
				Type = BindingType.ViewModel;
			}
			else if (typeof(IEnumerable).IsAssignableFrom(propertyType) && propertyType != typeof(string) &&
				propertyType.GetGenericArguments().Count() > 0)
			{
				Type = typeof(ViewModel).IsAssignableFrom(propertyType.GetGenericArguments().First()) ? BindingType.ListOfViewModel : BindingType.ListOfOther;
			}
			else
			{
				Type = BindingType.Value;
			}
			IsObservableCollection = typeof(INotifyCollectionChanged).IsAssignableFrom(propertyType);
		}

		public BindingType Type { get; private set; }

		public PropertyDescriptor ViewModelProperty { get; private set; }

		public PropertyDescriptor DataProperty { get; private set; }

		public Type DataType { get; private set; }

		public bool IsObservableCollection { get; private set; }

		/// <summary>
		/// True when the view-model list and the record list hold the same element type, so the
		/// items can be copied across as they are.
		/// </summary>
		public bool AreListArgumentsEqual()
		{
			if (DataProperty == null) return false;
			Type[] vmArgs = ViewModelProperty.PropertyType.GetGenericArguments();
			Type[] dataArgs = DataProperty.PropertyType.GetGenericArguments();
			return vmArgs.Length == 1 && dataArgs.Length == 1 && vmArgs[0] == dataArgs[0];
		}
	}
}
