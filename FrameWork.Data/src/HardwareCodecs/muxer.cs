using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.HardwareCodecs {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class HardwareCodecsMuxer {
    #region Static variables
    internal static readonly object Descriptor;
    static HardwareCodecsMuxer() {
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
  public sealed partial class muxer : pb::GeneratedMessageLite<muxer, muxer.Builder> {
    private muxer() { }
    private static readonly muxer defaultInstance = new muxer().MakeReadOnly();
    private static readonly string[] _muxerFieldNames = new string[] {  };
    private static readonly uint[] _muxerFieldTags = new uint[] {  };
    public static muxer DefaultInstance {
      get { return defaultInstance; }
    }

    public override muxer DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override muxer ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class settings : pb::GeneratedMessageLite<settings, settings.Builder> {
        private settings() { }
        private static readonly settings defaultInstance = new settings().MakeReadOnly();
        private static readonly string[] _settingsFieldNames = new string[] { "format" };
        private static readonly uint[] _settingsFieldTags = new uint[] { 8 };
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
          public enum e_container_format {
            container_format_asset = 0,
            container_format_mpegts = 1,
            container_format_flv = 2,
          }

        }
        #endregion

        public const int FormatFieldNumber = 1;
        private bool hasFormat;
        private global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format format_ = global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format.container_format_asset;
        public bool HasFormat {
          get { return hasFormat; }
        }
        public global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format Format {
          get { return format_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _settingsFieldNames;
          if (hasFormat) {
            output.WriteEnum(1, field_names[0], (int) Format, Format);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasFormat) {
              size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Format);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasFormat) hash ^= format_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          settings other = obj as settings;
          if (other == null) return false;
          if (hasFormat != other.hasFormat || (hasFormat && !format_.Equals(other.format_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("format", hasFormat, format_, writer);
        }

        public static settings ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static settings ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private settings MakeReadOnly() {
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
            get { return global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.DefaultInstance; }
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
            if (other == global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasFormat) {
              Format = other.Format;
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
                case 8: {
                  object unknown;
                  if(input.ReadEnum(ref result.format_, out unknown)) {
                    result.hasFormat = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
              }
            }
            return this;
          }

          public bool HasFormat {
            get { return result.hasFormat; }
          }
          public global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format Format {
            get { return result.Format; }
            set { SetFormat(value); }
          }
          public Builder SetFormat(global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format value) {
            PrepareBuilder();
            result.hasFormat = true;
            result.format_ = value;
            return this;
          }
          public Builder ClearFormat() {
            PrepareBuilder();
            result.hasFormat = false;
            result.format_ = global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format.container_format_asset;
            return this;
          }

        }
        static settings() {
          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsMuxer.Descriptor, null);
        }
      }

    }
    #endregion

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _muxerFieldNames;
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      muxer other = obj as muxer;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static muxer ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static muxer ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private muxer MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(muxer prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<muxer, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(muxer cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private muxer result;

      private muxer PrepareBuilder() {
        if (resultIsReadOnly) {
          muxer original = result;
          result = new muxer();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override muxer MessageBeingBuilt {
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

      public override muxer DefaultInstanceForType {
        get { return global::FrameWork.Data.HardwareCodecs.muxer.DefaultInstance; }
      }

      public override muxer BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is muxer) {
          return MergeFrom((muxer) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(muxer other) {
        if (other == global::FrameWork.Data.HardwareCodecs.muxer.DefaultInstance) return this;
        PrepareBuilder();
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
            int field_ordinal = global::System.Array.BinarySearch(_muxerFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _muxerFieldTags[field_ordinal];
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
          }
        }
        return this;
      }

    }
    static muxer() {
      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsMuxer.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
