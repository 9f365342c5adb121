using System.Windows;
using Framework.UI;

namespace PrisaDex.NdiGroupEditor
{
	/// <summary>
	/// The buttons of the edit dialogs answer the model they show; the password box hands itself
	/// to the remote source model once shown, which fills it from the stored secure address.
	/// </summary>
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

		private void OnPasswordLoaded(object sender, RoutedEventArgs e)
		{
			((NetworkModel)((FrameworkElement)sender).DataContext).LoadedCommand.Execute(sender);
		}
	}
}
