using System.Collections.Generic;
using System.ComponentModel;

namespace Components.UI.VideoControls.CG
{
  /// <summary>
  /// One text-data preset of a title: its name, the text of each line and the image files, kept
  /// under the frame buffer's shortcut prefix and a 1-based index.
  /// </summary>
  public class CgData : INotifyPropertyChanged
  {
    private string _name = string.Empty;
    private List<string> _textData = new List<string>();

    public CgData(string scutsPrefix, int index)
    {
      ShortcutsPrefix = scutsPrefix;
      Index = index;
    }

    public string ShortcutsPrefix { get; private set; }

    public int Index { get; private set; }

    public string Name
    {
      get { return _name; }
      set { if (value != _name) { _name = value; NotifyPropertyChanged("Name"); } }
    }

    public List<string> TextData
    {
      get { return _textData; }
      set { if (value != _textData) { _textData = value; NotifyPropertyChanged("TextData"); } }
    }

    public List<string> ImageData { get; } = new List<string>();

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string info)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
    }
  }
}
