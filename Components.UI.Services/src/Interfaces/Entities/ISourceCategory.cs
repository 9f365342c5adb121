/*
 * Describes a recursive category tree holding nested categories, sources and a settable tag.
 */
namespace Components.UI.Services.Interfaces.Entities
{
    public interface ISourceCategory
    {
        string Title { get; }

        ISourceCategory[] Categories { get; }
        ISource[] Sources { get; }
        object Tag { get; set; }
	}
}
