using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Launcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class LauncherConfiguration {
    #region Static variables
    internal static readonly object Descriptor;
    static LauncherConfiguration() {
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
    private static readonly string[] _configurationFieldNames = new string[] { "audio_settings", "directory_pair", "session_name", "session_tag", "video_settings" };
    private static readonly uint[] _configurationFieldTags = new uint[] { 18, 26, 34, 42, 10 };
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
      public sealed partial class video_settings_type : pb::GeneratedMessageLite<video_settings_type, video_settings_type.Builder> {
        private video_settings_type() { }
        private static readonly video_settings_type defaultInstance = new video_settings_type().MakeReadOnly();
        private static readonly string[] _videoSettingsTypeFieldNames = new string[] { "aspect_ratio", "color_coding", "fielded", "frame_rate", "xres", "yres" };
        private static readonly uint[] _videoSettingsTypeFieldTags = new uint[] { 37, 40, 16, 26, 48, 8 };
        public static video_settings_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override video_settings_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override video_settings_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          public enum e_color_coding {
            YCbCr = 0,
            YCbCr601 = 1,
            YCbCr709 = 2,
            RA_VIDEO_CODING_YUV422 = 3,
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class rational_type : pb::GeneratedMessageLite<rational_type, rational_type.Builder> {
            private rational_type() { }
            private static readonly rational_type defaultInstance = new rational_type().MakeReadOnly();
            private static readonly string[] _rationalTypeFieldNames = new string[] { "d", "n" };
            private static readonly uint[] _rationalTypeFieldTags = new uint[] { 16, 8 };
            public static rational_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override rational_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override rational_type ThisMessage {
              get { return this; }
            }

            public const int NFieldNumber = 1;
            private bool hasN;
            private int n_ = 0;
            public bool HasN {
              get { return hasN; }
            }
            public int N {
              get { return n_; }
            }

            public const int DFieldNumber = 2;
            private bool hasD;
            private int d_ = 1;
            public bool HasD {
              get { return hasD; }
            }
            public int D {
              get { return d_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _rationalTypeFieldNames;
              if (hasN) {
                output.WriteInt32(1, field_names[1], N);
              }
              if (hasD) {
                output.WriteInt32(2, field_names[0], D);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasN) {
                  size += pb::CodedOutputStream.ComputeInt32Size(1, N);
                }
                if (hasD) {
                  size += pb::CodedOutputStream.ComputeInt32Size(2, D);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasN) hash ^= n_.GetHashCode();
              if (hasD) hash ^= d_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              rational_type other = obj as rational_type;
              if (other == null) return false;
              if (hasN != other.hasN || (hasN && !n_.Equals(other.n_))) return false;
              if (hasD != other.hasD || (hasD && !d_.Equals(other.d_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("n", hasN, n_, writer);
              PrintField("d", hasD, d_, writer);
            }

            public static rational_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static rational_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private rational_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(rational_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<rational_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(rational_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private rational_type result;

              private rational_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  rational_type original = result;
                  result = new rational_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override rational_type MessageBeingBuilt {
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

              public override rational_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.DefaultInstance; }
              }

              public override rational_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is rational_type) {
                  return MergeFrom((rational_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(rational_type other) {
                if (other == global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasN) {
                  N = other.N;
                }
                if (other.HasD) {
                  D = other.D;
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
                    int field_ordinal = global::System.Array.BinarySearch(_rationalTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _rationalTypeFieldTags[field_ordinal];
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
                      result.hasN = input.ReadInt32(ref result.n_);
                      break;
                    }
                    case 16: {
                      result.hasD = input.ReadInt32(ref result.d_);
                      break;
                    }
                  }
                }
                return this;
              }

              public bool HasN {
                get { return result.hasN; }
              }
              public int N {
                get { return result.N; }
                set { SetN(value); }
              }
              public Builder SetN(int value) {
                PrepareBuilder();
                result.hasN = true;
                result.n_ = value;
                return this;
              }
              public Builder ClearN() {
                PrepareBuilder();
                result.hasN = false;
                result.n_ = 0;
                return this;
              }

              public bool HasD {
                get { return result.hasD; }
              }
              public int D {
                get { return result.D; }
                set { SetD(value); }
              }
              public Builder SetD(int value) {
                PrepareBuilder();
                result.hasD = true;
                result.d_ = value;
                return this;
              }
              public Builder ClearD() {
                PrepareBuilder();
                result.hasD = false;
                result.d_ = 1;
                return this;
              }

            }
            static rational_type() {
              object.ReferenceEquals(global::FrameWork.Data.Launcher.LauncherConfiguration.Descriptor, null);
            }
          }

        }
        #endregion

        public const int YresFieldNumber = 1;
        private bool hasYres;
        private int yres_ = 0;
        public bool HasYres {
          get { return hasYres; }
        }
        public int Yres {
          get { return yres_; }
        }

        public const int FieldedFieldNumber = 2;
        private bool hasFielded;
        private bool fielded_ = false;
        public bool HasFielded {
          get { return hasFielded; }
        }
        public bool Fielded {
          get { return fielded_; }
        }

        public const int FrameRateFieldNumber = 3;
        private bool hasFrameRate;
        private global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type frameRate_;
        public bool HasFrameRate {
          get { return hasFrameRate; }
        }
        public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type FrameRate {
          get { return frameRate_ ?? global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.DefaultInstance; }
        }

        public const int AspectRatioFieldNumber = 4;
        private bool hasAspectRatio;
        private float aspectRatio_ = 0F;
        public bool HasAspectRatio {
          get { return hasAspectRatio; }
        }
        public float AspectRatio {
          get { return aspectRatio_; }
        }

        public const int ColorCodingFieldNumber = 5;
        private bool hasColorCoding;
        private global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding colorCoding_ = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding.YCbCr;
        public bool HasColorCoding {
          get { return hasColorCoding; }
        }
        public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding ColorCoding {
          get { return colorCoding_; }
        }

        public const int XresFieldNumber = 6;
        private bool hasXres;
        private int xres_ = 0;
        public bool HasXres {
          get { return hasXres; }
        }
        public int Xres {
          get { return xres_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _videoSettingsTypeFieldNames;
          if (hasYres) {
            output.WriteInt32(1, field_names[5], Yres);
          }
          if (hasFielded) {
            output.WriteBool(2, field_names[2], Fielded);
          }
          if (hasFrameRate) {
            output.WriteMessage(3, field_names[3], FrameRate);
          }
          if (hasAspectRatio) {
            output.WriteFloat(4, field_names[0], AspectRatio);
          }
          if (hasColorCoding) {
            output.WriteEnum(5, field_names[1], (int) ColorCoding, ColorCoding);
          }
          if (hasXres) {
            output.WriteInt32(6, field_names[4], Xres);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasYres) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, Yres);
            }
            if (hasFielded) {
              size += pb::CodedOutputStream.ComputeBoolSize(2, Fielded);
            }
            if (hasFrameRate) {
              size += pb::CodedOutputStream.ComputeMessageSize(3, FrameRate);
            }
            if (hasAspectRatio) {
              size += pb::CodedOutputStream.ComputeFloatSize(4, AspectRatio);
            }
            if (hasColorCoding) {
              size += pb::CodedOutputStream.ComputeEnumSize(5, (int) ColorCoding);
            }
            if (hasXres) {
              size += pb::CodedOutputStream.ComputeInt32Size(6, Xres);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasYres) hash ^= yres_.GetHashCode();
          if (hasFielded) hash ^= fielded_.GetHashCode();
          if (hasFrameRate) hash ^= frameRate_.GetHashCode();
          if (hasAspectRatio) hash ^= aspectRatio_.GetHashCode();
          if (hasColorCoding) hash ^= colorCoding_.GetHashCode();
          if (hasXres) hash ^= xres_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          video_settings_type other = obj as video_settings_type;
          if (other == null) return false;
          if (hasYres != other.hasYres || (hasYres && !yres_.Equals(other.yres_))) return false;
          if (hasFielded != other.hasFielded || (hasFielded && !fielded_.Equals(other.fielded_))) return false;
          if (hasFrameRate != other.hasFrameRate || (hasFrameRate && !frameRate_.Equals(other.frameRate_))) return false;
          if (hasAspectRatio != other.hasAspectRatio || (hasAspectRatio && !aspectRatio_.Equals(other.aspectRatio_))) return false;
          if (hasColorCoding != other.hasColorCoding || (hasColorCoding && !colorCoding_.Equals(other.colorCoding_))) return false;
          if (hasXres != other.hasXres || (hasXres && !xres_.Equals(other.xres_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("yres", hasYres, yres_, writer);
          PrintField("fielded", hasFielded, fielded_, writer);
          PrintField("frame_rate", hasFrameRate, frameRate_, writer);
          PrintField("aspect_ratio", hasAspectRatio, aspectRatio_, writer);
          PrintField("color_coding", hasColorCoding, colorCoding_, writer);
          PrintField("xres", hasXres, xres_, writer);
        }

        public static video_settings_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static video_settings_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private video_settings_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(video_settings_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<video_settings_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(video_settings_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private video_settings_type result;

          private video_settings_type PrepareBuilder() {
            if (resultIsReadOnly) {
              video_settings_type original = result;
              result = new video_settings_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override video_settings_type MessageBeingBuilt {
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

          public override video_settings_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.DefaultInstance; }
          }

          public override video_settings_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is video_settings_type) {
              return MergeFrom((video_settings_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(video_settings_type other) {
            if (other == global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasYres) {
              Yres = other.Yres;
            }
            if (other.HasFielded) {
              Fielded = other.Fielded;
            }
            if (other.HasFrameRate) {
              MergeFrameRate(other.FrameRate);
            }
            if (other.HasAspectRatio) {
              AspectRatio = other.AspectRatio;
            }
            if (other.HasColorCoding) {
              ColorCoding = other.ColorCoding;
            }
            if (other.HasXres) {
              Xres = other.Xres;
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
                int field_ordinal = global::System.Array.BinarySearch(_videoSettingsTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _videoSettingsTypeFieldTags[field_ordinal];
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
                  result.hasYres = input.ReadInt32(ref result.yres_);
                  break;
                }
                case 16: {
                  result.hasFielded = input.ReadBool(ref result.fielded_);
                  break;
                }
                case 26: {
                  global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.Builder subBuilder = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.CreateBuilder();
                  if (result.hasFrameRate) {
                    subBuilder.MergeFrom(FrameRate);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  FrameRate = subBuilder.BuildPartial();
                  break;
                }
                case 37: {
                  result.hasAspectRatio = input.ReadFloat(ref result.aspectRatio_);
                  break;
                }
                case 40: {
                  object unknown;
                  if(input.ReadEnum(ref result.colorCoding_, out unknown)) {
                    result.hasColorCoding = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 48: {
                  result.hasXres = input.ReadInt32(ref result.xres_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasYres {
            get { return result.hasYres; }
          }
          public int Yres {
            get { return result.Yres; }
            set { SetYres(value); }
          }
          public Builder SetYres(int value) {
            PrepareBuilder();
            result.hasYres = true;
            result.yres_ = value;
            return this;
          }
          public Builder ClearYres() {
            PrepareBuilder();
            result.hasYres = false;
            result.yres_ = 0;
            return this;
          }

          public bool HasFielded {
            get { return result.hasFielded; }
          }
          public bool Fielded {
            get { return result.Fielded; }
            set { SetFielded(value); }
          }
          public Builder SetFielded(bool value) {
            PrepareBuilder();
            result.hasFielded = true;
            result.fielded_ = value;
            return this;
          }
          public Builder ClearFielded() {
            PrepareBuilder();
            result.hasFielded = false;
            result.fielded_ = false;
            return this;
          }

          public bool HasFrameRate {
            get { return result.hasFrameRate; }
          }
          public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type FrameRate {
            get { return result.FrameRate; }
            set { SetFrameRate(value); }
          }
          public Builder SetFrameRate(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasFrameRate = true;
            result.frameRate_ = value;
            return this;
          }
          public Builder SetFrameRate(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasFrameRate = true;
            result.frameRate_ = builderForValue.Build();
            return this;
          }
          public Builder MergeFrameRate(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasFrameRate &&
              result.frameRate_ != global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.DefaultInstance) {
                result.frameRate_ = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.rational_type.CreateBuilder(result.frameRate_).MergeFrom(value).BuildPartial();
            } else {
              result.frameRate_ = value;
            }
            result.hasFrameRate = true;
            return this;
          }
          public Builder ClearFrameRate() {
            PrepareBuilder();
            result.hasFrameRate = false;
            result.frameRate_ = null;
            return this;
          }

          public bool HasAspectRatio {
            get { return result.hasAspectRatio; }
          }
          public float AspectRatio {
            get { return result.AspectRatio; }
            set { SetAspectRatio(value); }
          }
          public Builder SetAspectRatio(float value) {
            PrepareBuilder();
            result.hasAspectRatio = true;
            result.aspectRatio_ = value;
            return this;
          }
          public Builder ClearAspectRatio() {
            PrepareBuilder();
            result.hasAspectRatio = false;
            result.aspectRatio_ = 0F;
            return this;
          }

          public bool HasColorCoding {
            get { return result.hasColorCoding; }
          }
          public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding ColorCoding {
            get { return result.ColorCoding; }
            set { SetColorCoding(value); }
          }
          public Builder SetColorCoding(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding value) {
            PrepareBuilder();
            result.hasColorCoding = true;
            result.colorCoding_ = value;
            return this;
          }
          public Builder ClearColorCoding() {
            PrepareBuilder();
            result.hasColorCoding = false;
            result.colorCoding_ = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Types.e_color_coding.YCbCr;
            return this;
          }

          public bool HasXres {
            get { return result.hasXres; }
          }
          public int Xres {
            get { return result.Xres; }
            set { SetXres(value); }
          }
          public Builder SetXres(int value) {
            PrepareBuilder();
            result.hasXres = true;
            result.xres_ = value;
            return this;
          }
          public Builder ClearXres() {
            PrepareBuilder();
            result.hasXres = false;
            result.xres_ = 0;
            return this;
          }

        }
        static video_settings_type() {
          object.ReferenceEquals(global::FrameWork.Data.Launcher.LauncherConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class audio_settings_type : pb::GeneratedMessageLite<audio_settings_type, audio_settings_type.Builder> {
        private audio_settings_type() { }
        private static readonly audio_settings_type defaultInstance = new audio_settings_type().MakeReadOnly();
        private static readonly string[] _audioSettingsTypeFieldNames = new string[] { "no_channels", "sample_rate" };
        private static readonly uint[] _audioSettingsTypeFieldTags = new uint[] { 8, 16 };
        public static audio_settings_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override audio_settings_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override audio_settings_type ThisMessage {
          get { return this; }
        }

        public const int NoChannelsFieldNumber = 1;
        private bool hasNoChannels;
        private int noChannels_ = 0;
        public bool HasNoChannels {
          get { return hasNoChannels; }
        }
        public int NoChannels {
          get { return noChannels_; }
        }

        public const int SampleRateFieldNumber = 2;
        private bool hasSampleRate;
        private int sampleRate_ = 0;
        public bool HasSampleRate {
          get { return hasSampleRate; }
        }
        public int SampleRate {
          get { return sampleRate_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _audioSettingsTypeFieldNames;
          if (hasNoChannels) {
            output.WriteInt32(1, field_names[0], NoChannels);
          }
          if (hasSampleRate) {
            output.WriteInt32(2, field_names[1], SampleRate);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasNoChannels) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, NoChannels);
            }
            if (hasSampleRate) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, SampleRate);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasNoChannels) hash ^= noChannels_.GetHashCode();
          if (hasSampleRate) hash ^= sampleRate_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          audio_settings_type other = obj as audio_settings_type;
          if (other == null) return false;
          if (hasNoChannels != other.hasNoChannels || (hasNoChannels && !noChannels_.Equals(other.noChannels_))) return false;
          if (hasSampleRate != other.hasSampleRate || (hasSampleRate && !sampleRate_.Equals(other.sampleRate_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("no_channels", hasNoChannels, noChannels_, writer);
          PrintField("sample_rate", hasSampleRate, sampleRate_, writer);
        }

        public static audio_settings_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static audio_settings_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private audio_settings_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(audio_settings_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<audio_settings_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(audio_settings_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private audio_settings_type result;

          private audio_settings_type PrepareBuilder() {
            if (resultIsReadOnly) {
              audio_settings_type original = result;
              result = new audio_settings_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override audio_settings_type MessageBeingBuilt {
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

          public override audio_settings_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.DefaultInstance; }
          }

          public override audio_settings_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is audio_settings_type) {
              return MergeFrom((audio_settings_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(audio_settings_type other) {
            if (other == global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasNoChannels) {
              NoChannels = other.NoChannels;
            }
            if (other.HasSampleRate) {
              SampleRate = other.SampleRate;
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
                int field_ordinal = global::System.Array.BinarySearch(_audioSettingsTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _audioSettingsTypeFieldTags[field_ordinal];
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
                  result.hasNoChannels = input.ReadInt32(ref result.noChannels_);
                  break;
                }
                case 16: {
                  result.hasSampleRate = input.ReadInt32(ref result.sampleRate_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasNoChannels {
            get { return result.hasNoChannels; }
          }
          public int NoChannels {
            get { return result.NoChannels; }
            set { SetNoChannels(value); }
          }
          public Builder SetNoChannels(int value) {
            PrepareBuilder();
            result.hasNoChannels = true;
            result.noChannels_ = value;
            return this;
          }
          public Builder ClearNoChannels() {
            PrepareBuilder();
            result.hasNoChannels = false;
            result.noChannels_ = 0;
            return this;
          }

          public bool HasSampleRate {
            get { return result.hasSampleRate; }
          }
          public int SampleRate {
            get { return result.SampleRate; }
            set { SetSampleRate(value); }
          }
          public Builder SetSampleRate(int value) {
            PrepareBuilder();
            result.hasSampleRate = true;
            result.sampleRate_ = value;
            return this;
          }
          public Builder ClearSampleRate() {
            PrepareBuilder();
            result.hasSampleRate = false;
            result.sampleRate_ = 0;
            return this;
          }

        }
        static audio_settings_type() {
          object.ReferenceEquals(global::FrameWork.Data.Launcher.LauncherConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class directory_pair_type : pb::GeneratedMessageLite<directory_pair_type, directory_pair_type.Builder> {
        private directory_pair_type() { }
        private static readonly directory_pair_type defaultInstance = new directory_pair_type().MakeReadOnly();
        private static readonly string[] _directoryPairTypeFieldNames = new string[] { "paths", "tag" };
        private static readonly uint[] _directoryPairTypeFieldTags = new uint[] { 18, 10 };
        public static directory_pair_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override directory_pair_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override directory_pair_type ThisMessage {
          get { return this; }
        }

        public const int TagFieldNumber = 1;
        private bool hasTag;
        private string tag_ = "";
        public bool HasTag {
          get { return hasTag; }
        }
        public string Tag {
          get { return tag_; }
        }

        public const int PathsFieldNumber = 2;
        private pbc::PopsicleList<string> paths_ = new pbc::PopsicleList<string>();
        public scg::IList<string> PathsList {
          get { return paths_; }
        }
        public int PathsCount {
          get { return paths_.Count; }
        }
        public string GetPaths(int index) {
          return paths_[index];
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _directoryPairTypeFieldNames;
          if (hasTag) {
            output.WriteString(1, field_names[1], Tag);
          }
          if (paths_.Count > 0) {
            output.WriteStringArray(2, field_names[0], paths_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasTag) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Tag);
            }
            {
              int dataSize = 0;
              foreach (string element in PathsList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * paths_.Count;
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasTag) hash ^= tag_.GetHashCode();
          foreach(string i in paths_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          directory_pair_type other = obj as directory_pair_type;
          if (other == null) return false;
          if (hasTag != other.hasTag || (hasTag && !tag_.Equals(other.tag_))) return false;
          if(paths_.Count != other.paths_.Count) return false;
          for(int ix=0; ix < paths_.Count; ix++)
            if(!paths_[ix].Equals(other.paths_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("tag", hasTag, tag_, writer);
          PrintField("paths", paths_, writer);
        }

        public static directory_pair_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static directory_pair_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private directory_pair_type MakeReadOnly() {
          paths_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(directory_pair_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<directory_pair_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(directory_pair_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private directory_pair_type result;

          private directory_pair_type PrepareBuilder() {
            if (resultIsReadOnly) {
              directory_pair_type original = result;
              result = new directory_pair_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override directory_pair_type MessageBeingBuilt {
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

          public override directory_pair_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type.DefaultInstance; }
          }

          public override directory_pair_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is directory_pair_type) {
              return MergeFrom((directory_pair_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(directory_pair_type other) {
            if (other == global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasTag) {
              Tag = other.Tag;
            }
            if (other.paths_.Count != 0) {
              result.paths_.Add(other.paths_);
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
                int field_ordinal = global::System.Array.BinarySearch(_directoryPairTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _directoryPairTypeFieldTags[field_ordinal];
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
                  result.hasTag = input.ReadString(ref result.tag_);
                  break;
                }
                case 18: {
                  input.ReadStringArray(tag, field_name, result.paths_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasTag {
            get { return result.hasTag; }
          }
          public string Tag {
            get { return result.Tag; }
            set { SetTag(value); }
          }
          public Builder SetTag(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasTag = true;
            result.tag_ = value;
            return this;
          }
          public Builder ClearTag() {
            PrepareBuilder();
            result.hasTag = false;
            result.tag_ = "";
            return this;
          }

          public pbc::IPopsicleList<string> PathsList {
            get { return PrepareBuilder().paths_; }
          }
          public int PathsCount {
            get { return result.PathsCount; }
          }
          public string GetPaths(int index) {
            return result.GetPaths(index);
          }
          public Builder SetPaths(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.paths_[index] = value;
            return this;
          }
          public Builder AddPaths(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.paths_.Add(value);
            return this;
          }
          public Builder ClearPaths() {
            PrepareBuilder();
            result.paths_.Clear();
            return this;
          }

        }
        static directory_pair_type() {
          object.ReferenceEquals(global::FrameWork.Data.Launcher.LauncherConfiguration.Descriptor, null);
        }
      }

    }
    #endregion

    public const int VideoSettingsFieldNumber = 1;
    private bool hasVideoSettings;
    private global::FrameWork.Data.Launcher.configuration.Types.video_settings_type videoSettings_;
    public bool HasVideoSettings {
      get { return hasVideoSettings; }
    }
    public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type VideoSettings {
      get { return videoSettings_ ?? global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.DefaultInstance; }
    }

    public const int AudioSettingsFieldNumber = 2;
    private bool hasAudioSettings;
    private global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type audioSettings_;
    public bool HasAudioSettings {
      get { return hasAudioSettings; }
    }
    public global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type AudioSettings {
      get { return audioSettings_ ?? global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.DefaultInstance; }
    }

    public const int DirectoryPairFieldNumber = 3;
    private pbc::PopsicleList<global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type> directoryPair_ = new pbc::PopsicleList<global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type>();
    public scg::IList<global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type> DirectoryPairList {
      get { return directoryPair_; }
    }
    public int DirectoryPairCount {
      get { return directoryPair_.Count; }
    }
    public global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type GetDirectoryPair(int index) {
      return directoryPair_[index];
    }

    public const int SessionNameFieldNumber = 4;
    private bool hasSessionName;
    private string sessionName_ = "";
    public bool HasSessionName {
      get { return hasSessionName; }
    }
    public string SessionName {
      get { return sessionName_; }
    }

    public const int SessionTagFieldNumber = 5;
    private bool hasSessionTag;
    private string sessionTag_ = "";
    public bool HasSessionTag {
      get { return hasSessionTag; }
    }
    public string SessionTag {
      get { return sessionTag_; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (hasVideoSettings) {
        output.WriteMessage(1, field_names[4], VideoSettings);
      }
      if (hasAudioSettings) {
        output.WriteMessage(2, field_names[0], AudioSettings);
      }
      if (directoryPair_.Count > 0) {
        output.WriteMessageArray(3, field_names[1], directoryPair_);
      }
      if (hasSessionName) {
        output.WriteString(4, field_names[2], SessionName);
      }
      if (hasSessionTag) {
        output.WriteString(5, field_names[3], SessionTag);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (hasVideoSettings) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, VideoSettings);
        }
        if (hasAudioSettings) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, AudioSettings);
        }
        foreach (global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type element in DirectoryPairList) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
        if (hasSessionName) {
          size += pb::CodedOutputStream.ComputeStringSize(4, SessionName);
        }
        if (hasSessionTag) {
          size += pb::CodedOutputStream.ComputeStringSize(5, SessionTag);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      if (hasVideoSettings) hash ^= videoSettings_.GetHashCode();
      if (hasAudioSettings) hash ^= audioSettings_.GetHashCode();
      foreach(global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type i in directoryPair_)
        hash ^= i.GetHashCode();
      if (hasSessionName) hash ^= sessionName_.GetHashCode();
      if (hasSessionTag) hash ^= sessionTag_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if (hasVideoSettings != other.hasVideoSettings || (hasVideoSettings && !videoSettings_.Equals(other.videoSettings_))) return false;
      if (hasAudioSettings != other.hasAudioSettings || (hasAudioSettings && !audioSettings_.Equals(other.audioSettings_))) return false;
      if(directoryPair_.Count != other.directoryPair_.Count) return false;
      for(int ix=0; ix < directoryPair_.Count; ix++)
        if(!directoryPair_[ix].Equals(other.directoryPair_[ix])) return false;
      if (hasSessionName != other.hasSessionName || (hasSessionName && !sessionName_.Equals(other.sessionName_))) return false;
      if (hasSessionTag != other.hasSessionTag || (hasSessionTag && !sessionTag_.Equals(other.sessionTag_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("video_settings", hasVideoSettings, videoSettings_, writer);
      PrintField("audio_settings", hasAudioSettings, audioSettings_, writer);
      PrintField("directory_pair", directoryPair_, writer);
      PrintField("session_name", hasSessionName, sessionName_, writer);
      PrintField("session_tag", hasSessionTag, sessionTag_, writer);
    }

    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private configuration MakeReadOnly() {
      directoryPair_.MakeReadOnly();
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
        get { return global::FrameWork.Data.Launcher.configuration.DefaultInstance; }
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
        if (other == global::FrameWork.Data.Launcher.configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.HasVideoSettings) {
          MergeVideoSettings(other.VideoSettings);
        }
        if (other.HasAudioSettings) {
          MergeAudioSettings(other.AudioSettings);
        }
        if (other.directoryPair_.Count != 0) {
          result.directoryPair_.Add(other.directoryPair_);
        }
        if (other.HasSessionName) {
          SessionName = other.SessionName;
        }
        if (other.HasSessionTag) {
          SessionTag = other.SessionTag;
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
              global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Builder subBuilder = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.CreateBuilder();
              if (result.hasVideoSettings) {
                subBuilder.MergeFrom(VideoSettings);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              VideoSettings = subBuilder.BuildPartial();
              break;
            }
            case 18: {
              global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.Builder subBuilder = global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.CreateBuilder();
              if (result.hasAudioSettings) {
                subBuilder.MergeFrom(AudioSettings);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              AudioSettings = subBuilder.BuildPartial();
              break;
            }
            case 26: {
              input.ReadMessageArray(tag, field_name, result.directoryPair_, global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 34: {
              result.hasSessionName = input.ReadString(ref result.sessionName_);
              break;
            }
            case 42: {
              result.hasSessionTag = input.ReadString(ref result.sessionTag_);
              break;
            }
          }
        }
        return this;
      }

      public bool HasVideoSettings {
        get { return result.hasVideoSettings; }
      }
      public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type VideoSettings {
        get { return result.VideoSettings; }
        set { SetVideoSettings(value); }
      }
      public Builder SetVideoSettings(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasVideoSettings = true;
        result.videoSettings_ = value;
        return this;
      }
      public Builder SetVideoSettings(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasVideoSettings = true;
        result.videoSettings_ = builderForValue.Build();
        return this;
      }
      public Builder MergeVideoSettings(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasVideoSettings &&
          result.videoSettings_ != global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.DefaultInstance) {
            result.videoSettings_ = global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.CreateBuilder(result.videoSettings_).MergeFrom(value).BuildPartial();
        } else {
          result.videoSettings_ = value;
        }
        result.hasVideoSettings = true;
        return this;
      }
      public Builder ClearVideoSettings() {
        PrepareBuilder();
        result.hasVideoSettings = false;
        result.videoSettings_ = null;
        return this;
      }

      public bool HasAudioSettings {
        get { return result.hasAudioSettings; }
      }
      public global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type AudioSettings {
        get { return result.AudioSettings; }
        set { SetAudioSettings(value); }
      }
      public Builder SetAudioSettings(global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasAudioSettings = true;
        result.audioSettings_ = value;
        return this;
      }
      public Builder SetAudioSettings(global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasAudioSettings = true;
        result.audioSettings_ = builderForValue.Build();
        return this;
      }
      public Builder MergeAudioSettings(global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasAudioSettings &&
          result.audioSettings_ != global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.DefaultInstance) {
            result.audioSettings_ = global::FrameWork.Data.Launcher.configuration.Types.audio_settings_type.CreateBuilder(result.audioSettings_).MergeFrom(value).BuildPartial();
        } else {
          result.audioSettings_ = value;
        }
        result.hasAudioSettings = true;
        return this;
      }
      public Builder ClearAudioSettings() {
        PrepareBuilder();
        result.hasAudioSettings = false;
        result.audioSettings_ = null;
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type> DirectoryPairList {
        get { return PrepareBuilder().directoryPair_; }
      }
      public int DirectoryPairCount {
        get { return result.DirectoryPairCount; }
      }
      public global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type GetDirectoryPair(int index) {
        return result.GetDirectoryPair(index);
      }
      public Builder SetDirectoryPair(int index, global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.directoryPair_[index] = value;
        return this;
      }
      public Builder SetDirectoryPair(int index, global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.directoryPair_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddDirectoryPair(global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.directoryPair_.Add(value);
        return this;
      }
      public Builder AddDirectoryPair(global::FrameWork.Data.Launcher.configuration.Types.directory_pair_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.directoryPair_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearDirectoryPair() {
        PrepareBuilder();
        result.directoryPair_.Clear();
        return this;
      }

      public bool HasSessionName {
        get { return result.hasSessionName; }
      }
      public string SessionName {
        get { return result.SessionName; }
        set { SetSessionName(value); }
      }
      public Builder SetSessionName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasSessionName = true;
        result.sessionName_ = value;
        return this;
      }
      public Builder ClearSessionName() {
        PrepareBuilder();
        result.hasSessionName = false;
        result.sessionName_ = "";
        return this;
      }

      public bool HasSessionTag {
        get { return result.hasSessionTag; }
      }
      public string SessionTag {
        get { return result.SessionTag; }
        set { SetSessionTag(value); }
      }
      public Builder SetSessionTag(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasSessionTag = true;
        result.sessionTag_ = value;
        return this;
      }
      public Builder ClearSessionTag() {
        PrepareBuilder();
        result.hasSessionTag = false;
        result.sessionTag_ = "";
        return this;
      }

    }
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.Launcher.LauncherConfiguration.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
