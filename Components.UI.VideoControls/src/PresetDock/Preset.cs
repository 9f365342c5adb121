using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Components.UI.Config;
using Components.UI.Controls;
using Microsoft.Win32;

namespace Components.UI.VideoControls.PresetDock
{
	/// <summary>
	/// One slot of the preset dock. Its file is presets\&lt;tab name&gt;\&lt;slot name&gt;.xml in the
	/// session directory, with the thumbnail beside it as .png. The look comes from
	/// Themes/Generic.xaml; the context menu stores, renames, deletes, imports and exports.
	/// </summary>
	public class Preset : Control
	{
		public static readonly DependencyProperty ExistsOnDiskProperty = DependencyProperty.Register(
			"ExistsOnDisk", typeof(bool), typeof(Preset), new PropertyMetadata(false));

		public static readonly DependencyProperty NametagProperty = DependencyProperty.Register(
			"Nametag", typeof(string), typeof(Preset), new PropertyMetadata(""));

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
			"IsSelected", typeof(bool), typeof(Preset), new PropertyMetadata(false));

		public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register(
			"IsPlaying", typeof(bool), typeof(Preset), new PropertyMetadata(false));

		public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register(
			"Thumbnail", typeof(ImageSource), typeof(Preset), new PropertyMetadata(null));

		public event EventHandler Deleted;
		public event EventHandler PreviewExport;
		public event EventHandler Imported;

		private I_TabWithPresets _ancestorTab;
		private ClickAwayTextBox _renameBox;

		static Preset()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Preset), new FrameworkPropertyMetadata(typeof(Preset)));
		}

		public Preset()
		{
			ContextMenu = new ContextMenu();
			AddMenuItem("Store", (s, e) => Store());
			AddMenuItem("Rename", (s, e) => BeginRename());
			AddMenuItem("Delete", (s, e) => { var dock = FindDock(); if (string.IsNullOrEmpty(dock?.ShortcutsPrefix)) DeletePreset(); else dock.SpoofPresetDeleted(this); });
			AddMenuItem("Import...", (s, e) => ImportFromDialog());
			AddMenuItem("Export...", (s, e) => ExportFromDialog());
			ContextMenuOpening += (s, e) => { var dock = FindDock(); if (dock != null) dock.IsContextMenuOpen = true; };
			ContextMenuClosing += (s, e) => { var dock = FindDock(); if (dock != null) dock.IsContextMenuOpen = false; };
		}

		public bool ExistsOnDisk
		{
			get { return (bool)GetValue(ExistsOnDiskProperty); }
			set { SetValue(ExistsOnDiskProperty, value); }
		}

		public string Nametag
		{
			get { return (string)GetValue(NametagProperty); }
			set { SetValue(NametagProperty, value); }
		}

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		public bool IsPlaying
		{
			get { return (bool)GetValue(IsPlayingProperty); }
			set { SetValue(IsPlayingProperty, value); }
		}

		public ImageSource Thumbnail
		{
			get { return (ImageSource)GetValue(ThumbnailProperty); }
			set { SetValue(ThumbnailProperty, value); }
		}

		public ImageSource ThumbnailImageSource
		{
			get { return Thumbnail; }
			set { Thumbnail = value; }
		}

		/// <summary>
		/// True only while DeletePreset runs, so the dock does not announce a switch away from a
		/// slot that is going.
		/// </summary>
		public bool IsDeleting { get; private set; }

		public I_TabWithPresets AncestorTab
		{
			get { return _ancestorTab; }
		}

		/// <summary>
		/// The tab's name in lower case; it names the session entry and the preset folder.
		/// </summary>
		public string AncestorTabElement
		{
			get { return (_ancestorTab as FrameworkElement)?.Name.ToLower(); }
		}

		public string Filename
		{
			get
			{
				if (string.IsNullOrEmpty(AncestorTabElement) || string.IsNullOrEmpty(Name))
					return null;
				return SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + AncestorTabElement + @"\" + Name + ".xml";
			}
		}

		private string ThumbnailFilename
		{
			get { return Filename == null ? null : Path.ChangeExtension(Filename, "png"); }
		}

		public void SetAncestorTab(I_TabWithPresets tab)
		{
			_ancestorTab = tab;
			ExistsOnDisk = File.Exists(Filename);
		}

		public void SetOnRight(bool right)
		{
			HorizontalContentAlignment = right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
		}

		public void SetPresetThumbnailSource(ImageSource thumbnail)
		{
			Thumbnail = thumbnail;
		}

		public void LoadThumbnailFromDisk()
		{
			string file = ThumbnailFilename;
			if (file == null || !File.Exists(file))
			{
				Thumbnail = null;
				return;
			}
			var image = new BitmapImage();
			image.BeginInit();
			image.UriSource = new Uri(file);
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
			image.EndInit();
			image.Freeze();
			Thumbnail = image;
		}

		public void SaveThumbnailToDisk()
		{
			var bitmap = Thumbnail as BitmapSource;
			string file = ThumbnailFilename;
			if (bitmap == null || file == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			var encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmap));
			using (var stream = File.Create(file))
				encoder.Save(stream);
		}

		public void DeleteThumbnailFromDisk()
		{
			if (ThumbnailFilename != null && File.Exists(ThumbnailFilename))
				File.Delete(ThumbnailFilename);
		}

		public void DeletePreset()
		{
			IsDeleting = true;
			try
			{
				if (Filename != null && File.Exists(Filename))
					File.Delete(Filename);
				DeleteThumbnailFromDisk();
				Thumbnail = null;
				ExistsOnDisk = false;
				Nametag = "";
				Deleted?.Invoke(this, EventArgs.Empty);

				var dock = FindDock();
				if (dock != null)
				{
					dock.NotifyPresetDeleted(this);
					if (IsSelected)
						dock.TriggerCurrentPresetDeleted();
				}
			}
			finally
			{
				IsDeleting = false;
			}
		}

		public void ImportPath(string path)
		{
			if (Filename == null || !File.Exists(path))
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(Filename));
			File.Copy(path, Filename, true);
			ExistsOnDisk = true;
			Imported?.Invoke(this, EventArgs.Empty);
			_ancestorTab?.GenerateThumbnailForPreset(this);
		}

		public void ExportToPath(string path)
		{
			// The tab writes its current state to the file first.
			PreviewExport?.Invoke(this, EventArgs.Empty);
			if (Filename != null && File.Exists(Filename))
				File.Copy(Filename, path, true);
		}

		public void CopyFromPreset(Preset source)
		{
			if (source == null || Filename == null || source.Filename == null)
				return;
			source.PreviewExport?.Invoke(source, EventArgs.Empty);
			Directory.CreateDirectory(Path.GetDirectoryName(Filename));
			if (File.Exists(source.Filename))
				File.Copy(source.Filename, Filename, true);
			if (File.Exists(source.ThumbnailFilename))
				File.Copy(source.ThumbnailFilename, ThumbnailFilename, true);
			Nametag = source.Nametag;
			ExistsOnDisk = source.ExistsOnDisk;
			LoadThumbnailFromDisk();
			Imported?.Invoke(this, EventArgs.Empty);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (_renameBox != null)
				_renameBox.FinishedEditing -= OnRenameFinished;
			_renameBox = Template.FindName("theTextBox", this) as ClickAwayTextBox;
			if (_renameBox != null)
				_renameBox.FinishedEditing += OnRenameFinished;
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (_renameBox != null && _renameBox.IsVisible)
				return;
			FindDock()?.SetSelectedPreset(this);
		}

		private void Store()
		{
			if (_ancestorTab == null)
				return;
			_ancestorTab.SaveToPreset(this);
			_ancestorTab.GenerateThumbnailForPreset(this);
			ExistsOnDisk = File.Exists(Filename) || ExistsOnDisk;
		}

		private void BeginRename()
		{
			if (_renameBox == null)
				return;
			_renameBox.Text = Nametag;
			_renameBox.Visibility = Visibility.Visible;
			_renameBox.Focus();
			_renameBox.SelectAll();
		}

		private void OnRenameFinished(object sender, FinishedEditingEventArgs e)
		{
			_renameBox.Visibility = Visibility.Collapsed;
			if (!e.ValueChanged || _renameBox.Text == Nametag)
				return;
			Nametag = _renameBox.Text;
			FindDock()?.SpoofPresetRenamed(this, Nametag);
		}

		private void ImportFromDialog()
		{
			var dialog = new OpenFileDialog { Filter = "Preset (*.xml)|*.xml" };
			if (dialog.ShowDialog() != true)
				return;
			ImportPath(dialog.FileName);
			FindDock()?.SpoofPresetImported(this, dialog.FileName);
		}

		private void ExportFromDialog()
		{
			var dialog = new SaveFileDialog { Filter = "Preset (*.xml)|*.xml", FileName = Nametag };
			if (dialog.ShowDialog() != true)
				return;
			ExportToPath(dialog.FileName);
			FindDock()?.SpoofPresetExported(this, dialog.FileName);
		}

		private void AddMenuItem(string header, RoutedEventHandler click)
		{
			var item = new MenuItem { Header = header };
			item.Click += click;
			ContextMenu.Items.Add(item);
		}

		private PresetDock FindDock()
		{
			DependencyObject parent = this;
			while (parent != null && !(parent is PresetDock))
				parent = VisualTreeHelper.GetParent(parent) ?? LogicalTreeHelper.GetParent(parent);
			return parent as PresetDock;
		}
	}
}
