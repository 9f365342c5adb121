using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.VFW.Render.Settings {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class VFWRenderSettings {
    #region Static variables
    internal static readonly object Descriptor;
    static VFWRenderSettings() {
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
  public sealed partial class output_configuration : pb::GeneratedMessageLite<output_configuration, output_configuration.Builder> {
    private output_configuration() { }
    private static readonly output_configuration defaultInstance = new output_configuration().MakeReadOnly();
    private static readonly string[] _outputConfigurationFieldNames = new string[] { "outputs" };
    private static readonly uint[] _outputConfigurationFieldTags = new uint[] { 10 };
    public static output_configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override output_configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override output_configuration ThisMessage {
      get { return this; }
    }

    public const int OutputsFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Launcher.configuration.Types.video_settings_type> outputs_ = new pbc::PopsicleList<global::FrameWork.Data.Launcher.configuration.Types.video_settings_type>();
    public scg::IList<global::FrameWork.Data.Launcher.configuration.Types.video_settings_type> OutputsList {
      get { return outputs_; }
    }
    public int OutputsCount {
      get { return outputs_.Count; }
    }
    public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type GetOutputs(int index) {
      return outputs_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _outputConfigurationFieldNames;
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
        foreach (global::FrameWork.Data.Launcher.configuration.Types.video_settings_type element in OutputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type i in outputs_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      output_configuration other = obj as output_configuration;
      if (other == null) return false;
      if(outputs_.Count != other.outputs_.Count) return false;
      for(int ix=0; ix < outputs_.Count; ix++)
        if(!outputs_[ix].Equals(other.outputs_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("outputs", outputs_, writer);
    }

    public static output_configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static output_configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private output_configuration MakeReadOnly() {
      outputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(output_configuration prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<output_configuration, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(output_configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private output_configuration result;

      private output_configuration PrepareBuilder() {
        if (resultIsReadOnly) {
          output_configuration original = result;
          result = new output_configuration();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override output_configuration MessageBeingBuilt {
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

      public override output_configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.VFW.Render.Settings.output_configuration.DefaultInstance; }
      }

      public override output_configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is output_configuration) {
          return MergeFrom((output_configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(output_configuration other) {
        if (other == global::FrameWork.Data.VFW.Render.Settings.output_configuration.DefaultInstance) return this;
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
            int field_ordinal = global::System.Array.BinarySearch(_outputConfigurationFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _outputConfigurationFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.outputs_, global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Launcher.configuration.Types.video_settings_type> OutputsList {
        get { return PrepareBuilder().outputs_; }
      }
      public int OutputsCount {
        get { return result.OutputsCount; }
      }
      public global::FrameWork.Data.Launcher.configuration.Types.video_settings_type GetOutputs(int index) {
        return result.GetOutputs(index);
      }
      public Builder SetOutputs(int index, global::FrameWork.Data.Launcher.configuration.Types.video_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.outputs_[index] = value;
        return this;
      }
      public Builder SetOutputs(int index, global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.outputs_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddOutputs(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.outputs_.Add(value);
        return this;
      }
      public Builder AddOutputs(global::FrameWork.Data.Launcher.configuration.Types.video_settings_type.Builder builderForValue) {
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
    static output_configuration() {
      object.ReferenceEquals(global::FrameWork.Data.VFW.Render.Settings.VFWRenderSettings.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
