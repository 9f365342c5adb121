// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Google.ProtocolBuffers
{
	/// <summary>
	/// Writes the protobuf binary wire format to a stream. Field names are ignored.
	/// </summary>
	public sealed class CodedOutputStream : ICodedOutputStream
	{
		private readonly Stream output;

		private CodedOutputStream(Stream output)
		{
			this.output = output;
		}

		public static CodedOutputStream CreateInstance(Stream output)
		{
			return new CodedOutputStream(output);
		}

		public void Flush()
		{
			output.Flush();
		}

		private void WriteTag(int fieldNumber, WireFormat.WireType type)
		{
			WriteRawVarint64(WireFormat.MakeTag(fieldNumber, type));
		}

		public void WriteRawVarint64(ulong value)
		{
			while (value > 0x7F)
			{
				output.WriteByte((byte)((value & 0x7F) | 0x80));
				value >>= 7;
			}
			output.WriteByte((byte)value);
		}

		private void WriteLittleEndian(byte[] bytes)
		{
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			output.Write(bytes, 0, bytes.Length);
		}

		private void WriteLengthDelimited(int fieldNumber, byte[] bytes)
		{
			WriteTag(fieldNumber, WireFormat.WireType.LengthDelimited);
			WriteRawVarint64((ulong)bytes.Length);
			output.Write(bytes, 0, bytes.Length);
		}

		public void WriteBool(int fieldNumber, string fieldName, bool value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Varint);
			output.WriteByte(value ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// A negative int32 is sign-extended to ten bytes, as protobuf requires.
		/// </summary>
		public void WriteInt32(int fieldNumber, string fieldName, int value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Varint);
			WriteRawVarint64((ulong)(long)value);
		}

		public void WriteInt64(int fieldNumber, string fieldName, long value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Varint);
			WriteRawVarint64((ulong)value);
		}

		public void WriteUInt32(int fieldNumber, string fieldName, uint value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Varint);
			WriteRawVarint64(value);
		}

		public void WriteUInt64(int fieldNumber, string fieldName, ulong value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Varint);
			WriteRawVarint64(value);
		}

		public void WriteFloat(int fieldNumber, string fieldName, float value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Fixed32);
			WriteLittleEndian(BitConverter.GetBytes(value));
		}

		public void WriteDouble(int fieldNumber, string fieldName, double value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.Fixed64);
			WriteLittleEndian(BitConverter.GetBytes(value));
		}

		public void WriteString(int fieldNumber, string fieldName, string value)
		{
			WriteLengthDelimited(fieldNumber, Encoding.UTF8.GetBytes(value));
		}

		public void WriteEnum(int fieldNumber, string fieldName, int value, object rawValue)
		{
			WriteInt32(fieldNumber, fieldName, value);
		}

		public void WriteMessage(int fieldNumber, string fieldName, IMessageLite value)
		{
			WriteTag(fieldNumber, WireFormat.WireType.LengthDelimited);
			WriteRawVarint64((ulong)value.SerializedSize);
			value.WriteTo(this);
		}

		public void WriteMessageArray<T>(int fieldNumber, string fieldName, IEnumerable<T> list) where T : IMessageLite
		{
			foreach (T value in list)
			{
				WriteMessage(fieldNumber, fieldName, value);
			}
		}

		public void WriteStringArray(int fieldNumber, string fieldName, IEnumerable<string> list)
		{
			foreach (string value in list)
			{
				WriteString(fieldNumber, fieldName, value);
			}
		}

		public void WriteInt32Array(int fieldNumber, string fieldName, IEnumerable<int> list)
		{
			foreach (int value in list)
			{
				WriteInt32(fieldNumber, fieldName, value);
			}
		}

		public void WriteBoolArray(int fieldNumber, string fieldName, IEnumerable<bool> list)
		{
			foreach (bool value in list)
			{
				WriteBool(fieldNumber, fieldName, value);
			}
		}

		public void WriteFloatArray(int fieldNumber, string fieldName, IEnumerable<float> list)
		{
			foreach (float value in list)
			{
				WriteFloat(fieldNumber, fieldName, value);
			}
		}

		public void WriteDoubleArray(int fieldNumber, string fieldName, IEnumerable<double> list)
		{
			foreach (double value in list)
			{
				WriteDouble(fieldNumber, fieldName, value);
			}
		}

		public void WriteUInt64Array(int fieldNumber, string fieldName, IEnumerable<ulong> list)
		{
			foreach (ulong value in list)
			{
				WriteUInt64(fieldNumber, fieldName, value);
			}
		}

		public void WriteEnumArray<T>(int fieldNumber, string fieldName, IEnumerable<T> list) where T : struct, IComparable, IFormattable
		{
			foreach (T value in list)
			{
				WriteInt32(fieldNumber, fieldName, Convert.ToInt32(value));
			}
		}

		public static int ComputeRawVarint64Size(ulong value)
		{
			int size = 1;
			while (value > 0x7F)
			{
				value >>= 7;
				size++;
			}
			return size;
		}

		public static int ComputeTagSize(int fieldNumber)
		{
			return ComputeRawVarint64Size(WireFormat.MakeTag(fieldNumber, 0));
		}

		public static int ComputeBoolSize(int fieldNumber, bool value)
		{
			return ComputeTagSize(fieldNumber) + 1;
		}

		public static int ComputeInt32Size(int fieldNumber, int value)
		{
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size((ulong)(long)value);
		}

		public static int ComputeInt64Size(int fieldNumber, long value)
		{
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size((ulong)value);
		}

		public static int ComputeUInt32Size(int fieldNumber, uint value)
		{
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size(value);
		}

		public static int ComputeUInt64Size(int fieldNumber, ulong value)
		{
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size(value);
		}

		public static int ComputeFloatSize(int fieldNumber, float value)
		{
			return ComputeTagSize(fieldNumber) + 4;
		}

		public static int ComputeDoubleSize(int fieldNumber, double value)
		{
			return ComputeTagSize(fieldNumber) + 8;
		}

		public static int ComputeEnumSize(int fieldNumber, int value)
		{
			return ComputeInt32Size(fieldNumber, value);
		}

		public static int ComputeStringSize(int fieldNumber, string value)
		{
			int length = Encoding.UTF8.GetByteCount(value);
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size((ulong)length) + length;
		}

		public static int ComputeMessageSize(int fieldNumber, IMessageLite value)
		{
			int length = value.SerializedSize;
			return ComputeTagSize(fieldNumber) + ComputeRawVarint64Size((ulong)length) + length;
		}

		public static int ComputeInt32SizeNoTag(int value)
		{
			return ComputeRawVarint64Size((ulong)(long)value);
		}

		public static int ComputeUInt64SizeNoTag(ulong value)
		{
			return ComputeRawVarint64Size(value);
		}

		public static int ComputeEnumSizeNoTag(int value)
		{
			return ComputeInt32SizeNoTag(value);
		}

		public static int ComputeStringSizeNoTag(string value)
		{
			int length = Encoding.UTF8.GetByteCount(value);
			return ComputeRawVarint64Size((ulong)length) + length;
		}
	}
}
