/*
 * Holds one settings record for a video window as a protocol-buffer lite message: boolean overlay
 * flags, float alpha and slider values, and two nested colour messages, each with a presence flag.
 * The code shown computes the message's encoded size, hashes it, compares it, prints it as text
 * and parses it. Every ParseFrom overload creates a fresh Builder, merges the input into it and
 * calls BuildParsed. The Builder holds one message instance and a read-only flag. It shares an
 * existing message until the first change, copies it then, and marks it read-only again when a
 * message is built, so built messages are not altered by later edits.
 */
namespace FrameWork.Data.Switcher {
  using pb = global::Google.ProtocolBuffers;
  
  #region Messages
  public sealed partial class display_settings : global::Google.ProtocolBuffers.GeneratedMessageLite<display_settings, display_settings.Builder> {
    #region Nested types
    public static partial class Types {
      #region Nested types
      public sealed partial class video_source_type : global::Google.ProtocolBuffers.GeneratedMessageLite<video_source_type, video_source_type.Builder> {
        #region Nested classes
        public static partial class Types {
          #region Nested classes
          public sealed partial class window_settings_type : global::Google.ProtocolBuffers.GeneratedMessageLite<window_settings_type, window_settings_type.Builder> {
            /// <summary>
            /// Adds one tag-plus-value size for each field whose presence flag is set, so unset
            /// fields cost nothing. For example, with only Checkerboard set, field 100 needs a
            /// two-byte varint tag (100 shifted left by three is 800, above 127) plus one byte for
            /// the bool, giving 3.
            /// </summary>
            public override int SerializedSize {
              get {
                // memoizedSerializedSize is -1 until the first call. After that the cached value
                // is returned. This relies on the message not changing once built.
                int size = memoizedSerializedSize;
                if (size != -1) return size;
                
                // The checks below mix literal field numbers with the *FieldNumber constants. The
                // order of the checks does not affect the total.
                size = 0;
                if (hasCheckerboard) {
                  size += pb::CodedOutputStream.ComputeBoolSize(100, Checkerboard);
                }
                if (hasShowIllegal) {
                  size += pb::CodedOutputStream.ComputeBoolSize(110, ShowIllegal);
                }
                if (hasShowAlpha) {
                  size += pb::CodedOutputStream.ComputeBoolSize(ShowAlphaFieldNumber, ShowAlpha);
                }
                if (hasSafeArea43) {
                  size += pb::CodedOutputStream.ComputeBoolSize(SafeArea43FieldNumber, SafeArea43);
                }
                if (hasSafeAreaSquare) {
                  size += pb::CodedOutputStream.ComputeBoolSize(SafeAreaSquareFieldNumber, SafeAreaSquare);
                }
                if (hasTitleSafe) {
                  size += pb::CodedOutputStream.ComputeBoolSize(140, TitleSafe);
                }
                if (hasCentreCross) {
                  size += pb::CodedOutputStream.ComputeBoolSize(150, CentreCross);
                }
                if (hasTracking) {
                  size += pb::CodedOutputStream.ComputeBoolSize(160, Tracking);
                }
                if (hasHotSpots) {
                  size += pb::CodedOutputStream.ComputeBoolSize(170, HotSpots);
                }
                if (hasBlueOnly) {
                  size += pb::CodedOutputStream.ComputeBoolSize(BlueOnlyFieldNumber, BlueOnly);
                }
                if (hasMarkers) {
                  size += pb::CodedOutputStream.ComputeBoolSize(MarkersFieldNumber, Markers);
                }
                if (hasConfigGearAlpha) {
                  // Float fields encode as four fixed bytes after the tag, whatever the value, so
                  // 0.0 and 1.0 cost the same.
                  size += pb::CodedOutputStream.ComputeFloatSize(ConfigGearAlphaFieldNumber, ConfigGearAlpha);
                }
                if (hasConfigCameraAlpha) {
                  size += pb::CodedOutputStream.ComputeFloatSize(ConfigCameraAlphaFieldNumber, ConfigCameraAlpha);
                }
                if (hasConfigGearColor) {
                  // Nested colour messages add their own serialized size plus a length prefix, so
                  // this total depends on the child's size computation.
                  size += pb::CodedOutputStream.ComputeMessageSize(ConfigGearColorFieldNumber, ConfigGearColor);
                }
                if (hasConfigCameraColor) {
                  size += pb::CodedOutputStream.ComputeMessageSize(ConfigCameraColorFieldNumber, ConfigCameraColor);
                }
                if (hasAudioSliderPosition) {
                  size += pb::CodedOutputStream.ComputeFloatSize(AudioSliderPositionFieldNumber, AudioSliderPosition);
                }
                if (hasAudioSliderAlpha) {
                  size += pb::CodedOutputStream.ComputeFloatSize(AudioSliderAlphaFieldNumber, AudioSliderAlpha);
                }
                if (hasFlipLeftRight) {
                  size += pb::CodedOutputStream.ComputeBoolSize(171, FlipLeftRight);
                }
                if (hasDelegate) {
                  size += pb::CodedOutputStream.ComputeBoolSize(180, Delegate);
                }
                if (hasProgram) {
                  size += pb::CodedOutputStream.ComputeBoolSize(200, Program);
                }
                if (hasPreview) {
                  size += pb::CodedOutputStream.ComputeBoolSize(210, Preview);
                }
                if (hasInterleavedPreviewMode) {
                  size += pb::CodedOutputStream.ComputeBoolSize(220, InterleavedPreviewMode);
                }
                // The cache is stored only after the full sum is known. A message with no fields
                // set caches 0, which is distinct from the -1 "not computed" marker.
                memoizedSerializedSize = size;
                return size;
              }
            }
            
            public override int GetHashCode() {
              // Starts from the runtime type's hash, then XORs in the value hash of each present
              // field. Absent fields are skipped whatever their stored backing value, so two
              // messages that are equal under Equals always produce the same hash.
              int hash = GetType().GetHashCode();
              if (hasCheckerboard) hash ^= checkerboard_.GetHashCode();
              if (hasShowIllegal) hash ^= showIllegal_.GetHashCode();
              if (hasShowAlpha) hash ^= showAlpha_.GetHashCode();
              if (hasSafeArea43) hash ^= safeArea43_.GetHashCode();
              if (hasSafeAreaSquare) hash ^= safeAreaSquare_.GetHashCode();
              if (hasTitleSafe) hash ^= titleSafe_.GetHashCode();
              if (hasCentreCross) hash ^= centreCross_.GetHashCode();
              if (hasTracking) hash ^= tracking_.GetHashCode();
              if (hasHotSpots) hash ^= hotSpots_.GetHashCode();
              if (hasBlueOnly) hash ^= blueOnly_.GetHashCode();
              if (hasMarkers) hash ^= markers_.GetHashCode();
              if (hasConfigGearAlpha) hash ^= configGearAlpha_.GetHashCode();
              if (hasConfigCameraAlpha) hash ^= configCameraAlpha_.GetHashCode();
              // The colour messages contribute their own GetHashCode, so this hash depends on how
              // that type hashes its contents.
              if (hasConfigGearColor) hash ^= configGearColor_.GetHashCode();
              if (hasConfigCameraColor) hash ^= configCameraColor_.GetHashCode();
              if (hasAudioSliderPosition) hash ^= audioSliderPosition_.GetHashCode();
              if (hasAudioSliderAlpha) hash ^= audioSliderAlpha_.GetHashCode();
              if (hasFlipLeftRight) hash ^= flipLeftRight_.GetHashCode();
              if (hasDelegate) hash ^= delegate_.GetHashCode();
              if (hasProgram) hash ^= program_.GetHashCode();
              if (hasPreview) hash ^= preview_.GetHashCode();
              if (hasInterleavedPreviewMode) hash ^= interleavedPreviewMode_.GetHashCode();
              return hash;
            }
            
            /// <summary>
            /// Two messages are equal only when every field has the same presence flag and, where
            /// present, equal values. A field set to false is therefore not equal to the same field
            /// left unset.
            /// </summary>
            public override bool Equals(object obj) {
              window_settings_type other = obj as window_settings_type;
              // A null argument or an object of any other type gives false here, before any field
              // is compared.
              if (other == null) return false;
              if (hasCheckerboard != other.hasCheckerboard || (hasCheckerboard && !checkerboard_.Equals(other.checkerboard_))) return false;
              if (hasShowIllegal != other.hasShowIllegal || (hasShowIllegal && !showIllegal_.Equals(other.showIllegal_))) return false;
              if (hasShowAlpha != other.hasShowAlpha || (hasShowAlpha && !showAlpha_.Equals(other.showAlpha_))) return false;
              if (hasSafeArea43 != other.hasSafeArea43 || (hasSafeArea43 && !safeArea43_.Equals(other.safeArea43_))) return false;
              if (hasSafeAreaSquare != other.hasSafeAreaSquare || (hasSafeAreaSquare && !safeAreaSquare_.Equals(other.safeAreaSquare_))) return false;
              if (hasTitleSafe != other.hasTitleSafe || (hasTitleSafe && !titleSafe_.Equals(other.titleSafe_))) return false;
              if (hasCentreCross != other.hasCentreCross || (hasCentreCross && !centreCross_.Equals(other.centreCross_))) return false;
              if (hasTracking != other.hasTracking || (hasTracking && !tracking_.Equals(other.tracking_))) return false;
              if (hasHotSpots != other.hasHotSpots || (hasHotSpots && !hotSpots_.Equals(other.hotSpots_))) return false;
              if (hasBlueOnly != other.hasBlueOnly || (hasBlueOnly && !blueOnly_.Equals(other.blueOnly_))) return false;
              if (hasMarkers != other.hasMarkers || (hasMarkers && !markers_.Equals(other.markers_))) return false;
              // float.Equals treats NaN as equal to NaN, so two messages that both carry NaN in an
              // alpha field compare equal even though == on the floats would say otherwise.
              if (hasConfigGearAlpha != other.hasConfigGearAlpha || (hasConfigGearAlpha && !configGearAlpha_.Equals(other.configGearAlpha_))) return false;
              if (hasConfigCameraAlpha != other.hasConfigCameraAlpha || (hasConfigCameraAlpha && !configCameraAlpha_.Equals(other.configCameraAlpha_))) return false;
              // Nested colour messages are compared with their own Equals, so this result depends
              // on that type's field-by-field rules.
              if (hasConfigGearColor != other.hasConfigGearColor || (hasConfigGearColor && !configGearColor_.Equals(other.configGearColor_))) return false;
              if (hasConfigCameraColor != other.hasConfigCameraColor || (hasConfigCameraColor && !configCameraColor_.Equals(other.configCameraColor_))) return false;
              if (hasAudioSliderPosition != other.hasAudioSliderPosition || (hasAudioSliderPosition && !audioSliderPosition_.Equals(other.audioSliderPosition_))) return false;
              if (hasAudioSliderAlpha != other.hasAudioSliderAlpha || (hasAudioSliderAlpha && !audioSliderAlpha_.Equals(other.audioSliderAlpha_))) return false;
              if (hasFlipLeftRight != other.hasFlipLeftRight || (hasFlipLeftRight && !flipLeftRight_.Equals(other.flipLeftRight_))) return false;
              if (hasDelegate != other.hasDelegate || (hasDelegate && !delegate_.Equals(other.delegate_))) return false;
              if (hasProgram != other.hasProgram || (hasProgram && !program_.Equals(other.program_))) return false;
              if (hasPreview != other.hasPreview || (hasPreview && !preview_.Equals(other.preview_))) return false;
              if (hasInterleavedPreviewMode != other.hasInterleavedPreviewMode || (hasInterleavedPreviewMode && !interleavedPreviewMode_.Equals(other.interleavedPreviewMode_))) return false;
              return true;
            }
            
            /// <summary>
            /// Writes fields in the order listed here, with their protobuf text names. This order
            /// differs from the order used for size and equality, which does not matter for the
            /// output's meaning. Each call passes the presence flag alongside the value.
            /// </summary>
            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("checkerboard", hasCheckerboard, checkerboard_, writer);
              PrintField("show_illegal", hasShowIllegal, showIllegal_, writer);
              PrintField("show_alpha", hasShowAlpha, showAlpha_, writer);
              PrintField("safe_area_43", hasSafeArea43, safeArea43_, writer);
              PrintField("safe_area_square", hasSafeAreaSquare, safeAreaSquare_, writer);
              PrintField("title_safe", hasTitleSafe, titleSafe_, writer);
              PrintField("centre_cross", hasCentreCross, centreCross_, writer);
              PrintField("tracking", hasTracking, tracking_, writer);
              PrintField("hot_spots", hasHotSpots, hotSpots_, writer);
              PrintField("flip_left_right", hasFlipLeftRight, flipLeftRight_, writer);
              PrintField("blue_only", hasBlueOnly, blueOnly_, writer);
              PrintField("markers", hasMarkers, markers_, writer);
              PrintField("delegate", hasDelegate, delegate_, writer);
              PrintField("config_gear_alpha", hasConfigGearAlpha, configGearAlpha_, writer);
              PrintField("config_gear_color", hasConfigGearColor, configGearColor_, writer);
              PrintField("config_camera_color", hasConfigCameraColor, configCameraColor_, writer);
              PrintField("config_camera_alpha", hasConfigCameraAlpha, configCameraAlpha_, writer);
              PrintField("program", hasProgram, program_, writer);
              PrintField("preview", hasPreview, preview_, writer);
              PrintField("interleaved_preview_mode", hasInterleavedPreviewMode, interleavedPreviewMode_, writer);
              PrintField("audio_slider_position", hasAudioSliderPosition, audioSliderPosition_, writer);
              PrintField("audio_slider_alpha", hasAudioSliderAlpha, audioSliderAlpha_, writer);
            }
            /// <summary>
            /// Each ParseFrom overload differs only in its input source and whether an extension
            /// registry is passed. All of them merge into a new Builder and finish with
            /// BuildParsed. The cast is needed because MergeFrom is declared on the base builder
            /// type.
            /// </summary>
            public static window_settings_type ParseFrom(pb::ByteString data) {
              return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
            }
            public static window_settings_type ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
              return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
            }
            public static window_settings_type ParseFrom(byte[] data) {
              return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
            }
            public static window_settings_type ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
              return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
            }
            public static window_settings_type ParseFrom(global::System.IO.Stream input) {
              return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
            }
            public static window_settings_type ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
              return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
            }
            /// <summary>
            /// The delimited variant reads a length prefix first, so several messages can be read
            /// one after another from the same stream.
            /// </summary>
            public static window_settings_type ParseDelimitedFrom(global::System.IO.Stream input) {
              return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
            }
            public static window_settings_type ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
              return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
            }
            /// <summary>
            /// Overloads without a registry end up, through the Builder's MergeFrom, using
            /// ExtensionRegistry.Empty.
            /// </summary>
            public static window_settings_type ParseFrom(pb::ICodedInputStream input) {
              return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
            }
            public static window_settings_type ParseFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
              return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
            }
            /// <summary>
            /// Returns the same instance unchanged. Read-only status is tracked by the Builder's
            /// resultIsReadOnly flag, not by state stored in the message.
            /// </summary>
            private window_settings_type MakeReadOnly() {
              return this;
            }
            
            /// <summary>
            /// CreateBuilder(this) in ToBuilder starts a builder that shares this instance without
            /// copying it. The first change made through that builder triggers the copy in
            /// PrepareBuilder.
            /// </summary>
            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(window_settings_type prototype) {
              return new Builder(prototype);
            }
            
            /// <summary>
            /// Runs once, before any static member is first used. It creates the shared empty
            /// default instance that new builders and Clear start from.
            /// </summary>
            static window_settings_type() {
              defaultInstance = new window_settings_type().MakeReadOnly();
              // The names and tags are parallel arrays: entry i of one matches entry i of the
              // other. The names are in alphabetical order, so editing either array means keeping
              // both aligned and sorted the same way.
              _windowSettingsTypeFieldNames = new string[] { "audio_slider_alpha", "audio_slider_position", "blue_only", "centre_cross", "checkerboard", "config_camera_alpha", "config_camera_color", "config_gear_alpha", "config_gear_color", "delegate", "flip_left_right", "hot_spots", "interleaved_preview_mode", "markers", "preview", "program", "safe_area_43", "safe_area_square", "show_alpha", "show_illegal", "title_safe", "tracking" };
              _windowSettingsTypeFieldTags = new uint[] { 1853, 1845, 1376, 1200, 800, 1549, 1538, 1525, 1530, 1440, 1368, 1360, 1760, 1384, 1680, 1600, 1040, 1048, 960, 880, 1120, 1280 };
              // The comparison result is discarded. Its only effect is to read
              // SwitcherDisplaySettings.Descriptor, which forces that class's static
              // initialization to run before this type is used.
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherDisplaySettings.Descriptor, null);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : global::Google.ProtocolBuffers.GeneratedBuilderLite<window_settings_type, Builder> {
              /// <summary>
              /// When true, result may be shared with other code, such as DefaultInstance, a
              /// prototype or an already built message. In that state it must be copied before any
              /// change.
              /// </summary>
              private bool resultIsReadOnly;
              private window_settings_type result;
              
              protected override Builder ThisBuilder {
                get { return this; }
              }
              /// <summary>
              /// Starts by pointing at the shared default instance instead of allocating, so a
              /// builder that is never changed costs no copy.
              /// </summary>
              public Builder() {
                result = window_settings_type.DefaultInstance;
                resultIsReadOnly = true;
              }
              /// <summary>
              /// Shares the prototype without copying. PrepareBuilder makes the private copy only
              /// when a change is first made.
              /// </summary>
              internal Builder(window_settings_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }


              /// <summary>
              /// Copy-on-write step. result is replaced with a fresh instance and the flag is
              /// cleared before MergeFrom runs. That MergeFrom calls PrepareBuilder again, and this
              /// order makes the nested call return at once instead of recursing. When original is
              /// the default instance, MergeFrom returns immediately and an empty message remains.
              /// </summary>
              private window_settings_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  window_settings_type original = result;
                  result = new window_settings_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }
              
              /// <summary>
              /// Reads result directly, without calling PrepareBuilder, so checking initialization
              /// never forces a copy.
              /// </summary>
              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }
              
              /// <summary>
              /// Any access through this property triggers PrepareBuilder, so the base class gets a
              /// private, writable instance.
              /// </summary>
              protected override window_settings_type MessageBeingBuilt {
                get { return PrepareBuilder(); }
              }
              
              /// <summary>
              /// Drops the current contents by pointing back at the shared default. Nothing is
              /// allocated until the next change.
              /// </summary>
              public override Builder Clear() {
                result = window_settings_type.DefaultInstance;
                resultIsReadOnly = true;
                return this;
              }
              
              /// <summary>
              /// A read-only result can be shared by the clone, because both builders will copy it
              /// before changing it. A writable result is private to this builder, so its fields
              /// are copied into a new builder instead.
              /// </summary>
              public override Builder Clone() {
                if (resultIsReadOnly) {
                  return new Builder(result);
                } else {
                  return new Builder().MergeFrom(result);
                }
              }
              
              public override window_settings_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.DefaultInstance; }
              }
              
              /// <summary>
              /// Setting the flag back to true means a later change through this builder copies the
              /// message again. The returned message is therefore not changed afterwards. When
              /// nothing was changed, the shared instance is returned as it is.
              /// </summary>
              public override window_settings_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }
              
              /// <summary>
              /// Messages of this exact type take the field-by-field path below. Any other
              /// IMessageLite is passed to the base builder's generic merge.
              /// </summary>
              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is window_settings_type) {
                  return MergeFrom((window_settings_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }
              
              public override Builder MergeFrom(window_settings_type other) {
                // Merging the shared default instance is skipped by reference, with no copy made.
                // An empty message that is a different instance still goes through the steps
                // below, and each of them does nothing.
                if (other == global::FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.window_settings_type.DefaultInstance) return this;
                // Ensures result is writable before the property setters below assign fields on
                // it.
                PrepareBuilder();
                // Scalar fields present in other overwrite this builder's values. Fields absent in
                // other leave the current values and presence flags unchanged.
                if (other.HasCheckerboard) {
                  Checkerboard = other.Checkerboard;
                }
                if (other.HasShowIllegal) {
                  ShowIllegal = other.ShowIllegal;
                }
                if (other.HasShowAlpha) {
                  ShowAlpha = other.ShowAlpha;
                }
                if (other.HasSafeArea43) {
                  SafeArea43 = other.SafeArea43;
                }
                if (other.HasSafeAreaSquare) {
                  SafeAreaSquare = other.SafeAreaSquare;
                }
                if (other.HasTitleSafe) {
                  TitleSafe = other.TitleSafe;
                }
                if (other.HasCentreCross) {
                  CentreCross = other.CentreCross;
                }
                if (other.HasTracking) {
                  Tracking = other.Tracking;
                }
                if (other.HasHotSpots) {
                  HotSpots = other.HotSpots;
                }
                if (other.HasBlueOnly) {
                  BlueOnly = other.BlueOnly;
                }
                if (other.HasMarkers) {
                  Markers = other.Markers;
                }
                if (other.HasConfigGearAlpha) {
                  ConfigGearAlpha = other.ConfigGearAlpha;
                }
                if (other.HasConfigCameraAlpha) {
                  ConfigCameraAlpha = other.ConfigCameraAlpha;
                }
                // The colour sub-messages go through MergeConfigGearColor and
                // MergeConfigCameraColor rather than plain assignment like the scalar fields.
                if (other.HasConfigGearColor) {
                  MergeConfigGearColor(other.ConfigGearColor);
                }
                if (other.HasConfigCameraColor) {
                  MergeConfigCameraColor(other.ConfigCameraColor);
                }
                if (other.HasAudioSliderPosition) {
                  AudioSliderPosition = other.AudioSliderPosition;
                }
                if (other.HasAudioSliderAlpha) {
                  AudioSliderAlpha = other.AudioSliderAlpha;
                }
                if (other.HasFlipLeftRight) {
                  FlipLeftRight = other.FlipLeftRight;
                }
                if (other.HasDelegate) {
                  Delegate = other.Delegate;
                }
                if (other.HasProgram) {
                  Program = other.Program;
                }
                if (other.HasPreview) {
                  Preview = other.Preview;
                }
                if (other.HasInterleavedPreviewMode) {
                  InterleavedPreviewMode = other.InterleavedPreviewMode;
                }
                return this;
              }
              
              /// <summary>
              /// Reads from a coded stream with ExtensionRegistry.Empty, so any extension fields
              /// are not recognized during the merge.
              /// </summary>
              public override Builder MergeFrom(pb::ICodedInputStream input) {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
              }
            }
          }
          #endregion
        }
        #endregion
      }
      #endregion
    }
    #endregion
  }
  
  #endregion
  
}
