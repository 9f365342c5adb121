// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System.Collections.Generic;
using System.IO;

namespace Google.ProtocolBuffers
{
	public interface IMessageLite
	{
		int SerializedSize { get; }
		void WriteTo(ICodedOutputStream output);
		void PrintTo(TextWriter writer);
		ByteString ToByteString();
		byte[] ToByteArray();
		IBuilderLite WeakCreateBuilderForType();
		IBuilderLite WeakToBuilder();
	}

	public interface IBuilderLite
	{
		IMessageLite WeakBuild();
		IMessageLite WeakBuildPartial();
		IMessageLite WeakDefaultInstanceForType { get; }
		IBuilderLite WeakClear();
		IBuilderLite WeakMergeFrom(ByteString data);
		IBuilderLite WeakMergeFrom(ICodedInputStream input, ExtensionRegistry registry);
	}

	public interface ICodedInputStream
	{
		bool ReadTag(out uint fieldTag, out string fieldName);
		bool ReadBool(ref bool value);
		bool ReadInt32(ref int value);
		bool ReadInt64(ref long value);
		bool ReadUInt32(ref uint value);
		bool ReadUInt64(ref ulong value);
		bool ReadFloat(ref float value);
		bool ReadDouble(ref double value);
		bool ReadString(ref string value);
		bool ReadEnum<T>(ref T value, out object unknown) where T : struct, System.IComparable, System.IFormattable;
		void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry);
		void ReadMessageArray<T>(uint fieldTag, string fieldName, ICollection<T> list, T messageType, ExtensionRegistry registry) where T : IMessageLite;
		void ReadStringArray(uint fieldTag, string fieldName, ICollection<string> list);
		void ReadInt32Array(uint fieldTag, string fieldName, ICollection<int> list);
		void ReadBoolArray(uint fieldTag, string fieldName, ICollection<bool> list);
		void ReadFloatArray(uint fieldTag, string fieldName, ICollection<float> list);
		void ReadDoubleArray(uint fieldTag, string fieldName, ICollection<double> list);
		void ReadUInt64Array(uint fieldTag, string fieldName, ICollection<ulong> list);
		void ReadEnumArray<T>(uint fieldTag, string fieldName, ICollection<T> list, out ICollection<object> unknown) where T : struct, System.IComparable, System.IFormattable;
		bool SkipField();
	}

	public interface ICodedOutputStream
	{
		void WriteBool(int fieldNumber, string fieldName, bool value);
		void WriteInt32(int fieldNumber, string fieldName, int value);
		void WriteInt64(int fieldNumber, string fieldName, long value);
		void WriteUInt32(int fieldNumber, string fieldName, uint value);
		void WriteUInt64(int fieldNumber, string fieldName, ulong value);
		void WriteFloat(int fieldNumber, string fieldName, float value);
		void WriteDouble(int fieldNumber, string fieldName, double value);
		void WriteString(int fieldNumber, string fieldName, string value);
		void WriteEnum(int fieldNumber, string fieldName, int value, object rawValue);
		void WriteMessage(int fieldNumber, string fieldName, IMessageLite value);
		void WriteMessageArray<T>(int fieldNumber, string fieldName, IEnumerable<T> list) where T : IMessageLite;
		void WriteStringArray(int fieldNumber, string fieldName, IEnumerable<string> list);
		void WriteInt32Array(int fieldNumber, string fieldName, IEnumerable<int> list);
		void WriteBoolArray(int fieldNumber, string fieldName, IEnumerable<bool> list);
		void WriteFloatArray(int fieldNumber, string fieldName, IEnumerable<float> list);
		void WriteDoubleArray(int fieldNumber, string fieldName, IEnumerable<double> list);
		void WriteUInt64Array(int fieldNumber, string fieldName, IEnumerable<ulong> list);
		void WriteEnumArray<T>(int fieldNumber, string fieldName, IEnumerable<T> list) where T : struct, System.IComparable, System.IFormattable;
		void Flush();
	}
}
