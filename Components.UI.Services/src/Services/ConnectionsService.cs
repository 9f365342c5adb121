/*
 * Holds the sources, source categories, hardware ports and source-to-port connection object given
 * to its constructor and exposes them read-only through IConnectionsService; the shorter
 * constructor chains with an empty port array and a null connection.
 */
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.Services.Services
{
	public class ConnectionsService : IConnectionsService
	{
		/// <summary>Sources and categories only: no hardware ports and no port connections.</summary>
		public ConnectionsService(ISource[] sources, ISourceCategory[] categories)
			: this(sources, categories, new IHardwarePort[0], null)
		{
		}

		/// <summary>
		/// The arrays are kept by reference, so later edits to their elements show through these
		/// properties.
		/// </summary>
		public ConnectionsService(ISource[] sources, ISourceCategory[] categories, IHardwarePort[] ports, ISourceToPortConnection connections)
		{
			Sources = sources;
			SourceCategories = categories;
			HardwarePorts = ports;
			Connections = connections;
		}

		#region IConnectionsService implementation

		public ISource[] Sources { get; private set; }
		public ISourceCategory[] SourceCategories { get; private set; }
		public IHardwarePort[] HardwarePorts { get; private set; }
		public ISourceToPortConnection Connections { get; private set; }

		#endregion
	}
}
