using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml.Linq;
using Components.UI.Services.Interfaces.Entities;

namespace Modules.UI.Importing.ViewModels
{
	/// <summary>
	/// One file in the import list: what the media reader found in it, the user's title, comment
	/// and in/out points, where it goes, and how far its import has got.
	/// </summary>
	public class ImportItem : INotifyPropertyChanged, IImportableItem
	{
		private string _Title;
		private string _Comment = string.Empty;
		private string _ImportLocation;
		private ImportProcessingState _State = ImportProcessingState.Waiting;
		private double _Progress;
		private bool _IsProcessing, _IsSelected, _IsTopbarVisible, _IsBottombarVisible;
		private bool _IsTitleFieldSelected, _IsTitleFieldInEdit, _IsCommentFieldSelected, _IsCommentFieldInEdit;
		private bool _ClipAsStill;
		private double _Inpoint, _Outpoint, _Frameposition, _ClipDuration;
		private ImageSource _Thumbnail;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>The title starts as the file name without its extension.</summary>
		public ImportItem(string fileLocation)
		{
			FileLocation = fileLocation;
			_Title = Path.GetFileNameWithoutExtension(fileLocation);
			AdditionalFiles = new List<string>();
		}

		public string FileLocation { get; private set; }

		/// <summary>Further files that belong to this one (the parts of an SHQ clip).</summary>
		public List<string> AdditionalFiles { get; private set; }

		public string Title { get { return _Title; } set { Set(ref _Title, value); } }
		public string Comment { get { return _Comment; } set { Set(ref _Comment, value); } }
		public string ImportLocation { get { return _ImportLocation; } set { Set(ref _ImportLocation, value); } }
		public ImportProcessingState State { get { return _State; } set { Set(ref _State, value); } }
		public double Progress { get { return _Progress; } set { Set(ref _Progress, value); } }
		public bool IsProcessing { get { return _IsProcessing; } set { Set(ref _IsProcessing, value); } }
		public bool IsSelected { get { return _IsSelected; } set { Set(ref _IsSelected, value); } }
		public bool IsTopbarVisible { get { return _IsTopbarVisible; } set { Set(ref _IsTopbarVisible, value); } }
		public bool IsBottombarVisible { get { return _IsBottombarVisible; } set { Set(ref _IsBottombarVisible, value); } }
		public bool IsTitleFieldSelected { get { return _IsTitleFieldSelected; } set { Set(ref _IsTitleFieldSelected, value); } }
		public bool IsTitleFieldInEdit { get { return _IsTitleFieldInEdit; } set { Set(ref _IsTitleFieldInEdit, value); } }
		public bool IsCommentFieldSelected { get { return _IsCommentFieldSelected; } set { Set(ref _IsCommentFieldSelected, value); } }
		public bool IsCommentFieldInEdit { get { return _IsCommentFieldInEdit; } set { Set(ref _IsCommentFieldInEdit, value); } }
		public bool ClipAsStill { get { return _ClipAsStill; } set { Set(ref _ClipAsStill, value); } }
		public double Inpoint { get { return _Inpoint; } set { Set(ref _Inpoint, value); } }
		public double Outpoint { get { return _Outpoint; } set { Set(ref _Outpoint, value); } }
		public double Frameposition { get { return _Frameposition; } set { Set(ref _Frameposition, value); } }
		public double ClipDuration { get { return _ClipDuration; } set { Set(ref _ClipDuration, value); } }
		public ImageSource Thumbnail { get { return _Thumbnail; } set { Set(ref _Thumbnail, value); } }

		// What the media reader found in the file.
		public bool IsClip { get; set; }
		public bool IsAudio { get; set; }
		public bool IsProRes { get; set; }
		public bool IsMov { get; set; }
		public bool IsSHQ { get; set; }
		public bool HasAlpha { get; set; }
		public bool ReaderHasError { get; set; }
		public double Framerate { get; set; }
		public double FullDuration { get; set; }
		public int FrameWidth { get; set; }
		public int FrameHeight { get; set; }

		/// <summary>
		/// The user's choices for the saved session; what the reader finds is read again on load.
		/// An item that had started comes back waiting.
		/// </summary>
		public XElement Serialize()
		{
			return new XElement("item",
				new XAttribute("file", FileLocation),
				new XAttribute("title", Title ?? string.Empty),
				new XAttribute("comment", Comment ?? string.Empty),
				new XAttribute("import_location", ImportLocation ?? string.Empty),
				new XAttribute("state", State == ImportProcessingState.Processing ? ImportProcessingState.Waiting : State),
				new XAttribute("inpoint", Inpoint),
				new XAttribute("outpoint", Outpoint),
				new XAttribute("frameposition", Frameposition),
				new XAttribute("clip_as_still", ClipAsStill));
		}

		/// <summary>Null for an element that names no file.</summary>
		public static ImportItem Create(XElement element)
		{
			var file = (string)element.Attribute("file");
			if (string.IsNullOrEmpty(file))
				return null;
			var item = new ImportItem(file)
			{
				Title = (string)element.Attribute("title") ?? Path.GetFileNameWithoutExtension(file),
				Comment = (string)element.Attribute("comment") ?? string.Empty,
				ImportLocation = (string)element.Attribute("import_location"),
				Inpoint = (double?)element.Attribute("inpoint") ?? 0,
				Outpoint = (double?)element.Attribute("outpoint") ?? 0,
				Frameposition = (double?)element.Attribute("frameposition") ?? 0,
				ClipAsStill = (bool?)element.Attribute("clip_as_still") ?? false,
			};
			ImportProcessingState state;
			if (Enum.TryParse((string)element.Attribute("state"), out state))
				item.State = state;
			return item;
		}

		private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return;
			field = value;
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}

	/// <summary>A bin (DDR or still store) the imported files can go to; ID is its folder.</summary>
	public class ImportBin : INotifyPropertyChanged
	{
		private bool _IsSelected;

		public event PropertyChangedEventHandler PropertyChanged;

		public ImportBin(string id, string name, bool isSelected)
		{
			ID = id;
			Name = name;
			_IsSelected = isSelected;
		}

		public string ID { get; private set; }

		public string Name { get; private set; }

		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				if (_IsSelected == value)
					return;
				_IsSelected = value;
				var handler = PropertyChanged;
				if (handler != null)
					handler(this, new PropertyChangedEventArgs("IsSelected"));
			}
		}
	}
}
