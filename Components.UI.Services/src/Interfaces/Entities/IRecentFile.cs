namespace Components.UI.Services.Interfaces.Entities
{
	public interface IRecentFile
	{
		string FileLocation { get; }
		bool IsClip { get; }
	}
}
