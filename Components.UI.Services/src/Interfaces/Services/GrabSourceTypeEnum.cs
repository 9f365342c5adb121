namespace Components.UI.Services.Interfaces.Services
{
	/// <summary>
	/// What a still grab or an output shows: a switcher bus or a single column.
	/// </summary>
	public enum GrabSourceTypeEnum
	{
		Program,
		Preview,
		Clean,
		CleanProgram,
		Column,
		OutputSource,
	}
}
