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
    private static readonly string[] _displaySettingsFieldNames = new string[] {  };
    private static readonly uint[] _displaySettingsFieldTags = new uint[] {  };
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
        private static readonly string[] _scopesVisualTypeFieldNames = new string[] {  };
        private static readonly uint[] _scopesVisualTypeFieldTags = new uint[] {  };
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

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _scopesVisualTypeFieldNames;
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
          scopes_visual_type other = obj as scopes_visual_type;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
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
              }
            }
            return this;
          }

        }
        static scopes_visual_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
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
      string[] field_names = _displaySettingsFieldNames;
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
      display_settings other = obj as display_settings;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static display_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static display_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private display_settings MakeReadOnly() {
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
          }
        }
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
