/*
 * Represents one CG animation preset slot in a bin: its index, file, alias, layers and a thumbnail
 * path built from the session directory. Setters raise PropertyChanged only when the value really
 * changes, and several interface members are fixed constants whose setters ignore writes. Clear
 * resets the slot and deletes its thumbnail file.
 */
using Components.UI.Config;
using Components.UI.Shortcuts;
using Framework.UI;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Components.UI.VideoControls.CG
{
  public class CgState : IBinDataItem, IThumbnail, System.ComponentModel.INotifyPropertyChanged
  {
    private int _index;
    private int _bufferNumber;
    private bool _hasClear;
    private ImageSource _iconImageSource;
    private FBBinDataItem _parent;
    private readonly object _layersCollectionLock = new object();
    private string _alias = string.Empty;
    private string _thumbnailFile = string.Empty;
    private string _filename = string.Empty;
    private string _toolTipText = string.Empty;
    private string _shortcutsPrefix = string.Empty;
    private ObservableCollection<CgLayer> _layers = new ObservableCollection<CgLayer>();

    public CgState(string scutsPrefix, int index, FBBinDataItem parent)
    {
      // Registers the initial layer collection with WPF bindings under _layersCollectionLock, so
      // bound views can follow changes made from other threads that use the same lock.
      BindingOperations.EnableCollectionSynchronization(_layers, _layersCollectionLock);

      _parent = parent;
      _shortcutsPrefix = scutsPrefix;
      _index = index;
      // With prefix "cg" and index 3 the path is the session directory followed by
      // presets\cg\anim_preset_3.png.
      _thumbnailFile = SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + ShortcutsPrefix + @"\anim_preset_" + Index + ".png";
    }

    #region IBinDataItem Members

    public int Index
    {
      get { return _index; }
      // The index is fixed by the constructor; assignments are ignored.
      set { }
    }

    public string Alias
    {
      get { return _alias; }
      set { if (value != _alias) { _alias = value; NotifyPropertyChanged("Alias"); } }
    }

    public string Filename
    {
      get { return _filename; }
      set
      {
        if (value != _filename)
        {
          _filename = value;
          // A different file invalidates the loaded layers, so they are cleared before listeners
          // are told.
          Layers.Clear();
          NotifyPropertyChanged("Filename");
        }
      }
    }

    #endregion IBinDataItem Members

    #region IThumbnailItem Members

    public string ThumbnailFile
    {
      get { return _thumbnailFile; }
      set { }
    }

    public bool CacheThumbnails
    {
      get { return false; }
    }

    public string ToolTipText
    {
      get { return _toolTipText; }
      set { if (value != _toolTipText) { _toolTipText = value; NotifyPropertyChanged("ToolTipText"); } }
    }

    public ImageSource IconImageSource
    {
      get { return _iconImageSource; }
      set { if (value != _iconImageSource) { _iconImageSource = value; NotifyPropertyChanged("IconImageSource"); } }
    }

    public bool HasConfigure
    {
      get { return false; }
      set { }
    }

    public bool HasAdd
    {
      get { return true; }
      set { }
    }

    public bool HasClear
    {
      get { return _hasClear; }
      set { if (value != _hasClear) { _hasClear = value; NotifyPropertyChanged("HasClear"); } }
    }
    public bool NeedsTranscode
    {
      get { return false; }
      set { }
    }
    public bool IsTranscoding
    {
      get { return false; }
      set { }
    }

    /// <summary>
    /// Empties the slot. Setting Filename to empty already clears Layers when the name changes; the
    /// explicit Clear also covers a slot whose name was already empty.
    /// </summary>
    public void Clear()
    {
      Filename = string.Empty;
      Layers.Clear();
      IconImageSource = null;
      ToolTipText = string.Empty;
      Alias = string.Empty;

      if (File.Exists(ThumbnailFile))
      {
        // If the delete throws, the exception is swallowed and ThumbnailGenerator.Add is skipped;
        // HasClear is still reset below.
        try
        {
          File.Delete(ThumbnailFile);
          ThumbnailGenerator.Add(this);
        }
        catch { }
      }

      HasClear = false;
    }

    #endregion IThumbnailItem Members

    #region ICustomThumbnailItem
    public bool HasCustomRender { get { return false; } }
    public bool CustomRender(int xres, int yres) { return false; }
    #endregion ICustomThumbnailItem

    public string ShortcutsPrefix { get { return _shortcutsPrefix; } }

    #region INotifyPropertyChanged Members

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
      }
    }
    #endregion INotifyPropertyChanged Members

    public ObservableCollection<CgLayer> Layers
    {
      get
      {
        return _layers;
      }
      set
      {
        if (value != _layers)
        {
          _layers = value;
          NotifyPropertyChanged("Layers");
        }
      }
    }

    /// <summary>
    /// Plain storage; changing it raises no PropertyChanged.
    /// </summary>
    public int BufferNumber
    {
      get { return _bufferNumber; }
      set { _bufferNumber = value; }
    }
  }
}
