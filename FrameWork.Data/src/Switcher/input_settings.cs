using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Switcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class SwitcherInputSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static SwitcherInputSettings() {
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
  public sealed partial class input_settings : pb::GeneratedMessageLite<input_settings, input_settings.Builder> {
    private input_settings() { }
    private static readonly input_settings defaultInstance = new input_settings().MakeReadOnly();
    private static readonly string[] _inputSettingsFieldNames = new string[] { "physical_inputs", "simulated_inputs" };
    private static readonly uint[] _inputSettingsFieldTags = new uint[] { 10, 18 };
    public static input_settings DefaultInstance {
      get { return defaultInstance; }
    }

    public override input_settings DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override input_settings ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class physical_input_type : pb::GeneratedMessageLite<physical_input_type, physical_input_type.Builder> {
        private physical_input_type() { }
        private static readonly physical_input_type defaultInstance = new physical_input_type().MakeReadOnly();
        private static readonly string[] _physicalInputTypeFieldNames = new string[] { "crop", "generate_alpha", "matte", "object_tracking", "premultiplied_alpha", "procamp", "transform", "video_from_source", "view_model_class" };
        private static readonly uint[] _physicalInputTypeFieldTags = new uint[] { 26, 56, 10, 34, 48, 18, 42, 64, 74 };
        public static physical_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override physical_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override physical_input_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class image_transform_type : pb::GeneratedMessageLite<image_transform_type, image_transform_type.Builder> {
            private image_transform_type() { }
            private static readonly image_transform_type defaultInstance = new image_transform_type().MakeReadOnly();
            private static readonly string[] _imageTransformTypeFieldNames = new string[] { "rotation" };
            private static readonly uint[] _imageTransformTypeFieldTags = new uint[] { 8 };
            public static image_transform_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override image_transform_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override image_transform_type ThisMessage {
              get { return this; }
            }

            #region Nested types
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              public enum rotation_type {
                zero_degrees = 0,
                ninety_degrees = 1,
                one_hundred_and_eighty_degrees = 2,
                two_hundred_and_seventy_degrees = 3,
                rotation_type_flip_horizontal = 4,
                rotation_type_flip_vertical = 5,
              }

            }
            #endregion

            public const int RotationFieldNumber = 1;
            private bool hasRotation;
            private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type rotation_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type.zero_degrees;
            public bool HasRotation {
              get { return hasRotation; }
            }
            public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type Rotation {
              get { return rotation_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _imageTransformTypeFieldNames;
              if (hasRotation) {
                output.WriteEnum(1, field_names[0], (int) Rotation, Rotation);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasRotation) {
                  size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Rotation);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasRotation) hash ^= rotation_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              image_transform_type other = obj as image_transform_type;
              if (other == null) return false;
              if (hasRotation != other.hasRotation || (hasRotation && !rotation_.Equals(other.rotation_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("rotation", hasRotation, rotation_, writer);
            }

            public static image_transform_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static image_transform_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private image_transform_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(image_transform_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<image_transform_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(image_transform_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private image_transform_type result;

              private image_transform_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  image_transform_type original = result;
                  result = new image_transform_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override image_transform_type MessageBeingBuilt {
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

              public override image_transform_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance; }
              }

              public override image_transform_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is image_transform_type) {
                  return MergeFrom((image_transform_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(image_transform_type other) {
                if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasRotation) {
                  Rotation = other.Rotation;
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
                    int field_ordinal = global::System.Array.BinarySearch(_imageTransformTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _imageTransformTypeFieldTags[field_ordinal];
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
                      if(input.ReadEnum(ref result.rotation_, out unknown)) {
                        result.hasRotation = true;
                      } else if(unknown is int) {
                      }
                      break;
                    }
                  }
                }
                return this;
              }

              public bool HasRotation {
                get { return result.hasRotation; }
              }
              public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type Rotation {
                get { return result.Rotation; }
                set { SetRotation(value); }
              }
              public Builder SetRotation(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type value) {
                PrepareBuilder();
                result.hasRotation = true;
                result.rotation_ = value;
                return this;
              }
              public Builder ClearRotation() {
                PrepareBuilder();
                result.hasRotation = false;
                result.rotation_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Types.rotation_type.zero_degrees;
                return this;
              }

            }
            static image_transform_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
            }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class input_module_type : pb::GeneratedMessageLite<input_module_type, input_module_type.Builder> {
            private input_module_type() { }
            private static readonly input_module_type defaultInstance = new input_module_type().MakeReadOnly();
            private static readonly string[] _inputModuleTypeFieldNames = new string[] { "is_ui_enabled" };
            private static readonly uint[] _inputModuleTypeFieldTags = new uint[] { 8 };
            public static input_module_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override input_module_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override input_module_type ThisMessage {
              get { return this; }
            }

            public const int IsUiEnabledFieldNumber = 1;
            private bool hasIsUiEnabled;
            private bool isUiEnabled_ = false;
            public bool HasIsUiEnabled {
              get { return hasIsUiEnabled; }
            }
            public bool IsUiEnabled {
              get { return isUiEnabled_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _inputModuleTypeFieldNames;
              if (hasIsUiEnabled) {
                output.WriteBool(1, field_names[0], IsUiEnabled);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasIsUiEnabled) {
                  size += pb::CodedOutputStream.ComputeBoolSize(1, IsUiEnabled);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasIsUiEnabled) hash ^= isUiEnabled_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              input_module_type other = obj as input_module_type;
              if (other == null) return false;
              if (hasIsUiEnabled != other.hasIsUiEnabled || (hasIsUiEnabled && !isUiEnabled_.Equals(other.isUiEnabled_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("is_ui_enabled", hasIsUiEnabled, isUiEnabled_, writer);
            }

            public static input_module_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static input_module_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private input_module_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(input_module_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<input_module_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(input_module_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private input_module_type result;

              private input_module_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  input_module_type original = result;
                  result = new input_module_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override input_module_type MessageBeingBuilt {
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

              public override input_module_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance; }
              }

              public override input_module_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is input_module_type) {
                  return MergeFrom((input_module_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(input_module_type other) {
                if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasIsUiEnabled) {
                  IsUiEnabled = other.IsUiEnabled;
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
                    int field_ordinal = global::System.Array.BinarySearch(_inputModuleTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _inputModuleTypeFieldTags[field_ordinal];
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
                      result.hasIsUiEnabled = input.ReadBool(ref result.isUiEnabled_);
                      break;
                    }
                  }
                }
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

            }
            static input_module_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
            }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class matte_type : pb::GeneratedMessageLite<matte_type, matte_type.Builder> {
            private matte_type() { }
            private static readonly matte_type defaultInstance = new matte_type().MakeReadOnly();
            private static readonly string[] _matteTypeFieldNames = new string[] { "color", "is_luminance_key", "is_module_enabled", "is_ui_enabled", "is_ultra", "smoothness", "spill_suppression", "tolerance_c", "tolerance_y" };
            private static readonly uint[] _matteTypeFieldTags = new uint[] { 18, 48, 32, 8, 40, 77, 26, 61, 69 };
            public static matte_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override matte_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override matte_type ThisMessage {
              get { return this; }
            }

            #region Nested types
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
              public sealed partial class color_type : pb::GeneratedMessageLite<color_type, color_type.Builder> {
                private color_type() { }
                private static readonly color_type defaultInstance = new color_type().MakeReadOnly();
                private static readonly string[] _colorTypeFieldNames = new string[] { "blue", "green", "red" };
                private static readonly uint[] _colorTypeFieldTags = new uint[] { 29, 21, 13 };
                public static color_type DefaultInstance {
                  get { return defaultInstance; }
                }

                public override color_type DefaultInstanceForType {
                  get { return DefaultInstance; }
                }

                protected override color_type ThisMessage {
                  get { return this; }
                }

                public const int RedFieldNumber = 1;
                private bool hasRed;
                private float red_ = 0F;
                public bool HasRed {
                  get { return hasRed; }
                }
                public float Red {
                  get { return red_; }
                }

                public const int GreenFieldNumber = 2;
                private bool hasGreen;
                private float green_ = 0F;
                public bool HasGreen {
                  get { return hasGreen; }
                }
                public float Green {
                  get { return green_; }
                }

                public const int BlueFieldNumber = 3;
                private bool hasBlue;
                private float blue_ = 0F;
                public bool HasBlue {
                  get { return hasBlue; }
                }
                public float Blue {
                  get { return blue_; }
                }

                public override bool IsInitialized {
                  get {
                    return true;
                  }
                }

                public override void WriteTo(pb::ICodedOutputStream output) {
                  int size = SerializedSize;
                  string[] field_names = _colorTypeFieldNames;
                  if (hasRed) {
                    output.WriteFloat(1, field_names[2], Red);
                  }
                  if (hasGreen) {
                    output.WriteFloat(2, field_names[1], Green);
                  }
                  if (hasBlue) {
                    output.WriteFloat(3, field_names[0], Blue);
                  }
                }

                private int memoizedSerializedSize = -1;
                public override int SerializedSize {
                  get {
                    int size = memoizedSerializedSize;
                    if (size != -1) return size;

                    size = 0;
                    if (hasRed) {
                      size += pb::CodedOutputStream.ComputeFloatSize(1, Red);
                    }
                    if (hasGreen) {
                      size += pb::CodedOutputStream.ComputeFloatSize(2, Green);
                    }
                    if (hasBlue) {
                      size += pb::CodedOutputStream.ComputeFloatSize(3, Blue);
                    }
                    memoizedSerializedSize = size;
                    return size;
                  }
                }

                public override int GetHashCode() {
                  int hash = GetType().GetHashCode();
                  if (hasRed) hash ^= red_.GetHashCode();
                  if (hasGreen) hash ^= green_.GetHashCode();
                  if (hasBlue) hash ^= blue_.GetHashCode();
                  return hash;
                }

                public override bool Equals(object obj) {
                  color_type other = obj as color_type;
                  if (other == null) return false;
                  if (hasRed != other.hasRed || (hasRed && !red_.Equals(other.red_))) return false;
                  if (hasGreen != other.hasGreen || (hasGreen && !green_.Equals(other.green_))) return false;
                  if (hasBlue != other.hasBlue || (hasBlue && !blue_.Equals(other.blue_))) return false;
                  return true;
                }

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

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.DefaultInstance; }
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
                    if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.DefaultInstance) return this;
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
                        case 13: {
                          result.hasRed = input.ReadFloat(ref result.red_);
                          break;
                        }
                        case 21: {
                          result.hasGreen = input.ReadFloat(ref result.green_);
                          break;
                        }
                        case 29: {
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
                    result.red_ = 0F;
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
                    result.green_ = 0F;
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
                    result.blue_ = 0F;
                    return this;
                  }

                }
                static color_type() {
                  object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
                }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
              public sealed partial class spill_suppression_type : pb::GeneratedMessageLite<spill_suppression_type, spill_suppression_type.Builder> {
                private spill_suppression_type() { }
                private static readonly spill_suppression_type defaultInstance = new spill_suppression_type().MakeReadOnly();
                private static readonly string[] _spillSuppressionTypeFieldNames = new string[] { "smoothness", "tolerance" };
                private static readonly uint[] _spillSuppressionTypeFieldTags = new uint[] { 21, 13 };
                public static spill_suppression_type DefaultInstance {
                  get { return defaultInstance; }
                }

                public override spill_suppression_type DefaultInstanceForType {
                  get { return DefaultInstance; }
                }

                protected override spill_suppression_type ThisMessage {
                  get { return this; }
                }

                public const int ToleranceFieldNumber = 1;
                private bool hasTolerance;
                private float tolerance_ = 0F;
                public bool HasTolerance {
                  get { return hasTolerance; }
                }
                public float Tolerance {
                  get { return tolerance_; }
                }

                public const int SmoothnessFieldNumber = 2;
                private bool hasSmoothness;
                private float smoothness_ = 0F;
                public bool HasSmoothness {
                  get { return hasSmoothness; }
                }
                public float Smoothness {
                  get { return smoothness_; }
                }

                public override bool IsInitialized {
                  get {
                    return true;
                  }
                }

                public override void WriteTo(pb::ICodedOutputStream output) {
                  int size = SerializedSize;
                  string[] field_names = _spillSuppressionTypeFieldNames;
                  if (hasTolerance) {
                    output.WriteFloat(1, field_names[1], Tolerance);
                  }
                  if (hasSmoothness) {
                    output.WriteFloat(2, field_names[0], Smoothness);
                  }
                }

                private int memoizedSerializedSize = -1;
                public override int SerializedSize {
                  get {
                    int size = memoizedSerializedSize;
                    if (size != -1) return size;

                    size = 0;
                    if (hasTolerance) {
                      size += pb::CodedOutputStream.ComputeFloatSize(1, Tolerance);
                    }
                    if (hasSmoothness) {
                      size += pb::CodedOutputStream.ComputeFloatSize(2, Smoothness);
                    }
                    memoizedSerializedSize = size;
                    return size;
                  }
                }

                public override int GetHashCode() {
                  int hash = GetType().GetHashCode();
                  if (hasTolerance) hash ^= tolerance_.GetHashCode();
                  if (hasSmoothness) hash ^= smoothness_.GetHashCode();
                  return hash;
                }

                public override bool Equals(object obj) {
                  spill_suppression_type other = obj as spill_suppression_type;
                  if (other == null) return false;
                  if (hasTolerance != other.hasTolerance || (hasTolerance && !tolerance_.Equals(other.tolerance_))) return false;
                  if (hasSmoothness != other.hasSmoothness || (hasSmoothness && !smoothness_.Equals(other.smoothness_))) return false;
                  return true;
                }

                public override void PrintTo(global::System.IO.TextWriter writer) {
                  PrintField("tolerance", hasTolerance, tolerance_, writer);
                  PrintField("smoothness", hasSmoothness, smoothness_, writer);
                }

                public static spill_suppression_type ParseFrom(pb::ByteString data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }
                public static spill_suppression_type ParseFrom(byte[] data) {
                  return CreateBuilder().MergeFrom(data).BuildParsed();
                }

                private spill_suppression_type MakeReadOnly() {
                  return this;
                }

                public static Builder CreateBuilder() { return new Builder(); }
                public override Builder ToBuilder() { return CreateBuilder(this); }
                public override Builder CreateBuilderForType() { return new Builder(); }
                public static Builder CreateBuilder(spill_suppression_type prototype) {
                  return new Builder(prototype);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public sealed partial class Builder : pb::GeneratedBuilderLite<spill_suppression_type, Builder> {
                  protected override Builder ThisBuilder {
                    get { return this; }
                  }
                  public Builder() {
                    result = DefaultInstance;
                    resultIsReadOnly = true;
                  }
                  internal Builder(spill_suppression_type cloneFrom) {
                    result = cloneFrom;
                    resultIsReadOnly = true;
                  }

                  private bool resultIsReadOnly;
                  private spill_suppression_type result;

                  private spill_suppression_type PrepareBuilder() {
                    if (resultIsReadOnly) {
                      spill_suppression_type original = result;
                      result = new spill_suppression_type();
                      resultIsReadOnly = false;
                      MergeFrom(original);
                    }
                    return result;
                  }

                  public override bool IsInitialized {
                    get { return result.IsInitialized; }
                  }

                  protected override spill_suppression_type MessageBeingBuilt {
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

                  public override spill_suppression_type DefaultInstanceForType {
                    get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.DefaultInstance; }
                  }

                  public override spill_suppression_type BuildPartial() {
                    if (resultIsReadOnly) {
                      return result;
                    }
                    resultIsReadOnly = true;
                    return result.MakeReadOnly();
                  }

                  public override Builder MergeFrom(pb::IMessageLite other) {
                    if (other is spill_suppression_type) {
                      return MergeFrom((spill_suppression_type) other);
                    } else {
                      base.MergeFrom(other);
                      return this;
                    }
                  }

                  public override Builder MergeFrom(spill_suppression_type other) {
                    if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.DefaultInstance) return this;
                    PrepareBuilder();
                    if (other.HasTolerance) {
                      Tolerance = other.Tolerance;
                    }
                    if (other.HasSmoothness) {
                      Smoothness = other.Smoothness;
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
                        int field_ordinal = global::System.Array.BinarySearch(_spillSuppressionTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                        if(field_ordinal >= 0)
                          tag = _spillSuppressionTypeFieldTags[field_ordinal];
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
                          result.hasTolerance = input.ReadFloat(ref result.tolerance_);
                          break;
                        }
                        case 21: {
                          result.hasSmoothness = input.ReadFloat(ref result.smoothness_);
                          break;
                        }
                      }
                    }
                    return this;
                  }

                  public bool HasTolerance {
                    get { return result.hasTolerance; }
                  }
                  public float Tolerance {
                    get { return result.Tolerance; }
                    set { SetTolerance(value); }
                  }
                  public Builder SetTolerance(float value) {
                    PrepareBuilder();
                    result.hasTolerance = true;
                    result.tolerance_ = value;
                    return this;
                  }
                  public Builder ClearTolerance() {
                    PrepareBuilder();
                    result.hasTolerance = false;
                    result.tolerance_ = 0F;
                    return this;
                  }

                  public bool HasSmoothness {
                    get { return result.hasSmoothness; }
                  }
                  public float Smoothness {
                    get { return result.Smoothness; }
                    set { SetSmoothness(value); }
                  }
                  public Builder SetSmoothness(float value) {
                    PrepareBuilder();
                    result.hasSmoothness = true;
                    result.smoothness_ = value;
                    return this;
                  }
                  public Builder ClearSmoothness() {
                    PrepareBuilder();
                    result.hasSmoothness = false;
                    result.smoothness_ = 0F;
                    return this;
                  }

                }
                static spill_suppression_type() {
                  object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
                }
              }

            }
            #endregion

            public const int IsUiEnabledFieldNumber = 1;
            private bool hasIsUiEnabled;
            private bool isUiEnabled_ = false;
            public bool HasIsUiEnabled {
              get { return hasIsUiEnabled; }
            }
            public bool IsUiEnabled {
              get { return isUiEnabled_; }
            }

            public const int ColorFieldNumber = 2;
            private bool hasColor;
            private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type color_;
            public bool HasColor {
              get { return hasColor; }
            }
            public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type Color {
              get { return color_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.DefaultInstance; }
            }

            public const int SpillSuppressionFieldNumber = 3;
            private bool hasSpillSuppression;
            private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type spillSuppression_;
            public bool HasSpillSuppression {
              get { return hasSpillSuppression; }
            }
            public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type SpillSuppression {
              get { return spillSuppression_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.DefaultInstance; }
            }

            public const int IsModuleEnabledFieldNumber = 4;
            private bool hasIsModuleEnabled;
            private bool isModuleEnabled_ = false;
            public bool HasIsModuleEnabled {
              get { return hasIsModuleEnabled; }
            }
            public bool IsModuleEnabled {
              get { return isModuleEnabled_; }
            }

            public const int IsUltraFieldNumber = 5;
            private bool hasIsUltra;
            private bool isUltra_ = false;
            public bool HasIsUltra {
              get { return hasIsUltra; }
            }
            public bool IsUltra {
              get { return isUltra_; }
            }

            public const int IsLuminanceKeyFieldNumber = 6;
            private bool hasIsLuminanceKey;
            private bool isLuminanceKey_ = false;
            public bool HasIsLuminanceKey {
              get { return hasIsLuminanceKey; }
            }
            public bool IsLuminanceKey {
              get { return isLuminanceKey_; }
            }

            public const int ToleranceCFieldNumber = 7;
            private bool hasToleranceC;
            private float toleranceC_ = 0F;
            public bool HasToleranceC {
              get { return hasToleranceC; }
            }
            public float ToleranceC {
              get { return toleranceC_; }
            }

            public const int ToleranceYFieldNumber = 8;
            private bool hasToleranceY;
            private float toleranceY_ = 0F;
            public bool HasToleranceY {
              get { return hasToleranceY; }
            }
            public float ToleranceY {
              get { return toleranceY_; }
            }

            public const int SmoothnessFieldNumber = 9;
            private bool hasSmoothness;
            private float smoothness_ = 0F;
            public bool HasSmoothness {
              get { return hasSmoothness; }
            }
            public float Smoothness {
              get { return smoothness_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _matteTypeFieldNames;
              if (hasIsUiEnabled) {
                output.WriteBool(1, field_names[3], IsUiEnabled);
              }
              if (hasColor) {
                output.WriteMessage(2, field_names[0], Color);
              }
              if (hasSpillSuppression) {
                output.WriteMessage(3, field_names[6], SpillSuppression);
              }
              if (hasIsModuleEnabled) {
                output.WriteBool(4, field_names[2], IsModuleEnabled);
              }
              if (hasIsUltra) {
                output.WriteBool(5, field_names[4], IsUltra);
              }
              if (hasIsLuminanceKey) {
                output.WriteBool(6, field_names[1], IsLuminanceKey);
              }
              if (hasToleranceC) {
                output.WriteFloat(7, field_names[7], ToleranceC);
              }
              if (hasToleranceY) {
                output.WriteFloat(8, field_names[8], ToleranceY);
              }
              if (hasSmoothness) {
                output.WriteFloat(9, field_names[5], Smoothness);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasIsUiEnabled) {
                  size += pb::CodedOutputStream.ComputeBoolSize(1, IsUiEnabled);
                }
                if (hasColor) {
                  size += pb::CodedOutputStream.ComputeMessageSize(2, Color);
                }
                if (hasSpillSuppression) {
                  size += pb::CodedOutputStream.ComputeMessageSize(3, SpillSuppression);
                }
                if (hasIsModuleEnabled) {
                  size += pb::CodedOutputStream.ComputeBoolSize(4, IsModuleEnabled);
                }
                if (hasIsUltra) {
                  size += pb::CodedOutputStream.ComputeBoolSize(5, IsUltra);
                }
                if (hasIsLuminanceKey) {
                  size += pb::CodedOutputStream.ComputeBoolSize(6, IsLuminanceKey);
                }
                if (hasToleranceC) {
                  size += pb::CodedOutputStream.ComputeFloatSize(7, ToleranceC);
                }
                if (hasToleranceY) {
                  size += pb::CodedOutputStream.ComputeFloatSize(8, ToleranceY);
                }
                if (hasSmoothness) {
                  size += pb::CodedOutputStream.ComputeFloatSize(9, Smoothness);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasIsUiEnabled) hash ^= isUiEnabled_.GetHashCode();
              if (hasColor) hash ^= color_.GetHashCode();
              if (hasSpillSuppression) hash ^= spillSuppression_.GetHashCode();
              if (hasIsModuleEnabled) hash ^= isModuleEnabled_.GetHashCode();
              if (hasIsUltra) hash ^= isUltra_.GetHashCode();
              if (hasIsLuminanceKey) hash ^= isLuminanceKey_.GetHashCode();
              if (hasToleranceC) hash ^= toleranceC_.GetHashCode();
              if (hasToleranceY) hash ^= toleranceY_.GetHashCode();
              if (hasSmoothness) hash ^= smoothness_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              matte_type other = obj as matte_type;
              if (other == null) return false;
              if (hasIsUiEnabled != other.hasIsUiEnabled || (hasIsUiEnabled && !isUiEnabled_.Equals(other.isUiEnabled_))) return false;
              if (hasColor != other.hasColor || (hasColor && !color_.Equals(other.color_))) return false;
              if (hasSpillSuppression != other.hasSpillSuppression || (hasSpillSuppression && !spillSuppression_.Equals(other.spillSuppression_))) return false;
              if (hasIsModuleEnabled != other.hasIsModuleEnabled || (hasIsModuleEnabled && !isModuleEnabled_.Equals(other.isModuleEnabled_))) return false;
              if (hasIsUltra != other.hasIsUltra || (hasIsUltra && !isUltra_.Equals(other.isUltra_))) return false;
              if (hasIsLuminanceKey != other.hasIsLuminanceKey || (hasIsLuminanceKey && !isLuminanceKey_.Equals(other.isLuminanceKey_))) return false;
              if (hasToleranceC != other.hasToleranceC || (hasToleranceC && !toleranceC_.Equals(other.toleranceC_))) return false;
              if (hasToleranceY != other.hasToleranceY || (hasToleranceY && !toleranceY_.Equals(other.toleranceY_))) return false;
              if (hasSmoothness != other.hasSmoothness || (hasSmoothness && !smoothness_.Equals(other.smoothness_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("is_ui_enabled", hasIsUiEnabled, isUiEnabled_, writer);
              PrintField("color", hasColor, color_, writer);
              PrintField("spill_suppression", hasSpillSuppression, spillSuppression_, writer);
              PrintField("is_module_enabled", hasIsModuleEnabled, isModuleEnabled_, writer);
              PrintField("is_ultra", hasIsUltra, isUltra_, writer);
              PrintField("is_luminance_key", hasIsLuminanceKey, isLuminanceKey_, writer);
              PrintField("tolerance_c", hasToleranceC, toleranceC_, writer);
              PrintField("tolerance_y", hasToleranceY, toleranceY_, writer);
              PrintField("smoothness", hasSmoothness, smoothness_, writer);
            }

            public static matte_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static matte_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private matte_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(matte_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<matte_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(matte_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private matte_type result;

              private matte_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  matte_type original = result;
                  result = new matte_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override matte_type MessageBeingBuilt {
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

              public override matte_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.DefaultInstance; }
              }

              public override matte_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is matte_type) {
                  return MergeFrom((matte_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(matte_type other) {
                if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasIsUiEnabled) {
                  IsUiEnabled = other.IsUiEnabled;
                }
                if (other.HasColor) {
                  MergeColor(other.Color);
                }
                if (other.HasSpillSuppression) {
                  MergeSpillSuppression(other.SpillSuppression);
                }
                if (other.HasIsModuleEnabled) {
                  IsModuleEnabled = other.IsModuleEnabled;
                }
                if (other.HasIsUltra) {
                  IsUltra = other.IsUltra;
                }
                if (other.HasIsLuminanceKey) {
                  IsLuminanceKey = other.IsLuminanceKey;
                }
                if (other.HasToleranceC) {
                  ToleranceC = other.ToleranceC;
                }
                if (other.HasToleranceY) {
                  ToleranceY = other.ToleranceY;
                }
                if (other.HasSmoothness) {
                  Smoothness = other.Smoothness;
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
                    int field_ordinal = global::System.Array.BinarySearch(_matteTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _matteTypeFieldTags[field_ordinal];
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
                      result.hasIsUiEnabled = input.ReadBool(ref result.isUiEnabled_);
                      break;
                    }
                    case 18: {
                      global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.CreateBuilder();
                      if (result.hasColor) {
                        subBuilder.MergeFrom(Color);
                      }
                      input.ReadMessage(subBuilder, extensionRegistry);
                      Color = subBuilder.BuildPartial();
                      break;
                    }
                    case 26: {
                      global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.CreateBuilder();
                      if (result.hasSpillSuppression) {
                        subBuilder.MergeFrom(SpillSuppression);
                      }
                      input.ReadMessage(subBuilder, extensionRegistry);
                      SpillSuppression = subBuilder.BuildPartial();
                      break;
                    }
                    case 32: {
                      result.hasIsModuleEnabled = input.ReadBool(ref result.isModuleEnabled_);
                      break;
                    }
                    case 40: {
                      result.hasIsUltra = input.ReadBool(ref result.isUltra_);
                      break;
                    }
                    case 48: {
                      result.hasIsLuminanceKey = input.ReadBool(ref result.isLuminanceKey_);
                      break;
                    }
                    case 61: {
                      result.hasToleranceC = input.ReadFloat(ref result.toleranceC_);
                      break;
                    }
                    case 69: {
                      result.hasToleranceY = input.ReadFloat(ref result.toleranceY_);
                      break;
                    }
                    case 77: {
                      result.hasSmoothness = input.ReadFloat(ref result.smoothness_);
                      break;
                    }
                  }
                }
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

              public bool HasColor {
                get { return result.hasColor; }
              }
              public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type Color {
                get { return result.Color; }
                set { SetColor(value); }
              }
              public Builder SetColor(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                result.hasColor = true;
                result.color_ = value;
                return this;
              }
              public Builder SetColor(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                PrepareBuilder();
                result.hasColor = true;
                result.color_ = builderForValue.Build();
                return this;
              }
              public Builder MergeColor(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                if (result.hasColor &&
                  result.color_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.DefaultInstance) {
                    result.color_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.color_type.CreateBuilder(result.color_).MergeFrom(value).BuildPartial();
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

              public bool HasSpillSuppression {
                get { return result.hasSpillSuppression; }
              }
              public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type SpillSuppression {
                get { return result.SpillSuppression; }
                set { SetSpillSuppression(value); }
              }
              public Builder SetSpillSuppression(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                result.hasSpillSuppression = true;
                result.spillSuppression_ = value;
                return this;
              }
              public Builder SetSpillSuppression(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                PrepareBuilder();
                result.hasSpillSuppression = true;
                result.spillSuppression_ = builderForValue.Build();
                return this;
              }
              public Builder MergeSpillSuppression(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                if (result.hasSpillSuppression &&
                  result.spillSuppression_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.DefaultInstance) {
                    result.spillSuppression_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Types.spill_suppression_type.CreateBuilder(result.spillSuppression_).MergeFrom(value).BuildPartial();
                } else {
                  result.spillSuppression_ = value;
                }
                result.hasSpillSuppression = true;
                return this;
              }
              public Builder ClearSpillSuppression() {
                PrepareBuilder();
                result.hasSpillSuppression = false;
                result.spillSuppression_ = null;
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

              public bool HasIsUltra {
                get { return result.hasIsUltra; }
              }
              public bool IsUltra {
                get { return result.IsUltra; }
                set { SetIsUltra(value); }
              }
              public Builder SetIsUltra(bool value) {
                PrepareBuilder();
                result.hasIsUltra = true;
                result.isUltra_ = value;
                return this;
              }
              public Builder ClearIsUltra() {
                PrepareBuilder();
                result.hasIsUltra = false;
                result.isUltra_ = false;
                return this;
              }

              public bool HasIsLuminanceKey {
                get { return result.hasIsLuminanceKey; }
              }
              public bool IsLuminanceKey {
                get { return result.IsLuminanceKey; }
                set { SetIsLuminanceKey(value); }
              }
              public Builder SetIsLuminanceKey(bool value) {
                PrepareBuilder();
                result.hasIsLuminanceKey = true;
                result.isLuminanceKey_ = value;
                return this;
              }
              public Builder ClearIsLuminanceKey() {
                PrepareBuilder();
                result.hasIsLuminanceKey = false;
                result.isLuminanceKey_ = false;
                return this;
              }

              public bool HasToleranceC {
                get { return result.hasToleranceC; }
              }
              public float ToleranceC {
                get { return result.ToleranceC; }
                set { SetToleranceC(value); }
              }
              public Builder SetToleranceC(float value) {
                PrepareBuilder();
                result.hasToleranceC = true;
                result.toleranceC_ = value;
                return this;
              }
              public Builder ClearToleranceC() {
                PrepareBuilder();
                result.hasToleranceC = false;
                result.toleranceC_ = 0F;
                return this;
              }

              public bool HasToleranceY {
                get { return result.hasToleranceY; }
              }
              public float ToleranceY {
                get { return result.ToleranceY; }
                set { SetToleranceY(value); }
              }
              public Builder SetToleranceY(float value) {
                PrepareBuilder();
                result.hasToleranceY = true;
                result.toleranceY_ = value;
                return this;
              }
              public Builder ClearToleranceY() {
                PrepareBuilder();
                result.hasToleranceY = false;
                result.toleranceY_ = 0F;
                return this;
              }

              public bool HasSmoothness {
                get { return result.hasSmoothness; }
              }
              public float Smoothness {
                get { return result.Smoothness; }
                set { SetSmoothness(value); }
              }
              public Builder SetSmoothness(float value) {
                PrepareBuilder();
                result.hasSmoothness = true;
                result.smoothness_ = value;
                return this;
              }
              public Builder ClearSmoothness() {
                PrepareBuilder();
                result.hasSmoothness = false;
                result.smoothness_ = 0F;
                return this;
              }

            }
            static matte_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
            }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class procamp_type : pb::GeneratedMessageLite<procamp_type, procamp_type.Builder> {
            private procamp_type() { }
            private static readonly procamp_type defaultInstance = new procamp_type().MakeReadOnly();
            private static readonly string[] _procampTypeFieldNames = new string[] { "is_color_picking", "is_ui_enabled" };
            private static readonly uint[] _procampTypeFieldTags = new uint[] { 16, 8 };
            public static procamp_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override procamp_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override procamp_type ThisMessage {
              get { return this; }
            }

            public const int IsUiEnabledFieldNumber = 1;
            private bool hasIsUiEnabled;
            private bool isUiEnabled_ = false;
            public bool HasIsUiEnabled {
              get { return hasIsUiEnabled; }
            }
            public bool IsUiEnabled {
              get { return isUiEnabled_; }
            }

            public const int IsColorPickingFieldNumber = 2;
            private bool hasIsColorPicking;
            private bool isColorPicking_ = false;
            public bool HasIsColorPicking {
              get { return hasIsColorPicking; }
            }
            public bool IsColorPicking {
              get { return isColorPicking_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _procampTypeFieldNames;
              if (hasIsUiEnabled) {
                output.WriteBool(1, field_names[1], IsUiEnabled);
              }
              if (hasIsColorPicking) {
                output.WriteBool(2, field_names[0], IsColorPicking);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasIsUiEnabled) {
                  size += pb::CodedOutputStream.ComputeBoolSize(1, IsUiEnabled);
                }
                if (hasIsColorPicking) {
                  size += pb::CodedOutputStream.ComputeBoolSize(2, IsColorPicking);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasIsUiEnabled) hash ^= isUiEnabled_.GetHashCode();
              if (hasIsColorPicking) hash ^= isColorPicking_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              procamp_type other = obj as procamp_type;
              if (other == null) return false;
              if (hasIsUiEnabled != other.hasIsUiEnabled || (hasIsUiEnabled && !isUiEnabled_.Equals(other.isUiEnabled_))) return false;
              if (hasIsColorPicking != other.hasIsColorPicking || (hasIsColorPicking && !isColorPicking_.Equals(other.isColorPicking_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("is_ui_enabled", hasIsUiEnabled, isUiEnabled_, writer);
              PrintField("is_color_picking", hasIsColorPicking, isColorPicking_, writer);
            }

            public static procamp_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static procamp_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private procamp_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(procamp_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<procamp_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(procamp_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private procamp_type result;

              private procamp_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  procamp_type original = result;
                  result = new procamp_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override procamp_type MessageBeingBuilt {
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

              public override procamp_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.DefaultInstance; }
              }

              public override procamp_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is procamp_type) {
                  return MergeFrom((procamp_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(procamp_type other) {
                if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasIsUiEnabled) {
                  IsUiEnabled = other.IsUiEnabled;
                }
                if (other.HasIsColorPicking) {
                  IsColorPicking = other.IsColorPicking;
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
                    int field_ordinal = global::System.Array.BinarySearch(_procampTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _procampTypeFieldTags[field_ordinal];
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
                      result.hasIsUiEnabled = input.ReadBool(ref result.isUiEnabled_);
                      break;
                    }
                    case 16: {
                      result.hasIsColorPicking = input.ReadBool(ref result.isColorPicking_);
                      break;
                    }
                  }
                }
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

              public bool HasIsColorPicking {
                get { return result.hasIsColorPicking; }
              }
              public bool IsColorPicking {
                get { return result.IsColorPicking; }
                set { SetIsColorPicking(value); }
              }
              public Builder SetIsColorPicking(bool value) {
                PrepareBuilder();
                result.hasIsColorPicking = true;
                result.isColorPicking_ = value;
                return this;
              }
              public Builder ClearIsColorPicking() {
                PrepareBuilder();
                result.hasIsColorPicking = false;
                result.isColorPicking_ = false;
                return this;
              }

            }
            static procamp_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
            }
          }

        }
        #endregion

        public const int MatteFieldNumber = 1;
        private bool hasMatte;
        private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type matte_;
        public bool HasMatte {
          get { return hasMatte; }
        }
        public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type Matte {
          get { return matte_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.DefaultInstance; }
        }

        public const int ProcampFieldNumber = 2;
        private bool hasProcamp;
        private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type procamp_;
        public bool HasProcamp {
          get { return hasProcamp; }
        }
        public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type Procamp {
          get { return procamp_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.DefaultInstance; }
        }

        public const int CropFieldNumber = 3;
        private bool hasCrop;
        private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type crop_;
        public bool HasCrop {
          get { return hasCrop; }
        }
        public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type Crop {
          get { return crop_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance; }
        }

        public const int ObjectTrackingFieldNumber = 4;
        private bool hasObjectTracking;
        private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type objectTracking_;
        public bool HasObjectTracking {
          get { return hasObjectTracking; }
        }
        public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type ObjectTracking {
          get { return objectTracking_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance; }
        }

        public const int TransformFieldNumber = 5;
        private bool hasTransform;
        private global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type transform_;
        public bool HasTransform {
          get { return hasTransform; }
        }
        public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type Transform {
          get { return transform_ ?? global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance; }
        }

        public const int PremultipliedAlphaFieldNumber = 6;
        private bool hasPremultipliedAlpha;
        private bool premultipliedAlpha_ = false;
        public bool HasPremultipliedAlpha {
          get { return hasPremultipliedAlpha; }
        }
        public bool PremultipliedAlpha {
          get { return premultipliedAlpha_; }
        }

        public const int GenerateAlphaFieldNumber = 7;
        private bool hasGenerateAlpha;
        private bool generateAlpha_ = false;
        public bool HasGenerateAlpha {
          get { return hasGenerateAlpha; }
        }
        public bool GenerateAlpha {
          get { return generateAlpha_; }
        }

        public const int VideoFromSourceFieldNumber = 8;
        private bool hasVideoFromSource;
        private int videoFromSource_ = -1;
        public bool HasVideoFromSource {
          get { return hasVideoFromSource; }
        }
        public int VideoFromSource {
          get { return videoFromSource_; }
        }

        public const int ViewModelClassFieldNumber = 9;
        private bool hasViewModelClass;
        private string viewModelClass_ = "";
        public bool HasViewModelClass {
          get { return hasViewModelClass; }
        }
        public string ViewModelClass {
          get { return viewModelClass_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _physicalInputTypeFieldNames;
          if (hasMatte) {
            output.WriteMessage(1, field_names[2], Matte);
          }
          if (hasProcamp) {
            output.WriteMessage(2, field_names[5], Procamp);
          }
          if (hasCrop) {
            output.WriteMessage(3, field_names[0], Crop);
          }
          if (hasObjectTracking) {
            output.WriteMessage(4, field_names[3], ObjectTracking);
          }
          if (hasTransform) {
            output.WriteMessage(5, field_names[6], Transform);
          }
          if (hasPremultipliedAlpha) {
            output.WriteBool(6, field_names[4], PremultipliedAlpha);
          }
          if (hasGenerateAlpha) {
            output.WriteBool(7, field_names[1], GenerateAlpha);
          }
          if (hasVideoFromSource) {
            output.WriteInt32(8, field_names[7], VideoFromSource);
          }
          if (hasViewModelClass) {
            output.WriteString(9, field_names[8], ViewModelClass);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasMatte) {
              size += pb::CodedOutputStream.ComputeMessageSize(1, Matte);
            }
            if (hasProcamp) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, Procamp);
            }
            if (hasCrop) {
              size += pb::CodedOutputStream.ComputeMessageSize(3, Crop);
            }
            if (hasObjectTracking) {
              size += pb::CodedOutputStream.ComputeMessageSize(4, ObjectTracking);
            }
            if (hasTransform) {
              size += pb::CodedOutputStream.ComputeMessageSize(5, Transform);
            }
            if (hasPremultipliedAlpha) {
              size += pb::CodedOutputStream.ComputeBoolSize(6, PremultipliedAlpha);
            }
            if (hasGenerateAlpha) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, GenerateAlpha);
            }
            if (hasVideoFromSource) {
              size += pb::CodedOutputStream.ComputeInt32Size(8, VideoFromSource);
            }
            if (hasViewModelClass) {
              size += pb::CodedOutputStream.ComputeStringSize(9, ViewModelClass);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasMatte) hash ^= matte_.GetHashCode();
          if (hasProcamp) hash ^= procamp_.GetHashCode();
          if (hasCrop) hash ^= crop_.GetHashCode();
          if (hasObjectTracking) hash ^= objectTracking_.GetHashCode();
          if (hasTransform) hash ^= transform_.GetHashCode();
          if (hasPremultipliedAlpha) hash ^= premultipliedAlpha_.GetHashCode();
          if (hasGenerateAlpha) hash ^= generateAlpha_.GetHashCode();
          if (hasVideoFromSource) hash ^= videoFromSource_.GetHashCode();
          if (hasViewModelClass) hash ^= viewModelClass_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          physical_input_type other = obj as physical_input_type;
          if (other == null) return false;
          if (hasMatte != other.hasMatte || (hasMatte && !matte_.Equals(other.matte_))) return false;
          if (hasProcamp != other.hasProcamp || (hasProcamp && !procamp_.Equals(other.procamp_))) return false;
          if (hasCrop != other.hasCrop || (hasCrop && !crop_.Equals(other.crop_))) return false;
          if (hasObjectTracking != other.hasObjectTracking || (hasObjectTracking && !objectTracking_.Equals(other.objectTracking_))) return false;
          if (hasTransform != other.hasTransform || (hasTransform && !transform_.Equals(other.transform_))) return false;
          if (hasPremultipliedAlpha != other.hasPremultipliedAlpha || (hasPremultipliedAlpha && !premultipliedAlpha_.Equals(other.premultipliedAlpha_))) return false;
          if (hasGenerateAlpha != other.hasGenerateAlpha || (hasGenerateAlpha && !generateAlpha_.Equals(other.generateAlpha_))) return false;
          if (hasVideoFromSource != other.hasVideoFromSource || (hasVideoFromSource && !videoFromSource_.Equals(other.videoFromSource_))) return false;
          if (hasViewModelClass != other.hasViewModelClass || (hasViewModelClass && !viewModelClass_.Equals(other.viewModelClass_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("matte", hasMatte, matte_, writer);
          PrintField("procamp", hasProcamp, procamp_, writer);
          PrintField("crop", hasCrop, crop_, writer);
          PrintField("object_tracking", hasObjectTracking, objectTracking_, writer);
          PrintField("transform", hasTransform, transform_, writer);
          PrintField("premultiplied_alpha", hasPremultipliedAlpha, premultipliedAlpha_, writer);
          PrintField("generate_alpha", hasGenerateAlpha, generateAlpha_, writer);
          PrintField("video_from_source", hasVideoFromSource, videoFromSource_, writer);
          PrintField("view_model_class", hasViewModelClass, viewModelClass_, writer);
        }

        public static physical_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static physical_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private physical_input_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(physical_input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<physical_input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(physical_input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private physical_input_type result;

          private physical_input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              physical_input_type original = result;
              result = new physical_input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override physical_input_type MessageBeingBuilt {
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

          public override physical_input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance; }
          }

          public override physical_input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is physical_input_type) {
              return MergeFrom((physical_input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(physical_input_type other) {
            if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasMatte) {
              MergeMatte(other.Matte);
            }
            if (other.HasProcamp) {
              MergeProcamp(other.Procamp);
            }
            if (other.HasCrop) {
              MergeCrop(other.Crop);
            }
            if (other.HasObjectTracking) {
              MergeObjectTracking(other.ObjectTracking);
            }
            if (other.HasTransform) {
              MergeTransform(other.Transform);
            }
            if (other.HasPremultipliedAlpha) {
              PremultipliedAlpha = other.PremultipliedAlpha;
            }
            if (other.HasGenerateAlpha) {
              GenerateAlpha = other.GenerateAlpha;
            }
            if (other.HasVideoFromSource) {
              VideoFromSource = other.VideoFromSource;
            }
            if (other.HasViewModelClass) {
              ViewModelClass = other.ViewModelClass;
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
                int field_ordinal = global::System.Array.BinarySearch(_physicalInputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _physicalInputTypeFieldTags[field_ordinal];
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
                  global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.CreateBuilder();
                  if (result.hasMatte) {
                    subBuilder.MergeFrom(Matte);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Matte = subBuilder.BuildPartial();
                  break;
                }
                case 18: {
                  global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.CreateBuilder();
                  if (result.hasProcamp) {
                    subBuilder.MergeFrom(Procamp);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Procamp = subBuilder.BuildPartial();
                  break;
                }
                case 26: {
                  global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.CreateBuilder();
                  if (result.hasCrop) {
                    subBuilder.MergeFrom(Crop);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Crop = subBuilder.BuildPartial();
                  break;
                }
                case 34: {
                  global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.CreateBuilder();
                  if (result.hasObjectTracking) {
                    subBuilder.MergeFrom(ObjectTracking);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  ObjectTracking = subBuilder.BuildPartial();
                  break;
                }
                case 42: {
                  global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Builder subBuilder = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.CreateBuilder();
                  if (result.hasTransform) {
                    subBuilder.MergeFrom(Transform);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Transform = subBuilder.BuildPartial();
                  break;
                }
                case 48: {
                  result.hasPremultipliedAlpha = input.ReadBool(ref result.premultipliedAlpha_);
                  break;
                }
                case 56: {
                  result.hasGenerateAlpha = input.ReadBool(ref result.generateAlpha_);
                  break;
                }
                case 64: {
                  result.hasVideoFromSource = input.ReadInt32(ref result.videoFromSource_);
                  break;
                }
                case 74: {
                  result.hasViewModelClass = input.ReadString(ref result.viewModelClass_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasMatte {
            get { return result.hasMatte; }
          }
          public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type Matte {
            get { return result.Matte; }
            set { SetMatte(value); }
          }
          public Builder SetMatte(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasMatte = true;
            result.matte_ = value;
            return this;
          }
          public Builder SetMatte(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasMatte = true;
            result.matte_ = builderForValue.Build();
            return this;
          }
          public Builder MergeMatte(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasMatte &&
              result.matte_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.DefaultInstance) {
                result.matte_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.matte_type.CreateBuilder(result.matte_).MergeFrom(value).BuildPartial();
            } else {
              result.matte_ = value;
            }
            result.hasMatte = true;
            return this;
          }
          public Builder ClearMatte() {
            PrepareBuilder();
            result.hasMatte = false;
            result.matte_ = null;
            return this;
          }

          public bool HasProcamp {
            get { return result.hasProcamp; }
          }
          public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type Procamp {
            get { return result.Procamp; }
            set { SetProcamp(value); }
          }
          public Builder SetProcamp(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasProcamp = true;
            result.procamp_ = value;
            return this;
          }
          public Builder SetProcamp(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasProcamp = true;
            result.procamp_ = builderForValue.Build();
            return this;
          }
          public Builder MergeProcamp(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasProcamp &&
              result.procamp_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.DefaultInstance) {
                result.procamp_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.procamp_type.CreateBuilder(result.procamp_).MergeFrom(value).BuildPartial();
            } else {
              result.procamp_ = value;
            }
            result.hasProcamp = true;
            return this;
          }
          public Builder ClearProcamp() {
            PrepareBuilder();
            result.hasProcamp = false;
            result.procamp_ = null;
            return this;
          }

          public bool HasCrop {
            get { return result.hasCrop; }
          }
          public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type Crop {
            get { return result.Crop; }
            set { SetCrop(value); }
          }
          public Builder SetCrop(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasCrop = true;
            result.crop_ = value;
            return this;
          }
          public Builder SetCrop(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasCrop = true;
            result.crop_ = builderForValue.Build();
            return this;
          }
          public Builder MergeCrop(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasCrop &&
              result.crop_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance) {
                result.crop_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.CreateBuilder(result.crop_).MergeFrom(value).BuildPartial();
            } else {
              result.crop_ = value;
            }
            result.hasCrop = true;
            return this;
          }
          public Builder ClearCrop() {
            PrepareBuilder();
            result.hasCrop = false;
            result.crop_ = null;
            return this;
          }

          public bool HasObjectTracking {
            get { return result.hasObjectTracking; }
          }
          public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type ObjectTracking {
            get { return result.ObjectTracking; }
            set { SetObjectTracking(value); }
          }
          public Builder SetObjectTracking(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasObjectTracking = true;
            result.objectTracking_ = value;
            return this;
          }
          public Builder SetObjectTracking(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasObjectTracking = true;
            result.objectTracking_ = builderForValue.Build();
            return this;
          }
          public Builder MergeObjectTracking(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasObjectTracking &&
              result.objectTracking_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.DefaultInstance) {
                result.objectTracking_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.input_module_type.CreateBuilder(result.objectTracking_).MergeFrom(value).BuildPartial();
            } else {
              result.objectTracking_ = value;
            }
            result.hasObjectTracking = true;
            return this;
          }
          public Builder ClearObjectTracking() {
            PrepareBuilder();
            result.hasObjectTracking = false;
            result.objectTracking_ = null;
            return this;
          }

          public bool HasTransform {
            get { return result.hasTransform; }
          }
          public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type Transform {
            get { return result.Transform; }
            set { SetTransform(value); }
          }
          public Builder SetTransform(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasTransform = true;
            result.transform_ = value;
            return this;
          }
          public Builder SetTransform(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasTransform = true;
            result.transform_ = builderForValue.Build();
            return this;
          }
          public Builder MergeTransform(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasTransform &&
              result.transform_ != global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance) {
                result.transform_ = global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.CreateBuilder(result.transform_).MergeFrom(value).BuildPartial();
            } else {
              result.transform_ = value;
            }
            result.hasTransform = true;
            return this;
          }
          public Builder ClearTransform() {
            PrepareBuilder();
            result.hasTransform = false;
            result.transform_ = null;
            return this;
          }

          public bool HasPremultipliedAlpha {
            get { return result.hasPremultipliedAlpha; }
          }
          public bool PremultipliedAlpha {
            get { return result.PremultipliedAlpha; }
            set { SetPremultipliedAlpha(value); }
          }
          public Builder SetPremultipliedAlpha(bool value) {
            PrepareBuilder();
            result.hasPremultipliedAlpha = true;
            result.premultipliedAlpha_ = value;
            return this;
          }
          public Builder ClearPremultipliedAlpha() {
            PrepareBuilder();
            result.hasPremultipliedAlpha = false;
            result.premultipliedAlpha_ = false;
            return this;
          }

          public bool HasGenerateAlpha {
            get { return result.hasGenerateAlpha; }
          }
          public bool GenerateAlpha {
            get { return result.GenerateAlpha; }
            set { SetGenerateAlpha(value); }
          }
          public Builder SetGenerateAlpha(bool value) {
            PrepareBuilder();
            result.hasGenerateAlpha = true;
            result.generateAlpha_ = value;
            return this;
          }
          public Builder ClearGenerateAlpha() {
            PrepareBuilder();
            result.hasGenerateAlpha = false;
            result.generateAlpha_ = false;
            return this;
          }

          public bool HasVideoFromSource {
            get { return result.hasVideoFromSource; }
          }
          public int VideoFromSource {
            get { return result.VideoFromSource; }
            set { SetVideoFromSource(value); }
          }
          public Builder SetVideoFromSource(int value) {
            PrepareBuilder();
            result.hasVideoFromSource = true;
            result.videoFromSource_ = value;
            return this;
          }
          public Builder ClearVideoFromSource() {
            PrepareBuilder();
            result.hasVideoFromSource = false;
            result.videoFromSource_ = -1;
            return this;
          }

          public bool HasViewModelClass {
            get { return result.hasViewModelClass; }
          }
          public string ViewModelClass {
            get { return result.ViewModelClass; }
            set { SetViewModelClass(value); }
          }
          public Builder SetViewModelClass(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasViewModelClass = true;
            result.viewModelClass_ = value;
            return this;
          }
          public Builder ClearViewModelClass() {
            PrepareBuilder();
            result.hasViewModelClass = false;
            result.viewModelClass_ = "";
            return this;
          }

        }
        static physical_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int PhysicalInputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> physicalInputs_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type>();
    public scg::IList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> PhysicalInputsList {
      get { return physicalInputs_; }
    }
    public int PhysicalInputsCount {
      get { return physicalInputs_.Count; }
    }
    public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type GetPhysicalInputs(int index) {
      return physicalInputs_[index];
    }

    public const int SimulatedInputsFieldNumber = 2;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> simulatedInputs_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type>();
    public scg::IList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> SimulatedInputsList {
      get { return simulatedInputs_; }
    }
    public int SimulatedInputsCount {
      get { return simulatedInputs_.Count; }
    }
    public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type GetSimulatedInputs(int index) {
      return simulatedInputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _inputSettingsFieldNames;
      if (physicalInputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], physicalInputs_);
      }
      if (simulatedInputs_.Count > 0) {
        output.WriteMessageArray(2, field_names[1], simulatedInputs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type element in PhysicalInputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        foreach (global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type element in SimulatedInputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type i in physicalInputs_)
        hash ^= i.GetHashCode();
      foreach(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type i in simulatedInputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      input_settings other = obj as input_settings;
      if (other == null) return false;
      if(physicalInputs_.Count != other.physicalInputs_.Count) return false;
      for(int ix=0; ix < physicalInputs_.Count; ix++)
        if(!physicalInputs_[ix].Equals(other.physicalInputs_[ix])) return false;
      if(simulatedInputs_.Count != other.simulatedInputs_.Count) return false;
      for(int ix=0; ix < simulatedInputs_.Count; ix++)
        if(!simulatedInputs_[ix].Equals(other.simulatedInputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("physical_inputs", physicalInputs_, writer);
      PrintField("simulated_inputs", simulatedInputs_, writer);
    }

    public static input_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static input_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private input_settings MakeReadOnly() {
      physicalInputs_.MakeReadOnly();
      simulatedInputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(input_settings prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<input_settings, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(input_settings cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private input_settings result;

      private input_settings PrepareBuilder() {
        if (resultIsReadOnly) {
          input_settings original = result;
          result = new input_settings();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override input_settings MessageBeingBuilt {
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

      public override input_settings DefaultInstanceForType {
        get { return global::FrameWork.Data.Switcher.input_settings.DefaultInstance; }
      }

      public override input_settings BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is input_settings) {
          return MergeFrom((input_settings) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(input_settings other) {
        if (other == global::FrameWork.Data.Switcher.input_settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.physicalInputs_.Count != 0) {
          result.physicalInputs_.Add(other.physicalInputs_);
        }
        if (other.simulatedInputs_.Count != 0) {
          result.simulatedInputs_.Add(other.simulatedInputs_);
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
            int field_ordinal = global::System.Array.BinarySearch(_inputSettingsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _inputSettingsFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.physicalInputs_, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 18: {
              input.ReadMessageArray(tag, field_name, result.simulatedInputs_, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> PhysicalInputsList {
        get { return PrepareBuilder().physicalInputs_; }
      }
      public int PhysicalInputsCount {
        get { return result.PhysicalInputsCount; }
      }
      public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type GetPhysicalInputs(int index) {
        return result.GetPhysicalInputs(index);
      }
      public Builder SetPhysicalInputs(int index, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.physicalInputs_[index] = value;
        return this;
      }
      public Builder SetPhysicalInputs(int index, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.physicalInputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddPhysicalInputs(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.physicalInputs_.Add(value);
        return this;
      }
      public Builder AddPhysicalInputs(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.physicalInputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearPhysicalInputs() {
        PrepareBuilder();
        result.physicalInputs_.Clear();
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type> SimulatedInputsList {
        get { return PrepareBuilder().simulatedInputs_; }
      }
      public int SimulatedInputsCount {
        get { return result.SimulatedInputsCount; }
      }
      public global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type GetSimulatedInputs(int index) {
        return result.GetSimulatedInputs(index);
      }
      public Builder SetSimulatedInputs(int index, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.simulatedInputs_[index] = value;
        return this;
      }
      public Builder SetSimulatedInputs(int index, global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.simulatedInputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddSimulatedInputs(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.simulatedInputs_.Add(value);
        return this;
      }
      public Builder AddSimulatedInputs(global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.simulatedInputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearSimulatedInputs() {
        PrepareBuilder();
        result.simulatedInputs_.Clear();
        return this;
      }

    }
    static input_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
