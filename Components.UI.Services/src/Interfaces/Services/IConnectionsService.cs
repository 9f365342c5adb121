/*
 * Exposes the known sources, their categories, hardware ports and a single source-to-port
 * connection object.
 */
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Services.Interfaces.Services
{
    public interface IConnectionsService
    {
        ISource[] Sources { get; }
        ISourceCategory[] SourceCategories { get; }
        IHardwarePort[] HardwarePorts { get; }
        ISourceToPortConnection Connections { get; }
    }
}
