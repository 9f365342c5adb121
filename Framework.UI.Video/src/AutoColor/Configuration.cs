/*
 * Keeps a bound list of input types and a parallel list of per-input config objects in step in
 * both directions. When InputTypes is replaced or raises a collection change,
 * ProcessInputTypesChanged grows InputConfigs to at least the same length, hooks a value-changed
 * listener on each config's InputType and copies each type into its config. When a config's
 * InputType changes, OnConfigTypeChanged writes it back into InputTypes at the same index. The
 * resync only adds configs and never removes any.
 */
using Framework.UI.Video.External;
using Components.UI.Controls;
using static FrameWork.Data.AutoColor.configuration;
using static FrameWork.Data.AutoColor.configuration.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace Framework.UI.Video.AutoColor
{
	public class Configuration : RootViewModel<Builder>
	{
		private ObservableCollection<input_enum> _InputTypes;

		private List<InputAutoColorConfig> _InputConfigs = new List<InputAutoColorConfig>();

		[VmBinding("InputTypeList")]
		public ObservableCollection<input_enum> InputTypes
		{
			get
			{
				return _InputTypes;
			}
			set
			{
				if (value != _InputTypes)
				{
					_InputTypes = value;
					NotifyPropertyChanged("InputTypes");
					ProcessInputTypesChanged();
				}
			}
		}

		public List<InputAutoColorConfig> InputConfigs
		{
			get
			{
				return _InputConfigs;
			}
			set
			{
				if (value != _InputConfigs)
				{
					_InputConfigs = value;
					NotifyPropertyChanged("InputConfigs");
				}
			}
		}

		public Configuration(string fc4name)
			: base(fc4name)
		{
		}

		public override void Init()
		{
			base.Init();
		}

		protected override void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.ProcessCollectionChanged(sender, e);
			// The check is by reference, so only changes in the collection currently assigned to
			// InputTypes trigger a resync.
			if (sender == InputTypes)
			{
				ProcessInputTypesChanged();
			}
		}

		private void ProcessInputTypesChanged()
		{
			for (int i = 0; i < InputTypes.Count; i++)
			{
				// Configs are padded before use. For example, 3 types and 1 config gives a new
				// config at index 1 and at index 2.
				while (i >= InputConfigs.Count)
				{
					InputConfigs.Add(new InputAutoColorConfig());
				}
				PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(typeof(InputAutoColorConfig))["InputType"];
				// Removing before adding keeps one listener per config, however often the resync
				// runs.
				propertyDescriptor.RemoveValueChanged(InputConfigs[i], OnConfigTypeChanged);
				propertyDescriptor.AddValueChanged(InputConfigs[i], OnConfigTypeChanged);
				// The config setter only notifies when the value differs, so copying an equal type
				// does not echo back into InputTypes.
				InputConfigs[i].InputType = InputTypes[i];
			}
		}

		private void OnConfigTypeChanged(object sender, EventArgs args)
		{
			int index = InputConfigs.IndexOf(sender as InputAutoColorConfig);
			InputTypes[index] = InputConfigs[index].InputType;
		}
	}
}
