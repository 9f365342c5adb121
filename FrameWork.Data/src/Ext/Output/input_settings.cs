using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Ext.Output {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class ExtOutputSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static ExtOutputSettings() {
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
    private static readonly string[] _inputSettingsFieldNames = new string[] { "audio_outputs", "genlock_type", "video_outputs" };
    private static readonly uint[] _inputSettingsFieldTags = new uint[] { 18, 26, 10 };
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
      public sealed partial class video_output_type : pb::GeneratedMessageLite<video_output_type, video_output_type.Builder> {
        private video_output_type() { }
        private static readonly video_output_type defaultInstance = new video_output_type().MakeReadOnly();
        private static readonly string[] _videoOutputTypeFieldNames = new string[] { "available", "clocked", "fc3_destination", "format_names", "format_no", "manufacturer", "name" };
        private static readonly uint[] _videoOutputTypeFieldTags = new uint[] { 24, 56, 50, 42, 32, 18, 10 };
        public static video_output_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override video_output_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override video_output_type ThisMessage {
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
        private bool hasFc3Destination;
        private string fc3Destination_ = "";
        public bool HasFc3Destination {
          get { return hasFc3Destination; }
        }
        public string Fc3Destination {
          get { return fc3Destination_; }
        }

        public const int ClockedFieldNumber = 7;
        private bool hasClocked;
        private bool clocked_ = false;
        public bool HasClocked {
          get { return hasClocked; }
        }
        public bool Clocked {
          get { return clocked_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _videoOutputTypeFieldNames;
          if (hasName) {
            output.WriteString(1, field_names[6], Name);
          }
          if (hasManufacturer) {
            output.WriteString(2, field_names[5], Manufacturer);
          }
          if (hasAvailable) {
            output.WriteBool(3, field_names[0], Available);
          }
          if (hasFormatNo) {
            output.WriteInt32(4, field_names[4], FormatNo);
          }
          if (formatNames_.Count > 0) {
            output.WriteStringArray(5, field_names[3], formatNames_);
          }
          if (hasFc3Destination) {
            output.WriteString(6, field_names[2], Fc3Destination);
          }
          if (hasClocked) {
            output.WriteBool(7, field_names[1], Clocked);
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
            if (hasFc3Destination) {
              size += pb::CodedOutputStream.ComputeStringSize(6, Fc3Destination);
            }
            if (hasClocked) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, Clocked);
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
          if (hasFc3Destination) hash ^= fc3Destination_.GetHashCode();
          if (hasClocked) hash ^= clocked_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          video_output_type other = obj as video_output_type;
          if (other == null) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasManufacturer != other.hasManufacturer || (hasManufacturer && !manufacturer_.Equals(other.manufacturer_))) return false;
          if (hasAvailable != other.hasAvailable || (hasAvailable && !available_.Equals(other.available_))) return false;
          if (hasFormatNo != other.hasFormatNo || (hasFormatNo && !formatNo_.Equals(other.formatNo_))) return false;
          if(formatNames_.Count != other.formatNames_.Count) return false;
          for(int ix=0; ix < formatNames_.Count; ix++)
            if(!formatNames_[ix].Equals(other.formatNames_[ix])) return false;
          if (hasFc3Destination != other.hasFc3Destination || (hasFc3Destination && !fc3Destination_.Equals(other.fc3Destination_))) return false;
          if (hasClocked != other.hasClocked || (hasClocked && !clocked_.Equals(other.clocked_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("name", hasName, name_, writer);
          PrintField("manufacturer", hasManufacturer, manufacturer_, writer);
          PrintField("available", hasAvailable, available_, writer);
          PrintField("format_no", hasFormatNo, formatNo_, writer);
          PrintField("format_names", formatNames_, writer);
          PrintField("fc3_destination", hasFc3Destination, fc3Destination_, writer);
          PrintField("clocked", hasClocked, clocked_, writer);
        }

        public static video_output_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static video_output_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private video_output_type MakeReadOnly() {
          formatNames_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(video_output_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<video_output_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(video_output_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private video_output_type result;

          private video_output_type PrepareBuilder() {
            if (resultIsReadOnly) {
              video_output_type original = result;
              result = new video_output_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override video_output_type MessageBeingBuilt {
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

          public override video_output_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type.DefaultInstance; }
          }

          public override video_output_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is video_output_type) {
              return MergeFrom((video_output_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(video_output_type other) {
            if (other == global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type.DefaultInstance) return this;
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
            if (other.HasFc3Destination) {
              Fc3Destination = other.Fc3Destination;
            }
            if (other.HasClocked) {
              Clocked = other.Clocked;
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
                int field_ordinal = global::System.Array.BinarySearch(_videoOutputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _videoOutputTypeFieldTags[field_ordinal];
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
                  result.hasFc3Destination = input.ReadString(ref result.fc3Destination_);
                  break;
                }
                case 56: {
                  result.hasClocked = input.ReadBool(ref result.clocked_);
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

          public bool HasFc3Destination {
            get { return result.hasFc3Destination; }
          }
          public string Fc3Destination {
            get { return result.Fc3Destination; }
            set { SetFc3Destination(value); }
          }
          public Builder SetFc3Destination(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasFc3Destination = true;
            result.fc3Destination_ = value;
            return this;
          }
          public Builder ClearFc3Destination() {
            PrepareBuilder();
            result.hasFc3Destination = false;
            result.fc3Destination_ = "";
            return this;
          }

          public bool HasClocked {
            get { return result.hasClocked; }
          }
          public bool Clocked {
            get { return result.Clocked; }
            set { SetClocked(value); }
          }
          public Builder SetClocked(bool value) {
            PrepareBuilder();
            result.hasClocked = true;
            result.clocked_ = value;
            return this;
          }
          public Builder ClearClocked() {
            PrepareBuilder();
            result.hasClocked = false;
            result.clocked_ = false;
            return this;
          }

        }
        static video_output_type() {
          object.ReferenceEquals(global::FrameWork.Data.Ext.Output.ExtOutputSettings.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class audio_output_type : pb::GeneratedMessageLite<audio_output_type, audio_output_type.Builder> {
        private audio_output_type() { }
        private static readonly audio_output_type defaultInstance = new audio_output_type().MakeReadOnly();
        private static readonly string[] _audioOutputTypeFieldNames = new string[] { "audio_gain_db", "available", "clocked", "fc3_destination", "format_names", "format_no", "manufacturer", "name", "windows_device_level" };
        private static readonly uint[] _audioOutputTypeFieldTags = new uint[] { 21, 56, 24, 10, 74, 64, 50, 42, 32 };
        public static audio_output_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override audio_output_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override audio_output_type ThisMessage {
          get { return this; }
        }

        public const int Fc3DestinationFieldNumber = 1;
        private bool hasFc3Destination;
        private string fc3Destination_ = "";
        public bool HasFc3Destination {
          get { return hasFc3Destination; }
        }
        public string Fc3Destination {
          get { return fc3Destination_; }
        }

        public const int AudioGainDbFieldNumber = 2;
        private bool hasAudioGainDb;
        private float audioGainDb_ = 0F;
        public bool HasAudioGainDb {
          get { return hasAudioGainDb; }
        }
        public float AudioGainDb {
          get { return audioGainDb_; }
        }

        public const int ClockedFieldNumber = 3;
        private bool hasClocked;
        private bool clocked_ = false;
        public bool HasClocked {
          get { return hasClocked; }
        }
        public bool Clocked {
          get { return clocked_; }
        }

        public const int WindowsDeviceLevelFieldNumber = 4;
        private bool hasWindowsDeviceLevel;
        private int windowsDeviceLevel_ = 0;
        public bool HasWindowsDeviceLevel {
          get { return hasWindowsDeviceLevel; }
        }
        public int WindowsDeviceLevel {
          get { return windowsDeviceLevel_; }
        }

        public const int NameFieldNumber = 5;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int ManufacturerFieldNumber = 6;
        private bool hasManufacturer;
        private string manufacturer_ = "";
        public bool HasManufacturer {
          get { return hasManufacturer; }
        }
        public string Manufacturer {
          get { return manufacturer_; }
        }

        public const int AvailableFieldNumber = 7;
        private bool hasAvailable;
        private bool available_ = false;
        public bool HasAvailable {
          get { return hasAvailable; }
        }
        public bool Available {
          get { return available_; }
        }

        public const int FormatNoFieldNumber = 8;
        private bool hasFormatNo;
        private int formatNo_ = 0;
        public bool HasFormatNo {
          get { return hasFormatNo; }
        }
        public int FormatNo {
          get { return formatNo_; }
        }

        public const int FormatNamesFieldNumber = 9;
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

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _audioOutputTypeFieldNames;
          if (hasFc3Destination) {
            output.WriteString(1, field_names[3], Fc3Destination);
          }
          if (hasAudioGainDb) {
            output.WriteFloat(2, field_names[0], AudioGainDb);
          }
          if (hasClocked) {
            output.WriteBool(3, field_names[2], Clocked);
          }
          if (hasWindowsDeviceLevel) {
            output.WriteInt32(4, field_names[8], WindowsDeviceLevel);
          }
          if (hasName) {
            output.WriteString(5, field_names[7], Name);
          }
          if (hasManufacturer) {
            output.WriteString(6, field_names[6], Manufacturer);
          }
          if (hasAvailable) {
            output.WriteBool(7, field_names[1], Available);
          }
          if (hasFormatNo) {
            output.WriteInt32(8, field_names[5], FormatNo);
          }
          if (formatNames_.Count > 0) {
            output.WriteStringArray(9, field_names[4], formatNames_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasFc3Destination) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Fc3Destination);
            }
            if (hasAudioGainDb) {
              size += pb::CodedOutputStream.ComputeFloatSize(2, AudioGainDb);
            }
            if (hasClocked) {
              size += pb::CodedOutputStream.ComputeBoolSize(3, Clocked);
            }
            if (hasWindowsDeviceLevel) {
              size += pb::CodedOutputStream.ComputeInt32Size(4, WindowsDeviceLevel);
            }
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(5, Name);
            }
            if (hasManufacturer) {
              size += pb::CodedOutputStream.ComputeStringSize(6, Manufacturer);
            }
            if (hasAvailable) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, Available);
            }
            if (hasFormatNo) {
              size += pb::CodedOutputStream.ComputeInt32Size(8, FormatNo);
            }
            {
              int dataSize = 0;
              foreach (string element in FormatNamesList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * formatNames_.Count;
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasFc3Destination) hash ^= fc3Destination_.GetHashCode();
          if (hasAudioGainDb) hash ^= audioGainDb_.GetHashCode();
          if (hasClocked) hash ^= clocked_.GetHashCode();
          if (hasWindowsDeviceLevel) hash ^= windowsDeviceLevel_.GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasManufacturer) hash ^= manufacturer_.GetHashCode();
          if (hasAvailable) hash ^= available_.GetHashCode();
          if (hasFormatNo) hash ^= formatNo_.GetHashCode();
          foreach(string i in formatNames_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          audio_output_type other = obj as audio_output_type;
          if (other == null) return false;
          if (hasFc3Destination != other.hasFc3Destination || (hasFc3Destination && !fc3Destination_.Equals(other.fc3Destination_))) return false;
          if (hasAudioGainDb != other.hasAudioGainDb || (hasAudioGainDb && !audioGainDb_.Equals(other.audioGainDb_))) return false;
          if (hasClocked != other.hasClocked || (hasClocked && !clocked_.Equals(other.clocked_))) return false;
          if (hasWindowsDeviceLevel != other.hasWindowsDeviceLevel || (hasWindowsDeviceLevel && !windowsDeviceLevel_.Equals(other.windowsDeviceLevel_))) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasManufacturer != other.hasManufacturer || (hasManufacturer && !manufacturer_.Equals(other.manufacturer_))) return false;
          if (hasAvailable != other.hasAvailable || (hasAvailable && !available_.Equals(other.available_))) return false;
          if (hasFormatNo != other.hasFormatNo || (hasFormatNo && !formatNo_.Equals(other.formatNo_))) return false;
          if(formatNames_.Count != other.formatNames_.Count) return false;
          for(int ix=0; ix < formatNames_.Count; ix++)
            if(!formatNames_[ix].Equals(other.formatNames_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("fc3_destination", hasFc3Destination, fc3Destination_, writer);
          PrintField("audio_gain_db", hasAudioGainDb, audioGainDb_, writer);
          PrintField("clocked", hasClocked, clocked_, writer);
          PrintField("windows_device_level", hasWindowsDeviceLevel, windowsDeviceLevel_, writer);
          PrintField("name", hasName, name_, writer);
          PrintField("manufacturer", hasManufacturer, manufacturer_, writer);
          PrintField("available", hasAvailable, available_, writer);
          PrintField("format_no", hasFormatNo, formatNo_, writer);
          PrintField("format_names", formatNames_, writer);
        }

        public static audio_output_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static audio_output_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private audio_output_type MakeReadOnly() {
          formatNames_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(audio_output_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<audio_output_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(audio_output_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private audio_output_type result;

          private audio_output_type PrepareBuilder() {
            if (resultIsReadOnly) {
              audio_output_type original = result;
              result = new audio_output_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override audio_output_type MessageBeingBuilt {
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

          public override audio_output_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.DefaultInstance; }
          }

          public override audio_output_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is audio_output_type) {
              return MergeFrom((audio_output_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(audio_output_type other) {
            if (other == global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasFc3Destination) {
              Fc3Destination = other.Fc3Destination;
            }
            if (other.HasAudioGainDb) {
              AudioGainDb = other.AudioGainDb;
            }
            if (other.HasClocked) {
              Clocked = other.Clocked;
            }
            if (other.HasWindowsDeviceLevel) {
              WindowsDeviceLevel = other.WindowsDeviceLevel;
            }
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
                int field_ordinal = global::System.Array.BinarySearch(_audioOutputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _audioOutputTypeFieldTags[field_ordinal];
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
                  result.hasFc3Destination = input.ReadString(ref result.fc3Destination_);
                  break;
                }
                case 21: {
                  result.hasAudioGainDb = input.ReadFloat(ref result.audioGainDb_);
                  break;
                }
                case 24: {
                  result.hasClocked = input.ReadBool(ref result.clocked_);
                  break;
                }
                case 32: {
                  result.hasWindowsDeviceLevel = input.ReadInt32(ref result.windowsDeviceLevel_);
                  break;
                }
                case 42: {
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 50: {
                  result.hasManufacturer = input.ReadString(ref result.manufacturer_);
                  break;
                }
                case 56: {
                  result.hasAvailable = input.ReadBool(ref result.available_);
                  break;
                }
                case 64: {
                  result.hasFormatNo = input.ReadInt32(ref result.formatNo_);
                  break;
                }
                case 74: {
                  input.ReadStringArray(tag, field_name, result.formatNames_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasFc3Destination {
            get { return result.hasFc3Destination; }
          }
          public string Fc3Destination {
            get { return result.Fc3Destination; }
            set { SetFc3Destination(value); }
          }
          public Builder SetFc3Destination(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasFc3Destination = true;
            result.fc3Destination_ = value;
            return this;
          }
          public Builder ClearFc3Destination() {
            PrepareBuilder();
            result.hasFc3Destination = false;
            result.fc3Destination_ = "";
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

          public bool HasClocked {
            get { return result.hasClocked; }
          }
          public bool Clocked {
            get { return result.Clocked; }
            set { SetClocked(value); }
          }
          public Builder SetClocked(bool value) {
            PrepareBuilder();
            result.hasClocked = true;
            result.clocked_ = value;
            return this;
          }
          public Builder ClearClocked() {
            PrepareBuilder();
            result.hasClocked = false;
            result.clocked_ = false;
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

        }
        static audio_output_type() {
          object.ReferenceEquals(global::FrameWork.Data.Ext.Output.ExtOutputSettings.Descriptor, null);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class genlock_input_type : pb::GeneratedMessageLite<genlock_input_type, genlock_input_type.Builder> {
        private genlock_input_type() { }
        private static readonly genlock_input_type defaultInstance = new genlock_input_type().MakeReadOnly();
        private static readonly string[] _genlockInputTypeFieldNames = new string[] { "genlock_enabled", "genlock_offset", "horizontal_frame_delay", "vertical_frame_delay" };
        private static readonly uint[] _genlockInputTypeFieldTags = new uint[] { 8, 16, 25, 33 };
        public static genlock_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override genlock_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override genlock_input_type ThisMessage {
          get { return this; }
        }

        public const int GenlockEnabledFieldNumber = 1;
        private bool hasGenlockEnabled;
        private bool genlockEnabled_ = false;
        public bool HasGenlockEnabled {
          get { return hasGenlockEnabled; }
        }
        public bool GenlockEnabled {
          get { return genlockEnabled_; }
        }

        public const int GenlockOffsetFieldNumber = 2;
        private bool hasGenlockOffset;
        private ulong genlockOffset_ = 0UL;
        public bool HasGenlockOffset {
          get { return hasGenlockOffset; }
        }
        public ulong GenlockOffset {
          get { return genlockOffset_; }
        }

        public const int HorizontalFrameDelayFieldNumber = 3;
        private bool hasHorizontalFrameDelay;
        private double horizontalFrameDelay_ = 0D;
        public bool HasHorizontalFrameDelay {
          get { return hasHorizontalFrameDelay; }
        }
        public double HorizontalFrameDelay {
          get { return horizontalFrameDelay_; }
        }

        public const int VerticalFrameDelayFieldNumber = 4;
        private bool hasVerticalFrameDelay;
        private double verticalFrameDelay_ = 0D;
        public bool HasVerticalFrameDelay {
          get { return hasVerticalFrameDelay; }
        }
        public double VerticalFrameDelay {
          get { return verticalFrameDelay_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _genlockInputTypeFieldNames;
          if (hasGenlockEnabled) {
            output.WriteBool(1, field_names[0], GenlockEnabled);
          }
          if (hasGenlockOffset) {
            output.WriteUInt64(2, field_names[1], GenlockOffset);
          }
          if (hasHorizontalFrameDelay) {
            output.WriteDouble(3, field_names[2], HorizontalFrameDelay);
          }
          if (hasVerticalFrameDelay) {
            output.WriteDouble(4, field_names[3], VerticalFrameDelay);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasGenlockEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, GenlockEnabled);
            }
            if (hasGenlockOffset) {
              size += pb::CodedOutputStream.ComputeUInt64Size(2, GenlockOffset);
            }
            if (hasHorizontalFrameDelay) {
              size += pb::CodedOutputStream.ComputeDoubleSize(3, HorizontalFrameDelay);
            }
            if (hasVerticalFrameDelay) {
              size += pb::CodedOutputStream.ComputeDoubleSize(4, VerticalFrameDelay);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasGenlockEnabled) hash ^= genlockEnabled_.GetHashCode();
          if (hasGenlockOffset) hash ^= genlockOffset_.GetHashCode();
          if (hasHorizontalFrameDelay) hash ^= horizontalFrameDelay_.GetHashCode();
          if (hasVerticalFrameDelay) hash ^= verticalFrameDelay_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          genlock_input_type other = obj as genlock_input_type;
          if (other == null) return false;
          if (hasGenlockEnabled != other.hasGenlockEnabled || (hasGenlockEnabled && !genlockEnabled_.Equals(other.genlockEnabled_))) return false;
          if (hasGenlockOffset != other.hasGenlockOffset || (hasGenlockOffset && !genlockOffset_.Equals(other.genlockOffset_))) return false;
          if (hasHorizontalFrameDelay != other.hasHorizontalFrameDelay || (hasHorizontalFrameDelay && !horizontalFrameDelay_.Equals(other.horizontalFrameDelay_))) return false;
          if (hasVerticalFrameDelay != other.hasVerticalFrameDelay || (hasVerticalFrameDelay && !verticalFrameDelay_.Equals(other.verticalFrameDelay_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("genlock_enabled", hasGenlockEnabled, genlockEnabled_, writer);
          PrintField("genlock_offset", hasGenlockOffset, genlockOffset_, writer);
          PrintField("horizontal_frame_delay", hasHorizontalFrameDelay, horizontalFrameDelay_, writer);
          PrintField("vertical_frame_delay", hasVerticalFrameDelay, verticalFrameDelay_, writer);
        }

        public static genlock_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static genlock_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private genlock_input_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(genlock_input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<genlock_input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(genlock_input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private genlock_input_type result;

          private genlock_input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              genlock_input_type original = result;
              result = new genlock_input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override genlock_input_type MessageBeingBuilt {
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

          public override genlock_input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.DefaultInstance; }
          }

          public override genlock_input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is genlock_input_type) {
              return MergeFrom((genlock_input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(genlock_input_type other) {
            if (other == global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasGenlockEnabled) {
              GenlockEnabled = other.GenlockEnabled;
            }
            if (other.HasGenlockOffset) {
              GenlockOffset = other.GenlockOffset;
            }
            if (other.HasHorizontalFrameDelay) {
              HorizontalFrameDelay = other.HorizontalFrameDelay;
            }
            if (other.HasVerticalFrameDelay) {
              VerticalFrameDelay = other.VerticalFrameDelay;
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
                int field_ordinal = global::System.Array.BinarySearch(_genlockInputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _genlockInputTypeFieldTags[field_ordinal];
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
                  result.hasGenlockEnabled = input.ReadBool(ref result.genlockEnabled_);
                  break;
                }
                case 16: {
                  result.hasGenlockOffset = input.ReadUInt64(ref result.genlockOffset_);
                  break;
                }
                case 25: {
                  result.hasHorizontalFrameDelay = input.ReadDouble(ref result.horizontalFrameDelay_);
                  break;
                }
                case 33: {
                  result.hasVerticalFrameDelay = input.ReadDouble(ref result.verticalFrameDelay_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasGenlockEnabled {
            get { return result.hasGenlockEnabled; }
          }
          public bool GenlockEnabled {
            get { return result.GenlockEnabled; }
            set { SetGenlockEnabled(value); }
          }
          public Builder SetGenlockEnabled(bool value) {
            PrepareBuilder();
            result.hasGenlockEnabled = true;
            result.genlockEnabled_ = value;
            return this;
          }
          public Builder ClearGenlockEnabled() {
            PrepareBuilder();
            result.hasGenlockEnabled = false;
            result.genlockEnabled_ = false;
            return this;
          }

          public bool HasGenlockOffset {
            get { return result.hasGenlockOffset; }
          }
          public ulong GenlockOffset {
            get { return result.GenlockOffset; }
            set { SetGenlockOffset(value); }
          }
          public Builder SetGenlockOffset(ulong value) {
            PrepareBuilder();
            result.hasGenlockOffset = true;
            result.genlockOffset_ = value;
            return this;
          }
          public Builder ClearGenlockOffset() {
            PrepareBuilder();
            result.hasGenlockOffset = false;
            result.genlockOffset_ = 0UL;
            return this;
          }

          public bool HasHorizontalFrameDelay {
            get { return result.hasHorizontalFrameDelay; }
          }
          public double HorizontalFrameDelay {
            get { return result.HorizontalFrameDelay; }
            set { SetHorizontalFrameDelay(value); }
          }
          public Builder SetHorizontalFrameDelay(double value) {
            PrepareBuilder();
            result.hasHorizontalFrameDelay = true;
            result.horizontalFrameDelay_ = value;
            return this;
          }
          public Builder ClearHorizontalFrameDelay() {
            PrepareBuilder();
            result.hasHorizontalFrameDelay = false;
            result.horizontalFrameDelay_ = 0D;
            return this;
          }

          public bool HasVerticalFrameDelay {
            get { return result.hasVerticalFrameDelay; }
          }
          public double VerticalFrameDelay {
            get { return result.VerticalFrameDelay; }
            set { SetVerticalFrameDelay(value); }
          }
          public Builder SetVerticalFrameDelay(double value) {
            PrepareBuilder();
            result.hasVerticalFrameDelay = true;
            result.verticalFrameDelay_ = value;
            return this;
          }
          public Builder ClearVerticalFrameDelay() {
            PrepareBuilder();
            result.hasVerticalFrameDelay = false;
            result.verticalFrameDelay_ = 0D;
            return this;
          }

        }
        static genlock_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Ext.Output.ExtOutputSettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int VideoOutputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type> videoOutputs_ = new pbc::PopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type>();
    public scg::IList<global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type> VideoOutputsList {
      get { return videoOutputs_; }
    }
    public int VideoOutputsCount {
      get { return videoOutputs_.Count; }
    }
    public global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type GetVideoOutputs(int index) {
      return videoOutputs_[index];
    }

    public const int AudioOutputsFieldNumber = 2;
    private pbc::PopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type> audioOutputs_ = new pbc::PopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type>();
    public scg::IList<global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type> AudioOutputsList {
      get { return audioOutputs_; }
    }
    public int AudioOutputsCount {
      get { return audioOutputs_.Count; }
    }
    public global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type GetAudioOutputs(int index) {
      return audioOutputs_[index];
    }

    public const int GenlockTypeFieldNumber = 3;
    private bool hasGenlockType;
    private global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type genlockType_;
    public bool HasGenlockType {
      get { return hasGenlockType; }
    }
    public global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type GenlockType {
      get { return genlockType_ ?? global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.DefaultInstance; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _inputSettingsFieldNames;
      if (videoOutputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[2], videoOutputs_);
      }
      if (audioOutputs_.Count > 0) {
        output.WriteMessageArray(2, field_names[0], audioOutputs_);
      }
      if (hasGenlockType) {
        output.WriteMessage(3, field_names[1], GenlockType);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type element in VideoOutputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        foreach (global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type element in AudioOutputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        if (hasGenlockType) {
          size += pb::CodedOutputStream.ComputeMessageSize(3, GenlockType);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type i in videoOutputs_)
        hash ^= i.GetHashCode();
      foreach(global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type i in audioOutputs_)
        hash ^= i.GetHashCode();
      if (hasGenlockType) hash ^= genlockType_.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      input_settings other = obj as input_settings;
      if (other == null) return false;
      if(videoOutputs_.Count != other.videoOutputs_.Count) return false;
      for(int ix=0; ix < videoOutputs_.Count; ix++)
        if(!videoOutputs_[ix].Equals(other.videoOutputs_[ix])) return false;
      if(audioOutputs_.Count != other.audioOutputs_.Count) return false;
      for(int ix=0; ix < audioOutputs_.Count; ix++)
        if(!audioOutputs_[ix].Equals(other.audioOutputs_[ix])) return false;
      if (hasGenlockType != other.hasGenlockType || (hasGenlockType && !genlockType_.Equals(other.genlockType_))) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("video_outputs", videoOutputs_, writer);
      PrintField("audio_outputs", audioOutputs_, writer);
      PrintField("genlock_type", hasGenlockType, genlockType_, writer);
    }

    public static input_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static input_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private input_settings MakeReadOnly() {
      videoOutputs_.MakeReadOnly();
      audioOutputs_.MakeReadOnly();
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
        get { return global::FrameWork.Data.Ext.Output.input_settings.DefaultInstance; }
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
        if (other == global::FrameWork.Data.Ext.Output.input_settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.videoOutputs_.Count != 0) {
          result.videoOutputs_.Add(other.videoOutputs_);
        }
        if (other.audioOutputs_.Count != 0) {
          result.audioOutputs_.Add(other.audioOutputs_);
        }
        if (other.HasGenlockType) {
          MergeGenlockType(other.GenlockType);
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
              input.ReadMessageArray(tag, field_name, result.videoOutputs_, global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 18: {
              input.ReadMessageArray(tag, field_name, result.audioOutputs_, global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.DefaultInstance, extensionRegistry);
              break;
            }
            case 26: {
              global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.Builder subBuilder = global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.CreateBuilder();
              if (result.hasGenlockType) {
                subBuilder.MergeFrom(GenlockType);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              GenlockType = subBuilder.BuildPartial();
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type> VideoOutputsList {
        get { return PrepareBuilder().videoOutputs_; }
      }
      public int VideoOutputsCount {
        get { return result.VideoOutputsCount; }
      }
      public global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type GetVideoOutputs(int index) {
        return result.GetVideoOutputs(index);
      }
      public Builder SetVideoOutputs(int index, global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.videoOutputs_[index] = value;
        return this;
      }
      public Builder SetVideoOutputs(int index, global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.videoOutputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddVideoOutputs(global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.videoOutputs_.Add(value);
        return this;
      }
      public Builder AddVideoOutputs(global::FrameWork.Data.Ext.Output.input_settings.Types.video_output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.videoOutputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearVideoOutputs() {
        PrepareBuilder();
        result.videoOutputs_.Clear();
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type> AudioOutputsList {
        get { return PrepareBuilder().audioOutputs_; }
      }
      public int AudioOutputsCount {
        get { return result.AudioOutputsCount; }
      }
      public global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type GetAudioOutputs(int index) {
        return result.GetAudioOutputs(index);
      }
      public Builder SetAudioOutputs(int index, global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.audioOutputs_[index] = value;
        return this;
      }
      public Builder SetAudioOutputs(int index, global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.audioOutputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddAudioOutputs(global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.audioOutputs_.Add(value);
        return this;
      }
      public Builder AddAudioOutputs(global::FrameWork.Data.Ext.Output.input_settings.Types.audio_output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.audioOutputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearAudioOutputs() {
        PrepareBuilder();
        result.audioOutputs_.Clear();
        return this;
      }

      public bool HasGenlockType {
        get { return result.hasGenlockType; }
      }
      public global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type GenlockType {
        get { return result.GenlockType; }
        set { SetGenlockType(value); }
      }
      public Builder SetGenlockType(global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasGenlockType = true;
        result.genlockType_ = value;
        return this;
      }
      public Builder SetGenlockType(global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasGenlockType = true;
        result.genlockType_ = builderForValue.Build();
        return this;
      }
      public Builder MergeGenlockType(global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasGenlockType &&
          result.genlockType_ != global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.DefaultInstance) {
            result.genlockType_ = global::FrameWork.Data.Ext.Output.input_settings.Types.genlock_input_type.CreateBuilder(result.genlockType_).MergeFrom(value).BuildPartial();
        } else {
          result.genlockType_ = value;
        }
        result.hasGenlockType = true;
        return this;
      }
      public Builder ClearGenlockType() {
        PrepareBuilder();
        result.hasGenlockType = false;
        result.genlockType_ = null;
        return this;
      }

    }
    static input_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Ext.Output.ExtOutputSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
