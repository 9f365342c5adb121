using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Components.UI.AudioMixer;
using Components.UI.Record;
using Components.UI.RemoteStreaming;
using Components.UI.Styles;

namespace Modules.UI
{
	/// <summary>
	/// The bar across the top of the main window (menus, record and stream buttons). The window
	/// talks to it only through these members; each branding supplies its own bar.
	/// </summary>
	public abstract class TopBar : UserControl
	{
		/// <summary>Every bar holds the clock's model under "TheTimeClient" for the window to feed.</summary>
		protected TopBar()
		{
			Resources["TheTimeClient"] = new TimeClient();
		}

		public abstract TcMenuController MenuController { get; }
		public abstract RecordConfiguration RecordConfig { get; }
		public abstract MenuItem WorkspacesMenu { get; }
		public abstract OnyxToggleButton RecordButton { get; }
		public abstract StreamingButton StreamingButton { get; }
		public abstract double BoostNonNativeClipsDb { get; set; }
		public abstract ProcessAutoPlay ProcAutoPlay { get; set; }
		public abstract SwitcherEventsServer SwitEventServer { get; set; }
		public abstract IAudioMixer Audiomixer { get; set; }

		public abstract void AddValueChangedToBoostNonNative(object sender, EventHandler handler);
		public abstract void ClipToPrimary(bool turnOn);
		public abstract bool GetOption(MenuOption option);

		/// <summary>
		/// Asked before the program closes; false cancels the exit.
		/// </summary>
		public virtual bool RequestExit()
		{
			return true;
		}
	}

	/// <summary>
	/// The top bar of every branding but "lorvolin": that bar with its REC button, which records
	/// through the record panel shown beside it (right click), and the tally watermark option.
	/// </summary>
	public class ZennoniaTopBar : LorvolinTopBar
	{
		private readonly RecordConfiguration _recordConfig = new RecordConfiguration();
		private readonly OnyxToggleButton _recordButton = new OnyxToggleButton { Content = "REC" };

		public ZennoniaTopBar()
		{
			TallyWatermarkSwitching = new TcMenuItem { Header = "Tally Watermark Switching", IsCheckable = true, Option = MenuOption.TallyWatermarkSwitching, Visibility = Visibility.Collapsed };
			Options_Menu.Items.Add(TallyWatermarkSwitching);
			TallyWatermarkSwitching.MenuController = MenuController;

			var recordPopup = new Popup { Child = _recordConfig, PlacementTarget = _recordButton, StaysOpen = false };
			EventHandler showRecording = (s, e) => _recordButton.IsChecked = _recordConfig.IsRecording;
			_recordButton.Click += (s, e) => { _recordConfig.ToggleRecord(); showRecording(s, e); };
			_recordButton.MouseRightButtonUp += (s, e) => recordPopup.IsOpen = true;
			_recordConfig.IsRecordingChanged += showRecording;
			// The panel reads its saved recorders when loaded, which in a closed popup waits for its first
			// opening: it loads with the bar, so REC records the saved sources from the start.
			Loaded += (s, e) => _recordConfig.RaiseEvent(new RoutedEventArgs(LoadedEvent));
			Buttons_Panel.Children.Insert(0, _recordButton);
			Buttons_Panel.Children.Add(recordPopup);
		}

		/// <summary>Shown only where the Skype sources feature is on.</summary>
		public TcMenuItem TallyWatermarkSwitching { get; private set; }

		public override RecordConfiguration RecordConfig => _recordConfig;
		public override OnyxToggleButton RecordButton => _recordButton;
	}
}
