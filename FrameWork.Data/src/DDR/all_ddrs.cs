using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.DDR {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class DDRAllDdrs {
    #region Static variables
    internal static readonly object Descriptor;
    static DDRAllDdrs() {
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
  public sealed partial class all_ddrs : pb::GeneratedMessageLite<all_ddrs, all_ddrs.Builder> {
    private all_ddrs() { }
    private static readonly all_ddrs defaultInstance = new all_ddrs().MakeReadOnly();
    private static readonly string[] _allDdrsFieldNames = new string[] { "ddrs" };
    private static readonly uint[] _allDdrsFieldTags = new uint[] { 10 };
    public static all_ddrs DefaultInstance {
      get { return defaultInstance; }
    }

    public override all_ddrs DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override all_ddrs ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class ddr_type : pb::GeneratedMessageLite<ddr_type, ddr_type.Builder> {
        private ddr_type() { }
        private static readonly ddr_type defaultInstance = new ddr_type().MakeReadOnly();
        private static readonly string[] _ddrTypeFieldNames = new string[] { "presets", "selected_preset", "transition_presets" };
        private static readonly uint[] _ddrTypeFieldTags = new uint[] { 18, 8, 26 };
        public static ddr_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override ddr_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override ddr_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class preset_type : pb::GeneratedMessageLite<preset_type, preset_type.Builder> {
            private preset_type() { }
            private static readonly preset_type defaultInstance = new preset_type().MakeReadOnly();
            private static readonly string[] _presetTypeFieldNames = new string[] { "auto_play_in_transition_type", "auto_play_out_transition_type" };
            private static readonly uint[] _presetTypeFieldTags = new uint[] { 8, 16 };
            public static preset_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override preset_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override preset_type ThisMessage {
              get { return this; }
            }

            #region Nested types
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              public enum autoplay_transition_type_enum {
                Cut = 0,
                Transition = 1,
              }

            }
            #endregion

            public const int AutoPlayInTransitionTypeFieldNumber = 1;
            private bool hasAutoPlayInTransitionType;
            private global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum autoPlayInTransitionType_ = global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum.Cut;
            public bool HasAutoPlayInTransitionType {
              get { return hasAutoPlayInTransitionType; }
            }
            public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum AutoPlayInTransitionType {
              get { return autoPlayInTransitionType_; }
            }

            public const int AutoPlayOutTransitionTypeFieldNumber = 2;
            private bool hasAutoPlayOutTransitionType;
            private global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum autoPlayOutTransitionType_ = global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum.Cut;
            public bool HasAutoPlayOutTransitionType {
              get { return hasAutoPlayOutTransitionType; }
            }
            public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum AutoPlayOutTransitionType {
              get { return autoPlayOutTransitionType_; }
            }

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _presetTypeFieldNames;
              if (hasAutoPlayInTransitionType) {
                output.WriteEnum(1, field_names[0], (int) AutoPlayInTransitionType, AutoPlayInTransitionType);
              }
              if (hasAutoPlayOutTransitionType) {
                output.WriteEnum(2, field_names[1], (int) AutoPlayOutTransitionType, AutoPlayOutTransitionType);
              }
            }

            private int memoizedSerializedSize = -1;
            public override int SerializedSize {
              get {
                int size = memoizedSerializedSize;
                if (size != -1) return size;

                size = 0;
                if (hasAutoPlayInTransitionType) {
                  size += pb::CodedOutputStream.ComputeEnumSize(1, (int) AutoPlayInTransitionType);
                }
                if (hasAutoPlayOutTransitionType) {
                  size += pb::CodedOutputStream.ComputeEnumSize(2, (int) AutoPlayOutTransitionType);
                }
                memoizedSerializedSize = size;
                return size;
              }
            }

            public override int GetHashCode() {
              int hash = GetType().GetHashCode();
              if (hasAutoPlayInTransitionType) hash ^= autoPlayInTransitionType_.GetHashCode();
              if (hasAutoPlayOutTransitionType) hash ^= autoPlayOutTransitionType_.GetHashCode();
              return hash;
            }

            public override bool Equals(object obj) {
              preset_type other = obj as preset_type;
              if (other == null) return false;
              if (hasAutoPlayInTransitionType != other.hasAutoPlayInTransitionType || (hasAutoPlayInTransitionType && !autoPlayInTransitionType_.Equals(other.autoPlayInTransitionType_))) return false;
              if (hasAutoPlayOutTransitionType != other.hasAutoPlayOutTransitionType || (hasAutoPlayOutTransitionType && !autoPlayOutTransitionType_.Equals(other.autoPlayOutTransitionType_))) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
              PrintField("auto_play_in_transition_type", hasAutoPlayInTransitionType, autoPlayInTransitionType_, writer);
              PrintField("auto_play_out_transition_type", hasAutoPlayOutTransitionType, autoPlayOutTransitionType_, writer);
            }

            public static preset_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static preset_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private preset_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(preset_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<preset_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(preset_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private preset_type result;

              private preset_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  preset_type original = result;
                  result = new preset_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override preset_type MessageBeingBuilt {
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

              public override preset_type DefaultInstanceForType {
                get { return global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.DefaultInstance; }
              }

              public override preset_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is preset_type) {
                  return MergeFrom((preset_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(preset_type other) {
                if (other == global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.DefaultInstance) return this;
                PrepareBuilder();
                if (other.HasAutoPlayInTransitionType) {
                  AutoPlayInTransitionType = other.AutoPlayInTransitionType;
                }
                if (other.HasAutoPlayOutTransitionType) {
                  AutoPlayOutTransitionType = other.AutoPlayOutTransitionType;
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
                    int field_ordinal = global::System.Array.BinarySearch(_presetTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _presetTypeFieldTags[field_ordinal];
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
                      if(input.ReadEnum(ref result.autoPlayInTransitionType_, out unknown)) {
                        result.hasAutoPlayInTransitionType = true;
                      } else if(unknown is int) {
                      }
                      break;
                    }
                    case 16: {
                      object unknown;
                      if(input.ReadEnum(ref result.autoPlayOutTransitionType_, out unknown)) {
                        result.hasAutoPlayOutTransitionType = true;
                      } else if(unknown is int) {
                      }
                      break;
                    }
                  }
                }
                return this;
              }

              public bool HasAutoPlayInTransitionType {
                get { return result.hasAutoPlayInTransitionType; }
              }
              public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum AutoPlayInTransitionType {
                get { return result.AutoPlayInTransitionType; }
                set { SetAutoPlayInTransitionType(value); }
              }
              public Builder SetAutoPlayInTransitionType(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum value) {
                PrepareBuilder();
                result.hasAutoPlayInTransitionType = true;
                result.autoPlayInTransitionType_ = value;
                return this;
              }
              public Builder ClearAutoPlayInTransitionType() {
                PrepareBuilder();
                result.hasAutoPlayInTransitionType = false;
                result.autoPlayInTransitionType_ = global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum.Cut;
                return this;
              }

              public bool HasAutoPlayOutTransitionType {
                get { return result.hasAutoPlayOutTransitionType; }
              }
              public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum AutoPlayOutTransitionType {
                get { return result.AutoPlayOutTransitionType; }
                set { SetAutoPlayOutTransitionType(value); }
              }
              public Builder SetAutoPlayOutTransitionType(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum value) {
                PrepareBuilder();
                result.hasAutoPlayOutTransitionType = true;
                result.autoPlayOutTransitionType_ = value;
                return this;
              }
              public Builder ClearAutoPlayOutTransitionType() {
                PrepareBuilder();
                result.hasAutoPlayOutTransitionType = false;
                result.autoPlayOutTransitionType_ = global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types.autoplay_transition_type_enum.Cut;
                return this;
              }

            }
            static preset_type() {
              object.ReferenceEquals(global::FrameWork.Data.DDR.DDRAllDdrs.Descriptor, null);
            }
          }

        }
        #endregion

        public const int SelectedPresetFieldNumber = 1;
        private bool hasSelectedPreset;
        private int selectedPreset_ = 0;
        public bool HasSelectedPreset {
          get { return hasSelectedPreset; }
        }
        public int SelectedPreset {
          get { return selectedPreset_; }
        }

        public const int PresetsFieldNumber = 2;
        private pbc::PopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type> presets_ = new pbc::PopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type>();
        public scg::IList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type> PresetsList {
          get { return presets_; }
        }
        public int PresetsCount {
          get { return presets_.Count; }
        }
        public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type GetPresets(int index) {
          return presets_[index];
        }

        public const int TransitionPresetsFieldNumber = 3;
        private pbc::PopsicleList<string> transitionPresets_ = new pbc::PopsicleList<string>();
        public scg::IList<string> TransitionPresetsList {
          get { return transitionPresets_; }
        }
        public int TransitionPresetsCount {
          get { return transitionPresets_.Count; }
        }
        public string GetTransitionPresets(int index) {
          return transitionPresets_[index];
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _ddrTypeFieldNames;
          if (hasSelectedPreset) {
            output.WriteInt32(1, field_names[1], SelectedPreset);
          }
          if (presets_.Count > 0) {
            output.WriteMessageArray(2, field_names[0], presets_);
          }
          if (transitionPresets_.Count > 0) {
            output.WriteStringArray(3, field_names[2], transitionPresets_);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasSelectedPreset) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, SelectedPreset);
            }
            foreach (global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type element in PresetsList) {
              size += pb::CodedOutputStream.ComputeMessageSize(2, element);
            }
            {
              int dataSize = 0;
              foreach (string element in TransitionPresetsList) {
                dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
              }
              size += dataSize;
              size += 1 * transitionPresets_.Count;
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasSelectedPreset) hash ^= selectedPreset_.GetHashCode();
          foreach(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type i in presets_)
            hash ^= i.GetHashCode();
          foreach(string i in transitionPresets_)
            hash ^= i.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          ddr_type other = obj as ddr_type;
          if (other == null) return false;
          if (hasSelectedPreset != other.hasSelectedPreset || (hasSelectedPreset && !selectedPreset_.Equals(other.selectedPreset_))) return false;
          if(presets_.Count != other.presets_.Count) return false;
          for(int ix=0; ix < presets_.Count; ix++)
            if(!presets_[ix].Equals(other.presets_[ix])) return false;
          if(transitionPresets_.Count != other.transitionPresets_.Count) return false;
          for(int ix=0; ix < transitionPresets_.Count; ix++)
            if(!transitionPresets_[ix].Equals(other.transitionPresets_[ix])) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("selected_preset", hasSelectedPreset, selectedPreset_, writer);
          PrintField("presets", presets_, writer);
          PrintField("transition_presets", transitionPresets_, writer);
        }

        public static ddr_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static ddr_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private ddr_type MakeReadOnly() {
          presets_.MakeReadOnly();
          transitionPresets_.MakeReadOnly();
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(ddr_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<ddr_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(ddr_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private ddr_type result;

          private ddr_type PrepareBuilder() {
            if (resultIsReadOnly) {
              ddr_type original = result;
              result = new ddr_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override ddr_type MessageBeingBuilt {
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

          public override ddr_type DefaultInstanceForType {
            get { return global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.DefaultInstance; }
          }

          public override ddr_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is ddr_type) {
              return MergeFrom((ddr_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(ddr_type other) {
            if (other == global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasSelectedPreset) {
              SelectedPreset = other.SelectedPreset;
            }
            if (other.presets_.Count != 0) {
              result.presets_.Add(other.presets_);
            }
            if (other.transitionPresets_.Count != 0) {
              result.transitionPresets_.Add(other.transitionPresets_);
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
                int field_ordinal = global::System.Array.BinarySearch(_ddrTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _ddrTypeFieldTags[field_ordinal];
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
                  result.hasSelectedPreset = input.ReadInt32(ref result.selectedPreset_);
                  break;
                }
                case 18: {
                  input.ReadMessageArray(tag, field_name, result.presets_, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.DefaultInstance, extensionRegistry);
                  break;
                }
                case 26: {
                  input.ReadStringArray(tag, field_name, result.transitionPresets_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasSelectedPreset {
            get { return result.hasSelectedPreset; }
          }
          public int SelectedPreset {
            get { return result.SelectedPreset; }
            set { SetSelectedPreset(value); }
          }
          public Builder SetSelectedPreset(int value) {
            PrepareBuilder();
            result.hasSelectedPreset = true;
            result.selectedPreset_ = value;
            return this;
          }
          public Builder ClearSelectedPreset() {
            PrepareBuilder();
            result.hasSelectedPreset = false;
            result.selectedPreset_ = 0;
            return this;
          }

          public pbc::IPopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type> PresetsList {
            get { return PrepareBuilder().presets_; }
          }
          public int PresetsCount {
            get { return result.PresetsCount; }
          }
          public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type GetPresets(int index) {
            return result.GetPresets(index);
          }
          public Builder SetPresets(int index, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.presets_[index] = value;
            return this;
          }
          public Builder SetPresets(int index, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.presets_[index] = builderForValue.Build();
            return this;
          }
          public Builder AddPresets(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.presets_.Add(value);
            return this;
          }
          public Builder AddPresets(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            PrepareBuilder();
            result.presets_.Add(builderForValue.Build());
            return this;
          }
          public Builder ClearPresets() {
            PrepareBuilder();
            result.presets_.Clear();
            return this;
          }

          public pbc::IPopsicleList<string> TransitionPresetsList {
            get { return PrepareBuilder().transitionPresets_; }
          }
          public int TransitionPresetsCount {
            get { return result.TransitionPresetsCount; }
          }
          public string GetTransitionPresets(int index) {
            return result.GetTransitionPresets(index);
          }
          public Builder SetTransitionPresets(int index, string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.transitionPresets_[index] = value;
            return this;
          }
          public Builder AddTransitionPresets(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.transitionPresets_.Add(value);
            return this;
          }
          public Builder ClearTransitionPresets() {
            PrepareBuilder();
            result.transitionPresets_.Clear();
            return this;
          }

        }
        static ddr_type() {
          object.ReferenceEquals(global::FrameWork.Data.DDR.DDRAllDdrs.Descriptor, null);
        }
      }

    }
    #endregion

    public const int DdrsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type> ddrs_ = new pbc::PopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type>();
    public scg::IList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type> DdrsList {
      get { return ddrs_; }
    }
    public int DdrsCount {
      get { return ddrs_.Count; }
    }
    public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type GetDdrs(int index) {
      return ddrs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _allDdrsFieldNames;
      if (ddrs_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], ddrs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type element in DdrsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type i in ddrs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      all_ddrs other = obj as all_ddrs;
      if (other == null) return false;
      if(ddrs_.Count != other.ddrs_.Count) return false;
      for(int ix=0; ix < ddrs_.Count; ix++)
        if(!ddrs_[ix].Equals(other.ddrs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("ddrs", ddrs_, writer);
    }

    public static all_ddrs ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static all_ddrs ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private all_ddrs MakeReadOnly() {
      ddrs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(all_ddrs prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<all_ddrs, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(all_ddrs cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private all_ddrs result;

      private all_ddrs PrepareBuilder() {
        if (resultIsReadOnly) {
          all_ddrs original = result;
          result = new all_ddrs();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override all_ddrs MessageBeingBuilt {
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

      public override all_ddrs DefaultInstanceForType {
        get { return global::FrameWork.Data.DDR.all_ddrs.DefaultInstance; }
      }

      public override all_ddrs BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is all_ddrs) {
          return MergeFrom((all_ddrs) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(all_ddrs other) {
        if (other == global::FrameWork.Data.DDR.all_ddrs.DefaultInstance) return this;
        PrepareBuilder();
        if (other.ddrs_.Count != 0) {
          result.ddrs_.Add(other.ddrs_);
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
            int field_ordinal = global::System.Array.BinarySearch(_allDdrsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _allDdrsFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.ddrs_, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type> DdrsList {
        get { return PrepareBuilder().ddrs_; }
      }
      public int DdrsCount {
        get { return result.DdrsCount; }
      }
      public global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type GetDdrs(int index) {
        return result.GetDdrs(index);
      }
      public Builder SetDdrs(int index, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.ddrs_[index] = value;
        return this;
      }
      public Builder SetDdrs(int index, global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.ddrs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddDdrs(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.ddrs_.Add(value);
        return this;
      }
      public Builder AddDdrs(global::FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.ddrs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearDdrs() {
        PrepareBuilder();
        result.ddrs_.Clear();
        return this;
      }

    }
    static all_ddrs() {
      object.ReferenceEquals(global::FrameWork.Data.DDR.DDRAllDdrs.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
