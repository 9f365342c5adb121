// Stands in for the Google.ProtocolBuffers 2.x lite runtime (protobuf-csharp-port), which no registry serves.
using System.Collections;
using System.Globalization;
using System.IO;

namespace Google.ProtocolBuffers
{
	public abstract class GeneratedMessageLite<TMessage, TBuilder> : IMessageLite
		where TMessage : GeneratedMessageLite<TMessage, TBuilder>
		where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>
	{
		protected abstract TMessage ThisMessage { get; }

		public abstract TMessage DefaultInstanceForType { get; }

		public abstract bool IsInitialized { get; }

		public abstract int SerializedSize { get; }

		public abstract void WriteTo(ICodedOutputStream output);

		public abstract TBuilder ToBuilder();

		public abstract TBuilder CreateBuilderForType();

		public abstract void PrintTo(TextWriter writer);

		public IBuilderLite WeakCreateBuilderForType()
		{
			return CreateBuilderForType();
		}

		public IBuilderLite WeakToBuilder()
		{
			return ToBuilder();
		}

		public byte[] ToByteArray()
		{
			MemoryStream stream = new MemoryStream();
			CodedOutputStream output = CodedOutputStream.CreateInstance(stream);
			WriteTo(output);
			output.Flush();
			return stream.ToArray();
		}

		public ByteString ToByteString()
		{
			return ByteString.AttachBytes(ToByteArray());
		}

		public override string ToString()
		{
			StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
			PrintTo(writer);
			return writer.ToString();
		}

		protected static void PrintField(string name, bool hasValue, object value, TextWriter writer)
		{
			if (hasValue)
			{
				PrintField(name, new object[] { value }, writer);
			}
		}

		/// <summary>
		/// Writes each element as "name: value" in text format; a message as "name { ... }".
		/// </summary>
		protected static void PrintField(string name, IEnumerable items, TextWriter writer)
		{
			foreach (object item in items)
			{
				writer.Write(name);
				if (item is IMessageLite)
				{
					writer.WriteLine(" {");
					((IMessageLite)item).PrintTo(writer);
					writer.WriteLine("}");
					continue;
				}
				writer.Write(": ");
				if (item is string)
				{
					writer.Write("\"" + ((string)item).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
				}
				else if (item is bool)
				{
					writer.Write((bool)item ? "true" : "false");
				}
				else
				{
					writer.Write(string.Format(CultureInfo.InvariantCulture, "{0}", item));
				}
				writer.WriteLine();
			}
		}
	}

	public abstract class GeneratedBuilderLite<TMessage, TBuilder> : IBuilderLite
		where TMessage : GeneratedMessageLite<TMessage, TBuilder>
		where TBuilder : GeneratedBuilderLite<TMessage, TBuilder>
	{
		protected abstract TBuilder ThisBuilder { get; }

		protected abstract TMessage MessageBeingBuilt { get; }

		public abstract bool IsInitialized { get; }

		public abstract TMessage DefaultInstanceForType { get; }

		public IMessageLite WeakDefaultInstanceForType
		{
			get { return DefaultInstanceForType; }
		}

		public abstract TBuilder Clear();

		public abstract TBuilder Clone();

		public abstract TMessage BuildPartial();

		public abstract TBuilder MergeFrom(TMessage other);

		public abstract TBuilder MergeFrom(ICodedInputStream input);

		public abstract TBuilder MergeFrom(ICodedInputStream input, ExtensionRegistry extensionRegistry);

		/// <summary>
		/// The lite runtime merges only messages of the builder's own type; others are ignored.
		/// </summary>
		public virtual TBuilder MergeFrom(IMessageLite other)
		{
			return ThisBuilder;
		}

		public TMessage Build()
		{
			if (!IsInitialized)
			{
				throw InvalidProtocolBufferException.Uninitialized();
			}
			return BuildPartial();
		}

		public TMessage BuildParsed()
		{
			return Build();
		}

		public TBuilder MergeFrom(ByteString data)
		{
			return MergeFrom(data, ExtensionRegistry.Empty);
		}

		public TBuilder MergeFrom(ByteString data, ExtensionRegistry extensionRegistry)
		{
			return MergeFrom(data.Bytes, extensionRegistry);
		}

		public TBuilder MergeFrom(byte[] data)
		{
			return MergeFrom(data, ExtensionRegistry.Empty);
		}

		public TBuilder MergeFrom(byte[] data, ExtensionRegistry extensionRegistry)
		{
			return MergeFrom(CodedInputStream.CreateInstance(data), extensionRegistry);
		}

		public TBuilder MergeFrom(Stream input)
		{
			return MergeFrom(input, ExtensionRegistry.Empty);
		}

		public TBuilder MergeFrom(Stream input, ExtensionRegistry extensionRegistry)
		{
			return MergeFrom(CodedInputStream.CreateInstance(input), extensionRegistry);
		}

		public TBuilder MergeDelimitedFrom(Stream input)
		{
			return MergeDelimitedFrom(input, ExtensionRegistry.Empty);
		}

		/// <summary>
		/// Reads a varint length and then exactly that many bytes as one message.
		/// </summary>
		public TBuilder MergeDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
		{
			byte[] data = new byte[CodedInputStream.ReadRawVarint32(input)];
			int read = 0;
			while (read < data.Length)
			{
				int n = input.Read(data, read, data.Length - read);
				if (n <= 0)
				{
					throw InvalidProtocolBufferException.TruncatedMessage();
				}
				read += n;
			}
			return MergeFrom(data, extensionRegistry);
		}

		protected virtual bool ParseUnknownField(ICodedInputStream input, ExtensionRegistry extensionRegistry, uint tag, string fieldName)
		{
			return input.SkipField();
		}

		IMessageLite IBuilderLite.WeakBuild()
		{
			return Build();
		}

		IMessageLite IBuilderLite.WeakBuildPartial()
		{
			return BuildPartial();
		}

		IBuilderLite IBuilderLite.WeakClear()
		{
			return Clear();
		}

		IBuilderLite IBuilderLite.WeakMergeFrom(ByteString data)
		{
			return MergeFrom(data);
		}

		IBuilderLite IBuilderLite.WeakMergeFrom(ICodedInputStream input, ExtensionRegistry registry)
		{
			return MergeFrom(input, registry);
		}
	}
}
