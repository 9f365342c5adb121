using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Switcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class SwitcherPlaybackSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static SwitcherPlaybackSettings() {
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
  public sealed partial class playback_settings : pb::GeneratedMessageLite<playback_settings, playback_settings.Builder> {
    private playback_settings() { }
    private static readonly playback_settings defaultInstance = new playback_settings().MakeReadOnly();
    private static readonly string[] _playbackSettingsFieldNames = new string[] { "physical_inputs" };
    private static readonly uint[] _playbackSettingsFieldTags = new uint[] { 10 };
    public static playback_settings DefaultInstance {
      get { return defaultInstance; }
    }

    public override playback_settings DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override playback_settings ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class physical_input_type : pb::GeneratedMessageLite<physical_input_type, physical_input_type.Builder> {
        private physical_input_type() { }
        private static readonly physical_input_type defaultInstance = new physical_input_type().MakeReadOnly();
        private static readonly string[] _physicalInputTypeFieldNames = new string[] { "frame_rate", "is_playing", "out_point", "rehearse", "speed" };
        private static readonly uint[] _physicalInputTypeFieldTags = new uint[] { 41, 8, 33, 24, 21 };
        public static physical_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override physical_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override physical_input_type ThisMessage {
          get { return this; }
        }

        public const int IsPlayingFieldNumber = 1;
        private bool hasIsPlaying;
        private bool isPlaying_ = false;
        public bool HasIsPlaying {
          get { return hasIsPlaying; }
        }
        public bool IsPlaying {
          get { return isPlaying_; }
        }

        public const int SpeedFieldNumber = 2;
        private bool hasSpeed;
        private float speed_ = 0F;
        public bool HasSpeed {
          get { return hasSpeed; }
        }
        public float Speed {
          get { return speed_; }
        }

        public const int RehearseFieldNumber = 3;
        private bool hasRehearse;
        private bool rehearse_ = false;
        public bool HasRehearse {
          get { return hasRehearse; }
        }
        public bool Rehearse {
          get { return rehearse_; }
        }

        public const int OutPointFieldNumber = 4;
        private bool hasOutPoint;
        private double outPoint_ = 0D;
        public bool HasOutPoint {
          get { return hasOutPoint; }
        }
        public double OutPoint {
          get { return outPoint_; }
        }

        public const int FrameRateFieldNumber = 5;
        private bool hasFrameRate;
        private double frameRate_ = 0D;
        public bool HasFrameRate {
          get { return hasFrameRate; }
        }
        public double FrameRate {
          get { return frameRate_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _physicalInputTypeFieldNames;
          if (hasIsPlaying) {
            output.WriteBool(1, field_names[1], IsPlaying);
          }
          if (hasSpeed) {
            output.WriteFloat(2, field_names[4], Speed);
          }
          if (hasRehearse) {
            output.WriteBool(3, field_names[3], Rehearse);
          }
          if (hasOutPoint) {
            output.WriteDouble(4, field_names[2], OutPoint);
          }
          if (hasFrameRate) {
            output.WriteDouble(5, field_names[0], FrameRate);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasIsPlaying) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, IsPlaying);
            }
            if (hasSpeed) {
              size += pb::CodedOutputStream.ComputeFloatSize(2, Speed);
            }
            if (hasRehearse) {
              size += pb::CodedOutputStream.ComputeBoolSize(3, Rehearse);
            }
            if (hasOutPoint) {
              size += pb::CodedOutputStream.ComputeDoubleSize(4, OutPoint);
            }
            if (hasFrameRate) {
              size += pb::CodedOutputStream.ComputeDoubleSize(5, FrameRate);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasIsPlaying) hash ^= isPlaying_.GetHashCode();
          if (hasSpeed) hash ^= speed_.GetHashCode();
          if (hasRehearse) hash ^= rehearse_.GetHashCode();
          if (hasOutPoint) hash ^= outPoint_.GetHashCode();
          if (hasFrameRate) hash ^= frameRate_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          physical_input_type other = obj as physical_input_type;
          if (other == null) return false;
          if (hasIsPlaying != other.hasIsPlaying || (hasIsPlaying && !isPlaying_.Equals(other.isPlaying_))) return false;
          if (hasSpeed != other.hasSpeed || (hasSpeed && !speed_.Equals(other.speed_))) return false;
          if (hasRehearse != other.hasRehearse || (hasRehearse && !rehearse_.Equals(other.rehearse_))) return false;
          if (hasOutPoint != other.hasOutPoint || (hasOutPoint && !outPoint_.Equals(other.outPoint_))) return false;
          if (hasFrameRate != other.hasFrameRate || (hasFrameRate && !frameRate_.Equals(other.frameRate_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("is_playing", hasIsPlaying, isPlaying_, writer);
          PrintField("speed", hasSpeed, speed_, writer);
          PrintField("rehearse", hasRehearse, rehearse_, writer);
          PrintField("out_point", hasOutPoint, outPoint_, writer);
          PrintField("frame_rate", hasFrameRate, frameRate_, writer);
        }

        public static physical_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static physical_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private physical_input_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(physical_input_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<physical_input_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(physical_input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private physical_input_type result;

          private physical_input_type PrepareBuilder() {
            if (resultIsReadOnly) {
              physical_input_type original = result;
              result = new physical_input_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override physical_input_type MessageBeingBuilt {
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

          public override physical_input_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type.DefaultInstance; }
          }

          public override physical_input_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is physical_input_type) {
              return MergeFrom((physical_input_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(physical_input_type other) {
            if (other == global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasIsPlaying) {
              IsPlaying = other.IsPlaying;
            }
            if (other.HasSpeed) {
              Speed = other.Speed;
            }
            if (other.HasRehearse) {
              Rehearse = other.Rehearse;
            }
            if (other.HasOutPoint) {
              OutPoint = other.OutPoint;
            }
            if (other.HasFrameRate) {
              FrameRate = other.FrameRate;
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
                int field_ordinal = global::System.Array.BinarySearch(_physicalInputTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _physicalInputTypeFieldTags[field_ordinal];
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
                  result.hasIsPlaying = input.ReadBool(ref result.isPlaying_);
                  break;
                }
                case 21: {
                  result.hasSpeed = input.ReadFloat(ref result.speed_);
                  break;
                }
                case 24: {
                  result.hasRehearse = input.ReadBool(ref result.rehearse_);
                  break;
                }
                case 33: {
                  result.hasOutPoint = input.ReadDouble(ref result.outPoint_);
                  break;
                }
                case 41: {
                  result.hasFrameRate = input.ReadDouble(ref result.frameRate_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasIsPlaying {
            get { return result.hasIsPlaying; }
          }
          public bool IsPlaying {
            get { return result.IsPlaying; }
            set { SetIsPlaying(value); }
          }
          public Builder SetIsPlaying(bool value) {
            PrepareBuilder();
            result.hasIsPlaying = true;
            result.isPlaying_ = value;
            return this;
          }
          public Builder ClearIsPlaying() {
            PrepareBuilder();
            result.hasIsPlaying = false;
            result.isPlaying_ = false;
            return this;
          }

          public bool HasSpeed {
            get { return result.hasSpeed; }
          }
          public float Speed {
            get { return result.Speed; }
            set { SetSpeed(value); }
          }
          public Builder SetSpeed(float value) {
            PrepareBuilder();
            result.hasSpeed = true;
            result.speed_ = value;
            return this;
          }
          public Builder ClearSpeed() {
            PrepareBuilder();
            result.hasSpeed = false;
            result.speed_ = 0F;
            return this;
          }

          public bool HasRehearse {
            get { return result.hasRehearse; }
          }
          public bool Rehearse {
            get { return result.Rehearse; }
            set { SetRehearse(value); }
          }
          public Builder SetRehearse(bool value) {
            PrepareBuilder();
            result.hasRehearse = true;
            result.rehearse_ = value;
            return this;
          }
          public Builder ClearRehearse() {
            PrepareBuilder();
            result.hasRehearse = false;
            result.rehearse_ = false;
            return this;
          }

          public bool HasOutPoint {
            get { return result.hasOutPoint; }
          }
          public double OutPoint {
            get { return result.OutPoint; }
            set { SetOutPoint(value); }
          }
          public Builder SetOutPoint(double value) {
            PrepareBuilder();
            result.hasOutPoint = true;
            result.outPoint_ = value;
            return this;
          }
          public Builder ClearOutPoint() {
            PrepareBuilder();
            result.hasOutPoint = false;
            result.outPoint_ = 0D;
            return this;
          }

          public bool HasFrameRate {
            get { return result.hasFrameRate; }
          }
          public double FrameRate {
            get { return result.FrameRate; }
            set { SetFrameRate(value); }
          }
          public Builder SetFrameRate(double value) {
            PrepareBuilder();
            result.hasFrameRate = true;
            result.frameRate_ = value;
            return this;
          }
          public Builder ClearFrameRate() {
            PrepareBuilder();
            result.hasFrameRate = false;
            result.frameRate_ = 0D;
            return this;
          }

        }
        static physical_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherPlaybackSettings.Descriptor, null);
        }
      }

    }
    #endregion

    public const int PhysicalInputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type> physicalInputs_ = new pbc::PopsicleList<global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type>();
    public scg::IList<global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type> PhysicalInputsList {
      get { return physicalInputs_; }
    }
    public int PhysicalInputsCount {
      get { return physicalInputs_.Count; }
    }
    public global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type GetPhysicalInputs(int index) {
      return physicalInputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _playbackSettingsFieldNames;
      if (physicalInputs_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], physicalInputs_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type element in PhysicalInputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type i in physicalInputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      playback_settings other = obj as playback_settings;
      if (other == null) return false;
      if(physicalInputs_.Count != other.physicalInputs_.Count) return false;
      for(int ix=0; ix < physicalInputs_.Count; ix++)
        if(!physicalInputs_[ix].Equals(other.physicalInputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("physical_inputs", physicalInputs_, writer);
    }

    public static playback_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static playback_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private playback_settings MakeReadOnly() {
      physicalInputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(playback_settings prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<playback_settings, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(playback_settings cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private playback_settings result;

      private playback_settings PrepareBuilder() {
        if (resultIsReadOnly) {
          playback_settings original = result;
          result = new playback_settings();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override playback_settings MessageBeingBuilt {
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

      public override playback_settings DefaultInstanceForType {
        get { return global::FrameWork.Data.Switcher.playback_settings.DefaultInstance; }
      }

      public override playback_settings BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is playback_settings) {
          return MergeFrom((playback_settings) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(playback_settings other) {
        if (other == global::FrameWork.Data.Switcher.playback_settings.DefaultInstance) return this;
        PrepareBuilder();
        if (other.physicalInputs_.Count != 0) {
          result.physicalInputs_.Add(other.physicalInputs_);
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
            int field_ordinal = global::System.Array.BinarySearch(_playbackSettingsFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _playbackSettingsFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.physicalInputs_, global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type> PhysicalInputsList {
        get { return PrepareBuilder().physicalInputs_; }
      }
      public int PhysicalInputsCount {
        get { return result.PhysicalInputsCount; }
      }
      public global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type GetPhysicalInputs(int index) {
        return result.GetPhysicalInputs(index);
      }
      public Builder SetPhysicalInputs(int index, global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.physicalInputs_[index] = value;
        return this;
      }
      public Builder SetPhysicalInputs(int index, global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.physicalInputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddPhysicalInputs(global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.physicalInputs_.Add(value);
        return this;
      }
      public Builder AddPhysicalInputs(global::FrameWork.Data.Switcher.playback_settings.Types.physical_input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.physicalInputs_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearPhysicalInputs() {
        PrepareBuilder();
        result.physicalInputs_.Clear();
        return this;
      }

    }
    static playback_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherPlaybackSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
