namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// A control that can work on the preview instead of the program output.
	/// </summary>
	public interface IPreviewModeSupport
	{
		bool PreviewMode { get; set; }
	}
}
