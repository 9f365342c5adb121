// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.

namespace Google.ProtocolBuffers
{
	public sealed class ByteString
	{
		private readonly byte[] bytes;

		private ByteString(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public static ByteString CopyFrom(byte[] bytes)
		{
			return new ByteString((byte[])bytes.Clone());
		}

		internal static ByteString AttachBytes(byte[] bytes)
		{
			return new ByteString(bytes);
		}

		public byte[] ToByteArray()
		{
			return (byte[])bytes.Clone();
		}

		internal byte[] Bytes
		{
			get { return bytes; }
		}
	}
}
