using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.AudioMixer {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class AudioMixerUiConfiguration {
    #region Static variables
    internal static readonly object Descriptor;
    static AudioMixerUiConfiguration() {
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
  public sealed partial class ui_configuration : pb::GeneratedMessageLite<ui_configuration, ui_configuration.Builder> {
    private ui_configuration() { }
    private static readonly ui_configuration defaultInstance = new ui_configuration().MakeReadOnly();
    private static readonly string[] _uiConfigurationFieldNames = new string[] {  };
    private static readonly uint[] _uiConfigurationFieldTags = new uint[] {  };
    public static ui_configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override ui_configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override ui_configuration ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      public enum input_type {
        INTERNAL = 0,
        INTERNAL_ONLY = 1,
        TALKBACK = 2,
        PROGRAM = 3,
        ddr = 4,
        internal_source = 5,
        INPUT_TYPE_INTERNAL = 0,
        INPUT_TYPE_TALKBACK = 2,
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
      string[] field_names = _uiConfigurationFieldNames;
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
      ui_configuration other = obj as ui_configuration;
      if (other == null) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
    }

    public static ui_configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static ui_configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private ui_configuration MakeReadOnly() {
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ui_configuration prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<ui_configuration, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(ui_configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private ui_configuration result;

      private ui_configuration PrepareBuilder() {
        if (resultIsReadOnly) {
          ui_configuration original = result;
          result = new ui_configuration();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override ui_configuration MessageBeingBuilt {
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

      public override ui_configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.AudioMixer.ui_configuration.DefaultInstance; }
      }

      public override ui_configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is ui_configuration) {
          return MergeFrom((ui_configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(ui_configuration other) {
        if (other == global::FrameWork.Data.AudioMixer.ui_configuration.DefaultInstance) return this;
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
            int field_ordinal = global::System.Array.BinarySearch(_uiConfigurationFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _uiConfigurationFieldTags[field_ordinal];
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
    static ui_configuration() {
      object.ReferenceEquals(global::FrameWork.Data.AudioMixer.AudioMixerUiConfiguration.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
