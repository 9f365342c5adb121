// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System.Collections.Generic;
using System.IO;

namespace Google.ProtocolBuffers
{
	public interface IMessageLite
	{
		bool IsInitialized { get; }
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
		bool IsInitialized { get; }
		IMessageLite WeakBuild();
		IMessageLite WeakBuildPartial();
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
		bool ReadFloat(ref float value);
		bool ReadDouble(ref double value);
		bool ReadString(ref string value);
		bool ReadBytes(ref ByteString value);
		bool ReadEnum<T>(ref T value, out object unknown) where T : struct, System.IComparable, System.IFormattable;
		void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry);
		void ReadMessageArray<T>(uint fieldTag, string fieldName, ICollection<T> list, T messageType, ExtensionRegistry registry) where T : IMessageLite;
		void ReadInt32Array(uint fieldTag, string fieldName, ICollection<int> list);
		void ReadStringArray(uint fieldTag, string fieldName, ICollection<string> list);
		bool SkipField();
	}

	public interface ICodedOutputStream
	{
		void WriteBool(int fieldNumber, string fieldName, bool value);
		void WriteInt32(int fieldNumber, string fieldName, int value);
		void WriteInt64(int fieldNumber, string fieldName, long value);
		void WriteUInt32(int fieldNumber, string fieldName, uint value);
		void WriteFloat(int fieldNumber, string fieldName, float value);
		void WriteDouble(int fieldNumber, string fieldName, double value);
		void WriteString(int fieldNumber, string fieldName, string value);
		void WriteBytes(int fieldNumber, string fieldName, ByteString value);
		void WriteEnum(int fieldNumber, string fieldName, int value, object rawValue);
		void WriteMessage(int fieldNumber, string fieldName, IMessageLite value);
		void WriteMessageArray<T>(int fieldNumber, string fieldName, IEnumerable<T> list) where T : IMessageLite;
		void WriteInt32Array(int fieldNumber, string fieldName, IEnumerable<int> list);
		void WriteStringArray(int fieldNumber, string fieldName, IEnumerable<string> list);
		void Flush();
	}
}
