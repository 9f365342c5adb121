namespace Framework.UI.Video.Network
{
	/// <summary>
	/// The tally of a network output.
	/// </summary>
	public class Tally : Video.Tally
	{
		public Tally(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }
	}
}
