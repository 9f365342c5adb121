/*
 * Represents one bin slot. It holds a filename and derives the icon, thumbnail path, alias and
 * tooltip from it, raising PropertyChanged for Filename and IconImageSource so bound views
 * refresh. Index is one-based, so EffectMixTogglerModel's slot 0 has Index 1. Configure, clear,
 * transcoding and custom rendering are all reported as unavailable.
 */
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Localization;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Components.UI.Switcher
{
	public class PresetItem : IBinDataItem, IThumbnail, INotifyPropertyChanged
	{
		protected string _filename;

		private ImageSource _icon;

		public virtual int Index { get; set; }

		public virtual string Alias { get; set; }

		public virtual string Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				if (!(value == _filename))
				{
					_filename = value;
					OnPropertyChanged("Filename");
					// Index 1 and 2 always show the cut and fade icons whatever the name. For
					// other slots, a path like dir/glow.fx looks for dir/glow.png and sets Alias
					// to glow, while null or empty gets the placeholder. Assigning the same name
					// again does nothing.
					if (Index == 1 || value == "cut")
					{
						IconImageSource = Onyx_Preset.CutThumbnailSource;
					}
					else if (Index == 2 || value == "fade")
					{
						IconImageSource = Onyx_Preset.FadeDisabledThumbnailSource;
					}
					else
					{
						string directoryName = (string.IsNullOrEmpty(value) ? null : Path.GetDirectoryName(value));
						string fileNameWithoutExtension = (string.IsNullOrEmpty(value) ? null : Path.GetFileNameWithoutExtension(value));
						if (directoryName != null && fileNameWithoutExtension != null)
						{
							ThumbnailFile = Path.Combine(directoryName, fileNameWithoutExtension + ".png");
							IconImageSource = Onyx_Preset.GetThumbnailSource(ThumbnailFile, false, false, false);
							Alias = fileNameWithoutExtension;
						}
						else
						{
							IconImageSource = Onyx_Preset.PlaceHolderThumbnailSource;
						}
					}
				}
			}
		}

		public virtual string ToolTipText
		{
			get
			{
				if (_filename == "cut")
				{
					return "Cut";
				}
				// "cut" gives "Cut" and an empty name gives the localized Fade string. Otherwise
				// the file name without extension is shown, with a bare "fade" or an empty result
				// shown as "Fade". The setter ignores values.
				string toolTip = (string.IsNullOrEmpty(_filename) ? LocalizedString.GetStringResource("Fade") : Path.GetFileNameWithoutExtension(_filename));
				if (toolTip.Equals("fade") || string.IsNullOrEmpty(toolTip))
				{
					toolTip = "Fade";
				}
				return toolTip;
			}
			set
			{
			}
		}

		public virtual string ThumbnailFile { get; set; }

		public virtual bool CacheThumbnails => true;

		public ImageSource IconImageSource
		{
			get
			{
				return _icon;
			}
			set
			{
				if (!(_icon == value))
				{
					_icon = value;
					OnPropertyChanged("IconImageSource");
				}
			}
		}

		public virtual bool HasConfigure
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public virtual bool HasClear
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public virtual bool HasAdd
		{
			get
			{
				// Only Index 3 and above offer Add, matching the host's slots 2 onward that
				// commands may write.
				return Index > 2;
			}
			set
			{
			}
		}

		public bool HasCustomRender => false;

		public bool NeedsTranscode
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool IsTranscoding
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public PresetItem()
		{
			IconImageSource = Onyx_Preset.PlaceHolderThumbnailSource;
		}

		public bool CustomRender(int xres, int yres)
		{
			return false;
		}

		public virtual void Clear()
		{
		}

		protected void OnPropertyChanged(string prop)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
			}
		}
	}
}
