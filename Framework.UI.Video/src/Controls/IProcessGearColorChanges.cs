namespace FrameWork.Components.UI.Controls
{
	/// <summary>
	/// The owner of a GearColor, told when the colour changes so it can redo its control alphas.
	/// </summary>
	public interface IProcessGearColorChanges
	{
		void UpdateControlsVisibility();
	}
}
