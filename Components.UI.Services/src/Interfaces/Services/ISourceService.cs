/*
 * Provides source notifiers: one looked up by an external input view-model save name, and the IP
 * ones as a sequence.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Components.UI.Services.Interfaces.Services
{
	public interface ISourceService : INotifyPropertyChanged
	{
		ISourceNotifier GetNotifierForExternalInputViewModel(string externalInputViewModelSaveName);

		IEnumerable<ISourceNotifier> IpNotifiers { get; }
	}
}
