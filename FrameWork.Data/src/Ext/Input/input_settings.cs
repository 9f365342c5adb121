using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Ext.Input {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class ExtInputSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static ExtInputSettings() {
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
    private static readonly string[] _inputSettingsFieldNames = new string[] { "audio_inputs", "video_inputs" };
    private static readonly uint[] _inputSettingsFieldTags = new uint[] { 18, 10 };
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
      public sealed partial class video_input_type : pb::GeneratedMessageLite<video_input_type, video_input_type.Builder> {
        private video_input_type() { }
        private static readonly video_input_type defaultInstance = new video_input_type().MakeReadOnly();
        private static readonly string[] _videoInputTypeFieldNames = new string[] { "available", "fc3_destination", "format_names", "format_no", "manufacturer", "name", "switcher_rows" };
        private static readonly uint[] _videoInputTypeFieldTags = new uint[] { 24, 50, 42, 32, 18, 10, 56 };
        public static video_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override video_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override video_input_type ThisMessage {
          get { return this; }
        }

        public const int NameFieldNumber = 1;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int ManufacturerFieldNumber = 2;
        private bool hasManufacturer;
        private string manufacturer_ = "";
        public bool HasManufacturer {
          get { return hasManufacturer; }
        }
        public string Manufacturer {
          get { return manufacturer_; }
        }

        public const int AvailableFieldNumber = 3;
        private bool hasAvailable;
        private bool available_ = false;
        public bool HasAvailable {
          get { return hasAvailable; }
        }
        public bool Available {
          get { return available_; }
        }

        public const int FormatNoFieldNumber = 4;
        private bool hasFormatNo;
        private int formatNo_ = 0;
        public bool HasFormatNo {
          get { return hasFormatNo; }
        }
        public int FormatNo {
          get { return formatNo_; }
        }

        public const int FormatNamesFieldNumber = 5;
        private pbc::PopsicleList<string> formatNames_ = new pbc::PopsicleList<string>();
        public scg::IList<string> FormatNamesList {
          get { return formatNames_; }
        }
        public int FormatNamesCount {
          get { return formatNames_.Count; }
        }
        public string GetFormatNames(int index) {
          return formatNames_[index];
        }

        public const int Fc3DestinationFieldNumber = 6;
        private pbc::PopsicleList<string> fc3Destination_ = new pbc::PopsicleList<string>();
        public scg::IList<string> Fc3DestinationList {
          get { return fc3Destination_; }
        }
        public int Fc3DestinationCount {
          get { return fc3Destination_.Count; }
        }
        public string GetFc3Destination(int index) {
          return fc3Destination_[index];
        }

        public const int SwitcherRowsFieldNumber = 7;
        private pbc::PopsicleList<int> switcherRows_ = new pbc::PopsicleList<int>();
        public scg::IList<int> SwitcherRowsList {
          get { return switcherRows_; }
        }
        public int SwitcherRowsCount {
          get { return switcherRows_.Count; }
        }
        public int GetSwitcherRows(int index) {
          return switcherRows_[index];
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _videoInputTypeFieldNames;
          if (hasName) {
            output.WriteString(1, field_names[5], Name);
          }
          if (hasManufacturer) {
            output.WriteString(2, field_names[4], Manufacturer);
          }
          if (hasAvailable) {
            output.WriteBool(3, field_names[0], Available);
          }
          if (hasFormatNo) {
            output.WriteInt32(4, field_names[3], FormatNo);
          }
          if (formatNames_.Count > 0) {
            output.WriteStringArray(5, field_names[2], formatNames_);
          }
          if (fc3Destination_.Count > 0) {
            output.WriteStringArray(6, field_names[1], fc3Destination_);
          }
          if (switcherRows_.Count > 0) {
            output.WriteInt32Array(7, field_names[6], switcherRows_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Name);
            }
            if (hasManufacturer) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Manufacturer);
            }
            if (hasAvailable) {
              size += pb::CodedOutputStream.ComputeBoolSize(3, Available);
            }
            if (hasFormatNo) {
              size += pb::CodedOutputStream.ComputeInt32Size(4, FormatNo);
            }
            {
              int dataSize = 0;
              foreach (string element in FormatNamesList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * formatNames_.Count;
            }
            {
              int dataSize = 0;
              foreach (string element in Fc3DestinationList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * fc3Destination_.Count;
            }
            {
              int dataSize = 0;
              foreach (int element in SwitcherRowsList) {
                dataSize += pb::CodedOutputStream.ComputeInt32SizeNoTag(element);
              }
              size += dataSize;
              size += 1 * switcherRows_.Count;
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasManufacturer) hash ^= manufacturer_.GetHashCode();
          if (hasAvailable) hash ^= available_.GetHashCode();
          if (hasFormatNo) hash ^= formatNo_.GetHashCode();
          foreach(string i in formatNames_)
            hash ^= i.GetHashCode();
          foreach(string i in fc3Destination_)
            hash ^= i.GetHashCode();
          foreach(int i in switcherRows_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          video_input_type other = obj as video_input_type;
          if (other == null) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasManufacturer != other.hasManufacturer || (hasManufacturer && !manufacturer_.Equals(other.manufacturer_))) return false;
          if (hasAvailable != other.hasAvailable || (hasAvailable && !available_.Equals(other.available_))) return false;
          if (hasFormatNo != other.hasFormatNo || (hasFormatNo && !formatNo_.Equals(other.formatNo_))) return false;
          if(formatNames_.Count != other.formatNames_.Count) return false;
          for(int ix=0; ix < formatNames_.Count; ix++)
            if(!formatNames_[ix].Equals(other.formatNames_[ix])) return false;
          if(fc3Destination_.Count != other.fc3Destination_.Count) return false;
          for(int ix=0; ix < fc3Destination_.Count; ix++)
            if(!fc3Destination_[ix].Equals(other.fc3Destination_[ix])) return false;
          if(switcherRows_.Count != other.switcherRows_.Count) return false;
          for(int ix=0; ix < switcherRows_.Count; ix++)
            if(!switcherRows_[ix].Equals(other.switcherRows_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("name", hasName, name_, writer);
          PrintField("manufacturer", hasManufacturer, manufacturer_, writer);
          PrintField("available", hasAvailable, available_, writer);
          PrintField("format_no", hasFormatNo, formatNo_, writer);
          PrintField("format_names", formatNames_, writer);
          PrintField("fc3_destination", fc3Destination_, writer);
          PrintField("switcher_rows", switcherRows_, writer);
        }

        public static video_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static video_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private video_input_type MakeReadOnly() {
          formatNames_.MakeReadOnly();
          fc3Destination_.MakeReadOnly();
          switcherRows_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(video_input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<video_input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(video_input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private video_input_type result;

          private video_input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              video_input_type original = result;
              result = new video_input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override video_input_type MessageBeingBuilt {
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

          public override video_input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type.DefaultInstance; }
          }

          public override video_input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is video_input_type) {
              return MergeFrom((video_input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(video_input_type other) {
            if (other == global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasName) {
              Name = other.Name;
            }
            if (other.HasManufacturer) {
              Manufacturer = other.Manufacturer;
            }
            if (other.HasAvailable) {
              Available = other.Available;
            }
            if (other.HasFormatNo) {
              FormatNo = other.FormatNo;
            }
            if (other.formatNames_.Count != 0) {
              result.formatNames_.Add(other.formatNames_);
            }
            if (other.fc3Destination_.Count != 0) {
              result.fc3Destination_.Add(other.fc3Destination_);
            }
            if (other.switcherRows_.Count != 0) {
              result.switcherRows_.Add(other.switcherRows_);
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
                int field_ordinal = global::System.Array.BinarySearch(_videoInputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _videoInputTypeFieldTags[field_ordinal];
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
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 18: {
                  result.hasManufacturer = input.ReadString(ref result.manufacturer_);
                  break;
                }
                case 24: {
                  result.hasAvailable = input.ReadBool(ref result.available_);
                  break;
                }
                case 32: {
                  result.hasFormatNo = input.ReadInt32(ref result.formatNo_);
                  break;
                }
                case 42: {
                  input.ReadStringArray(tag, field_name, result.formatNames_);
                  break;
                }
                case 50: {
                  input.ReadStringArray(tag, field_name, result.fc3Destination_);
                  break;
                }
                case 56: {
                  input.ReadInt32Array(tag, field_name, result.switcherRows_);
                  break;
                }
              }
            }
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

          public bool HasManufacturer {
            get { return result.hasManufacturer; }
          }
          public string Manufacturer {
            get { return result.Manufacturer; }
            set { SetManufacturer(value); }
          }
          public Builder SetManufacturer(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasManufacturer = true;
            result.manufacturer_ = value;
            return this;
          }
          public Builder ClearManufacturer() {
            PrepareBuilder();
            result.hasManufacturer = false;
            result.manufacturer_ = "";
            return this;
          }

          public bool HasAvailable {
            get { return result.hasAvailable; }
          }
          public bool Available {
            get { return result.Available; }
            set { SetAvailable(value); }
          }
          public Builder SetAvailable(bool value) {
            PrepareBuilder();
            result.hasAvailable = true;
            result.available_ = value;
            return this;
          }
          public Builder ClearAvailable() {
            PrepareBuilder();
            result.hasAvailable = false;
            result.available_ = false;
            return this;
          }

          public bool HasFormatNo {
            get { return result.hasFormatNo; }
          }
          public int FormatNo {
            get { return result.FormatNo; }
            set { SetFormatNo(value); }
          }
          public Builder SetFormatNo(int value) {
            PrepareBuilder();
            result.hasFormatNo = true;
            result.formatNo_ = value;
            return this;
          }
          public Builder ClearFormatNo() {
            PrepareBuilder();
            result.hasFormatNo = false;
            result.formatNo_ = 0;
            return this;
          }

          public pbc::IPopsicleList<string> FormatNamesList {
            get { return PrepareBuilder().formatNames_; }
          }
          public int FormatNamesCount {
            get { return result.FormatNamesCount; }
          }
          public string GetFormatNames(int index) {
            return result.GetFormatNames(index);
          }
          public Builder SetFormatNames(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.formatNames_[index] = value;
            return this;
          }
          public Builder AddFormatNames(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.formatNames_.Add(value);
            return this;
          }
          public Builder ClearFormatNames() {
            PrepareBuilder();
            result.formatNames_.Clear();
            return this;
          }

          public pbc::IPopsicleList<string> Fc3DestinationList {
            get { return PrepareBuilder().fc3Destination_; }
          }
          public int Fc3DestinationCount {
            get { return result.Fc3DestinationCount; }
          }
          public string GetFc3Destination(int index) {
            return result.GetFc3Destination(index);
          }
          public Builder SetFc3Destination(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.fc3Destination_[index] = value;
            return this;
          }
          public Builder AddFc3Destination(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.fc3Destination_.Add(value);
            return this;
          }
          public Builder ClearFc3Destination() {
            PrepareBuilder();
            result.fc3Destination_.Clear();
            return this;
          }

          public pbc::IPopsicleList<int> SwitcherRowsList {
            get { return PrepareBuilder().switcherRows_; }
          }
          public int SwitcherRowsCount {
            get { return result.SwitcherRowsCount; }
          }
          public int GetSwitcherRows(int index) {
            return result.GetSwitcherRows(index);
          }
          public Builder SetSwitcherRows(int index, int value) {
            PrepareBuilder();
            result.switcherRows_[index] = value;
            return this;
          }
          public Builder AddSwitcherRows(int value) {
            PrepareBuilder();
            result.switcherRows_.Add(value);
            return this;
          }
          public Builder ClearSwitcherRows() {
            PrepareBuilder();
            result.switcherRows_.Clear();
            return this;
          }

        }
        static video_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Ext.Input.ExtInputSettings.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class audio_input_type : pb::GeneratedMessageLite<audio_input_type, audio_input_type.Builder> {
        private audio_input_type() { }
        private static readonly audio_input_type defaultInstance = new audio_input_type().MakeReadOnly();
        private static readonly string[] _audioInputTypeFieldNames = new string[] { "audio_gain_db", "audio_gain_db_left", "audio_gain_db_right", "available", "fc3_destination", "format_names", "format_no", "manufacturer", "name", "windows_device_level", "windows_device_mic_gain" };
        private static readonly uint[] _audioInputTypeFieldTags = new uint[] { 61, 69, 77, 24, 50, 42, 32, 18, 10, 80, 88 };
        public static audio_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override audio_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override audio_input_type ThisMessage {
          get { return this; }
        }

        public const int NameFieldNumber = 1;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int ManufacturerFieldNumber = 2;
        private bool hasManufacturer;
        private string manufacturer_ = "";
        public bool HasManufacturer {
          get { return hasManufacturer; }
        }
        public string Manufacturer {
          get { return manufacturer_; }
        }

        public const int AvailableFieldNumber = 3;
        private bool hasAvailable;
        private bool available_ = false;
        public bool HasAvailable {
          get { return hasAvailable; }
        }
        public bool Available {
          get { return available_; }
        }

        public const int FormatNoFieldNumber = 4;
        private bool hasFormatNo;
        private int formatNo_ = 0;
        public bool HasFormatNo {
          get { return hasFormatNo; }
        }
        public int FormatNo {
          get { return formatNo_; }
        }

        public const int FormatNamesFieldNumber = 5;
        private pbc::PopsicleList<string> formatNames_ = new pbc::PopsicleList<string>();
        public scg::IList<string> FormatNamesList {
          get { return formatNames_; }
        }
        public int FormatNamesCount {
          get { return formatNames_.Count; }
        }
        public string GetFormatNames(int index) {
          return formatNames_[index];
        }

        public const int Fc3DestinationFieldNumber = 6;
        private pbc::PopsicleList<string> fc3Destination_ = new pbc::PopsicleList<string>();
        public scg::IList<string> Fc3DestinationList {
          get { return fc3Destination_; }
        }
        public int Fc3DestinationCount {
          get { return fc3Destination_.Count; }
        }
        public string GetFc3Destination(int index) {
          return fc3Destination_[index];
        }

        public const int AudioGainDbFieldNumber = 7;
        private bool hasAudioGainDb;
        private float audioGainDb_ = 0F;
        public bool HasAudioGainDb {
          get { return hasAudioGainDb; }
        }
        public float AudioGainDb {
          get { return audioGainDb_; }
        }

        public const int AudioGainDbLeftFieldNumber = 8;
        private bool hasAudioGainDbLeft;
        private float audioGainDbLeft_ = 0F;
        public bool HasAudioGainDbLeft {
          get { return hasAudioGainDbLeft; }
        }
        public float AudioGainDbLeft {
          get { return audioGainDbLeft_; }
        }

        public const int AudioGainDbRightFieldNumber = 9;
        private bool hasAudioGainDbRight;
        private float audioGainDbRight_ = 0F;
        public bool HasAudioGainDbRight {
          get { return hasAudioGainDbRight; }
        }
        public float AudioGainDbRight {
          get { return audioGainDbRight_; }
        }

        public const int WindowsDeviceLevelFieldNumber = 10;
        private bool hasWindowsDeviceLevel;
        private int windowsDeviceLevel_ = 0;
        public bool HasWindowsDeviceLevel {
          get { return hasWindowsDeviceLevel; }
        }
        public int WindowsDeviceLevel {
          get { return windowsDeviceLevel_; }
        }

        public const int WindowsDeviceMicGainFieldNumber = 11;
        private bool hasWindowsDeviceMicGain;
        private int windowsDeviceMicGain_ = 0;
        public bool HasWindowsDeviceMicGain {
          get { return hasWindowsDeviceMicGain; }
        }
        public int WindowsDeviceMicGain {
          get { return windowsDeviceMicGain_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _audioInputTypeFieldNames;
          if (hasName) {
            output.WriteString(1, field_names[8], Name);
          }
          if (hasManufacturer) {
            output.WriteString(2, field_names[7], Manufacturer);
          }
          if (hasAvailable) {
            output.WriteBool(3, field_names[3], Available);
          }
          if (hasFormatNo) {
            output.WriteInt32(4, field_names[6], FormatNo);
          }
          if (formatNames_.Count > 0) {
            output.WriteStringArray(5, field_names[5], formatNames_);
          }
          if (fc3Destination_.Count > 0) {
            output.WriteStringArray(6, field_names[4], fc3Destination_);
          }
          if (hasAudioGainDb) {
            output.WriteFloat(7, field_names[0], AudioGainDb);
          }
          if (hasAudioGainDbLeft) {
            output.WriteFloat(8, field_names[1], AudioGainDbLeft);
          }
          if (hasAudioGainDbRight) {
            output.WriteFloat(9, field_names[2], AudioGainDbRight);
          }
          if (hasWindowsDeviceLevel) {
            output.WriteInt32(10, field_names[9], WindowsDeviceLevel);
          }
          if (hasWindowsDeviceMicGain) {
            output.WriteInt32(11, field_names[10], WindowsDeviceMicGain);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Name);
            }
            if (hasManufacturer) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Manufacturer);
            }
            if (hasAvailable) {
              size += pb::CodedOutputStream.ComputeBoolSize(3, Available);
            }
            if (hasFormatNo) {
              size += pb::CodedOutputStream.ComputeInt32Size(4, FormatNo);
            }
            {
              int dataSize = 0;
              foreach (string element in FormatNamesList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * formatNames_.Count;
            }
            {
              int dataSize = 0;
              foreach (string element in Fc3DestinationList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * fc3Destination_.Count;
            }
            if (hasAudioGainDb) {
              size += pb::CodedOutputStream.ComputeFloatSize(7, AudioGainDb);
            }
            if (hasAudioGainDbLeft) {
              size += pb::CodedOutputStream.ComputeFloatSize(8, AudioGainDbLeft);
            }
            if (hasAudioGainDbRight) {
              size += pb::CodedOutputStream.ComputeFloatSize(9, AudioGainDbRight);
            }
            if (hasWindowsDeviceLevel) {
              size += pb::CodedOutputStream.ComputeInt32Size(10, WindowsDeviceLevel);
            }
            if (hasWindowsDeviceMicGain) {
              size += pb::CodedOutputStream.ComputeInt32Size(11, WindowsDeviceMicGain);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasManufacturer) hash ^= manufacturer_.GetHashCode();
          if (hasAvailable) hash ^= available_.GetHashCode();
          if (hasFormatNo) hash ^= formatNo_.GetHashCode();
          foreach(string i in formatNames_)
            hash ^= i.GetHashCode();
          foreach(string i in fc3Destination_)
            hash ^= i.GetHashCode();
          if (hasAudioGainDb) hash ^= audioGainDb_.GetHashCode();
          if (hasAudioGainDbLeft) hash ^= audioGainDbLeft_.GetHashCode();
          if (hasAudioGainDbRight) hash ^= audioGainDbRight_.GetHashCode();
          if (hasWindowsDeviceLevel) hash ^= windowsDeviceLevel_.GetHashCode();
          if (hasWindowsDeviceMicGain) hash ^= windowsDeviceMicGain_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          audio_input_type other = obj as audio_input_type;
          if (other == null) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasManufacturer != other.hasManufacturer || (hasManufacturer && !manufacturer_.Equals(other.manufacturer_))) return false;
          if (hasAvailable != other.hasAvailable || (hasAvailable && !available_.Equals(other.available_))) return false;
          if (hasFormatNo != other.hasFormatNo || (hasFormatNo && !formatNo_.Equals(other.formatNo_))) return false;
          if(formatNames_.Count != other.formatNames_.Count) return false;
          for(int ix=0; ix < formatNames_.Count; ix++)
            if(!formatNames_[ix].Equals(other.formatNames_[ix])) return false;
          if(fc3Destination_.Count != other.fc3Destination_.Count) return false;
          for(int ix=0; ix < fc3Destination_.Count; ix++)
            if(!fc3Destination_[ix].Equals(other.fc3Destination_[ix])) return false;
          if (hasAudioGainDb != other.hasAudioGainDb || (hasAudioGainDb && !audioGainDb_.Equals(other.audioGainDb_))) return false;
          if (hasAudioGainDbLeft != other.hasAudioGainDbLeft || (hasAudioGainDbLeft && !audioGainDbLeft_.Equals(other.audioGainDbLeft_))) return false;
          if (hasAudioGainDbRight != other.hasAudioGainDbRight || (hasAudioGainDbRight && !audioGainDbRight_.Equals(other.audioGainDbRight_))) return false;
          if (hasWindowsDeviceLevel != other.hasWindowsDeviceLevel || (hasWindowsDeviceLevel && !windowsDeviceLevel_.Equals(other.windowsDeviceLevel_))) return false;
          if (hasWindowsDeviceMicGain != other.hasWindowsDeviceMicGain || (hasWindowsDeviceMicGain && !windowsDeviceMicGain_.Equals(other.windowsDeviceMicGain_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("name", hasName, name_, writer);
          PrintField("manufacturer", hasManufacturer, manufacturer_, writer);
          PrintField("available", hasAvailable, available_, writer);
          PrintField("format_no", hasFormatNo, formatNo_, writer);
          PrintField("format_names", formatNames_, writer);
          PrintField("fc3_destination", fc3Destination_, writer);
          PrintField("audio_gain_db", hasAudioGainDb, audioGainDb_, writer);
          PrintField("audio_gain_db_left", hasAudioGainDbLeft, audioGainDbLeft_, writer);
          PrintField("audio_gain_db_right", hasAudioGainDbRight, audioGainDbRight_, writer);
          PrintField("windows_device_level", hasWindowsDeviceLevel, windowsDeviceLevel_, writer);
          PrintField("windows_device_mic_gain", hasWindowsDeviceMicGain, windowsDeviceMicGain_, writer);
        }

        public static audio_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static audio_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private audio_input_type MakeReadOnly() {
          formatNames_.MakeReadOnly();
          fc3Destination_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(audio_input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<audio_input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(audio_input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private audio_input_type result;

          private audio_input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              audio_input_type original = result;
              result = new audio_input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override audio_input_type MessageBeingBuilt {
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

          public override audio_input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type.DefaultInstance; }
          }

          public override audio_input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is audio_input_type) {
              return MergeFrom((audio_input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(audio_input_type other) {
            if (other == global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasName) {
              Name = other.Name;
            }
            if (other.HasManufacturer) {
              Manufacturer = other.Manufacturer;
            }
            if (other.HasAvailable) {
              Available = other.Available;
            }
            if (other.HasFormatNo) {
              FormatNo = other.FormatNo;
            }
            if (other.formatNames_.Count != 0) {
              result.formatNames_.Add(other.formatNames_);
            }
            if (other.fc3Destination_.Count != 0) {
              result.fc3Destination_.Add(other.fc3Destination_);
            }
            if (other.HasAudioGainDb) {
              AudioGainDb = other.AudioGainDb;
            }
            if (other.HasAudioGainDbLeft) {
              AudioGainDbLeft = other.AudioGainDbLeft;
            }
            if (other.HasAudioGainDbRight) {
              AudioGainDbRight = other.AudioGainDbRight;
            }
            if (other.HasWindowsDeviceLevel) {
              WindowsDeviceLevel = other.WindowsDeviceLevel;
            }
            if (other.HasWindowsDeviceMicGain) {
              WindowsDeviceMicGain = other.WindowsDeviceMicGain;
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
                int field_ordinal = global::System.Array.BinarySearch(_audioInputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _audioInputTypeFieldTags[field_ordinal];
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
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 18: {
                  result.hasManufacturer = input.ReadString(ref result.manufacturer_);
                  break;
                }
                case 24: {
                  result.hasAvailable = input.ReadBool(ref result.available_);
                  break;
                }
                case 32: {
                  result.hasFormatNo = input.ReadInt32(ref result.formatNo_);
                  break;
                }
                case 42: {
                  input.ReadStringArray(tag, field_name, result.formatNames_);
                  break;
                }
                case 50: {
                  input.ReadStringArray(tag, field_name, result.fc3Destination_);
                  break;
                }
                case 61: {
                  result.hasAudioGainDb = input.ReadFloat(ref result.audioGainDb_);
                  break;
                }
                case 69: {
                  result.hasAudioGainDbLeft = input.ReadFloat(ref result.audioGainDbLeft_);
                  break;
                }
                case 77: {
                  result.hasAudioGainDbRight = input.ReadFloat(ref result.audioGainDbRight_);
                  break;
                }
                case 80: {
                  result.hasWindowsDeviceLevel = input.ReadInt32(ref result.windowsDeviceLevel_);
                  break;
                }
                case 88: {
                  result.hasWindowsDeviceMicGain = input.ReadInt32(ref result.windowsDeviceMicGain_);
                  break;
                }
              }
            }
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

          public bool HasManufacturer {
            get { return result.hasManufacturer; }
          }
          public string Manufacturer {
            get { return result.Manufacturer; }
            set { SetManufacturer(value); }
          }
          public Builder SetManufacturer(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasManufacturer = true;
            result.manufacturer_ = value;
            return this;
          }
          public Builder ClearManufacturer() {
            PrepareBuilder();
            result.hasManufacturer = false;
            result.manufacturer_ = "";
            return this;
          }

          public bool HasAvailable {
            get { return result.hasAvailable; }
          }
          public bool Available {
            get { return result.Available; }
            set { SetAvailable(value); }
          }
          public Builder SetAvailable(bool value) {
            PrepareBuilder();
            result.hasAvailable = true;
            result.available_ = value;
            return this;
          }
          public Builder ClearAvailable() {
            PrepareBuilder();
            result.hasAvailable = false;
            result.available_ = false;
            return this;
          }

          public bool HasFormatNo {
            get { return result.hasFormatNo; }
          }
          public int FormatNo {
            get { return result.FormatNo; }
            set { SetFormatNo(value); }
          }
          public Builder SetFormatNo(int value) {
            PrepareBuilder();
            result.hasFormatNo = true;
            result.formatNo_ = value;
            return this;
          }
          public Builder ClearFormatNo() {
            PrepareBuilder();
            result.hasFormatNo = false;
            result.formatNo_ = 0;
            return this;
          }

          public pbc::IPopsicleList<string> FormatNamesList {
            get { return PrepareBuilder().formatNames_; }
          }
          public int FormatNamesCount {
            get { return result.FormatNamesCount; }
          }
          public string GetFormatNames(int index) {
            return result.GetFormatNames(index);
          }
          public Builder SetFormatNames(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.formatNames_[index] = value;
            return this;
          }
          public Builder AddFormatNames(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.formatNames_.Add(value);
            return this;
          }
          public Builder ClearFormatNames() {
            PrepareBuilder();
            result.formatNames_.Clear();
            return this;
          }

          public pbc::IPopsicleList<string> Fc3DestinationList {
            get { return PrepareBuilder().fc3Destination_; }
          }
          public int Fc3DestinationCount {
            get { return result.Fc3DestinationCount; }
          }
          public string GetFc3Destination(int index) {
            return result.GetFc3Destination(index);
          }
          public Builder SetFc3Destination(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.fc3Destination_[index] = value;
            return this;
          }
          public Builder AddFc3Destination(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.fc3Destination_.Add(value);
            return this;
          }
          public Builder ClearFc3Destination() {
            PrepareBuilder();
            result.fc3Destination_.Clear();
            return this;
          }

          public bool HasAudioGainDb {
            get { return result.hasAudioGainDb; }
          }
          public float AudioGainDb {
            get { return result.AudioGainDb; }
            set { SetAudioGainDb(value); }
          }
          public Builder SetAudioGainDb(float value) {
            PrepareBuilder();
            result.hasAudioGainDb = true;
            result.audioGainDb_ = value;
            return this;
          }
          public Builder ClearAudioGainDb() {
            PrepareBuilder();
            result.hasAudioGainDb = false;
            result.audioGainDb_ = 0F;
            return this;
          }

          public bool HasAudioGainDbLeft {
            get { return result.hasAudioGainDbLeft; }
          }
          public float AudioGainDbLeft {
            get { return result.AudioGainDbLeft; }
            set { SetAudioGainDbLeft(value); }
          }
          public Builder SetAudioGainDbLeft(float value) {
            PrepareBuilder();
            result.hasAudioGainDbLeft = true;
            result.audioGainDbLeft_ = value;
            return this;
          }
          public Builder ClearAudioGainDbLeft() {
            PrepareBuilder();
            result.hasAudioGainDbLeft = false;
            result.audioGainDbLeft_ = 0F;
            return this;
          }

          public bool HasAudioGainDbRight {
            get { return result.hasAudioGainDbRight; }
          }
          public float AudioGainDbRight {
            get { return result.AudioGainDbRight; }
            set { SetAudioGainDbRight(value); }
          }
          public Builder SetAudioGainDbRight(float value) {
            PrepareBuilder();
            result.hasAudioGainDbRight = true;
            result.audioGainDbRight_ = value;
            return this;
          }
          public Builder ClearAudioGainDbRight() {
            PrepareBuilder();
            result.hasAudioGainDbRight = false;
            result.audioGainDbRight_ = 0F;
            return this;
          }

          public bool HasWindowsDeviceLevel {
            get { return result.hasWindowsDeviceLevel; }
          }
          public int WindowsDeviceLevel {
            get { return result.WindowsDeviceLevel; }
            set { SetWindowsDeviceLevel(value); }
          }
          public Builder SetWindowsDeviceLevel(int value) {
            PrepareBuilder();
            result.hasWindowsDeviceLevel = true;
            result.windowsDeviceLevel_ = value;
            return this;
          }
          public Builder ClearWindowsDeviceLevel() {
            PrepareBuilder();
            result.hasWindowsDeviceLevel = false;
            result.windowsDeviceLevel_ = 0;
            return this;
          }

          public bool HasWindowsDeviceMicGain {
            get { return result.hasWindowsDeviceMicGain; }
          }
          public int WindowsDeviceMicGain {
            get { return result.WindowsDeviceMicGain; }
            set { SetWindowsDeviceMicGain(value); }
          }
          public Builder SetWindowsDeviceMicGain(int value) {
            PrepareBuilder();
            result.hasWindowsDeviceMicGain = true;
            result.windowsDeviceMicGain_ = value;
            return this;
          }
          public Builder ClearWindowsDeviceMicGain() {
            PrepareBuilder();
            result.hasWindowsDeviceMicGain = false;
            result.windowsDeviceMicGain_ = 0;
            return this;
          }

        }
        static audio_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Ext.Input.ExtInputSettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int VideoInputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type> videoInputs_ = new pbc::PopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type>();
    public scg::IList<global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type> VideoInputsList {
      get { return videoInputs_; }
    }
    public int VideoInputsCount {
      get { return videoInputs_.Count; }
    }
    public global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type GetVideoInputs(int index) {
      return videoInputs_[index];
    }

    public const int AudioInputsFieldNumber = 2;
    private pbc::PopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type> audioInputs_ = new pbc::PopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type>();
    public scg::IList<global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type> AudioInputsList {
      get { return audioInputs_; }
    }
    public int AudioInputsCount {
      get { return audioInputs_.Count; }
    }
    public global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type GetAudioInputs(int index) {
      return audioInputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _inputSettingsFieldNames;
      if (videoInputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[1], videoInputs_);
      }
      if (audioInputs_.Count > 0) {
        output.WriteMessageArray(2, field_names[0], audioInputs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type element in VideoInputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        foreach (global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type element in AudioInputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type i in videoInputs_)
        hash ^= i.GetHashCode();
      foreach(global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type i in audioInputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      input_settings other = obj as input_settings;
      if (other == null) return false;
      if(videoInputs_.Count != other.videoInputs_.Count) return false;
      for(int ix=0; ix < videoInputs_.Count; ix++)
        if(!videoInputs_[ix].Equals(other.videoInputs_[ix])) return false;
      if(audioInputs_.Count != other.audioInputs_.Count) return false;
      for(int ix=0; ix < audioInputs_.Count; ix++)
        if(!audioInputs_[ix].Equals(other.audioInputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("video_inputs", videoInputs_, writer);
      PrintField("audio_inputs", audioInputs_, writer);
    }

    public static input_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static input_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private input_settings MakeReadOnly() {
      videoInputs_.MakeReadOnly();
      audioInputs_.MakeReadOnly();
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
        get { return global::FrameWork.Data.Ext.Input.input_settings.DefaultInstance; }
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
        if (other == global::FrameWork.Data.Ext.Input.input_settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.videoInputs_.Count != 0) {
          result.videoInputs_.Add(other.videoInputs_);
        }
        if (other.audioInputs_.Count != 0) {
          result.audioInputs_.Add(other.audioInputs_);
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
              input.ReadMessageArray(tag, field_name, result.videoInputs_, global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 18: {
              input.ReadMessageArray(tag, field_name, result.audioInputs_, global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type> VideoInputsList {
        get { return PrepareBuilder().videoInputs_; }
      }
      public int VideoInputsCount {
        get { return result.VideoInputsCount; }
      }
      public global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type GetVideoInputs(int index) {
        return result.GetVideoInputs(index);
      }
      public Builder SetVideoInputs(int index, global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.videoInputs_[index] = value;
        return this;
      }
      public Builder SetVideoInputs(int index, global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.videoInputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddVideoInputs(global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.videoInputs_.Add(value);
        return this;
      }
      public Builder AddVideoInputs(global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.videoInputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearVideoInputs() {
        PrepareBuilder();
        result.videoInputs_.Clear();
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type> AudioInputsList {
        get { return PrepareBuilder().audioInputs_; }
      }
      public int AudioInputsCount {
        get { return result.AudioInputsCount; }
      }
      public global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type GetAudioInputs(int index) {
        return result.GetAudioInputs(index);
      }
      public Builder SetAudioInputs(int index, global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.audioInputs_[index] = value;
        return this;
      }
      public Builder SetAudioInputs(int index, global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.audioInputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddAudioInputs(global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.audioInputs_.Add(value);
        return this;
      }
      public Builder AddAudioInputs(global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.audioInputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearAudioInputs() {
        PrepareBuilder();
        result.audioInputs_.Clear();
        return this;
      }

    }
    static input_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Ext.Input.ExtInputSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
