using System.Windows;
using System.Windows.Controls;

// The dialog models' DataTemplates live in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Framework.UI.Admin
{
    /// <summary>The buttons of the dialog templates answer the model they show.</summary>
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

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LivePanelPasswordDialogModel)((FrameworkElement)sender).DataContext).NewPassword = ((PasswordBox)sender).Password;
        }
    }
}
