/*
 * Contract exposing whether recording was started locally.
 */
using System.Windows;

namespace Components.UI.Record.Interfaces
{
	public interface IRemoteRecordSupporter
	{
		bool LocalyStarted { get; }
	}
}
