using System;

namespace Components.UI.Services.Interfaces.Services
{
	/// <summary>
	/// Carries a watched file's rename to FileNameChanged listeners.
	/// </summary>
	public class FileNameChangedEventArgs : EventArgs
	{
	}
}
