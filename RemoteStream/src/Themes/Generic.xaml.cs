using System.Windows;
using Framework.UI;

// The web page dialog's DataTemplate lives in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace RemoteStream
{
    /// <summary>The buttons of the dialog template answer the model they show.</summary>
    public partial class DialogTemplates : ResourceDictionary
    {
        private void OnOk(object sender, RoutedEventArgs e)
        {
            ((DialogModel)((FrameworkElement)sender).DataContext).Ok();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            ((DialogModel)((FrameworkElement)sender).DataContext).Cancel();
        }
    }
}
