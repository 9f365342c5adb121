namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// An item being imported or transcoded.
	/// </summary>
	public interface IImportableItem
	{
	}
}
