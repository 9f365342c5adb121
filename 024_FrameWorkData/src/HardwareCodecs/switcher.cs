using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.HardwareCodecs {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class HardwareCodecsSwitcher {
    #region Static variables
    internal static readonly object Descriptor;
    static HardwareCodecsSwitcher() {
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
  public sealed partial class switcher : pb::GeneratedMessageLite<switcher, switcher.Builder> {
    private switcher() { }
    private static readonly switcher defaultInstance = new switcher().MakeReadOnly();
    private static readonly string[] _switcherFieldNames = new string[] {  };
    private static readonly uint[] _switcherFieldTags = new uint[] {  };
    public static switcher DefaultInstance {
      get { return defaultInstance; }
    }

    public override switcher DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override switcher ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class @record : pb::GeneratedMessageLite<@record, @record.Builder> {
        private @record() { }
        private static readonly @record defaultInstance = new @record().MakeReadOnly();
        private static readonly string[] _recordFieldNames = new string[] {  };
        private static readonly uint[] _recordFieldTags = new uint[] {  };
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
          public sealed partial class settings : pb::GeneratedMessageLite<settings, settings.Builder> {
            private settings() { }
            private static readonly settings defaultInstance = new settings().MakeReadOnly();
            private static readonly string[] _settingsFieldNames = new string[] {  };
            private static readonly uint[] _settingsFieldTags = new uint[] {  };
            public static settings DefaultInstance {
              get { return defaultInstance; }
            }

            public override settings DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override settings ThisMessage {
              get { return this; }
            }

            #region Nested types
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
              public sealed partial class output_type : pb::GeneratedMessageLite<output_type, output_type.Builder> {
                private output_type() { }
                private static readonly output_type defaultInstance = new output_type().MakeReadOnly();
                private static readonly string[] _outputTypeFieldNames = new string[] {  };
                private static readonly uint[] _outputTypeFieldTags = new uint[] {  };
                public static output_type DefaultInstance {
                  get { return defaultInstance; }
                }

                public override output_type DefaultInstanceForType {
                  get { return DefaultInstance; }
                }

                protected override output_type ThisMessage {
                  get { return this; }
                }

                #region Nested types
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public static partial class Types {
                  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                  public sealed partial class muxer_type : pb::GeneratedMessageLite<muxer_type, muxer_type.Builder> {
                    private muxer_type() { }
                    private static readonly muxer_type defaultInstance = new muxer_type().MakeReadOnly();
                    private static readonly string[] _muxerTypeFieldNames = new string[] {  };
                    private static readonly uint[] _muxerTypeFieldTags = new uint[] {  };
                    public static muxer_type DefaultInstance {
                      get { return defaultInstance; }
                    }

                    public override muxer_type DefaultInstanceForType {
                      get { return DefaultInstance; }
                    }

                    protected override muxer_type ThisMessage {
                      get { return this; }
                    }

                    #region Nested types
                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public static partial class Types {
                      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                      public sealed partial class status_type : pb::GeneratedMessageLite<status_type, status_type.Builder> {
                        private status_type() { }
                        private static readonly status_type defaultInstance = new status_type().MakeReadOnly();
                        private static readonly string[] _statusTypeFieldNames = new string[] { "state" };
                        private static readonly uint[] _statusTypeFieldTags = new uint[] { 8 };
                        public static status_type DefaultInstance {
                          get { return defaultInstance; }
                        }

                        public override status_type DefaultInstanceForType {
                          get { return DefaultInstance; }
                        }

                        protected override status_type ThisMessage {
                          get { return this; }
                        }

                        #region Nested types
                        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                        public static partial class Types {
                          public enum e_codec_status {
                            codec_disabled = 0,
                            codec_starting = 1,
                            codec_running = 2,
                            RUNNING = 2,
                          }

                        }
                        #endregion

                        public const int StateFieldNumber = 1;
                        private bool hasState;
                        private global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status state_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status.codec_disabled;
                        public bool HasState {
                          get { return hasState; }
                        }
                        public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status State {
                          get { return state_; }
                        }

                        public override bool IsInitialized {
                          get {
                            return true;
                          }
                        }

                        public override void WriteTo(pb::ICodedOutputStream output) {
                          int size = SerializedSize;
                          string[] field_names = _statusTypeFieldNames;
                          if (hasState) {
                            output.WriteEnum(1, field_names[0], (int) State, State);
                          }
                        }

                        private int memoizedSerializedSize = -1;
                        public override int SerializedSize {
                          get {
                            int size = memoizedSerializedSize;
                            if (size != -1) return size;

                            size = 0;
                            if (hasState) {
                              size += pb::CodedOutputStream.ComputeEnumSize(1, (int) State);
                            }
                            memoizedSerializedSize = size;
                            return size;
                          }
                        }

                        public override int GetHashCode() {
                          int hash = GetType().GetHashCode();
                          if (hasState) hash ^= state_.GetHashCode();
                          return hash;
                        }

                        public override bool Equals(object obj) {
                          status_type other = obj as status_type;
                          if (other == null) return false;
                          if (hasState != other.hasState || (hasState && !state_.Equals(other.state_))) return false;
                          return true;
                        }

                        public override void PrintTo(global::System.IO.TextWriter writer) {
                          PrintField("state", hasState, state_, writer);
                        }

                        public static status_type ParseFrom(pb::ByteString data) {
                          return CreateBuilder().MergeFrom(data).BuildParsed();
                        }
                        public static status_type ParseFrom(byte[] data) {
                          return CreateBuilder().MergeFrom(data).BuildParsed();
                        }

                        private status_type MakeReadOnly() {
                          return this;
                        }

                        public static Builder CreateBuilder() { return new Builder(); }
                        public override Builder ToBuilder() { return CreateBuilder(this); }
                        public override Builder CreateBuilderForType() { return new Builder(); }
                        public static Builder CreateBuilder(status_type prototype) {
                          return new Builder(prototype);
                        }

                        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                        public sealed partial class Builder : pb::GeneratedBuilderLite<status_type, Builder> {
                          protected override Builder ThisBuilder {
                            get { return this; }
                          }
                          public Builder() {
                            result = DefaultInstance;
                            resultIsReadOnly = true;
                          }
                          internal Builder(status_type cloneFrom) {
                            result = cloneFrom;
                            resultIsReadOnly = true;
                          }

                          private bool resultIsReadOnly;
                          private status_type result;

                          private status_type PrepareBuilder() {
                            if (resultIsReadOnly) {
                              status_type original = result;
                              result = new status_type();
                              resultIsReadOnly = false;
                              MergeFrom(original);
                            }
                            return result;
                          }

                          public override bool IsInitialized {
                            get { return result.IsInitialized; }
                          }

                          protected override status_type MessageBeingBuilt {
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

                          public override status_type DefaultInstanceForType {
                            get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance; }
                          }

                          public override status_type BuildPartial() {
                            if (resultIsReadOnly) {
                              return result;
                            }
                            resultIsReadOnly = true;
                            return result.MakeReadOnly();
                          }

                          public override Builder MergeFrom(pb::IMessageLite other) {
                            if (other is status_type) {
                              return MergeFrom((status_type) other);
                            } else {
                              base.MergeFrom(other);
                              return this;
                            }
                          }

                          public override Builder MergeFrom(status_type other) {
                            if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.DefaultInstance) return this;
                            PrepareBuilder();
                            if (other.HasState) {
                              State = other.State;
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
                                int field_ordinal = global::System.Array.BinarySearch(_statusTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                                if(field_ordinal >= 0)
                                  tag = _statusTypeFieldTags[field_ordinal];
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
                                  if(input.ReadEnum(ref result.state_, out unknown)) {
                                    result.hasState = true;
                                  } else if(unknown is int) {
                                  }
                                  break;
                                }
                              }
                            }
                            return this;
                          }

                          public bool HasState {
                            get { return result.hasState; }
                          }
                          public global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status State {
                            get { return result.State; }
                            set { SetState(value); }
                          }
                          public Builder SetState(global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status value) {
                            PrepareBuilder();
                            result.hasState = true;
                            result.state_ = value;
                            return this;
                          }
                          public Builder ClearState() {
                            PrepareBuilder();
                            result.hasState = false;
                            result.state_ = global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status.codec_disabled;
                            return this;
                          }

                        }
                        static status_type() {
                          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                        }
                      }

                    }
                    #endregion

                    public override bool IsInitialized {
                      get {
                        return true;
                      }
                    }

                    public override void WriteTo(pb::ICodedOutputStream output) {
                      int size = SerializedSize;
                      string[] field_names = _muxerTypeFieldNames;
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
                      muxer_type other = obj as muxer_type;
                      if (other == null) return false;
                      return true;
                    }

                    public override void PrintTo(global::System.IO.TextWriter writer) {
                    }

                    public static muxer_type ParseFrom(pb::ByteString data) {
                      return CreateBuilder().MergeFrom(data).BuildParsed();
                    }
                    public static muxer_type ParseFrom(byte[] data) {
                      return CreateBuilder().MergeFrom(data).BuildParsed();
                    }

                    private muxer_type MakeReadOnly() {
                      return this;
                    }

                    public static Builder CreateBuilder() { return new Builder(); }
                    public override Builder ToBuilder() { return CreateBuilder(this); }
                    public override Builder CreateBuilderForType() { return new Builder(); }
                    public static Builder CreateBuilder(muxer_type prototype) {
                      return new Builder(prototype);
                    }

                    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                    public sealed partial class Builder : pb::GeneratedBuilderLite<muxer_type, Builder> {
                      protected override Builder ThisBuilder {
                        get { return this; }
                      }
                      public Builder() {
                        result = DefaultInstance;
                        resultIsReadOnly = true;
                      }
                      internal Builder(muxer_type cloneFrom) {
                        result = cloneFrom;
                        resultIsReadOnly = true;
                      }

                      private bool resultIsReadOnly;
                      private muxer_type result;

                      private muxer_type PrepareBuilder() {
                        if (resultIsReadOnly) {
                          muxer_type original = result;
                          result = new muxer_type();
                          resultIsReadOnly = false;
                          MergeFrom(original);
                        }
                        return result;
                      }

                      public override bool IsInitialized {
                        get { return result.IsInitialized; }
                      }

                      protected override muxer_type MessageBeingBuilt {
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

                      public override muxer_type DefaultInstanceForType {
                        get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.DefaultInstance; }
                      }

                      public override muxer_type BuildPartial() {
                        if (resultIsReadOnly) {
                          return result;
                        }
                        resultIsReadOnly = true;
                        return result.MakeReadOnly();
                      }

                      public override Builder MergeFrom(pb::IMessageLite other) {
                        if (other is muxer_type) {
                          return MergeFrom((muxer_type) other);
                        } else {
                          base.MergeFrom(other);
                          return this;
                        }
                      }

                      public override Builder MergeFrom(muxer_type other) {
                        if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.DefaultInstance) return this;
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
                            int field_ordinal = global::System.Array.BinarySearch(_muxerTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                            if(field_ordinal >= 0)
                              tag = _muxerTypeFieldTags[field_ordinal];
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
                    static muxer_type() {
                      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                    }
                  }

                }
                #endregion

                public override bool IsInitialized {
                  get {
                    return true;
                  }
                }

                public override void WriteTo(pb::ICodedOutputStream output) {
                  int size = SerializedSize;
                  string[] field_names = _outputTypeFieldNames;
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
                  output_type other = obj as output_type;
                  if (other == null) return false;
                  return true;
                }

                public override void PrintTo(global::System.IO.TextWriter writer) {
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
                    get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.DefaultInstance; }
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
                    if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.DefaultInstance) return this;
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
                      }
                    }
                    return this;
                  }

                }
                static output_type() {
                  object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
                }
              }

            }
            #endregion

            public override bool IsInitialized {
              get {
                return true;
              }
            }

            public override void WriteTo(pb::ICodedOutputStream output) {
              int size = SerializedSize;
              string[] field_names = _settingsFieldNames;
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
              settings other = obj as settings;
              if (other == null) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
            }

            public static settings ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static settings ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private settings MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(settings prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<settings, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(settings cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private settings result;

              private settings PrepareBuilder() {
                if (resultIsReadOnly) {
                  settings original = result;
                  result = new settings();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override settings MessageBeingBuilt {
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

              public override settings DefaultInstanceForType {
                get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.DefaultInstance; }
              }

              public override settings BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is settings) {
                  return MergeFrom((settings) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(settings other) {
                if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.DefaultInstance) return this;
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
                    int field_ordinal = global::System.Array.BinarySearch(_settingsFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _settingsFieldTags[field_ordinal];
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
            static settings() {
              object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
            }
          }

        }
        #endregion

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _recordFieldNames;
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
          @record other = obj as @record;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
        }

        public static @record ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static @record ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private @record MakeReadOnly() {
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
            get { return global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.DefaultInstance; }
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
            if (other == global::FrameWork.Data.HardwareCodecs.switcher.Types.@record.DefaultInstance) return this;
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
              }
            }
            return this;
          }

        }
        static @record() {
          object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
        }
      }

    }
    #endregion

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _switcherFieldNames;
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
      switcher other = obj as switcher;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static switcher ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static switcher ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private switcher MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(switcher prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<switcher, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(switcher cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private switcher result;

      private switcher PrepareBuilder() {
        if (resultIsReadOnly) {
          switcher original = result;
          result = new switcher();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override switcher MessageBeingBuilt {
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

      public override switcher DefaultInstanceForType {
        get { return global::FrameWork.Data.HardwareCodecs.switcher.DefaultInstance; }
      }

      public override switcher BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is switcher) {
          return MergeFrom((switcher) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(switcher other) {
        if (other == global::FrameWork.Data.HardwareCodecs.switcher.DefaultInstance) return this;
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
            int field_ordinal = global::System.Array.BinarySearch(_switcherFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _switcherFieldTags[field_ordinal];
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
    static switcher() {
      object.ReferenceEquals(global::FrameWork.Data.HardwareCodecs.HardwareCodecsSwitcher.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
