using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.AudioMixer {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class AudioMixerUiConfiguration {
    #region Static variables
    internal static readonly object Descriptor;
    static AudioMixerUiConfiguration() {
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
  public sealed partial class ui_configuration : pb::GeneratedMessageLite<ui_configuration, ui_configuration.Builder> {
    private ui_configuration() { }
    private static readonly ui_configuration defaultInstance = new ui_configuration().MakeReadOnly();
    private static readonly string[] _uiConfigurationFieldNames = new string[] { "presets" };
    private static readonly uint[] _uiConfigurationFieldTags = new uint[] { 10 };
    public static ui_configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override ui_configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override ui_configuration ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      public enum input_type {
        INTERNAL = 0,
        INTERNAL_ONLY = 1,
        TALKBACK = 2,
        PROGRAM = 3,
        ddr = 4,
        internal_source = 5,
        INPUT_TYPE_INTERNAL = 0,
        INPUT_TYPE_TALKBACK = 2,
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class eq : pb::GeneratedMessageLite<eq, eq.Builder> {
        private eq() { }
        private static readonly eq defaultInstance = new eq().MakeReadOnly();
        private static readonly string[] _eqFieldNames = new string[] { "is_enabled" };
        private static readonly uint[] _eqFieldTags = new uint[] { 8 };
        public static eq DefaultInstance {
          get { return defaultInstance; }
        }

        public override eq DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override eq ThisMessage {
          get { return this; }
        }

        public const int IsEnabledFieldNumber = 1;
        private bool hasIsEnabled;
        private bool isEnabled_ = false;
        public bool HasIsEnabled {
          get { return hasIsEnabled; }
        }
        public bool IsEnabled {
          get { return isEnabled_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _eqFieldNames;
          if (hasIsEnabled) {
            output.WriteBool(1, field_names[0], IsEnabled);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsEnabled);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsEnabled) hash ^= isEnabled_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          eq other = obj as eq;
          if (other == null) return false;
          if (hasIsEnabled != other.hasIsEnabled || (hasIsEnabled && !isEnabled_.Equals(other.isEnabled_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_enabled", hasIsEnabled, isEnabled_, writer);
        }

        public static eq ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static eq ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private eq MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(eq prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<eq, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(eq cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private eq result;

          private eq PrepareBuilder() {
            if (resultIsReadOnly) {
              eq original = result;
              result = new eq();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override eq MessageBeingBuilt {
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

          public override eq DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance; }
          }

          public override eq BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is eq) {
              return MergeFrom((eq) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(eq other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsEnabled) {
              IsEnabled = other.IsEnabled;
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
                int field_ordinal = global::System.Array.BinarySearch(_eqFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _eqFieldTags[field_ordinal];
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
                  result.hasIsEnabled = input.ReadBool(ref result.isEnabled_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsEnabled {
            get { return result.hasIsEnabled; }
          }
          public bool IsEnabled {
            get { return result.IsEnabled; }
            set { SetIsEnabled(value); }
          }
          public Builder SetIsEnabled(bool value) {
            PrepareBuilder();
            result.hasIsEnabled = true;
            result.isEnabled_ = value;
            return this;
          }
          public Builder ClearIsEnabled() {
            PrepareBuilder();
            result.hasIsEnabled = false;
            result.isEnabled_ = false;
            return this;
          }

        }
        static eq() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class compressor : pb::GeneratedMessageLite<compressor, compressor.Builder> {
        private compressor() { }
        private static readonly compressor defaultInstance = new compressor().MakeReadOnly();
        private static readonly string[] _compressorFieldNames = new string[] { "is_enabled", "ratio", "threshold" };
        private static readonly uint[] _compressorFieldTags = new uint[] { 8, 25, 17 };
        public static compressor DefaultInstance {
          get { return defaultInstance; }
        }

        public override compressor DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override compressor ThisMessage {
          get { return this; }
        }

        public const int IsEnabledFieldNumber = 1;
        private bool hasIsEnabled;
        private bool isEnabled_ = false;
        public bool HasIsEnabled {
          get { return hasIsEnabled; }
        }
        public bool IsEnabled {
          get { return isEnabled_; }
        }

        public const int ThresholdFieldNumber = 2;
        private bool hasThreshold;
        private double threshold_ = 0D;
        public bool HasThreshold {
          get { return hasThreshold; }
        }
        public double Threshold {
          get { return threshold_; }
        }

        public const int RatioFieldNumber = 3;
        private bool hasRatio;
        private double ratio_ = 0D;
        public bool HasRatio {
          get { return hasRatio; }
        }
        public double Ratio {
          get { return ratio_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _compressorFieldNames;
          if (hasIsEnabled) {
            output.WriteBool(1, field_names[0], IsEnabled);
          }
          if (hasThreshold) {
            output.WriteDouble(2, field_names[2], Threshold);
          }
          if (hasRatio) {
            output.WriteDouble(3, field_names[1], Ratio);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsEnabled);
            }
            if (hasThreshold) {
              size += pb::CodedOutputStream.ComputeDoubleSize(2, Threshold);
            }
            if (hasRatio) {
              size += pb::CodedOutputStream.ComputeDoubleSize(3, Ratio);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsEnabled) hash ^= isEnabled_.GetHashCode();
          if (hasThreshold) hash ^= threshold_.GetHashCode();
          if (hasRatio) hash ^= ratio_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          compressor other = obj as compressor;
          if (other == null) return false;
          if (hasIsEnabled != other.hasIsEnabled || (hasIsEnabled && !isEnabled_.Equals(other.isEnabled_))) return false;
          if (hasThreshold != other.hasThreshold || (hasThreshold && !threshold_.Equals(other.threshold_))) return false;
          if (hasRatio != other.hasRatio || (hasRatio && !ratio_.Equals(other.ratio_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_enabled", hasIsEnabled, isEnabled_, writer);
          PrintField("threshold", hasThreshold, threshold_, writer);
          PrintField("ratio", hasRatio, ratio_, writer);
        }

        public static compressor ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static compressor ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private compressor MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(compressor prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<compressor, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(compressor cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private compressor result;

          private compressor PrepareBuilder() {
            if (resultIsReadOnly) {
              compressor original = result;
              result = new compressor();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override compressor MessageBeingBuilt {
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

          public override compressor DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance; }
          }

          public override compressor BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is compressor) {
              return MergeFrom((compressor) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(compressor other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsEnabled) {
              IsEnabled = other.IsEnabled;
            }
            if (other.HasThreshold) {
              Threshold = other.Threshold;
            }
            if (other.HasRatio) {
              Ratio = other.Ratio;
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
                int field_ordinal = global::System.Array.BinarySearch(_compressorFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _compressorFieldTags[field_ordinal];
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
                  result.hasIsEnabled = input.ReadBool(ref result.isEnabled_);
                  break;
                }
                case 17: {
                  result.hasThreshold = input.ReadDouble(ref result.threshold_);
                  break;
                }
                case 25: {
                  result.hasRatio = input.ReadDouble(ref result.ratio_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsEnabled {
            get { return result.hasIsEnabled; }
          }
          public bool IsEnabled {
            get { return result.IsEnabled; }
            set { SetIsEnabled(value); }
          }
          public Builder SetIsEnabled(bool value) {
            PrepareBuilder();
            result.hasIsEnabled = true;
            result.isEnabled_ = value;
            return this;
          }
          public Builder ClearIsEnabled() {
            PrepareBuilder();
            result.hasIsEnabled = false;
            result.isEnabled_ = false;
            return this;
          }

          public bool HasThreshold {
            get { return result.hasThreshold; }
          }
          public double Threshold {
            get { return result.Threshold; }
            set { SetThreshold(value); }
          }
          public Builder SetThreshold(double value) {
            PrepareBuilder();
            result.hasThreshold = true;
            result.threshold_ = value;
            return this;
          }
          public Builder ClearThreshold() {
            PrepareBuilder();
            result.hasThreshold = false;
            result.threshold_ = 0D;
            return this;
          }

          public bool HasRatio {
            get { return result.hasRatio; }
          }
          public double Ratio {
            get { return result.Ratio; }
            set { SetRatio(value); }
          }
          public Builder SetRatio(double value) {
            PrepareBuilder();
            result.hasRatio = true;
            result.ratio_ = value;
            return this;
          }
          public Builder ClearRatio() {
            PrepareBuilder();
            result.hasRatio = false;
            result.ratio_ = 0D;
            return this;
          }

        }
        static compressor() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class macro_data : pb::GeneratedMessageLite<macro_data, macro_data.Builder> {
        private macro_data() { }
        private static readonly macro_data defaultInstance = new macro_data().MakeReadOnly();
        private static readonly string[] _macroDataFieldNames = new string[] { "delay_ms", "is_enabled", "macro_threshold" };
        private static readonly uint[] _macroDataFieldTags = new uint[] { 24, 8, 17 };
        public static macro_data DefaultInstance {
          get { return defaultInstance; }
        }

        public override macro_data DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override macro_data ThisMessage {
          get { return this; }
        }

        public const int IsEnabledFieldNumber = 1;
        private bool hasIsEnabled;
        private bool isEnabled_ = false;
        public bool HasIsEnabled {
          get { return hasIsEnabled; }
        }
        public bool IsEnabled {
          get { return isEnabled_; }
        }

        public const int MacroThresholdFieldNumber = 2;
        private bool hasMacroThreshold;
        private double macroThreshold_ = 0D;
        public bool HasMacroThreshold {
          get { return hasMacroThreshold; }
        }
        public double MacroThreshold {
          get { return macroThreshold_; }
        }

        public const int DelayMsFieldNumber = 3;
        private bool hasDelayMs;
        private int delayMs_ = 0;
        public bool HasDelayMs {
          get { return hasDelayMs; }
        }
        public int DelayMs {
          get { return delayMs_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _macroDataFieldNames;
          if (hasIsEnabled) {
            output.WriteBool(1, field_names[1], IsEnabled);
          }
          if (hasMacroThreshold) {
            output.WriteDouble(2, field_names[2], MacroThreshold);
          }
          if (hasDelayMs) {
            output.WriteInt32(3, field_names[0], DelayMs);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsEnabled);
            }
            if (hasMacroThreshold) {
              size += pb::CodedOutputStream.ComputeDoubleSize(2, MacroThreshold);
            }
            if (hasDelayMs) {
              size += pb::CodedOutputStream.ComputeInt32Size(3, DelayMs);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsEnabled) hash ^= isEnabled_.GetHashCode();
          if (hasMacroThreshold) hash ^= macroThreshold_.GetHashCode();
          if (hasDelayMs) hash ^= delayMs_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          macro_data other = obj as macro_data;
          if (other == null) return false;
          if (hasIsEnabled != other.hasIsEnabled || (hasIsEnabled && !isEnabled_.Equals(other.isEnabled_))) return false;
          if (hasMacroThreshold != other.hasMacroThreshold || (hasMacroThreshold && !macroThreshold_.Equals(other.macroThreshold_))) return false;
          if (hasDelayMs != other.hasDelayMs || (hasDelayMs && !delayMs_.Equals(other.delayMs_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_enabled", hasIsEnabled, isEnabled_, writer);
          PrintField("macro_threshold", hasMacroThreshold, macroThreshold_, writer);
          PrintField("delay_ms", hasDelayMs, delayMs_, writer);
        }

        public static macro_data ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static macro_data ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private macro_data MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(macro_data prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<macro_data, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(macro_data cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private macro_data result;

          private macro_data PrepareBuilder() {
            if (resultIsReadOnly) {
              macro_data original = result;
              result = new macro_data();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override macro_data MessageBeingBuilt {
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

          public override macro_data DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.DefaultInstance; }
          }

          public override macro_data BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is macro_data) {
              return MergeFrom((macro_data) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(macro_data other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsEnabled) {
              IsEnabled = other.IsEnabled;
            }
            if (other.HasMacroThreshold) {
              MacroThreshold = other.MacroThreshold;
            }
            if (other.HasDelayMs) {
              DelayMs = other.DelayMs;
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
                int field_ordinal = global::System.Array.BinarySearch(_macroDataFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _macroDataFieldTags[field_ordinal];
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
                  result.hasIsEnabled = input.ReadBool(ref result.isEnabled_);
                  break;
                }
                case 17: {
                  result.hasMacroThreshold = input.ReadDouble(ref result.macroThreshold_);
                  break;
                }
                case 24: {
                  result.hasDelayMs = input.ReadInt32(ref result.delayMs_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsEnabled {
            get { return result.hasIsEnabled; }
          }
          public bool IsEnabled {
            get { return result.IsEnabled; }
            set { SetIsEnabled(value); }
          }
          public Builder SetIsEnabled(bool value) {
            PrepareBuilder();
            result.hasIsEnabled = true;
            result.isEnabled_ = value;
            return this;
          }
          public Builder ClearIsEnabled() {
            PrepareBuilder();
            result.hasIsEnabled = false;
            result.isEnabled_ = false;
            return this;
          }

          public bool HasMacroThreshold {
            get { return result.hasMacroThreshold; }
          }
          public double MacroThreshold {
            get { return result.MacroThreshold; }
            set { SetMacroThreshold(value); }
          }
          public Builder SetMacroThreshold(double value) {
            PrepareBuilder();
            result.hasMacroThreshold = true;
            result.macroThreshold_ = value;
            return this;
          }
          public Builder ClearMacroThreshold() {
            PrepareBuilder();
            result.hasMacroThreshold = false;
            result.macroThreshold_ = 0D;
            return this;
          }

          public bool HasDelayMs {
            get { return result.hasDelayMs; }
          }
          public int DelayMs {
            get { return result.DelayMs; }
            set { SetDelayMs(value); }
          }
          public Builder SetDelayMs(int value) {
            PrepareBuilder();
            result.hasDelayMs = true;
            result.delayMs_ = value;
            return this;
          }
          public Builder ClearDelayMs() {
            PrepareBuilder();
            result.hasDelayMs = false;
            result.delayMs_ = 0;
            return this;
          }

        }
        static macro_data() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class input_stream : pb::GeneratedMessageLite<input_stream, input_stream.Builder> {
        private input_stream() { }
        private static readonly input_stream defaultInstance = new input_stream().MakeReadOnly();
        private static readonly string[] _inputStreamFieldNames = new string[] { "audio_delay", "compressor", "display_name", "eq", "fader_level_db", "follow", "follow_sources", "gain", "id", "index", "input_type", "is_ip_source", "is_noise_gate_enabled", "macro_data", "mute", "noise_gate_threshold", "pan", "pan0", "pan1", "routing_masks", "skype_talkback", "slave_indicies", "solo", "source_index", "supported_types", "talk" };
        private static readonly uint[] _inputStreamFieldTags = new uint[] { 101, 210, 194, 202, 37, 72, 80, 89, 10, 16, 24, 176, 160, 146, 40, 157, 109, 133, 141, 120, 56, 168, 48, 184, 112, 64 };
        public static input_stream DefaultInstance {
          get { return defaultInstance; }
        }

        public override input_stream DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override input_stream ThisMessage {
          get { return this; }
        }

        public const int IdFieldNumber = 1;
        private bool hasId;
        private string id_ = "";
        public bool HasId {
          get { return hasId; }
        }
        public string Id {
          get { return id_; }
        }

        public const int IndexFieldNumber = 2;
        private bool hasIndex;
        private int index_ = 0;
        public bool HasIndex {
          get { return hasIndex; }
        }
        public int Index {
          get { return index_; }
        }

        public const int InputTypeFieldNumber = 3;
        private bool hasInputType;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type inputType_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.INTERNAL;
        public bool HasInputType {
          get { return hasInputType; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type InputType {
          get { return inputType_; }
        }

        public const int FaderLevelDbFieldNumber = 4;
        private bool hasFaderLevelDb;
        private float faderLevelDb_ = 0F;
        public bool HasFaderLevelDb {
          get { return hasFaderLevelDb; }
        }
        public float FaderLevelDb {
          get { return faderLevelDb_; }
        }

        public const int MuteFieldNumber = 5;
        private bool hasMute;
        private bool mute_ = false;
        public bool HasMute {
          get { return hasMute; }
        }
        public bool Mute {
          get { return mute_; }
        }

        public const int SoloFieldNumber = 6;
        private bool hasSolo;
        private bool solo_ = false;
        public bool HasSolo {
          get { return hasSolo; }
        }
        public bool Solo {
          get { return solo_; }
        }

        public const int SkypeTalkbackFieldNumber = 7;
        private bool hasSkypeTalkback;
        private bool skypeTalkback_ = false;
        public bool HasSkypeTalkback {
          get { return hasSkypeTalkback; }
        }
        public bool SkypeTalkback {
          get { return skypeTalkback_; }
        }

        public const int TalkFieldNumber = 8;
        private bool hasTalk;
        private bool talk_ = false;
        public bool HasTalk {
          get { return hasTalk; }
        }
        public bool Talk {
          get { return talk_; }
        }

        public const int FollowFieldNumber = 9;
        private bool hasFollow;
        private bool follow_ = false;
        public bool HasFollow {
          get { return hasFollow; }
        }
        public bool Follow {
          get { return follow_; }
        }

        public const int FollowSourcesFieldNumber = 10;
        private pbc::PopsicleList<int> followSources_ = new pbc::PopsicleList<int>();
        public scg::IList<int> FollowSourcesList {
          get { return followSources_; }
        }
        public int FollowSourcesCount {
          get { return followSources_.Count; }
        }
        public int GetFollowSources(int index) {
          return followSources_[index];
        }

        public const int GainFieldNumber = 11;
        private pbc::PopsicleList<double> gain_ = new pbc::PopsicleList<double>();
        public scg::IList<double> GainList {
          get { return gain_; }
        }
        public int GainCount {
          get { return gain_.Count; }
        }
        public double GetGain(int index) {
          return gain_[index];
        }

        public const int AudioDelayFieldNumber = 12;
        private bool hasAudioDelay;
        private float audioDelay_ = 0F;
        public bool HasAudioDelay {
          get { return hasAudioDelay; }
        }
        public float AudioDelay {
          get { return audioDelay_; }
        }

        public const int PanFieldNumber = 13;
        private pbc::PopsicleList<float> pan_ = new pbc::PopsicleList<float>();
        public scg::IList<float> PanList {
          get { return pan_; }
        }
        public int PanCount {
          get { return pan_.Count; }
        }
        public float GetPan(int index) {
          return pan_[index];
        }

        public const int SupportedTypesFieldNumber = 14;
        private pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type> supportedTypes_ = new pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type>();
        public scg::IList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type> SupportedTypesList {
          get { return supportedTypes_; }
        }
        public int SupportedTypesCount {
          get { return supportedTypes_.Count; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type GetSupportedTypes(int index) {
          return supportedTypes_[index];
        }

        public const int RoutingMasksFieldNumber = 15;
        private pbc::PopsicleList<ulong> routingMasks_ = new pbc::PopsicleList<ulong>();
        public scg::IList<ulong> RoutingMasksList {
          get { return routingMasks_; }
        }
        public int RoutingMasksCount {
          get { return routingMasks_.Count; }
        }
        public ulong GetRoutingMasks(int index) {
          return routingMasks_[index];
        }

        public const int Pan0FieldNumber = 16;
        private bool hasPan0;
        private float pan0_ = 0F;
        public bool HasPan0 {
          get { return hasPan0; }
        }
        public float Pan0 {
          get { return pan0_; }
        }

        public const int Pan1FieldNumber = 17;
        private bool hasPan1;
        private float pan1_ = 0F;
        public bool HasPan1 {
          get { return hasPan1; }
        }
        public float Pan1 {
          get { return pan1_; }
        }

        public const int MacroDataFieldNumber = 18;
        private bool hasMacroData;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data macroData_;
        public bool HasMacroData {
          get { return hasMacroData; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data MacroData {
          get { return macroData_ ?? global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.DefaultInstance; }
        }

        public const int NoiseGateThresholdFieldNumber = 19;
        private bool hasNoiseGateThreshold;
        private float noiseGateThreshold_ = 0F;
        public bool HasNoiseGateThreshold {
          get { return hasNoiseGateThreshold; }
        }
        public float NoiseGateThreshold {
          get { return noiseGateThreshold_; }
        }

        public const int IsNoiseGateEnabledFieldNumber = 20;
        private bool hasIsNoiseGateEnabled;
        private bool isNoiseGateEnabled_ = false;
        public bool HasIsNoiseGateEnabled {
          get { return hasIsNoiseGateEnabled; }
        }
        public bool IsNoiseGateEnabled {
          get { return isNoiseGateEnabled_; }
        }

        public const int SlaveIndiciesFieldNumber = 21;
        private pbc::PopsicleList<int> slaveIndicies_ = new pbc::PopsicleList<int>();
        public scg::IList<int> SlaveIndiciesList {
          get { return slaveIndicies_; }
        }
        public int SlaveIndiciesCount {
          get { return slaveIndicies_.Count; }
        }
        public int GetSlaveIndicies(int index) {
          return slaveIndicies_[index];
        }

        public const int IsIpSourceFieldNumber = 22;
        private bool hasIsIpSource;
        private bool isIpSource_ = false;
        public bool HasIsIpSource {
          get { return hasIsIpSource; }
        }
        public bool IsIpSource {
          get { return isIpSource_; }
        }

        public const int SourceIndexFieldNumber = 23;
        private bool hasSourceIndex;
        private int sourceIndex_ = 0;
        public bool HasSourceIndex {
          get { return hasSourceIndex; }
        }
        public int SourceIndex {
          get { return sourceIndex_; }
        }

        public const int DisplayNameFieldNumber = 24;
        private bool hasDisplayName;
        private string displayName_ = "";
        public bool HasDisplayName {
          get { return hasDisplayName; }
        }
        public string DisplayName {
          get { return displayName_; }
        }

        public const int EqFieldNumber = 25;
        private bool hasEq;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq eq_;
        public bool HasEq {
          get { return hasEq; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq Eq {
          get { return eq_ ?? global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance; }
        }

        public const int CompressorFieldNumber = 26;
        private bool hasCompressor;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor compressor_;
        public bool HasCompressor {
          get { return hasCompressor; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor Compressor {
          get { return compressor_ ?? global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _inputStreamFieldNames;
          if (hasId) {
            output.WriteString(1, field_names[8], Id);
          }
          if (hasIndex) {
            output.WriteInt32(2, field_names[9], Index);
          }
          if (hasInputType) {
            output.WriteEnum(3, field_names[10], (int) InputType, InputType);
          }
          if (hasFaderLevelDb) {
            output.WriteFloat(4, field_names[4], FaderLevelDb);
          }
          if (hasMute) {
            output.WriteBool(5, field_names[14], Mute);
          }
          if (hasSolo) {
            output.WriteBool(6, field_names[22], Solo);
          }
          if (hasSkypeTalkback) {
            output.WriteBool(7, field_names[20], SkypeTalkback);
          }
          if (hasTalk) {
            output.WriteBool(8, field_names[25], Talk);
          }
          if (hasFollow) {
            output.WriteBool(9, field_names[5], Follow);
          }
          if (followSources_.Count > 0) {
            output.WriteInt32Array(10, field_names[6], followSources_);
          }
          if (gain_.Count > 0) {
            output.WriteDoubleArray(11, field_names[7], gain_);
          }
          if (hasAudioDelay) {
            output.WriteFloat(12, field_names[0], AudioDelay);
          }
          if (pan_.Count > 0) {
            output.WriteFloatArray(13, field_names[16], pan_);
          }
          if (supportedTypes_.Count > 0) {
            output.WriteEnumArray(14, field_names[24], supportedTypes_);
          }
          if (routingMasks_.Count > 0) {
            output.WriteUInt64Array(15, field_names[19], routingMasks_);
          }
          if (hasPan0) {
            output.WriteFloat(16, field_names[17], Pan0);
          }
          if (hasPan1) {
            output.WriteFloat(17, field_names[18], Pan1);
          }
          if (hasMacroData) {
            output.WriteMessage(18, field_names[13], MacroData);
          }
          if (hasNoiseGateThreshold) {
            output.WriteFloat(19, field_names[15], NoiseGateThreshold);
          }
          if (hasIsNoiseGateEnabled) {
            output.WriteBool(20, field_names[12], IsNoiseGateEnabled);
          }
          if (slaveIndicies_.Count > 0) {
            output.WriteInt32Array(21, field_names[21], slaveIndicies_);
          }
          if (hasIsIpSource) {
            output.WriteBool(22, field_names[11], IsIpSource);
          }
          if (hasSourceIndex) {
            output.WriteInt32(23, field_names[23], SourceIndex);
          }
          if (hasDisplayName) {
            output.WriteString(24, field_names[2], DisplayName);
          }
          if (hasEq) {
            output.WriteMessage(25, field_names[3], Eq);
          }
          if (hasCompressor) {
            output.WriteMessage(26, field_names[1], Compressor);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasId) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Id);
            }
            if (hasIndex) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, Index);
            }
            if (hasInputType) {
              size += pb::CodedOutputStream.ComputeEnumSize(3, (int) InputType);
            }
            if (hasFaderLevelDb) {
              size += pb::CodedOutputStream.ComputeFloatSize(4, FaderLevelDb);
            }
            if (hasMute) {
              size += pb::CodedOutputStream.ComputeBoolSize(5, Mute);
            }
            if (hasSolo) {
              size += pb::CodedOutputStream.ComputeBoolSize(6, Solo);
            }
            if (hasSkypeTalkback) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, SkypeTalkback);
            }
            if (hasTalk) {
              size += pb::CodedOutputStream.ComputeBoolSize(8, Talk);
            }
            if (hasFollow) {
              size += pb::CodedOutputStream.ComputeBoolSize(9, Follow);
            }
            {
              int dataSize = 0;
              foreach (int element in FollowSourcesList) {
                dataSize += pb::CodedOutputStream.ComputeInt32SizeNoTag(element);
              }
              size += dataSize;
              size += 1 * followSources_.Count;
            }
            {
              int dataSize = 0;
              dataSize = 8 * gain_.Count;
              size += dataSize;
              size += 1 * gain_.Count;
            }
            if (hasAudioDelay) {
              size += pb::CodedOutputStream.ComputeFloatSize(12, AudioDelay);
            }
            {
              int dataSize = 0;
              dataSize = 4 * pan_.Count;
              size += dataSize;
              size += 1 * pan_.Count;
            }
            {
              int dataSize = 0;
              if (supportedTypes_.Count > 0) {
                foreach (global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type element in supportedTypes_) {
                  dataSize += pb::CodedOutputStream.ComputeEnumSizeNoTag((int) element);
                }
                size += dataSize;
                size += 1 * supportedTypes_.Count;
              }
            }
            {
              int dataSize = 0;
              foreach (ulong element in RoutingMasksList) {
                dataSize += pb::CodedOutputStream.ComputeUInt64SizeNoTag(element);
              }
              size += dataSize;
              size += 1 * routingMasks_.Count;
            }
            if (hasPan0) {
              size += pb::CodedOutputStream.ComputeFloatSize(16, Pan0);
            }
            if (hasPan1) {
              size += pb::CodedOutputStream.ComputeFloatSize(17, Pan1);
            }
            if (hasMacroData) {
              size += pb::CodedOutputStream.ComputeMessageSize(18, MacroData);
            }
            if (hasNoiseGateThreshold) {
              size += pb::CodedOutputStream.ComputeFloatSize(19, NoiseGateThreshold);
            }
            if (hasIsNoiseGateEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(20, IsNoiseGateEnabled);
            }
            {
              int dataSize = 0;
              foreach (int element in SlaveIndiciesList) {
                dataSize += pb::CodedOutputStream.ComputeInt32SizeNoTag(element);
              }
              size += dataSize;
              size += 2 * slaveIndicies_.Count;
            }
            if (hasIsIpSource) {
              size += pb::CodedOutputStream.ComputeBoolSize(22, IsIpSource);
            }
            if (hasSourceIndex) {
              size += pb::CodedOutputStream.ComputeInt32Size(23, SourceIndex);
            }
            if (hasDisplayName) {
              size += pb::CodedOutputStream.ComputeStringSize(24, DisplayName);
            }
            if (hasEq) {
              size += pb::CodedOutputStream.ComputeMessageSize(25, Eq);
            }
            if (hasCompressor) {
              size += pb::CodedOutputStream.ComputeMessageSize(26, Compressor);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasId) hash ^= id_.GetHashCode();
          if (hasIndex) hash ^= index_.GetHashCode();
          if (hasInputType) hash ^= inputType_.GetHashCode();
          if (hasFaderLevelDb) hash ^= faderLevelDb_.GetHashCode();
          if (hasMute) hash ^= mute_.GetHashCode();
          if (hasSolo) hash ^= solo_.GetHashCode();
          if (hasSkypeTalkback) hash ^= skypeTalkback_.GetHashCode();
          if (hasTalk) hash ^= talk_.GetHashCode();
          if (hasFollow) hash ^= follow_.GetHashCode();
          foreach(int i in followSources_)
            hash ^= i.GetHashCode();
          foreach(double i in gain_)
            hash ^= i.GetHashCode();
          if (hasAudioDelay) hash ^= audioDelay_.GetHashCode();
          foreach(float i in pan_)
            hash ^= i.GetHashCode();
          foreach(global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type i in supportedTypes_)
            hash ^= i.GetHashCode();
          foreach(ulong i in routingMasks_)
            hash ^= i.GetHashCode();
          if (hasPan0) hash ^= pan0_.GetHashCode();
          if (hasPan1) hash ^= pan1_.GetHashCode();
          if (hasMacroData) hash ^= macroData_.GetHashCode();
          if (hasNoiseGateThreshold) hash ^= noiseGateThreshold_.GetHashCode();
          if (hasIsNoiseGateEnabled) hash ^= isNoiseGateEnabled_.GetHashCode();
          foreach(int i in slaveIndicies_)
            hash ^= i.GetHashCode();
          if (hasIsIpSource) hash ^= isIpSource_.GetHashCode();
          if (hasSourceIndex) hash ^= sourceIndex_.GetHashCode();
          if (hasDisplayName) hash ^= displayName_.GetHashCode();
          if (hasEq) hash ^= eq_.GetHashCode();
          if (hasCompressor) hash ^= compressor_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          input_stream other = obj as input_stream;
          if (other == null) return false;
          if (hasId != other.hasId || (hasId && !id_.Equals(other.id_))) return false;
          if (hasIndex != other.hasIndex || (hasIndex && !index_.Equals(other.index_))) return false;
          if (hasInputType != other.hasInputType || (hasInputType && !inputType_.Equals(other.inputType_))) return false;
          if (hasFaderLevelDb != other.hasFaderLevelDb || (hasFaderLevelDb && !faderLevelDb_.Equals(other.faderLevelDb_))) return false;
          if (hasMute != other.hasMute || (hasMute && !mute_.Equals(other.mute_))) return false;
          if (hasSolo != other.hasSolo || (hasSolo && !solo_.Equals(other.solo_))) return false;
          if (hasSkypeTalkback != other.hasSkypeTalkback || (hasSkypeTalkback && !skypeTalkback_.Equals(other.skypeTalkback_))) return false;
          if (hasTalk != other.hasTalk || (hasTalk && !talk_.Equals(other.talk_))) return false;
          if (hasFollow != other.hasFollow || (hasFollow && !follow_.Equals(other.follow_))) return false;
          if(followSources_.Count != other.followSources_.Count) return false;
          for(int ix=0; ix < followSources_.Count; ix++)
            if(!followSources_[ix].Equals(other.followSources_[ix])) return false;
          if(gain_.Count != other.gain_.Count) return false;
          for(int ix=0; ix < gain_.Count; ix++)
            if(!gain_[ix].Equals(other.gain_[ix])) return false;
          if (hasAudioDelay != other.hasAudioDelay || (hasAudioDelay && !audioDelay_.Equals(other.audioDelay_))) return false;
          if(pan_.Count != other.pan_.Count) return false;
          for(int ix=0; ix < pan_.Count; ix++)
            if(!pan_[ix].Equals(other.pan_[ix])) return false;
          if(supportedTypes_.Count != other.supportedTypes_.Count) return false;
          for(int ix=0; ix < supportedTypes_.Count; ix++)
            if(!supportedTypes_[ix].Equals(other.supportedTypes_[ix])) return false;
          if(routingMasks_.Count != other.routingMasks_.Count) return false;
          for(int ix=0; ix < routingMasks_.Count; ix++)
            if(!routingMasks_[ix].Equals(other.routingMasks_[ix])) return false;
          if (hasPan0 != other.hasPan0 || (hasPan0 && !pan0_.Equals(other.pan0_))) return false;
          if (hasPan1 != other.hasPan1 || (hasPan1 && !pan1_.Equals(other.pan1_))) return false;
          if (hasMacroData != other.hasMacroData || (hasMacroData && !macroData_.Equals(other.macroData_))) return false;
          if (hasNoiseGateThreshold != other.hasNoiseGateThreshold || (hasNoiseGateThreshold && !noiseGateThreshold_.Equals(other.noiseGateThreshold_))) return false;
          if (hasIsNoiseGateEnabled != other.hasIsNoiseGateEnabled || (hasIsNoiseGateEnabled && !isNoiseGateEnabled_.Equals(other.isNoiseGateEnabled_))) return false;
          if(slaveIndicies_.Count != other.slaveIndicies_.Count) return false;
          for(int ix=0; ix < slaveIndicies_.Count; ix++)
            if(!slaveIndicies_[ix].Equals(other.slaveIndicies_[ix])) return false;
          if (hasIsIpSource != other.hasIsIpSource || (hasIsIpSource && !isIpSource_.Equals(other.isIpSource_))) return false;
          if (hasSourceIndex != other.hasSourceIndex || (hasSourceIndex && !sourceIndex_.Equals(other.sourceIndex_))) return false;
          if (hasDisplayName != other.hasDisplayName || (hasDisplayName && !displayName_.Equals(other.displayName_))) return false;
          if (hasEq != other.hasEq || (hasEq && !eq_.Equals(other.eq_))) return false;
          if (hasCompressor != other.hasCompressor || (hasCompressor && !compressor_.Equals(other.compressor_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("id", hasId, id_, writer);
          PrintField("index", hasIndex, index_, writer);
          PrintField("input_type", hasInputType, inputType_, writer);
          PrintField("fader_level_db", hasFaderLevelDb, faderLevelDb_, writer);
          PrintField("mute", hasMute, mute_, writer);
          PrintField("solo", hasSolo, solo_, writer);
          PrintField("skype_talkback", hasSkypeTalkback, skypeTalkback_, writer);
          PrintField("talk", hasTalk, talk_, writer);
          PrintField("follow", hasFollow, follow_, writer);
          PrintField("follow_sources", followSources_, writer);
          PrintField("gain", gain_, writer);
          PrintField("audio_delay", hasAudioDelay, audioDelay_, writer);
          PrintField("pan", pan_, writer);
          PrintField("supported_types", supportedTypes_, writer);
          PrintField("routing_masks", routingMasks_, writer);
          PrintField("pan0", hasPan0, pan0_, writer);
          PrintField("pan1", hasPan1, pan1_, writer);
          PrintField("macro_data", hasMacroData, macroData_, writer);
          PrintField("noise_gate_threshold", hasNoiseGateThreshold, noiseGateThreshold_, writer);
          PrintField("is_noise_gate_enabled", hasIsNoiseGateEnabled, isNoiseGateEnabled_, writer);
          PrintField("slave_indicies", slaveIndicies_, writer);
          PrintField("is_ip_source", hasIsIpSource, isIpSource_, writer);
          PrintField("source_index", hasSourceIndex, sourceIndex_, writer);
          PrintField("display_name", hasDisplayName, displayName_, writer);
          PrintField("eq", hasEq, eq_, writer);
          PrintField("compressor", hasCompressor, compressor_, writer);
        }

        public static input_stream ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static input_stream ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private input_stream MakeReadOnly() {
          followSources_.MakeReadOnly();
          gain_.MakeReadOnly();
          pan_.MakeReadOnly();
          supportedTypes_.MakeReadOnly();
          routingMasks_.MakeReadOnly();
          slaveIndicies_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(input_stream prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<input_stream, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(input_stream cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private input_stream result;

          private input_stream PrepareBuilder() {
            if (resultIsReadOnly) {
              input_stream original = result;
              result = new input_stream();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override input_stream MessageBeingBuilt {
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

          public override input_stream DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream.DefaultInstance; }
          }

          public override input_stream BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is input_stream) {
              return MergeFrom((input_stream) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(input_stream other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasId) {
              Id = other.Id;
            }
            if (other.HasIndex) {
              Index = other.Index;
            }
            if (other.HasInputType) {
              InputType = other.InputType;
            }
            if (other.HasFaderLevelDb) {
              FaderLevelDb = other.FaderLevelDb;
            }
            if (other.HasMute) {
              Mute = other.Mute;
            }
            if (other.HasSolo) {
              Solo = other.Solo;
            }
            if (other.HasSkypeTalkback) {
              SkypeTalkback = other.SkypeTalkback;
            }
            if (other.HasTalk) {
              Talk = other.Talk;
            }
            if (other.HasFollow) {
              Follow = other.Follow;
            }
            if (other.followSources_.Count != 0) {
              result.followSources_.Add(other.followSources_);
            }
            if (other.gain_.Count != 0) {
              result.gain_.Add(other.gain_);
            }
            if (other.HasAudioDelay) {
              AudioDelay = other.AudioDelay;
            }
            if (other.pan_.Count != 0) {
              result.pan_.Add(other.pan_);
            }
            if (other.supportedTypes_.Count != 0) {
              result.supportedTypes_.Add(other.supportedTypes_);
            }
            if (other.routingMasks_.Count != 0) {
              result.routingMasks_.Add(other.routingMasks_);
            }
            if (other.HasPan0) {
              Pan0 = other.Pan0;
            }
            if (other.HasPan1) {
              Pan1 = other.Pan1;
            }
            if (other.HasMacroData) {
              MergeMacroData(other.MacroData);
            }
            if (other.HasNoiseGateThreshold) {
              NoiseGateThreshold = other.NoiseGateThreshold;
            }
            if (other.HasIsNoiseGateEnabled) {
              IsNoiseGateEnabled = other.IsNoiseGateEnabled;
            }
            if (other.slaveIndicies_.Count != 0) {
              result.slaveIndicies_.Add(other.slaveIndicies_);
            }
            if (other.HasIsIpSource) {
              IsIpSource = other.IsIpSource;
            }
            if (other.HasSourceIndex) {
              SourceIndex = other.SourceIndex;
            }
            if (other.HasDisplayName) {
              DisplayName = other.DisplayName;
            }
            if (other.HasEq) {
              MergeEq(other.Eq);
            }
            if (other.HasCompressor) {
              MergeCompressor(other.Compressor);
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
                int field_ordinal = global::System.Array.BinarySearch(_inputStreamFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _inputStreamFieldTags[field_ordinal];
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
                  result.hasId = input.ReadString(ref result.id_);
                  break;
                }
                case 16: {
                  result.hasIndex = input.ReadInt32(ref result.index_);
                  break;
                }
                case 24: {
                  object unknown;
                  if(input.ReadEnum(ref result.inputType_, out unknown)) {
                    result.hasInputType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 37: {
                  result.hasFaderLevelDb = input.ReadFloat(ref result.faderLevelDb_);
                  break;
                }
                case 40: {
                  result.hasMute = input.ReadBool(ref result.mute_);
                  break;
                }
                case 48: {
                  result.hasSolo = input.ReadBool(ref result.solo_);
                  break;
                }
                case 56: {
                  result.hasSkypeTalkback = input.ReadBool(ref result.skypeTalkback_);
                  break;
                }
                case 64: {
                  result.hasTalk = input.ReadBool(ref result.talk_);
                  break;
                }
                case 72: {
                  result.hasFollow = input.ReadBool(ref result.follow_);
                  break;
                }
                case 82:
                case 80: {
                  input.ReadInt32Array(tag, field_name, result.followSources_);
                  break;
                }
                case 90:
                case 89: {
                  input.ReadDoubleArray(tag, field_name, result.gain_);
                  break;
                }
                case 101: {
                  result.hasAudioDelay = input.ReadFloat(ref result.audioDelay_);
                  break;
                }
                case 106:
                case 109: {
                  input.ReadFloatArray(tag, field_name, result.pan_);
                  break;
                }
                case 114:
                case 112: {
                  scg::ICollection<object> unknownItems;
                  input.ReadEnumArray<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type>(tag, field_name, result.supportedTypes_, out unknownItems);
                  break;
                }
                case 122:
                case 120: {
                  input.ReadUInt64Array(tag, field_name, result.routingMasks_);
                  break;
                }
                case 133: {
                  result.hasPan0 = input.ReadFloat(ref result.pan0_);
                  break;
                }
                case 141: {
                  result.hasPan1 = input.ReadFloat(ref result.pan1_);
                  break;
                }
                case 146: {
                  global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.Builder subBuilder = global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.CreateBuilder();
                  if (result.hasMacroData) {
                    subBuilder.MergeFrom(MacroData);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  MacroData = subBuilder.BuildPartial();
                  break;
                }
                case 157: {
                  result.hasNoiseGateThreshold = input.ReadFloat(ref result.noiseGateThreshold_);
                  break;
                }
                case 160: {
                  result.hasIsNoiseGateEnabled = input.ReadBool(ref result.isNoiseGateEnabled_);
                  break;
                }
                case 170:
                case 168: {
                  input.ReadInt32Array(tag, field_name, result.slaveIndicies_);
                  break;
                }
                case 176: {
                  result.hasIsIpSource = input.ReadBool(ref result.isIpSource_);
                  break;
                }
                case 184: {
                  result.hasSourceIndex = input.ReadInt32(ref result.sourceIndex_);
                  break;
                }
                case 194: {
                  result.hasDisplayName = input.ReadString(ref result.displayName_);
                  break;
                }
                case 202: {
                  global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.Builder subBuilder = global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.CreateBuilder();
                  if (result.hasEq) {
                    subBuilder.MergeFrom(Eq);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Eq = subBuilder.BuildPartial();
                  break;
                }
                case 210: {
                  global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.Builder subBuilder = global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.CreateBuilder();
                  if (result.hasCompressor) {
                    subBuilder.MergeFrom(Compressor);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Compressor = subBuilder.BuildPartial();
                  break;
                }
              }
            }
            return this;
          }

          public bool HasId {
            get { return result.hasId; }
          }
          public string Id {
            get { return result.Id; }
            set { SetId(value); }
          }
          public Builder SetId(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasId = true;
            result.id_ = value;
            return this;
          }
          public Builder ClearId() {
            PrepareBuilder();
            result.hasId = false;
            result.id_ = "";
            return this;
          }

          public bool HasIndex {
            get { return result.hasIndex; }
          }
          public int Index {
            get { return result.Index; }
            set { SetIndex(value); }
          }
          public Builder SetIndex(int value) {
            PrepareBuilder();
            result.hasIndex = true;
            result.index_ = value;
            return this;
          }
          public Builder ClearIndex() {
            PrepareBuilder();
            result.hasIndex = false;
            result.index_ = 0;
            return this;
          }

          public bool HasInputType {
            get { return result.hasInputType; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type InputType {
            get { return result.InputType; }
            set { SetInputType(value); }
          }
          public Builder SetInputType(global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type value) {
            PrepareBuilder();
            result.hasInputType = true;
            result.inputType_ = value;
            return this;
          }
          public Builder ClearInputType() {
            PrepareBuilder();
            result.hasInputType = false;
            result.inputType_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.INTERNAL;
            return this;
          }

          public bool HasFaderLevelDb {
            get { return result.hasFaderLevelDb; }
          }
          public float FaderLevelDb {
            get { return result.FaderLevelDb; }
            set { SetFaderLevelDb(value); }
          }
          public Builder SetFaderLevelDb(float value) {
            PrepareBuilder();
            result.hasFaderLevelDb = true;
            result.faderLevelDb_ = value;
            return this;
          }
          public Builder ClearFaderLevelDb() {
            PrepareBuilder();
            result.hasFaderLevelDb = false;
            result.faderLevelDb_ = 0F;
            return this;
          }

          public bool HasMute {
            get { return result.hasMute; }
          }
          public bool Mute {
            get { return result.Mute; }
            set { SetMute(value); }
          }
          public Builder SetMute(bool value) {
            PrepareBuilder();
            result.hasMute = true;
            result.mute_ = value;
            return this;
          }
          public Builder ClearMute() {
            PrepareBuilder();
            result.hasMute = false;
            result.mute_ = false;
            return this;
          }

          public bool HasSolo {
            get { return result.hasSolo; }
          }
          public bool Solo {
            get { return result.Solo; }
            set { SetSolo(value); }
          }
          public Builder SetSolo(bool value) {
            PrepareBuilder();
            result.hasSolo = true;
            result.solo_ = value;
            return this;
          }
          public Builder ClearSolo() {
            PrepareBuilder();
            result.hasSolo = false;
            result.solo_ = false;
            return this;
          }

          public bool HasSkypeTalkback {
            get { return result.hasSkypeTalkback; }
          }
          public bool SkypeTalkback {
            get { return result.SkypeTalkback; }
            set { SetSkypeTalkback(value); }
          }
          public Builder SetSkypeTalkback(bool value) {
            PrepareBuilder();
            result.hasSkypeTalkback = true;
            result.skypeTalkback_ = value;
            return this;
          }
          public Builder ClearSkypeTalkback() {
            PrepareBuilder();
            result.hasSkypeTalkback = false;
            result.skypeTalkback_ = false;
            return this;
          }

          public bool HasTalk {
            get { return result.hasTalk; }
          }
          public bool Talk {
            get { return result.Talk; }
            set { SetTalk(value); }
          }
          public Builder SetTalk(bool value) {
            PrepareBuilder();
            result.hasTalk = true;
            result.talk_ = value;
            return this;
          }
          public Builder ClearTalk() {
            PrepareBuilder();
            result.hasTalk = false;
            result.talk_ = false;
            return this;
          }

          public bool HasFollow {
            get { return result.hasFollow; }
          }
          public bool Follow {
            get { return result.Follow; }
            set { SetFollow(value); }
          }
          public Builder SetFollow(bool value) {
            PrepareBuilder();
            result.hasFollow = true;
            result.follow_ = value;
            return this;
          }
          public Builder ClearFollow() {
            PrepareBuilder();
            result.hasFollow = false;
            result.follow_ = false;
            return this;
          }

          public pbc::IPopsicleList<int> FollowSourcesList {
            get { return PrepareBuilder().followSources_; }
          }
          public int FollowSourcesCount {
            get { return result.FollowSourcesCount; }
          }
          public int GetFollowSources(int index) {
            return result.GetFollowSources(index);
          }
          public Builder SetFollowSources(int index, int value) {
            PrepareBuilder();
            result.followSources_[index] = value;
            return this;
          }
          public Builder AddFollowSources(int value) {
            PrepareBuilder();
            result.followSources_.Add(value);
            return this;
          }
          public Builder ClearFollowSources() {
            PrepareBuilder();
            result.followSources_.Clear();
            return this;
          }

          public pbc::IPopsicleList<double> GainList {
            get { return PrepareBuilder().gain_; }
          }
          public int GainCount {
            get { return result.GainCount; }
          }
          public double GetGain(int index) {
            return result.GetGain(index);
          }
          public Builder SetGain(int index, double value) {
            PrepareBuilder();
            result.gain_[index] = value;
            return this;
          }
          public Builder AddGain(double value) {
            PrepareBuilder();
            result.gain_.Add(value);
            return this;
          }
          public Builder ClearGain() {
            PrepareBuilder();
            result.gain_.Clear();
            return this;
          }

          public bool HasAudioDelay {
            get { return result.hasAudioDelay; }
          }
          public float AudioDelay {
            get { return result.AudioDelay; }
            set { SetAudioDelay(value); }
          }
          public Builder SetAudioDelay(float value) {
            PrepareBuilder();
            result.hasAudioDelay = true;
            result.audioDelay_ = value;
            return this;
          }
          public Builder ClearAudioDelay() {
            PrepareBuilder();
            result.hasAudioDelay = false;
            result.audioDelay_ = 0F;
            return this;
          }

          public pbc::IPopsicleList<float> PanList {
            get { return PrepareBuilder().pan_; }
          }
          public int PanCount {
            get { return result.PanCount; }
          }
          public float GetPan(int index) {
            return result.GetPan(index);
          }
          public Builder SetPan(int index, float value) {
            PrepareBuilder();
            result.pan_[index] = value;
            return this;
          }
          public Builder AddPan(float value) {
            PrepareBuilder();
            result.pan_.Add(value);
            return this;
          }
          public Builder ClearPan() {
            PrepareBuilder();
            result.pan_.Clear();
            return this;
          }

          public pbc::IPopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type> SupportedTypesList {
            get { return PrepareBuilder().supportedTypes_; }
          }
          public int SupportedTypesCount {
            get { return result.SupportedTypesCount; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type GetSupportedTypes(int index) {
            return result.GetSupportedTypes(index);
          }
          public Builder SetSupportedTypes(int index, global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type value) {
            PrepareBuilder();
            result.supportedTypes_[index] = value;
            return this;
          }
          public Builder AddSupportedTypes(global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_type value) {
            PrepareBuilder();
            result.supportedTypes_.Add(value);
            return this;
          }
          public Builder ClearSupportedTypes() {
            PrepareBuilder();
            result.supportedTypes_.Clear();
            return this;
          }

          public pbc::IPopsicleList<ulong> RoutingMasksList {
            get { return PrepareBuilder().routingMasks_; }
          }
          public int RoutingMasksCount {
            get { return result.RoutingMasksCount; }
          }
          public ulong GetRoutingMasks(int index) {
            return result.GetRoutingMasks(index);
          }
          public Builder SetRoutingMasks(int index, ulong value) {
            PrepareBuilder();
            result.routingMasks_[index] = value;
            return this;
          }
          public Builder AddRoutingMasks(ulong value) {
            PrepareBuilder();
            result.routingMasks_.Add(value);
            return this;
          }
          public Builder ClearRoutingMasks() {
            PrepareBuilder();
            result.routingMasks_.Clear();
            return this;
          }

          public bool HasPan0 {
            get { return result.hasPan0; }
          }
          public float Pan0 {
            get { return result.Pan0; }
            set { SetPan0(value); }
          }
          public Builder SetPan0(float value) {
            PrepareBuilder();
            result.hasPan0 = true;
            result.pan0_ = value;
            return this;
          }
          public Builder ClearPan0() {
            PrepareBuilder();
            result.hasPan0 = false;
            result.pan0_ = 0F;
            return this;
          }

          public bool HasPan1 {
            get { return result.hasPan1; }
          }
          public float Pan1 {
            get { return result.Pan1; }
            set { SetPan1(value); }
          }
          public Builder SetPan1(float value) {
            PrepareBuilder();
            result.hasPan1 = true;
            result.pan1_ = value;
            return this;
          }
          public Builder ClearPan1() {
            PrepareBuilder();
            result.hasPan1 = false;
            result.pan1_ = 0F;
            return this;
          }

          public bool HasMacroData {
            get { return result.hasMacroData; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data MacroData {
            get { return result.MacroData; }
            set { SetMacroData(value); }
          }
          public Builder SetMacroData(global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasMacroData = true;
            result.macroData_ = value;
            return this;
          }
          public Builder MergeMacroData(global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasMacroData &&
              result.macroData_ != global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.DefaultInstance) {
                result.macroData_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.macro_data.CreateBuilder(result.macroData_).MergeFrom(value).BuildPartial();
            } else {
              result.macroData_ = value;
            }
            result.hasMacroData = true;
            return this;
          }
          public Builder ClearMacroData() {
            PrepareBuilder();
            result.hasMacroData = false;
            result.macroData_ = null;
            return this;
          }

          public bool HasNoiseGateThreshold {
            get { return result.hasNoiseGateThreshold; }
          }
          public float NoiseGateThreshold {
            get { return result.NoiseGateThreshold; }
            set { SetNoiseGateThreshold(value); }
          }
          public Builder SetNoiseGateThreshold(float value) {
            PrepareBuilder();
            result.hasNoiseGateThreshold = true;
            result.noiseGateThreshold_ = value;
            return this;
          }
          public Builder ClearNoiseGateThreshold() {
            PrepareBuilder();
            result.hasNoiseGateThreshold = false;
            result.noiseGateThreshold_ = 0F;
            return this;
          }

          public bool HasIsNoiseGateEnabled {
            get { return result.hasIsNoiseGateEnabled; }
          }
          public bool IsNoiseGateEnabled {
            get { return result.IsNoiseGateEnabled; }
            set { SetIsNoiseGateEnabled(value); }
          }
          public Builder SetIsNoiseGateEnabled(bool value) {
            PrepareBuilder();
            result.hasIsNoiseGateEnabled = true;
            result.isNoiseGateEnabled_ = value;
            return this;
          }
          public Builder ClearIsNoiseGateEnabled() {
            PrepareBuilder();
            result.hasIsNoiseGateEnabled = false;
            result.isNoiseGateEnabled_ = false;
            return this;
          }

          public pbc::IPopsicleList<int> SlaveIndiciesList {
            get { return PrepareBuilder().slaveIndicies_; }
          }
          public int SlaveIndiciesCount {
            get { return result.SlaveIndiciesCount; }
          }
          public int GetSlaveIndicies(int index) {
            return result.GetSlaveIndicies(index);
          }
          public Builder SetSlaveIndicies(int index, int value) {
            PrepareBuilder();
            result.slaveIndicies_[index] = value;
            return this;
          }
          public Builder AddSlaveIndicies(int value) {
            PrepareBuilder();
            result.slaveIndicies_.Add(value);
            return this;
          }
          public Builder ClearSlaveIndicies() {
            PrepareBuilder();
            result.slaveIndicies_.Clear();
            return this;
          }

          public bool HasIsIpSource {
            get { return result.hasIsIpSource; }
          }
          public bool IsIpSource {
            get { return result.IsIpSource; }
            set { SetIsIpSource(value); }
          }
          public Builder SetIsIpSource(bool value) {
            PrepareBuilder();
            result.hasIsIpSource = true;
            result.isIpSource_ = value;
            return this;
          }
          public Builder ClearIsIpSource() {
            PrepareBuilder();
            result.hasIsIpSource = false;
            result.isIpSource_ = false;
            return this;
          }

          public bool HasSourceIndex {
            get { return result.hasSourceIndex; }
          }
          public int SourceIndex {
            get { return result.SourceIndex; }
            set { SetSourceIndex(value); }
          }
          public Builder SetSourceIndex(int value) {
            PrepareBuilder();
            result.hasSourceIndex = true;
            result.sourceIndex_ = value;
            return this;
          }
          public Builder ClearSourceIndex() {
            PrepareBuilder();
            result.hasSourceIndex = false;
            result.sourceIndex_ = 0;
            return this;
          }

          public bool HasDisplayName {
            get { return result.hasDisplayName; }
          }
          public string DisplayName {
            get { return result.DisplayName; }
            set { SetDisplayName(value); }
          }
          public Builder SetDisplayName(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasDisplayName = true;
            result.displayName_ = value;
            return this;
          }
          public Builder ClearDisplayName() {
            PrepareBuilder();
            result.hasDisplayName = false;
            result.displayName_ = "";
            return this;
          }

          public bool HasEq {
            get { return result.hasEq; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq Eq {
            get { return result.Eq; }
            set { SetEq(value); }
          }
          public Builder SetEq(global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasEq = true;
            result.eq_ = value;
            return this;
          }
          public Builder MergeEq(global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasEq &&
              result.eq_ != global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance) {
                result.eq_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.CreateBuilder(result.eq_).MergeFrom(value).BuildPartial();
            } else {
              result.eq_ = value;
            }
            result.hasEq = true;
            return this;
          }
          public Builder ClearEq() {
            PrepareBuilder();
            result.hasEq = false;
            result.eq_ = null;
            return this;
          }

          public bool HasCompressor {
            get { return result.hasCompressor; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor Compressor {
            get { return result.Compressor; }
            set { SetCompressor(value); }
          }
          public Builder SetCompressor(global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasCompressor = true;
            result.compressor_ = value;
            return this;
          }
          public Builder MergeCompressor(global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasCompressor &&
              result.compressor_ != global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance) {
                result.compressor_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.CreateBuilder(result.compressor_).MergeFrom(value).BuildPartial();
            } else {
              result.compressor_ = value;
            }
            result.hasCompressor = true;
            return this;
          }
          public Builder ClearCompressor() {
            PrepareBuilder();
            result.hasCompressor = false;
            result.compressor_ = null;
            return this;
          }

        }
        static input_stream() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class output_stream : pb::GeneratedMessageLite<output_stream, output_stream.Builder> {
        private output_stream() { }
        private static readonly output_stream defaultInstance = new output_stream().MakeReadOnly();
        private static readonly string[] _outputStreamFieldNames = new string[] { "compressor", "display_name", "eq", "fader_level_db", "id", "index", "is_agc_enabled", "mute", "solo" };
        private static readonly uint[] _outputStreamFieldTags = new uint[] { 66, 50, 58, 29, 10, 16, 72, 32, 40 };
        public static output_stream DefaultInstance {
          get { return defaultInstance; }
        }

        public override output_stream DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override output_stream ThisMessage {
          get { return this; }
        }

        public const int IdFieldNumber = 1;
        private bool hasId;
        private string id_ = "";
        public bool HasId {
          get { return hasId; }
        }
        public string Id {
          get { return id_; }
        }

        public const int IndexFieldNumber = 2;
        private bool hasIndex;
        private int index_ = 0;
        public bool HasIndex {
          get { return hasIndex; }
        }
        public int Index {
          get { return index_; }
        }

        public const int FaderLevelDbFieldNumber = 3;
        private bool hasFaderLevelDb;
        private float faderLevelDb_ = 0F;
        public bool HasFaderLevelDb {
          get { return hasFaderLevelDb; }
        }
        public float FaderLevelDb {
          get { return faderLevelDb_; }
        }

        public const int MuteFieldNumber = 4;
        private bool hasMute;
        private bool mute_ = false;
        public bool HasMute {
          get { return hasMute; }
        }
        public bool Mute {
          get { return mute_; }
        }

        public const int SoloFieldNumber = 5;
        private bool hasSolo;
        private bool solo_ = false;
        public bool HasSolo {
          get { return hasSolo; }
        }
        public bool Solo {
          get { return solo_; }
        }

        public const int DisplayNameFieldNumber = 6;
        private bool hasDisplayName;
        private string displayName_ = "";
        public bool HasDisplayName {
          get { return hasDisplayName; }
        }
        public string DisplayName {
          get { return displayName_; }
        }

        public const int EqFieldNumber = 7;
        private bool hasEq;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq eq_;
        public bool HasEq {
          get { return hasEq; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq Eq {
          get { return eq_ ?? global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance; }
        }

        public const int CompressorFieldNumber = 8;
        private bool hasCompressor;
        private global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor compressor_;
        public bool HasCompressor {
          get { return hasCompressor; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor Compressor {
          get { return compressor_ ?? global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance; }
        }

        public const int IsAgcEnabledFieldNumber = 9;
        private bool hasIsAgcEnabled;
        private bool isAgcEnabled_ = false;
        public bool HasIsAgcEnabled {
          get { return hasIsAgcEnabled; }
        }
        public bool IsAgcEnabled {
          get { return isAgcEnabled_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _outputStreamFieldNames;
          if (hasId) {
            output.WriteString(1, field_names[4], Id);
          }
          if (hasIndex) {
            output.WriteInt32(2, field_names[5], Index);
          }
          if (hasFaderLevelDb) {
            output.WriteFloat(3, field_names[3], FaderLevelDb);
          }
          if (hasMute) {
            output.WriteBool(4, field_names[7], Mute);
          }
          if (hasSolo) {
            output.WriteBool(5, field_names[8], Solo);
          }
          if (hasDisplayName) {
            output.WriteString(6, field_names[1], DisplayName);
          }
          if (hasEq) {
            output.WriteMessage(7, field_names[2], Eq);
          }
          if (hasCompressor) {
            output.WriteMessage(8, field_names[0], Compressor);
          }
          if (hasIsAgcEnabled) {
            output.WriteBool(9, field_names[6], IsAgcEnabled);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasId) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Id);
            }
            if (hasIndex) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, Index);
            }
            if (hasFaderLevelDb) {
              size += pb::CodedOutputStream.ComputeFloatSize(3, FaderLevelDb);
            }
            if (hasMute) {
              size += pb::CodedOutputStream.ComputeBoolSize(4, Mute);
            }
            if (hasSolo) {
              size += pb::CodedOutputStream.ComputeBoolSize(5, Solo);
            }
            if (hasDisplayName) {
              size += pb::CodedOutputStream.ComputeStringSize(6, DisplayName);
            }
            if (hasEq) {
              size += pb::CodedOutputStream.ComputeMessageSize(7, Eq);
            }
            if (hasCompressor) {
              size += pb::CodedOutputStream.ComputeMessageSize(8, Compressor);
            }
            if (hasIsAgcEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(9, IsAgcEnabled);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasId) hash ^= id_.GetHashCode();
          if (hasIndex) hash ^= index_.GetHashCode();
          if (hasFaderLevelDb) hash ^= faderLevelDb_.GetHashCode();
          if (hasMute) hash ^= mute_.GetHashCode();
          if (hasSolo) hash ^= solo_.GetHashCode();
          if (hasDisplayName) hash ^= displayName_.GetHashCode();
          if (hasEq) hash ^= eq_.GetHashCode();
          if (hasCompressor) hash ^= compressor_.GetHashCode();
          if (hasIsAgcEnabled) hash ^= isAgcEnabled_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          output_stream other = obj as output_stream;
          if (other == null) return false;
          if (hasId != other.hasId || (hasId && !id_.Equals(other.id_))) return false;
          if (hasIndex != other.hasIndex || (hasIndex && !index_.Equals(other.index_))) return false;
          if (hasFaderLevelDb != other.hasFaderLevelDb || (hasFaderLevelDb && !faderLevelDb_.Equals(other.faderLevelDb_))) return false;
          if (hasMute != other.hasMute || (hasMute && !mute_.Equals(other.mute_))) return false;
          if (hasSolo != other.hasSolo || (hasSolo && !solo_.Equals(other.solo_))) return false;
          if (hasDisplayName != other.hasDisplayName || (hasDisplayName && !displayName_.Equals(other.displayName_))) return false;
          if (hasEq != other.hasEq || (hasEq && !eq_.Equals(other.eq_))) return false;
          if (hasCompressor != other.hasCompressor || (hasCompressor && !compressor_.Equals(other.compressor_))) return false;
          if (hasIsAgcEnabled != other.hasIsAgcEnabled || (hasIsAgcEnabled && !isAgcEnabled_.Equals(other.isAgcEnabled_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("id", hasId, id_, writer);
          PrintField("index", hasIndex, index_, writer);
          PrintField("fader_level_db", hasFaderLevelDb, faderLevelDb_, writer);
          PrintField("mute", hasMute, mute_, writer);
          PrintField("solo", hasSolo, solo_, writer);
          PrintField("display_name", hasDisplayName, displayName_, writer);
          PrintField("eq", hasEq, eq_, writer);
          PrintField("compressor", hasCompressor, compressor_, writer);
          PrintField("is_agc_enabled", hasIsAgcEnabled, isAgcEnabled_, writer);
        }

        public static output_stream ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static output_stream ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private output_stream MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(output_stream prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<output_stream, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(output_stream cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private output_stream result;

          private output_stream PrepareBuilder() {
            if (resultIsReadOnly) {
              output_stream original = result;
              result = new output_stream();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override output_stream MessageBeingBuilt {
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

          public override output_stream DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream.DefaultInstance; }
          }

          public override output_stream BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is output_stream) {
              return MergeFrom((output_stream) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(output_stream other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasId) {
              Id = other.Id;
            }
            if (other.HasIndex) {
              Index = other.Index;
            }
            if (other.HasFaderLevelDb) {
              FaderLevelDb = other.FaderLevelDb;
            }
            if (other.HasMute) {
              Mute = other.Mute;
            }
            if (other.HasSolo) {
              Solo = other.Solo;
            }
            if (other.HasDisplayName) {
              DisplayName = other.DisplayName;
            }
            if (other.HasEq) {
              MergeEq(other.Eq);
            }
            if (other.HasCompressor) {
              MergeCompressor(other.Compressor);
            }
            if (other.HasIsAgcEnabled) {
              IsAgcEnabled = other.IsAgcEnabled;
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
                int field_ordinal = global::System.Array.BinarySearch(_outputStreamFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _outputStreamFieldTags[field_ordinal];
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
                  result.hasId = input.ReadString(ref result.id_);
                  break;
                }
                case 16: {
                  result.hasIndex = input.ReadInt32(ref result.index_);
                  break;
                }
                case 29: {
                  result.hasFaderLevelDb = input.ReadFloat(ref result.faderLevelDb_);
                  break;
                }
                case 32: {
                  result.hasMute = input.ReadBool(ref result.mute_);
                  break;
                }
                case 40: {
                  result.hasSolo = input.ReadBool(ref result.solo_);
                  break;
                }
                case 50: {
                  result.hasDisplayName = input.ReadString(ref result.displayName_);
                  break;
                }
                case 58: {
                  global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.Builder subBuilder = global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.CreateBuilder();
                  if (result.hasEq) {
                    subBuilder.MergeFrom(Eq);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Eq = subBuilder.BuildPartial();
                  break;
                }
                case 66: {
                  global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.Builder subBuilder = global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.CreateBuilder();
                  if (result.hasCompressor) {
                    subBuilder.MergeFrom(Compressor);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Compressor = subBuilder.BuildPartial();
                  break;
                }
                case 72: {
                  result.hasIsAgcEnabled = input.ReadBool(ref result.isAgcEnabled_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasId {
            get { return result.hasId; }
          }
          public string Id {
            get { return result.Id; }
            set { SetId(value); }
          }
          public Builder SetId(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasId = true;
            result.id_ = value;
            return this;
          }
          public Builder ClearId() {
            PrepareBuilder();
            result.hasId = false;
            result.id_ = "";
            return this;
          }

          public bool HasIndex {
            get { return result.hasIndex; }
          }
          public int Index {
            get { return result.Index; }
            set { SetIndex(value); }
          }
          public Builder SetIndex(int value) {
            PrepareBuilder();
            result.hasIndex = true;
            result.index_ = value;
            return this;
          }
          public Builder ClearIndex() {
            PrepareBuilder();
            result.hasIndex = false;
            result.index_ = 0;
            return this;
          }

          public bool HasFaderLevelDb {
            get { return result.hasFaderLevelDb; }
          }
          public float FaderLevelDb {
            get { return result.FaderLevelDb; }
            set { SetFaderLevelDb(value); }
          }
          public Builder SetFaderLevelDb(float value) {
            PrepareBuilder();
            result.hasFaderLevelDb = true;
            result.faderLevelDb_ = value;
            return this;
          }
          public Builder ClearFaderLevelDb() {
            PrepareBuilder();
            result.hasFaderLevelDb = false;
            result.faderLevelDb_ = 0F;
            return this;
          }

          public bool HasMute {
            get { return result.hasMute; }
          }
          public bool Mute {
            get { return result.Mute; }
            set { SetMute(value); }
          }
          public Builder SetMute(bool value) {
            PrepareBuilder();
            result.hasMute = true;
            result.mute_ = value;
            return this;
          }
          public Builder ClearMute() {
            PrepareBuilder();
            result.hasMute = false;
            result.mute_ = false;
            return this;
          }

          public bool HasSolo {
            get { return result.hasSolo; }
          }
          public bool Solo {
            get { return result.Solo; }
            set { SetSolo(value); }
          }
          public Builder SetSolo(bool value) {
            PrepareBuilder();
            result.hasSolo = true;
            result.solo_ = value;
            return this;
          }
          public Builder ClearSolo() {
            PrepareBuilder();
            result.hasSolo = false;
            result.solo_ = false;
            return this;
          }

          public bool HasDisplayName {
            get { return result.hasDisplayName; }
          }
          public string DisplayName {
            get { return result.DisplayName; }
            set { SetDisplayName(value); }
          }
          public Builder SetDisplayName(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasDisplayName = true;
            result.displayName_ = value;
            return this;
          }
          public Builder ClearDisplayName() {
            PrepareBuilder();
            result.hasDisplayName = false;
            result.displayName_ = "";
            return this;
          }

          public bool HasEq {
            get { return result.hasEq; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq Eq {
            get { return result.Eq; }
            set { SetEq(value); }
          }
          public Builder SetEq(global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasEq = true;
            result.eq_ = value;
            return this;
          }
          public Builder MergeEq(global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasEq &&
              result.eq_ != global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.DefaultInstance) {
                result.eq_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.eq.CreateBuilder(result.eq_).MergeFrom(value).BuildPartial();
            } else {
              result.eq_ = value;
            }
            result.hasEq = true;
            return this;
          }
          public Builder ClearEq() {
            PrepareBuilder();
            result.hasEq = false;
            result.eq_ = null;
            return this;
          }

          public bool HasCompressor {
            get { return result.hasCompressor; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor Compressor {
            get { return result.Compressor; }
            set { SetCompressor(value); }
          }
          public Builder SetCompressor(global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasCompressor = true;
            result.compressor_ = value;
            return this;
          }
          public Builder MergeCompressor(global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasCompressor &&
              result.compressor_ != global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.DefaultInstance) {
                result.compressor_ = global::FrameWork.Data.AudioMixer.ui_configuration.Types.compressor.CreateBuilder(result.compressor_).MergeFrom(value).BuildPartial();
            } else {
              result.compressor_ = value;
            }
            result.hasCompressor = true;
            return this;
          }
          public Builder ClearCompressor() {
            PrepareBuilder();
            result.hasCompressor = false;
            result.compressor_ = null;
            return this;
          }

          public bool HasIsAgcEnabled {
            get { return result.hasIsAgcEnabled; }
          }
          public bool IsAgcEnabled {
            get { return result.IsAgcEnabled; }
            set { SetIsAgcEnabled(value); }
          }
          public Builder SetIsAgcEnabled(bool value) {
            PrepareBuilder();
            result.hasIsAgcEnabled = true;
            result.isAgcEnabled_ = value;
            return this;
          }
          public Builder ClearIsAgcEnabled() {
            PrepareBuilder();
            result.hasIsAgcEnabled = false;
            result.isAgcEnabled_ = false;
            return this;
          }

        }
        static output_stream() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class preset : pb::GeneratedMessageLite<preset, preset.Builder> {
        private preset() { }
        private static readonly preset defaultInstance = new preset().MakeReadOnly();
        private static readonly string[] _presetFieldNames = new string[] { "inputs", "outputs" };
        private static readonly uint[] _presetFieldTags = new uint[] { 10, 18 };
        public static preset DefaultInstance {
          get { return defaultInstance; }
        }

        public override preset DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override preset ThisMessage {
          get { return this; }
        }

        public const int InputsFieldNumber = 1;
        private pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream> inputs_ = new pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream>();
        public scg::IList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream> InputsList {
          get { return inputs_; }
        }
        public int InputsCount {
          get { return inputs_.Count; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream GetInputs(int index) {
          return inputs_[index];
        }

        public const int OutputsFieldNumber = 2;
        private pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream> outputs_ = new pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream>();
        public scg::IList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream> OutputsList {
          get { return outputs_; }
        }
        public int OutputsCount {
          get { return outputs_.Count; }
        }
        public global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream GetOutputs(int index) {
          return outputs_[index];
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _presetFieldNames;
          if (inputs_.Count > 0) {
            output.WriteMessageArray(1, field_names[0], inputs_);
          }
          if (outputs_.Count > 0) {
            output.WriteMessageArray(2, field_names[1], outputs_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            foreach (global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream element in InputsList) {
              size += pb::CodedOutputStream.ComputeMessageSize(1, element);
            }
            foreach (global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream element in OutputsList) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, element);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          foreach(global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream i in inputs_)
            hash ^= i.GetHashCode();
          foreach(global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream i in outputs_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          preset other = obj as preset;
          if (other == null) return false;
          if(inputs_.Count != other.inputs_.Count) return false;
          for(int ix=0; ix < inputs_.Count; ix++)
            if(!inputs_[ix].Equals(other.inputs_[ix])) return false;
          if(outputs_.Count != other.outputs_.Count) return false;
          for(int ix=0; ix < outputs_.Count; ix++)
            if(!outputs_[ix].Equals(other.outputs_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("inputs", inputs_, writer);
          PrintField("outputs", outputs_, writer);
        }

        public static preset ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static preset ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private preset MakeReadOnly() {
          inputs_.MakeReadOnly();
          outputs_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(preset prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<preset, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(preset cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private preset result;

          private preset PrepareBuilder() {
            if (resultIsReadOnly) {
              preset original = result;
              result = new preset();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override preset MessageBeingBuilt {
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

          public override preset DefaultInstanceForType {
            get { return global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset.DefaultInstance; }
          }

          public override preset BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is preset) {
              return MergeFrom((preset) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(preset other) {
            if (other == global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset.DefaultInstance) return this;
            PrepareBuilder();
            if (other.inputs_.Count != 0) {
              result.inputs_.Add(other.inputs_);
            }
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
                int field_ordinal = global::System.Array.BinarySearch(_presetFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _presetFieldTags[field_ordinal];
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
                  input.ReadMessageArray(tag, field_name, result.inputs_, global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream.DefaultInstance, extensionRegistry);
                  break;
                }
                case 18: {
                  input.ReadMessageArray(tag, field_name, result.outputs_, global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream.DefaultInstance, extensionRegistry);
                  break;
                }
              }
            }
            return this;
          }

          public pbc::IPopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream> InputsList {
            get { return PrepareBuilder().inputs_; }
          }
          public int InputsCount {
            get { return result.InputsCount; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream GetInputs(int index) {
            return result.GetInputs(index);
          }
          public Builder SetInputs(int index, global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.inputs_[index] = value;
            return this;
          }
          public Builder AddInputs(global::FrameWork.Data.AudioMixer.ui_configuration.Types.input_stream value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.inputs_.Add(value);
            return this;
          }
          public Builder ClearInputs() {
            PrepareBuilder();
            result.inputs_.Clear();
            return this;
          }

          public pbc::IPopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream> OutputsList {
            get { return PrepareBuilder().outputs_; }
          }
          public int OutputsCount {
            get { return result.OutputsCount; }
          }
          public global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream GetOutputs(int index) {
            return result.GetOutputs(index);
          }
          public Builder SetOutputs(int index, global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.outputs_[index] = value;
            return this;
          }
          public Builder AddOutputs(global::FrameWork.Data.AudioMixer.ui_configuration.Types.output_stream value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.outputs_.Add(value);
            return this;
          }
          public Builder ClearOutputs() {
            PrepareBuilder();
            result.outputs_.Clear();
            return this;
          }

        }
        static preset() {
          object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
        }
      }
    }
    #endregion

    public const int PresetsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset> presets_ = new pbc::PopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset>();
    public scg::IList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset> PresetsList {
      get { return presets_; }
    }
    public int PresetsCount {
      get { return presets_.Count; }
    }
    public global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset GetPresets(int index) {
      return presets_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _uiConfigurationFieldNames;
      if (presets_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], presets_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset element in PresetsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset i in presets_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      ui_configuration other = obj as ui_configuration;
      if (other == null) return false;
      if(presets_.Count != other.presets_.Count) return false;
      for(int ix=0; ix < presets_.Count; ix++)
        if(!presets_[ix].Equals(other.presets_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("presets", presets_, writer);
    }

    public static ui_configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static ui_configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private ui_configuration MakeReadOnly() {
      presets_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ui_configuration prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<ui_configuration, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(ui_configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private ui_configuration result;

      private ui_configuration PrepareBuilder() {
        if (resultIsReadOnly) {
          ui_configuration original = result;
          result = new ui_configuration();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override ui_configuration MessageBeingBuilt {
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

      public override ui_configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.AudioMixer.ui_configuration.DefaultInstance; }
      }

      public override ui_configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is ui_configuration) {
          return MergeFrom((ui_configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(ui_configuration other) {
        if (other == global::FrameWork.Data.AudioMixer.ui_configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.presets_.Count != 0) {
          result.presets_.Add(other.presets_);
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
            int field_ordinal = global::System.Array.BinarySearch(_uiConfigurationFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _uiConfigurationFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.presets_, global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset> PresetsList {
        get { return PrepareBuilder().presets_; }
      }
      public int PresetsCount {
        get { return result.PresetsCount; }
      }
      public global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset GetPresets(int index) {
        return result.GetPresets(index);
      }
      public Builder SetPresets(int index, global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.presets_[index] = value;
        return this;
      }
      public Builder AddPresets(global::FrameWork.Data.AudioMixer.ui_configuration.Types.preset value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.presets_.Add(value);
        return this;
      }
      public Builder ClearPresets() {
        PrepareBuilder();
        result.presets_.Clear();
        return this;
      }

    }
    static ui_configuration() {
      object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
