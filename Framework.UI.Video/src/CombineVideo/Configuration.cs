/*
 * Holds the combine-video configuration: a root with a thread-safe collection of Input items. Each
 * Input has one bound integer, ActAsAlphaFor, which defaults to -1 through its attribute and
 * notifies only when it changes.
 */
using Framework.UI.Video.External;
using Components.UI.Controls;
using static FrameWork.Data.CombineVideo.configuration;

namespace Framework.UI.Video.CombineVideo
{
	public class Input : ViewModel
	{
		private int m_ActAsAlphaFor;

		[VmBinding]
		[Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -1)]
		public int ActAsAlphaFor
		{
			get
			{
				return m_ActAsAlphaFor;
			}
			set
			{
				if (m_ActAsAlphaFor != value)
				{
					m_ActAsAlphaFor = value;
					NotifyPropertyChanged("ActAsAlphaFor");
				}
			}
		}

		public Input(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
		}
	}

	public class Configuration : RootViewModel<Builder>
	{
		private ThreadSafeObservableCollection<Input> m_Inputs;

		[VmBinding("InputsList")]
		public ThreadSafeObservableCollection<Input> Inputs
		{
			get
			{
				return m_Inputs;
			}
			set
			{
				if (m_Inputs != value)
				{
					m_Inputs = value;
					NotifyPropertyChanged("Inputs");
				}
			}
		}

		public Configuration(string fcName)
			: base(fcName)
		{
		}
	}
}
