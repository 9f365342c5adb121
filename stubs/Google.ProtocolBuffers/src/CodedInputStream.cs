// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Google.ProtocolBuffers
{
	/// <summary>
	/// Reads the protobuf binary wire format from a byte buffer; a stream is read whole first.
	/// </summary>
	public sealed class CodedInputStream : ICodedInputStream
	{
		private readonly byte[] buffer;
		private int position;
		private int limit;
		private uint lastTag;

		private CodedInputStream(byte[] buffer)
		{
			this.buffer = buffer;
			limit = buffer.Length;
		}

		public static CodedInputStream CreateInstance(byte[] buffer)
		{
			return new CodedInputStream(buffer);
		}

		public static CodedInputStream CreateInstance(Stream input)
		{
			MemoryStream copy = new MemoryStream();
			input.CopyTo(copy);
			return new CodedInputStream(copy.ToArray());
		}

		public bool IsAtEnd
		{
			get { return position >= limit; }
		}

		public bool ReadTag(out uint fieldTag, out string fieldName)
		{
			fieldName = null;
			if (IsAtEnd)
			{
				fieldTag = lastTag = 0;
				return false;
			}
			fieldTag = lastTag = ReadRawVarint32();
			if (fieldTag == 0)
			{
				throw InvalidProtocolBufferException.InvalidTag();
			}
			return true;
		}

		private byte ReadRawByte()
		{
			if (position >= limit)
			{
				throw InvalidProtocolBufferException.TruncatedMessage();
			}
			return buffer[position++];
		}

		private byte[] ReadRawBytes(int size)
		{
			if (size < 0 || size > limit - position)
			{
				throw InvalidProtocolBufferException.TruncatedMessage();
			}
			byte[] bytes = new byte[size];
			Buffer.BlockCopy(buffer, position, bytes, 0, size);
			position += size;
			return bytes;
		}

		public ulong ReadRawVarint64()
		{
			ulong result = 0;
			for (int shift = 0; shift < 64; shift += 7)
			{
				byte b = ReadRawByte();
				result |= (ulong)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					return result;
				}
			}
			throw InvalidProtocolBufferException.MalformedVarint();
		}

		public uint ReadRawVarint32()
		{
			return (uint)ReadRawVarint64();
		}

		/// <summary>
		/// Reads a varint length prefix, as written before a message by WriteDelimitedTo.
		/// </summary>
		internal static int ReadRawVarint32(Stream input)
		{
			int result = 0;
			for (int shift = 0; shift < 35; shift += 7)
			{
				int b = input.ReadByte();
				if (b == -1)
				{
					throw InvalidProtocolBufferException.TruncatedMessage();
				}
				result |= (b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					return result;
				}
			}
			throw InvalidProtocolBufferException.MalformedVarint();
		}

		public bool ReadBool(ref bool value)
		{
			value = ReadRawVarint64() != 0;
			return true;
		}

		public bool ReadInt32(ref int value)
		{
			value = (int)ReadRawVarint64();
			return true;
		}

		public bool ReadInt64(ref long value)
		{
			value = (long)ReadRawVarint64();
			return true;
		}

		public bool ReadUInt32(ref uint value)
		{
			value = ReadRawVarint32();
			return true;
		}

		public bool ReadUInt64(ref ulong value)
		{
			value = ReadRawVarint64();
			return true;
		}

		public bool ReadFloat(ref float value)
		{
			value = BitConverter.ToSingle(LittleEndian(ReadRawBytes(4)), 0);
			return true;
		}

		public bool ReadDouble(ref double value)
		{
			value = BitConverter.ToDouble(LittleEndian(ReadRawBytes(8)), 0);
			return true;
		}

		private static byte[] LittleEndian(byte[] bytes)
		{
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return bytes;
		}

		public bool ReadString(ref string value)
		{
			value = Encoding.UTF8.GetString(ReadRawBytes((int)ReadRawVarint32()));
			return true;
		}

		/// <summary>
		/// A number that names no member of T leaves value unchanged and comes back in unknown.
		/// </summary>
		public bool ReadEnum<T>(ref T value, out object unknown) where T : struct, IComparable, IFormattable
		{
			int number = (int)ReadRawVarint64();
			if (Enum.IsDefined(typeof(T), number))
			{
				value = (T)Enum.ToObject(typeof(T), number);
				unknown = null;
				return true;
			}
			unknown = number;
			return false;
		}

		public void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry)
		{
			int length = (int)ReadRawVarint32();
			if (length < 0 || length > limit - position)
			{
				throw InvalidProtocolBufferException.TruncatedMessage();
			}
			int oldLimit = limit;
			limit = position + length;
			builder.WeakMergeFrom(this, extensionRegistry);
			position = limit;
			limit = oldLimit;
		}

		public void ReadMessageArray<T>(uint fieldTag, string fieldName, ICollection<T> list, T messageType, ExtensionRegistry registry) where T : IMessageLite
		{
			IBuilderLite builder = messageType.WeakCreateBuilderForType();
			ReadMessage(builder, registry);
			list.Add((T)builder.WeakBuildPartial());
		}

		/// <summary>
		/// Takes one element, or a whole packed run when the field came length-delimited.
		/// </summary>
		private void ReadArray<T>(uint fieldTag, ICollection<T> list, Func<T> read)
		{
			if (WireFormat.GetTagWireType(fieldTag) != WireFormat.WireType.LengthDelimited)
			{
				list.Add(read());
				return;
			}
			int end = position + (int)ReadRawVarint32();
			while (position < end)
			{
				list.Add(read());
			}
		}

		public void ReadInt32Array(uint fieldTag, string fieldName, ICollection<int> list)
		{
			int value = 0;
			ReadArray(fieldTag, list, () => { ReadInt32(ref value); return value; });
		}

		public void ReadBoolArray(uint fieldTag, string fieldName, ICollection<bool> list)
		{
			bool value = false;
			ReadArray(fieldTag, list, () => { ReadBool(ref value); return value; });
		}

		public void ReadFloatArray(uint fieldTag, string fieldName, ICollection<float> list)
		{
			float value = 0;
			ReadArray(fieldTag, list, () => { ReadFloat(ref value); return value; });
		}

		public void ReadDoubleArray(uint fieldTag, string fieldName, ICollection<double> list)
		{
			double value = 0;
			ReadArray(fieldTag, list, () => { ReadDouble(ref value); return value; });
		}

		public void ReadUInt64Array(uint fieldTag, string fieldName, ICollection<ulong> list)
		{
			ulong value = 0;
			ReadArray(fieldTag, list, () => { ReadUInt64(ref value); return value; });
		}

		/// <summary>
		/// Numbers that name no member of T are collected in unknown instead of the list.
		/// </summary>
		public void ReadEnumArray<T>(uint fieldTag, string fieldName, ICollection<T> list, out ICollection<object> unknown) where T : struct, IComparable, IFormattable
		{
			List<object> unknownItems = null;
			List<int> numbers = new List<int>();
			ReadArray(fieldTag, numbers, () => (int)ReadRawVarint64());
			foreach (int number in numbers)
			{
				if (Enum.IsDefined(typeof(T), number))
				{
					list.Add((T)Enum.ToObject(typeof(T), number));
				}
				else
				{
					(unknownItems = unknownItems ?? new List<object>()).Add(number);
				}
			}
			unknown = unknownItems;
		}

		public void ReadStringArray(uint fieldTag, string fieldName, ICollection<string> list)
		{
			string value = null;
			ReadString(ref value);
			list.Add(value);
		}

		/// <summary>
		/// Skips the field whose tag was read last; returns false for an end-group tag.
		/// </summary>
		public bool SkipField()
		{
			switch (WireFormat.GetTagWireType(lastTag))
			{
				case WireFormat.WireType.Varint:
					ReadRawVarint64();
					return true;
				case WireFormat.WireType.Fixed64:
					ReadRawBytes(8);
					return true;
				case WireFormat.WireType.LengthDelimited:
					ReadRawBytes((int)ReadRawVarint32());
					return true;
				case WireFormat.WireType.StartGroup:
					uint endTag = WireFormat.MakeTag(WireFormat.GetTagFieldNumber(lastTag), WireFormat.WireType.EndGroup);
					uint tag;
					string name;
					while (ReadTag(out tag, out name) && tag != endTag)
					{
						SkipField();
					}
					return true;
				case WireFormat.WireType.EndGroup:
					return false;
				case WireFormat.WireType.Fixed32:
					ReadRawBytes(4);
					return true;
				default:
					throw InvalidProtocolBufferException.InvalidWireType();
			}
		}
	}
}
