using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.AutoColor {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class AutoColorConfiguration {
    #region Static variables
    internal static readonly object Descriptor;
    static AutoColorConfiguration() {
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
    private static readonly string[] _configurationFieldNames = new string[] { "input_type" };
    private static readonly uint[] _configurationFieldTags = new uint[] { 8 };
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
      public enum input_enum {
        AutoColorDisabled = 0,
        Normal = 1,
        Multicam = 2,
        MulticamLocked = 3,
      }

    }
    #endregion

    public const int InputTypeFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.AutoColor.configuration.Types.input_enum> inputType_ = new pbc::PopsicleList<global::FrameWork.Data.AutoColor.configuration.Types.input_enum>();
    public scg::IList<global::FrameWork.Data.AutoColor.configuration.Types.input_enum> InputTypeList {
      get { return inputType_; }
    }
    public int InputTypeCount {
      get { return inputType_.Count; }
    }
    public global::FrameWork.Data.AutoColor.configuration.Types.input_enum GetInputType(int index) {
      return inputType_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (inputType_.Count > 0) {
        output.WriteEnumArray(1, field_names[0], inputType_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        {
          int dataSize = 0;
          foreach (global::FrameWork.Data.AutoColor.configuration.Types.input_enum element in InputTypeList) {
            dataSize += pb::CodedOutputStream.ComputeEnumSizeNoTag((int) element);
          }
          size += dataSize;
          size += 1 * inputType_.Count;
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.AutoColor.configuration.Types.input_enum i in inputType_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if(inputType_.Count != other.inputType_.Count) return false;
      for(int ix=0; ix < inputType_.Count; ix++)
        if(!inputType_[ix].Equals(other.inputType_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("input_type", inputType_, writer);
    }

    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private configuration MakeReadOnly() {
      inputType_.MakeReadOnly();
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
        get { return global::FrameWork.Data.AutoColor.configuration.DefaultInstance; }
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
        if (other == global::FrameWork.Data.AutoColor.configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.inputType_.Count != 0) {
          result.inputType_.Add(other.inputType_);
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
            case 10:
            case 8: {
              scg::ICollection<object> unknownItems;
              input.ReadEnumArray<global::FrameWork.Data.AutoColor.configuration.Types.input_enum>(tag, field_name, result.inputType_, out unknownItems);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.AutoColor.configuration.Types.input_enum> InputTypeList {
        get { return PrepareBuilder().inputType_; }
      }
      public int InputTypeCount {
        get { return result.InputTypeCount; }
      }
      public global::FrameWork.Data.AutoColor.configuration.Types.input_enum GetInputType(int index) {
        return result.GetInputType(index);
      }
      public Builder SetInputType(int index, global::FrameWork.Data.AutoColor.configuration.Types.input_enum value) {
        PrepareBuilder();
        result.inputType_[index] = value;
        return this;
      }
      public Builder AddInputType(global::FrameWork.Data.AutoColor.configuration.Types.input_enum value) {
        PrepareBuilder();
        result.inputType_.Add(value);
        return this;
      }
      public Builder ClearInputType() {
        PrepareBuilder();
        result.inputType_.Clear();
        return this;
      }

    }
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.AutoColor.AutoColorConfiguration.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
