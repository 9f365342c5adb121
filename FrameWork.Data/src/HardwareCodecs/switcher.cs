using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.HardwareCodecs {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class HardwareCodecsSwitcher {
    #region Static variables
    internal static readonly object Descriptor;
    static HardwareCodecsSwitcher() {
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
  public sealed partial class switcher : pb::GeneratedMessageLite<switcher, switcher.Builder> {
    private switcher() { }
    private static readonly switcher defaultInstance = new switcher().MakeReadOnly();
    private static readonly string[] _switcherFieldNames = new string[] {  };
    private static readonly uint[] _switcherFieldTags = new uint[] {  };
    public static switcher DefaultInstance {
      get { return defaultInstance; }
    }

    public override switcher DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override switcher ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class @record : pb::GeneratedMessageLite<@record, @record.Builder> {
        private @record() { }
        private static readonly @record defaultInstance = new @record().MakeReadOnly();
        private static readonly string[] _recordFieldNames = new string[] { "outputs" };
        private static readonly uint[] _recordFieldTags = new uint[] { 10 };
        public static @record DefaultInstance {
          get { return defaultInstance; }
        }

        public override @record DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override @record ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class settings : pb::GeneratedMessageLite<settings, settings.Builder> {
            private settings() { }
            private static readonly settings defaultInstance = new settings().MakeReadOnly();
            private static readonly string[] _settingsFieldNames = new string[] {  };
            private static readonly uint[] _settingsFieldTags = new uint[] {  };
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
              public sealed partial class output_type : pb::GeneratedMessageLite<output_type, output_type.Builder> {
                private output_type() { }
                private static readonly output_type defaultInstance = new output_type().MakeReadOnly();
                private static readonly string[] _outputTypeFieldNames = new string[] { "audio_codec_settings", "audio_output_index", "audio_settings", "muxers", "video_codec_settings", "video_output_index" };
                private static readonly uint[] _outputTypeFieldTags = new uint[] { 34, 16, 42, 50, 26, 8 };
                public static output_type DefaultInstance {
                  get { return defaultInstance; }
                }

                public override output_type DefaultInstanceForType {
                  get { return DefaultInstance; }
                }

                protected override output_type ThisMessage {
                  get { return this; }
                }

                #region Nested types
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public static partial class Types {
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public sealed partial class audio_codec_settings_type : pb::GeneratedMessageLite<audio_codec_settings_type, audio_codec_settings_type.Builder> {
                      private audio_codec_settings_type() { }
                      private static readonly audio_codec_settings_type defaultInstance = new audio_codec_settings_type().MakeReadOnly();
                      private static readonly string[] _audioCodecSettingsTypeFieldNames = new string[] { "bitrate", "num_channels", "sample_rate" };
                      private static readonly uint[] _audioCodecSettingsTypeFieldTags = new uint[] { 24, 16, 8 };
                      public static audio_codec_settings_type DefaultInstance {
                        get { return defaultInstance; }
                      }

                      public override audio_codec_settings_type DefaultInstanceForType {
                        get { return DefaultInstance; }
                      }

                      protected override audio_codec_settings_type ThisMessage {
                        get { return this; }
                      }

                      public const int SampleRateFieldNumber = 1;
                      private bool hasSampleRate;
                      private int sampleRate_ = 0;
                      public bool HasSampleRate {
                        get { return hasSampleRate; }
                      }
                      public int SampleRate {
                        get { return sampleRate_; }
                      }

                      public const int NumChannelsFieldNumber = 2;
                      private bool hasNumChannels;
                      private int numChannels_ = 0;
                      public bool HasNumChannels {
                        get { return hasNumChannels; }
                      }
                      public int NumChannels {
                        get { return numChannels_; }
                      }

                      public const int BitrateFieldNumber = 3;
                      private bool hasBitrate;
                      private int bitrate_ = 0;
                      public bool HasBitrate {
                        get { return hasBitrate; }
                      }
                      public int Bitrate {
                        get { return bitrate_; }
                      }

                      public override bool IsInitialized {
                        get {
                          return true;
                        }
                      }

                      public override void WriteTo(pb::ICodedOutputStream output) {
                        int size = SerializedSize;
                        string[] field_names = _audioCodecSettingsTypeFieldNames;
                        if (hasSampleRate) {
                          output.WriteInt32(1, field_names[2], SampleRate);
                        }
                        if (hasNumChannels) {
                          output.WriteInt32(2, field_names[1], NumChannels);
                        }
                        if (hasBitrate) {
                          output.WriteInt32(3, field_names[0], Bitrate);
                        }
                      }

                      private int memoizedSerializedSize = -1;
                      public override int SerializedSize {
                        get {
                          int size = memoizedSerializedSize;
                          if (size != -1) return size;

                          size = 0;
                          if (hasSampleRate) {
                            size += pb::CodedOutputStream.ComputeInt32Size(1, SampleRate);
                          }
                          if (hasNumChannels) {
                            size += pb::CodedOutputStream.ComputeInt32Size(2, NumChannels);
                          }
                          if (hasBitrate) {
                            size += pb::CodedOutputStream.ComputeInt32Size(3, Bitrate);
                          }
                          memoizedSerializedSize = size;
                          return size;
                        }
                      }

                      public override int GetHashCode() {
                        int hash = GetType().GetHashCode();
                        if (hasSampleRate) hash ^= sampleRate_.GetHashCode();
                        if (hasNumChannels) hash ^= numChannels_.GetHashCode();
                        if (hasBitrate) hash ^= bitrate_.GetHashCode();
                        return hash;
                      }

                      public override bool Equals(object obj) {
                        audio_codec_settings_type other = obj as audio_codec_settings_type;
                        if (other == null) return false;
                        if (hasSampleRate != other.hasSampleRate || (hasSampleRate && !sampleRate_.Equals(other.sampleRate_))) return false;
                        if (hasNumChannels != other.hasNumChannels || (hasNumChannels && !numChannels_.Equals(other.numChannels_))) return false;
                        if (hasBitrate != other.hasBitrate || (hasBitrate && !bitrate_.Equals(other.bitrate_))) return false;
                        return true;
                      }

                      public override void PrintTo(global::System.IO.TextWriter writer) {
                        PrintField("sample_rate", hasSampleRate, sampleRate_, writer);
                        PrintField("num_channels", hasNumChannels, numChannels_, writer);
                        PrintField("bitrate", hasBitrate, bitrate_, writer);
                      }

                      public static audio_codec_settings_type ParseFrom(pb::ByteString data) {
                        return CreateBuilder().MergeFrom(data).BuildParsed();
                      }
                      public static audio_codec_settings_type ParseFrom(byte[] data) {
                        return CreateBuilder().MergeFrom(data).BuildParsed();
                      }

                      private audio_codec_settings_type MakeReadOnly() {
                        return this;
                      }

                      public static Builder CreateBuilder() { return new Builder(); }
                      public override Builder ToBuilder() { return CreateBuilder(this); }
                      public override Builder CreateBuilderForType() { return new Builder(); }
                      public static Builder CreateBuilder(audio_codec_settings_type prototype) {
                        return new Builder(prototype);
                      }

                      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                      public sealed partial class Builder : pb::GeneratedBuilderLite<audio_codec_settings_type, Builder> {
                        protected override Builder ThisBuilder {
                          get { return this; }
                        }
                        public Builder() {
                          result = DefaultInstance;
                          resultIsReadOnly = true;
                        }
                        internal Builder(audio_codec_settings_type cloneFrom) {
                          result = cloneFrom;
                          resultIsReadOnly = true;
                        }

                        private bool resultIsReadOnly;
                        private audio_codec_settings_type result;

                        private audio_codec_settings_type PrepareBuilder() {
                          if (resultIsReadOnly) {
                            audio_codec_settings_type original = result;
                            result = new audio_codec_settings_type();
                            resultIsReadOnly = false;
                            MergeFrom(original);
                          }
                          return result;
                        }

                        public override bool IsInitialized {
                          get { return result.IsInitialized; }
                        }

                        protected override audio_codec_settings_type MessageBeingBuilt {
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

                        public override audio_codec_settings_type DefaultInstanceForType {
                          get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.DefaultInstance; }
                        }

                        public override audio_codec_settings_type BuildPartial() {
                          if (resultIsReadOnly) {
                            return result;
                          }
                          resultIsReadOnly = true;
                          return result.MakeReadOnly();
                        }

                        public override Builder MergeFrom(pb::IMessageLite other) {
                          if (other is audio_codec_settings_type) {
                            return MergeFrom((audio_codec_settings_type) other);
                          } else {
                            base.MergeFrom(other);
                            return this;
                          }
                        }

                        public override Builder MergeFrom(audio_codec_settings_type other) {
                          if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.DefaultInstance) return this;
                          PrepareBuilder();
                          if (other.HasSampleRate) {
                            SampleRate = other.SampleRate;
                          }
                          if (other.HasNumChannels) {
                            NumChannels = other.NumChannels;
                          }
                          if (other.HasBitrate) {
                            Bitrate = other.Bitrate;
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
                              int field_ordinal = global::System.Array.BinarySearch(_audioCodecSettingsTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                              if(field_ordinal >= 0)
                                tag = _audioCodecSettingsTypeFieldTags[field_ordinal];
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
                                result.hasSampleRate = input.ReadInt32(ref result.sampleRate_);
                                break;
                              }
                              case 16: {
                                result.hasNumChannels = input.ReadInt32(ref result.numChannels_);
                                break;
                              }
                              case 24: {
                                result.hasBitrate = input.ReadInt32(ref result.bitrate_);
                                break;
                              }
                            }
                          }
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

                        public bool HasNumChannels {
                          get { return result.hasNumChannels; }
                        }
                        public int NumChannels {
                          get { return result.NumChannels; }
                          set { SetNumChannels(value); }
                        }
                        public Builder SetNumChannels(int value) {
                          PrepareBuilder();
                          result.hasNumChannels = true;
                          result.numChannels_ = value;
                          return this;
                        }
                        public Builder ClearNumChannels() {
                          PrepareBuilder();
                          result.hasNumChannels = false;
                          result.numChannels_ = 0;
                          return this;
                        }

                        public bool HasBitrate {
                          get { return result.hasBitrate; }
                        }
                        public int Bitrate {
                          get { return result.Bitrate; }
                          set { SetBitrate(value); }
                        }
                        public Builder SetBitrate(int value) {
                          PrepareBuilder();
                          result.hasBitrate = true;
                          result.bitrate_ = value;
                          return this;
                        }
                        public Builder ClearBitrate() {
                          PrepareBuilder();
                          result.hasBitrate = false;
                          result.bitrate_ = 0;
                          return this;
                        }

                      }
                      static audio_codec_settings_type() {
                        object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                      }
                    }


                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public sealed partial class audio_settings_type : pb::GeneratedMessageLite<audio_settings_type, audio_settings_type.Builder> {
                      private audio_settings_type() { }
                      private static readonly audio_settings_type defaultInstance = new audio_settings_type().MakeReadOnly();
                      private static readonly string[] _audioSettingsTypeFieldNames = new string[] { "agc", "level_db" };
                      private static readonly uint[] _audioSettingsTypeFieldTags = new uint[] { 16, 13 };
                      public static audio_settings_type DefaultInstance {
                        get { return defaultInstance; }
                      }

                      public override audio_settings_type DefaultInstanceForType {
                        get { return DefaultInstance; }
                      }

                      protected override audio_settings_type ThisMessage {
                        get { return this; }
                      }

                      public const int LevelDbFieldNumber = 1;
                      private bool hasLevelDb;
                      private float levelDb_ = 0F;
                      public bool HasLevelDb {
                        get { return hasLevelDb; }
                      }
                      public float LevelDb {
                        get { return levelDb_; }
                      }

                      public const int AgcFieldNumber = 2;
                      private bool hasAgc;
                      private bool agc_ = false;
                      public bool HasAgc {
                        get { return hasAgc; }
                      }
                      public bool Agc {
                        get { return agc_; }
                      }

                      public override bool IsInitialized {
                        get {
                          return true;
                        }
                      }

                      public override void WriteTo(pb::ICodedOutputStream output) {
                        int size = SerializedSize;
                        string[] field_names = _audioSettingsTypeFieldNames;
                        if (hasLevelDb) {
                          output.WriteFloat(1, field_names[1], LevelDb);
                        }
                        if (hasAgc) {
                          output.WriteBool(2, field_names[0], Agc);
                        }
                      }

                      private int memoizedSerializedSize = -1;
                      public override int SerializedSize {
                        get {
                          int size = memoizedSerializedSize;
                          if (size != -1) return size;

                          size = 0;
                          if (hasLevelDb) {
                            size += pb::CodedOutputStream.ComputeFloatSize(1, LevelDb);
                          }
                          if (hasAgc) {
                            size += pb::CodedOutputStream.ComputeBoolSize(2, Agc);
                          }
                          memoizedSerializedSize = size;
                          return size;
                        }
                      }

                      public override int GetHashCode() {
                        int hash = GetType().GetHashCode();
                        if (hasLevelDb) hash ^= levelDb_.GetHashCode();
                        if (hasAgc) hash ^= agc_.GetHashCode();
                        return hash;
                      }

                      public override bool Equals(object obj) {
                        audio_settings_type other = obj as audio_settings_type;
                        if (other == null) return false;
                        if (hasLevelDb != other.hasLevelDb || (hasLevelDb && !levelDb_.Equals(other.levelDb_))) return false;
                        if (hasAgc != other.hasAgc || (hasAgc && !agc_.Equals(other.agc_))) return false;
                        return true;
                      }

                      public override void PrintTo(global::System.IO.TextWriter writer) {
                        PrintField("level_db", hasLevelDb, levelDb_, writer);
                        PrintField("agc", hasAgc, agc_, writer);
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
                          get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.DefaultInstance; }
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
                          if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.DefaultInstance) return this;
                          PrepareBuilder();
                          if (other.HasLevelDb) {
                            LevelDb = other.LevelDb;
                          }
                          if (other.HasAgc) {
                            Agc = other.Agc;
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
                              case 13: {
                                result.hasLevelDb = input.ReadFloat(ref result.levelDb_);
                                break;
                              }
                              case 16: {
                                result.hasAgc = input.ReadBool(ref result.agc_);
                                break;
                              }
                            }
                          }
                          return this;
                        }

                        public bool HasLevelDb {
                          get { return result.hasLevelDb; }
                        }
                        public float LevelDb {
                          get { return result.LevelDb; }
                          set { SetLevelDb(value); }
                        }
                        public Builder SetLevelDb(float value) {
                          PrepareBuilder();
                          result.hasLevelDb = true;
                          result.levelDb_ = value;
                          return this;
                        }
                        public Builder ClearLevelDb() {
                          PrepareBuilder();
                          result.hasLevelDb = false;
                          result.levelDb_ = 0F;
                          return this;
                        }

                        public bool HasAgc {
                          get { return result.hasAgc; }
                        }
                        public bool Agc {
                          get { return result.Agc; }
                          set { SetAgc(value); }
                        }
                        public Builder SetAgc(bool value) {
                          PrepareBuilder();
                          result.hasAgc = true;
                          result.agc_ = value;
                          return this;
                        }
                        public Builder ClearAgc() {
                          PrepareBuilder();
                          result.hasAgc = false;
                          result.agc_ = false;
                          return this;
                        }

                      }
                      static audio_settings_type() {
                        object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                      }
                    }

                  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                  public sealed partial class muxer_type : pb::GeneratedMessageLite<muxer_type, muxer_type.Builder> {
                    private muxer_type() { }
                    private static readonly muxer_type defaultInstance = new muxer_type().MakeReadOnly();
                    private static readonly string[] _muxerTypeFieldNames = new string[] { "filename", "muxer_settings", "status" };
                    private static readonly uint[] _muxerTypeFieldTags = new uint[] { 10, 18, 26 };
                    public static muxer_type DefaultInstance {
                      get { return defaultInstance; }
                    }

                    public override muxer_type DefaultInstanceForType {
                      get { return DefaultInstance; }
                    }

                    protected override muxer_type ThisMessage {
                      get { return this; }
                    }

                    #region Nested types
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public static partial class Types {
                      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                      public sealed partial class status_type : pb::GeneratedMessageLite<status_type, status_type.Builder> {
                        private status_type() { }
                        private static readonly status_type defaultInstance = new status_type().MakeReadOnly();
                        private static readonly string[] _statusTypeFieldNames = new string[] { "codec_error", "codec_message", "num_frames", "state" };
                        private static readonly uint[] _statusTypeFieldTags = new uint[] { 26, 34, 16, 8 };
                        public static status_type DefaultInstance {
                          get { return defaultInstance; }
                        }

                        public override status_type DefaultInstanceForType {
                          get { return DefaultInstance; }
                        }

                        protected override status_type ThisMessage {
                          get { return this; }
                        }

                        #region Nested types
                        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                        public static partial class Types {
                          public enum e_codec_status {
                            codec_disabled = 0,
                            codec_starting = 1,
                            codec_running = 2,
                            RUNNING = 2,
                          }

                        }
                        #endregion

                        public const int StateFieldNumber = 1;
                        private bool hasState;
                        private global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status state_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status.codec_disabled;
                        public bool HasState {
                          get { return hasState; }
                        }
                        public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status State {
                          get { return state_; }
                        }

                        public const int NumFramesFieldNumber = 2;
                        private bool hasNumFrames;
                        private long numFrames_ = 0L;
                        public bool HasNumFrames {
                          get { return hasNumFrames; }
                        }
                        public long NumFrames {
                          get { return numFrames_; }
                        }

                        public const int CodecErrorFieldNumber = 3;
                        private bool hasCodecError;
                        private string codecError_ = "";
                        public bool HasCodecError {
                          get { return hasCodecError; }
                        }
                        public string CodecError {
                          get { return codecError_; }
                        }

                        public const int CodecMessageFieldNumber = 4;
                        private bool hasCodecMessage;
                        private string codecMessage_ = "";
                        public bool HasCodecMessage {
                          get { return hasCodecMessage; }
                        }
                        public string CodecMessage {
                          get { return codecMessage_; }
                        }

                        public override bool IsInitialized {
                          get {
                            return true;
                          }
                        }

                        public override void WriteTo(pb::ICodedOutputStream output) {
                          int size = SerializedSize;
                          string[] field_names = _statusTypeFieldNames;
                          if (hasState) {
                            output.WriteEnum(1, field_names[3], (int) State, State);
                          }
                          if (hasNumFrames) {
                            output.WriteInt64(2, field_names[2], NumFrames);
                          }
                          if (hasCodecError) {
                            output.WriteString(3, field_names[0], CodecError);
                          }
                          if (hasCodecMessage) {
                            output.WriteString(4, field_names[1], CodecMessage);
                          }
                        }

                        private int memoizedSerializedSize = -1;
                        public override int SerializedSize {
                          get {
                            int size = memoizedSerializedSize;
                            if (size != -1) return size;

                            size = 0;
                            if (hasState) {
                              size += pb::CodedOutputStream.ComputeEnumSize(1, (int) State);
                            }
                            if (hasNumFrames) {
                              size += pb::CodedOutputStream.ComputeInt64Size(2, NumFrames);
                            }
                            if (hasCodecError) {
                              size += pb::CodedOutputStream.ComputeStringSize(3, CodecError);
                            }
                            if (hasCodecMessage) {
                              size += pb::CodedOutputStream.ComputeStringSize(4, CodecMessage);
                            }
                            memoizedSerializedSize = size;
                            return size;
                          }
                        }

                        public override int GetHashCode() {
                          int hash = GetType().GetHashCode();
                          if (hasState) hash ^= state_.GetHashCode();
                          if (hasNumFrames) hash ^= numFrames_.GetHashCode();
                          if (hasCodecError) hash ^= codecError_.GetHashCode();
                          if (hasCodecMessage) hash ^= codecMessage_.GetHashCode();
                          return hash;
                        }

                        public override bool Equals(object obj) {
                          status_type other = obj as status_type;
                          if (other == null) return false;
                          if (hasState != other.hasState || (hasState && !state_.Equals(other.state_))) return false;
                          if (hasNumFrames != other.hasNumFrames || (hasNumFrames && !numFrames_.Equals(other.numFrames_))) return false;
                          if (hasCodecError != other.hasCodecError || (hasCodecError && !codecError_.Equals(other.codecError_))) return false;
                          if (hasCodecMessage != other.hasCodecMessage || (hasCodecMessage && !codecMessage_.Equals(other.codecMessage_))) return false;
                          return true;
                        }

                        public override void PrintTo(global::System.IO.TextWriter writer) {
                          PrintField("state", hasState, state_, writer);
                          PrintField("num_frames", hasNumFrames, numFrames_, writer);
                          PrintField("codec_error", hasCodecError, codecError_, writer);
                          PrintField("codec_message", hasCodecMessage, codecMessage_, writer);
                        }

                        public static status_type ParseFrom(pb::ByteString data) {
                          return CreateBuilder().MergeFrom(data).BuildParsed();
                        }
                        public static status_type ParseFrom(byte[] data) {
                          return CreateBuilder().MergeFrom(data).BuildParsed();
                        }

                        private status_type MakeReadOnly() {
                          return this;
                        }

                        public static Builder CreateBuilder() { return new Builder(); }
                        public override Builder ToBuilder() { return CreateBuilder(this); }
                        public override Builder CreateBuilderForType() { return new Builder(); }
                        public static Builder CreateBuilder(status_type prototype) {
                          return new Builder(prototype);
                        }

                        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                        public sealed partial class Builder : pb::GeneratedBuilderLite<status_type, Builder> {
                          protected override Builder ThisBuilder {
                            get { return this; }
                          }
                          public Builder() {
                            result = DefaultInstance;
                            resultIsReadOnly = true;
                          }
                          internal Builder(status_type cloneFrom) {
                            result = cloneFrom;
                            resultIsReadOnly = true;
                          }

                          private bool resultIsReadOnly;
                          private status_type result;

                          private status_type PrepareBuilder() {
                            if (resultIsReadOnly) {
                              status_type original = result;
                              result = new status_type();
                              resultIsReadOnly = false;
                              MergeFrom(original);
                            }
                            return result;
                          }

                          public override bool IsInitialized {
                            get { return result.IsInitialized; }
                          }

                          protected override status_type MessageBeingBuilt {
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

                          public override status_type DefaultInstanceForType {
                            get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance; }
                          }

                          public override status_type BuildPartial() {
                            if (resultIsReadOnly) {
                              return result;
                            }
                            resultIsReadOnly = true;
                            return result.MakeReadOnly();
                          }

                          public override Builder MergeFrom(pb::IMessageLite other) {
                            if (other is status_type) {
                              return MergeFrom((status_type) other);
                            } else {
                              base.MergeFrom(other);
                              return this;
                            }
                          }

                          public override Builder MergeFrom(status_type other) {
                            if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance) return this;
                            PrepareBuilder();
                            if (other.HasState) {
                              State = other.State;
                            }
                            if (other.HasNumFrames) {
                              NumFrames = other.NumFrames;
                            }
                            if (other.HasCodecError) {
                              CodecError = other.CodecError;
                            }
                            if (other.HasCodecMessage) {
                              CodecMessage = other.CodecMessage;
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
                                int field_ordinal = global::System.Array.BinarySearch(_statusTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                                if(field_ordinal >= 0)
                                  tag = _statusTypeFieldTags[field_ordinal];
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
                                  if(input.ReadEnum(ref result.state_, out unknown)) {
                                    result.hasState = true;
                                  } else if(unknown is int) {
                                  }
                                  break;
                                }
                                case 16: {
                                  result.hasNumFrames = input.ReadInt64(ref result.numFrames_);
                                  break;
                                }
                                case 26: {
                                  result.hasCodecError = input.ReadString(ref result.codecError_);
                                  break;
                                }
                                case 34: {
                                  result.hasCodecMessage = input.ReadString(ref result.codecMessage_);
                                  break;
                                }
                              }
                            }
                            return this;
                          }

                          public bool HasState {
                            get { return result.hasState; }
                          }
                          public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status State {
                            get { return result.State; }
                            set { SetState(value); }
                          }
                          public Builder SetState(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status value) {
                            PrepareBuilder();
                            result.hasState = true;
                            result.state_ = value;
                            return this;
                          }
                          public Builder ClearState() {
                            PrepareBuilder();
                            result.hasState = false;
                            result.state_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status.codec_disabled;
                            return this;
                          }

                          public bool HasNumFrames {
                            get { return result.hasNumFrames; }
                          }
                          public long NumFrames {
                            get { return result.NumFrames; }
                            set { SetNumFrames(value); }
                          }
                          public Builder SetNumFrames(long value) {
                            PrepareBuilder();
                            result.hasNumFrames = true;
                            result.numFrames_ = value;
                            return this;
                          }
                          public Builder ClearNumFrames() {
                            PrepareBuilder();
                            result.hasNumFrames = false;
                            result.numFrames_ = 0L;
                            return this;
                          }

                          public bool HasCodecError {
                            get { return result.hasCodecError; }
                          }
                          public string CodecError {
                            get { return result.CodecError; }
                            set { SetCodecError(value); }
                          }
                          public Builder SetCodecError(string value) {
                            pb::ThrowHelper.ThrowIfNull(value, "value");
                            PrepareBuilder();
                            result.hasCodecError = true;
                            result.codecError_ = value;
                            return this;
                          }
                          public Builder ClearCodecError() {
                            PrepareBuilder();
                            result.hasCodecError = false;
                            result.codecError_ = "";
                            return this;
                          }

                          public bool HasCodecMessage {
                            get { return result.hasCodecMessage; }
                          }
                          public string CodecMessage {
                            get { return result.CodecMessage; }
                            set { SetCodecMessage(value); }
                          }
                          public Builder SetCodecMessage(string value) {
                            pb::ThrowHelper.ThrowIfNull(value, "value");
                            PrepareBuilder();
                            result.hasCodecMessage = true;
                            result.codecMessage_ = value;
                            return this;
                          }
                          public Builder ClearCodecMessage() {
                            PrepareBuilder();
                            result.hasCodecMessage = false;
                            result.codecMessage_ = "";
                            return this;
                          }

                        }
                        static status_type() {
                          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                        }
                      }

                    }
                    #endregion

                    public const int FilenameFieldNumber = 1;
                    private bool hasFilename;
                    private string filename_ = "";
                    public bool HasFilename {
                      get { return hasFilename; }
                    }
                    public string Filename {
                      get { return filename_; }
                    }

                    public const int MuxerSettingsFieldNumber = 2;
                    private bool hasMuxerSettings;
                    private global::FrameWork.Data.HardwareCodecs.muxer.Types.settings muxerSettings_;
                    public bool HasMuxerSettings {
                      get { return hasMuxerSettings; }
                    }
                    public global::FrameWork.Data.HardwareCodecs.muxer.Types.settings MuxerSettings {
                      get { return muxerSettings_ ?? global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.DefaultInstance; }
                    }

                    public const int StatusFieldNumber = 3;
                    private bool hasStatus;
                    private global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type status_;
                    public bool HasStatus {
                      get { return hasStatus; }
                    }
                    public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type Status {
                      get { return status_ ?? global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance; }
                    }

                    public override bool IsInitialized {
                      get {
                        return true;
                      }
                    }

                    public override void WriteTo(pb::ICodedOutputStream output) {
                      int size = SerializedSize;
                      string[] field_names = _muxerTypeFieldNames;
                      if (hasFilename) {
                        output.WriteString(1, field_names[0], Filename);
                      }
                      if (hasMuxerSettings) {
                        output.WriteMessage(2, field_names[1], MuxerSettings);
                      }
                      if (hasStatus) {
                        output.WriteMessage(3, field_names[2], Status);
                      }
                    }

                    private int memoizedSerializedSize = -1;
                    public override int SerializedSize {
                      get {
                        int size = memoizedSerializedSize;
                        if (size != -1) return size;

                        size = 0;
                        if (hasFilename) {
                          size += pb::CodedOutputStream.ComputeStringSize(1, Filename);
                        }
                        if (hasMuxerSettings) {
                          size += pb::CodedOutputStream.ComputeMessageSize(2, MuxerSettings);
                        }
                        if (hasStatus) {
                          size += pb::CodedOutputStream.ComputeMessageSize(3, Status);
                        }
                        memoizedSerializedSize = size;
                        return size;
                      }
                    }

                    public override int GetHashCode() {
                      int hash = GetType().GetHashCode();
                      if (hasFilename) hash ^= filename_.GetHashCode();
                      if (hasMuxerSettings) hash ^= muxerSettings_.GetHashCode();
                      if (hasStatus) hash ^= status_.GetHashCode();
                      return hash;
                    }

                    public override bool Equals(object obj) {
                      muxer_type other = obj as muxer_type;
                      if (other == null) return false;
                      if (hasFilename != other.hasFilename || (hasFilename && !filename_.Equals(other.filename_))) return false;
                      if (hasMuxerSettings != other.hasMuxerSettings || (hasMuxerSettings && !muxerSettings_.Equals(other.muxerSettings_))) return false;
                      if (hasStatus != other.hasStatus || (hasStatus && !status_.Equals(other.status_))) return false;
                      return true;
                    }

                    public override void PrintTo(global::System.IO.TextWriter writer) {
                      PrintField("filename", hasFilename, filename_, writer);
                      PrintField("muxer_settings", hasMuxerSettings, muxerSettings_, writer);
                      PrintField("status", hasStatus, status_, writer);
                    }

                    public static muxer_type ParseFrom(pb::ByteString data) {
                      return CreateBuilder().MergeFrom(data).BuildParsed();
                    }
                    public static muxer_type ParseFrom(byte[] data) {
                      return CreateBuilder().MergeFrom(data).BuildParsed();
                    }

                    private muxer_type MakeReadOnly() {
                      return this;
                    }

                    public static Builder CreateBuilder() { return new Builder(); }
                    public override Builder ToBuilder() { return CreateBuilder(this); }
                    public override Builder CreateBuilderForType() { return new Builder(); }
                    public static Builder CreateBuilder(muxer_type prototype) {
                      return new Builder(prototype);
                    }

                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public sealed partial class Builder : pb::GeneratedBuilderLite<muxer_type, Builder> {
                      protected override Builder ThisBuilder {
                        get { return this; }
                      }
                      public Builder() {
                        result = DefaultInstance;
                        resultIsReadOnly = true;
                      }
                      internal Builder(muxer_type cloneFrom) {
                        result = cloneFrom;
                        resultIsReadOnly = true;
                      }

                      private bool resultIsReadOnly;
                      private muxer_type result;

                      private muxer_type PrepareBuilder() {
                        if (resultIsReadOnly) {
                          muxer_type original = result;
                          result = new muxer_type();
                          resultIsReadOnly = false;
                          MergeFrom(original);
                        }
                        return result;
                      }

                      public override bool IsInitialized {
                        get { return result.IsInitialized; }
                      }

                      protected override muxer_type MessageBeingBuilt {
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

                      public override muxer_type DefaultInstanceForType {
                        get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.DefaultInstance; }
                      }

                      public override muxer_type BuildPartial() {
                        if (resultIsReadOnly) {
                          return result;
                        }
                        resultIsReadOnly = true;
                        return result.MakeReadOnly();
                      }

                      public override Builder MergeFrom(pb::IMessageLite other) {
                        if (other is muxer_type) {
                          return MergeFrom((muxer_type) other);
                        } else {
                          base.MergeFrom(other);
                          return this;
                        }
                      }

                      public override Builder MergeFrom(muxer_type other) {
                        if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.DefaultInstance) return this;
                        PrepareBuilder();
                        if (other.HasFilename) {
                          Filename = other.Filename;
                        }
                        if (other.HasMuxerSettings) {
                          MergeMuxerSettings(other.MuxerSettings);
                        }
                        if (other.HasStatus) {
                          MergeStatus(other.Status);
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
                            int field_ordinal = global::System.Array.BinarySearch(_muxerTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                            if(field_ordinal >= 0)
                              tag = _muxerTypeFieldTags[field_ordinal];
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
                              result.hasFilename = input.ReadString(ref result.filename_);
                              break;
                            }
                            case 18: {
                              global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.CreateBuilder();
                              if (result.hasMuxerSettings) {
                                subBuilder.MergeFrom(MuxerSettings);
                              }
                              input.ReadMessage(subBuilder, extensionRegistry);
                              MuxerSettings = subBuilder.BuildPartial();
                              break;
                            }
                            case 26: {
                              global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.CreateBuilder();
                              if (result.hasStatus) {
                                subBuilder.MergeFrom(Status);
                              }
                              input.ReadMessage(subBuilder, extensionRegistry);
                              Status = subBuilder.BuildPartial();
                              break;
                            }
                          }
                        }
                        return this;
                      }

                      public bool HasFilename {
                        get { return result.hasFilename; }
                      }
                      public string Filename {
                        get { return result.Filename; }
                        set { SetFilename(value); }
                      }
                      public Builder SetFilename(string value) {
                        pb::ThrowHelper.ThrowIfNull(value, "value");
                        PrepareBuilder();
                        result.hasFilename = true;
                        result.filename_ = value;
                        return this;
                      }
                      public Builder ClearFilename() {
                        PrepareBuilder();
                        result.hasFilename = false;
                        result.filename_ = "";
                        return this;
                      }

                      public bool HasMuxerSettings {
                        get { return result.hasMuxerSettings; }
                      }
                      public global::FrameWork.Data.HardwareCodecs.muxer.Types.settings MuxerSettings {
                        get { return result.MuxerSettings; }
                        set { SetMuxerSettings(value); }
                      }
                      public Builder SetMuxerSettings(global::FrameWork.Data.HardwareCodecs.muxer.Types.settings value) {
                        pb::ThrowHelper.ThrowIfNull(value, "value");
                        PrepareBuilder();
                        result.hasMuxerSettings = true;
                        result.muxerSettings_ = value;
                        return this;
                      }
                      public Builder SetMuxerSettings(global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.Builder builderForValue) {
                        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                        PrepareBuilder();
                        result.hasMuxerSettings = true;
                        result.muxerSettings_ = builderForValue.Build();
                        return this;
                      }
                      public Builder MergeMuxerSettings(global::FrameWork.Data.HardwareCodecs.muxer.Types.settings value) {
                        pb::ThrowHelper.ThrowIfNull(value, "value");
                        PrepareBuilder();
                        if (result.hasMuxerSettings &&
                          result.muxerSettings_ != global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.DefaultInstance) {
                            result.muxerSettings_ = global::FrameWork.Data.HardwareCodecs.muxer.Types.settings.CreateBuilder(result.muxerSettings_).MergeFrom(value).BuildPartial();
                        } else {
                          result.muxerSettings_ = value;
                        }
                        result.hasMuxerSettings = true;
                        return this;
                      }
                      public Builder ClearMuxerSettings() {
                        PrepareBuilder();
                        result.hasMuxerSettings = false;
                        result.muxerSettings_ = null;
                        return this;
                      }

                      public bool HasStatus {
                        get { return result.hasStatus; }
                      }
                      public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type Status {
                        get { return result.Status; }
                        set { SetStatus(value); }
                      }
                      public Builder SetStatus(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type value) {
                        pb::ThrowHelper.ThrowIfNull(value, "value");
                        PrepareBuilder();
                        result.hasStatus = true;
                        result.status_ = value;
                        return this;
                      }
                      public Builder SetStatus(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Builder builderForValue) {
                        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                        PrepareBuilder();
                        result.hasStatus = true;
                        result.status_ = builderForValue.Build();
                        return this;
                      }
                      public Builder MergeStatus(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type value) {
                        pb::ThrowHelper.ThrowIfNull(value, "value");
                        PrepareBuilder();
                        if (result.hasStatus &&
                          result.status_ != global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance) {
                            result.status_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.CreateBuilder(result.status_).MergeFrom(value).BuildPartial();
                        } else {
                          result.status_ = value;
                        }
                        result.hasStatus = true;
                        return this;
                      }
                      public Builder ClearStatus() {
                        PrepareBuilder();
                        result.hasStatus = false;
                        result.status_ = null;
                        return this;
                      }

                    }
                    static muxer_type() {
                      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                    }
                  }

                }
                #endregion

                public const int VideoOutputIndexFieldNumber = 1;
                private bool hasVideoOutputIndex;
                private int videoOutputIndex_ = 0;
                public bool HasVideoOutputIndex {
                  get { return hasVideoOutputIndex; }
                }
                public int VideoOutputIndex {
                  get { return videoOutputIndex_; }
                }

                public const int AudioOutputIndexFieldNumber = 2;
                private bool hasAudioOutputIndex;
                private int audioOutputIndex_ = 0;
                public bool HasAudioOutputIndex {
                  get { return hasAudioOutputIndex; }
                }
                public int AudioOutputIndex {
                  get { return audioOutputIndex_; }
                }

                public const int VideoCodecSettingsFieldNumber = 3;
                private bool hasVideoCodecSettings;
                private global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings videoCodecSettings_;
                public bool HasVideoCodecSettings {
                  get { return hasVideoCodecSettings; }
                }
                public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings VideoCodecSettings {
                  get { return videoCodecSettings_ ?? global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.DefaultInstance; }
                }

                public const int AudioCodecSettingsFieldNumber = 4;
                private bool hasAudioCodecSettings;
                private global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type audioCodecSettings_;
                public bool HasAudioCodecSettings {
                  get { return hasAudioCodecSettings; }
                }
                public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type AudioCodecSettings {
                  get { return audioCodecSettings_ ?? global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.DefaultInstance; }
                }

                public const int AudioSettingsFieldNumber = 5;
                private bool hasAudioSettings;
                private global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type audioSettings_;
                public bool HasAudioSettings {
                  get { return hasAudioSettings; }
                }
                public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type AudioSettings {
                  get { return audioSettings_ ?? global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.DefaultInstance; }
                }

                public const int MuxersFieldNumber = 6;
                private pbc::PopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type> muxers_ = new pbc::PopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type>();
                public scg::IList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type> MuxersList {
                  get { return muxers_; }
                }
                public int MuxersCount {
                  get { return muxers_.Count; }
                }
                public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type GetMuxers(int index) {
                  return muxers_[index];
                }

                public override bool IsInitialized {
                  get {
                    return true;
                  }
                }

                public override void WriteTo(pb::ICodedOutputStream output) {
                  int size = SerializedSize;
                  string[] field_names = _outputTypeFieldNames;
                  if (hasVideoOutputIndex) {
                    output.WriteInt32(1, field_names[5], VideoOutputIndex);
                  }
                  if (hasAudioOutputIndex) {
                    output.WriteInt32(2, field_names[1], AudioOutputIndex);
                  }
                  if (hasVideoCodecSettings) {
                    output.WriteMessage(3, field_names[4], VideoCodecSettings);
                  }
                  if (hasAudioCodecSettings) {
                    output.WriteMessage(4, field_names[0], AudioCodecSettings);
                  }
                  if (hasAudioSettings) {
                    output.WriteMessage(5, field_names[2], AudioSettings);
                  }
                  if (muxers_.Count > 0) {
                    output.WriteMessageArray(6, field_names[3], muxers_);
                  }
                }

                private int memoizedSerializedSize = -1;
                public override int SerializedSize {
                  get {
                    int size = memoizedSerializedSize;
                    if (size != -1) return size;

                    size = 0;
                    if (hasVideoOutputIndex) {
                      size += pb::CodedOutputStream.ComputeInt32Size(1, VideoOutputIndex);
                    }
                    if (hasAudioOutputIndex) {
                      size += pb::CodedOutputStream.ComputeInt32Size(2, AudioOutputIndex);
                    }
                    if (hasVideoCodecSettings) {
                      size += pb::CodedOutputStream.ComputeMessageSize(3, VideoCodecSettings);
                    }
                    if (hasAudioCodecSettings) {
                      size += pb::CodedOutputStream.ComputeMessageSize(4, AudioCodecSettings);
                    }
                    if (hasAudioSettings) {
                      size += pb::CodedOutputStream.ComputeMessageSize(5, AudioSettings);
                    }
                    foreach (global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type element in MuxersList) {
                      size += pb::CodedOutputStream.ComputeMessageSize(6, element);
                    }
                    memoizedSerializedSize = size;
                    return size;
                  }
                }

                public override int GetHashCode() {
                  int hash = GetType().GetHashCode();
                  if (hasVideoOutputIndex) hash ^= videoOutputIndex_.GetHashCode();
                  if (hasAudioOutputIndex) hash ^= audioOutputIndex_.GetHashCode();
                  if (hasVideoCodecSettings) hash ^= videoCodecSettings_.GetHashCode();
                  if (hasAudioCodecSettings) hash ^= audioCodecSettings_.GetHashCode();
                  if (hasAudioSettings) hash ^= audioSettings_.GetHashCode();
                  foreach(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type i in muxers_)
                    hash ^= i.GetHashCode();
                  return hash;
                }

                public override bool Equals(object obj) {
                  output_type other = obj as output_type;
                  if (other == null) return false;
                  if (hasVideoOutputIndex != other.hasVideoOutputIndex || (hasVideoOutputIndex && !videoOutputIndex_.Equals(other.videoOutputIndex_))) return false;
                  if (hasAudioOutputIndex != other.hasAudioOutputIndex || (hasAudioOutputIndex && !audioOutputIndex_.Equals(other.audioOutputIndex_))) return false;
                  if (hasVideoCodecSettings != other.hasVideoCodecSettings || (hasVideoCodecSettings && !videoCodecSettings_.Equals(other.videoCodecSettings_))) return false;
                  if (hasAudioCodecSettings != other.hasAudioCodecSettings || (hasAudioCodecSettings && !audioCodecSettings_.Equals(other.audioCodecSettings_))) return false;
                  if (hasAudioSettings != other.hasAudioSettings || (hasAudioSettings && !audioSettings_.Equals(other.audioSettings_))) return false;
                  if(muxers_.Count != other.muxers_.Count) return false;
                  for(int ix=0; ix < muxers_.Count; ix++)
                    if(!muxers_[ix].Equals(other.muxers_[ix])) return false;
                  return true;
                }

                public override void PrintTo(global::System.IO.TextWriter writer) {
                  PrintField("video_output_index", hasVideoOutputIndex, videoOutputIndex_, writer);
                  PrintField("audio_output_index", hasAudioOutputIndex, audioOutputIndex_, writer);
                  PrintField("video_codec_settings", hasVideoCodecSettings, videoCodecSettings_, writer);
                  PrintField("audio_codec_settings", hasAudioCodecSettings, audioCodecSettings_, writer);
                  PrintField("audio_settings", hasAudioSettings, audioSettings_, writer);
                  PrintField("muxers", muxers_, writer);
                }

                public static output_type ParseFrom(pb::ByteString data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }
                public static output_type ParseFrom(byte[] data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }

                private output_type MakeReadOnly() {
                  muxers_.MakeReadOnly();
                  return this;
                }

                public static Builder CreateBuilder() { return new Builder(); }
                public override Builder ToBuilder() { return CreateBuilder(this); }
                public override Builder CreateBuilderForType() { return new Builder(); }
                public static Builder CreateBuilder(output_type prototype) {
                  return new Builder(prototype);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public sealed partial class Builder : pb::GeneratedBuilderLite<output_type, Builder> {
                  protected override Builder ThisBuilder {
                    get { return this; }
                  }
                  public Builder() {
                    result = DefaultInstance;
                    resultIsReadOnly = true;
                  }
                  internal Builder(output_type cloneFrom) {
                    result = cloneFrom;
                    resultIsReadOnly = true;
                  }

                  private bool resultIsReadOnly;
                  private output_type result;

                  private output_type PrepareBuilder() {
                    if (resultIsReadOnly) {
                      output_type original = result;
                      result = new output_type();
                      resultIsReadOnly = false;
                      MergeFrom(original);
                    }
                    return result;
                  }

                  public override bool IsInitialized {
                    get { return result.IsInitialized; }
                  }

                  protected override output_type MessageBeingBuilt {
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

                  public override output_type DefaultInstanceForType {
                    get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.DefaultInstance; }
                  }

                  public override output_type BuildPartial() {
                    if (resultIsReadOnly) {
                      return result;
                    }
                    resultIsReadOnly = true;
                    return result.MakeReadOnly();
                  }

                  public override Builder MergeFrom(pb::IMessageLite other) {
                    if (other is output_type) {
                      return MergeFrom((output_type) other);
                    } else {
                      base.MergeFrom(other);
                      return this;
                    }
                  }

                  public override Builder MergeFrom(output_type other) {
                    if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.DefaultInstance) return this;
                    PrepareBuilder();
                    if (other.HasVideoOutputIndex) {
                      VideoOutputIndex = other.VideoOutputIndex;
                    }
                    if (other.HasAudioOutputIndex) {
                      AudioOutputIndex = other.AudioOutputIndex;
                    }
                    if (other.HasVideoCodecSettings) {
                      MergeVideoCodecSettings(other.VideoCodecSettings);
                    }
                    if (other.HasAudioCodecSettings) {
                      MergeAudioCodecSettings(other.AudioCodecSettings);
                    }
                    if (other.HasAudioSettings) {
                      MergeAudioSettings(other.AudioSettings);
                    }
                    if (other.muxers_.Count != 0) {
                      result.muxers_.Add(other.muxers_);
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
                        int field_ordinal = global::System.Array.BinarySearch(_outputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                        if(field_ordinal >= 0)
                          tag = _outputTypeFieldTags[field_ordinal];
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
                          result.hasVideoOutputIndex = input.ReadInt32(ref result.videoOutputIndex_);
                          break;
                        }
                        case 16: {
                          result.hasAudioOutputIndex = input.ReadInt32(ref result.audioOutputIndex_);
                          break;
                        }
                        case 26: {
                          global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.CreateBuilder();
                          if (result.hasVideoCodecSettings) {
                            subBuilder.MergeFrom(VideoCodecSettings);
                          }
                          input.ReadMessage(subBuilder, extensionRegistry);
                          VideoCodecSettings = subBuilder.BuildPartial();
                          break;
                        }
                        case 34: {
                          global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.CreateBuilder();
                          if (result.hasAudioCodecSettings) {
                            subBuilder.MergeFrom(AudioCodecSettings);
                          }
                          input.ReadMessage(subBuilder, extensionRegistry);
                          AudioCodecSettings = subBuilder.BuildPartial();
                          break;
                        }
                        case 42: {
                          global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.Builder subBuilder = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.CreateBuilder();
                          if (result.hasAudioSettings) {
                            subBuilder.MergeFrom(AudioSettings);
                          }
                          input.ReadMessage(subBuilder, extensionRegistry);
                          AudioSettings = subBuilder.BuildPartial();
                          break;
                        }
                        case 50: {
                          input.ReadMessageArray(tag, field_name, result.muxers_, global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.DefaultInstance, extensionRegistry);
                          break;
                        }
                      }
                    }
                    return this;
                  }

                  public bool HasVideoOutputIndex {
                    get { return result.hasVideoOutputIndex; }
                  }
                  public int VideoOutputIndex {
                    get { return result.VideoOutputIndex; }
                    set { SetVideoOutputIndex(value); }
                  }
                  public Builder SetVideoOutputIndex(int value) {
                    PrepareBuilder();
                    result.hasVideoOutputIndex = true;
                    result.videoOutputIndex_ = value;
                    return this;
                  }
                  public Builder ClearVideoOutputIndex() {
                    PrepareBuilder();
                    result.hasVideoOutputIndex = false;
                    result.videoOutputIndex_ = 0;
                    return this;
                  }

                  public bool HasAudioOutputIndex {
                    get { return result.hasAudioOutputIndex; }
                  }
                  public int AudioOutputIndex {
                    get { return result.AudioOutputIndex; }
                    set { SetAudioOutputIndex(value); }
                  }
                  public Builder SetAudioOutputIndex(int value) {
                    PrepareBuilder();
                    result.hasAudioOutputIndex = true;
                    result.audioOutputIndex_ = value;
                    return this;
                  }
                  public Builder ClearAudioOutputIndex() {
                    PrepareBuilder();
                    result.hasAudioOutputIndex = false;
                    result.audioOutputIndex_ = 0;
                    return this;
                  }

                  public bool HasVideoCodecSettings {
                    get { return result.hasVideoCodecSettings; }
                  }
                  public global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings VideoCodecSettings {
                    get { return result.VideoCodecSettings; }
                    set { SetVideoCodecSettings(value); }
                  }
                  public Builder SetVideoCodecSettings(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    result.hasVideoCodecSettings = true;
                    result.videoCodecSettings_ = value;
                    return this;
                  }
                  public Builder SetVideoCodecSettings(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Builder builderForValue) {
                    pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                    PrepareBuilder();
                    result.hasVideoCodecSettings = true;
                    result.videoCodecSettings_ = builderForValue.Build();
                    return this;
                  }
                  public Builder MergeVideoCodecSettings(global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    if (result.hasVideoCodecSettings &&
                      result.videoCodecSettings_ != global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.DefaultInstance) {
                        result.videoCodecSettings_ = global::FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.CreateBuilder(result.videoCodecSettings_).MergeFrom(value).BuildPartial();
                    } else {
                      result.videoCodecSettings_ = value;
                    }
                    result.hasVideoCodecSettings = true;
                    return this;
                  }
                  public Builder ClearVideoCodecSettings() {
                    PrepareBuilder();
                    result.hasVideoCodecSettings = false;
                    result.videoCodecSettings_ = null;
                    return this;
                  }

                  public bool HasAudioCodecSettings {
                    get { return result.hasAudioCodecSettings; }
                  }
                  public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type AudioCodecSettings {
                    get { return result.AudioCodecSettings; }
                    set { SetAudioCodecSettings(value); }
                  }
                  public Builder SetAudioCodecSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    result.hasAudioCodecSettings = true;
                    result.audioCodecSettings_ = value;
                    return this;
                  }
                  public Builder SetAudioCodecSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.Builder builderForValue) {
                    pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                    PrepareBuilder();
                    result.hasAudioCodecSettings = true;
                    result.audioCodecSettings_ = builderForValue.Build();
                    return this;
                  }
                  public Builder MergeAudioCodecSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    if (result.hasAudioCodecSettings &&
                      result.audioCodecSettings_ != global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.DefaultInstance) {
                        result.audioCodecSettings_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_codec_settings_type.CreateBuilder(result.audioCodecSettings_).MergeFrom(value).BuildPartial();
                    } else {
                      result.audioCodecSettings_ = value;
                    }
                    result.hasAudioCodecSettings = true;
                    return this;
                  }
                  public Builder ClearAudioCodecSettings() {
                    PrepareBuilder();
                    result.hasAudioCodecSettings = false;
                    result.audioCodecSettings_ = null;
                    return this;
                  }

                  public bool HasAudioSettings {
                    get { return result.hasAudioSettings; }
                  }
                  public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type AudioSettings {
                    get { return result.AudioSettings; }
                    set { SetAudioSettings(value); }
                  }
                  public Builder SetAudioSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    result.hasAudioSettings = true;
                    result.audioSettings_ = value;
                    return this;
                  }
                  public Builder SetAudioSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.Builder builderForValue) {
                    pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                    PrepareBuilder();
                    result.hasAudioSettings = true;
                    result.audioSettings_ = builderForValue.Build();
                    return this;
                  }
                  public Builder MergeAudioSettings(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    if (result.hasAudioSettings &&
                      result.audioSettings_ != global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.DefaultInstance) {
                        result.audioSettings_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.audio_settings_type.CreateBuilder(result.audioSettings_).MergeFrom(value).BuildPartial();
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

                  public pbc::IPopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type> MuxersList {
                    get { return PrepareBuilder().muxers_; }
                  }
                  public int MuxersCount {
                    get { return result.MuxersCount; }
                  }
                  public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type GetMuxers(int index) {
                    return result.GetMuxers(index);
                  }
                  public Builder SetMuxers(int index, global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    result.muxers_[index] = value;
                    return this;
                  }
                  public Builder AddMuxers(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type value) {
                    pb::ThrowHelper.ThrowIfNull(value, "value");
                    PrepareBuilder();
                    result.muxers_.Add(value);
                    return this;
                  }
                  public Builder AddMuxers(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Builder builderForValue) {
                    pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                    PrepareBuilder();
                    result.muxers_.Add(builderForValue.Build());
                    return this;
                  }
                  public Builder ClearMuxers() {
                    PrepareBuilder();
                    result.muxers_.Clear();
                    return this;
                  }

                }
                static output_type() {
                  object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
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
              string[] field_names = _settingsFieldNames;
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
              settings other = obj as settings;
              if (other == null) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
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
                get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.DefaultInstance; }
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
                if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.DefaultInstance) return this;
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
                  }
                }
                return this;
              }

            }
            static settings() {
              object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
            }
          }

        }
        #endregion

        public const int OutputsFieldNumber = 1;
        private pbc::PopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type> outputs_ = new pbc::PopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type>();
        public scg::IList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type> OutputsList {
          get { return outputs_; }
        }
        public int OutputsCount {
          get { return outputs_.Count; }
        }
        public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type GetOutputs(int index) {
          return outputs_[index];
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _recordFieldNames;
          if (outputs_.Count > 0) {
            output.WriteMessageArray(1, field_names[0], outputs_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            foreach (global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type element in OutputsList) {
              size += pb::CodedOutputStream.ComputeMessageSize(1, element);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          foreach(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type i in outputs_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          @record other = obj as @record;
          if (other == null) return false;
          if(outputs_.Count != other.outputs_.Count) return false;
          for(int ix=0; ix < outputs_.Count; ix++)
            if(!outputs_[ix].Equals(other.outputs_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("outputs", outputs_, writer);
        }

        public static @record ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static @record ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private @record MakeReadOnly() {
          outputs_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(@record prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<@record, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(@record cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private @record result;

          private @record PrepareBuilder() {
            if (resultIsReadOnly) {
              @record original = result;
              result = new @record();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override @record MessageBeingBuilt {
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

          public override @record DefaultInstanceForType {
            get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.DefaultInstance; }
          }

          public override @record BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is @record) {
              return MergeFrom((@record) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(@record other) {
            if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.DefaultInstance) return this;
            PrepareBuilder();
            if (other.outputs_.Count != 0) {
              result.outputs_.Add(other.outputs_);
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
                int field_ordinal = global::System.Array.BinarySearch(_recordFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _recordFieldTags[field_ordinal];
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
                  input.ReadMessageArray(tag, field_name, result.outputs_, global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.DefaultInstance, extensionRegistry);
                  break;
                }
              }
            }
            return this;
          }

          public pbc::IPopsicleList<global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type> OutputsList {
            get { return PrepareBuilder().outputs_; }
          }
          public int OutputsCount {
            get { return result.OutputsCount; }
          }
          public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type GetOutputs(int index) {
            return result.GetOutputs(index);
          }
          public Builder SetOutputs(int index, global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.outputs_[index] = value;
            return this;
          }
          public Builder AddOutputs(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.outputs_.Add(value);
            return this;
          }
          public Builder AddOutputs(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.outputs_.Add(builderForValue.Build());
            return this;
          }
          public Builder ClearOutputs() {
            PrepareBuilder();
            result.outputs_.Clear();
            return this;
          }

        }
        static @record() {
          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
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
      string[] field_names = _switcherFieldNames;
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
      switcher other = obj as switcher;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static switcher ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static switcher ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private switcher MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(switcher prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<switcher, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(switcher cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private switcher result;

      private switcher PrepareBuilder() {
        if (resultIsReadOnly) {
          switcher original = result;
          result = new switcher();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override switcher MessageBeingBuilt {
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

      public override switcher DefaultInstanceForType {
        get { return global::FrameWork.Data.HardwareCodecs.switcher.DefaultInstance; }
      }

      public override switcher BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is switcher) {
          return MergeFrom((switcher) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(switcher other) {
        if (other == global::FrameWork.Data.HardwareCodecs.switcher.DefaultInstance) return this;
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
            int field_ordinal = global::System.Array.BinarySearch(_switcherFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _switcherFieldTags[field_ordinal];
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
    static switcher() {
      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
