/*
 * Holds the builder half of the nested window_settings_type protobuf message and the color_type
 * sub-message it uses for two colour fields. MergeFrom reads encoded fields one tag at a time into
 * the builder's result object, recursing into color_type for the two message fields. The property
 * block lets callers read, set and clear each field; every write records a presence flag alongside
 * the value. color_type is an immutable three-float message whose default components are 1, with
 * its own serialization, cached size, hashing and equality. Writes to result go through
 * PrepareBuilder first, and a finished message comes from the builder's build path, not from
 * result directly.
 */
using pb = global::Google.ProtocolBuffers;

namespace FrameWork.Data.Switcher {
  #region Messages
  public sealed partial class display_settings : Google.ProtocolBuffers.GeneratedMessageLite<display_settings, display_settings.Builder> {
    public static partial class Types {
      public sealed partial class video_source_type : Google.ProtocolBuffers.GeneratedMessageLite<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Builder> {
        public static partial class Types {
          public sealed partial class window_settings_type : Google.ProtocolBuffers.GeneratedMessageLite<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder> {
            #region Builder
            public sealed partial class Builder : Google.ProtocolBuffers.GeneratedBuilderLite<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder> {
              #region Construction
              /// <summary>
              /// Reads fields from the stream until ReadTag reports no more input or an end-group
              /// tag arrives, and merges each one into result. Fields already set and absent from
              /// the input keep their values, so calling this twice on two inputs overlays the
              /// second onto the first. Returns this so calls can be chained.
              /// </summary>
              public override global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
                // Called before the loop so result is ready to be written by every case below.
                PrepareBuilder();
                uint tag;
                string field_name;
                // ReadTag yields either a numeric wire tag or, for inputs that carry field names,
                // a tag of 0 with the name filled in.
                while (input.ReadTag(out tag, out field_name)) {
                  // The named path turns a field name into the same numeric tag the switch
                  // expects, so one switch serves both kinds of input.
                  if(tag == 0 && field_name != null) {
                    // Array.BinarySearch only works if the names array is sorted with ordinal
                    // comparison, and the tags array must list each name's tag at the same index;
                    // a negative result means the name is not a field of this message.
                    int field_ordinal = global::System.Array.BinarySearch(_windowSettingsTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if (field_ordinal >= 0)
                      tag = _windowSettingsTypeFieldTags[field_ordinal];
                    else {
                      // An unrecognised name is handed to the unknown-field handler, and continue
                      // skips the switch because tag is still 0 and would otherwise throw.
                      ParseUnknownField(input, extensionRegistry, tag, field_name);
                      continue;
                    }
                  }
                  // Each case value is (field number << 3) | wire type. For example 800 is field
                  // 100 with wire type 0 (varint, used for bool), 1525 is field 190 with type 5
                  // (32-bit, used for float), and 1530 is field 191 with type 2 (length-delimited,
                  // used for a nested message).
                  switch (tag) {
                    case 0: {
                      // A tag of 0 that reaches here came from the numeric path, since the named
                      // path either remaps it or continues; 0 is never a legal tag, so parsing
                      // stops with an exception.
                      throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                      // An end-group tag closes the group this message was read from, so returning
                      // here hands control back to the caller that opened it.
                      if (pb::WireFormat.IsEndGroupTag(tag)) {
                        return this;
                      }
                      // Any other tag, including a known field number arriving with an unexpected
                      // wire type, is treated as unknown rather than rejected.
                      ParseUnknownField(input, extensionRegistry, tag, field_name);
                      break;
                    }
                    case 800: {
                      // ReadBool stores straight into the result field, and its return value
                      // becomes the presence flag, so a false value read from the wire still marks
                      // the field as set.
                      result.hasCheckerboard = input.ReadBool(ref result.checkerboard_);
                      break;
                    }
                    case 880: {
                      result.hasShowIllegal = input.ReadBool(ref result.showIllegal_);
                      break;
                    }
                    case 960: {
                      result.hasShowAlpha = input.ReadBool(ref result.showAlpha_);
                      break;
                    }
                    case 1040: {
                      // Tags 1040 and 1048 are field numbers 130 and 131, both varint bools;
                      // adjacent numbers differ by 8 in the tag.
                      result.hasSafeArea43 = input.ReadBool(ref result.safeArea43_);
                      break;
                    }
                    case 1048: {
                      result.hasSafeAreaSquare = input.ReadBool(ref result.safeAreaSquare_);
                      break;
                    }
                    case 1120: {
                      result.hasTitleSafe = input.ReadBool(ref result.titleSafe_);
                      break;
                    }
                    case 1200: {
                      result.hasCentreCross = input.ReadBool(ref result.centreCross_);
                      break;
                    }
                    case 1280: {
                      result.hasTracking = input.ReadBool(ref result.tracking_);
                      break;
                    }
                    case 1360: {
                      // Tags 1360 through 1384 are consecutive field numbers 170 to 173.
                      result.hasHotSpots = input.ReadBool(ref result.hotSpots_);
                      break;
                    }
                    case 1368: {
                      result.hasFlipLeftRight = input.ReadBool(ref result.flipLeftRight_);
                      break;
                    }
                    case 1376: {
                      result.hasBlueOnly = input.ReadBool(ref result.blueOnly_);
                      break;
                    }
                    case 1384: {
                      result.hasMarkers = input.ReadBool(ref result.markers_);
                      break;
                    }
                    case 1440: {
                      result.hasDelegate = input.ReadBool(ref result.delegate_);
                      break;
                    }
                    case 1525: {
                      // A float field: tag 1525 decodes as field 190, wire type 5, a fixed
                      // four-byte value.
                      result.hasConfigGearAlpha = input.ReadFloat(ref result.configGearAlpha_);
                      break;
                    }
                    case 1530: {
                      // A fresh color_type builder collects the nested message's bytes.
                      global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder();
                      // When the field already holds a value, the new bytes are merged over it, so
                      // a second occurrence on the wire changes only the components it carries.
                      if (result.hasConfigGearColor) {
                        subBuilder.MergeFrom(ConfigGearColor);
                      }
                      // ReadMessage reads the length prefix and then fills subBuilder from that
                      // many bytes.
                      input.ReadMessage(subBuilder, extensionRegistry);
                      // BuildPartial skips the initialization check, which color_type never fails
                      // anyway; assigning the property routes through SetConfigGearColor, which
                      // sets the presence flag.
                      ConfigGearColor = subBuilder.BuildPartial();
                      break;
                    }
                    case 1538: {
                      // Same merge-then-read sequence as field 191, for field 192 (tag 1538 = 192
                      // << 3 | 2).
                      global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder subBuilder = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder();
                      if (result.hasConfigCameraColor) {
                        subBuilder.MergeFrom(ConfigCameraColor);
                      }
                      input.ReadMessage(subBuilder, extensionRegistry);
                      ConfigCameraColor = subBuilder.BuildPartial();
                      break;
                    }
                    case 1549: {
                      // Field 193, tag 1544 + 5.
                      result.hasConfigCameraAlpha = input.ReadFloat(ref result.configCameraAlpha_);
                      break;
                    }
                    case 1600: {
                      // Tags 1600, 1680 and 1760 are field numbers 200, 210 and 220, all bools.
                      result.hasProgram = input.ReadBool(ref result.program_);
                      break;
                    }
                    case 1680: {
                      result.hasPreview = input.ReadBool(ref result.preview_);
                      break;
                    }
                    case 1760: {
                      result.hasInterleavedPreviewMode = input.ReadBool(ref result.interleavedPreviewMode_);
                      break;
                    }
                    case 1845: {
                      // Tags 1845 and 1853 are field numbers 230 and 231 with wire type 5, both
                      // floats.
                      result.hasAudioSliderPosition = input.ReadFloat(ref result.audioSliderPosition_);
                      break;
                    }
                    case 1853: {
                      result.hasAudioSliderAlpha = input.ReadFloat(ref result.audioSliderAlpha_);
                      break;
                    }
                  }
                }
                
                // Reached when ReadTag finds no further tag, which ends a top-level parse.
                return this;
              }
              #endregion
              
              
              #region window_settings_type properties
              
              /// <summary>
              /// Each field follows the same four-member pattern: a Has getter for the presence
              /// flag, a value property, a Set method and a Clear method, all working on result.
              /// </summary>
              public bool HasCheckerboard {
                get { return result.hasCheckerboard; }
              }
              public bool Checkerboard {
                // Reads through the result's public property rather than the raw field.
                get { return result.Checkerboard; }
                // Assigning through the property always marks the field as present, even when the
                // value assigned equals the default.
                set { SetCheckerboard(value); }
              }
              /// <summary>
              /// Sets both the value and the presence flag; setting false still leaves
              /// HasCheckerboard true, which is how an explicit false differs from an unset field.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetCheckerboard(bool value) {
                PrepareBuilder();
                result.hasCheckerboard = true;
                result.checkerboard_ = value;
                return this;
              }
              /// <summary>
              /// Clearing drops the presence flag and puts the stored value back to false, so the
              /// field returns to its unset state.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearCheckerboard() {
                PrepareBuilder();
                result.hasCheckerboard = false;
                result.checkerboard_ = false;
                return this;
              }
              
              public bool HasShowIllegal {
                get { return result.hasShowIllegal; }
              }
              public bool ShowIllegal {
                get { return result.ShowIllegal; }
                set { SetShowIllegal(value); }
              }
              /// <summary>
              /// Same Set pattern as SetCheckerboard: presence flag true, value stored, builder
              /// returned.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetShowIllegal(bool value) {
                PrepareBuilder();
                result.hasShowIllegal = true;
                result.showIllegal_ = value;
                return this;
              }
              /// <summary>
              /// Returns the field to unset with value false.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearShowIllegal() {
                PrepareBuilder();
                result.hasShowIllegal = false;
                result.showIllegal_ = false;
                return this;
              }
              
              public bool HasShowAlpha {
                get { return result.hasShowAlpha; }
              }
              public bool ShowAlpha {
                get { return result.ShowAlpha; }
                set { SetShowAlpha(value); }
              }
              /// <summary>
              /// Presence is recorded separately from the value, so SetShowAlpha(false) and an
              /// untouched field are distinguishable.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetShowAlpha(bool value) {
                PrepareBuilder();
                result.hasShowAlpha = true;
                result.showAlpha_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearShowAlpha() {
                PrepareBuilder();
                result.hasShowAlpha = false;
                result.showAlpha_ = false;
                return this;
              }
              
              public bool HasSafeArea43 {
                get { return result.hasSafeArea43; }
              }
              public bool SafeArea43 {
                get { return result.SafeArea43; }
                set { SetSafeArea43(value); }
              }
              /// <summary>
              /// Field 130 on the wire (tag 1040).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetSafeArea43(bool value) {
                PrepareBuilder();
                result.hasSafeArea43 = true;
                result.safeArea43_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearSafeArea43() {
                PrepareBuilder();
                result.hasSafeArea43 = false;
                result.safeArea43_ = false;
                return this;
              }
              
              public bool HasSafeAreaSquare {
                get { return result.hasSafeAreaSquare; }
              }
              public bool SafeAreaSquare {
                get { return result.SafeAreaSquare; }
                set { SetSafeAreaSquare(value); }
              }
              /// <summary>
              /// Field 131 on the wire (tag 1048).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetSafeAreaSquare(bool value) {
                PrepareBuilder();
                result.hasSafeAreaSquare = true;
                result.safeAreaSquare_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearSafeAreaSquare() {
                PrepareBuilder();
                result.hasSafeAreaSquare = false;
                result.safeAreaSquare_ = false;
                return this;
              }
              
              public bool HasTitleSafe {
                get { return result.hasTitleSafe; }
              }
              public bool TitleSafe {
                get { return result.TitleSafe; }
                set { SetTitleSafe(value); }
              }
              /// <summary>
              /// Field 140 on the wire (tag 1120).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetTitleSafe(bool value) {
                PrepareBuilder();
                result.hasTitleSafe = true;
                result.titleSafe_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearTitleSafe() {
                PrepareBuilder();
                result.hasTitleSafe = false;
                result.titleSafe_ = false;
                return this;
              }
              
              public bool HasCentreCross {
                get { return result.hasCentreCross; }
              }
              public bool CentreCross {
                get { return result.CentreCross; }
                set { SetCentreCross(value); }
              }
              /// <summary>
              /// Field 150 on the wire (tag 1200).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetCentreCross(bool value) {
                PrepareBuilder();
                result.hasCentreCross = true;
                result.centreCross_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearCentreCross() {
                PrepareBuilder();
                result.hasCentreCross = false;
                result.centreCross_ = false;
                return this;
              }
              
              public bool HasTracking {
                get { return result.hasTracking; }
              }
              public bool Tracking {
                get { return result.Tracking; }
                set { SetTracking(value); }
              }
              /// <summary>
              /// Field 160 on the wire (tag 1280).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetTracking(bool value) {
                PrepareBuilder();
                result.hasTracking = true;
                result.tracking_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearTracking() {
                PrepareBuilder();
                result.hasTracking = false;
                result.tracking_ = false;
                return this;
              }
              
              public bool HasHotSpots {
                get { return result.hasHotSpots; }
              }
              public bool HotSpots {
                get { return result.HotSpots; }
                set { SetHotSpots(value); }
              }
              /// <summary>
              /// Field 170 on the wire (tag 1360).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetHotSpots(bool value) {
                PrepareBuilder();
                result.hasHotSpots = true;
                result.hotSpots_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearHotSpots() {
                PrepareBuilder();
                result.hasHotSpots = false;
                result.hotSpots_ = false;
                return this;
              }
              
              public bool HasBlueOnly {
                get { return result.hasBlueOnly; }
              }
              public bool BlueOnly {
                get { return result.BlueOnly; }
                set { SetBlueOnly(value); }
              }
              /// <summary>
              /// Field 172 on the wire (tag 1376); the properties in this block do not follow
              /// field-number order.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetBlueOnly(bool value) {
                PrepareBuilder();
                result.hasBlueOnly = true;
                result.blueOnly_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearBlueOnly() {
                PrepareBuilder();
                result.hasBlueOnly = false;
                result.blueOnly_ = false;
                return this;
              }
              
              public bool HasMarkers {
                get { return result.hasMarkers; }
              }
              public bool Markers {
                get { return result.Markers; }
                set { SetMarkers(value); }
              }
              /// <summary>
              /// Field 173 on the wire (tag 1384).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetMarkers(bool value) {
                PrepareBuilder();
                result.hasMarkers = true;
                result.markers_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearMarkers() {
                PrepareBuilder();
                result.hasMarkers = false;
                result.markers_ = false;
                return this;
              }
              
              public bool HasConfigGearAlpha {
                get { return result.hasConfigGearAlpha; }
              }
              /// <summary>
              /// Float fields use the same pattern as the bool ones; the value is kept as given,
              /// with no range check.
              /// </summary>
              public float ConfigGearAlpha {
                get { return result.ConfigGearAlpha; }
                set { SetConfigGearAlpha(value); }
              }
              /// <summary>
              /// Field 190 on the wire (tag 1525).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigGearAlpha(float value) {
                PrepareBuilder();
                result.hasConfigGearAlpha = true;
                result.configGearAlpha_ = value;
                return this;
              }
              /// <summary>
              /// Clearing a float field resets the stored value to 0F as well as the presence flag.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearConfigGearAlpha() {
                PrepareBuilder();
                result.hasConfigGearAlpha = false;
                result.configGearAlpha_ = 0F;
                return this;
              }
              
              public bool HasConfigCameraAlpha {
                get { return result.hasConfigCameraAlpha; }
              }
              public float ConfigCameraAlpha {
                get { return result.ConfigCameraAlpha; }
                set { SetConfigCameraAlpha(value); }
              }
              /// <summary>
              /// Field 193 on the wire (tag 1549).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigCameraAlpha(float value) {
                PrepareBuilder();
                result.hasConfigCameraAlpha = true;
                result.configCameraAlpha_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearConfigCameraAlpha() {
                PrepareBuilder();
                result.hasConfigCameraAlpha = false;
                result.configCameraAlpha_ = 0F;
                return this;
              }
              
              public bool HasConfigGearColor {
                get { return result.hasConfigGearColor; }
              }
              /// <summary>
              /// Message-valued field; the property setter goes through SetConfigGearColor and so
              /// rejects null.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type ConfigGearColor {
                get { return result.ConfigGearColor; }
                set { SetConfigGearColor(value); }
              }
              /// <summary>
              /// Null is rejected before anything changes, so a failed call leaves the builder as
              /// it was; the instance is stored by reference.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigGearColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                result.hasConfigGearColor = true;
                result.configGearColor_ = value;
                return this;
              }
              /// <summary>
              /// Takes a builder instead of a message and stores the result of Build(), so the
              /// builder's current state is captured at this call, and later changes to that
              /// builder do not reach this field.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigGearColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                PrepareBuilder();
                result.hasConfigGearColor = true;
                result.configGearColor_ = builderForValue.Build();
                return this;
              }
              /// <summary>
              /// Combines value with any colour already present instead of replacing it, so
              /// components set in value overwrite and the rest keep their earlier values.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder MergeConfigGearColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                // A real merge is only needed when a non-default colour is present; otherwise
                // storing value directly gives the same outcome without building a new message.
                if (result.hasConfigGearColor &&
                    result.configGearColor_ != global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance) {
                  // Copies the existing colour into a new builder, merges value over it, and
                  // stores the combined message.
                  result.configGearColor_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder(result.configGearColor_).MergeFrom(value).BuildPartial();
                } else {
                  result.configGearColor_ = value;
                }
                // Whichever branch ran, the field is present afterwards.
                result.hasConfigGearColor = true;
                return this;
              }
              /// <summary>
              /// Clearing a message field drops the presence flag and the stored reference.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearConfigGearColor() {
                PrepareBuilder();
                result.hasConfigGearColor = false;
                result.configGearColor_ = null;
                return this;
              }
              
              public bool HasConfigCameraColor {
                get { return result.hasConfigCameraColor; }
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type ConfigCameraColor {
                get { return result.ConfigCameraColor; }
                set { SetConfigCameraColor(value); }
              }
              /// <summary>
              /// Same null check and presence handling as SetConfigGearColor, for field 192.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigCameraColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                result.hasConfigCameraColor = true;
                result.configCameraColor_ = value;
                return this;
              }
              /// <summary>
              /// Captures builderForValue through Build() at call time, as in the gear-colour
              /// overload.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetConfigCameraColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder builderForValue) {
                pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
                PrepareBuilder();
                result.hasConfigCameraColor = true;
                result.configCameraColor_ = builderForValue.Build();
                return this;
              }
              /// <summary>
              /// Same merge rule as MergeConfigGearColor: fields in value win, other components of
              /// the existing colour stay.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder MergeConfigCameraColor(global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type value) {
                pb::ThrowHelper.ThrowIfNull(value, "value");
                PrepareBuilder();
                if (result.hasConfigCameraColor &&
                    result.configCameraColor_ != global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.DefaultInstance) {
                  result.configCameraColor_ = global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.CreateBuilder(result.configCameraColor_).MergeFrom(value).BuildPartial();
                } else {
                  result.configCameraColor_ = value;
                }
                result.hasConfigCameraColor = true;
                return this;
              }
              /// <summary>
              /// Drops both the flag and the stored colour reference.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearConfigCameraColor() {
                PrepareBuilder();
                result.hasConfigCameraColor = false;
                result.configCameraColor_ = null;
                return this;
              }
              
              public bool HasAudioSliderPosition {
                get { return result.hasAudioSliderPosition; }
              }
              public float AudioSliderPosition {
                get { return result.AudioSliderPosition; }
                set { SetAudioSliderPosition(value); }
              }
              /// <summary>
              /// Field 230 on the wire (tag 1845).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetAudioSliderPosition(float value) {
                PrepareBuilder();
                result.hasAudioSliderPosition = true;
                result.audioSliderPosition_ = value;
                return this;
              }
              /// <summary>
              /// Resets the value to 0F along with the flag.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearAudioSliderPosition() {
                PrepareBuilder();
                result.hasAudioSliderPosition = false;
                result.audioSliderPosition_ = 0F;
                return this;
              }
              
              public bool HasAudioSliderAlpha {
                get { return result.hasAudioSliderAlpha; }
              }
              public float AudioSliderAlpha {
                get { return result.AudioSliderAlpha; }
                set { SetAudioSliderAlpha(value); }
              }
              /// <summary>
              /// Field 231 on the wire (tag 1853).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetAudioSliderAlpha(float value) {
                PrepareBuilder();
                result.hasAudioSliderAlpha = true;
                result.audioSliderAlpha_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearAudioSliderAlpha() {
                PrepareBuilder();
                result.hasAudioSliderAlpha = false;
                result.audioSliderAlpha_ = 0F;
                return this;
              }
              
              public bool HasFlipLeftRight {
                get { return result.hasFlipLeftRight; }
              }
              public bool FlipLeftRight {
                get { return result.FlipLeftRight; }
                set { SetFlipLeftRight(value); }
              }
              /// <summary>
              /// Field 171 on the wire (tag 1368).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetFlipLeftRight(bool value) {
                PrepareBuilder();
                result.hasFlipLeftRight = true;
                result.flipLeftRight_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearFlipLeftRight() {
                PrepareBuilder();
                result.hasFlipLeftRight = false;
                result.flipLeftRight_ = false;
                return this;
              }
              
              public bool HasDelegate {
                get { return result.hasDelegate; }
              }
              public bool Delegate {
                get { return result.Delegate; }
                set { SetDelegate(value); }
              }
              /// <summary>
              /// Field 180 on the wire (tag 1440).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetDelegate(bool value) {
                PrepareBuilder();
                result.hasDelegate = true;
                result.delegate_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearDelegate() {
                PrepareBuilder();
                result.hasDelegate = false;
                result.delegate_ = false;
                return this;
              }
              
              public bool HasProgram {
                get { return result.hasProgram; }
              }
              public bool Program {
                get { return result.Program; }
                set { SetProgram(value); }
              }
              /// <summary>
              /// Field 200 on the wire (tag 1600).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetProgram(bool value) {
                PrepareBuilder();
                result.hasProgram = true;
                result.program_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearProgram() {
                PrepareBuilder();
                result.hasProgram = false;
                result.program_ = false;
                return this;
              }
              
              public bool HasPreview {
                get { return result.hasPreview; }
              }
              public bool Preview {
                get { return result.Preview; }
                set { SetPreview(value); }
              }
              /// <summary>
              /// Field 210 on the wire (tag 1680).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetPreview(bool value) {
                PrepareBuilder();
                result.hasPreview = true;
                result.preview_ = value;
                return this;
              }
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearPreview() {
                PrepareBuilder();
                result.hasPreview = false;
                result.preview_ = false;
                return this;
              }
              
              public bool HasInterleavedPreviewMode {
                get { return result.hasInterleavedPreviewMode; }
              }
              public bool InterleavedPreviewMode {
                get { return result.InterleavedPreviewMode; }
                set { SetInterleavedPreviewMode(value); }
              }
              /// <summary>
              /// Field 220 on the wire (tag 1760).
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder SetInterleavedPreviewMode(bool value) {
                PrepareBuilder();
                result.hasInterleavedPreviewMode = true;
                result.interleavedPreviewMode_ = value;
                return this;
              }
              /// <summary>
              /// Like every Clear here, leaves the field unset with its value at false.
              /// </summary>
              public global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Builder ClearInterleavedPreviewMode() {
                PrepareBuilder();
                result.hasInterleavedPreviewMode = false;
                result.interleavedPreviewMode_ = false;
                return this;
              }
              #endregion
              
            }
            #endregion
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
              public sealed partial class color_type : Google.ProtocolBuffers.GeneratedMessageLite<global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type, global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type.Builder> {
                /// <summary>
                /// One shared empty instance, created once per type, serves as DefaultInstance and
                /// as the comparison point in the Merge methods above.
                /// </summary>
                private static readonly global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type defaultInstance = new color_type();
                /// <summary>
                /// Names are in ordinal order so they can be searched with Array.BinarySearch;
                /// WriteTo indexes into this array, so reordering it would change which name goes
                /// with which field.
                /// </summary>
                private static readonly string[] _colorTypeFieldNames = new string[] { "blue", "green", "red" };
                /// <summary>
                /// Tags line up with the names by index: blue is field 102 (816 + 5 = 821), green
                /// 101 (808 + 5 = 813), red 100 (800 + 5 = 805), all with wire type 5 for a float.
                /// </summary>
                private static readonly uint[] _colorTypeFieldTags = new uint[] { 821, 813, 805 };
                
                #region Constructors
                /// <summary>
                /// The private constructor means new instances come only from inside the type, such
                /// as the default instance and builders.
                /// </summary>
                private color_type() { }
                #endregion
                
                public static global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type DefaultInstance {
                  get { return defaultInstance; }
                }
                
                public override global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type DefaultInstanceForType {
                  get { return DefaultInstance; }
                }
                
                /// <summary>
                /// Lets the generic base class reach the concrete instance without a cast.
                /// </summary>
                protected override global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.Types.color_type ThisMessage {
                  get { return this; }
                }
                
                #region color_type properties
                
                /// <summary>
                /// Field numbers 100 to 102 match the tags used in WriteTo and SerializedSize.
                /// </summary>
                public const int RedFieldNumber = 100;
                private bool hasRed;
                /// <summary>
                /// An unset component reads as 1F, not 0, so a colour with nothing set reports full
                /// red, green and blue.
                /// </summary>
                private float red_ = 1F;
                public bool HasRed {
                  get { return hasRed; }
                }
                public float Red {
                  get { return red_; }
                }
                
                public const int GreenFieldNumber = 101;
                private bool hasGreen;
                private float green_ = 1F;
                public bool HasGreen {
                  get { return hasGreen; }
                }
                public float Green {
                  get { return green_; }
                }
                
                public const int BlueFieldNumber = 102;
                private bool hasBlue;
                private float blue_ = 1F;
                public bool HasBlue {
                  get { return hasBlue; }
                }
                public float Blue {
                  get { return blue_; }
                }
                #endregion
                
                /// <summary>
                /// Always true: no field of this message is checked for presence before building or
                /// writing.
                /// </summary>
                public override bool IsInitialized {
                  get {
                    return true;
                  }
                }
                
                /// <summary>
                /// Writes only components whose presence flag is set, in field-number order red,
                /// green, blue.
                /// </summary>
                public override void WriteTo(pb::ICodedOutputStream output) {
                  // Reading SerializedSize fills the memoized size before any bytes go out.
                  int size = SerializedSize;
                  string[] field_names = _colorTypeFieldNames;
                  if (hasRed) {
                    // Index 2 is "red" because the names array is alphabetical while writes follow
                    // field-number order.
                    output.WriteFloat(100, field_names[2], Red);
                  }
                  if (hasGreen) {
                    output.WriteFloat(101, field_names[1], Green);
                  }
                  if (hasBlue) {
                    output.WriteFloat(102, field_names[0], Blue);
                  }
                }
                
                /// <summary>
                /// -1 marks a size not yet computed, since a real size is never negative.
                /// </summary>
                private int memoizedSerializedSize = -1;
                /// <summary>
                /// The cache is filled on first read and never reset in this class, so it assumes
                /// the fields do not change afterwards.
                /// </summary>
                public override int SerializedSize {
                  get {
                    int size = memoizedSerializedSize;
                    // Returns the cached size on every read after the first.
                    if (size != -1) return size;
                    
                    size = 0;
                    if (hasRed) {
                      // Each present component costs a two-byte tag (805, 813 and 821 are all at
                      // least 128) plus four bytes of float, so 6 bytes; all three set gives 18,
                      // none set gives 0.
                      size += pb::CodedOutputStream.ComputeFloatSize(100, Red);
                    }
                    if (hasGreen) {
                      size += pb::CodedOutputStream.ComputeFloatSize(101, Green);
                    }
                    if (hasBlue) {
                      size += pb::CodedOutputStream.ComputeFloatSize(102, Blue);
                    }
                    // Stores the sum, so later reads, including the one in WriteTo, skip the
                    // recomputation.
                    memoizedSerializedSize = size;
                    return size;
                  }
                }
                
                /// <summary>
                /// Starts from the type's hash and XORs in each present component; absent
                /// components add nothing, so an unset red and a set red hash differently only by
                /// red's hash.
                /// </summary>
                public override int GetHashCode() {
                  int hash = GetType().GetHashCode();
                  // XOR means two present components with equal values cancel out; red = green =
                  // 0.5 with blue unset hashes the same as the empty message.
                  if (hasRed) hash ^= red_.GetHashCode();
                  if (hasGreen) hash ^= green_.GetHashCode();
                  if (hasBlue) hash ^= blue_.GetHashCode();
                  return hash;
                }
                
                /// <summary>
                /// Two colours are equal only when each component has the same presence flag and,
                /// where present, the same value.
                /// </summary>
                public override bool Equals(object obj) {
                  color_type other = obj as color_type;
                  if (other == null) return false;
                  // An unset red (reading 1F) and a red explicitly set to 1F are not equal because
                  // their flags differ; float.Equals treats NaN as equal to NaN, so two NaN reds
                  // compare equal.
                  if (hasRed != other.hasRed || (hasRed && !red_.Equals(other.red_))) return false;
                  if (hasGreen != other.hasGreen || (hasGreen && !green_.Equals(other.green_))) return false;
                  if (hasBlue != other.hasBlue || (hasBlue && !blue_.Equals(other.blue_))) return false;
                  return true;
                }
              }
              
            }
          }
        }
      }
    }
    #endregion
    
  }
}
