namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// A physical input or output port a source can be connected to.
	/// </summary>
	public interface IHardwarePort
	{
	}
}
