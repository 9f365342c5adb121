using static FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types;

namespace Framework.UI.Video
{
	/// <summary>
	/// The image transform of an input.
	/// </summary>
	public class Transform : ViewModel
	{
		private image_transform_type.Types.rotation_type _rotation;

		public Transform(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public image_transform_type.Types.rotation_type Rotation
		{
			get { return _rotation; }
			set
			{
				if (value == _rotation) { return; }
				_rotation = value;
				NotifyPropertyChanged("Rotation");
			}
		}
	}
}
