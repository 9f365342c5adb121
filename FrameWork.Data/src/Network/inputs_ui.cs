using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Network {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class NetworkInputsUi {
    #region Static variables
    internal static readonly object Descriptor;
    static NetworkInputsUi() {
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
  public sealed partial class inputs_ui : pb::GeneratedMessageLite<inputs_ui, inputs_ui.Builder> {
    private inputs_ui() { }
    private static readonly inputs_ui defaultInstance = new inputs_ui().MakeReadOnly();
    private static readonly string[] _inputsUiFieldNames = new string[] { "ndi_send_command" };
    private static readonly uint[] _inputsUiFieldTags = new uint[] { 10 };
    public static inputs_ui DefaultInstance {
      get { return defaultInstance; }
    }

    public override inputs_ui DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override inputs_ui ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class ndi_send_command_type : pb::GeneratedMessageLite<ndi_send_command_type, ndi_send_command_type.Builder> {
        private ndi_send_command_type() { }
        private static readonly ndi_send_command_type defaultInstance = new ndi_send_command_type().MakeReadOnly();
        private static readonly string[] _ndiSendCommandTypeFieldNames = new string[] { "command", "switcher_input" };
        private static readonly uint[] _ndiSendCommandTypeFieldTags = new uint[] { 18, 8 };
        public static ndi_send_command_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override ndi_send_command_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override ndi_send_command_type ThisMessage {
          get { return this; }
        }

        public const int SwitcherInputFieldNumber = 1;
        private bool hasSwitcherInput;
        private int switcherInput_ = 0;
        public bool HasSwitcherInput {
          get { return hasSwitcherInput; }
        }
        public int SwitcherInput {
          get { return switcherInput_; }
        }

        public const int CommandFieldNumber = 2;
        private bool hasCommand;
        private string command_ = "";
        public bool HasCommand {
          get { return hasCommand; }
        }
        public string Command {
          get { return command_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _ndiSendCommandTypeFieldNames;
          if (hasSwitcherInput) {
            output.WriteInt32(1, field_names[1], SwitcherInput);
          }
          if (hasCommand) {
            output.WriteString(2, field_names[0], Command);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasSwitcherInput) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, SwitcherInput);
            }
            if (hasCommand) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Command);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasSwitcherInput) hash ^= switcherInput_.GetHashCode();
          if (hasCommand) hash ^= command_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          ndi_send_command_type other = obj as ndi_send_command_type;
          if (other == null) return false;
          if (hasSwitcherInput != other.hasSwitcherInput || (hasSwitcherInput && !switcherInput_.Equals(other.switcherInput_))) return false;
          if (hasCommand != other.hasCommand || (hasCommand && !command_.Equals(other.command_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("switcher_input", hasSwitcherInput, switcherInput_, writer);
          PrintField("command", hasCommand, command_, writer);
        }

        public static ndi_send_command_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static ndi_send_command_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private ndi_send_command_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(ndi_send_command_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<ndi_send_command_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(ndi_send_command_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private ndi_send_command_type result;

          private ndi_send_command_type PrepareBuilder() {
            if (resultIsReadOnly) {
              ndi_send_command_type original = result;
              result = new ndi_send_command_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override ndi_send_command_type MessageBeingBuilt {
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

          public override ndi_send_command_type DefaultInstanceForType {
            get { return global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.DefaultInstance; }
          }

          public override ndi_send_command_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is ndi_send_command_type) {
              return MergeFrom((ndi_send_command_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(ndi_send_command_type other) {
            if (other == global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasSwitcherInput) {
              SwitcherInput = other.SwitcherInput;
            }
            if (other.HasCommand) {
              Command = other.Command;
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
                int field_ordinal = global::System.Array.BinarySearch(_ndiSendCommandTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _ndiSendCommandTypeFieldTags[field_ordinal];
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
                  result.hasSwitcherInput = input.ReadInt32(ref result.switcherInput_);
                  break;
                }
                case 18: {
                  result.hasCommand = input.ReadString(ref result.command_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasSwitcherInput {
            get { return result.hasSwitcherInput; }
          }
          public int SwitcherInput {
            get { return result.SwitcherInput; }
            set { SetSwitcherInput(value); }
          }
          public Builder SetSwitcherInput(int value) {
            PrepareBuilder();
            result.hasSwitcherInput = true;
            result.switcherInput_ = value;
            return this;
          }
          public Builder ClearSwitcherInput() {
            PrepareBuilder();
            result.hasSwitcherInput = false;
            result.switcherInput_ = 0;
            return this;
          }

          public bool HasCommand {
            get { return result.hasCommand; }
          }
          public string Command {
            get { return result.Command; }
            set { SetCommand(value); }
          }
          public Builder SetCommand(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasCommand = true;
            result.command_ = value;
            return this;
          }
          public Builder ClearCommand() {
            PrepareBuilder();
            result.hasCommand = false;
            result.command_ = "";
            return this;
          }

        }
        static ndi_send_command_type() {
          object.ReferenceEquals(global::FrameWork.Data.Network.NetworkInputsUi.Descriptor, null);
        }
      }

    }
    #endregion

    public const int NdiSendCommandFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type> ndiSendCommand_ = new pbc::PopsicleList<global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type>();
    public scg::IList<global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type> NdiSendCommandList {
      get { return ndiSendCommand_; }
    }
    public int NdiSendCommandCount {
      get { return ndiSendCommand_.Count; }
    }
    public global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type GetNdiSendCommand(int index) {
      return ndiSendCommand_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _inputsUiFieldNames;
      if (ndiSendCommand_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], ndiSendCommand_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type element in NdiSendCommandList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type i in ndiSendCommand_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      inputs_ui other = obj as inputs_ui;
      if (other == null) return false;
      if(ndiSendCommand_.Count != other.ndiSendCommand_.Count) return false;
      for(int ix=0; ix < ndiSendCommand_.Count; ix++)
        if(!ndiSendCommand_[ix].Equals(other.ndiSendCommand_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("ndi_send_command", ndiSendCommand_, writer);
    }

    public static inputs_ui ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static inputs_ui ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private inputs_ui MakeReadOnly() {
      ndiSendCommand_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(inputs_ui prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<inputs_ui, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(inputs_ui cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private inputs_ui result;

      private inputs_ui PrepareBuilder() {
        if (resultIsReadOnly) {
          inputs_ui original = result;
          result = new inputs_ui();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override inputs_ui MessageBeingBuilt {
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

      public override inputs_ui DefaultInstanceForType {
        get { return global::FrameWork.Data.Network.inputs_ui.DefaultInstance; }
      }

      public override inputs_ui BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is inputs_ui) {
          return MergeFrom((inputs_ui) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(inputs_ui other) {
        if (other == global::FrameWork.Data.Network.inputs_ui.DefaultInstance) return this;
        PrepareBuilder();
        if (other.ndiSendCommand_.Count != 0) {
          result.ndiSendCommand_.Add(other.ndiSendCommand_);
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
            int field_ordinal = global::System.Array.BinarySearch(_inputsUiFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _inputsUiFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.ndiSendCommand_, global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type> NdiSendCommandList {
        get { return PrepareBuilder().ndiSendCommand_; }
      }
      public int NdiSendCommandCount {
        get { return result.NdiSendCommandCount; }
      }
      public global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type GetNdiSendCommand(int index) {
        return result.GetNdiSendCommand(index);
      }
      public Builder SetNdiSendCommand(int index, global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.ndiSendCommand_[index] = value;
        return this;
      }
      public Builder SetNdiSendCommand(int index, global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.ndiSendCommand_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddNdiSendCommand(global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.ndiSendCommand_.Add(value);
        return this;
      }
      public Builder AddNdiSendCommand(global::FrameWork.Data.Network.inputs_ui.Types.ndi_send_command_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.ndiSendCommand_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearNdiSendCommand() {
        PrepareBuilder();
        result.ndiSendCommand_.Clear();
        return this;
      }

    }
    static inputs_ui() {
      object.ReferenceEquals(global::FrameWork.Data.Network.NetworkInputsUi.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
