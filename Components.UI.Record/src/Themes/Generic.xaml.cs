using System.Windows;
using Framework.UI;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Components.UI.Record.Models
{
	/// <summary>
	/// The dialog buttons answer the model they show.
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
	}
}
