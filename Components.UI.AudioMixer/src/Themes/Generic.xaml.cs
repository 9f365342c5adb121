using System.Windows;
using Framework.UI;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Components.UI.AudioMixer
{
  /// <summary>
  /// The dialog's Close button answers the model it shows.
  /// </summary>
  public partial class DialogTemplates : ResourceDictionary
  {
    private void OnCancel(object sender, RoutedEventArgs e)
    {
      ((DialogModel)((FrameworkElement)sender).DataContext).Cancel();
    }
  }
}
