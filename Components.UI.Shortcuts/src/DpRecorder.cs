using System.Windows;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// A set of dependency properties whose values, when a save name is given, are kept as
	/// shortcut states named &lt;saveName&gt;_&lt;property&gt; (lower case).
	/// </summary>
	public class DpRecorder : DependencyObject
	{
		private readonly string m_saveName;

		public DpRecorder()
		{
		}

		public DpRecorder(string saveName)
		{
			m_saveName = saveName;
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (!string.IsNullOrEmpty(m_saveName))
			{
				Shortcuts.GetShortcuts().SetState((m_saveName + "_" + e.Property.Name).ToLowerInvariant(), e.NewValue);
			}
		}
	}
}
