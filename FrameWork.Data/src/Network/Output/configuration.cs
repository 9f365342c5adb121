using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Network.Output {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class NetworkOutputConfiguration {
    #region Static variables
    internal static readonly object Descriptor;
    static NetworkOutputConfiguration() {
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
  public sealed partial class configuration : pb::GeneratedMessageLite<configuration, configuration.Builder> {
    private configuration() { }
    private static readonly configuration defaultInstance = new configuration().MakeReadOnly();
    private static readonly string[] _configurationFieldNames = new string[] { "outputs" };
    private static readonly uint[] _configurationFieldTags = new uint[] { 10 };
    public static configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override configuration ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class output_type : pb::GeneratedMessageLite<output_type, output_type.Builder> {
        private output_type() { }
        private static readonly output_type defaultInstance = new output_type().MakeReadOnly();
        private static readonly string[] _outputTypeFieldNames = new string[] { "fc3_destination", "has_bnc", "has_hdmi", "id", "is_enabled", "label", "name", "port_num", "tally" };
        private static readonly uint[] _outputTypeFieldTags = new uint[] { 66, 48, 56, 10, 40, 26, 18, 32, 74 };
        public static output_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override output_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override output_type ThisMessage {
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

        public const int NameFieldNumber = 2;
        private bool hasName;
        private string name_ = "";
        public bool HasName {
          get { return hasName; }
        }
        public string Name {
          get { return name_; }
        }

        public const int LabelFieldNumber = 3;
        private bool hasLabel;
        private string label_ = "";
        public bool HasLabel {
          get { return hasLabel; }
        }
        public string Label {
          get { return label_; }
        }

        public const int PortNumFieldNumber = 4;
        private bool hasPortNum;
        private int portNum_ = 0;
        public bool HasPortNum {
          get { return hasPortNum; }
        }
        public int PortNum {
          get { return portNum_; }
        }

        public const int IsEnabledFieldNumber = 5;
        private bool hasIsEnabled;
        private bool isEnabled_ = false;
        public bool HasIsEnabled {
          get { return hasIsEnabled; }
        }
        public bool IsEnabled {
          get { return isEnabled_; }
        }

        public const int HasBncFieldNumber = 6;
        private bool hasHasBnc;
        private bool hasBnc_ = false;
        public bool HasHasBnc {
          get { return hasHasBnc; }
        }
        public bool HasBnc {
          get { return hasBnc_; }
        }

        public const int HasHdmiFieldNumber = 7;
        private bool hasHasHdmi;
        private bool hasHdmi_ = false;
        public bool HasHasHdmi {
          get { return hasHasHdmi; }
        }
        public bool HasHdmi {
          get { return hasHdmi_; }
        }

        public const int Fc3DestinationFieldNumber = 8;
        private bool hasFc3Destination;
        private string fc3Destination_ = "";
        public bool HasFc3Destination {
          get { return hasFc3Destination; }
        }
        public string Fc3Destination {
          get { return fc3Destination_; }
        }

        public const int TallyFieldNumber = 9;
        private bool hasTally;
        private global::FrameWork.Data.Network.Output.configuration.Types.tally_type tally_;
        public bool HasTally {
          get { return hasTally; }
        }
        public global::FrameWork.Data.Network.Output.configuration.Types.tally_type Tally {
          get { return tally_ ?? global::FrameWork.Data.Network.Output.configuration.Types.tally_type.DefaultInstance; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _outputTypeFieldNames;
          if (hasId) {
            output.WriteString(1, field_names[3], Id);
          }
          if (hasName) {
            output.WriteString(2, field_names[6], Name);
          }
          if (hasLabel) {
            output.WriteString(3, field_names[5], Label);
          }
          if (hasPortNum) {
            output.WriteInt32(4, field_names[7], PortNum);
          }
          if (hasIsEnabled) {
            output.WriteBool(5, field_names[4], IsEnabled);
          }
          if (hasHasBnc) {
            output.WriteBool(6, field_names[1], HasBnc);
          }
          if (hasHasHdmi) {
            output.WriteBool(7, field_names[2], HasHdmi);
          }
          if (hasFc3Destination) {
            output.WriteString(8, field_names[0], Fc3Destination);
          }
          if (hasTally) {
            output.WriteMessage(9, field_names[8], Tally);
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
            if (hasName) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Name);
            }
            if (hasLabel) {
              size += pb::CodedOutputStream.ComputeStringSize(3, Label);
            }
            if (hasPortNum) {
              size += pb::CodedOutputStream.ComputeInt32Size(4, PortNum);
            }
            if (hasIsEnabled) {
              size += pb::CodedOutputStream.ComputeBoolSize(5, IsEnabled);
            }
            if (hasHasBnc) {
              size += pb::CodedOutputStream.ComputeBoolSize(6, HasBnc);
            }
            if (hasHasHdmi) {
              size += pb::CodedOutputStream.ComputeBoolSize(7, HasHdmi);
            }
            if (hasFc3Destination) {
              size += pb::CodedOutputStream.ComputeStringSize(8, Fc3Destination);
            }
            if (hasTally) {
              size += pb::CodedOutputStream.ComputeMessageSize(9, Tally);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasId) hash ^= id_.GetHashCode();
          if (hasName) hash ^= name_.GetHashCode();
          if (hasLabel) hash ^= label_.GetHashCode();
          if (hasPortNum) hash ^= portNum_.GetHashCode();
          if (hasIsEnabled) hash ^= isEnabled_.GetHashCode();
          if (hasHasBnc) hash ^= hasBnc_.GetHashCode();
          if (hasHasHdmi) hash ^= hasHdmi_.GetHashCode();
          if (hasFc3Destination) hash ^= fc3Destination_.GetHashCode();
          if (hasTally) hash ^= tally_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          output_type other = obj as output_type;
          if (other == null) return false;
          if (hasId != other.hasId || (hasId && !id_.Equals(other.id_))) return false;
          if (hasName != other.hasName || (hasName && !name_.Equals(other.name_))) return false;
          if (hasLabel != other.hasLabel || (hasLabel && !label_.Equals(other.label_))) return false;
          if (hasPortNum != other.hasPortNum || (hasPortNum && !portNum_.Equals(other.portNum_))) return false;
          if (hasIsEnabled != other.hasIsEnabled || (hasIsEnabled && !isEnabled_.Equals(other.isEnabled_))) return false;
          if (hasHasBnc != other.hasHasBnc || (hasHasBnc && !hasBnc_.Equals(other.hasBnc_))) return false;
          if (hasHasHdmi != other.hasHasHdmi || (hasHasHdmi && !hasHdmi_.Equals(other.hasHdmi_))) return false;
          if (hasFc3Destination != other.hasFc3Destination || (hasFc3Destination && !fc3Destination_.Equals(other.fc3Destination_))) return false;
          if (hasTally != other.hasTally || (hasTally && !tally_.Equals(other.tally_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("id", hasId, id_, writer);
          PrintField("name", hasName, name_, writer);
          PrintField("label", hasLabel, label_, writer);
          PrintField("port_num", hasPortNum, portNum_, writer);
          PrintField("is_enabled", hasIsEnabled, isEnabled_, writer);
          PrintField("has_bnc", hasHasBnc, hasBnc_, writer);
          PrintField("has_hdmi", hasHasHdmi, hasHdmi_, writer);
          PrintField("fc3_destination", hasFc3Destination, fc3Destination_, writer);
          PrintField("tally", hasTally, tally_, writer);
        }

        public static output_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static output_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private output_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(output_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<output_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(output_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private output_type result;

          private output_type PrepareBuilder() {
            if (resultIsReadOnly) {
              output_type original = result;
              result = new output_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override output_type MessageBeingBuilt {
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

          public override output_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Network.Output.configuration.Types.output_type.DefaultInstance; }
          }

          public override output_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is output_type) {
              return MergeFrom((output_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(output_type other) {
            if (other == global::FrameWork.Data.Network.Output.configuration.Types.output_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasId) {
              Id = other.Id;
            }
            if (other.HasName) {
              Name = other.Name;
            }
            if (other.HasLabel) {
              Label = other.Label;
            }
            if (other.HasPortNum) {
              PortNum = other.PortNum;
            }
            if (other.HasIsEnabled) {
              IsEnabled = other.IsEnabled;
            }
            if (other.HasHasBnc) {
              HasBnc = other.HasBnc;
            }
            if (other.HasHasHdmi) {
              HasHdmi = other.HasHdmi;
            }
            if (other.HasFc3Destination) {
              Fc3Destination = other.Fc3Destination;
            }
            if (other.HasTally) {
              MergeTally(other.Tally);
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
                int field_ordinal = global::System.Array.BinarySearch(_outputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _outputTypeFieldTags[field_ordinal];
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
                  result.hasName = input.ReadString(ref result.name_);
                  break;
                }
                case 26: {
                  result.hasLabel = input.ReadString(ref result.label_);
                  break;
                }
                case 32: {
                  result.hasPortNum = input.ReadInt32(ref result.portNum_);
                  break;
                }
                case 40: {
                  result.hasIsEnabled = input.ReadBool(ref result.isEnabled_);
                  break;
                }
                case 48: {
                  result.hasHasBnc = input.ReadBool(ref result.hasBnc_);
                  break;
                }
                case 56: {
                  result.hasHasHdmi = input.ReadBool(ref result.hasHdmi_);
                  break;
                }
                case 66: {
                  result.hasFc3Destination = input.ReadString(ref result.fc3Destination_);
                  break;
                }
                case 74: {
                  global::FrameWork.Data.Network.Output.configuration.Types.tally_type.Builder subBuilder = global::FrameWork.Data.Network.Output.configuration.Types.tally_type.CreateBuilder();
                  if (result.hasTally) {
                    subBuilder.MergeFrom(Tally);
                  }
                  input.ReadMessage(subBuilder, extensionRegistry);
                  Tally = subBuilder.BuildPartial();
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

          public bool HasLabel {
            get { return result.hasLabel; }
          }
          public string Label {
            get { return result.Label; }
            set { SetLabel(value); }
          }
          public Builder SetLabel(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasLabel = true;
            result.label_ = value;
            return this;
          }
          public Builder ClearLabel() {
            PrepareBuilder();
            result.hasLabel = false;
            result.label_ = "";
            return this;
          }

          public bool HasPortNum {
            get { return result.hasPortNum; }
          }
          public int PortNum {
            get { return result.PortNum; }
            set { SetPortNum(value); }
          }
          public Builder SetPortNum(int value) {
            PrepareBuilder();
            result.hasPortNum = true;
            result.portNum_ = value;
            return this;
          }
          public Builder ClearPortNum() {
            PrepareBuilder();
            result.hasPortNum = false;
            result.portNum_ = 0;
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

          public bool HasHasBnc {
            get { return result.hasHasBnc; }
          }
          public bool HasBnc {
            get { return result.HasBnc; }
            set { SetHasBnc(value); }
          }
          public Builder SetHasBnc(bool value) {
            PrepareBuilder();
            result.hasHasBnc = true;
            result.hasBnc_ = value;
            return this;
          }
          public Builder ClearHasBnc() {
            PrepareBuilder();
            result.hasHasBnc = false;
            result.hasBnc_ = false;
            return this;
          }

          public bool HasHasHdmi {
            get { return result.hasHasHdmi; }
          }
          public bool HasHdmi {
            get { return result.HasHdmi; }
            set { SetHasHdmi(value); }
          }
          public Builder SetHasHdmi(bool value) {
            PrepareBuilder();
            result.hasHasHdmi = true;
            result.hasHdmi_ = value;
            return this;
          }
          public Builder ClearHasHdmi() {
            PrepareBuilder();
            result.hasHasHdmi = false;
            result.hasHdmi_ = false;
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

          public bool HasTally {
            get { return result.hasTally; }
          }
          public global::FrameWork.Data.Network.Output.configuration.Types.tally_type Tally {
            get { return result.Tally; }
            set { SetTally(value); }
          }
          public Builder SetTally(global::FrameWork.Data.Network.Output.configuration.Types.tally_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasTally = true;
            result.tally_ = value;
            return this;
          }
          public Builder SetTally(global::FrameWork.Data.Network.Output.configuration.Types.tally_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.hasTally = true;
            result.tally_ = builderForValue.Build();
            return this;
          }
          public Builder MergeTally(global::FrameWork.Data.Network.Output.configuration.Types.tally_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            if (result.hasTally &&
              result.tally_ != global::FrameWork.Data.Network.Output.configuration.Types.tally_type.DefaultInstance) {
                result.tally_ = global::FrameWork.Data.Network.Output.configuration.Types.tally_type.CreateBuilder(result.tally_).MergeFrom(value).BuildPartial();
            } else {
              result.tally_ = value;
            }
            result.hasTally = true;
            return this;
          }
          public Builder ClearTally() {
            PrepareBuilder();
            result.hasTally = false;
            result.tally_ = null;
            return this;
          }

        }
        static output_type() {
          object.ReferenceEquals(global::FrameWork.Data.Network.Output.NetworkOutputConfiguration.Descriptor, null);
        }
      }


      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class tally_type : pb::GeneratedMessageLite<tally_type, tally_type.Builder> {
        private tally_type() { }
        private static readonly tally_type defaultInstance = new tally_type().MakeReadOnly();
        private static readonly string[] _tallyTypeFieldNames = new string[] { "is_on_preview", "is_on_program" };
        private static readonly uint[] _tallyTypeFieldTags = new uint[] { 16, 8 };
        public static tally_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override tally_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override tally_type ThisMessage {
          get { return this; }
        }

        public const int IsOnProgramFieldNumber = 1;
        private bool hasIsOnProgram;
        private bool isOnProgram_ = false;
        public bool HasIsOnProgram {
          get { return hasIsOnProgram; }
        }
        public bool IsOnProgram {
          get { return isOnProgram_; }
        }

        public const int IsOnPreviewFieldNumber = 2;
        private bool hasIsOnPreview;
        private bool isOnPreview_ = false;
        public bool HasIsOnPreview {
          get { return hasIsOnPreview; }
        }
        public bool IsOnPreview {
          get { return isOnPreview_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _tallyTypeFieldNames;
          if (hasIsOnProgram) {
            output.WriteBool(1, field_names[1], IsOnProgram);
          }
          if (hasIsOnPreview) {
            output.WriteBool(2, field_names[0], IsOnPreview);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsOnProgram) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsOnProgram);
            }
            if (hasIsOnPreview) {
              size += pb::CodedOutputStream.ComputeBoolSize(2, IsOnPreview);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsOnProgram) hash ^= isOnProgram_.GetHashCode();
          if (hasIsOnPreview) hash ^= isOnPreview_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          tally_type other = obj as tally_type;
          if (other == null) return false;
          if (hasIsOnProgram != other.hasIsOnProgram || (hasIsOnProgram && !isOnProgram_.Equals(other.isOnProgram_))) return false;
          if (hasIsOnPreview != other.hasIsOnPreview || (hasIsOnPreview && !isOnPreview_.Equals(other.isOnPreview_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_on_program", hasIsOnProgram, isOnProgram_, writer);
          PrintField("is_on_preview", hasIsOnPreview, isOnPreview_, writer);
        }

        public static tally_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static tally_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private tally_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(tally_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<tally_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(tally_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private tally_type result;

          private tally_type PrepareBuilder() {
            if (resultIsReadOnly) {
              tally_type original = result;
              result = new tally_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override tally_type MessageBeingBuilt {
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

          public override tally_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Network.Output.configuration.Types.tally_type.DefaultInstance; }
          }

          public override tally_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is tally_type) {
              return MergeFrom((tally_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(tally_type other) {
            if (other == global::FrameWork.Data.Network.Output.configuration.Types.tally_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsOnProgram) {
              IsOnProgram = other.IsOnProgram;
            }
            if (other.HasIsOnPreview) {
              IsOnPreview = other.IsOnPreview;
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
                int field_ordinal = global::System.Array.BinarySearch(_tallyTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _tallyTypeFieldTags[field_ordinal];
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
                  result.hasIsOnProgram = input.ReadBool(ref result.isOnProgram_);
                  break;
                }
                case 16: {
                  result.hasIsOnPreview = input.ReadBool(ref result.isOnPreview_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsOnProgram {
            get { return result.hasIsOnProgram; }
          }
          public bool IsOnProgram {
            get { return result.IsOnProgram; }
            set { SetIsOnProgram(value); }
          }
          public Builder SetIsOnProgram(bool value) {
            PrepareBuilder();
            result.hasIsOnProgram = true;
            result.isOnProgram_ = value;
            return this;
          }
          public Builder ClearIsOnProgram() {
            PrepareBuilder();
            result.hasIsOnProgram = false;
            result.isOnProgram_ = false;
            return this;
          }

          public bool HasIsOnPreview {
            get { return result.hasIsOnPreview; }
          }
          public bool IsOnPreview {
            get { return result.IsOnPreview; }
            set { SetIsOnPreview(value); }
          }
          public Builder SetIsOnPreview(bool value) {
            PrepareBuilder();
            result.hasIsOnPreview = true;
            result.isOnPreview_ = value;
            return this;
          }
          public Builder ClearIsOnPreview() {
            PrepareBuilder();
            result.hasIsOnPreview = false;
            result.isOnPreview_ = false;
            return this;
          }

        }
        static tally_type() {
          object.ReferenceEquals(global::FrameWork.Data.Network.Output.NetworkOutputConfiguration.Descriptor, null);
        }
      }


    }
    #endregion

    public const int OutputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Network.Output.configuration.Types.output_type> outputs_ = new pbc::PopsicleList<global::FrameWork.Data.Network.Output.configuration.Types.output_type>();
    public scg::IList<global::FrameWork.Data.Network.Output.configuration.Types.output_type> OutputsList {
      get { return outputs_; }
    }
    public int OutputsCount {
      get { return outputs_.Count; }
    }
    public global::FrameWork.Data.Network.Output.configuration.Types.output_type GetOutputs(int index) {
      return outputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (outputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], outputs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Network.Output.configuration.Types.output_type element in OutputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Network.Output.configuration.Types.output_type i in outputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if(outputs_.Count != other.outputs_.Count) return false;
      for(int ix=0; ix < outputs_.Count; ix++)
        if(!outputs_[ix].Equals(other.outputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("outputs", outputs_, writer);
    }

    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private configuration MakeReadOnly() {
      outputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(configuration prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<configuration, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private configuration result;

      private configuration PrepareBuilder() {
        if (resultIsReadOnly) {
          configuration original = result;
          result = new configuration();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override configuration MessageBeingBuilt {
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

      public override configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.Network.Output.configuration.DefaultInstance; }
      }

      public override configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is configuration) {
          return MergeFrom((configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(configuration other) {
        if (other == global::FrameWork.Data.Network.Output.configuration.DefaultInstance) return this;
        PrepareBuilder();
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
            int field_ordinal = global::System.Array.BinarySearch(_configurationFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _configurationFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.outputs_, global::FrameWork.Data.Network.Output.configuration.Types.output_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Network.Output.configuration.Types.output_type> OutputsList {
        get { return PrepareBuilder().outputs_; }
      }
      public int OutputsCount {
        get { return result.OutputsCount; }
      }
      public global::FrameWork.Data.Network.Output.configuration.Types.output_type GetOutputs(int index) {
        return result.GetOutputs(index);
      }
      public Builder SetOutputs(int index, global::FrameWork.Data.Network.Output.configuration.Types.output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.outputs_[index] = value;
        return this;
      }
      public Builder SetOutputs(int index, global::FrameWork.Data.Network.Output.configuration.Types.output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.outputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddOutputs(global::FrameWork.Data.Network.Output.configuration.Types.output_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.outputs_.Add(value);
        return this;
      }
      public Builder AddOutputs(global::FrameWork.Data.Network.Output.configuration.Types.output_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.outputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearOutputs() {
        PrepareBuilder();
        result.outputs_.Clear();
        return this;
      }

    }
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.Network.Output.NetworkOutputConfiguration.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
