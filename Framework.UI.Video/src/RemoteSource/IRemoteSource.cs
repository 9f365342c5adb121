using static FrameWork.Data.RemoteSource.identify_sources.Types.source_type.Types;

namespace Framework.UI.Video.RemoteSource
{
	/// <summary>
	/// What is known of a source found on the network: what it is, its description and its
	/// IPv4 address packed in a uint.
	/// </summary>
	public interface IRemoteSource
	{
		string Description { get; set; }

		source_category SourceType { get; set; }

		uint IPAddress { get; set; }
	}
}
