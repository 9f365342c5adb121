using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.AudioMixer;
using Components.UI.Record;
using Components.UI.RemoteStreaming;
using Components.UI.Styles;
using Framework.UI.UnifiedDisplayManager;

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
	/// The top bar of every branding but "lorvolin": the menu (workspaces, options), record and
	/// streaming buttons.
	/// </summary>
	public class ZennoniaTopBar : TopBar
	{
		public static readonly DependencyProperty BoostNonNativeClipsDbProperty =
			DependencyProperty.Register("BoostNonNativeClipsDb", typeof(double), typeof(ZennoniaTopBar), new PropertyMetadata(0d));

		private readonly TcMenuController _menuController = new TcMenuController();
		private readonly RecordConfiguration _recordConfig = new RecordConfiguration();
		private readonly MenuItem _workspacesMenu = new MenuItem { Header = "Workspaces" };
		private readonly OnyxToggleButton _recordButton = new OnyxToggleButton { Content = "REC" };
		private readonly StreamingButton _streamingButton = new StreamingButton();
		private ProcessAutoPlay _procAutoPlay;

		public ZennoniaTopBar()
		{
			TallyWatermarkSwitching = new TcMenuItem { Header = "Tally Watermark Switching", IsCheckable = true, Option = MenuOption.TallyWatermarkSwitching, Visibility = Visibility.Collapsed };
			TallyWatermarkSwitching.MenuController = _menuController;

			var options = new MenuItem { Header = "Options" };
			options.Items.Add(TallyWatermarkSwitching);
			var menu = new Menu();
			menu.Items.Add(_workspacesMenu);
			menu.Items.Add(options);

			var bar = new DockPanel { LastChildFill = false };
			DockPanel.SetDock(menu, Dock.Left);
			DockPanel.SetDock(_streamingButton, Dock.Right);
			DockPanel.SetDock(_recordButton, Dock.Right);
			bar.Children.Add(menu);
			bar.Children.Add(_streamingButton);
			bar.Children.Add(_recordButton);
			Content = bar;
		}

		/// <summary>Shown only where the Skype sources feature is on.</summary>
		public TcMenuItem TallyWatermarkSwitching { get; private set; }

		public override TcMenuController MenuController => _menuController;
		public override RecordConfiguration RecordConfig => _recordConfig;
		public override MenuItem WorkspacesMenu => _workspacesMenu;
		public override OnyxToggleButton RecordButton => _recordButton;
		public override StreamingButton StreamingButton => _streamingButton;

		public override double BoostNonNativeClipsDb
		{
			get { return (double)GetValue(BoostNonNativeClipsDbProperty); }
			set { SetValue(BoostNonNativeClipsDbProperty, value); }
		}

		public override ProcessAutoPlay ProcAutoPlay
		{
			get { return _procAutoPlay; }
			set
			{
				_procAutoPlay = value;
				_procAutoPlay.IsOptionEnableAutoplayOutOnMEsDisabled = !GetOption(MenuOption.EnableMeAutoplayOut);
				_procAutoPlay.ExtendPlay = GetOption(MenuOption.ExtendPlay);
			}
		}

		public override SwitcherEventsServer SwitEventServer { get; set; }

		public override IAudioMixer Audiomixer { get; set; }

		public override void AddValueChangedToBoostNonNative(object sender, EventHandler handler)
		{
			DependencyPropertyDescriptor.FromProperty(BoostNonNativeClipsDbProperty, typeof(ZennoniaTopBar)).AddValueChanged(sender, handler);
		}

		/// <summary>Keeps the mouse on the primary display while on.</summary>
		public override void ClipToPrimary(bool turnOn)
		{
			Application.Current.Properties["clip_to_primary"] = turnOn;
			if (turnOn && !DisplayManager.PrimaryDisplay.IsAttached)
				DisplayManager.UpdateDisplays();
			System.Windows.Forms.Cursor.Clip = turnOn ? DisplayManager.PrimaryDisplay.CurrentDisplayMode.Bounds : default(System.Drawing.Rectangle);
		}

		public override bool GetOption(MenuOption option)
		{
			return MenuController.GetOption(option);
		}
	}
}
