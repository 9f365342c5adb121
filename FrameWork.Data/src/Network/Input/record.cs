using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Network.Input {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class NetworkInputRecord {
    #region Static variables
    internal static readonly object Descriptor;
    static NetworkInputRecord() {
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
  public sealed partial class @record : pb::GeneratedMessageLite<@record, @record.Builder> {
    private @record() { }
    private static readonly @record defaultInstance = new @record().MakeReadOnly();
    private static readonly string[] _recordFieldNames = new string[] { "recorders" };
    private static readonly uint[] _recordFieldTags = new uint[] { 10 };
    public static @record DefaultInstance {
      get { return defaultInstance; }
    }

    public override @record DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override @record ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class recorder_type : pb::GeneratedMessageLite<recorder_type, recorder_type.Builder> {
        private recorder_type() { }
        private static readonly recorder_type defaultInstance = new recorder_type().MakeReadOnly();
        private static readonly string[] _recorderTypeFieldNames = new string[] { "ndi_video_4cc" };
        private static readonly uint[] _recorderTypeFieldTags = new uint[] { 8 };
        public static recorder_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override recorder_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override recorder_type ThisMessage {
          get { return this; }
        }

        public const int NdiVideo4ccFieldNumber = 1;
        private bool hasNdiVideo4cc;
        private uint ndiVideo4cc_ = 0;
        public bool HasNdiVideo4cc {
          get { return hasNdiVideo4cc; }
        }
        public uint NdiVideo4cc {
          get { return ndiVideo4cc_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _recorderTypeFieldNames;
          if (hasNdiVideo4cc) {
            output.WriteUInt32(1, field_names[0], NdiVideo4cc);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasNdiVideo4cc) {
              size += pb::CodedOutputStream.ComputeUInt32Size(1, NdiVideo4cc);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasNdiVideo4cc) hash ^= ndiVideo4cc_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          recorder_type other = obj as recorder_type;
          if (other == null) return false;
          if (hasNdiVideo4cc != other.hasNdiVideo4cc || (hasNdiVideo4cc && !ndiVideo4cc_.Equals(other.ndiVideo4cc_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("ndi_video_4cc", hasNdiVideo4cc, ndiVideo4cc_, writer);
        }

        public static recorder_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static recorder_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private recorder_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(recorder_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<recorder_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(recorder_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private recorder_type result;

          private recorder_type PrepareBuilder() {
            if (resultIsReadOnly) {
              recorder_type original = result;
              result = new recorder_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override recorder_type MessageBeingBuilt {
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

          public override recorder_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Network.Input.@record.Types.recorder_type.DefaultInstance; }
          }

          public override recorder_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is recorder_type) {
              return MergeFrom((recorder_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(recorder_type other) {
            if (other == global::FrameWork.Data.Network.Input.@record.Types.recorder_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasNdiVideo4cc) {
              NdiVideo4cc = other.NdiVideo4cc;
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
                int field_ordinal = global::System.Array.BinarySearch(_recorderTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _recorderTypeFieldTags[field_ordinal];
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
                  result.hasNdiVideo4cc = input.ReadUInt32(ref result.ndiVideo4cc_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasNdiVideo4cc {
            get { return result.hasNdiVideo4cc; }
          }
          public uint NdiVideo4cc {
            get { return result.NdiVideo4cc; }
            set { SetNdiVideo4cc(value); }
          }
          public Builder SetNdiVideo4cc(uint value) {
            PrepareBuilder();
            result.hasNdiVideo4cc = true;
            result.ndiVideo4cc_ = value;
            return this;
          }
          public Builder ClearNdiVideo4cc() {
            PrepareBuilder();
            result.hasNdiVideo4cc = false;
            result.ndiVideo4cc_ = 0;
            return this;
          }

        }
        static recorder_type() {
          object.ReferenceEquals(global::FrameWork.Data.Network.Input.NetworkInputRecord.Descriptor, null);
        }
      }

    }
    #endregion

    public const int RecordersFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Network.Input.@record.Types.recorder_type> recorders_ = new pbc::PopsicleList<global::FrameWork.Data.Network.Input.@record.Types.recorder_type>();
    public scg::IList<global::FrameWork.Data.Network.Input.@record.Types.recorder_type> RecordersList {
      get { return recorders_; }
    }
    public int RecordersCount {
      get { return recorders_.Count; }
    }
    public global::FrameWork.Data.Network.Input.@record.Types.recorder_type GetRecorders(int index) {
      return recorders_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _recordFieldNames;
      if (recorders_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], recorders_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Network.Input.@record.Types.recorder_type element in RecordersList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Network.Input.@record.Types.recorder_type i in recorders_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      @record other = obj as @record;
      if (other == null) return false;
      if(recorders_.Count != other.recorders_.Count) return false;
      for(int ix=0; ix < recorders_.Count; ix++)
        if(!recorders_[ix].Equals(other.recorders_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("recorders", recorders_, writer);
    }

    public static @record ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static @record ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private @record MakeReadOnly() {
      recorders_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(@record prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<@record, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(@record cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private @record result;

      private @record PrepareBuilder() {
        if (resultIsReadOnly) {
          @record original = result;
          result = new @record();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override @record MessageBeingBuilt {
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

      public override @record DefaultInstanceForType {
        get { return global::FrameWork.Data.Network.Input.@record.DefaultInstance; }
      }

      public override @record BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is @record) {
          return MergeFrom((@record) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(@record other) {
        if (other == global::FrameWork.Data.Network.Input.@record.DefaultInstance) return this;
        PrepareBuilder();
        if (other.recorders_.Count != 0) {
          result.recorders_.Add(other.recorders_);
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
            int field_ordinal = global::System.Array.BinarySearch(_recordFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _recordFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.recorders_, global::FrameWork.Data.Network.Input.@record.Types.recorder_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Network.Input.@record.Types.recorder_type> RecordersList {
        get { return PrepareBuilder().recorders_; }
      }
      public int RecordersCount {
        get { return result.RecordersCount; }
      }
      public global::FrameWork.Data.Network.Input.@record.Types.recorder_type GetRecorders(int index) {
        return result.GetRecorders(index);
      }
      public Builder SetRecorders(int index, global::FrameWork.Data.Network.Input.@record.Types.recorder_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.recorders_[index] = value;
        return this;
      }
      public Builder SetRecorders(int index, global::FrameWork.Data.Network.Input.@record.Types.recorder_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.recorders_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddRecorders(global::FrameWork.Data.Network.Input.@record.Types.recorder_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.recorders_.Add(value);
        return this;
      }
      public Builder AddRecorders(global::FrameWork.Data.Network.Input.@record.Types.recorder_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.recorders_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearRecorders() {
        PrepareBuilder();
        result.recorders_.Clear();
        return this;
      }

    }
    static @record() {
      object.ReferenceEquals(global::FrameWork.Data.Network.Input.NetworkInputRecord.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
