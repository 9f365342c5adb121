using System.Windows;
using Framework.UI;

namespace Components.UI.WindowedControls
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
    }
}
