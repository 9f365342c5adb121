using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Switcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class SwitcherInputPriority {
    #region Static variables
    internal static readonly object Descriptor;
    static SwitcherInputPriority() {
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
  public sealed partial class input_priority : pb::GeneratedMessageLite<input_priority, input_priority.Builder> {
    private input_priority() { }
    private static readonly input_priority defaultInstance = new input_priority().MakeReadOnly();
    private static readonly string[] _inputPriorityFieldNames = new string[] { "inputs" };
    private static readonly uint[] _inputPriorityFieldTags = new uint[] { 10 };
    public static input_priority DefaultInstance {
      get { return defaultInstance; }
    }

    public override input_priority DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override input_priority ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class input_type : pb::GeneratedMessageLite<input_type, input_type.Builder> {
        private input_type() { }
        private static readonly input_type defaultInstance = new input_type().MakeReadOnly();
        private static readonly string[] _inputTypeFieldNames = new string[] { "display_ref_count", "force_low_bandwidth" };
        private static readonly uint[] _inputTypeFieldTags = new uint[] { 8, 16 };
        public static input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override input_type ThisMessage {
          get { return this; }
        }

        public const int DisplayRefCountFieldNumber = 1;
        private bool hasDisplayRefCount;
        private int displayRefCount_ = 0;
        public bool HasDisplayRefCount {
          get { return hasDisplayRefCount; }
        }
        public int DisplayRefCount {
          get { return displayRefCount_; }
        }

        public const int ForceLowBandwidthFieldNumber = 2;
        private bool hasForceLowBandwidth;
        private bool forceLowBandwidth_ = false;
        public bool HasForceLowBandwidth {
          get { return hasForceLowBandwidth; }
        }
        public bool ForceLowBandwidth {
          get { return forceLowBandwidth_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _inputTypeFieldNames;
          if (hasDisplayRefCount) {
            output.WriteInt32(1, field_names[0], DisplayRefCount);
          }
          if (hasForceLowBandwidth) {
            output.WriteBool(2, field_names[1], ForceLowBandwidth);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasDisplayRefCount) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, DisplayRefCount);
            }
            if (hasForceLowBandwidth) {
              size += pb::CodedOutputStream.ComputeBoolSize(2, ForceLowBandwidth);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasDisplayRefCount) hash ^= displayRefCount_.GetHashCode();
          if (hasForceLowBandwidth) hash ^= forceLowBandwidth_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          input_type other = obj as input_type;
          if (other == null) return false;
          if (hasDisplayRefCount != other.hasDisplayRefCount || (hasDisplayRefCount && !displayRefCount_.Equals(other.displayRefCount_))) return false;
          if (hasForceLowBandwidth != other.hasForceLowBandwidth || (hasForceLowBandwidth && !forceLowBandwidth_.Equals(other.forceLowBandwidth_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("display_ref_count", hasDisplayRefCount, displayRefCount_, writer);
          PrintField("force_low_bandwidth", hasForceLowBandwidth, forceLowBandwidth_, writer);
        }

        public static input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private input_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private input_type result;

          private input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              input_type original = result;
              result = new input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override input_type MessageBeingBuilt {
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

          public override input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.input_priority.Types.input_type.DefaultInstance; }
          }

          public override input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is input_type) {
              return MergeFrom((input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(input_type other) {
            if (other == global::FrameWork.Data.Switcher.input_priority.Types.input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasDisplayRefCount) {
              DisplayRefCount = other.DisplayRefCount;
            }
            if (other.HasForceLowBandwidth) {
              ForceLowBandwidth = other.ForceLowBandwidth;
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
                int field_ordinal = global::System.Array.BinarySearch(_inputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _inputTypeFieldTags[field_ordinal];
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
                  result.hasDisplayRefCount = input.ReadInt32(ref result.displayRefCount_);
                  break;
                }
                case 16: {
                  result.hasForceLowBandwidth = input.ReadBool(ref result.forceLowBandwidth_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasDisplayRefCount {
            get { return result.hasDisplayRefCount; }
          }
          public int DisplayRefCount {
            get { return result.DisplayRefCount; }
            set { SetDisplayRefCount(value); }
          }
          public Builder SetDisplayRefCount(int value) {
            PrepareBuilder();
            result.hasDisplayRefCount = true;
            result.displayRefCount_ = value;
            return this;
          }
          public Builder ClearDisplayRefCount() {
            PrepareBuilder();
            result.hasDisplayRefCount = false;
            result.displayRefCount_ = 0;
            return this;
          }

          public bool HasForceLowBandwidth {
            get { return result.hasForceLowBandwidth; }
          }
          public bool ForceLowBandwidth {
            get { return result.ForceLowBandwidth; }
            set { SetForceLowBandwidth(value); }
          }
          public Builder SetForceLowBandwidth(bool value) {
            PrepareBuilder();
            result.hasForceLowBandwidth = true;
            result.forceLowBandwidth_ = value;
            return this;
          }
          public Builder ClearForceLowBandwidth() {
            PrepareBuilder();
            result.hasForceLowBandwidth = false;
            result.forceLowBandwidth_ = false;
            return this;
          }

        }
        static input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputPriority.Descriptor, null);
        }
      }

    }
    #endregion

    public const int InputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.input_priority.Types.input_type> inputs_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.input_priority.Types.input_type>();
    public scg::IList<global::FrameWork.Data.Switcher.input_priority.Types.input_type> InputsList {
      get { return inputs_; }
    }
    public int InputsCount {
      get { return inputs_.Count; }
    }
    public global::FrameWork.Data.Switcher.input_priority.Types.input_type GetInputs(int index) {
      return inputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _inputPriorityFieldNames;
      if (inputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], inputs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Switcher.input_priority.Types.input_type element in InputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Switcher.input_priority.Types.input_type i in inputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      input_priority other = obj as input_priority;
      if (other == null) return false;
      if(inputs_.Count != other.inputs_.Count) return false;
      for(int ix=0; ix < inputs_.Count; ix++)
        if(!inputs_[ix].Equals(other.inputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("inputs", inputs_, writer);
    }

    public static input_priority ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static input_priority ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private input_priority MakeReadOnly() {
      inputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(input_priority prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<input_priority, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(input_priority cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private input_priority result;

      private input_priority PrepareBuilder() {
        if (resultIsReadOnly) {
          input_priority original = result;
          result = new input_priority();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override input_priority MessageBeingBuilt {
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

      public override input_priority DefaultInstanceForType {
        get { return global::FrameWork.Data.Switcher.input_priority.DefaultInstance; }
      }

      public override input_priority BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is input_priority) {
          return MergeFrom((input_priority) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(input_priority other) {
        if (other == global::FrameWork.Data.Switcher.input_priority.DefaultInstance) return this;
        PrepareBuilder();
        if (other.inputs_.Count != 0) {
          result.inputs_.Add(other.inputs_);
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
            int field_ordinal = global::System.Array.BinarySearch(_inputPriorityFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _inputPriorityFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.inputs_, global::FrameWork.Data.Switcher.input_priority.Types.input_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.input_priority.Types.input_type> InputsList {
        get { return PrepareBuilder().inputs_; }
      }
      public int InputsCount {
        get { return result.InputsCount; }
      }
      public global::FrameWork.Data.Switcher.input_priority.Types.input_type GetInputs(int index) {
        return result.GetInputs(index);
      }
      public Builder SetInputs(int index, global::FrameWork.Data.Switcher.input_priority.Types.input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.inputs_[index] = value;
        return this;
      }
      public Builder SetInputs(int index, global::FrameWork.Data.Switcher.input_priority.Types.input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.inputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddInputs(global::FrameWork.Data.Switcher.input_priority.Types.input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.inputs_.Add(value);
        return this;
      }
      public Builder AddInputs(global::FrameWork.Data.Switcher.input_priority.Types.input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.inputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearInputs() {
        PrepareBuilder();
        result.inputs_.Clear();
        return this;
      }

    }
    static input_priority() {
      object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputPriority.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
