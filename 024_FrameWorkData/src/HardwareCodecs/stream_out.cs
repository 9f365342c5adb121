using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.HardwareCodecs {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class HardwareCodecsStreamOut {
    #region Static variables
    internal static readonly object Descriptor;
    static HardwareCodecsStreamOut() {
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
  public sealed partial class stream_out : pb::GeneratedMessageLite<stream_out, stream_out.Builder> {
    private stream_out() { }
    private static readonly stream_out defaultInstance = new stream_out().MakeReadOnly();
    private static readonly string[] _streamOutFieldNames = new string[] {  };
    private static readonly uint[] _streamOutFieldTags = new uint[] {  };
    public static stream_out DefaultInstance {
      get { return defaultInstance; }
    }

    public override stream_out DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override stream_out ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class h264 : pb::GeneratedMessageLite<h264, h264.Builder> {
        private h264() { }
        private static readonly h264 defaultInstance = new h264().MakeReadOnly();
        private static readonly string[] _h264FieldNames = new string[] {  };
        private static readonly uint[] _h264FieldTags = new uint[] {  };
        public static h264 DefaultInstance {
          get { return defaultInstance; }
        }

        public override h264 DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override h264 ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class settings : pb::GeneratedMessageLite<settings, settings.Builder> {
            private settings() { }
            private static readonly settings defaultInstance = new settings().MakeReadOnly();
            private static readonly string[] _settingsFieldNames = new string[] { "codec_profile" };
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
              public enum e_codec_profile {
                codec_profile_baseline = 0,
                codec_profile_main = 1,
                codec_profile_high = 2,
                codec_profile_hevc_main = 3,
                H264_PROFILE_BASELINE = 0,
                H264_PROFILE_MAIN = 1,
                H264_PROFILE_HIGH = 2,
                HEVC_PROFILE_MAIN = 3,
              }

            }
            #endregion

            public const int CodecProfileFieldNumber = 1;
            private bool hasCodecProfile;
            private global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile codecProfile_ = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_baseline;
            public bool HasCodecProfile {
              get { return hasCodecProfile; }
            }
            public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile CodecProfile {
              get { return codecProfile_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _settingsFieldNames;
              if (hasCodecProfile) {
                output.WriteEnum(1, field_names[0], (int) CodecProfile, CodecProfile);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasCodecProfile) {
                  size += pb::CodedOutputStream.ComputeEnumSize(1, (int) CodecProfile);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasCodecProfile) hash ^= codecProfile_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              settings other = obj as settings;
              if (other == null) return false;
              if (hasCodecProfile != other.hasCodecProfile || (hasCodecProfile && !codecProfile_.Equals(other.codecProfile_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("codec_profile", hasCodecProfile, codecProfile_, writer);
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
                get { return global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.DefaultInstance; }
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
                if (other == global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasCodecProfile) {
                  CodecProfile = other.CodecProfile;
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
                      if(input.ReadEnum(ref result.codecProfile_, out unknown)) {
                        result.hasCodecProfile = true;
                      } else if(unknown is int) {
                      }
                      break;
                    }
                  }
                }
                return this;
              }

              public bool HasCodecProfile {
                get { return result.hasCodecProfile; }
              }
              public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile CodecProfile {
                get { return result.CodecProfile; }
                set { SetCodecProfile(value); }
              }
              public Builder SetCodecProfile(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile value) {
                PrepareBuilder();
                result.hasCodecProfile = true;
                result.codecProfile_ = value;
                return this;
              }
              public Builder ClearCodecProfile() {
                PrepareBuilder();
                result.hasCodecProfile = false;
                result.codecProfile_ = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.codec_profile_baseline;
                return this;
              }

            }
            static settings() {
              object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsStreamOut.Descriptor, null);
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
          string[] field_names = _h264FieldNames;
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
          h264 other = obj as h264;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
        }

        public static h264 ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static h264 ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private h264 MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(h264 prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<h264, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(h264 cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private h264 result;

          private h264 PrepareBuilder() {
            if (resultIsReadOnly) {
              h264 original = result;
              result = new h264();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override h264 MessageBeingBuilt {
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

          public override h264 DefaultInstanceForType {
            get { return global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.DefaultInstance; }
          }

          public override h264 BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is h264) {
              return MergeFrom((h264) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(h264 other) {
            if (other == global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.DefaultInstance) return this;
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
                int field_ordinal = global::System.Array.BinarySearch(_h264FieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _h264FieldTags[field_ordinal];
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
        static h264() {
          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsStreamOut.Descriptor, null);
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
      string[] field_names = _streamOutFieldNames;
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
      stream_out other = obj as stream_out;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static stream_out ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static stream_out ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private stream_out MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(stream_out prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<stream_out, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(stream_out cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private stream_out result;

      private stream_out PrepareBuilder() {
        if (resultIsReadOnly) {
          stream_out original = result;
          result = new stream_out();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override stream_out MessageBeingBuilt {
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

      public override stream_out DefaultInstanceForType {
        get { return global::FrameWork.Data.HardwareCodecs.stream_out.DefaultInstance; }
      }

      public override stream_out BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is stream_out) {
          return MergeFrom((stream_out) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(stream_out other) {
        if (other == global::FrameWork.Data.HardwareCodecs.stream_out.DefaultInstance) return this;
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
            int field_ordinal = global::System.Array.BinarySearch(_streamOutFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _streamOutFieldTags[field_ordinal];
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
    static stream_out() {
      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsStreamOut.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
