using System.ComponentModel;

namespace Components.UI.VideoControls.CG
{
  /// <summary>
  /// One named layer group of a title, shown or hidden in a layer preset.
  /// </summary>
  public class CgLayer : INotifyPropertyChanged
  {
    private string _name;
    private bool _isVisible;

    public CgLayer()
    {
    }

    public CgLayer(CgLayer source)
    {
      _name = source.Name;
      _isVisible = source.IsVisible;
    }

    public string Name
    {
      get { return _name; }
      set { if (value != _name) { _name = value; NotifyPropertyChanged("Name"); } }
    }

    public bool IsVisible
    {
      get { return _isVisible; }
      set { if (value != _isVisible) { _isVisible = value; NotifyPropertyChanged("IsVisible"); } }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged(string info)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
    }
  }
}
