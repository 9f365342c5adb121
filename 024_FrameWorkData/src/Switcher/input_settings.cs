using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Switcher {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class SwitcherInputSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static SwitcherInputSettings() {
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
    private static readonly string[] _inputSettingsFieldNames = new string[] {  };
    private static readonly uint[] _inputSettingsFieldTags = new uint[] {  };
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
      public sealed partial class physical_input_type : pb::GeneratedMessageLite<physical_input_type, physical_input_type.Builder> {
        private physical_input_type() { }
        private static readonly physical_input_type defaultInstance = new physical_input_type().MakeReadOnly();
        private static readonly string[] _physicalInputTypeFieldNames = new string[] {  };
        private static readonly uint[] _physicalInputTypeFieldTags = new uint[] {  };
        public static physical_input_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override physical_input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override physical_input_type ThisMessage {
          get { return this; }
        }

        #region Nested types
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static partial class Types {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          public sealed partial class image_transform_type : pb::GeneratedMessageLite<image_transform_type, image_transform_type.Builder> {
            private image_transform_type() { }
            private static readonly image_transform_type defaultInstance = new image_transform_type().MakeReadOnly();
            private static readonly string[] _imageTransformTypeFieldNames = new string[] {  };
            private static readonly uint[] _imageTransformTypeFieldTags = new uint[] {  };
            public static image_transform_type DefaultInstance {
              get { return defaultInstance; }
            }

            public override image_transform_type DefaultInstanceForType {
              get { return DefaultInstance; }
            }

            protected override image_transform_type ThisMessage {
              get { return this; }
            }

            #region Nested types
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static partial class Types {
              public enum rotation_type {
                zero_degrees = 0,
                ninety_degrees = 1,
                one_hundred_and_eighty_degrees = 2,
                two_hundred_and_seventy_degrees = 3,
                rotation_type_flip_horizontal = 4,
                rotation_type_flip_vertical = 5,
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
              string[] field_names = _imageTransformTypeFieldNames;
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
              image_transform_type other = obj as image_transform_type;
              if (other == null) return false;
              return true;
            }

            public override void PrintTo(global::System.IO.TextWriter writer) {
            }

            public static image_transform_type ParseFrom(pb::ByteString data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }
            public static image_transform_type ParseFrom(byte[] data) {
              return CreateBuilder().MergeFrom(data).BuildParsed();
            }

            private image_transform_type MakeReadOnly() {
              return this;
            }

            public static Builder CreateBuilder() { return new Builder(); }
            public override Builder ToBuilder() { return CreateBuilder(this); }
            public override Builder CreateBuilderForType() { return new Builder(); }
            public static Builder CreateBuilder(image_transform_type prototype) {
              return new Builder(prototype);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed partial class Builder : pb::GeneratedBuilderLite<image_transform_type, Builder> {
              protected override Builder ThisBuilder {
                get { return this; }
              }
              public Builder() {
                result = DefaultInstance;
                resultIsReadOnly = true;
              }
              internal Builder(image_transform_type cloneFrom) {
                result = cloneFrom;
                resultIsReadOnly = true;
              }

              private bool resultIsReadOnly;
              private image_transform_type result;

              private image_transform_type PrepareBuilder() {
                if (resultIsReadOnly) {
                  image_transform_type original = result;
                  result = new image_transform_type();
                  resultIsReadOnly = false;
                  MergeFrom(original);
                }
                return result;
              }

              public override bool IsInitialized {
                get { return result.IsInitialized; }
              }

              protected override image_transform_type MessageBeingBuilt {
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

              public override image_transform_type DefaultInstanceForType {
                get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance; }
              }

              public override image_transform_type BuildPartial() {
                if (resultIsReadOnly) {
                  return result;
                }
                resultIsReadOnly = true;
                return result.MakeReadOnly();
              }

              public override Builder MergeFrom(pb::IMessageLite other) {
                if (other is image_transform_type) {
                  return MergeFrom((image_transform_type) other);
                } else {
                  base.MergeFrom(other);
                  return this;
                }
              }

              public override Builder MergeFrom(image_transform_type other) {
                if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.Types.image_transform_type.DefaultInstance) return this;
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
                    int field_ordinal = global::System.Array.BinarySearch(_imageTransformTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                    if(field_ordinal >= 0)
                      tag = _imageTransformTypeFieldTags[field_ordinal];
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
            static image_transform_type() {
              object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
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
          string[] field_names = _physicalInputTypeFieldNames;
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
          physical_input_type other = obj as physical_input_type;
          if (other == null) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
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
            get { return global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance; }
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
            if (other == global::FrameWork.Data.Switcher.input_settings.Types.physical_input_type.DefaultInstance) return this;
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
              }
            }
            return this;
          }

        }
        static physical_input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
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
      string[] field_names = _inputSettingsFieldNames;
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
      input_settings other = obj as input_settings;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static input_settings ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static input_settings ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private input_settings MakeReadOnly() {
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
        get { return global::FrameWork.Data.Switcher.input_settings.DefaultInstance; }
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
        if (other == global::FrameWork.Data.Switcher.input_settings.DefaultInstance) return this;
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
          }
        }
        return this;
      }

    }
    static input_settings() {
      object.ReferenceEquals(global::FrameWork.Data.Switcher.SwitcherInputSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
