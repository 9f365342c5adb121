// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System;
using System.Collections;

namespace Google.ProtocolBuffers
{
	public static class WireFormat
	{
		public enum WireType : uint
		{
			Varint = 0,
			Fixed64 = 1,
			LengthDelimited = 2,
			StartGroup = 3,
			EndGroup = 4,
			Fixed32 = 5
		}

		public static WireType GetTagWireType(uint tag)
		{
			return (WireType)(tag & 7);
		}

		public static int GetTagFieldNumber(uint tag)
		{
			return (int)(tag >> 3);
		}

		public static uint MakeTag(int fieldNumber, WireType wireType)
		{
			return (uint)(fieldNumber << 3) | (uint)wireType;
		}

		public static bool IsEndGroupTag(uint tag)
		{
			return GetTagWireType(tag) == WireType.EndGroup;
		}
	}

	public static class ThrowHelper
	{
		public static void ThrowIfNull(object value, string name)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}

		public static void ThrowIfAnyNull(IEnumerable sequence)
		{
			foreach (object item in sequence)
			{
				if (item == null)
				{
					throw new ArgumentNullException();
				}
			}
		}
	}

	public sealed class ExtensionRegistry
	{
		private static readonly ExtensionRegistry empty = new ExtensionRegistry();

		private ExtensionRegistry()
		{
		}

		public static ExtensionRegistry Empty
		{
			get { return empty; }
		}
	}

	public class InvalidProtocolBufferException : System.IO.IOException
	{
		private InvalidProtocolBufferException(string message) : base(message)
		{
		}

		public static InvalidProtocolBufferException InvalidTag()
		{
			return new InvalidProtocolBufferException("Protocol message contained an invalid tag (zero).");
		}

		internal static InvalidProtocolBufferException TruncatedMessage()
		{
			return new InvalidProtocolBufferException("While parsing a protocol message, the input ended unexpectedly in the middle of a field.");
		}

		internal static InvalidProtocolBufferException MalformedVarint()
		{
			return new InvalidProtocolBufferException("CodedInputStream encountered a malformed varint.");
		}

		internal static InvalidProtocolBufferException InvalidWireType()
		{
			return new InvalidProtocolBufferException("Protocol message tag had invalid wire type.");
		}

		internal static InvalidProtocolBufferException Uninitialized()
		{
			return new InvalidProtocolBufferException("Message missing required fields.");
		}
	}
}
