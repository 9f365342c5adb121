using System.Windows.Controls;
using System.Windows.Data;
using Framework.Publishing.Descriptors;
using Components.UI.Publishing.Data;

namespace Components.UI.Publishing
{
	/// <summary>
	/// Trim panel of the publish window, bound to a queue item's MediaInfo: the in and out points
	/// over the clip's duration, and the thumbnail frame.
	/// </summary>
	public class MediaClippingPanel : UserControl
	{
		public MediaClippingPanel()
		{
			StackPanel panel = new StackPanel { Width = 480, Margin = new System.Windows.Thickness(8) };

			Image frame = new Image { Height = 270 };
			frame.SetBinding(Image.SourceProperty, "Thumbnail");
			panel.Children.Add(frame);
			panel.Children.Add(CreatePointSlider("Inpoint"));
			panel.Children.Add(CreatePointSlider("Outpoint"));

			Content = panel;
		}

		static Slider CreatePointSlider(string path)
		{
			Slider slider = new Slider { ToolTip = path };
			slider.SetBinding(Slider.MaximumProperty, "Duration");
			slider.SetBinding(Slider.ValueProperty, new Binding(path) { Mode = BindingMode.TwoWay });
			return slider;
		}

		/// <summary>
		/// Takes the thumbnail again at the inpoint.
		/// </summary>
		public void SetThumbnail()
		{
			MediaInfo mediaInfo = DataContext as MediaInfo;
			if (mediaInfo == null)
			{
				return;
			}

			mediaInfo.Frameposition = mediaInfo.Inpoint;

			MediaContentReader contentReader = new MediaContentReader(mediaInfo.SourceLocation);
			contentReader.SetThumbnail(mediaInfo.Frameposition);
			if (contentReader.ThumbnailSource != null)
			{
				mediaInfo.Thumbnail = contentReader.ThumbnailSource.CloneCurrentValue();
			}
			contentReader.ReleaseResources();
		}
	}
}
