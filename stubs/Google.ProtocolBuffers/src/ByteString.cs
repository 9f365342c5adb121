// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System;
using System.Text;

namespace Google.ProtocolBuffers
{
	public sealed class ByteString : IEquatable<ByteString>
	{
		private static readonly ByteString empty = new ByteString(new byte[0]);

		private readonly byte[] bytes;

		private ByteString(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public static ByteString Empty
		{
			get { return empty; }
		}

		public int Length
		{
			get { return bytes.Length; }
		}

		public static ByteString CopyFrom(byte[] bytes)
		{
			return new ByteString((byte[])bytes.Clone());
		}

		public static ByteString CopyFromUtf8(string text)
		{
			return new ByteString(Encoding.UTF8.GetBytes(text));
		}

		internal static ByteString AttachBytes(byte[] bytes)
		{
			return new ByteString(bytes);
		}

		public byte[] ToByteArray()
		{
			return (byte[])bytes.Clone();
		}

		public string ToStringUtf8()
		{
			return Encoding.UTF8.GetString(bytes);
		}

		internal byte[] Bytes
		{
			get { return bytes; }
		}

		public bool Equals(ByteString other)
		{
			if (other == null || other.bytes.Length != bytes.Length)
			{
				return false;
			}
			for (int i = 0; i < bytes.Length; i++)
			{
				if (bytes[i] != other.bytes[i])
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ByteString);
		}

		public override int GetHashCode()
		{
			int hash = 23;
			foreach (byte b in bytes)
			{
				hash = hash * 31 + b;
			}
			return hash;
		}
	}
}
