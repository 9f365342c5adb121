/*
 * Defines protocol-buffer lite messages for PTZ configuration: a camera message with connection,
 * position, focus, iris, white-balance, colour-gain, tally, inversion and speed settings, and a
 * builder for the auth_type message that reads a username and password. Each camera field pairs a
 * value with a has-flag, and only fields whose flag is set are sized, written, hashed and
 * compared. SerializedSize computes the encoded length once and caches it, and WriteTo reads it
 * before emitting the set fields in ascending field-number order. The nested connection and
 * credentials messages fall back to their DefaultInstance when unset. The auth_type builder's
 * MergeFrom maps numeric tags or field names onto its two string fields, and each of its mutators
 * calls PrepareBuilder before it touches result.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace FrameWork.Data.PTZ {
  
  #region Messages

  public sealed partial class config : pb::GeneratedMessageLite<config, config.Builder> {
    #region Nested types
    public static partial class Types {
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class camera : pb::GeneratedMessageLite<camera, camera.Builder> {
        /// <summary>
        /// The constructor is private, so instances come only from code inside the class, such as
        /// the shared read-only default below.
        /// </summary>
        private camera() { }
        /// <summary>
        /// The shared empty message is frozen with MakeReadOnly as soon as it is built.
        /// DefaultInstance and DefaultInstanceForType both return this one object.
        /// </summary>
        private static readonly camera defaultInstance = new camera().MakeReadOnly();
        
        /// <summary>
        /// The names are in ordinal sorted order, and each index lines up with the tag at the same
        /// index in _cameraFieldTags. WriteTo looks names up by fixed index, for example
        /// field_names[19] is "protocol_id", so inserting a name shifts every later index.
        /// </summary>
        private static readonly string[] _cameraFieldNames = new string[] { "auto_focus", "auto_iris", "bgain", "connected", "connection", "credentials", "enabled", "flip", "focus", "focus_speed", "input_index", "invert_pan", "invert_tilt", "invert_zoom", "iris", "moving", "pan", "pan_speed", "preset_speed", "protocol_id", "rgain", "tally_preview", "tally_program", "tilt", "tilt_speed", "use_speed", "wb", "zoom", "zoom_speed" };
        /// <summary>
        /// Each tag is the field number times eight plus the protobuf wire type. For example,
        /// auto_focus is 104*8+0 = 832 (varint), bgain is 301*8+1 = 2409 (64-bit double), and
        /// connection is 2*8+2 = 18 (length-delimited).
        /// </summary>
        private static readonly uint[] _cameraFieldTags = new uint[] { 832, 848, 2409, 40, 18, 1202, 32, 56, 841, 1649, 88, 800, 880, 960, 857, 48, 809, 1625, 1657, 10, 2401, 72, 80, 817, 1633, 1616, 864, 825, 1641 };

				/// <summary>
				/// Every field below is a triple: a field-number constant, a has-flag, and a
				/// backing value. The flag, not the value, decides whether the field counts as
				/// present, so an explicitly set empty protocol id differs from an unset one.
				/// </summary>
				public const int ProtocolIdFieldNumber = 1;
        private bool hasProtocolId;
        private string protocolId_ = "";

        public const int ConnectionFieldNumber = 2;
        private bool hasConnection;
        /// <summary>
        /// Stays null until a value is assigned. The Connection getter substitutes the default
        /// instance so callers never see null.
        /// </summary>
        private global::FrameWork.Data.PTZ.config.Types.connection_setting connection_;

        public const int UseSpeedFieldNumber = 202;
        private bool hasUseSpeed;
        private bool useSpeed_;

        public const int PanSpeedFieldNumber = 203;
        private bool hasPanSpeed;
        private double panSpeed_;

        public const int TiltSpeedFieldNumber = 204;
        private bool hasTiltSpeed;
        private double tiltSpeed_;

        public const int ZoomSpeedFieldNumber = 205;
        private bool hasZoomSpeed;
        private double zoomSpeed_;

        public const int FocusSpeedFieldNumber = 206;
        private bool hasFocusSpeed;
        private double focusSpeed_;

        public const int PresetSpeedFieldNumber = 207;
        private bool hasPresetSpeed;
        /// <summary>
        /// The getter reports 1.0 when the field is unset, but that default is not written or
        /// counted in the size unless hasPresetSpeed is true.
        /// </summary>
        private double presetSpeed_ = 1D;

        public const int PanFieldNumber = 101;
        private bool hasPan;
        private double pan_;

        public const int TiltFieldNumber = 102;
        private bool hasTilt;
        private double tilt_;

        public const int ZoomFieldNumber = 103;
        private bool hasZoom;
        private double zoom_;

        public const int AutoFocusFieldNumber = 104;
        private bool hasAutoFocus;
        /// <summary>
        /// Unset auto-focus reads as true, and unset focus reads as 0.5. Neither default reaches
        /// the wire unless its flag is set.
        /// </summary>
        private bool autoFocus_ = true;

        public const int FocusFieldNumber = 105;
        private bool hasFocus;
        private double focus_ = 0.5D;

        public const int AutoIrisFieldNumber = 106;
        private bool hasAutoIris;
        /// <summary>
        /// Unset auto-iris reads as true, and unset iris reads as 1.0, in the same way as the focus
        /// defaults above.
        /// </summary>
        private bool autoIris_ = true;

        public const int IrisFieldNumber = 107;
        private bool hasIris;
        private double iris_ = 1D;

        public const int WbFieldNumber = 108;
        private bool hasWb;
        private global::FrameWork.Data.PTZ.config.Types.white_balance_enum wb_;

        public const int RgainFieldNumber = 300;
        private bool hasRgain;
        private double rgain_;

        public const int BgainFieldNumber = 301;
        private bool hasBgain;
        private double bgain_;

        public const int EnabledFieldNumber = 4;
        private bool hasEnabled;
        private bool enabled_;

        public const int ConnectedFieldNumber = 5;
        private bool hasConnected;
        private bool connected_;

        public const int MovingFieldNumber = 6;
        private bool hasMoving;
        private bool moving_;

        public const int FlipFieldNumber = 7;
        private bool hasFlip;
        private bool flip_;

        public const int TallyPreviewFieldNumber = 9;
        private bool hasTallyPreview;
        private bool tallyPreview_;

        public const int TallyProgramFieldNumber = 10;
        private bool hasTallyProgram;
        private bool tallyProgram_;

        public const int InputIndexFieldNumber = 11;
        private bool hasInputIndex;
        /// <summary>
        /// Unset input index reads as -1. When it is set to a negative value, the int32 varint
        /// encoding takes ten bytes on the wire.
        /// </summary>
        private int inputIndex_ = -1;

        public const int InvertPanFieldNumber = 100;
        private bool hasInvertPan;
        private bool invertPan_;

        public const int InvertTiltFieldNumber = 110;
        private bool hasInvertTilt;
        private bool invertTilt_;

        public const int InvertZoomFieldNumber = 120;
        private bool hasInvertZoom;
        private bool invertZoom_;

        public const int CredentialsFieldNumber = 150;
        private bool hasCredentials;
        /// <summary>
        /// Stays null until assigned. The Credentials getter falls back to the auth_type default
        /// instance.
        /// </summary>
        private global::FrameWork.Data.PTZ.config.Types.auth_type credentials_;

        /// <summary>
        /// A value of -1 means the size has not been computed yet. Any other value is returned
        /// as-is by SerializedSize, so the cache is only correct while the fields no longer change.
        /// </summary>
        private int memoizedSerializedSize = -1;

        public bool HasProtocolId {
          get { return hasProtocolId; }
        }
        public string ProtocolId {
          get { return protocolId_; }
        }
        
        public bool HasConnection {
          get { return hasConnection; }
        }
        /// <summary>
        /// When no connection was ever assigned, this returns connection_setting.DefaultInstance
        /// rather than null, and HasConnection stays false.
        /// </summary>
        public global::FrameWork.Data.PTZ.config.Types.connection_setting Connection {
          get { return connection_ ?? global::FrameWork.Data.PTZ.config.Types.connection_setting.DefaultInstance; }
        }

        public bool HasUseSpeed {
          get { return hasUseSpeed; }
        }
        public bool UseSpeed {
          get { return useSpeed_; }
        }
        
        public bool HasPanSpeed {
          get { return hasPanSpeed; }
        }
        public double PanSpeed {
          get { return panSpeed_; }
        }
        
        public bool HasTiltSpeed {
          get { return hasTiltSpeed; }
        }
        public double TiltSpeed {
          get { return tiltSpeed_; }
        }
        
        public bool HasZoomSpeed {
          get { return hasZoomSpeed; }
        }
        public double ZoomSpeed {
          get { return zoomSpeed_; }
        }
        
        public bool HasFocusSpeed {
          get { return hasFocusSpeed; }
        }
        public double FocusSpeed {
          get { return focusSpeed_; }
        }
        
        public bool HasPresetSpeed {
          get { return hasPresetSpeed; }
        }
        /// <summary>
        /// This returns the field default of 1.0 when no preset speed was set. Use HasPresetSpeed
        /// to tell a real 1.0 from an absent value.
        /// </summary>
        public double PresetSpeed {
          get { return presetSpeed_; }
        }
        
        public bool HasPan {
          get { return hasPan; }
        }
        public double Pan {
          get { return pan_; }
        }
        
        public bool HasTilt {
          get { return hasTilt; }
        }
        public double Tilt {
          get { return tilt_; }
        }
        
        public bool HasZoom {
          get { return hasZoom; }
        }
        public double Zoom {
          get { return zoom_; }
        }
        
        public bool HasAutoFocus {
          get { return hasAutoFocus; }
        }
        public bool AutoFocus {
          get { return autoFocus_; }
        }
        
        public bool HasFocus {
          get { return hasFocus; }
        }
        public double Focus {
          get { return focus_; }
        }
        
        public bool HasAutoIris {
          get { return hasAutoIris; }
        }
        public bool AutoIris {
          get { return autoIris_; }
        }
        
        public bool HasIris {
          get { return hasIris; }
        }
        public double Iris {
          get { return iris_; }
        }
        
        public bool HasWb {
          get { return hasWb; }
        }
        public global::FrameWork.Data.PTZ.config.Types.white_balance_enum Wb {
          get { return wb_; }
        }
        
        public bool HasRgain {
          get { return hasRgain; }
        }
        public double Rgain {
          get { return rgain_; }
        }
        
        public bool HasBgain {
          get { return hasBgain; }
        }
        public double Bgain {
          get { return bgain_; }
        }
        
        public bool HasEnabled {
          get { return hasEnabled; }
        }
        public bool Enabled {
          get { return enabled_; }
        }
        
        public bool HasConnected {
          get { return hasConnected; }
        }
        public bool Connected {
          get { return connected_; }
        }
        
        public bool HasMoving {
          get { return hasMoving; }
        }
        public bool Moving {
          get { return moving_; }
        }
        
        public bool HasFlip {
          get { return hasFlip; }
        }
        public bool Flip {
          get { return flip_; }
        }
        
        public bool HasTallyPreview {
          get { return hasTallyPreview; }
        }
        public bool TallyPreview {
          get { return tallyPreview_; }
        }
        
        public bool HasTallyProgram {
          get { return hasTallyProgram; }
        }
        public bool TallyProgram {
          get { return tallyProgram_; }
        }
        
        public bool HasInputIndex {
          get { return hasInputIndex; }
        }
        /// <summary>
        /// This returns -1 when unset. Callers that treat -1 as meaning no input should still check
        /// HasInputIndex, because -1 can also be set explicitly.
        /// </summary>
        public int InputIndex {
          get { return inputIndex_; }
        }
        
        public bool HasInvertPan {
          get { return hasInvertPan; }
        }
        public bool InvertPan {
          get { return invertPan_; }
        }
        
        public bool HasInvertTilt {
          get { return hasInvertTilt; }
        }
        public bool InvertTilt {
          get { return invertTilt_; }
        }
        
        public bool HasInvertZoom {
          get { return hasInvertZoom; }
        }
        public bool InvertZoom {
          get { return invertZoom_; }
        }
        
        public bool HasCredentials {
          get { return hasCredentials; }
        }
        public global::FrameWork.Data.PTZ.config.Types.auth_type Credentials {
          // This follows the same null fallback as Connection, returning auth_type.DefaultInstance
          // while credentials_ is null.
          get { return credentials_ ?? global::FrameWork.Data.PTZ.config.Types.auth_type.DefaultInstance; }
        }
        
        public static camera DefaultInstance {
          get { return defaultInstance; }
        }

        public override camera DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override camera ThisMessage {
          get { return this; }
        }

        /// <summary>
        /// This always reports true, because the message has no required fields to check before
        /// serialization.
        /// </summary>
        public override bool IsInitialized {
          get {
            return true;
          }
        }
        
        /// <summary>
        /// This writes each present field with its number and its name from _cameraFieldNames, in
        /// ascending field-number order from 1 through 301. Absent fields produce no output at all.
        /// </summary>
        public override void WriteTo(pb::ICodedOutputStream output) {
          // Reading SerializedSize first fills memoizedSerializedSize, including the cached sizes
          // of nested messages, before any bytes are emitted. The local value itself is not used
          // afterwards.
          int size = SerializedSize;
          string[] field_names = _cameraFieldNames;
          if (hasProtocolId) {
            // The name index must match the position of "protocol_id" in the sorted name array.
            // Every later write call depends on the same correspondence.
            output.WriteString(1, field_names[19], ProtocolId);
          }
          if (hasConnection) {
            output.WriteMessage(2, field_names[4], Connection);
          }
          if (hasEnabled) {
            output.WriteBool(4, field_names[6], Enabled);
          }
          if (hasConnected) {
            output.WriteBool(5, field_names[3], Connected);
          }
          if (hasMoving) {
            output.WriteBool(6, field_names[15], Moving);
          }
          if (hasFlip) {
            output.WriteBool(7, field_names[7], Flip);
          }
          if (hasTallyPreview) {
            output.WriteBool(9, field_names[21], TallyPreview);
          }
          if (hasTallyProgram) {
            output.WriteBool(10, field_names[22], TallyProgram);
          }
          if (hasInputIndex) {
            output.WriteInt32(11, field_names[10], InputIndex);
          }
          if (hasInvertPan) {
            output.WriteBool(100, field_names[11], InvertPan);
          }
          if (hasPan) {
            output.WriteDouble(101, field_names[16], Pan);
          }
          if (hasTilt) {
            output.WriteDouble(102, field_names[23], Tilt);
          }
          if (hasZoom) {
            output.WriteDouble(103, field_names[27], Zoom);
          }
          if (hasAutoFocus) {
            output.WriteBool(104, field_names[0], AutoFocus);
          }
          if (hasFocus) {
            output.WriteDouble(105, field_names[8], Focus);
          }
          if (hasAutoIris) {
            output.WriteBool(106, field_names[1], AutoIris);
          }
          if (hasIris) {
            output.WriteDouble(107, field_names[14], Iris);
          }
          if (hasWb) {
            // WriteEnum receives both the numeric value used for the binary encoding and the enum
            // value itself.
            output.WriteEnum(108, field_names[26], (int) Wb, Wb);
          }
          if (hasInvertTilt) {
            output.WriteBool(110, field_names[12], InvertTilt);
          }
          if (hasInvertZoom) {
            output.WriteBool(120, field_names[13], InvertZoom);
          }
          if (hasCredentials) {
            // Credentials is written as a length-delimited nested message under field 150, using
            // the getter's default-instance fallback.
            output.WriteMessage(150, field_names[5], Credentials);
          }
          if (hasUseSpeed) {
            output.WriteBool(202, field_names[25], UseSpeed);
          }
          if (hasPanSpeed) {
            output.WriteDouble(203, field_names[17], PanSpeed);
          }
          if (hasTiltSpeed) {
            output.WriteDouble(204, field_names[24], TiltSpeed);
          }
          if (hasZoomSpeed) {
            output.WriteDouble(205, field_names[28], ZoomSpeed);
          }
          if (hasFocusSpeed) {
            output.WriteDouble(206, field_names[9], FocusSpeed);
          }
          if (hasPresetSpeed) {
            output.WriteDouble(207, field_names[18], PresetSpeed);
          }
          if (hasRgain) {
            output.WriteDouble(300, field_names[20], Rgain);
          }
          if (hasBgain) {
            output.WriteDouble(301, field_names[2], Bgain);
          }
        }
        /// <summary>
        /// This sums the encoded size of every present field. The order of additions does not
        /// matter, so it does not follow WriteTo's order.
        /// </summary>
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            // Once computed, the size is returned from the cache on every later read.
            if (size != -1) return size;
            
            size = 0;
            if (hasProtocolId) {
              // The string size covers the tag, the length prefix and the string's encoded bytes.
              size += pb::CodedOutputStream.ComputeStringSize(1, ProtocolId);
            }
            if (hasConnection) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, Connection);
            }
            if (hasUseSpeed) {
              size += pb::CodedOutputStream.ComputeBoolSize(202, UseSpeed);
            }
            if (hasPanSpeed) {
              size += pb::CodedOutputStream.ComputeDoubleSize(203, PanSpeed);
            }
            if (hasTiltSpeed) {
              size += pb::CodedOutputStream.ComputeDoubleSize(204, TiltSpeed);
            }
            if (hasZoomSpeed) {
              size += pb::CodedOutputStream.ComputeDoubleSize(205, ZoomSpeed);
            }
            if (hasFocusSpeed) {
              size += pb::CodedOutputStream.ComputeDoubleSize(206, FocusSpeed);
            }
            if (hasPresetSpeed) {
              size += pb::CodedOutputStream.ComputeDoubleSize(207, PresetSpeed);
            }
            if (hasPan) {
              size += pb::CodedOutputStream.ComputeDoubleSize(101, Pan);
            }
            if (hasTilt) {
              size += pb::CodedOutputStream.ComputeDoubleSize(102, Tilt);
            }
            if (hasZoom) {
              size += pb::CodedOutputStream.ComputeDoubleSize(103, Zoom);
            }
            if (hasAutoFocus) {
              size += pb::CodedOutputStream.ComputeBoolSize(104, AutoFocus);
            }
            if (hasFocus) {
              size += pb::CodedOutputStream.ComputeDoubleSize(105, Focus);
            }
            if (hasAutoIris) {
              size += pb::CodedOutputStream.ComputeBoolSize(106, AutoIris);
            }
            if (hasIris) {
              size += pb::CodedOutputStream.ComputeDoubleSize(107, Iris);
            }
            if (hasWb) {
              // The enum is sized as its int value, matching the cast used in WriteTo.
              size += pb::CodedOutputStream.ComputeEnumSize(108, (int) Wb);
            }
            if (hasRgain) {
              size += pb::CodedOutputStream.ComputeDoubleSize(300, Rgain);
            }
            if (hasBgain) {
              size += pb::CodedOutputStream.ComputeDoubleSize(301, Bgain);
            }
            if (hasEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(4, Enabled);
            }
            if (hasConnected) {
              size += pb::CodedOutputStream.ComputeBoolSize(5, Connected);
            }
            if (hasMoving) {
              size += pb::CodedOutputStream.ComputeBoolSize(6, Moving);
            }
            if (hasFlip) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, Flip);
            }
            if (hasTallyPreview) {
              size += pb::CodedOutputStream.ComputeBoolSize(9, TallyPreview);
            }
            if (hasTallyProgram) {
              size += pb::CodedOutputStream.ComputeBoolSize(10, TallyProgram);
            }
            if (hasInputIndex) {
              // Negative values such as -1 count as ten bytes of varint plus the tag.
              size += pb::CodedOutputStream.ComputeInt32Size(11, InputIndex);
            }
            if (hasInvertPan) {
              size += pb::CodedOutputStream.ComputeBoolSize(100, InvertPan);
            }
            if (hasInvertTilt) {
              size += pb::CodedOutputStream.ComputeBoolSize(110, InvertTilt);
            }
            if (hasInvertZoom) {
              size += pb::CodedOutputStream.ComputeBoolSize(120, InvertZoom);
            }
            if (hasCredentials) {
              size += pb::CodedOutputStream.ComputeMessageSize(150, Credentials);
            }
            // The total is stored so that WriteTo and any enclosing message computing this
            // message's size reuse it.
            memoizedSerializedSize = size;
            return size;
          }
        }

        /// <summary>
        /// The hash starts from the runtime type's hash and XORs in the hash of each present field.
        /// Absent fields contribute nothing, which keeps it consistent with Equals ignoring absent
        /// values.
        /// </summary>
        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasProtocolId) hash ^= protocolId_.GetHashCode();
          if (hasConnection) hash ^= connection_.GetHashCode();
          if (hasUseSpeed) hash ^= useSpeed_.GetHashCode();
          if (hasPanSpeed) hash ^= panSpeed_.GetHashCode();
          if (hasTiltSpeed) hash ^= tiltSpeed_.GetHashCode();
          if (hasZoomSpeed) hash ^= zoomSpeed_.GetHashCode();
          if (hasFocusSpeed) hash ^= focusSpeed_.GetHashCode();
          if (hasPresetSpeed) hash ^= presetSpeed_.GetHashCode();
          if (hasPan) hash ^= pan_.GetHashCode();
          if (hasTilt) hash ^= tilt_.GetHashCode();
          if (hasZoom) hash ^= zoom_.GetHashCode();
          if (hasAutoFocus) hash ^= autoFocus_.GetHashCode();
          if (hasFocus) hash ^= focus_.GetHashCode();
          if (hasAutoIris) hash ^= autoIris_.GetHashCode();
          if (hasIris) hash ^= iris_.GetHashCode();
          if (hasWb) hash ^= wb_.GetHashCode();
          if (hasRgain) hash ^= rgain_.GetHashCode();
          if (hasBgain) hash ^= bgain_.GetHashCode();
          if (hasEnabled) hash ^= enabled_.GetHashCode();
          if (hasConnected) hash ^= connected_.GetHashCode();
          if (hasMoving) hash ^= moving_.GetHashCode();
          if (hasFlip) hash ^= flip_.GetHashCode();
          if (hasTallyPreview) hash ^= tallyPreview_.GetHashCode();
          if (hasTallyProgram) hash ^= tallyProgram_.GetHashCode();
          if (hasInputIndex) hash ^= inputIndex_.GetHashCode();
          if (hasInvertPan) hash ^= invertPan_.GetHashCode();
          if (hasInvertTilt) hash ^= invertTilt_.GetHashCode();
          if (hasInvertZoom) hash ^= invertZoom_.GetHashCode();
          if (hasCredentials) hash ^= credentials_.GetHashCode();
          return hash;
        }
        
        /// <summary>
        /// Two cameras are equal only if every field has the same presence flag and, where present,
        /// an equal value. A field explicitly set to its default therefore differs from an unset
        /// one. For example, hasPresetSpeed=true with 1.0 is not equal to an unset preset speed,
        /// even though both getters return 1.0.
        /// </summary>
        public override bool Equals(object obj) {
          camera other = obj as camera;
          // Null, or an object of another type, fails the `as` cast and compares unequal.
          if (other == null) return false;
          if (hasProtocolId != other.hasProtocolId || (hasProtocolId && !protocolId_.Equals(other.protocolId_))) return false;
          if (hasConnection != other.hasConnection || (hasConnection && !connection_.Equals(other.connection_))) return false;
          if (hasUseSpeed != other.hasUseSpeed || (hasUseSpeed && !useSpeed_.Equals(other.useSpeed_))) return false;
          if (hasPanSpeed != other.hasPanSpeed || (hasPanSpeed && !panSpeed_.Equals(other.panSpeed_))) return false;
          if (hasTiltSpeed != other.hasTiltSpeed || (hasTiltSpeed && !tiltSpeed_.Equals(other.tiltSpeed_))) return false;
          if (hasZoomSpeed != other.hasZoomSpeed || (hasZoomSpeed && !zoomSpeed_.Equals(other.zoomSpeed_))) return false;
          if (hasFocusSpeed != other.hasFocusSpeed || (hasFocusSpeed && !focusSpeed_.Equals(other.focusSpeed_))) return false;
          // Doubles are compared with Double.Equals, which treats NaN as equal to NaN, so two
          // present NaN speeds still match.
          if (hasPresetSpeed != other.hasPresetSpeed || (hasPresetSpeed && !presetSpeed_.Equals(other.presetSpeed_))) return false;
          if (hasPan != other.hasPan || (hasPan && !pan_.Equals(other.pan_))) return false;
          if (hasTilt != other.hasTilt || (hasTilt && !tilt_.Equals(other.tilt_))) return false;
          if (hasZoom != other.hasZoom || (hasZoom && !zoom_.Equals(other.zoom_))) return false;
          if (hasAutoFocus != other.hasAutoFocus || (hasAutoFocus && !autoFocus_.Equals(other.autoFocus_))) return false;
          if (hasFocus != other.hasFocus || (hasFocus && !focus_.Equals(other.focus_))) return false;
          if (hasAutoIris != other.hasAutoIris || (hasAutoIris && !autoIris_.Equals(other.autoIris_))) return false;
          if (hasIris != other.hasIris || (hasIris && !iris_.Equals(other.iris_))) return false;
          if (hasWb != other.hasWb || (hasWb && !wb_.Equals(other.wb_))) return false;
          if (hasRgain != other.hasRgain || (hasRgain && !rgain_.Equals(other.rgain_))) return false;
          if (hasBgain != other.hasBgain || (hasBgain && !bgain_.Equals(other.bgain_))) return false;
          if (hasEnabled != other.hasEnabled || (hasEnabled && !enabled_.Equals(other.enabled_))) return false;
          if (hasConnected != other.hasConnected || (hasConnected && !connected_.Equals(other.connected_))) return false;
          if (hasMoving != other.hasMoving || (hasMoving && !moving_.Equals(other.moving_))) return false;
          if (hasFlip != other.hasFlip || (hasFlip && !flip_.Equals(other.flip_))) return false;
          if (hasTallyPreview != other.hasTallyPreview || (hasTallyPreview && !tallyPreview_.Equals(other.tallyPreview_))) return false;
          if (hasTallyProgram != other.hasTallyProgram || (hasTallyProgram && !tallyProgram_.Equals(other.tallyProgram_))) return false;
          if (hasInputIndex != other.hasInputIndex || (hasInputIndex && !inputIndex_.Equals(other.inputIndex_))) return false;
          if (hasInvertPan != other.hasInvertPan || (hasInvertPan && !invertPan_.Equals(other.invertPan_))) return false;
          if (hasInvertTilt != other.hasInvertTilt || (hasInvertTilt && !invertTilt_.Equals(other.invertTilt_))) return false;
          if (hasInvertZoom != other.hasInvertZoom || (hasInvertZoom && !invertZoom_.Equals(other.invertZoom_))) return false;
          // Nested credentials are compared with their own Equals. Connection is handled the same
          // way a few checks earlier.
          if (hasCredentials != other.hasCredentials || (hasCredentials && !credentials_.Equals(other.credentials_))) return false;
          // Reaching this point means all twenty-nine presence flags and present values matched.
          return true;
        }
      }
      
    }
    #endregion
    
    
    #region Nested types
    public static partial class Types {

      public sealed partial class auth_type : pb::GeneratedMessageLite<auth_type, auth_type.Builder> {
        
        public sealed partial class Builder : pb::GeneratedBuilderLite<auth_type, auth_type.Builder> {
          
          /// <summary>
          /// This reads fields from the stream into result until ReadTag reports the end of input
          /// or an end-group tag appears. When a field repeats, the later value replaces the
          /// earlier one.
          /// </summary>
          public override auth_type.Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
            // As with every mutator in this builder, PrepareBuilder is called before result is
            // written.
            PrepareBuilder();
            uint tag;
            string field_name;
            // ReadTag yields either a numeric tag or, for name-keyed input, a tag of 0 together
            // with a field name.
            while (input.ReadTag(out tag, out field_name)) {
              // A zero tag with a name means the field was identified by name, so the name is
              // translated back into its numeric tag.
              if(tag == 0 && field_name != null) {
                // Array.BinarySearch with ordinal comparison requires _authTypeFieldNames to be
                // sorted ordinally and parallel to _authTypeFieldTags. A negative result means the
                // name is not a known field.
                int field_ordinal = global::System.Array.BinarySearch(_authTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _authTypeFieldTags[field_ordinal];
                else {
                  // Unknown names are handed to ParseUnknownField, and the loop moves on to the
                  // next tag without reaching the switch.
                  ParseUnknownField(input, extensionRegistry, tag, field_name);
                  continue;
                }
              }
              // Known tags go to their field cases. Any other tag falls into the default branch.
              switch (tag) {
                case 0: {
                  // A zero tag that was not resolved from a name is not a valid protobuf tag, so
                  // parsing stops with an exception.
                  throw pb::InvalidProtocolBufferException.InvalidTag();
                }
                default: {
                  // An end-group tag ends this message when it is parsed as a group inside an
                  // outer message. Control goes back to the caller while the rest of the stream is
                  // left unread.
                  if (pb::WireFormat.IsEndGroupTag(tag)) {
                    return this;
                  }
                  // Other unrecognised tags are passed to ParseUnknownField, so fields unknown to
                  // this builder do not stop the parse.
                  ParseUnknownField(input, extensionRegistry, tag, field_name);
                  break;
                }
                // Tag 10 is field 1 with wire type 2 (1*8+2), which is the username string.
                case 10: {
                  // ReadString fills username_ by reference, and its boolean result becomes the
                  // presence flag.
                  result.hasUsername = input.ReadString(ref result.username_);
                  break;
                }
                // Tag 18 is field 2 with wire type 2 (2*8+2), which is the password string.
                case 18: {
                  result.hasPassword = input.ReadString(ref result.password_);
                  break;
                }
              }
            }
            
            // The end of the stream also ends the merge, returning the builder so calls can be
            // chained.
            return this;
          }
          
          
          #region username
          /// <summary>
          /// This reads the presence flag straight from the message under construction.
          /// </summary>
          public bool HasUsername {
            get { return result.hasUsername; }
          }
          public string Username {
            get { return result.Username; }
            // The setter delegates to SetUsername, so assigning null throws in the same way.
            set { SetUsername(value); }
          }
          /// <summary>
          /// This rejects null and then marks the field present. An empty string is accepted and
          /// still counts as set.
          /// </summary>
          public Builder SetUsername(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasUsername = true;
            result.username_ = value;
            return this;
          }
          /// <summary>
          /// Clearing resets both the flag and the stored text to the empty string, so the field is
          /// again omitted as absent.
          /// </summary>
          public Builder ClearUsername() {
            PrepareBuilder();
            result.hasUsername = false;
            result.username_ = "";
            return this;
          }
          #endregion
          #region password
          /// <summary>
          /// This reads the password's presence flag from the message being built.
          /// </summary>
          public bool HasPassword {
            get { return result.hasPassword; }
          }
          public string Password {
            get { return result.Password; }
            // The setter delegates to SetPassword and shares its null check.
            set { SetPassword(value); }
          }
          /// <summary>
          /// This follows the same rules as SetUsername: null throws, and any other string,
          /// including an empty one, sets the field as present.
          /// </summary>
          public Builder SetPassword(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasPassword = true;
            result.password_ = value;
            return this;
          }
          /// <summary>
          /// This resets the password to unset with an empty value, mirroring ClearUsername.
          /// </summary>
          public Builder ClearPassword() {
            PrepareBuilder();
            result.hasPassword = false;
            result.password_ = "";
            return this;
          }
          #endregion
        }
        
      }
      
    }
    #endregion
    
  }
  #endregion
}
