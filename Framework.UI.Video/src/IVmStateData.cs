namespace Framework.UI.Video
{
	/// <summary>
	/// The record operations a view model needs from its engine state, whatever the record type.
	/// </summary>
	public interface IVmStateData
	{
		bool Sync();

		bool SyncNeeded();

		bool ChangedAndSync();

		bool RequiresRestoreDefaults();
	}
}
