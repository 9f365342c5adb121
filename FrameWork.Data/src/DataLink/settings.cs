using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.DataLink {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class DataLinkSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static DataLinkSettings() {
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
  public sealed partial class settings : pb::GeneratedMessageLite<settings, settings.Builder> {
    private settings() { }
    private static readonly settings defaultInstance = new settings().MakeReadOnly();
    private static readonly string[] _settingsFieldNames = new string[] { "database" };
    private static readonly uint[] _settingsFieldTags = new uint[] { 10 };
    public static settings DefaultInstance {
      get { return defaultInstance; }
    }

    public override settings DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override settings ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class key_value_type : pb::GeneratedMessageLite<key_value_type, key_value_type.Builder> {
        private key_value_type() { }
        private static readonly key_value_type defaultInstance = new key_value_type().MakeReadOnly();
        private static readonly string[] _keyValueTypeFieldNames = new string[] { "key", "value" };
        private static readonly uint[] _keyValueTypeFieldTags = new uint[] { 10, 18 };
        public static key_value_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override key_value_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override key_value_type ThisMessage {
          get { return this; }
        }

        public const int KeyFieldNumber = 1;
        private bool hasKey;
        private string key_ = "";
        public bool HasKey {
          get { return hasKey; }
        }
        public string Key {
          get { return key_; }
        }

        public const int ValueFieldNumber = 2;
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
          string[] field_names = _keyValueTypeFieldNames;
          if (hasKey) {
            output.WriteString(1, field_names[0], Key);
          }
          if (hasValue) {
            output.WriteString(2, field_names[1], Value);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasKey) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Key);
            }
            if (hasValue) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Value);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasKey) hash ^= key_.GetHashCode();
          if (hasValue) hash ^= value_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          key_value_type other = obj as key_value_type;
          if (other == null) return false;
          if (hasKey != other.hasKey || (hasKey && !key_.Equals(other.key_))) return false;
          if (hasValue != other.hasValue || (hasValue && !value_.Equals(other.value_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("key", hasKey, key_, writer);
          PrintField("value", hasValue, value_, writer);
        }

        public static key_value_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static key_value_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private key_value_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(key_value_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<key_value_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(key_value_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private key_value_type result;

          private key_value_type PrepareBuilder() {
            if (resultIsReadOnly) {
              key_value_type original = result;
              result = new key_value_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override key_value_type MessageBeingBuilt {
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

          public override key_value_type DefaultInstanceForType {
            get { return global::FrameWork.Data.DataLink.settings.Types.key_value_type.DefaultInstance; }
          }

          public override key_value_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is key_value_type) {
              return MergeFrom((key_value_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(key_value_type other) {
            if (other == global::FrameWork.Data.DataLink.settings.Types.key_value_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasKey) {
              Key = other.Key;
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
                int field_ordinal = global::System.Array.BinarySearch(_keyValueTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _keyValueTypeFieldTags[field_ordinal];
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
                  result.hasKey = input.ReadString(ref result.key_);
                  break;
                }
                case 18: {
                  result.hasValue = input.ReadString(ref result.value_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasKey {
            get { return result.hasKey; }
          }
          public string Key {
            get { return result.Key; }
            set { SetKey(value); }
          }
          public Builder SetKey(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasKey = true;
            result.key_ = value;
            return this;
          }
          public Builder ClearKey() {
            PrepareBuilder();
            result.hasKey = false;
            result.key_ = "";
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
        static key_value_type() {
          object.ReferenceEquals(global::FrameWork.Data.DataLink.DataLinkSettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int DatabaseFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.DataLink.settings.Types.key_value_type> database_ = new pbc::PopsicleList<global::FrameWork.Data.DataLink.settings.Types.key_value_type>();
    public scg::IList<global::FrameWork.Data.DataLink.settings.Types.key_value_type> DatabaseList {
      get { return database_; }
    }
    public int DatabaseCount {
      get { return database_.Count; }
    }
    public global::FrameWork.Data.DataLink.settings.Types.key_value_type GetDatabase(int index) {
      return database_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _settingsFieldNames;
      if (database_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], database_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.DataLink.settings.Types.key_value_type element in DatabaseList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.DataLink.settings.Types.key_value_type i in database_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      settings other = obj as settings;
      if (other == null) return false;
      if(database_.Count != other.database_.Count) return false;
      for(int ix=0; ix < database_.Count; ix++)
        if(!database_[ix].Equals(other.database_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("database", database_, writer);
    }

    public static settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private settings MakeReadOnly() {
      database_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(settings prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<settings, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(settings cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private settings result;

      private settings PrepareBuilder() {
        if (resultIsReadOnly) {
          settings original = result;
          result = new settings();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override settings MessageBeingBuilt {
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

      public override settings DefaultInstanceForType {
        get { return global::FrameWork.Data.DataLink.settings.DefaultInstance; }
      }

      public override settings BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is settings) {
          return MergeFrom((settings) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(settings other) {
        if (other == global::FrameWork.Data.DataLink.settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.database_.Count != 0) {
          result.database_.Add(other.database_);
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
            int field_ordinal = global::System.Array.BinarySearch(_settingsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _settingsFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.database_, global::FrameWork.Data.DataLink.settings.Types.key_value_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.DataLink.settings.Types.key_value_type> DatabaseList {
        get { return PrepareBuilder().database_; }
      }
      public int DatabaseCount {
        get { return result.DatabaseCount; }
      }
      public global::FrameWork.Data.DataLink.settings.Types.key_value_type GetDatabase(int index) {
        return result.GetDatabase(index);
      }
      public Builder SetDatabase(int index, global::FrameWork.Data.DataLink.settings.Types.key_value_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.database_[index] = value;
        return this;
      }
      public Builder SetDatabase(int index, global::FrameWork.Data.DataLink.settings.Types.key_value_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.database_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddDatabase(global::FrameWork.Data.DataLink.settings.Types.key_value_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.database_.Add(value);
        return this;
      }
      public Builder AddDatabase(global::FrameWork.Data.DataLink.settings.Types.key_value_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.database_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearDatabase() {
        PrepareBuilder();
        result.database_.Clear();
        return this;
      }

    }
    static settings() {
      object.ReferenceEquals(global::FrameWork.Data.DataLink.DataLinkSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
