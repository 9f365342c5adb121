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
        private static readonly string[] _videoInputTypeFieldNames = new string[] {  };
        private static readonly uint[] _videoInputTypeFieldTags = new uint[] {  };
        public static video_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override video_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override video_input_type ThisMessage {
          get { return this; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _videoInputTypeFieldNames;
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          video_input_type other = obj as video_input_type;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
        }

        public static video_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static video_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private video_input_type MakeReadOnly() {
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
              }
            }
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
        private static readonly string[] _audioInputTypeFieldNames = new string[] {  };
        private static readonly uint[] _audioInputTypeFieldTags = new uint[] {  };
        public static audio_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override audio_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override audio_input_type ThisMessage {
          get { return this; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _audioInputTypeFieldNames;
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          audio_input_type other = obj as audio_input_type;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
        }

        public static audio_input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static audio_input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private audio_input_type MakeReadOnly() {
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
              }
            }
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
      public Builder AddRangeVideoInputs(scg::IEnumerable<global::FrameWork.Data.Ext.Input.input_settings.Types.video_input_type> values) {
        PrepareBuilder();
        result.videoInputs_.Add(values);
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
      public Builder AddRangeAudioInputs(scg::IEnumerable<global::FrameWork.Data.Ext.Input.input_settings.Types.audio_input_type> values) {
        PrepareBuilder();
        result.audioInputs_.Add(values);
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
