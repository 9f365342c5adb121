/*
 * Pairs one hardware port with the source sent to it.
 */
namespace Components.UI.Services.Interfaces.Entities
{
    public interface ISourceToPortConnection
    {
        IHardwarePort HardwarePort { get; }
        ISource Output { get; }
	}
}
