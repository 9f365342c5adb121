// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
namespace Google.ProtocolBuffers.Descriptors
{
	/// <summary>
	/// The lite runtime carries no descriptors; the generated files still import this namespace.
	/// </summary>
	internal static class DescriptorsNamespace
	{
	}
}
