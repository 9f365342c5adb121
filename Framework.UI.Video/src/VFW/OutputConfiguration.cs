/*
 * Root view model for the render output configuration record, named by its constructor argument,
 * whose outputs list binds to a collection of VideoSettings.
 */
using System.Collections.ObjectModel;
using Framework.UI.Video;
using Framework.UI.Video.Launcher;

namespace Framework.UI.Video.VFW
{
	public class OutputConfiguration : RootViewModelEvent<FrameWork.Data.VFW.Render.Settings.output_configuration.Builder>
	{
		public OutputConfiguration(string fc4name)
			: base(fc4name)
		{ }

		private ObservableCollection<VideoSettings> _Outputs;

		[VmBinding("OutputsList")]
		public ObservableCollection<VideoSettings> Outputs
		{
			get { return _Outputs; }
			set
			{
				// Reference comparison: assigning a different collection with equal contents still
				// notifies.
				if (value == _Outputs) { return; }
				_Outputs = value;
				NotifyPropertyChanged("Outputs");
			}
		}
	}
}
