using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.WebServer.ShortcutState {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class WebServerShortcutState {
    #region Static variables
    internal static readonly object Descriptor;
    static WebServerShortcutState() {
      Descriptor = null;
    }
    #endregion
    #region Extensions
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
  }

  #endregion

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class configuration : pb::GeneratedMessageLite<configuration, configuration.Builder> {
    private configuration() { }
    private static readonly configuration defaultInstance = new configuration().MakeReadOnly();
    private static readonly string[] _configurationFieldNames = new string[] { "entries" };
    private static readonly uint[] _configurationFieldTags = new uint[] { 10 };
    public static configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override configuration ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class entry_type : pb::GeneratedMessageLite<entry_type, entry_type.Builder> {
        private entry_type() { }
        private static readonly entry_type defaultInstance = new entry_type().MakeReadOnly();
        private static readonly string[] _entryTypeFieldNames = new string[] { "name", "sender", "type", "value" };
        private static readonly uint[] _entryTypeFieldTags = new uint[] { 10, 18, 26, 34 };
        public static entry_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override entry_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override entry_type ThisMessage {
          get { return this; }
        }

        public const int NameFieldNumber = 1;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int SenderFieldNumber = 2;
        private bool hasSender;
        private string sender_ = "";
        public bool HasSender {
          get { return hasSender; }
        }
        public string Sender {
          get { return sender_; }
        }

        public const int TypeFieldNumber = 3;
        private bool hasType;
        private string type_ = "";
        public bool HasType {
          get { return hasType; }
        }
        public string Type {
          get { return type_; }
        }

        public const int ValueFieldNumber = 4;
        private bool hasValue;
        private string value_ = "";
        public bool HasValue {
          get { return hasValue; }
        }
        public string Value {
          get { return value_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _entryTypeFieldNames;
          if (hasName) {
            output.WriteString(1, field_names[0], Name);
          }
          if (hasSender) {
            output.WriteString(2, field_names[1], Sender);
          }
          if (hasType) {
            output.WriteString(3, field_names[2], Type);
          }
          if (hasValue) {
            output.WriteString(4, field_names[3], Value);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Name);
            }
            if (hasSender) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Sender);
            }
            if (hasType) {
              size += pb::CodedOutputStream.ComputeStringSize(3, Type);
            }
            if (hasValue) {
              size += pb::CodedOutputStream.ComputeStringSize(4, Value);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasSender) hash ^= sender_.GetHashCode();
          if (hasType) hash ^= type_.GetHashCode();
          if (hasValue) hash ^= value_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          entry_type other = obj as entry_type;
          if (other == null) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasSender != other.hasSender || (hasSender && !sender_.Equals(other.sender_))) return false;
          if (hasType != other.hasType || (hasType && !type_.Equals(other.type_))) return false;
          if (hasValue != other.hasValue || (hasValue && !value_.Equals(other.value_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("name", hasName, name_, writer);
          PrintField("sender", hasSender, sender_, writer);
          PrintField("type", hasType, type_, writer);
          PrintField("value", hasValue, value_, writer);
        }

        public static entry_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static entry_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private entry_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(entry_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<entry_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(entry_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private entry_type result;

          private entry_type PrepareBuilder() {
            if (resultIsReadOnly) {
              entry_type original = result;
              result = new entry_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override entry_type MessageBeingBuilt {
            get { return PrepareBuilder(); }
          }

          public override Builder Clear() {
            result = DefaultInstance;
            resultIsReadOnly = true;
            return this;
          }

          public override Builder Clone() {
            if (resultIsReadOnly) {
              return new Builder(result);
            } else {
              return new Builder().MergeFrom(result);
            }
          }

          public override entry_type DefaultInstanceForType {
            get { return global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type.DefaultInstance; }
          }

          public override entry_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is entry_type) {
              return MergeFrom((entry_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(entry_type other) {
            if (other == global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasName) {
              Name = other.Name;
            }
            if (other.HasSender) {
              Sender = other.Sender;
            }
            if (other.HasType) {
              Type = other.Type;
            }
            if (other.HasValue) {
              Value = other.Value;
            }
            return this;
          }

          public override Builder MergeFrom(pb::ICodedInputStream input) {
            return MergeFrom(input, pb::ExtensionRegistry.Empty);
          }

          public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
            PrepareBuilder();
            uint tag;
            string field_name;
            while (input.ReadTag(out tag, out field_name)) {
              if(tag == 0 && field_name != null) {
                int field_ordinal = global::System.Array.BinarySearch(_entryTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _entryTypeFieldTags[field_ordinal];
                else {
                  ParseUnknownField(input, extensionRegistry, tag, field_name);
                  continue;
                }
              }
              switch (tag) {
                case 0: {
                  throw pb::InvalidProtocolBufferException.InvalidTag();
                }
                default: {
                  if (pb::WireFormat.IsEndGroupTag(tag)) {
                    return this;
                  }
                  ParseUnknownField(input, extensionRegistry, tag, field_name);
                  break;
                }
                case 10: {
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 18: {
                  result.hasSender = input.ReadString(ref result.sender_);
                  break;
                }
                case 26: {
                  result.hasType = input.ReadString(ref result.type_);
                  break;
                }
                case 34: {
                  result.hasValue = input.ReadString(ref result.value_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasName {
            get { return result.hasName; }
          }
          public string Name {
            get { return result.Name; }
            set { SetName(value); }
          }
          public Builder SetName(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasName = true;
            result.name_ = value;
            return this;
          }
          public Builder ClearName() {
            PrepareBuilder();
            result.hasName = false;
            result.name_ = "";
            return this;
          }

          public bool HasSender {
            get { return result.hasSender; }
          }
          public string Sender {
            get { return result.Sender; }
            set { SetSender(value); }
          }
          public Builder SetSender(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasSender = true;
            result.sender_ = value;
            return this;
          }
          public Builder ClearSender() {
            PrepareBuilder();
            result.hasSender = false;
            result.sender_ = "";
            return this;
          }

          public bool HasType {
            get { return result.hasType; }
          }
          public string Type {
            get { return result.Type; }
            set { SetType(value); }
          }
          public Builder SetType(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasType = true;
            result.type_ = value;
            return this;
          }
          public Builder ClearType() {
            PrepareBuilder();
            result.hasType = false;
            result.type_ = "";
            return this;
          }

          public bool HasValue {
            get { return result.hasValue; }
          }
          public string Value {
            get { return result.Value; }
            set { SetValue(value); }
          }
          public Builder SetValue(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasValue = true;
            result.value_ = value;
            return this;
          }
          public Builder ClearValue() {
            PrepareBuilder();
            result.hasValue = false;
            result.value_ = "";
            return this;
          }

        }
        static entry_type() {
          object.ReferenceEquals(global::FrameWork.Data.WebServer.ShortcutState.WebServerShortcutState.Descriptor, null);
        }
      }

    }
    #endregion

    public const int EntriesFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type> entries_ = new pbc::PopsicleList<global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type>();
    public scg::IList<global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type> EntriesList {
      get { return entries_; }
    }
    public int EntriesCount {
      get { return entries_.Count; }
    }
    public global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type GetEntries(int index) {
      return entries_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (entries_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], entries_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type element in EntriesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type i in entries_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if(entries_.Count != other.entries_.Count) return false;
      for(int ix=0; ix < entries_.Count; ix++)
        if(!entries_[ix].Equals(other.entries_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("entries", entries_, writer);
    }

    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private configuration MakeReadOnly() {
      entries_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(configuration prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<configuration, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private configuration result;

      private configuration PrepareBuilder() {
        if (resultIsReadOnly) {
          configuration original = result;
          result = new configuration();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override configuration MessageBeingBuilt {
        get { return PrepareBuilder(); }
      }

      public override Builder Clear() {
        result = DefaultInstance;
        resultIsReadOnly = true;
        return this;
      }

      public override Builder Clone() {
        if (resultIsReadOnly) {
          return new Builder(result);
        } else {
          return new Builder().MergeFrom(result);
        }
      }

      public override configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.WebServer.ShortcutState.configuration.DefaultInstance; }
      }

      public override configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is configuration) {
          return MergeFrom((configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(configuration other) {
        if (other == global::FrameWork.Data.WebServer.ShortcutState.configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.entries_.Count != 0) {
          result.entries_.Add(other.entries_);
        }
        return this;
      }

      public override Builder MergeFrom(pb::ICodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        PrepareBuilder();
        uint tag;
        string field_name;
        while (input.ReadTag(out tag, out field_name)) {
          if(tag == 0 && field_name != null) {
            int field_ordinal = global::System.Array.BinarySearch(_configurationFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _configurationFieldTags[field_ordinal];
            else {
              ParseUnknownField(input, extensionRegistry, tag, field_name);
              continue;
            }
          }
          switch (tag) {
            case 0: {
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
            default: {
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag, field_name);
              break;
            }
            case 10: {
              input.ReadMessageArray(tag, field_name, result.entries_, global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type> EntriesList {
        get { return PrepareBuilder().entries_; }
      }
      public int EntriesCount {
        get { return result.EntriesCount; }
      }
      public global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type GetEntries(int index) {
        return result.GetEntries(index);
      }
      public Builder SetEntries(int index, global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.entries_[index] = value;
        return this;
      }
      public Builder SetEntries(int index, global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.entries_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddEntries(global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.entries_.Add(value);
        return this;
      }
      public Builder AddEntries(global::FrameWork.Data.WebServer.ShortcutState.configuration.Types.entry_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.entries_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearEntries() {
        PrepareBuilder();
        result.entries_.Clear();
        return this;
      }

    }
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.WebServer.ShortcutState.WebServerShortcutState.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
