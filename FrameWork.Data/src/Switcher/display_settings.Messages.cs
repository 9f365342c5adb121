using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Switcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class SwitcherDisplaySettings {
    #region Static variables
    internal static readonly object Descriptor;
    static SwitcherDisplaySettings() {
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
  public sealed partial class display_settings : pb::GeneratedMessageLite<display_settings, display_settings.Builder> {
    private display_settings() { }
    private static readonly display_settings defaultInstance = new display_settings().MakeReadOnly();
    private static readonly string[] _displaySettingsFieldNames = new string[] { "developer_mode", "hwnd_container", "hwnd_previews", "hwnd_to_use", "scopes", "window_procamps", "windows" };
    private static readonly uint[] _displaySettingsFieldTags = new uint[] { 40, 56, 48, 32, 26, 18, 10 };
    public static display_settings DefaultInstance {
      get { return defaultInstance; }
    }

    public override display_settings DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override display_settings ThisMessage {
      get { return this; }
    }

    #region Nested types
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class window_procamp_type : pb::GeneratedMessageLite<window_procamp_type, window_procamp_type.Builder> {
        private window_procamp_type() { }
        private static readonly window_procamp_type defaultInstance = new window_procamp_type().MakeReadOnly();
        private static readonly string[] _windowProcampTypeFieldNames = new string[] { "brightness", "contrast", "is_module_enabled", "is_ui_enabled", "saturation" };
        private static readonly uint[] _windowProcampTypeFieldTags = new uint[] { 29, 37, 8, 16, 45 };
        public static window_procamp_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override window_procamp_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override window_procamp_type ThisMessage {
          get { return this; }
        }

        public const int IsModuleEnabledFieldNumber = 1;
        private bool hasIsModuleEnabled;
        private bool isModuleEnabled_ = false;
        public bool HasIsModuleEnabled {
          get { return hasIsModuleEnabled; }
        }
        public bool IsModuleEnabled {
          get { return isModuleEnabled_; }
        }

        public const int IsUiEnabledFieldNumber = 2;
        private bool hasIsUiEnabled;
        private bool isUiEnabled_ = false;
        public bool HasIsUiEnabled {
          get { return hasIsUiEnabled; }
        }
        public bool IsUiEnabled {
          get { return isUiEnabled_; }
        }

        public const int BrightnessFieldNumber = 3;
        private bool hasBrightness;
        private float brightness_ = 0F;
        public bool HasBrightness {
          get { return hasBrightness; }
        }
        public float Brightness {
          get { return brightness_; }
        }

        public const int ContrastFieldNumber = 4;
        private bool hasContrast;
        private float contrast_ = 0F;
        public bool HasContrast {
          get { return hasContrast; }
        }
        public float Contrast {
          get { return contrast_; }
        }

        public const int SaturationFieldNumber = 5;
        private bool hasSaturation;
        private float saturation_ = 0F;
        public bool HasSaturation {
          get { return hasSaturation; }
        }
        public float Saturation {
          get { return saturation_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _windowProcampTypeFieldNames;
          if (hasIsModuleEnabled) {
            output.WriteBool(1, field_names[2], IsModuleEnabled);
          }
          if (hasIsUiEnabled) {
            output.WriteBool(2, field_names[3], IsUiEnabled);
          }
          if (hasBrightness) {
            output.WriteFloat(3, field_names[0], Brightness);
          }
          if (hasContrast) {
            output.WriteFloat(4, field_names[1], Contrast);
          }
          if (hasSaturation) {
            output.WriteFloat(5, field_names[4], Saturation);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsModuleEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsModuleEnabled);
            }
            if (hasIsUiEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(2, IsUiEnabled);
            }
            if (hasBrightness) {
              size += pb::CodedOutputStream.ComputeFloatSize(3, Brightness);
            }
            if (hasContrast) {
              size += pb::CodedOutputStream.ComputeFloatSize(4, Contrast);
            }
            if (hasSaturation) {
              size += pb::CodedOutputStream.ComputeFloatSize(5, Saturation);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsModuleEnabled) hash ^= isModuleEnabled_.GetHashCode();
          if (hasIsUiEnabled) hash ^= isUiEnabled_.GetHashCode();
          if (hasBrightness) hash ^= brightness_.GetHashCode();
          if (hasContrast) hash ^= contrast_.GetHashCode();
          if (hasSaturation) hash ^= saturation_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          window_procamp_type other = obj as window_procamp_type;
          if (other == null) return false;
          if (hasIsModuleEnabled != other.hasIsModuleEnabled || (hasIsModuleEnabled && !isModuleEnabled_.Equals(other.isModuleEnabled_))) return false;
          if (hasIsUiEnabled != other.hasIsUiEnabled || (hasIsUiEnabled && !isUiEnabled_.Equals(other.isUiEnabled_))) return false;
          if (hasBrightness != other.hasBrightness || (hasBrightness && !brightness_.Equals(other.brightness_))) return false;
          if (hasContrast != other.hasContrast || (hasContrast && !contrast_.Equals(other.contrast_))) return false;
          if (hasSaturation != other.hasSaturation || (hasSaturation && !saturation_.Equals(other.saturation_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_module_enabled", hasIsModuleEnabled, isModuleEnabled_, writer);
          PrintField("is_ui_enabled", hasIsUiEnabled, isUiEnabled_, writer);
          PrintField("brightness", hasBrightness, brightness_, writer);
          PrintField("contrast", hasContrast, contrast_, writer);
          PrintField("saturation", hasSaturation, saturation_, writer);
        }

        public static window_procamp_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static window_procamp_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private window_procamp_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(window_procamp_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<window_procamp_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(window_procamp_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private window_procamp_type result;

          private window_procamp_type PrepareBuilder() {
            if (resultIsReadOnly) {
              window_procamp_type original = result;
              result = new window_procamp_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override window_procamp_type MessageBeingBuilt {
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

          public override window_procamp_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type.DefaultInstance; }
          }

          public override window_procamp_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is window_procamp_type) {
              return MergeFrom((window_procamp_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(window_procamp_type other) {
            if (other == global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsModuleEnabled) {
              IsModuleEnabled = other.IsModuleEnabled;
            }
            if (other.HasIsUiEnabled) {
              IsUiEnabled = other.IsUiEnabled;
            }
            if (other.HasBrightness) {
              Brightness = other.Brightness;
            }
            if (other.HasContrast) {
              Contrast = other.Contrast;
            }
            if (other.HasSaturation) {
              Saturation = other.Saturation;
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
                int field_ordinal = global::System.Array.BinarySearch(_windowProcampTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _windowProcampTypeFieldTags[field_ordinal];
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
                  result.hasIsModuleEnabled = input.ReadBool(ref result.isModuleEnabled_);
                  break;
                }
                case 16: {
                  result.hasIsUiEnabled = input.ReadBool(ref result.isUiEnabled_);
                  break;
                }
                case 29: {
                  result.hasBrightness = input.ReadFloat(ref result.brightness_);
                  break;
                }
                case 37: {
                  result.hasContrast = input.ReadFloat(ref result.contrast_);
                  break;
                }
                case 45: {
                  result.hasSaturation = input.ReadFloat(ref result.saturation_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsModuleEnabled {
            get { return result.hasIsModuleEnabled; }
          }
          public bool IsModuleEnabled {
            get { return result.IsModuleEnabled; }
            set { SetIsModuleEnabled(value); }
          }
          public Builder SetIsModuleEnabled(bool value) {
            PrepareBuilder();
            result.hasIsModuleEnabled = true;
            result.isModuleEnabled_ = value;
            return this;
          }
          public Builder ClearIsModuleEnabled() {
            PrepareBuilder();
            result.hasIsModuleEnabled = false;
            result.isModuleEnabled_ = false;
            return this;
          }

          public bool HasIsUiEnabled {
            get { return result.hasIsUiEnabled; }
          }
          public bool IsUiEnabled {
            get { return result.IsUiEnabled; }
            set { SetIsUiEnabled(value); }
          }
          public Builder SetIsUiEnabled(bool value) {
            PrepareBuilder();
            result.hasIsUiEnabled = true;
            result.isUiEnabled_ = value;
            return this;
          }
          public Builder ClearIsUiEnabled() {
            PrepareBuilder();
            result.hasIsUiEnabled = false;
            result.isUiEnabled_ = false;
            return this;
          }

          public bool HasBrightness {
            get { return result.hasBrightness; }
          }
          public float Brightness {
            get { return result.Brightness; }
            set { SetBrightness(value); }
          }
          public Builder SetBrightness(float value) {
            PrepareBuilder();
            result.hasBrightness = true;
            result.brightness_ = value;
            return this;
          }
          public Builder ClearBrightness() {
            PrepareBuilder();
            result.hasBrightness = false;
            result.brightness_ = 0F;
            return this;
          }

          public bool HasContrast {
            get { return result.hasContrast; }
          }
          public float Contrast {
            get { return result.Contrast; }
            set { SetContrast(value); }
          }
          public Builder SetContrast(float value) {
            PrepareBuilder();
            result.hasContrast = true;
            result.contrast_ = value;
            return this;
          }
          public Builder ClearContrast() {
            PrepareBuilder();
            result.hasContrast = false;
            result.contrast_ = 0F;
            return this;
          }

          public bool HasSaturation {
            get { return result.hasSaturation; }
          }
          public float Saturation {
            get { return result.Saturation; }
            set { SetSaturation(value); }
          }
          public Builder SetSaturation(float value) {
            PrepareBuilder();
            result.hasSaturation = true;
            result.saturation_ = value;
            return this;
          }
          public Builder ClearSaturation() {
            PrepareBuilder();
            result.hasSaturation = false;
            result.saturation_ = 0F;
            return this;
          }

        }
        static window_procamp_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
        }
      }


      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class scope_type : pb::GeneratedMessageLite<scope_type, scope_type.Builder> {
        private scope_type() { }
        private static readonly scope_type defaultInstance = new scope_type().MakeReadOnly();
        private static readonly string[] _scopeTypeFieldNames = new string[] { "brightness", "color", "show_source_video_colors" };
        private static readonly uint[] _scopeTypeFieldTags = new uint[] { 13, 26, 16 };
        public static scope_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override scope_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override scope_type ThisMessage {
          get { return this; }
        }

        public const int BrightnessFieldNumber = 1;
        private bool hasBrightness;
        private float brightness_ = 0F;
        public bool HasBrightness {
          get { return hasBrightness; }
        }
        public float Brightness {
          get { return brightness_; }
        }

        public const int ShowSourceVideoColorsFieldNumber = 2;
        private bool hasShowSourceVideoColors;
        private bool showSourceVideoColors_ = false;
        public bool HasShowSourceVideoColors {
          get { return hasShowSourceVideoColors; }
        }
        public bool ShowSourceVideoColors {
          get { return showSourceVideoColors_; }
        }

        public const int ColorFieldNumber = 3;
        private bool hasColor;
        private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type color_;
        public bool HasColor {
          get { return hasColor; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type Color {
          get { return color_ ?? global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _scopeTypeFieldNames;
          if (hasBrightness) {
            output.WriteFloat(1, field_names[0], Brightness);
          }
          if (hasShowSourceVideoColors) {
            output.WriteBool(2, field_names[2], ShowSourceVideoColors);
          }
          if (hasColor) {
            output.WriteMessage(3, field_names[1], Color);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasBrightness) {
              size += pb::CodedOutputStream.ComputeFloatSize(1, Brightness);
            }
            if (hasShowSourceVideoColors) {
              size += pb::CodedOutputStream.ComputeBoolSize(2, ShowSourceVideoColors);
            }
            if (hasColor) {
              size += pb::CodedOutputStream.ComputeMessageSize(3, Color);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasBrightness) hash ^= brightness_.GetHashCode();
          if (hasShowSourceVideoColors) hash ^= showSourceVideoColors_.GetHashCode();
          if (hasColor) hash ^= color_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          scope_type other = obj as scope_type;
          if (other == null) return false;
          if (hasBrightness != other.hasBrightness || (hasBrightness && !brightness_.Equals(other.brightness_))) return false;
          if (hasShowSourceVideoColors != other.hasShowSourceVideoColors || (hasShowSourceVideoColors && !showSourceVideoColors_.Equals(other.showSourceVideoColors_))) return false;
          if (hasColor != other.hasColor || (hasColor && !color_.Equals(other.color_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("brightness", hasBrightness, brightness_, writer);
          PrintField("show_source_video_colors", hasShowSourceVideoColors, showSourceVideoColors_, writer);
          PrintField("color", hasColor, color_, writer);
        }

        public static scope_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static scope_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private scope_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(scope_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<scope_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(scope_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private scope_type result;

          private scope_type PrepareBuilder() {
            if (resultIsReadOnly) {
              scope_type original = result;
              result = new scope_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override scope_type MessageBeingBuilt {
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

          public override scope_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance; }
          }

          public override scope_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is scope_type) {
              return MergeFrom((scope_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(scope_type other) {
            if (other == global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasBrightness) {
              Brightness = other.Brightness;
            }
            if (other.HasShowSourceVideoColors) {
              ShowSourceVideoColors = other.ShowSourceVideoColors;
            }
            if (other.HasColor) {
              MergeColor(other.Color);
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
                int field_ordinal = global::System.Array.BinarySearch(_scopeTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _scopeTypeFieldTags[field_ordinal];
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
                  result.hasBrightness = input.ReadFloat(ref result.brightness_);
                  break;
                }
                case 16: {
                  result.hasShowSourceVideoColors = input.ReadBool(ref result.showSourceVideoColors_);
                  break;
                }
                case 26: {
                  global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder();
                  if (result.hasColor) {
                    subBuilder.MergeFrom(Color);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Color = subBuilder.BuildPartial();
                  break;
                }
              }
            }
            return this;
          }

          public bool HasBrightness {
            get { return result.hasBrightness; }
          }
          public float Brightness {
            get { return result.Brightness; }
            set { SetBrightness(value); }
          }
          public Builder SetBrightness(float value) {
            PrepareBuilder();
            result.hasBrightness = true;
            result.brightness_ = value;
            return this;
          }
          public Builder ClearBrightness() {
            PrepareBuilder();
            result.hasBrightness = false;
            result.brightness_ = 0F;
            return this;
          }

          public bool HasShowSourceVideoColors {
            get { return result.hasShowSourceVideoColors; }
          }
          public bool ShowSourceVideoColors {
            get { return result.ShowSourceVideoColors; }
            set { SetShowSourceVideoColors(value); }
          }
          public Builder SetShowSourceVideoColors(bool value) {
            PrepareBuilder();
            result.hasShowSourceVideoColors = true;
            result.showSourceVideoColors_ = value;
            return this;
          }
          public Builder ClearShowSourceVideoColors() {
            PrepareBuilder();
            result.hasShowSourceVideoColors = false;
            result.showSourceVideoColors_ = false;
            return this;
          }

          public bool HasColor {
            get { return result.hasColor; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type Color {
            get { return result.Color; }
            set { SetColor(value); }
          }
          public Builder SetColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasColor = true;
            result.color_ = value;
            return this;
          }
          public Builder SetColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasColor = true;
            result.color_ = builderForValue.Build();
            return this;
          }
          public Builder MergeColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasColor &&
              result.color_ != global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance) {
                result.color_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder(result.color_).MergeFrom(value).BuildPartial();
            } else {
              result.color_ = value;
            }
            result.hasColor = true;
            return this;
          }
          public Builder ClearColor() {
            PrepareBuilder();
            result.hasColor = false;
            result.color_ = null;
            return this;
          }

        }
        static scope_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
        }
      }

      public sealed partial class video_source_type : pb::GeneratedMessageLite<video_source_type, video_source_type.Builder> {
        private video_source_type() { }
        private static readonly video_source_type defaultInstance = new video_source_type().MakeReadOnly();
        private static readonly string[] _videoSourceTypeFieldNames = new string[] { "audio_row_number", "audio_type", "enabled", "rect", "video_row_number", "video_type", "window_procamp_number", "window_settings" };
        private static readonly uint[] _videoSourceTypeFieldTags = new uint[] { 40, 32, 8, 66, 24, 16, 56, 50 };
        public static video_source_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override video_source_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override video_source_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class rect_type : pb::GeneratedMessageLite<rect_type, rect_type.Builder> {
            private rect_type() { }
            private static readonly rect_type defaultInstance = new rect_type().MakeReadOnly();
            private static readonly string[] _rectTypeFieldNames = new string[] { "bottom", "left", "right", "top" };
            private static readonly uint[] _rectTypeFieldTags = new uint[] { 32, 8, 24, 16 };
            public static rect_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override rect_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override rect_type ThisMessage {
              get { return this; }
            }

            public const int LeftFieldNumber = 1;
            private bool hasLeft;
            private int left_ = 0;
            public bool HasLeft {
              get { return hasLeft; }
            }
            public int Left {
              get { return left_; }
            }

            public const int TopFieldNumber = 2;
            private bool hasTop;
            private int top_ = 0;
            public bool HasTop {
              get { return hasTop; }
            }
            public int Top {
              get { return top_; }
            }

            public const int RightFieldNumber = 3;
            private bool hasRight;
            private int right_ = 0;
            public bool HasRight {
              get { return hasRight; }
            }
            public int Right {
              get { return right_; }
            }

            public const int BottomFieldNumber = 4;
            private bool hasBottom;
            private int bottom_ = 0;
            public bool HasBottom {
              get { return hasBottom; }
            }
            public int Bottom {
              get { return bottom_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _rectTypeFieldNames;
              if (hasLeft) {
                output.WriteInt32(1, field_names[1], Left);
              }
              if (hasTop) {
                output.WriteInt32(2, field_names[3], Top);
              }
              if (hasRight) {
                output.WriteInt32(3, field_names[2], Right);
              }
              if (hasBottom) {
                output.WriteInt32(4, field_names[0], Bottom);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasLeft) {
                  size += pb::CodedOutputStream.ComputeInt32Size(1, Left);
                }
                if (hasTop) {
                  size += pb::CodedOutputStream.ComputeInt32Size(2, Top);
                }
                if (hasRight) {
                  size += pb::CodedOutputStream.ComputeInt32Size(3, Right);
                }
                if (hasBottom) {
                  size += pb::CodedOutputStream.ComputeInt32Size(4, Bottom);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasLeft) hash ^= left_.GetHashCode();
              if (hasTop) hash ^= top_.GetHashCode();
              if (hasRight) hash ^= right_.GetHashCode();
              if (hasBottom) hash ^= bottom_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              rect_type other = obj as rect_type;
              if (other == null) return false;
              if (hasLeft != other.hasLeft || (hasLeft && !left_.Equals(other.left_))) return false;
              if (hasTop != other.hasTop || (hasTop && !top_.Equals(other.top_))) return false;
              if (hasRight != other.hasRight || (hasRight && !right_.Equals(other.right_))) return false;
              if (hasBottom != other.hasBottom || (hasBottom && !bottom_.Equals(other.bottom_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("left", hasLeft, left_, writer);
              PrintField("top", hasTop, top_, writer);
              PrintField("right", hasRight, right_, writer);
              PrintField("bottom", hasBottom, bottom_, writer);
            }

            public static rect_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static rect_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private rect_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(rect_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<rect_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(rect_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private rect_type result;

              private rect_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  rect_type original = result;
                  result = new rect_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override rect_type MessageBeingBuilt {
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

              public override rect_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.DefaultInstance; }
              }

              public override rect_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is rect_type) {
                  return MergeFrom((rect_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(rect_type other) {
                if (other == global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasLeft) {
                  Left = other.Left;
                }
                if (other.HasTop) {
                  Top = other.Top;
                }
                if (other.HasRight) {
                  Right = other.Right;
                }
                if (other.HasBottom) {
                  Bottom = other.Bottom;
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
                    int field_ordinal = global::System.Array.BinarySearch(_rectTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _rectTypeFieldTags[field_ordinal];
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
                      result.hasLeft = input.ReadInt32(ref result.left_);
                      break;
                    }
                    case 16: {
                      result.hasTop = input.ReadInt32(ref result.top_);
                      break;
                    }
                    case 24: {
                      result.hasRight = input.ReadInt32(ref result.right_);
                      break;
                    }
                    case 32: {
                      result.hasBottom = input.ReadInt32(ref result.bottom_);
                      break;
                    }
                  }
                }
                return this;
              }

              public bool HasLeft {
                get { return result.hasLeft; }
              }
              public int Left {
                get { return result.Left; }
                set { SetLeft(value); }
              }
              public Builder SetLeft(int value) {
                PrepareBuilder();
                result.hasLeft = true;
                result.left_ = value;
                return this;
              }
              public Builder ClearLeft() {
                PrepareBuilder();
                result.hasLeft = false;
                result.left_ = 0;
                return this;
              }

              public bool HasTop {
                get { return result.hasTop; }
              }
              public int Top {
                get { return result.Top; }
                set { SetTop(value); }
              }
              public Builder SetTop(int value) {
                PrepareBuilder();
                result.hasTop = true;
                result.top_ = value;
                return this;
              }
              public Builder ClearTop() {
                PrepareBuilder();
                result.hasTop = false;
                result.top_ = 0;
                return this;
              }

              public bool HasRight {
                get { return result.hasRight; }
              }
              public int Right {
                get { return result.Right; }
                set { SetRight(value); }
              }
              public Builder SetRight(int value) {
                PrepareBuilder();
                result.hasRight = true;
                result.right_ = value;
                return this;
              }
              public Builder ClearRight() {
                PrepareBuilder();
                result.hasRight = false;
                result.right_ = 0;
                return this;
              }

              public bool HasBottom {
                get { return result.hasBottom; }
              }
              public int Bottom {
                get { return result.Bottom; }
                set { SetBottom(value); }
              }
              public Builder SetBottom(int value) {
                PrepareBuilder();
                result.hasBottom = true;
                result.bottom_ = value;
                return this;
              }
              public Builder ClearBottom() {
                PrepareBuilder();
                result.hasBottom = false;
                result.bottom_ = 0;
                return this;
              }

            }
            static rect_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
            }
          }

          public enum video_source_enum {
            Smpte = 0,
            OUTPUT = 1,
            OUTPUT_CLEAN = 2,
          }

          public enum audio_source_enum {
            OFF = 0,
            AUDIO_SOURCE_NONE = 1,
            Unsupported = 2,
            VU5_1_25 = 3,
            VU5_1_7ch = 4,
            VU5_1_o_7ch = 5,
            VU5_1o_14 = 6,
            VU5_1o_line = 7,
            VU_7ch = 8,
            two_track = 9,
            Video_In_2 = 10,
            aux = 11,
            aux1 = 12,
            ddr5 = 13,
            ddr7 = 14,
            ddr9 = 15,
            effects = 16,
            Sounds = 17,
          }

          public sealed partial class window_settings_type : pb::GeneratedMessageLite<window_settings_type, window_settings_type.Builder> {
            private window_settings_type() { }
            private static readonly window_settings_type defaultInstance;
            private static readonly string[] _windowSettingsTypeFieldNames;
            private static readonly uint[] _windowSettingsTypeFieldTags;
            private int memoizedSerializedSize = -1;
            public static window_settings_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override window_settings_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override window_settings_type ThisMessage {
              get { return this; }
            }

            #region Nested types
            public static partial class Types {
              public sealed partial class color_type : pb::GeneratedMessageLite<color_type, color_type.Builder> {
                public override void PrintTo(global::System.IO.TextWriter writer) {
                  PrintField("red", hasRed, red_, writer);
                  PrintField("green", hasGreen, green_, writer);
                  PrintField("blue", hasBlue, blue_, writer);
                }

                public static color_type ParseFrom(pb::ByteString data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }
                public static color_type ParseFrom(byte[] data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }

                private color_type MakeReadOnly() {
                  return this;
                }

                public static Builder CreateBuilder() { return new Builder(); }
                public override Builder ToBuilder() { return CreateBuilder(this); }
                public override Builder CreateBuilderForType() { return new Builder(); }
                public static Builder CreateBuilder(color_type prototype) {
                  return new Builder(prototype);
                }

                public sealed partial class Builder : pb::GeneratedBuilderLite<color_type, Builder> {
                  protected override Builder ThisBuilder {
                    get { return this; }
                  }
                  public Builder() {
                    result = DefaultInstance;
                    resultIsReadOnly = true;
                  }
                  internal Builder(color_type cloneFrom) {
                    result = cloneFrom;
                    resultIsReadOnly = true;
                  }

                  private bool resultIsReadOnly;
                  private color_type result;

                  private color_type PrepareBuilder() {
                    if (resultIsReadOnly) {
                      color_type original = result;
                      result = new color_type();
                      resultIsReadOnly = false;
                      MergeFrom(original);
                    }
                    return result;
                  }

                  public override bool IsInitialized {
                    get { return result.IsInitialized; }
                  }

                  protected override color_type MessageBeingBuilt {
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

                  public override color_type DefaultInstanceForType {
                    get { return global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance; }
                  }

                  public override color_type BuildPartial() {
                    if (resultIsReadOnly) {
                      return result;
                    }
                    resultIsReadOnly = true;
                    return result.MakeReadOnly();
                  }

                  public override Builder MergeFrom(pb::IMessageLite other) {
                    if (other is color_type) {
                      return MergeFrom((color_type) other);
                    } else {
                      base.MergeFrom(other);
                      return this;
                    }
                  }

                  public override Builder MergeFrom(color_type other) {
                    if (other == global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance) return this;
                    PrepareBuilder();
                    if (other.HasRed) {
                      Red = other.Red;
                    }
                    if (other.HasGreen) {
                      Green = other.Green;
                    }
                    if (other.HasBlue) {
                      Blue = other.Blue;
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
                        int field_ordinal = global::System.Array.BinarySearch(_colorTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                        if(field_ordinal >= 0)
                          tag = _colorTypeFieldTags[field_ordinal];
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
                        case 805: {
                          result.hasRed = input.ReadFloat(ref result.red_);
                          break;
                        }
                        case 813: {
                          result.hasGreen = input.ReadFloat(ref result.green_);
                          break;
                        }
                        case 821: {
                          result.hasBlue = input.ReadFloat(ref result.blue_);
                          break;
                        }
                      }
                    }
                    return this;
                  }

                  public bool HasRed {
                    get { return result.hasRed; }
                  }
                  public float Red {
                    get { return result.Red; }
                    set { SetRed(value); }
                  }
                  public Builder SetRed(float value) {
                    PrepareBuilder();
                    result.hasRed = true;
                    result.red_ = value;
                    return this;
                  }
                  public Builder ClearRed() {
                    PrepareBuilder();
                    result.hasRed = false;
                    result.red_ = 1F;
                    return this;
                  }

                  public bool HasGreen {
                    get { return result.hasGreen; }
                  }
                  public float Green {
                    get { return result.Green; }
                    set { SetGreen(value); }
                  }
                  public Builder SetGreen(float value) {
                    PrepareBuilder();
                    result.hasGreen = true;
                    result.green_ = value;
                    return this;
                  }
                  public Builder ClearGreen() {
                    PrepareBuilder();
                    result.hasGreen = false;
                    result.green_ = 1F;
                    return this;
                  }

                  public bool HasBlue {
                    get { return result.hasBlue; }
                  }
                  public float Blue {
                    get { return result.Blue; }
                    set { SetBlue(value); }
                  }
                  public Builder SetBlue(float value) {
                    PrepareBuilder();
                    result.hasBlue = true;
                    result.blue_ = value;
                    return this;
                  }
                  public Builder ClearBlue() {
                    PrepareBuilder();
                    result.hasBlue = false;
                    result.blue_ = 1F;
                    return this;
                  }

                }
              }

            }
            #endregion

            public const int CheckerboardFieldNumber = 100;
            private bool hasCheckerboard;
            private bool checkerboard_ = false;
            public bool HasCheckerboard {
              get { return hasCheckerboard; }
            }
            public bool Checkerboard {
              get { return checkerboard_; }
            }

            public const int ShowIllegalFieldNumber = 110;
            private bool hasShowIllegal;
            private bool showIllegal_ = false;
            public bool HasShowIllegal {
              get { return hasShowIllegal; }
            }
            public bool ShowIllegal {
              get { return showIllegal_; }
            }

            public const int ShowAlphaFieldNumber = 120;
            private bool hasShowAlpha;
            private bool showAlpha_ = false;
            public bool HasShowAlpha {
              get { return hasShowAlpha; }
            }
            public bool ShowAlpha {
              get { return showAlpha_; }
            }

            public const int SafeArea43FieldNumber = 130;
            private bool hasSafeArea43;
            private bool safeArea43_ = false;
            public bool HasSafeArea43 {
              get { return hasSafeArea43; }
            }
            public bool SafeArea43 {
              get { return safeArea43_; }
            }

            public const int SafeAreaSquareFieldNumber = 131;
            private bool hasSafeAreaSquare;
            private bool safeAreaSquare_ = false;
            public bool HasSafeAreaSquare {
              get { return hasSafeAreaSquare; }
            }
            public bool SafeAreaSquare {
              get { return safeAreaSquare_; }
            }

            public const int TitleSafeFieldNumber = 140;
            private bool hasTitleSafe;
            private bool titleSafe_ = false;
            public bool HasTitleSafe {
              get { return hasTitleSafe; }
            }
            public bool TitleSafe {
              get { return titleSafe_; }
            }

            public const int CentreCrossFieldNumber = 150;
            private bool hasCentreCross;
            private bool centreCross_ = false;
            public bool HasCentreCross {
              get { return hasCentreCross; }
            }
            public bool CentreCross {
              get { return centreCross_; }
            }

            public const int TrackingFieldNumber = 160;
            private bool hasTracking;
            private bool tracking_ = false;
            public bool HasTracking {
              get { return hasTracking; }
            }
            public bool Tracking {
              get { return tracking_; }
            }

            public const int HotSpotsFieldNumber = 170;
            private bool hasHotSpots;
            private bool hotSpots_ = false;
            public bool HasHotSpots {
              get { return hasHotSpots; }
            }
            public bool HotSpots {
              get { return hotSpots_; }
            }

            public const int FlipLeftRightFieldNumber = 171;
            private bool hasFlipLeftRight;
            private bool flipLeftRight_ = false;
            public bool HasFlipLeftRight {
              get { return hasFlipLeftRight; }
            }
            public bool FlipLeftRight {
              get { return flipLeftRight_; }
            }

            public const int BlueOnlyFieldNumber = 172;
            private bool hasBlueOnly;
            private bool blueOnly_ = false;
            public bool HasBlueOnly {
              get { return hasBlueOnly; }
            }
            public bool BlueOnly {
              get { return blueOnly_; }
            }

            public const int MarkersFieldNumber = 173;
            private bool hasMarkers;
            private bool markers_ = false;
            public bool HasMarkers {
              get { return hasMarkers; }
            }
            public bool Markers {
              get { return markers_; }
            }

            public const int DelegateFieldNumber = 180;
            private bool hasDelegate;
            private bool delegate_ = false;
            public bool HasDelegate {
              get { return hasDelegate; }
            }
            public bool Delegate {
              get { return delegate_; }
            }

            public const int ConfigGearAlphaFieldNumber = 190;
            private bool hasConfigGearAlpha;
            private float configGearAlpha_ = 0F;
            public bool HasConfigGearAlpha {
              get { return hasConfigGearAlpha; }
            }
            public float ConfigGearAlpha {
              get { return configGearAlpha_; }
            }

            public const int ConfigGearColorFieldNumber = 191;
            private bool hasConfigGearColor;
            private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type configGearColor_;
            public bool HasConfigGearColor {
              get { return hasConfigGearColor; }
            }
            public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type ConfigGearColor {
              get { return configGearColor_ ?? global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance; }
            }

            public const int ConfigCameraColorFieldNumber = 192;
            private bool hasConfigCameraColor;
            private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type configCameraColor_;
            public bool HasConfigCameraColor {
              get { return hasConfigCameraColor; }
            }
            public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type ConfigCameraColor {
              get { return configCameraColor_ ?? global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance; }
            }

            public const int ConfigCameraAlphaFieldNumber = 193;
            private bool hasConfigCameraAlpha;
            private float configCameraAlpha_ = 0F;
            public bool HasConfigCameraAlpha {
              get { return hasConfigCameraAlpha; }
            }
            public float ConfigCameraAlpha {
              get { return configCameraAlpha_; }
            }

            public const int ProgramFieldNumber = 200;
            private bool hasProgram;
            private bool program_ = false;
            public bool HasProgram {
              get { return hasProgram; }
            }
            public bool Program {
              get { return program_; }
            }

            public const int PreviewFieldNumber = 210;
            private bool hasPreview;
            private bool preview_ = false;
            public bool HasPreview {
              get { return hasPreview; }
            }
            public bool Preview {
              get { return preview_; }
            }

            public const int InterleavedPreviewModeFieldNumber = 220;
            private bool hasInterleavedPreviewMode;
            private bool interleavedPreviewMode_ = false;
            public bool HasInterleavedPreviewMode {
              get { return hasInterleavedPreviewMode; }
            }
            public bool InterleavedPreviewMode {
              get { return interleavedPreviewMode_; }
            }

            public const int AudioSliderPositionFieldNumber = 230;
            private bool hasAudioSliderPosition;
            private float audioSliderPosition_ = 0F;
            public bool HasAudioSliderPosition {
              get { return hasAudioSliderPosition; }
            }
            public float AudioSliderPosition {
              get { return audioSliderPosition_; }
            }

            public const int AudioSliderAlphaFieldNumber = 231;
            private bool hasAudioSliderAlpha;
            private float audioSliderAlpha_ = 0F;
            public bool HasAudioSliderAlpha {
              get { return hasAudioSliderAlpha; }
            }
            public float AudioSliderAlpha {
              get { return audioSliderAlpha_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _windowSettingsTypeFieldNames;
              if (hasCheckerboard) {
                output.WriteBool(100, field_names[4], Checkerboard);
              }
              if (hasShowIllegal) {
                output.WriteBool(110, field_names[19], ShowIllegal);
              }
              if (hasShowAlpha) {
                output.WriteBool(120, field_names[18], ShowAlpha);
              }
              if (hasSafeArea43) {
                output.WriteBool(130, field_names[16], SafeArea43);
              }
              if (hasSafeAreaSquare) {
                output.WriteBool(131, field_names[17], SafeAreaSquare);
              }
              if (hasTitleSafe) {
                output.WriteBool(140, field_names[20], TitleSafe);
              }
              if (hasCentreCross) {
                output.WriteBool(150, field_names[3], CentreCross);
              }
              if (hasTracking) {
                output.WriteBool(160, field_names[21], Tracking);
              }
              if (hasHotSpots) {
                output.WriteBool(170, field_names[11], HotSpots);
              }
              if (hasFlipLeftRight) {
                output.WriteBool(171, field_names[10], FlipLeftRight);
              }
              if (hasBlueOnly) {
                output.WriteBool(172, field_names[2], BlueOnly);
              }
              if (hasMarkers) {
                output.WriteBool(173, field_names[13], Markers);
              }
              if (hasDelegate) {
                output.WriteBool(180, field_names[9], Delegate);
              }
              if (hasConfigGearAlpha) {
                output.WriteFloat(190, field_names[7], ConfigGearAlpha);
              }
              if (hasConfigGearColor) {
                output.WriteMessage(191, field_names[8], ConfigGearColor);
              }
              if (hasConfigCameraColor) {
                output.WriteMessage(192, field_names[6], ConfigCameraColor);
              }
              if (hasConfigCameraAlpha) {
                output.WriteFloat(193, field_names[5], ConfigCameraAlpha);
              }
              if (hasProgram) {
                output.WriteBool(200, field_names[15], Program);
              }
              if (hasPreview) {
                output.WriteBool(210, field_names[14], Preview);
              }
              if (hasInterleavedPreviewMode) {
                output.WriteBool(220, field_names[12], InterleavedPreviewMode);
              }
              if (hasAudioSliderPosition) {
                output.WriteFloat(230, field_names[1], AudioSliderPosition);
              }
              if (hasAudioSliderAlpha) {
                output.WriteFloat(231, field_names[0], AudioSliderAlpha);
              }
            }

          }

        }
        #endregion

        public const int EnabledFieldNumber = 1;
        private bool hasEnabled;
        private bool enabled_ = true;
        public bool HasEnabled {
          get { return hasEnabled; }
        }
        public bool Enabled {
          get { return enabled_; }
        }

        public const int VideoTypeFieldNumber = 2;
        private bool hasVideoType;
        private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum videoType_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum.Smpte;
        public bool HasVideoType {
          get { return hasVideoType; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum VideoType {
          get { return videoType_; }
        }

        public const int VideoRowNumberFieldNumber = 3;
        private bool hasVideoRowNumber;
        private int videoRowNumber_ = 0;
        public bool HasVideoRowNumber {
          get { return hasVideoRowNumber; }
        }
        public int VideoRowNumber {
          get { return videoRowNumber_; }
        }

        public const int AudioTypeFieldNumber = 4;
        private bool hasAudioType;
        private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum audioType_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.OFF;
        public bool HasAudioType {
          get { return hasAudioType; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum AudioType {
          get { return audioType_; }
        }

        public const int AudioRowNumberFieldNumber = 5;
        private bool hasAudioRowNumber;
        private int audioRowNumber_ = 0;
        public bool HasAudioRowNumber {
          get { return hasAudioRowNumber; }
        }
        public int AudioRowNumber {
          get { return audioRowNumber_; }
        }

        public const int WindowSettingsFieldNumber = 6;
        private bool hasWindowSettings;
        private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type windowSettings_;
        public bool HasWindowSettings {
          get { return hasWindowSettings; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type WindowSettings {
          get { return windowSettings_ ?? global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.DefaultInstance; }
        }

        public const int WindowProcampNumberFieldNumber = 7;
        private bool hasWindowProcampNumber;
        private int windowProcampNumber_ = -1;
        public bool HasWindowProcampNumber {
          get { return hasWindowProcampNumber; }
        }
        public int WindowProcampNumber {
          get { return windowProcampNumber_; }
        }

        public const int RectFieldNumber = 8;
        private bool hasRect;
        private global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type rect_;
        public bool HasRect {
          get { return hasRect; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type Rect {
          get { return rect_ ?? global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.DefaultInstance; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _videoSourceTypeFieldNames;
          if (hasEnabled) {
            output.WriteBool(1, field_names[2], Enabled);
          }
          if (hasVideoType) {
            output.WriteEnum(2, field_names[5], (int) VideoType, VideoType);
          }
          if (hasVideoRowNumber) {
            output.WriteInt32(3, field_names[4], VideoRowNumber);
          }
          if (hasAudioType) {
            output.WriteEnum(4, field_names[1], (int) AudioType, AudioType);
          }
          if (hasAudioRowNumber) {
            output.WriteInt32(5, field_names[0], AudioRowNumber);
          }
          if (hasWindowSettings) {
            output.WriteMessage(6, field_names[7], WindowSettings);
          }
          if (hasWindowProcampNumber) {
            output.WriteInt32(7, field_names[6], WindowProcampNumber);
          }
          if (hasRect) {
            output.WriteMessage(8, field_names[3], Rect);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, Enabled);
            }
            if (hasVideoType) {
              size += pb::CodedOutputStream.ComputeEnumSize(2, (int) VideoType);
            }
            if (hasVideoRowNumber) {
              size += pb::CodedOutputStream.ComputeInt32Size(3, VideoRowNumber);
            }
            if (hasAudioType) {
              size += pb::CodedOutputStream.ComputeEnumSize(4, (int) AudioType);
            }
            if (hasAudioRowNumber) {
              size += pb::CodedOutputStream.ComputeInt32Size(5, AudioRowNumber);
            }
            if (hasWindowSettings) {
              size += pb::CodedOutputStream.ComputeMessageSize(6, WindowSettings);
            }
            if (hasWindowProcampNumber) {
              size += pb::CodedOutputStream.ComputeInt32Size(7, WindowProcampNumber);
            }
            if (hasRect) {
              size += pb::CodedOutputStream.ComputeMessageSize(8, Rect);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasEnabled) hash ^= enabled_.GetHashCode();
          if (hasVideoType) hash ^= videoType_.GetHashCode();
          if (hasVideoRowNumber) hash ^= videoRowNumber_.GetHashCode();
          if (hasAudioType) hash ^= audioType_.GetHashCode();
          if (hasAudioRowNumber) hash ^= audioRowNumber_.GetHashCode();
          if (hasWindowSettings) hash ^= windowSettings_.GetHashCode();
          if (hasWindowProcampNumber) hash ^= windowProcampNumber_.GetHashCode();
          if (hasRect) hash ^= rect_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          video_source_type other = obj as video_source_type;
          if (other == null) return false;
          if (hasEnabled != other.hasEnabled || (hasEnabled && !enabled_.Equals(other.enabled_))) return false;
          if (hasVideoType != other.hasVideoType || (hasVideoType && !videoType_.Equals(other.videoType_))) return false;
          if (hasVideoRowNumber != other.hasVideoRowNumber || (hasVideoRowNumber && !videoRowNumber_.Equals(other.videoRowNumber_))) return false;
          if (hasAudioType != other.hasAudioType || (hasAudioType && !audioType_.Equals(other.audioType_))) return false;
          if (hasAudioRowNumber != other.hasAudioRowNumber || (hasAudioRowNumber && !audioRowNumber_.Equals(other.audioRowNumber_))) return false;
          if (hasWindowSettings != other.hasWindowSettings || (hasWindowSettings && !windowSettings_.Equals(other.windowSettings_))) return false;
          if (hasWindowProcampNumber != other.hasWindowProcampNumber || (hasWindowProcampNumber && !windowProcampNumber_.Equals(other.windowProcampNumber_))) return false;
          if (hasRect != other.hasRect || (hasRect && !rect_.Equals(other.rect_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("enabled", hasEnabled, enabled_, writer);
          PrintField("video_type", hasVideoType, videoType_, writer);
          PrintField("video_row_number", hasVideoRowNumber, videoRowNumber_, writer);
          PrintField("audio_type", hasAudioType, audioType_, writer);
          PrintField("audio_row_number", hasAudioRowNumber, audioRowNumber_, writer);
          PrintField("window_settings", hasWindowSettings, windowSettings_, writer);
          PrintField("window_procamp_number", hasWindowProcampNumber, windowProcampNumber_, writer);
          PrintField("rect", hasRect, rect_, writer);
        }

        public static video_source_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static video_source_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private video_source_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(video_source_type prototype) {
          return new Builder(prototype);
        }

        public sealed partial class Builder : pb::GeneratedBuilderLite<video_source_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(video_source_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private video_source_type result;

          private video_source_type PrepareBuilder() {
            if (resultIsReadOnly) {
              video_source_type original = result;
              result = new video_source_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override video_source_type MessageBeingBuilt {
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

          public override video_source_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.DefaultInstance; }
          }

          public override video_source_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is video_source_type) {
              return MergeFrom((video_source_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(video_source_type other) {
            if (other == global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasEnabled) {
              Enabled = other.Enabled;
            }
            if (other.HasVideoType) {
              VideoType = other.VideoType;
            }
            if (other.HasVideoRowNumber) {
              VideoRowNumber = other.VideoRowNumber;
            }
            if (other.HasAudioType) {
              AudioType = other.AudioType;
            }
            if (other.HasAudioRowNumber) {
              AudioRowNumber = other.AudioRowNumber;
            }
            if (other.HasWindowSettings) {
              MergeWindowSettings(other.WindowSettings);
            }
            if (other.HasWindowProcampNumber) {
              WindowProcampNumber = other.WindowProcampNumber;
            }
            if (other.HasRect) {
              MergeRect(other.Rect);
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
                int field_ordinal = global::System.Array.BinarySearch(_videoSourceTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _videoSourceTypeFieldTags[field_ordinal];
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
                  result.hasEnabled = input.ReadBool(ref result.enabled_);
                  break;
                }
                case 16: {
                  object unknown;
                  if(input.ReadEnum(ref result.videoType_, out unknown)) {
                    result.hasVideoType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 24: {
                  result.hasVideoRowNumber = input.ReadInt32(ref result.videoRowNumber_);
                  break;
                }
                case 32: {
                  object unknown;
                  if(input.ReadEnum(ref result.audioType_, out unknown)) {
                    result.hasAudioType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 40: {
                  result.hasAudioRowNumber = input.ReadInt32(ref result.audioRowNumber_);
                  break;
                }
                case 50: {
                  global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.CreateBuilder();
                  if (result.hasWindowSettings) {
                    subBuilder.MergeFrom(WindowSettings);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  WindowSettings = subBuilder.BuildPartial();
                  break;
                }
                case 56: {
                  result.hasWindowProcampNumber = input.ReadInt32(ref result.windowProcampNumber_);
                  break;
                }
                case 66: {
                  global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.CreateBuilder();
                  if (result.hasRect) {
                    subBuilder.MergeFrom(Rect);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Rect = subBuilder.BuildPartial();
                  break;
                }
              }
            }
            return this;
          }

          public bool HasEnabled {
            get { return result.hasEnabled; }
          }
          public bool Enabled {
            get { return result.Enabled; }
            set { SetEnabled(value); }
          }
          public Builder SetEnabled(bool value) {
            PrepareBuilder();
            result.hasEnabled = true;
            result.enabled_ = value;
            return this;
          }
          public Builder ClearEnabled() {
            PrepareBuilder();
            result.hasEnabled = false;
            result.enabled_ = true;
            return this;
          }

          public bool HasVideoType {
            get { return result.hasVideoType; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum VideoType {
            get { return result.VideoType; }
            set { SetVideoType(value); }
          }
          public Builder SetVideoType(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum value) {
            PrepareBuilder();
            result.hasVideoType = true;
            result.videoType_ = value;
            return this;
          }
          public Builder ClearVideoType() {
            PrepareBuilder();
            result.hasVideoType = false;
            result.videoType_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum.Smpte;
            return this;
          }

          public bool HasVideoRowNumber {
            get { return result.hasVideoRowNumber; }
          }
          public int VideoRowNumber {
            get { return result.VideoRowNumber; }
            set { SetVideoRowNumber(value); }
          }
          public Builder SetVideoRowNumber(int value) {
            PrepareBuilder();
            result.hasVideoRowNumber = true;
            result.videoRowNumber_ = value;
            return this;
          }
          public Builder ClearVideoRowNumber() {
            PrepareBuilder();
            result.hasVideoRowNumber = false;
            result.videoRowNumber_ = 0;
            return this;
          }

          public bool HasAudioType {
            get { return result.hasAudioType; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum AudioType {
            get { return result.AudioType; }
            set { SetAudioType(value); }
          }
          public Builder SetAudioType(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum value) {
            PrepareBuilder();
            result.hasAudioType = true;
            result.audioType_ = value;
            return this;
          }
          public Builder ClearAudioType() {
            PrepareBuilder();
            result.hasAudioType = false;
            result.audioType_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.OFF;
            return this;
          }

          public bool HasAudioRowNumber {
            get { return result.hasAudioRowNumber; }
          }
          public int AudioRowNumber {
            get { return result.AudioRowNumber; }
            set { SetAudioRowNumber(value); }
          }
          public Builder SetAudioRowNumber(int value) {
            PrepareBuilder();
            result.hasAudioRowNumber = true;
            result.audioRowNumber_ = value;
            return this;
          }
          public Builder ClearAudioRowNumber() {
            PrepareBuilder();
            result.hasAudioRowNumber = false;
            result.audioRowNumber_ = 0;
            return this;
          }

          public bool HasWindowSettings {
            get { return result.hasWindowSettings; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type WindowSettings {
            get { return result.WindowSettings; }
            set { SetWindowSettings(value); }
          }
          public Builder SetWindowSettings(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasWindowSettings = true;
            result.windowSettings_ = value;
            return this;
          }
          public Builder SetWindowSettings(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasWindowSettings = true;
            result.windowSettings_ = builderForValue.Build();
            return this;
          }
          public Builder MergeWindowSettings(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasWindowSettings &&
              result.windowSettings_ != global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.DefaultInstance) {
                result.windowSettings_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.CreateBuilder(result.windowSettings_).MergeFrom(value).BuildPartial();
            } else {
              result.windowSettings_ = value;
            }
            result.hasWindowSettings = true;
            return this;
          }
          public Builder ClearWindowSettings() {
            PrepareBuilder();
            result.hasWindowSettings = false;
            result.windowSettings_ = null;
            return this;
          }

          public bool HasWindowProcampNumber {
            get { return result.hasWindowProcampNumber; }
          }
          public int WindowProcampNumber {
            get { return result.WindowProcampNumber; }
            set { SetWindowProcampNumber(value); }
          }
          public Builder SetWindowProcampNumber(int value) {
            PrepareBuilder();
            result.hasWindowProcampNumber = true;
            result.windowProcampNumber_ = value;
            return this;
          }
          public Builder ClearWindowProcampNumber() {
            PrepareBuilder();
            result.hasWindowProcampNumber = false;
            result.windowProcampNumber_ = -1;
            return this;
          }

          public bool HasRect {
            get { return result.hasRect; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type Rect {
            get { return result.Rect; }
            set { SetRect(value); }
          }
          public Builder SetRect(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasRect = true;
            result.rect_ = value;
            return this;
          }
          public Builder SetRect(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasRect = true;
            result.rect_ = builderForValue.Build();
            return this;
          }
          public Builder MergeRect(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasRect &&
              result.rect_ != global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.DefaultInstance) {
                result.rect_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.rect_type.CreateBuilder(result.rect_).MergeFrom(value).BuildPartial();
            } else {
              result.rect_ = value;
            }
            result.hasRect = true;
            return this;
          }
          public Builder ClearRect() {
            PrepareBuilder();
            result.hasRect = false;
            result.rect_ = null;
            return this;
          }

        }
        static video_source_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class scopes_visual_type : pb::GeneratedMessageLite<scopes_visual_type, scopes_visual_type.Builder> {
        private scopes_visual_type() { }
        private static readonly scopes_visual_type defaultInstance = new scopes_visual_type().MakeReadOnly();
        private static readonly string[] _scopesVisualTypeFieldNames = new string[] { "output_num", "scopes_row_number", "scopes_type", "vectorscope", "waveform" };
        private static readonly uint[] _scopesVisualTypeFieldTags = new uint[] { 40, 32, 24, 18, 10 };
        public static scopes_visual_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override scopes_visual_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override scopes_visual_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          public enum scopes_source_enum {
            PREVIEW = 0,
            CLEAN = 1,
            OUTPUT = 2,
            NETWORK = 3,
            PREVIEW_BUS = 4,
          }

        }
        #endregion

        public const int WaveformFieldNumber = 1;
        private bool hasWaveform;
        private global::FrameWork.Data.Switcher.display_settings.Types.scope_type waveform_;
        public bool HasWaveform {
          get { return hasWaveform; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.scope_type Waveform {
          get { return waveform_ ?? global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance; }
        }

        public const int VectorscopeFieldNumber = 2;
        private bool hasVectorscope;
        private global::FrameWork.Data.Switcher.display_settings.Types.scope_type vectorscope_;
        public bool HasVectorscope {
          get { return hasVectorscope; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.scope_type Vectorscope {
          get { return vectorscope_ ?? global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance; }
        }

        public const int ScopesTypeFieldNumber = 3;
        private bool hasScopesType;
        private global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum scopesType_ = global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
        public bool HasScopesType {
          get { return hasScopesType; }
        }
        public global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum ScopesType {
          get { return scopesType_; }
        }

        public const int ScopesRowNumberFieldNumber = 4;
        private bool hasScopesRowNumber;
        private int scopesRowNumber_ = 0;
        public bool HasScopesRowNumber {
          get { return hasScopesRowNumber; }
        }
        public int ScopesRowNumber {
          get { return scopesRowNumber_; }
        }

        public const int OutputNumFieldNumber = 5;
        private bool hasOutputNum;
        private int outputNum_ = 0;
        public bool HasOutputNum {
          get { return hasOutputNum; }
        }
        public int OutputNum {
          get { return outputNum_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _scopesVisualTypeFieldNames;
          if (hasWaveform) {
            output.WriteMessage(1, field_names[4], Waveform);
          }
          if (hasVectorscope) {
            output.WriteMessage(2, field_names[3], Vectorscope);
          }
          if (hasScopesType) {
            output.WriteEnum(3, field_names[2], (int) ScopesType, ScopesType);
          }
          if (hasScopesRowNumber) {
            output.WriteInt32(4, field_names[1], ScopesRowNumber);
          }
          if (hasOutputNum) {
            output.WriteInt32(5, field_names[0], OutputNum);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasWaveform) {
              size += pb::CodedOutputStream.ComputeMessageSize(1, Waveform);
            }
            if (hasVectorscope) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, Vectorscope);
            }
            if (hasScopesType) {
              size += pb::CodedOutputStream.ComputeEnumSize(3, (int) ScopesType);
            }
            if (hasScopesRowNumber) {
              size += pb::CodedOutputStream.ComputeInt32Size(4, ScopesRowNumber);
            }
            if (hasOutputNum) {
              size += pb::CodedOutputStream.ComputeInt32Size(5, OutputNum);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasWaveform) hash ^= waveform_.GetHashCode();
          if (hasVectorscope) hash ^= vectorscope_.GetHashCode();
          if (hasScopesType) hash ^= scopesType_.GetHashCode();
          if (hasScopesRowNumber) hash ^= scopesRowNumber_.GetHashCode();
          if (hasOutputNum) hash ^= outputNum_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          scopes_visual_type other = obj as scopes_visual_type;
          if (other == null) return false;
          if (hasWaveform != other.hasWaveform || (hasWaveform && !waveform_.Equals(other.waveform_))) return false;
          if (hasVectorscope != other.hasVectorscope || (hasVectorscope && !vectorscope_.Equals(other.vectorscope_))) return false;
          if (hasScopesType != other.hasScopesType || (hasScopesType && !scopesType_.Equals(other.scopesType_))) return false;
          if (hasScopesRowNumber != other.hasScopesRowNumber || (hasScopesRowNumber && !scopesRowNumber_.Equals(other.scopesRowNumber_))) return false;
          if (hasOutputNum != other.hasOutputNum || (hasOutputNum && !outputNum_.Equals(other.outputNum_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("waveform", hasWaveform, waveform_, writer);
          PrintField("vectorscope", hasVectorscope, vectorscope_, writer);
          PrintField("scopes_type", hasScopesType, scopesType_, writer);
          PrintField("scopes_row_number", hasScopesRowNumber, scopesRowNumber_, writer);
          PrintField("output_num", hasOutputNum, outputNum_, writer);
        }

        public static scopes_visual_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static scopes_visual_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private scopes_visual_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(scopes_visual_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<scopes_visual_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(scopes_visual_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private scopes_visual_type result;

          private scopes_visual_type PrepareBuilder() {
            if (resultIsReadOnly) {
              scopes_visual_type original = result;
              result = new scopes_visual_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override scopes_visual_type MessageBeingBuilt {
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

          public override scopes_visual_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.DefaultInstance; }
          }

          public override scopes_visual_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is scopes_visual_type) {
              return MergeFrom((scopes_visual_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(scopes_visual_type other) {
            if (other == global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasWaveform) {
              MergeWaveform(other.Waveform);
            }
            if (other.HasVectorscope) {
              MergeVectorscope(other.Vectorscope);
            }
            if (other.HasScopesType) {
              ScopesType = other.ScopesType;
            }
            if (other.HasScopesRowNumber) {
              ScopesRowNumber = other.ScopesRowNumber;
            }
            if (other.HasOutputNum) {
              OutputNum = other.OutputNum;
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
                int field_ordinal = global::System.Array.BinarySearch(_scopesVisualTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _scopesVisualTypeFieldTags[field_ordinal];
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
                  global::FrameWork.Data.Switcher.display_settings.Types.scope_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.scope_type.CreateBuilder();
                  if (result.hasWaveform) {
                    subBuilder.MergeFrom(Waveform);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Waveform = subBuilder.BuildPartial();
                  break;
                }
                case 18: {
                  global::FrameWork.Data.Switcher.display_settings.Types.scope_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.scope_type.CreateBuilder();
                  if (result.hasVectorscope) {
                    subBuilder.MergeFrom(Vectorscope);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Vectorscope = subBuilder.BuildPartial();
                  break;
                }
                case 24: {
                  object unknown;
                  if(input.ReadEnum(ref result.scopesType_, out unknown)) {
                    result.hasScopesType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 32: {
                  result.hasScopesRowNumber = input.ReadInt32(ref result.scopesRowNumber_);
                  break;
                }
                case 40: {
                  result.hasOutputNum = input.ReadInt32(ref result.outputNum_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasWaveform {
            get { return result.hasWaveform; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.scope_type Waveform {
            get { return result.Waveform; }
            set { SetWaveform(value); }
          }
          public Builder SetWaveform(global::FrameWork.Data.Switcher.display_settings.Types.scope_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasWaveform = true;
            result.waveform_ = value;
            return this;
          }
          public Builder SetWaveform(global::FrameWork.Data.Switcher.display_settings.Types.scope_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasWaveform = true;
            result.waveform_ = builderForValue.Build();
            return this;
          }
          public Builder MergeWaveform(global::FrameWork.Data.Switcher.display_settings.Types.scope_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasWaveform &&
              result.waveform_ != global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance) {
                result.waveform_ = global::FrameWork.Data.Switcher.display_settings.Types.scope_type.CreateBuilder(result.waveform_).MergeFrom(value).BuildPartial();
            } else {
              result.waveform_ = value;
            }
            result.hasWaveform = true;
            return this;
          }
          public Builder ClearWaveform() {
            PrepareBuilder();
            result.hasWaveform = false;
            result.waveform_ = null;
            return this;
          }

          public bool HasVectorscope {
            get { return result.hasVectorscope; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.scope_type Vectorscope {
            get { return result.Vectorscope; }
            set { SetVectorscope(value); }
          }
          public Builder SetVectorscope(global::FrameWork.Data.Switcher.display_settings.Types.scope_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasVectorscope = true;
            result.vectorscope_ = value;
            return this;
          }
          public Builder SetVectorscope(global::FrameWork.Data.Switcher.display_settings.Types.scope_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasVectorscope = true;
            result.vectorscope_ = builderForValue.Build();
            return this;
          }
          public Builder MergeVectorscope(global::FrameWork.Data.Switcher.display_settings.Types.scope_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasVectorscope &&
              result.vectorscope_ != global::FrameWork.Data.Switcher.display_settings.Types.scope_type.DefaultInstance) {
                result.vectorscope_ = global::FrameWork.Data.Switcher.display_settings.Types.scope_type.CreateBuilder(result.vectorscope_).MergeFrom(value).BuildPartial();
            } else {
              result.vectorscope_ = value;
            }
            result.hasVectorscope = true;
            return this;
          }
          public Builder ClearVectorscope() {
            PrepareBuilder();
            result.hasVectorscope = false;
            result.vectorscope_ = null;
            return this;
          }

          public bool HasScopesType {
            get { return result.hasScopesType; }
          }
          public global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum ScopesType {
            get { return result.ScopesType; }
            set { SetScopesType(value); }
          }
          public Builder SetScopesType(global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum value) {
            PrepareBuilder();
            result.hasScopesType = true;
            result.scopesType_ = value;
            return this;
          }
          public Builder ClearScopesType() {
            PrepareBuilder();
            result.hasScopesType = false;
            result.scopesType_ = global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
            return this;
          }

          public bool HasScopesRowNumber {
            get { return result.hasScopesRowNumber; }
          }
          public int ScopesRowNumber {
            get { return result.ScopesRowNumber; }
            set { SetScopesRowNumber(value); }
          }
          public Builder SetScopesRowNumber(int value) {
            PrepareBuilder();
            result.hasScopesRowNumber = true;
            result.scopesRowNumber_ = value;
            return this;
          }
          public Builder ClearScopesRowNumber() {
            PrepareBuilder();
            result.hasScopesRowNumber = false;
            result.scopesRowNumber_ = 0;
            return this;
          }

          public bool HasOutputNum {
            get { return result.hasOutputNum; }
          }
          public int OutputNum {
            get { return result.OutputNum; }
            set { SetOutputNum(value); }
          }
          public Builder SetOutputNum(int value) {
            PrepareBuilder();
            result.hasOutputNum = true;
            result.outputNum_ = value;
            return this;
          }
          public Builder ClearOutputNum() {
            PrepareBuilder();
            result.hasOutputNum = false;
            result.outputNum_ = 0;
            return this;
          }

        }
        static scopes_visual_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int WindowsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type> windows_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type>();
    public scg::IList<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type> WindowsList {
      get { return windows_; }
    }
    public int WindowsCount {
      get { return windows_.Count; }
    }
    public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type GetWindows(int index) {
      return windows_[index];
    }

    public const int WindowProcampsFieldNumber = 2;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type> windowProcamps_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type>();
    public scg::IList<global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type> WindowProcampsList {
      get { return windowProcamps_; }
    }
    public int WindowProcampsCount {
      get { return windowProcamps_.Count; }
    }
    public global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type GetWindowProcamps(int index) {
      return windowProcamps_[index];
    }

    public const int ScopesFieldNumber = 3;
    private bool hasScopes;
    private global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type scopes_;
    public bool HasScopes {
      get { return hasScopes; }
    }
    public global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type Scopes {
      get { return scopes_ ?? global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.DefaultInstance; }
    }

    public const int HwndToUseFieldNumber = 4;
    private bool hasHwndToUse;
    private long hwndToUse_ = 0L;
    public bool HasHwndToUse {
      get { return hasHwndToUse; }
    }
    public long HwndToUse {
      get { return hwndToUse_; }
    }

    public const int DeveloperModeFieldNumber = 5;
    private bool hasDeveloperMode;
    private bool developerMode_ = false;
    public bool HasDeveloperMode {
      get { return hasDeveloperMode; }
    }
    public bool DeveloperMode {
      get { return developerMode_; }
    }

    public const int HwndPreviewsFieldNumber = 6;
    private bool hasHwndPreviews;
    private long hwndPreviews_ = 0L;
    public bool HasHwndPreviews {
      get { return hasHwndPreviews; }
    }
    public long HwndPreviews {
      get { return hwndPreviews_; }
    }

    public const int HwndContainerFieldNumber = 7;
    private bool hasHwndContainer;
    private long hwndContainer_ = 0L;
    public bool HasHwndContainer {
      get { return hasHwndContainer; }
    }
    public long HwndContainer {
      get { return hwndContainer_; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _displaySettingsFieldNames;
      if (windows_.Count > 0) {
        output.WriteMessageArray(1, field_names[6], windows_);
      }
      if (windowProcamps_.Count > 0) {
        output.WriteMessageArray(2, field_names[5], windowProcamps_);
      }
      if (hasScopes) {
        output.WriteMessage(3, field_names[4], Scopes);
      }
      if (hasHwndToUse) {
        output.WriteInt64(4, field_names[3], HwndToUse);
      }
      if (hasDeveloperMode) {
        output.WriteBool(5, field_names[0], DeveloperMode);
      }
      if (hasHwndPreviews) {
        output.WriteInt64(6, field_names[2], HwndPreviews);
      }
      if (hasHwndContainer) {
        output.WriteInt64(7, field_names[1], HwndContainer);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Switcher.display_settings.Types.video_source_type element in WindowsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        foreach (global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type element in WindowProcampsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        if (hasScopes) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, Scopes);
        }
        if (hasHwndToUse) {
          size += pb::CodedOutputStream.ComputeInt64Size(4, HwndToUse);
        }
        if (hasDeveloperMode) {
          size += pb::CodedOutputStream.ComputeBoolSize(5, DeveloperMode);
        }
        if (hasHwndPreviews) {
          size += pb::CodedOutputStream.ComputeInt64Size(6, HwndPreviews);
        }
        if (hasHwndContainer) {
          size += pb::CodedOutputStream.ComputeInt64Size(7, HwndContainer);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type i in windows_)
        hash ^= i.GetHashCode();
      foreach(global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type i in windowProcamps_)
        hash ^= i.GetHashCode();
      if (hasScopes) hash ^= scopes_.GetHashCode();
      if (hasHwndToUse) hash ^= hwndToUse_.GetHashCode();
      if (hasDeveloperMode) hash ^= developerMode_.GetHashCode();
      if (hasHwndPreviews) hash ^= hwndPreviews_.GetHashCode();
      if (hasHwndContainer) hash ^= hwndContainer_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      display_settings other = obj as display_settings;
      if (other == null) return false;
      if(windows_.Count != other.windows_.Count) return false;
      for(int ix=0; ix < windows_.Count; ix++)
        if(!windows_[ix].Equals(other.windows_[ix])) return false;
      if(windowProcamps_.Count != other.windowProcamps_.Count) return false;
      for(int ix=0; ix < windowProcamps_.Count; ix++)
        if(!windowProcamps_[ix].Equals(other.windowProcamps_[ix])) return false;
      if (hasScopes != other.hasScopes || (hasScopes && !scopes_.Equals(other.scopes_))) return false;
      if (hasHwndToUse != other.hasHwndToUse || (hasHwndToUse && !hwndToUse_.Equals(other.hwndToUse_))) return false;
      if (hasDeveloperMode != other.hasDeveloperMode || (hasDeveloperMode && !developerMode_.Equals(other.developerMode_))) return false;
      if (hasHwndPreviews != other.hasHwndPreviews || (hasHwndPreviews && !hwndPreviews_.Equals(other.hwndPreviews_))) return false;
      if (hasHwndContainer != other.hasHwndContainer || (hasHwndContainer && !hwndContainer_.Equals(other.hwndContainer_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("windows", windows_, writer);
      PrintField("window_procamps", windowProcamps_, writer);
      PrintField("scopes", hasScopes, scopes_, writer);
      PrintField("hwnd_to_use", hasHwndToUse, hwndToUse_, writer);
      PrintField("developer_mode", hasDeveloperMode, developerMode_, writer);
      PrintField("hwnd_previews", hasHwndPreviews, hwndPreviews_, writer);
      PrintField("hwnd_container", hasHwndContainer, hwndContainer_, writer);
    }

    public static display_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static display_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private display_settings MakeReadOnly() {
      windows_.MakeReadOnly();
      windowProcamps_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(display_settings prototype) {
      return new Builder(prototype);
    }

    public sealed partial class Builder : pb::GeneratedBuilderLite<display_settings, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(display_settings cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private display_settings result;

      private display_settings PrepareBuilder() {
        if (resultIsReadOnly) {
          display_settings original = result;
          result = new display_settings();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override display_settings MessageBeingBuilt {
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

      public override display_settings DefaultInstanceForType {
        get { return global::FrameWork.Data.Switcher.display_settings.DefaultInstance; }
      }

      public override display_settings BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is display_settings) {
          return MergeFrom((display_settings) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(display_settings other) {
        if (other == global::FrameWork.Data.Switcher.display_settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.windows_.Count != 0) {
          result.windows_.Add(other.windows_);
        }
        if (other.windowProcamps_.Count != 0) {
          result.windowProcamps_.Add(other.windowProcamps_);
        }
        if (other.HasScopes) {
          MergeScopes(other.Scopes);
        }
        if (other.HasHwndToUse) {
          HwndToUse = other.HwndToUse;
        }
        if (other.HasDeveloperMode) {
          DeveloperMode = other.DeveloperMode;
        }
        if (other.HasHwndPreviews) {
          HwndPreviews = other.HwndPreviews;
        }
        if (other.HasHwndContainer) {
          HwndContainer = other.HwndContainer;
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
            int field_ordinal = global::System.Array.BinarySearch(_displaySettingsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _displaySettingsFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.windows_, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 18: {
              input.ReadMessageArray(tag, field_name, result.windowProcamps_, global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 26: {
              global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.CreateBuilder();
              if (result.hasScopes) {
                subBuilder.MergeFrom(Scopes);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              Scopes = subBuilder.BuildPartial();
              break;
            }
            case 32: {
              result.hasHwndToUse = input.ReadInt64(ref result.hwndToUse_);
              break;
            }
            case 40: {
              result.hasDeveloperMode = input.ReadBool(ref result.developerMode_);
              break;
            }
            case 48: {
              result.hasHwndPreviews = input.ReadInt64(ref result.hwndPreviews_);
              break;
            }
            case 56: {
              result.hasHwndContainer = input.ReadInt64(ref result.hwndContainer_);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type> WindowsList {
        get { return PrepareBuilder().windows_; }
      }
      public int WindowsCount {
        get { return result.WindowsCount; }
      }
      public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type GetWindows(int index) {
        return result.GetWindows(index);
      }
      public Builder SetWindows(int index, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.windows_[index] = value;
        return this;
      }
      public Builder AddWindows(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.windows_.Add(value);
        return this;
      }
      public Builder AddWindows(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.windows_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearWindows() {
        PrepareBuilder();
        result.windows_.Clear();
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type> WindowProcampsList {
        get { return PrepareBuilder().windowProcamps_; }
      }
      public int WindowProcampsCount {
        get { return result.WindowProcampsCount; }
      }
      public global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type GetWindowProcamps(int index) {
        return result.GetWindowProcamps(index);
      }
      public Builder SetWindowProcamps(int index, global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.windowProcamps_[index] = value;
        return this;
      }
      public Builder AddWindowProcamps(global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.windowProcamps_.Add(value);
        return this;
      }
      public Builder AddWindowProcamps(global::FrameWork.Data.Switcher.display_settings.Types.window_procamp_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.windowProcamps_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearWindowProcamps() {
        PrepareBuilder();
        result.windowProcamps_.Clear();
        return this;
      }

      public bool HasScopes {
        get { return result.hasScopes; }
      }
      public global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type Scopes {
        get { return result.Scopes; }
        set { SetScopes(value); }
      }
      public Builder SetScopes(global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasScopes = true;
        result.scopes_ = value;
        return this;
      }
      public Builder SetScopes(global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasScopes = true;
        result.scopes_ = builderForValue.Build();
        return this;
      }
      public Builder MergeScopes(global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasScopes &&
          result.scopes_ != global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.DefaultInstance) {
            result.scopes_ = global::FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.CreateBuilder(result.scopes_).MergeFrom(value).BuildPartial();
        } else {
          result.scopes_ = value;
        }
        result.hasScopes = true;
        return this;
      }
      public Builder ClearScopes() {
        PrepareBuilder();
        result.hasScopes = false;
        result.scopes_ = null;
        return this;
      }

      public bool HasHwndToUse {
        get { return result.hasHwndToUse; }
      }
      public long HwndToUse {
        get { return result.HwndToUse; }
        set { SetHwndToUse(value); }
      }
      public Builder SetHwndToUse(long value) {
        PrepareBuilder();
        result.hasHwndToUse = true;
        result.hwndToUse_ = value;
        return this;
      }
      public Builder ClearHwndToUse() {
        PrepareBuilder();
        result.hasHwndToUse = false;
        result.hwndToUse_ = 0L;
        return this;
      }

      public bool HasDeveloperMode {
        get { return result.hasDeveloperMode; }
      }
      public bool DeveloperMode {
        get { return result.DeveloperMode; }
        set { SetDeveloperMode(value); }
      }
      public Builder SetDeveloperMode(bool value) {
        PrepareBuilder();
        result.hasDeveloperMode = true;
        result.developerMode_ = value;
        return this;
      }
      public Builder ClearDeveloperMode() {
        PrepareBuilder();
        result.hasDeveloperMode = false;
        result.developerMode_ = false;
        return this;
      }

      public bool HasHwndPreviews {
        get { return result.hasHwndPreviews; }
      }
      public long HwndPreviews {
        get { return result.HwndPreviews; }
        set { SetHwndPreviews(value); }
      }
      public Builder SetHwndPreviews(long value) {
        PrepareBuilder();
        result.hasHwndPreviews = true;
        result.hwndPreviews_ = value;
        return this;
      }
      public Builder ClearHwndPreviews() {
        PrepareBuilder();
        result.hasHwndPreviews = false;
        result.hwndPreviews_ = 0L;
        return this;
      }

      public bool HasHwndContainer {
        get { return result.hasHwndContainer; }
      }
      public long HwndContainer {
        get { return result.HwndContainer; }
        set { SetHwndContainer(value); }
      }
      public Builder SetHwndContainer(long value) {
        PrepareBuilder();
        result.hasHwndContainer = true;
        result.hwndContainer_ = value;
        return this;
      }
      public Builder ClearHwndContainer() {
        PrepareBuilder();
        result.hasHwndContainer = false;
        result.hwndContainer_ = 0L;
        return this;
      }

    }
    static display_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
