using System.Windows;
using System.Windows.Controls;
using Framework.UI;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>The buttons of the edit dialogs answer the model they show.</summary>
    public partial class IpCameraDialogs : ResourceDictionary
    {
        private void OnOk(object sender, RoutedEventArgs e)
        {
            ((DialogModel)((FrameworkElement)sender).DataContext).Ok();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            ((DialogModel)((FrameworkElement)sender).DataContext).Cancel();
        }

        /// <summary>
        /// The picked stream sets both SelectedStreamIndex and SelectedStream, so they agree.
        /// </summary>
        private void OnStreamChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = (ComboBox)sender;
            var model = combobox.DataContext as LorvolinPtzCameraModel;
            if (model == null || combobox.SelectedIndex < 0)
                return;
            model.SelectedStreamIndex = combobox.SelectedIndex;
            model.SelectedStream = (LorvolinPtzStream)combobox.SelectedItem;
        }
    }
}
