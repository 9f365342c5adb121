using System.Windows;
using Framework.UI;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Components.UI.PTZ.Models
{
	/// <summary>
	/// The dialog's buttons answer the model it shows.
	/// </summary>
	public partial class CommentDialogTemplates : ResourceDictionary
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
