namespace Components.UI.Services.Interfaces.Entities
{
	/// <summary>
	/// A network source that reports its capabilities by name.
	/// </summary>
	public interface IRemoteSource
	{
		string NDIModelName { get; }

		string GetCaps(string cap);
	}
}
