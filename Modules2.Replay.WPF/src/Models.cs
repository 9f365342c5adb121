using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Components.UI.Config;

namespace Modules2.Replay.WPF
{
	//Parameters changed from UI
	public class UIChangedParamEventArgs : EventArgs
	{
		private readonly string m_param_name;
		private readonly bool m_scrubbing;

		/// <summary>
		/// Carries the changed parameter name and whether the change came while scrubbing.
		/// </summary>
		public UIChangedParamEventArgs(string param_name, bool scrubbing)
		{
			m_param_name = param_name;
			m_scrubbing = scrubbing;
		}

		public string ParamName
		{
			get
			{
				return m_param_name;
			}
		}

		public bool Scrubbing
		{
			get
			{
				return m_scrubbing;
			}
		}
	}

	/// <summary>
	/// Observable Collection of strings that deals with aliasing. If a clip is dragged to the preview window,
	/// a predefined alias will be given to a clip based on its name. This collection is necessary to not alias 
	/// clips more than once.
	/// </summary>
	[Serializable]
	class ClipAliasCollection : ObservableCollection<string>
	{
		/// <summary>
		/// Override set item to stop aliasing the same item twice in one drag
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		protected override void SetItem(int index, string item)
		{
			// Setting a slot to the value it already holds does nothing, so no replace
			// notification fires and the clip is not aliased twice in one drag. Indexes past the
			// end go straight to the base class.
			if (index < Count && item == Items[index])
			{
				return;
			}
			else
			{
				base.SetItem(index, item);
			}
		}
	}
}
