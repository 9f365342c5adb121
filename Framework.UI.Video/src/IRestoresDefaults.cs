namespace Framework.UI.Video
{
	/// <summary>
	/// Something that can put its settings back to their declared defaults.
	/// </summary>
	public interface IRestoresDefaults
	{
		void RestoreDefaults(bool isNewViewModel);
	}
}
