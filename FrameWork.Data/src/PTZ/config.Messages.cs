using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.PTZ {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class PTZConfig {
    #region Static variables
    internal static readonly object Descriptor;
    static PTZConfig() {
      Descriptor = null;
    }
    #endregion
    #region Extensions
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
  }

  #endregion

  #region Enums
  public enum command_enum {
    PRESET_CALL = 0,
    PRESET_STORE = 1,
    FOCUS_SET = 2,
    FOCUS_SET1 = 3,
    IRIS_SET = 4,
    IRIS_SET1 = 5,
    WB_SET = 6,
    WB_GAIN = 7,
    PT10X_OSD = 8,
    PT10X_OSD_CURSOR_MOVE = 9,
    PT10X_SELECT_OSD_CURSOR = 10,
  }

  #endregion

  #region Messages
  public sealed partial class config : pb::GeneratedMessageLite<config, config.Builder> {
    private config() { }
    private static readonly config defaultInstance = new config().MakeReadOnly();
    private static readonly string[] _configFieldNames = new string[] { "camera_index", "cameras", "follow_preview", "protocols" };
    private static readonly uint[] _configFieldTags = new uint[] { 24, 18, 32, 10 };
    public static config DefaultInstance {
      get { return defaultInstance; }
    }

    public override config DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override config ThisMessage {
      get { return this; }
    }

    #region Nested types
    public static partial class Types {
      public enum connection_type_enum {
        IP = 0,
        SERIAL = 1,
        Ip = 0,
        Com = 1,
      }

      public enum white_balance_enum {
        AUTO = 0,
        INDOOR = 1,
        OUTDOOR = 2,
        ONE_PUSH_TRIGGER_PENDING = 3,
        MANUAL = 4,
        AWB_A = 5,
        AWB_B = 6,
        No_Setting = 7,
      }

      public sealed partial class camera : pb::GeneratedMessageLite<camera, camera.Builder> {
        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("protocol_id", hasProtocolId, protocolId_, writer);
          PrintField("connection", hasConnection, connection_, writer);
          PrintField("enabled", hasEnabled, enabled_, writer);
          PrintField("connected", hasConnected, connected_, writer);
          PrintField("moving", hasMoving, moving_, writer);
          PrintField("flip", hasFlip, flip_, writer);
          PrintField("tally_preview", hasTallyPreview, tallyPreview_, writer);
          PrintField("tally_program", hasTallyProgram, tallyProgram_, writer);
          PrintField("input_index", hasInputIndex, inputIndex_, writer);
          PrintField("invert_pan", hasInvertPan, invertPan_, writer);
          PrintField("pan", hasPan, pan_, writer);
          PrintField("tilt", hasTilt, tilt_, writer);
          PrintField("zoom", hasZoom, zoom_, writer);
          PrintField("auto_focus", hasAutoFocus, autoFocus_, writer);
          PrintField("focus", hasFocus, focus_, writer);
          PrintField("auto_iris", hasAutoIris, autoIris_, writer);
          PrintField("iris", hasIris, iris_, writer);
          PrintField("wb", hasWb, wb_, writer);
          PrintField("invert_tilt", hasInvertTilt, invertTilt_, writer);
          PrintField("invert_zoom", hasInvertZoom, invertZoom_, writer);
          PrintField("credentials", hasCredentials, credentials_, writer);
          PrintField("use_speed", hasUseSpeed, useSpeed_, writer);
          PrintField("pan_speed", hasPanSpeed, panSpeed_, writer);
          PrintField("tilt_speed", hasTiltSpeed, tiltSpeed_, writer);
          PrintField("zoom_speed", hasZoomSpeed, zoomSpeed_, writer);
          PrintField("focus_speed", hasFocusSpeed, focusSpeed_, writer);
          PrintField("preset_speed", hasPresetSpeed, presetSpeed_, writer);
          PrintField("rgain", hasRgain, rgain_, writer);
          PrintField("bgain", hasBgain, bgain_, writer);
        }

        public static camera ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static camera ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private camera MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(camera prototype) {
          return new Builder(prototype);
        }

        public sealed partial class Builder : pb::GeneratedBuilderLite<camera, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(camera cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private camera result;

          private camera PrepareBuilder() {
            if (resultIsReadOnly) {
              camera original = result;
              result = new camera();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override camera MessageBeingBuilt {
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

          public override camera DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.camera.DefaultInstance; }
          }

          public override camera BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is camera) {
              return MergeFrom((camera) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(camera other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.camera.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasProtocolId) {
              ProtocolId = other.ProtocolId;
            }
            if (other.HasConnection) {
              MergeConnection(other.Connection);
            }
            if (other.HasEnabled) {
              Enabled = other.Enabled;
            }
            if (other.HasConnected) {
              Connected = other.Connected;
            }
            if (other.HasMoving) {
              Moving = other.Moving;
            }
            if (other.HasFlip) {
              Flip = other.Flip;
            }
            if (other.HasTallyPreview) {
              TallyPreview = other.TallyPreview;
            }
            if (other.HasTallyProgram) {
              TallyProgram = other.TallyProgram;
            }
            if (other.HasInputIndex) {
              InputIndex = other.InputIndex;
            }
            if (other.HasInvertPan) {
              InvertPan = other.InvertPan;
            }
            if (other.HasPan) {
              Pan = other.Pan;
            }
            if (other.HasTilt) {
              Tilt = other.Tilt;
            }
            if (other.HasZoom) {
              Zoom = other.Zoom;
            }
            if (other.HasAutoFocus) {
              AutoFocus = other.AutoFocus;
            }
            if (other.HasFocus) {
              Focus = other.Focus;
            }
            if (other.HasAutoIris) {
              AutoIris = other.AutoIris;
            }
            if (other.HasIris) {
              Iris = other.Iris;
            }
            if (other.HasWb) {
              Wb = other.Wb;
            }
            if (other.HasInvertTilt) {
              InvertTilt = other.InvertTilt;
            }
            if (other.HasInvertZoom) {
              InvertZoom = other.InvertZoom;
            }
            if (other.HasCredentials) {
              MergeCredentials(other.Credentials);
            }
            if (other.HasUseSpeed) {
              UseSpeed = other.UseSpeed;
            }
            if (other.HasPanSpeed) {
              PanSpeed = other.PanSpeed;
            }
            if (other.HasTiltSpeed) {
              TiltSpeed = other.TiltSpeed;
            }
            if (other.HasZoomSpeed) {
              ZoomSpeed = other.ZoomSpeed;
            }
            if (other.HasFocusSpeed) {
              FocusSpeed = other.FocusSpeed;
            }
            if (other.HasPresetSpeed) {
              PresetSpeed = other.PresetSpeed;
            }
            if (other.HasRgain) {
              Rgain = other.Rgain;
            }
            if (other.HasBgain) {
              Bgain = other.Bgain;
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
                int field_ordinal = global::System.Array.BinarySearch(_cameraFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _cameraFieldTags[field_ordinal];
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
                  result.hasProtocolId = input.ReadString(ref result.protocolId_);
                  break;
                }
                case 18: {
                  global::FrameWork.Data.PTZ.config.Types.connection_setting.Builder subBuilder = global::FrameWork.Data.PTZ.config.Types.connection_setting.CreateBuilder();
                  if (result.hasConnection) {
                    subBuilder.MergeFrom(Connection);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Connection = subBuilder.BuildPartial();
                  break;
                }
                case 32: {
                  result.hasEnabled = input.ReadBool(ref result.enabled_);
                  break;
                }
                case 40: {
                  result.hasConnected = input.ReadBool(ref result.connected_);
                  break;
                }
                case 48: {
                  result.hasMoving = input.ReadBool(ref result.moving_);
                  break;
                }
                case 56: {
                  result.hasFlip = input.ReadBool(ref result.flip_);
                  break;
                }
                case 72: {
                  result.hasTallyPreview = input.ReadBool(ref result.tallyPreview_);
                  break;
                }
                case 80: {
                  result.hasTallyProgram = input.ReadBool(ref result.tallyProgram_);
                  break;
                }
                case 88: {
                  result.hasInputIndex = input.ReadInt32(ref result.inputIndex_);
                  break;
                }
                case 800: {
                  result.hasInvertPan = input.ReadBool(ref result.invertPan_);
                  break;
                }
                case 809: {
                  result.hasPan = input.ReadDouble(ref result.pan_);
                  break;
                }
                case 817: {
                  result.hasTilt = input.ReadDouble(ref result.tilt_);
                  break;
                }
                case 825: {
                  result.hasZoom = input.ReadDouble(ref result.zoom_);
                  break;
                }
                case 832: {
                  result.hasAutoFocus = input.ReadBool(ref result.autoFocus_);
                  break;
                }
                case 841: {
                  result.hasFocus = input.ReadDouble(ref result.focus_);
                  break;
                }
                case 848: {
                  result.hasAutoIris = input.ReadBool(ref result.autoIris_);
                  break;
                }
                case 857: {
                  result.hasIris = input.ReadDouble(ref result.iris_);
                  break;
                }
                case 864: {
                  object unknown;
                  if(input.ReadEnum(ref result.wb_, out unknown)) {
                    result.hasWb = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 880: {
                  result.hasInvertTilt = input.ReadBool(ref result.invertTilt_);
                  break;
                }
                case 960: {
                  result.hasInvertZoom = input.ReadBool(ref result.invertZoom_);
                  break;
                }
                case 1202: {
                  global::FrameWork.Data.PTZ.config.Types.auth_type.Builder subBuilder = global::FrameWork.Data.PTZ.config.Types.auth_type.CreateBuilder();
                  if (result.hasCredentials) {
                    subBuilder.MergeFrom(Credentials);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Credentials = subBuilder.BuildPartial();
                  break;
                }
                case 1616: {
                  result.hasUseSpeed = input.ReadBool(ref result.useSpeed_);
                  break;
                }
                case 1625: {
                  result.hasPanSpeed = input.ReadDouble(ref result.panSpeed_);
                  break;
                }
                case 1633: {
                  result.hasTiltSpeed = input.ReadDouble(ref result.tiltSpeed_);
                  break;
                }
                case 1641: {
                  result.hasZoomSpeed = input.ReadDouble(ref result.zoomSpeed_);
                  break;
                }
                case 1649: {
                  result.hasFocusSpeed = input.ReadDouble(ref result.focusSpeed_);
                  break;
                }
                case 1657: {
                  result.hasPresetSpeed = input.ReadDouble(ref result.presetSpeed_);
                  break;
                }
                case 2401: {
                  result.hasRgain = input.ReadDouble(ref result.rgain_);
                  break;
                }
                case 2409: {
                  result.hasBgain = input.ReadDouble(ref result.bgain_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasProtocolId {
            get { return result.hasProtocolId; }
          }
          public string ProtocolId {
            get { return result.ProtocolId; }
            set { SetProtocolId(value); }
          }
          public Builder SetProtocolId(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasProtocolId = true;
            result.protocolId_ = value;
            return this;
          }
          public Builder ClearProtocolId() {
            PrepareBuilder();
            result.hasProtocolId = false;
            result.protocolId_ = "";
            return this;
          }

          public bool HasConnection {
            get { return result.hasConnection; }
          }
          public global::FrameWork.Data.PTZ.config.Types.connection_setting Connection {
            get { return result.Connection; }
            set { SetConnection(value); }
          }
          public Builder SetConnection(global::FrameWork.Data.PTZ.config.Types.connection_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasConnection = true;
            result.connection_ = value;
            return this;
          }
          public Builder SetConnection(global::FrameWork.Data.PTZ.config.Types.connection_setting.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasConnection = true;
            result.connection_ = builderForValue.Build();
            return this;
          }
          public Builder MergeConnection(global::FrameWork.Data.PTZ.config.Types.connection_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasConnection &&
              result.connection_ != global::FrameWork.Data.PTZ.config.Types.connection_setting.DefaultInstance) {
                result.connection_ = global::FrameWork.Data.PTZ.config.Types.connection_setting.CreateBuilder(result.connection_).MergeFrom(value).BuildPartial();
            } else {
              result.connection_ = value;
            }
            result.hasConnection = true;
            return this;
          }
          public Builder ClearConnection() {
            PrepareBuilder();
            result.hasConnection = false;
            result.connection_ = null;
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
            result.enabled_ = false;
            return this;
          }

          public bool HasConnected {
            get { return result.hasConnected; }
          }
          public bool Connected {
            get { return result.Connected; }
            set { SetConnected(value); }
          }
          public Builder SetConnected(bool value) {
            PrepareBuilder();
            result.hasConnected = true;
            result.connected_ = value;
            return this;
          }
          public Builder ClearConnected() {
            PrepareBuilder();
            result.hasConnected = false;
            result.connected_ = false;
            return this;
          }

          public bool HasMoving {
            get { return result.hasMoving; }
          }
          public bool Moving {
            get { return result.Moving; }
            set { SetMoving(value); }
          }
          public Builder SetMoving(bool value) {
            PrepareBuilder();
            result.hasMoving = true;
            result.moving_ = value;
            return this;
          }
          public Builder ClearMoving() {
            PrepareBuilder();
            result.hasMoving = false;
            result.moving_ = false;
            return this;
          }

          public bool HasFlip {
            get { return result.hasFlip; }
          }
          public bool Flip {
            get { return result.Flip; }
            set { SetFlip(value); }
          }
          public Builder SetFlip(bool value) {
            PrepareBuilder();
            result.hasFlip = true;
            result.flip_ = value;
            return this;
          }
          public Builder ClearFlip() {
            PrepareBuilder();
            result.hasFlip = false;
            result.flip_ = false;
            return this;
          }

          public bool HasTallyPreview {
            get { return result.hasTallyPreview; }
          }
          public bool TallyPreview {
            get { return result.TallyPreview; }
            set { SetTallyPreview(value); }
          }
          public Builder SetTallyPreview(bool value) {
            PrepareBuilder();
            result.hasTallyPreview = true;
            result.tallyPreview_ = value;
            return this;
          }
          public Builder ClearTallyPreview() {
            PrepareBuilder();
            result.hasTallyPreview = false;
            result.tallyPreview_ = false;
            return this;
          }

          public bool HasTallyProgram {
            get { return result.hasTallyProgram; }
          }
          public bool TallyProgram {
            get { return result.TallyProgram; }
            set { SetTallyProgram(value); }
          }
          public Builder SetTallyProgram(bool value) {
            PrepareBuilder();
            result.hasTallyProgram = true;
            result.tallyProgram_ = value;
            return this;
          }
          public Builder ClearTallyProgram() {
            PrepareBuilder();
            result.hasTallyProgram = false;
            result.tallyProgram_ = false;
            return this;
          }

          public bool HasInputIndex {
            get { return result.hasInputIndex; }
          }
          public int InputIndex {
            get { return result.InputIndex; }
            set { SetInputIndex(value); }
          }
          public Builder SetInputIndex(int value) {
            PrepareBuilder();
            result.hasInputIndex = true;
            result.inputIndex_ = value;
            return this;
          }
          public Builder ClearInputIndex() {
            PrepareBuilder();
            result.hasInputIndex = false;
            result.inputIndex_ = -1;
            return this;
          }

          public bool HasInvertPan {
            get { return result.hasInvertPan; }
          }
          public bool InvertPan {
            get { return result.InvertPan; }
            set { SetInvertPan(value); }
          }
          public Builder SetInvertPan(bool value) {
            PrepareBuilder();
            result.hasInvertPan = true;
            result.invertPan_ = value;
            return this;
          }
          public Builder ClearInvertPan() {
            PrepareBuilder();
            result.hasInvertPan = false;
            result.invertPan_ = false;
            return this;
          }

          public bool HasPan {
            get { return result.hasPan; }
          }
          public double Pan {
            get { return result.Pan; }
            set { SetPan(value); }
          }
          public Builder SetPan(double value) {
            PrepareBuilder();
            result.hasPan = true;
            result.pan_ = value;
            return this;
          }
          public Builder ClearPan() {
            PrepareBuilder();
            result.hasPan = false;
            result.pan_ = 0D;
            return this;
          }

          public bool HasTilt {
            get { return result.hasTilt; }
          }
          public double Tilt {
            get { return result.Tilt; }
            set { SetTilt(value); }
          }
          public Builder SetTilt(double value) {
            PrepareBuilder();
            result.hasTilt = true;
            result.tilt_ = value;
            return this;
          }
          public Builder ClearTilt() {
            PrepareBuilder();
            result.hasTilt = false;
            result.tilt_ = 0D;
            return this;
          }

          public bool HasZoom {
            get { return result.hasZoom; }
          }
          public double Zoom {
            get { return result.Zoom; }
            set { SetZoom(value); }
          }
          public Builder SetZoom(double value) {
            PrepareBuilder();
            result.hasZoom = true;
            result.zoom_ = value;
            return this;
          }
          public Builder ClearZoom() {
            PrepareBuilder();
            result.hasZoom = false;
            result.zoom_ = 0D;
            return this;
          }

          public bool HasAutoFocus {
            get { return result.hasAutoFocus; }
          }
          public bool AutoFocus {
            get { return result.AutoFocus; }
            set { SetAutoFocus(value); }
          }
          public Builder SetAutoFocus(bool value) {
            PrepareBuilder();
            result.hasAutoFocus = true;
            result.autoFocus_ = value;
            return this;
          }
          public Builder ClearAutoFocus() {
            PrepareBuilder();
            result.hasAutoFocus = false;
            result.autoFocus_ = true;
            return this;
          }

          public bool HasFocus {
            get { return result.hasFocus; }
          }
          public double Focus {
            get { return result.Focus; }
            set { SetFocus(value); }
          }
          public Builder SetFocus(double value) {
            PrepareBuilder();
            result.hasFocus = true;
            result.focus_ = value;
            return this;
          }
          public Builder ClearFocus() {
            PrepareBuilder();
            result.hasFocus = false;
            result.focus_ = 0.5D;
            return this;
          }

          public bool HasAutoIris {
            get { return result.hasAutoIris; }
          }
          public bool AutoIris {
            get { return result.AutoIris; }
            set { SetAutoIris(value); }
          }
          public Builder SetAutoIris(bool value) {
            PrepareBuilder();
            result.hasAutoIris = true;
            result.autoIris_ = value;
            return this;
          }
          public Builder ClearAutoIris() {
            PrepareBuilder();
            result.hasAutoIris = false;
            result.autoIris_ = true;
            return this;
          }

          public bool HasIris {
            get { return result.hasIris; }
          }
          public double Iris {
            get { return result.Iris; }
            set { SetIris(value); }
          }
          public Builder SetIris(double value) {
            PrepareBuilder();
            result.hasIris = true;
            result.iris_ = value;
            return this;
          }
          public Builder ClearIris() {
            PrepareBuilder();
            result.hasIris = false;
            result.iris_ = 1D;
            return this;
          }

          public bool HasWb {
            get { return result.hasWb; }
          }
          public global::FrameWork.Data.PTZ.config.Types.white_balance_enum Wb {
            get { return result.Wb; }
            set { SetWb(value); }
          }
          public Builder SetWb(global::FrameWork.Data.PTZ.config.Types.white_balance_enum value) {
            PrepareBuilder();
            result.hasWb = true;
            result.wb_ = value;
            return this;
          }
          public Builder ClearWb() {
            PrepareBuilder();
            result.hasWb = false;
            result.wb_ = global::FrameWork.Data.PTZ.config.Types.white_balance_enum.AUTO;
            return this;
          }

          public bool HasInvertTilt {
            get { return result.hasInvertTilt; }
          }
          public bool InvertTilt {
            get { return result.InvertTilt; }
            set { SetInvertTilt(value); }
          }
          public Builder SetInvertTilt(bool value) {
            PrepareBuilder();
            result.hasInvertTilt = true;
            result.invertTilt_ = value;
            return this;
          }
          public Builder ClearInvertTilt() {
            PrepareBuilder();
            result.hasInvertTilt = false;
            result.invertTilt_ = false;
            return this;
          }

          public bool HasInvertZoom {
            get { return result.hasInvertZoom; }
          }
          public bool InvertZoom {
            get { return result.InvertZoom; }
            set { SetInvertZoom(value); }
          }
          public Builder SetInvertZoom(bool value) {
            PrepareBuilder();
            result.hasInvertZoom = true;
            result.invertZoom_ = value;
            return this;
          }
          public Builder ClearInvertZoom() {
            PrepareBuilder();
            result.hasInvertZoom = false;
            result.invertZoom_ = false;
            return this;
          }

          public bool HasCredentials {
            get { return result.hasCredentials; }
          }
          public global::FrameWork.Data.PTZ.config.Types.auth_type Credentials {
            get { return result.Credentials; }
            set { SetCredentials(value); }
          }
          public Builder SetCredentials(global::FrameWork.Data.PTZ.config.Types.auth_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasCredentials = true;
            result.credentials_ = value;
            return this;
          }
          public Builder SetCredentials(global::FrameWork.Data.PTZ.config.Types.auth_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasCredentials = true;
            result.credentials_ = builderForValue.Build();
            return this;
          }
          public Builder MergeCredentials(global::FrameWork.Data.PTZ.config.Types.auth_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasCredentials &&
              result.credentials_ != global::FrameWork.Data.PTZ.config.Types.auth_type.DefaultInstance) {
                result.credentials_ = global::FrameWork.Data.PTZ.config.Types.auth_type.CreateBuilder(result.credentials_).MergeFrom(value).BuildPartial();
            } else {
              result.credentials_ = value;
            }
            result.hasCredentials = true;
            return this;
          }
          public Builder ClearCredentials() {
            PrepareBuilder();
            result.hasCredentials = false;
            result.credentials_ = null;
            return this;
          }

          public bool HasUseSpeed {
            get { return result.hasUseSpeed; }
          }
          public bool UseSpeed {
            get { return result.UseSpeed; }
            set { SetUseSpeed(value); }
          }
          public Builder SetUseSpeed(bool value) {
            PrepareBuilder();
            result.hasUseSpeed = true;
            result.useSpeed_ = value;
            return this;
          }
          public Builder ClearUseSpeed() {
            PrepareBuilder();
            result.hasUseSpeed = false;
            result.useSpeed_ = false;
            return this;
          }

          public bool HasPanSpeed {
            get { return result.hasPanSpeed; }
          }
          public double PanSpeed {
            get { return result.PanSpeed; }
            set { SetPanSpeed(value); }
          }
          public Builder SetPanSpeed(double value) {
            PrepareBuilder();
            result.hasPanSpeed = true;
            result.panSpeed_ = value;
            return this;
          }
          public Builder ClearPanSpeed() {
            PrepareBuilder();
            result.hasPanSpeed = false;
            result.panSpeed_ = 0D;
            return this;
          }

          public bool HasTiltSpeed {
            get { return result.hasTiltSpeed; }
          }
          public double TiltSpeed {
            get { return result.TiltSpeed; }
            set { SetTiltSpeed(value); }
          }
          public Builder SetTiltSpeed(double value) {
            PrepareBuilder();
            result.hasTiltSpeed = true;
            result.tiltSpeed_ = value;
            return this;
          }
          public Builder ClearTiltSpeed() {
            PrepareBuilder();
            result.hasTiltSpeed = false;
            result.tiltSpeed_ = 0D;
            return this;
          }

          public bool HasZoomSpeed {
            get { return result.hasZoomSpeed; }
          }
          public double ZoomSpeed {
            get { return result.ZoomSpeed; }
            set { SetZoomSpeed(value); }
          }
          public Builder SetZoomSpeed(double value) {
            PrepareBuilder();
            result.hasZoomSpeed = true;
            result.zoomSpeed_ = value;
            return this;
          }
          public Builder ClearZoomSpeed() {
            PrepareBuilder();
            result.hasZoomSpeed = false;
            result.zoomSpeed_ = 0D;
            return this;
          }

          public bool HasFocusSpeed {
            get { return result.hasFocusSpeed; }
          }
          public double FocusSpeed {
            get { return result.FocusSpeed; }
            set { SetFocusSpeed(value); }
          }
          public Builder SetFocusSpeed(double value) {
            PrepareBuilder();
            result.hasFocusSpeed = true;
            result.focusSpeed_ = value;
            return this;
          }
          public Builder ClearFocusSpeed() {
            PrepareBuilder();
            result.hasFocusSpeed = false;
            result.focusSpeed_ = 0D;
            return this;
          }

          public bool HasPresetSpeed {
            get { return result.hasPresetSpeed; }
          }
          public double PresetSpeed {
            get { return result.PresetSpeed; }
            set { SetPresetSpeed(value); }
          }
          public Builder SetPresetSpeed(double value) {
            PrepareBuilder();
            result.hasPresetSpeed = true;
            result.presetSpeed_ = value;
            return this;
          }
          public Builder ClearPresetSpeed() {
            PrepareBuilder();
            result.hasPresetSpeed = false;
            result.presetSpeed_ = 1D;
            return this;
          }

          public bool HasRgain {
            get { return result.hasRgain; }
          }
          public double Rgain {
            get { return result.Rgain; }
            set { SetRgain(value); }
          }
          public Builder SetRgain(double value) {
            PrepareBuilder();
            result.hasRgain = true;
            result.rgain_ = value;
            return this;
          }
          public Builder ClearRgain() {
            PrepareBuilder();
            result.hasRgain = false;
            result.rgain_ = 0D;
            return this;
          }

          public bool HasBgain {
            get { return result.hasBgain; }
          }
          public double Bgain {
            get { return result.Bgain; }
            set { SetBgain(value); }
          }
          public Builder SetBgain(double value) {
            PrepareBuilder();
            result.hasBgain = true;
            result.bgain_ = value;
            return this;
          }
          public Builder ClearBgain() {
            PrepareBuilder();
            result.hasBgain = false;
            result.bgain_ = 0D;
            return this;
          }

        }
        static camera() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

      public sealed partial class auth_type : pb::GeneratedMessageLite<auth_type, auth_type.Builder> {
        private auth_type() { }
        private static readonly auth_type defaultInstance = new auth_type().MakeReadOnly();
        private static readonly string[] _authTypeFieldNames = new string[] { "password", "username" };
        private static readonly uint[] _authTypeFieldTags = new uint[] { 18, 10 };
        public static auth_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override auth_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override auth_type ThisMessage {
          get { return this; }
        }

        public const int UsernameFieldNumber = 1;
        private bool hasUsername;
        private string username_ = "";
        public bool HasUsername {
          get { return hasUsername; }
        }
        public string Username {
          get { return username_; }
        }

        public const int PasswordFieldNumber = 2;
        private bool hasPassword;
        private string password_ = "";
        public bool HasPassword {
          get { return hasPassword; }
        }
        public string Password {
          get { return password_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _authTypeFieldNames;
          if (hasUsername) {
            output.WriteString(1, field_names[1], Username);
          }
          if (hasPassword) {
            output.WriteString(2, field_names[0], Password);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasUsername) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Username);
            }
            if (hasPassword) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Password);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasUsername) hash ^= username_.GetHashCode();
          if (hasPassword) hash ^= password_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          auth_type other = obj as auth_type;
          if (other == null) return false;
          if (hasUsername != other.hasUsername || (hasUsername && !username_.Equals(other.username_))) return false;
          if (hasPassword != other.hasPassword || (hasPassword && !password_.Equals(other.password_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("username", hasUsername, username_, writer);
          PrintField("password", hasPassword, password_, writer);
        }

        public static auth_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static auth_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private auth_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(auth_type prototype) {
          return new Builder(prototype);
        }

        public sealed partial class Builder : pb::GeneratedBuilderLite<auth_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(auth_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private auth_type result;

          private auth_type PrepareBuilder() {
            if (resultIsReadOnly) {
              auth_type original = result;
              result = new auth_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override auth_type MessageBeingBuilt {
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

          public override auth_type DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.auth_type.DefaultInstance; }
          }

          public override auth_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is auth_type) {
              return MergeFrom((auth_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(auth_type other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.auth_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasUsername) {
              Username = other.Username;
            }
            if (other.HasPassword) {
              Password = other.Password;
            }
            return this;
          }

          public override Builder MergeFrom(pb::ICodedInputStream input) {
            return MergeFrom(input, pb::ExtensionRegistry.Empty);
          }

        }
        static auth_type() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class connection_setting : pb::GeneratedMessageLite<connection_setting, connection_setting.Builder> {
        private connection_setting() { }
        private static readonly connection_setting defaultInstance = new connection_setting().MakeReadOnly();
        private static readonly string[] _connectionSettingFieldNames = new string[] { "ip", "serial", "type" };
        private static readonly uint[] _connectionSettingFieldTags = new uint[] { 26, 18, 8 };
        public static connection_setting DefaultInstance {
          get { return defaultInstance; }
        }

        public override connection_setting DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override connection_setting ThisMessage {
          get { return this; }
        }

        public const int TypeFieldNumber = 1;
        private bool hasType;
        private global::FrameWork.Data.PTZ.config.Types.connection_type_enum type_ = global::FrameWork.Data.PTZ.config.Types.connection_type_enum.IP;
        public bool HasType {
          get { return hasType; }
        }
        public global::FrameWork.Data.PTZ.config.Types.connection_type_enum Type {
          get { return type_; }
        }

        public const int SerialFieldNumber = 2;
        private bool hasSerial;
        private global::FrameWork.Data.PTZ.config.Types.connection_serial_setting serial_;
        public bool HasSerial {
          get { return hasSerial; }
        }
        public global::FrameWork.Data.PTZ.config.Types.connection_serial_setting Serial {
          get { return serial_ ?? global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.DefaultInstance; }
        }

        public const int IpFieldNumber = 3;
        private bool hasIp;
        private global::FrameWork.Data.PTZ.config.Types.connection_ip_setting ip_;
        public bool HasIp {
          get { return hasIp; }
        }
        public global::FrameWork.Data.PTZ.config.Types.connection_ip_setting Ip {
          get { return ip_ ?? global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.DefaultInstance; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _connectionSettingFieldNames;
          if (hasType) {
            output.WriteEnum(1, field_names[2], (int) Type, Type);
          }
          if (hasSerial) {
            output.WriteMessage(2, field_names[1], Serial);
          }
          if (hasIp) {
            output.WriteMessage(3, field_names[0], Ip);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasType) {
              size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
            }
            if (hasSerial) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, Serial);
            }
            if (hasIp) {
              size += pb::CodedOutputStream.ComputeMessageSize(3, Ip);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasType) hash ^= type_.GetHashCode();
          if (hasSerial) hash ^= serial_.GetHashCode();
          if (hasIp) hash ^= ip_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          connection_setting other = obj as connection_setting;
          if (other == null) return false;
          if (hasType != other.hasType || (hasType && !type_.Equals(other.type_))) return false;
          if (hasSerial != other.hasSerial || (hasSerial && !serial_.Equals(other.serial_))) return false;
          if (hasIp != other.hasIp || (hasIp && !ip_.Equals(other.ip_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("type", hasType, type_, writer);
          PrintField("serial", hasSerial, serial_, writer);
          PrintField("ip", hasIp, ip_, writer);
        }

        public static connection_setting ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static connection_setting ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private connection_setting MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(connection_setting prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<connection_setting, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(connection_setting cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private connection_setting result;

          private connection_setting PrepareBuilder() {
            if (resultIsReadOnly) {
              connection_setting original = result;
              result = new connection_setting();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override connection_setting MessageBeingBuilt {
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

          public override connection_setting DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.connection_setting.DefaultInstance; }
          }

          public override connection_setting BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is connection_setting) {
              return MergeFrom((connection_setting) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(connection_setting other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.connection_setting.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasType) {
              Type = other.Type;
            }
            if (other.HasSerial) {
              MergeSerial(other.Serial);
            }
            if (other.HasIp) {
              MergeIp(other.Ip);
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
                int field_ordinal = global::System.Array.BinarySearch(_connectionSettingFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _connectionSettingFieldTags[field_ordinal];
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
                  if(input.ReadEnum(ref result.type_, out unknown)) {
                    result.hasType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 18: {
                  global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.Builder subBuilder = global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.CreateBuilder();
                  if (result.hasSerial) {
                    subBuilder.MergeFrom(Serial);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Serial = subBuilder.BuildPartial();
                  break;
                }
                case 26: {
                  global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.Builder subBuilder = global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.CreateBuilder();
                  if (result.hasIp) {
                    subBuilder.MergeFrom(Ip);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Ip = subBuilder.BuildPartial();
                  break;
                }
              }
            }
            return this;
          }

          public bool HasType {
            get { return result.hasType; }
          }
          public global::FrameWork.Data.PTZ.config.Types.connection_type_enum Type {
            get { return result.Type; }
            set { SetType(value); }
          }
          public Builder SetType(global::FrameWork.Data.PTZ.config.Types.connection_type_enum value) {
            PrepareBuilder();
            result.hasType = true;
            result.type_ = value;
            return this;
          }
          public Builder ClearType() {
            PrepareBuilder();
            result.hasType = false;
            result.type_ = global::FrameWork.Data.PTZ.config.Types.connection_type_enum.IP;
            return this;
          }

          public bool HasSerial {
            get { return result.hasSerial; }
          }
          public global::FrameWork.Data.PTZ.config.Types.connection_serial_setting Serial {
            get { return result.Serial; }
            set { SetSerial(value); }
          }
          public Builder SetSerial(global::FrameWork.Data.PTZ.config.Types.connection_serial_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasSerial = true;
            result.serial_ = value;
            return this;
          }
          public Builder SetSerial(global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasSerial = true;
            result.serial_ = builderForValue.Build();
            return this;
          }
          public Builder MergeSerial(global::FrameWork.Data.PTZ.config.Types.connection_serial_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasSerial &&
              result.serial_ != global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.DefaultInstance) {
                result.serial_ = global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.CreateBuilder(result.serial_).MergeFrom(value).BuildPartial();
            } else {
              result.serial_ = value;
            }
            result.hasSerial = true;
            return this;
          }
          public Builder ClearSerial() {
            PrepareBuilder();
            result.hasSerial = false;
            result.serial_ = null;
            return this;
          }

          public bool HasIp {
            get { return result.hasIp; }
          }
          public global::FrameWork.Data.PTZ.config.Types.connection_ip_setting Ip {
            get { return result.Ip; }
            set { SetIp(value); }
          }
          public Builder SetIp(global::FrameWork.Data.PTZ.config.Types.connection_ip_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasIp = true;
            result.ip_ = value;
            return this;
          }
          public Builder SetIp(global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasIp = true;
            result.ip_ = builderForValue.Build();
            return this;
          }
          public Builder MergeIp(global::FrameWork.Data.PTZ.config.Types.connection_ip_setting value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasIp &&
              result.ip_ != global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.DefaultInstance) {
                result.ip_ = global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.CreateBuilder(result.ip_).MergeFrom(value).BuildPartial();
            } else {
              result.ip_ = value;
            }
            result.hasIp = true;
            return this;
          }
          public Builder ClearIp() {
            PrepareBuilder();
            result.hasIp = false;
            result.ip_ = null;
            return this;
          }

        }
        static connection_setting() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class connection_serial_setting : pb::GeneratedMessageLite<connection_serial_setting, connection_serial_setting.Builder> {
        private connection_serial_setting() { }
        private static readonly connection_serial_setting defaultInstance = new connection_serial_setting().MakeReadOnly();
        private static readonly string[] _connectionSerialSettingFieldNames = new string[] { "chain_index", "port", "speed" };
        private static readonly uint[] _connectionSerialSettingFieldTags = new uint[] { 24, 10, 16 };
        public static connection_serial_setting DefaultInstance {
          get { return defaultInstance; }
        }

        public override connection_serial_setting DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override connection_serial_setting ThisMessage {
          get { return this; }
        }

        public const int PortFieldNumber = 1;
        private bool hasPort;
        private string port_ = "";
        public bool HasPort {
          get { return hasPort; }
        }
        public string Port {
          get { return port_; }
        }

        public const int SpeedFieldNumber = 2;
        private bool hasSpeed;
        private int speed_ = 0;
        public bool HasSpeed {
          get { return hasSpeed; }
        }
        public int Speed {
          get { return speed_; }
        }

        public const int ChainIndexFieldNumber = 3;
        private bool hasChainIndex;
        private int chainIndex_ = 0;
        public bool HasChainIndex {
          get { return hasChainIndex; }
        }
        public int ChainIndex {
          get { return chainIndex_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _connectionSerialSettingFieldNames;
          if (hasPort) {
            output.WriteString(1, field_names[1], Port);
          }
          if (hasSpeed) {
            output.WriteInt32(2, field_names[2], Speed);
          }
          if (hasChainIndex) {
            output.WriteInt32(3, field_names[0], ChainIndex);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasPort) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Port);
            }
            if (hasSpeed) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, Speed);
            }
            if (hasChainIndex) {
              size += pb::CodedOutputStream.ComputeInt32Size(3, ChainIndex);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasPort) hash ^= port_.GetHashCode();
          if (hasSpeed) hash ^= speed_.GetHashCode();
          if (hasChainIndex) hash ^= chainIndex_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          connection_serial_setting other = obj as connection_serial_setting;
          if (other == null) return false;
          if (hasPort != other.hasPort || (hasPort && !port_.Equals(other.port_))) return false;
          if (hasSpeed != other.hasSpeed || (hasSpeed && !speed_.Equals(other.speed_))) return false;
          if (hasChainIndex != other.hasChainIndex || (hasChainIndex && !chainIndex_.Equals(other.chainIndex_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("port", hasPort, port_, writer);
          PrintField("speed", hasSpeed, speed_, writer);
          PrintField("chain_index", hasChainIndex, chainIndex_, writer);
        }

        public static connection_serial_setting ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static connection_serial_setting ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private connection_serial_setting MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(connection_serial_setting prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<connection_serial_setting, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(connection_serial_setting cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private connection_serial_setting result;

          private connection_serial_setting PrepareBuilder() {
            if (resultIsReadOnly) {
              connection_serial_setting original = result;
              result = new connection_serial_setting();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override connection_serial_setting MessageBeingBuilt {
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

          public override connection_serial_setting DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.DefaultInstance; }
          }

          public override connection_serial_setting BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is connection_serial_setting) {
              return MergeFrom((connection_serial_setting) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(connection_serial_setting other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.connection_serial_setting.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasPort) {
              Port = other.Port;
            }
            if (other.HasSpeed) {
              Speed = other.Speed;
            }
            if (other.HasChainIndex) {
              ChainIndex = other.ChainIndex;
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
                int field_ordinal = global::System.Array.BinarySearch(_connectionSerialSettingFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _connectionSerialSettingFieldTags[field_ordinal];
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
                  result.hasPort = input.ReadString(ref result.port_);
                  break;
                }
                case 16: {
                  result.hasSpeed = input.ReadInt32(ref result.speed_);
                  break;
                }
                case 24: {
                  result.hasChainIndex = input.ReadInt32(ref result.chainIndex_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasPort {
            get { return result.hasPort; }
          }
          public string Port {
            get { return result.Port; }
            set { SetPort(value); }
          }
          public Builder SetPort(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasPort = true;
            result.port_ = value;
            return this;
          }
          public Builder ClearPort() {
            PrepareBuilder();
            result.hasPort = false;
            result.port_ = "";
            return this;
          }

          public bool HasSpeed {
            get { return result.hasSpeed; }
          }
          public int Speed {
            get { return result.Speed; }
            set { SetSpeed(value); }
          }
          public Builder SetSpeed(int value) {
            PrepareBuilder();
            result.hasSpeed = true;
            result.speed_ = value;
            return this;
          }
          public Builder ClearSpeed() {
            PrepareBuilder();
            result.hasSpeed = false;
            result.speed_ = 0;
            return this;
          }

          public bool HasChainIndex {
            get { return result.hasChainIndex; }
          }
          public int ChainIndex {
            get { return result.ChainIndex; }
            set { SetChainIndex(value); }
          }
          public Builder SetChainIndex(int value) {
            PrepareBuilder();
            result.hasChainIndex = true;
            result.chainIndex_ = value;
            return this;
          }
          public Builder ClearChainIndex() {
            PrepareBuilder();
            result.hasChainIndex = false;
            result.chainIndex_ = 0;
            return this;
          }

        }
        static connection_serial_setting() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class connection_ip_setting : pb::GeneratedMessageLite<connection_ip_setting, connection_ip_setting.Builder> {
        private connection_ip_setting() { }
        private static readonly connection_ip_setting defaultInstance = new connection_ip_setting().MakeReadOnly();
        private static readonly string[] _connectionIpSettingFieldNames = new string[] { "address", "port" };
        private static readonly uint[] _connectionIpSettingFieldTags = new uint[] { 10, 16 };
        public static connection_ip_setting DefaultInstance {
          get { return defaultInstance; }
        }

        public override connection_ip_setting DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override connection_ip_setting ThisMessage {
          get { return this; }
        }

        public const int AddressFieldNumber = 1;
        private bool hasAddress;
        private string address_ = "";
        public bool HasAddress {
          get { return hasAddress; }
        }
        public string Address {
          get { return address_; }
        }

        public const int PortFieldNumber = 2;
        private bool hasPort;
        private int port_ = 0;
        public bool HasPort {
          get { return hasPort; }
        }
        public int Port {
          get { return port_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _connectionIpSettingFieldNames;
          if (hasAddress) {
            output.WriteString(1, field_names[0], Address);
          }
          if (hasPort) {
            output.WriteInt32(2, field_names[1], Port);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasAddress) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Address);
            }
            if (hasPort) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, Port);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasAddress) hash ^= address_.GetHashCode();
          if (hasPort) hash ^= port_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          connection_ip_setting other = obj as connection_ip_setting;
          if (other == null) return false;
          if (hasAddress != other.hasAddress || (hasAddress && !address_.Equals(other.address_))) return false;
          if (hasPort != other.hasPort || (hasPort && !port_.Equals(other.port_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("address", hasAddress, address_, writer);
          PrintField("port", hasPort, port_, writer);
        }

        public static connection_ip_setting ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static connection_ip_setting ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private connection_ip_setting MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(connection_ip_setting prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<connection_ip_setting, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(connection_ip_setting cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private connection_ip_setting result;

          private connection_ip_setting PrepareBuilder() {
            if (resultIsReadOnly) {
              connection_ip_setting original = result;
              result = new connection_ip_setting();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override connection_ip_setting MessageBeingBuilt {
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

          public override connection_ip_setting DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.DefaultInstance; }
          }

          public override connection_ip_setting BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is connection_ip_setting) {
              return MergeFrom((connection_ip_setting) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(connection_ip_setting other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.connection_ip_setting.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasAddress) {
              Address = other.Address;
            }
            if (other.HasPort) {
              Port = other.Port;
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
                int field_ordinal = global::System.Array.BinarySearch(_connectionIpSettingFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _connectionIpSettingFieldTags[field_ordinal];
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
                  result.hasAddress = input.ReadString(ref result.address_);
                  break;
                }
                case 16: {
                  result.hasPort = input.ReadInt32(ref result.port_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasAddress {
            get { return result.hasAddress; }
          }
          public string Address {
            get { return result.Address; }
            set { SetAddress(value); }
          }
          public Builder SetAddress(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasAddress = true;
            result.address_ = value;
            return this;
          }
          public Builder ClearAddress() {
            PrepareBuilder();
            result.hasAddress = false;
            result.address_ = "";
            return this;
          }

          public bool HasPort {
            get { return result.hasPort; }
          }
          public int Port {
            get { return result.Port; }
            set { SetPort(value); }
          }
          public Builder SetPort(int value) {
            PrepareBuilder();
            result.hasPort = true;
            result.port_ = value;
            return this;
          }
          public Builder ClearPort() {
            PrepareBuilder();
            result.hasPort = false;
            result.port_ = 0;
            return this;
          }

        }
        static connection_ip_setting() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class protocol_type : pb::GeneratedMessageLite<protocol_type, protocol_type.Builder> {
        private protocol_type() { }
        private static readonly protocol_type defaultInstance = new protocol_type().MakeReadOnly();
        private static readonly string[] _protocolTypeFieldNames = new string[] { "can_set_chain_index", "can_set_ip_port", "default_ip_port", "id", "name", "parent_id", "type" };
        private static readonly uint[] _protocolTypeFieldTags = new uint[] { 40, 48, 56, 10, 26, 18, 32 };
        public static protocol_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override protocol_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override protocol_type ThisMessage {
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

        public const int ParentIdFieldNumber = 2;
        private bool hasParentId;
        private string parentId_ = "";
        public bool HasParentId {
          get { return hasParentId; }
        }
        public string ParentId {
          get { return parentId_; }
        }

        public const int NameFieldNumber = 3;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int TypeFieldNumber = 4;
        private bool hasType;
        private global::FrameWork.Data.PTZ.config.Types.connection_type_enum type_ = global::FrameWork.Data.PTZ.config.Types.connection_type_enum.IP;
        public bool HasType {
          get { return hasType; }
        }
        public global::FrameWork.Data.PTZ.config.Types.connection_type_enum Type {
          get { return type_; }
        }

        public const int CanSetChainIndexFieldNumber = 5;
        private bool hasCanSetChainIndex;
        private bool canSetChainIndex_ = false;
        public bool HasCanSetChainIndex {
          get { return hasCanSetChainIndex; }
        }
        public bool CanSetChainIndex {
          get { return canSetChainIndex_; }
        }

        public const int CanSetIpPortFieldNumber = 6;
        private bool hasCanSetIpPort;
        private bool canSetIpPort_ = false;
        public bool HasCanSetIpPort {
          get { return hasCanSetIpPort; }
        }
        public bool CanSetIpPort {
          get { return canSetIpPort_; }
        }

        public const int DefaultIpPortFieldNumber = 7;
        private bool hasDefaultIpPort;
        private int defaultIpPort_ = 0;
        public bool HasDefaultIpPort {
          get { return hasDefaultIpPort; }
        }
        public int DefaultIpPort {
          get { return defaultIpPort_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _protocolTypeFieldNames;
          if (hasId) {
            output.WriteString(1, field_names[3], Id);
          }
          if (hasParentId) {
            output.WriteString(2, field_names[5], ParentId);
          }
          if (hasName) {
            output.WriteString(3, field_names[4], Name);
          }
          if (hasType) {
            output.WriteEnum(4, field_names[6], (int) Type, Type);
          }
          if (hasCanSetChainIndex) {
            output.WriteBool(5, field_names[0], CanSetChainIndex);
          }
          if (hasCanSetIpPort) {
            output.WriteBool(6, field_names[1], CanSetIpPort);
          }
          if (hasDefaultIpPort) {
            output.WriteInt32(7, field_names[2], DefaultIpPort);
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
            if (hasParentId) {
              size += pb::CodedOutputStream.ComputeStringSize(2, ParentId);
            }
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(3, Name);
            }
            if (hasType) {
              size += pb::CodedOutputStream.ComputeEnumSize(4, (int) Type);
            }
            if (hasCanSetChainIndex) {
              size += pb::CodedOutputStream.ComputeBoolSize(5, CanSetChainIndex);
            }
            if (hasCanSetIpPort) {
              size += pb::CodedOutputStream.ComputeBoolSize(6, CanSetIpPort);
            }
            if (hasDefaultIpPort) {
              size += pb::CodedOutputStream.ComputeInt32Size(7, DefaultIpPort);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasId) hash ^= id_.GetHashCode();
          if (hasParentId) hash ^= parentId_.GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasType) hash ^= type_.GetHashCode();
          if (hasCanSetChainIndex) hash ^= canSetChainIndex_.GetHashCode();
          if (hasCanSetIpPort) hash ^= canSetIpPort_.GetHashCode();
          if (hasDefaultIpPort) hash ^= defaultIpPort_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          protocol_type other = obj as protocol_type;
          if (other == null) return false;
          if (hasId != other.hasId || (hasId && !id_.Equals(other.id_))) return false;
          if (hasParentId != other.hasParentId || (hasParentId && !parentId_.Equals(other.parentId_))) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasType != other.hasType || (hasType && !type_.Equals(other.type_))) return false;
          if (hasCanSetChainIndex != other.hasCanSetChainIndex || (hasCanSetChainIndex && !canSetChainIndex_.Equals(other.canSetChainIndex_))) return false;
          if (hasCanSetIpPort != other.hasCanSetIpPort || (hasCanSetIpPort && !canSetIpPort_.Equals(other.canSetIpPort_))) return false;
          if (hasDefaultIpPort != other.hasDefaultIpPort || (hasDefaultIpPort && !defaultIpPort_.Equals(other.defaultIpPort_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("id", hasId, id_, writer);
          PrintField("parent_id", hasParentId, parentId_, writer);
          PrintField("name", hasName, name_, writer);
          PrintField("type", hasType, type_, writer);
          PrintField("can_set_chain_index", hasCanSetChainIndex, canSetChainIndex_, writer);
          PrintField("can_set_ip_port", hasCanSetIpPort, canSetIpPort_, writer);
          PrintField("default_ip_port", hasDefaultIpPort, defaultIpPort_, writer);
        }

        public static protocol_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static protocol_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private protocol_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(protocol_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<protocol_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(protocol_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private protocol_type result;

          private protocol_type PrepareBuilder() {
            if (resultIsReadOnly) {
              protocol_type original = result;
              result = new protocol_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override protocol_type MessageBeingBuilt {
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

          public override protocol_type DefaultInstanceForType {
            get { return global::FrameWork.Data.PTZ.config.Types.protocol_type.DefaultInstance; }
          }

          public override protocol_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is protocol_type) {
              return MergeFrom((protocol_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(protocol_type other) {
            if (other == global::FrameWork.Data.PTZ.config.Types.protocol_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasId) {
              Id = other.Id;
            }
            if (other.HasParentId) {
              ParentId = other.ParentId;
            }
            if (other.HasName) {
              Name = other.Name;
            }
            if (other.HasType) {
              Type = other.Type;
            }
            if (other.HasCanSetChainIndex) {
              CanSetChainIndex = other.CanSetChainIndex;
            }
            if (other.HasCanSetIpPort) {
              CanSetIpPort = other.CanSetIpPort;
            }
            if (other.HasDefaultIpPort) {
              DefaultIpPort = other.DefaultIpPort;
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
                int field_ordinal = global::System.Array.BinarySearch(_protocolTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _protocolTypeFieldTags[field_ordinal];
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
                case 18: {
                  result.hasParentId = input.ReadString(ref result.parentId_);
                  break;
                }
                case 26: {
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 32: {
                  object unknown;
                  if(input.ReadEnum(ref result.type_, out unknown)) {
                    result.hasType = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 40: {
                  result.hasCanSetChainIndex = input.ReadBool(ref result.canSetChainIndex_);
                  break;
                }
                case 48: {
                  result.hasCanSetIpPort = input.ReadBool(ref result.canSetIpPort_);
                  break;
                }
                case 56: {
                  result.hasDefaultIpPort = input.ReadInt32(ref result.defaultIpPort_);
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

          public bool HasParentId {
            get { return result.hasParentId; }
          }
          public string ParentId {
            get { return result.ParentId; }
            set { SetParentId(value); }
          }
          public Builder SetParentId(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasParentId = true;
            result.parentId_ = value;
            return this;
          }
          public Builder ClearParentId() {
            PrepareBuilder();
            result.hasParentId = false;
            result.parentId_ = "";
            return this;
          }

          public bool HasName {
            get { return result.hasName; }
          }
          public string Name {
            get { return result.Name; }
            set { SetName(value); }
          }
          public Builder SetName(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasName = true;
            result.name_ = value;
            return this;
          }
          public Builder ClearName() {
            PrepareBuilder();
            result.hasName = false;
            result.name_ = "";
            return this;
          }

          public bool HasType {
            get { return result.hasType; }
          }
          public global::FrameWork.Data.PTZ.config.Types.connection_type_enum Type {
            get { return result.Type; }
            set { SetType(value); }
          }
          public Builder SetType(global::FrameWork.Data.PTZ.config.Types.connection_type_enum value) {
            PrepareBuilder();
            result.hasType = true;
            result.type_ = value;
            return this;
          }
          public Builder ClearType() {
            PrepareBuilder();
            result.hasType = false;
            result.type_ = global::FrameWork.Data.PTZ.config.Types.connection_type_enum.IP;
            return this;
          }

          public bool HasCanSetChainIndex {
            get { return result.hasCanSetChainIndex; }
          }
          public bool CanSetChainIndex {
            get { return result.CanSetChainIndex; }
            set { SetCanSetChainIndex(value); }
          }
          public Builder SetCanSetChainIndex(bool value) {
            PrepareBuilder();
            result.hasCanSetChainIndex = true;
            result.canSetChainIndex_ = value;
            return this;
          }
          public Builder ClearCanSetChainIndex() {
            PrepareBuilder();
            result.hasCanSetChainIndex = false;
            result.canSetChainIndex_ = false;
            return this;
          }

          public bool HasCanSetIpPort {
            get { return result.hasCanSetIpPort; }
          }
          public bool CanSetIpPort {
            get { return result.CanSetIpPort; }
            set { SetCanSetIpPort(value); }
          }
          public Builder SetCanSetIpPort(bool value) {
            PrepareBuilder();
            result.hasCanSetIpPort = true;
            result.canSetIpPort_ = value;
            return this;
          }
          public Builder ClearCanSetIpPort() {
            PrepareBuilder();
            result.hasCanSetIpPort = false;
            result.canSetIpPort_ = false;
            return this;
          }

          public bool HasDefaultIpPort {
            get { return result.hasDefaultIpPort; }
          }
          public int DefaultIpPort {
            get { return result.DefaultIpPort; }
            set { SetDefaultIpPort(value); }
          }
          public Builder SetDefaultIpPort(int value) {
            PrepareBuilder();
            result.hasDefaultIpPort = true;
            result.defaultIpPort_ = value;
            return this;
          }
          public Builder ClearDefaultIpPort() {
            PrepareBuilder();
            result.hasDefaultIpPort = false;
            result.defaultIpPort_ = 0;
            return this;
          }

        }
        static protocol_type() {
          object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
        }
      }

    }
    #endregion

    public const int ProtocolsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.PTZ.config.Types.protocol_type> protocols_ = new pbc::PopsicleList<global::FrameWork.Data.PTZ.config.Types.protocol_type>();
    public scg::IList<global::FrameWork.Data.PTZ.config.Types.protocol_type> ProtocolsList {
      get { return protocols_; }
    }
    public int ProtocolsCount {
      get { return protocols_.Count; }
    }
    public global::FrameWork.Data.PTZ.config.Types.protocol_type GetProtocols(int index) {
      return protocols_[index];
    }

    public const int CamerasFieldNumber = 2;
    private pbc::PopsicleList<global::FrameWork.Data.PTZ.config.Types.camera> cameras_ = new pbc::PopsicleList<global::FrameWork.Data.PTZ.config.Types.camera>();
    public scg::IList<global::FrameWork.Data.PTZ.config.Types.camera> CamerasList {
      get { return cameras_; }
    }
    public int CamerasCount {
      get { return cameras_.Count; }
    }
    public global::FrameWork.Data.PTZ.config.Types.camera GetCameras(int index) {
      return cameras_[index];
    }

    public const int CameraIndexFieldNumber = 3;
    private bool hasCameraIndex;
    private int cameraIndex_ = 0;
    public bool HasCameraIndex {
      get { return hasCameraIndex; }
    }
    public int CameraIndex {
      get { return cameraIndex_; }
    }

    public const int FollowPreviewFieldNumber = 4;
    private bool hasFollowPreview;
    private bool followPreview_ = false;
    public bool HasFollowPreview {
      get { return hasFollowPreview; }
    }
    public bool FollowPreview {
      get { return followPreview_; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configFieldNames;
      if (protocols_.Count > 0) {
        output.WriteMessageArray(1, field_names[3], protocols_);
      }
      if (cameras_.Count > 0) {
        output.WriteMessageArray(2, field_names[1], cameras_);
      }
      if (hasCameraIndex) {
        output.WriteInt32(3, field_names[0], CameraIndex);
      }
      if (hasFollowPreview) {
        output.WriteBool(4, field_names[2], FollowPreview);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.PTZ.config.Types.protocol_type element in ProtocolsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        foreach (global::FrameWork.Data.PTZ.config.Types.camera element in CamerasList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        if (hasCameraIndex) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, CameraIndex);
        }
        if (hasFollowPreview) {
          size += pb::CodedOutputStream.ComputeBoolSize(4, FollowPreview);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.PTZ.config.Types.protocol_type i in protocols_)
        hash ^= i.GetHashCode();
      foreach(global::FrameWork.Data.PTZ.config.Types.camera i in cameras_)
        hash ^= i.GetHashCode();
      if (hasCameraIndex) hash ^= cameraIndex_.GetHashCode();
      if (hasFollowPreview) hash ^= followPreview_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      config other = obj as config;
      if (other == null) return false;
      if(protocols_.Count != other.protocols_.Count) return false;
      for(int ix=0; ix < protocols_.Count; ix++)
        if(!protocols_[ix].Equals(other.protocols_[ix])) return false;
      if(cameras_.Count != other.cameras_.Count) return false;
      for(int ix=0; ix < cameras_.Count; ix++)
        if(!cameras_[ix].Equals(other.cameras_[ix])) return false;
      if (hasCameraIndex != other.hasCameraIndex || (hasCameraIndex && !cameraIndex_.Equals(other.cameraIndex_))) return false;
      if (hasFollowPreview != other.hasFollowPreview || (hasFollowPreview && !followPreview_.Equals(other.followPreview_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("protocols", protocols_, writer);
      PrintField("cameras", cameras_, writer);
      PrintField("camera_index", hasCameraIndex, cameraIndex_, writer);
      PrintField("follow_preview", hasFollowPreview, followPreview_, writer);
    }

    public static config ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static config ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private config MakeReadOnly() {
      protocols_.MakeReadOnly();
      cameras_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(config prototype) {
      return new Builder(prototype);
    }

    public sealed partial class Builder : pb::GeneratedBuilderLite<config, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(config cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private config result;

      private config PrepareBuilder() {
        if (resultIsReadOnly) {
          config original = result;
          result = new config();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override config MessageBeingBuilt {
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

      public override config DefaultInstanceForType {
        get { return global::FrameWork.Data.PTZ.config.DefaultInstance; }
      }

      public override config BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is config) {
          return MergeFrom((config) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(config other) {
        if (other == global::FrameWork.Data.PTZ.config.DefaultInstance) return this;
        PrepareBuilder();
        if (other.protocols_.Count != 0) {
          result.protocols_.Add(other.protocols_);
        }
        if (other.cameras_.Count != 0) {
          result.cameras_.Add(other.cameras_);
        }
        if (other.HasCameraIndex) {
          CameraIndex = other.CameraIndex;
        }
        if (other.HasFollowPreview) {
          FollowPreview = other.FollowPreview;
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
            int field_ordinal = global::System.Array.BinarySearch(_configFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _configFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.protocols_, global::FrameWork.Data.PTZ.config.Types.protocol_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 18: {
              input.ReadMessageArray(tag, field_name, result.cameras_, global::FrameWork.Data.PTZ.config.Types.camera.DefaultInstance, extensionRegistry);
              break;
            }
            case 24: {
              result.hasCameraIndex = input.ReadInt32(ref result.cameraIndex_);
              break;
            }
            case 32: {
              result.hasFollowPreview = input.ReadBool(ref result.followPreview_);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.PTZ.config.Types.protocol_type> ProtocolsList {
        get { return PrepareBuilder().protocols_; }
      }
      public int ProtocolsCount {
        get { return result.ProtocolsCount; }
      }
      public global::FrameWork.Data.PTZ.config.Types.protocol_type GetProtocols(int index) {
        return result.GetProtocols(index);
      }
      public Builder SetProtocols(int index, global::FrameWork.Data.PTZ.config.Types.protocol_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.protocols_[index] = value;
        return this;
      }
      public Builder SetProtocols(int index, global::FrameWork.Data.PTZ.config.Types.protocol_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.protocols_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddProtocols(global::FrameWork.Data.PTZ.config.Types.protocol_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.protocols_.Add(value);
        return this;
      }
      public Builder AddProtocols(global::FrameWork.Data.PTZ.config.Types.protocol_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.protocols_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearProtocols() {
        PrepareBuilder();
        result.protocols_.Clear();
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.PTZ.config.Types.camera> CamerasList {
        get { return PrepareBuilder().cameras_; }
      }
      public int CamerasCount {
        get { return result.CamerasCount; }
      }
      public global::FrameWork.Data.PTZ.config.Types.camera GetCameras(int index) {
        return result.GetCameras(index);
      }
      public Builder SetCameras(int index, global::FrameWork.Data.PTZ.config.Types.camera value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.cameras_[index] = value;
        return this;
      }
      public Builder SetCameras(int index, global::FrameWork.Data.PTZ.config.Types.camera.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.cameras_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddCameras(global::FrameWork.Data.PTZ.config.Types.camera value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.cameras_.Add(value);
        return this;
      }
      public Builder AddCameras(global::FrameWork.Data.PTZ.config.Types.camera.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.cameras_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearCameras() {
        PrepareBuilder();
        result.cameras_.Clear();
        return this;
      }

      public bool HasCameraIndex {
        get { return result.hasCameraIndex; }
      }
      public int CameraIndex {
        get { return result.CameraIndex; }
        set { SetCameraIndex(value); }
      }
      public Builder SetCameraIndex(int value) {
        PrepareBuilder();
        result.hasCameraIndex = true;
        result.cameraIndex_ = value;
        return this;
      }
      public Builder ClearCameraIndex() {
        PrepareBuilder();
        result.hasCameraIndex = false;
        result.cameraIndex_ = 0;
        return this;
      }

      public bool HasFollowPreview {
        get { return result.hasFollowPreview; }
      }
      public bool FollowPreview {
        get { return result.FollowPreview; }
        set { SetFollowPreview(value); }
      }
      public Builder SetFollowPreview(bool value) {
        PrepareBuilder();
        result.hasFollowPreview = true;
        result.followPreview_ = value;
        return this;
      }
      public Builder ClearFollowPreview() {
        PrepareBuilder();
        result.hasFollowPreview = false;
        result.followPreview_ = false;
        return this;
      }

    }
    static config() {
      object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class command_message : pb::GeneratedMessageLite<command_message, command_message.Builder> {
    private command_message() { }
    private static readonly command_message defaultInstance = new command_message().MakeReadOnly();
    private static readonly string[] _commandMessageFieldNames = new string[] { "camera_index", "command", "value" };
    private static readonly uint[] _commandMessageFieldTags = new uint[] { 8, 16, 25 };
    public static command_message DefaultInstance {
      get { return defaultInstance; }
    }

    public override command_message DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override command_message ThisMessage {
      get { return this; }
    }

    public const int CameraIndexFieldNumber = 1;
    private bool hasCameraIndex;
    private int cameraIndex_ = 0;
    public bool HasCameraIndex {
      get { return hasCameraIndex; }
    }
    public int CameraIndex {
      get { return cameraIndex_; }
    }

    public const int CommandFieldNumber = 2;
    private bool hasCommand;
    private global::FrameWork.Data.PTZ.command_enum command_ = global::FrameWork.Data.PTZ.command_enum.PRESET_CALL;
    public bool HasCommand {
      get { return hasCommand; }
    }
    public global::FrameWork.Data.PTZ.command_enum Command {
      get { return command_; }
    }

    public const int ValueFieldNumber = 3;
    private bool hasValue;
    private double value_ = 0D;
    public bool HasValue {
      get { return hasValue; }
    }
    public double Value {
      get { return value_; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _commandMessageFieldNames;
      if (hasCameraIndex) {
        output.WriteInt32(1, field_names[0], CameraIndex);
      }
      if (hasCommand) {
        output.WriteEnum(2, field_names[1], (int) Command, Command);
      }
      if (hasValue) {
        output.WriteDouble(3, field_names[2], Value);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (hasCameraIndex) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, CameraIndex);
        }
        if (hasCommand) {
          size += pb::CodedOutputStream.ComputeEnumSize(2, (int) Command);
        }
        if (hasValue) {
          size += pb::CodedOutputStream.ComputeDoubleSize(3, Value);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      if (hasCameraIndex) hash ^= cameraIndex_.GetHashCode();
      if (hasCommand) hash ^= command_.GetHashCode();
      if (hasValue) hash ^= value_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      command_message other = obj as command_message;
      if (other == null) return false;
      if (hasCameraIndex != other.hasCameraIndex || (hasCameraIndex && !cameraIndex_.Equals(other.cameraIndex_))) return false;
      if (hasCommand != other.hasCommand || (hasCommand && !command_.Equals(other.command_))) return false;
      if (hasValue != other.hasValue || (hasValue && !value_.Equals(other.value_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("camera_index", hasCameraIndex, cameraIndex_, writer);
      PrintField("command", hasCommand, command_, writer);
      PrintField("value", hasValue, value_, writer);
    }

    public static command_message ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static command_message ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private command_message MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(command_message prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<command_message, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(command_message cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private command_message result;

      private command_message PrepareBuilder() {
        if (resultIsReadOnly) {
          command_message original = result;
          result = new command_message();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override command_message MessageBeingBuilt {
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

      public override command_message DefaultInstanceForType {
        get { return global::FrameWork.Data.PTZ.command_message.DefaultInstance; }
      }

      public override command_message BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is command_message) {
          return MergeFrom((command_message) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(command_message other) {
        if (other == global::FrameWork.Data.PTZ.command_message.DefaultInstance) return this;
        PrepareBuilder();
        if (other.HasCameraIndex) {
          CameraIndex = other.CameraIndex;
        }
        if (other.HasCommand) {
          Command = other.Command;
        }
        if (other.HasValue) {
          Value = other.Value;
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
            int field_ordinal = global::System.Array.BinarySearch(_commandMessageFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _commandMessageFieldTags[field_ordinal];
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
              result.hasCameraIndex = input.ReadInt32(ref result.cameraIndex_);
              break;
            }
            case 16: {
              object unknown;
              if(input.ReadEnum(ref result.command_, out unknown)) {
                result.hasCommand = true;
              } else if(unknown is int) {
              }
              break;
            }
            case 25: {
              result.hasValue = input.ReadDouble(ref result.value_);
              break;
            }
          }
        }
        return this;
      }

      public bool HasCameraIndex {
        get { return result.hasCameraIndex; }
      }
      public int CameraIndex {
        get { return result.CameraIndex; }
        set { SetCameraIndex(value); }
      }
      public Builder SetCameraIndex(int value) {
        PrepareBuilder();
        result.hasCameraIndex = true;
        result.cameraIndex_ = value;
        return this;
      }
      public Builder ClearCameraIndex() {
        PrepareBuilder();
        result.hasCameraIndex = false;
        result.cameraIndex_ = 0;
        return this;
      }

      public bool HasCommand {
        get { return result.hasCommand; }
      }
      public global::FrameWork.Data.PTZ.command_enum Command {
        get { return result.Command; }
        set { SetCommand(value); }
      }
      public Builder SetCommand(global::FrameWork.Data.PTZ.command_enum value) {
        PrepareBuilder();
        result.hasCommand = true;
        result.command_ = value;
        return this;
      }
      public Builder ClearCommand() {
        PrepareBuilder();
        result.hasCommand = false;
        result.command_ = global::FrameWork.Data.PTZ.command_enum.PRESET_CALL;
        return this;
      }

      public bool HasValue {
        get { return result.hasValue; }
      }
      public double Value {
        get { return result.Value; }
        set { SetValue(value); }
      }
      public Builder SetValue(double value) {
        PrepareBuilder();
        result.hasValue = true;
        result.value_ = value;
        return this;
      }
      public Builder ClearValue() {
        PrepareBuilder();
        result.hasValue = false;
        result.value_ = 0D;
        return this;
      }

    }
    static command_message() {
      object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class camera_specs : pb::GeneratedMessageLite<camera_specs, camera_specs.Builder> {
    private camera_specs() { }
    private static readonly camera_specs defaultInstance = new camera_specs().MakeReadOnly();
    private static readonly string[] _cameraSpecsFieldNames = new string[] { "number_of_hw_presets" };
    private static readonly uint[] _cameraSpecsFieldTags = new uint[] { 8 };
    public static camera_specs DefaultInstance {
      get { return defaultInstance; }
    }

    public override camera_specs DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override camera_specs ThisMessage {
      get { return this; }
    }

    public const int NumberOfHwPresetsFieldNumber = 1;
    private bool hasNumberOfHwPresets;
    private int numberOfHwPresets_ = 0;
    public bool HasNumberOfHwPresets {
      get { return hasNumberOfHwPresets; }
    }
    public int NumberOfHwPresets {
      get { return numberOfHwPresets_; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _cameraSpecsFieldNames;
      if (hasNumberOfHwPresets) {
        output.WriteInt32(1, field_names[0], NumberOfHwPresets);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (hasNumberOfHwPresets) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, NumberOfHwPresets);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      if (hasNumberOfHwPresets) hash ^= numberOfHwPresets_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      camera_specs other = obj as camera_specs;
      if (other == null) return false;
      if (hasNumberOfHwPresets != other.hasNumberOfHwPresets || (hasNumberOfHwPresets && !numberOfHwPresets_.Equals(other.numberOfHwPresets_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("number_of_hw_presets", hasNumberOfHwPresets, numberOfHwPresets_, writer);
    }

    public static camera_specs ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static camera_specs ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private camera_specs MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(camera_specs prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<camera_specs, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(camera_specs cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private camera_specs result;

      private camera_specs PrepareBuilder() {
        if (resultIsReadOnly) {
          camera_specs original = result;
          result = new camera_specs();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override camera_specs MessageBeingBuilt {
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

      public override camera_specs DefaultInstanceForType {
        get { return global::FrameWork.Data.PTZ.camera_specs.DefaultInstance; }
      }

      public override camera_specs BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is camera_specs) {
          return MergeFrom((camera_specs) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(camera_specs other) {
        if (other == global::FrameWork.Data.PTZ.camera_specs.DefaultInstance) return this;
        PrepareBuilder();
        if (other.HasNumberOfHwPresets) {
          NumberOfHwPresets = other.NumberOfHwPresets;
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
            int field_ordinal = global::System.Array.BinarySearch(_cameraSpecsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _cameraSpecsFieldTags[field_ordinal];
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
              result.hasNumberOfHwPresets = input.ReadInt32(ref result.numberOfHwPresets_);
              break;
            }
          }
        }
        return this;
      }

      public bool HasNumberOfHwPresets {
        get { return result.hasNumberOfHwPresets; }
      }
      public int NumberOfHwPresets {
        get { return result.NumberOfHwPresets; }
        set { SetNumberOfHwPresets(value); }
      }
      public Builder SetNumberOfHwPresets(int value) {
        PrepareBuilder();
        result.hasNumberOfHwPresets = true;
        result.numberOfHwPresets_ = value;
        return this;
      }
      public Builder ClearNumberOfHwPresets() {
        PrepareBuilder();
        result.hasNumberOfHwPresets = false;
        result.numberOfHwPresets_ = 0;
        return this;
      }

    }
    static camera_specs() {
      object.ReferenceEquals(global::FrameWork.Data.PTZ.PTZConfig.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
