/*
 * Contract flagging whether angle information has been created for an implementer.
 */
namespace Components.UI.Record.Interfaces
{
	public interface IAnglesSupporter
	{
		bool InfoCreated { get; set; }
	}
}
