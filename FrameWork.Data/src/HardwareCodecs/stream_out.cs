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
            private static readonly string[] _settingsFieldNames = new string[] { "aspect_ratio", "average_bitrate", "codec_profile", "framerate", "max_bitrate", "xres", "yres" };
            private static readonly uint[] _settingsFieldTags = new uint[] { 45, 56, 8, 34, 48, 16, 24 };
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
                  private int d_ = 0;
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
                      get { return global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.DefaultInstance; }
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
                      if (other == global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.DefaultInstance) return this;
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
                      result.d_ = 0;
                      return this;
                    }

                  }
                  static rational_type() {
                    object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsStreamOut.Descriptor, null);
                  }
                }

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

            public const int XresFieldNumber = 2;
            private bool hasXres;
            private int xres_ = 0;
            public bool HasXres {
              get { return hasXres; }
            }
            public int Xres {
              get { return xres_; }
            }

            public const int YresFieldNumber = 3;
            private bool hasYres;
            private int yres_ = 0;
            public bool HasYres {
              get { return hasYres; }
            }
            public int Yres {
              get { return yres_; }
            }

            public const int FramerateFieldNumber = 4;
            private bool hasFramerate;
            private global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type framerate_;
            public bool HasFramerate {
              get { return hasFramerate; }
            }
            public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type Framerate {
              get { return framerate_ ?? global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.DefaultInstance; }
            }

            public const int AspectRatioFieldNumber = 5;
            private bool hasAspectRatio;
            private float aspectRatio_ = 0F;
            public bool HasAspectRatio {
              get { return hasAspectRatio; }
            }
            public float AspectRatio {
              get { return aspectRatio_; }
            }

            public const int MaxBitrateFieldNumber = 6;
            private bool hasMaxBitrate;
            private int maxBitrate_ = 0;
            public bool HasMaxBitrate {
              get { return hasMaxBitrate; }
            }
            public int MaxBitrate {
              get { return maxBitrate_; }
            }

            public const int AverageBitrateFieldNumber = 7;
            private bool hasAverageBitrate;
            private int averageBitrate_ = 0;
            public bool HasAverageBitrate {
              get { return hasAverageBitrate; }
            }
            public int AverageBitrate {
              get { return averageBitrate_; }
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
                output.WriteEnum(1, field_names[2], (int) CodecProfile, CodecProfile);
              }
              if (hasXres) {
                output.WriteInt32(2, field_names[5], Xres);
              }
              if (hasYres) {
                output.WriteInt32(3, field_names[6], Yres);
              }
              if (hasFramerate) {
                output.WriteMessage(4, field_names[3], Framerate);
              }
              if (hasAspectRatio) {
                output.WriteFloat(5, field_names[0], AspectRatio);
              }
              if (hasMaxBitrate) {
                output.WriteInt32(6, field_names[4], MaxBitrate);
              }
              if (hasAverageBitrate) {
                output.WriteInt32(7, field_names[1], AverageBitrate);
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
                if (hasXres) {
                  size += pb::CodedOutputStream.ComputeInt32Size(2, Xres);
                }
                if (hasYres) {
                  size += pb::CodedOutputStream.ComputeInt32Size(3, Yres);
                }
                if (hasFramerate) {
                  size += pb::CodedOutputStream.ComputeMessageSize(4, Framerate);
                }
                if (hasAspectRatio) {
                  size += pb::CodedOutputStream.ComputeFloatSize(5, AspectRatio);
                }
                if (hasMaxBitrate) {
                  size += pb::CodedOutputStream.ComputeInt32Size(6, MaxBitrate);
                }
                if (hasAverageBitrate) {
                  size += pb::CodedOutputStream.ComputeInt32Size(7, AverageBitrate);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasCodecProfile) hash ^= codecProfile_.GetHashCode();
              if (hasXres) hash ^= xres_.GetHashCode();
              if (hasYres) hash ^= yres_.GetHashCode();
              if (hasFramerate) hash ^= framerate_.GetHashCode();
              if (hasAspectRatio) hash ^= aspectRatio_.GetHashCode();
              if (hasMaxBitrate) hash ^= maxBitrate_.GetHashCode();
              if (hasAverageBitrate) hash ^= averageBitrate_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              settings other = obj as settings;
              if (other == null) return false;
              if (hasCodecProfile != other.hasCodecProfile || (hasCodecProfile && !codecProfile_.Equals(other.codecProfile_))) return false;
              if (hasXres != other.hasXres || (hasXres && !xres_.Equals(other.xres_))) return false;
              if (hasYres != other.hasYres || (hasYres && !yres_.Equals(other.yres_))) return false;
              if (hasFramerate != other.hasFramerate || (hasFramerate && !framerate_.Equals(other.framerate_))) return false;
              if (hasAspectRatio != other.hasAspectRatio || (hasAspectRatio && !aspectRatio_.Equals(other.aspectRatio_))) return false;
              if (hasMaxBitrate != other.hasMaxBitrate || (hasMaxBitrate && !maxBitrate_.Equals(other.maxBitrate_))) return false;
              if (hasAverageBitrate != other.hasAverageBitrate || (hasAverageBitrate && !averageBitrate_.Equals(other.averageBitrate_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("codec_profile", hasCodecProfile, codecProfile_, writer);
              PrintField("xres", hasXres, xres_, writer);
              PrintField("yres", hasYres, yres_, writer);
              PrintField("framerate", hasFramerate, framerate_, writer);
              PrintField("aspect_ratio", hasAspectRatio, aspectRatio_, writer);
              PrintField("max_bitrate", hasMaxBitrate, maxBitrate_, writer);
              PrintField("average_bitrate", hasAverageBitrate, averageBitrate_, writer);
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
                if (other.HasXres) {
                  Xres = other.Xres;
                }
                if (other.HasYres) {
                  Yres = other.Yres;
                }
                if (other.HasFramerate) {
                  MergeFramerate(other.Framerate);
                }
                if (other.HasAspectRatio) {
                  AspectRatio = other.AspectRatio;
                }
                if (other.HasMaxBitrate) {
                  MaxBitrate = other.MaxBitrate;
                }
                if (other.HasAverageBitrate) {
                  AverageBitrate = other.AverageBitrate;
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
                    case 16: {
                      result.hasXres = input.ReadInt32(ref result.xres_);
                      break;
                    }
                    case 24: {
                      result.hasYres = input.ReadInt32(ref result.yres_);
                      break;
                    }
                    case 34: {
                      global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.CreateBuilder();
                      if (result.hasFramerate) {
                        subBuilder.MergeFrom(Framerate);
                      }
                      input.ReadMessage(subBuilder, extensionRegistry);
                      Framerate = subBuilder.BuildPartial();
                      break;
                    }
                    case 45: {
                      result.hasAspectRatio = input.ReadFloat(ref result.aspectRatio_);
                      break;
                    }
                    case 48: {
                      result.hasMaxBitrate = input.ReadInt32(ref result.maxBitrate_);
                      break;
                    }
                    case 56: {
                      result.hasAverageBitrate = input.ReadInt32(ref result.averageBitrate_);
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

              public bool HasFramerate {
                get { return result.hasFramerate; }
              }
              public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type Framerate {
                get { return result.Framerate; }
                set { SetFramerate(value); }
              }
              public Builder SetFramerate(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                result.hasFramerate = true;
                result.framerate_ = value;
                return this;
              }
              public Builder SetFramerate(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                PrepareBuilder();
                result.hasFramerate = true;
                result.framerate_ = builderForValue.Build();
                return this;
              }
              public Builder MergeFramerate(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                if (result.hasFramerate &&
                  result.framerate_ != global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.DefaultInstance) {
                    result.framerate_ = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.rational_type.CreateBuilder(result.framerate_).MergeFrom(value).BuildPartial();
                } else {
                  result.framerate_ = value;
                }
                result.hasFramerate = true;
                return this;
              }
              public Builder ClearFramerate() {
                PrepareBuilder();
                result.hasFramerate = false;
                result.framerate_ = null;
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

              public bool HasMaxBitrate {
                get { return result.hasMaxBitrate; }
              }
              public int MaxBitrate {
                get { return result.MaxBitrate; }
                set { SetMaxBitrate(value); }
              }
              public Builder SetMaxBitrate(int value) {
                PrepareBuilder();
                result.hasMaxBitrate = true;
                result.maxBitrate_ = value;
                return this;
              }
              public Builder ClearMaxBitrate() {
                PrepareBuilder();
                result.hasMaxBitrate = false;
                result.maxBitrate_ = 0;
                return this;
              }

              public bool HasAverageBitrate {
                get { return result.hasAverageBitrate; }
              }
              public int AverageBitrate {
                get { return result.AverageBitrate; }
                set { SetAverageBitrate(value); }
              }
              public Builder SetAverageBitrate(int value) {
                PrepareBuilder();
                result.hasAverageBitrate = true;
                result.averageBitrate_ = value;
                return this;
              }
              public Builder ClearAverageBitrate() {
                PrepareBuilder();
                result.hasAverageBitrate = false;
                result.averageBitrate_ = 0;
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
