/*
 * Defines an immutable protocol buffer message, configuration, that holds a repeated list of
 * input_type messages, each with an optional e_timecode_source and an optional int32. Callers get
 * instances either from the static ParseFrom overloads or from a Builder. Each Builder keeps one
 * result that PrepareBuilder copies on the first change and BuildPartial freezes, so a message
 * already handed out is not altered by later builder calls. Parsing reads tags in a loop and
 * routes each one to its field by wire tag or, for named input, by a binary search over a sorted
 * field-name table. Both message types read TimeCodeInput.Descriptor in their static constructors
 * so that class initializes first.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbi = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.Timecode.Input {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class TimeCodeInput {
    #region Static variables
    /// <summary>
    /// Set to null by the static constructor; the message types below read it only to force this
    /// class to initialize.
    /// </summary>
    internal static readonly object Descriptor;
    static TimeCodeInput() {
      Descriptor = null;
    }
    #endregion
    #region Extensions
    /// <summary>
    /// Adds no entries to the registry passed in.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
  }

  #endregion

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class configuration : pb::GeneratedMessageLite<configuration, configuration.Builder> {
    private configuration() { }
    /// <summary>
    /// Shared empty instance, frozen at type initialization; builders start from it, and merging
    /// skips it by reference.
    /// </summary>
    private static readonly configuration defaultInstance = new configuration().MakeReadOnly();
    /// <summary>
    /// Field names and wire tags are parallel arrays: the name at index i maps to the tag at index
    /// i during name-based parsing, and the names must stay in ordinal order for the binary search.
    /// </summary>
    private static readonly string[] _configurationFieldNames = new string[] { "inputs" };
    /// <summary>
    /// 802 is field 100 shifted left three bits (800) plus wire type 2, the length-delimited type
    /// used for embedded messages.
    /// </summary>
    private static readonly uint[] _configurationFieldTags = new uint[] { 802 };
    
    public static configuration DefaultInstance {
      get { return defaultInstance; }
    }

    public override configuration DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override configuration ThisMessage {
      get { return this; }
    }

    public const int InputsFieldNumber = 100;
    /// <summary>
    /// Backing list; the builder adds to it while the message is being built, and MakeReadOnly
    /// freezes it afterward.
    /// </summary>
    private pbc::PopsicleList<global::FrameWork.Data.Timecode.Input.configuration.Types.input_type> inputs_ = new pbc::PopsicleList<global::FrameWork.Data.Timecode.Input.configuration.Types.input_type>();
    /// <summary>
    /// Returns the backing list itself, not a copy.
    /// </summary>
    public scg::IList<global::FrameWork.Data.Timecode.Input.configuration.Types.input_type> InputsList {
      get { return inputs_; }
    }
    public int InputsCount {
      get { return inputs_.Count; }
    }
    /// <summary>
    /// Reads straight from the backing list, so index must lie in 0 to InputsCount - 1.
    /// </summary>
    public global::FrameWork.Data.Timecode.Input.configuration.Types.input_type GetInputs(int index) {
      return inputs_[index];
    }
    /// <summary>
    /// No field is required, so this is true whatever the list holds.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Writes nothing for an empty list; otherwise every element goes out as its own
    /// length-delimited record under field 100.
    /// </summary>
    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (inputs_.Count > 0) {
        output.WriteMessageArray(100, field_names[0], inputs_);
      }
    }
    
    /// <summary>
    /// -1 marks a size not yet computed; a real size is never negative, so the first read computes
    /// and caches it.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Each element costs its tag, a length prefix and its body. An input_type with only source
        // set to other_input has a 2-byte body (tag 80 plus value 1), so it adds 2 bytes for tag
        // 802, 1 for the length and 2 for the body, 5 in all.
        foreach (global::FrameWork.Data.Timecode.Input.configuration.Types.input_type element in InputsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(100, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public override int GetHashCode() {
      // Starts from the runtime type's hash and XORs in each element's hash, so the result does
      // not depend on element order, while Equals does.
      int hash = GetType().GetHashCode();
      foreach (global::FrameWork.Data.Timecode.Input.configuration.Types.input_type i in inputs_)
        hash ^= i.GetHashCode();
      return hash;
    }
    
    /// <summary>
    /// Equal only to another configuration with the same number of inputs and pairwise equal
    /// elements in the same order.
    /// </summary>
    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if (inputs_.Count != other.inputs_.Count) return false;
      for (int ix=0; ix < inputs_.Count; ix++) {
        if (!inputs_[ix].Equals(other.inputs_[ix])) return false;
      }
      return true;
    }
    
    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("inputs", inputs_, writer);
    }

    /// <summary>
    /// Each ParseFrom overload builds a fresh Builder, merges the whole input into it and returns
    /// the frozen result through BuildParsed.
    /// </summary>
    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static configuration ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static configuration ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Reads a length prefix first and then only that many bytes, so several messages can follow
    /// one another in one stream.
    /// </summary>
    public static configuration ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static configuration ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static configuration ParseFrom(pb::ICodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static configuration ParseFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Freezes the inputs list and returns the same instance; it is called for the default instance
    /// and from BuildPartial.
    /// </summary>
    private configuration MakeReadOnly() {
      inputs_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// The new builder shares prototype until its first change, when PrepareBuilder copies it.
    /// </summary>
    public static Builder CreateBuilder(configuration prototype) {
      return new Builder(prototype);
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class Builder : pb::GeneratedBuilderLite<configuration, Builder> {
      /// <summary>
      /// True while result may be seen elsewhere (the default instance, a prototype or a message
      /// already returned by BuildPartial), so it must be copied before any change.
      /// </summary>
      private bool resultIsReadOnly;
      private configuration result;
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      /// <summary>
      /// Starts on the shared default, so no allocation happens until a field changes.
      /// </summary>
      public Builder() {
        result = global::FrameWork.Data.Timecode.Input.configuration.DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(configuration cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }
      
      /// <summary>
      /// Copy-on-write: on the first change after construction, Clear or BuildPartial, this swaps
      /// in a new mutable message and merges the old contents into it. The flag is cleared before
      /// MergeFrom because MergeFrom itself calls PrepareBuilder, which would otherwise recurse
      /// without end.
      /// </summary>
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
      
      /// <summary>
      /// Any access through the base class gets a message that this builder owns and may change.
      /// </summary>
      protected override configuration MessageBeingBuilt {
        get { return PrepareBuilder(); }
      }
      
      /// <summary>
      /// Points back at the shared default instead of emptying the list, so a message already
      /// returned by BuildPartial keeps its inputs.
      /// </summary>
      public override Builder Clear() {
        result = global::FrameWork.Data.Timecode.Input.configuration.DefaultInstance;
        resultIsReadOnly = true;
        return this;
      }
      
      /// <summary>
      /// A frozen result can be shared by both builders; a mutable one is copied through MergeFrom
      /// so that later changes to either builder stay apart.
      /// </summary>
      public override Builder Clone() {
        if (resultIsReadOnly) {
          return new Builder(result);
        } else {
          return new Builder().MergeFrom(result);
        }
      }
      
      public override configuration DefaultInstanceForType {
        get { return global::FrameWork.Data.Timecode.Input.configuration.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezes and returns the current result without an initialization check; the next change
      /// made through this builder copies it first.
      /// </summary>
      public override configuration BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }
      
      /// <summary>
      /// Routes a configuration to the typed merge and hands any other message type to the base
      /// class.
      /// </summary>
      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is configuration) {
          return MergeFrom((configuration) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's inputs after the existing ones rather than replacing them: a builder with
      /// 2 inputs merged with a message holding 3 ends with 5. The default instance is skipped by
      /// reference before any copy is made.
      /// </summary>
      public override Builder MergeFrom(configuration other) {
        if (other == global::FrameWork.Data.Timecode.Input.configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.inputs_.Count != 0) {
          result.inputs_.Add(other.inputs_);
        }
        return this;
      }
      
      public override Builder MergeFrom(pb::ICodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until the stream ends or an end-group tag appears, then returns; all values
      /// land directly in result after PrepareBuilder has made it mutable.
      /// </summary>
      public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        PrepareBuilder();
        uint tag;
        string field_name;
        while (input.ReadTag(out tag, out field_name)) {
          // A zero tag with a name means the input names fields instead of numbering them; the
          // name is turned into its wire tag through the sorted name table, and unknown names are
          // passed on as unknown fields.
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
              // A zero tag with no name is invalid, and parsing stops with an exception.
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
            default: {
              // An end-group tag closes the group this message was read from, so control returns
              // to the caller; any other tag is an unknown field and goes to ParseUnknownField.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag, field_name);
              break;
            }
            case 802: {
              // Reads one embedded input_type per record and appends it, so repeated field-100
              // records add up in stream order.
              input.ReadMessageArray(tag, field_name, result.inputs_, global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }
      
      
      /// <summary>
      /// Calls PrepareBuilder so the caller gets the list this builder owns, not a frozen shared
      /// one.
      /// </summary>
      public pbc::IPopsicleList<global::FrameWork.Data.Timecode.Input.configuration.Types.input_type> InputsList {
        get { return PrepareBuilder().inputs_; }
      }
      /// <summary>
      /// Reads result without copying, since counting changes nothing.
      /// </summary>
      public int InputsCount {
        get { return result.InputsCount; }
      }
      public global::FrameWork.Data.Timecode.Input.configuration.Types.input_type GetInputs(int index) {
        return result.GetInputs(index);
      }
      /// <summary>
      /// Replaces the element at index; a null value throws before the result is copied.
      /// </summary>
      public Builder SetInputs(int index, global::FrameWork.Data.Timecode.Input.configuration.Types.input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.inputs_[index] = value;
        return this;
      }
      /// <summary>
      /// Stores the message that builderForValue.Build() returns at the time of the call.
      /// </summary>
      public Builder SetInputs(int index, global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.inputs_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Appends one element; null is rejected before any copy.
      /// </summary>
      public Builder AddInputs(global::FrameWork.Data.Timecode.Input.configuration.Types.input_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.inputs_.Add(value);
        return this;
      }
      public Builder AddInputs(global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.inputs_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends every element of values in enumeration order.
      /// </summary>
      public Builder AddRangeInputs(scg::IEnumerable<global::FrameWork.Data.Timecode.Input.configuration.Types.input_type> values) {
        PrepareBuilder();
        result.inputs_.Add(values);
        return this;
      }
      /// <summary>
      /// Empties this builder's own list; a message built earlier keeps its elements because
      /// PrepareBuilder copies first.
      /// </summary>
      public Builder ClearInputs() {
        PrepareBuilder();
        result.inputs_.Clear();
        return this;
      }
    }
    /// <summary>
    /// Reading TimeCodeInput.Descriptor forces that class's static constructor to run before this
    /// type is first used; the comparison result is discarded.
    /// </summary>
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.Timecode.Input.TimeCodeInput.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Types {
      /// <summary>
      /// Stored in input_type.source; system_time is also the value source holds when it is unset.
      /// </summary>
      public enum e_timecode_source {
        this_input = 0,
        other_input = 1,
        system_time = 2,
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed class input_type : pb::GeneratedMessageLite<input_type, input_type.Builder> {
        private input_type() { }
        private static readonly input_type defaultInstance = new input_type().MakeReadOnly();
        private static readonly string[] _inputTypeFieldNames = new string[] { "source", "source_num" };
        /// <summary>
        /// 80 is field 10 shifted left three bits with wire type 0 (varint), and 160 is field 20
        /// encoded the same way.
        /// </summary>
        private static readonly uint[] _inputTypeFieldTags = new uint[] { 80, 160 };
        
        public static input_type DefaultInstance {
          get { return defaultInstance; }
        }
        
        public override input_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }
        
        protected override input_type ThisMessage {
          get { return this; }
        }

        public const int SourceFieldNumber = 10;
        private bool hasSource;
        /// <summary>
        /// Default that Source returns while hasSource is false; the has flag, not this value,
        /// decides whether the field is written.
        /// </summary>
        private global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source source_ = global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.system_time;
        public bool HasSource {
          get { return hasSource; }
        }
        public global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source Source {
          get { return source_; }
        }
        
        public const int SourceNumFieldNumber = 20;
        private bool hasSourceNum;
        /// <summary>
        /// -1 is what SourceNum returns when unset. SetSourceNum(-1) makes HasSourceNum true and
        /// the field is written, while ClearSourceNum gives back the same -1 with the flag false.
        /// </summary>
        private int sourceNum_ = -1;
        public bool HasSourceNum {
          get { return hasSourceNum; }
        }
        public int SourceNum {
          get { return sourceNum_; }
        }
        public override bool IsInitialized {
          get {
            return true;
          }
        }
        
        /// <summary>
        /// Writes only fields whose has flag is set, so an empty input_type serializes to zero
        /// bytes.
        /// </summary>
        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _inputTypeFieldNames;
          if (hasSource) {
            output.WriteEnum(10, field_names[0], (int) Source, Source);
          }
          if (hasSourceNum) {
            output.WriteInt32(20, field_names[1], SourceNum);
          }
        }
        
        private int memoizedSerializedSize = -1;
        /// <summary>
        /// Example: source set to other_input and source_num 3 take 1 byte for tag 80 and 1 for
        /// value 1, plus 2 bytes for tag 160 and 1 for value 3, 5 in all; a negative source_num
        /// such as -1 takes 10 value bytes instead.
        /// </summary>
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;
            
            size = 0;
            if (hasSource) {
              size += pb::CodedOutputStream.ComputeEnumSize(10, (int) Source);
            }
            if (hasSourceNum) {
              size += pb::CodedOutputStream.ComputeInt32Size(20, SourceNum);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }
        
        /// <summary>
        /// Mixes in a field only when its has flag is set, matching Equals.
        /// </summary>
        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasSource) hash ^= source_.GetHashCode();
          if (hasSourceNum) hash ^= sourceNum_.GetHashCode();
          return hash;
        }
        
        public override bool Equals(object obj) {
          input_type other = obj as input_type;
          if (other == null) return false;
          // Fields must agree on the has flag and, when set, on the value; two unset fields are
          // equal whatever their stored defaults.
          if (hasSource != other.hasSource || (hasSource && !source_.Equals(other.source_))) return false;
          if (hasSourceNum != other.hasSourceNum || (hasSourceNum && !sourceNum_.Equals(other.sourceNum_))) return false;
          return true;
        }
        
        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("source", hasSource, source_, writer);
          PrintField("source_num", hasSourceNum, sourceNum_, writer);
        }

        public static input_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static input_type ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static input_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static input_type ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static input_type ParseFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static input_type ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static input_type ParseDelimitedFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static input_type ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static input_type ParseFrom(pb::ICodedInputStream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static input_type ParseFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        /// <summary>
        /// Nothing to freeze: both fields are value types that only the builder changes.
        /// </summary>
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
        public sealed class Builder : pb::GeneratedBuilderLite<input_type, Builder> {
          /// <summary>
          /// Same copy-on-write scheme as configuration.Builder: result is copied by PrepareBuilder
          /// before the first change after it was shared or built.
          /// </summary>
          private bool resultIsReadOnly;
          private input_type result;
          
          protected override Builder ThisBuilder {
            get { return this; }
          }
          
          public Builder() {
            result = global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(input_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }
          
          /// <summary>
          /// The flag is cleared before merging because MergeFrom calls back into PrepareBuilder.
          /// </summary>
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
          
          /// <summary>
          /// Returns to the shared default, leaving any built message untouched.
          /// </summary>
          public override Builder Clear() {
            result = global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.DefaultInstance;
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
            get { return global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.DefaultInstance; }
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
          
          /// <summary>
          /// Copies only the fields set in other, so unset fields there leave this builder's values
          /// as they are; the property setters also mark copied fields present here.
          /// </summary>
          public override Builder MergeFrom(input_type other) {
            if (other == global::FrameWork.Data.Timecode.Input.configuration.Types.input_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasSource) {
              Source = other.Source;
            }
            if (other.HasSourceNum) {
              SourceNum = other.SourceNum;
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
                case 80: {
                  object unknown;
                  // hasSource is set only when ReadEnum reports success; otherwise the flag stays
                  // as it was.
                  if(input.ReadEnum(ref result.source_, out unknown)) {
                    result.hasSource = true;
                  } else if(unknown is int) {
                  }
                  break;
                }
                case 160: {
                  // The has flag comes straight from ReadInt32's return, and the value is written
                  // into result in place.
                  result.hasSourceNum = input.ReadInt32(ref result.sourceNum_);
                  break;
                }
              }
            }
            return this;
          }
          
          
          public bool HasSource {
            get { return result.hasSource; }
          }
          public global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source Source {
            get { return result.Source; }
            // Assigning the property goes through SetSource, so it also marks the field present.
            set { SetSource(value); }
          }
          public Builder SetSource(global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source value) {
            PrepareBuilder();
            result.hasSource = true;
            result.source_ = value;
            return this;
          }
          /// <summary>
          /// Resets both the flag and the value to the unset state, system_time.
          /// </summary>
          public Builder ClearSource() {
            PrepareBuilder();
            result.hasSource = false;
            result.source_ = global::FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source.system_time;
            return this;
          }
          
          public bool HasSourceNum {
            get { return result.hasSourceNum; }
          }
          public int SourceNum {
            get { return result.SourceNum; }
            set { SetSourceNum(value); }
          }
          public Builder SetSourceNum(int value) {
            PrepareBuilder();
            result.hasSourceNum = true;
            result.sourceNum_ = value;
            return this;
          }
          /// <summary>
          /// Restores -1 and clears the flag, so the field is left out of the output.
          /// </summary>
          public Builder ClearSourceNum() {
            PrepareBuilder();
            result.hasSourceNum = false;
            result.sourceNum_ = -1;
            return this;
          }
        }
        /// <summary>
        /// Same trigger as in configuration: reading Descriptor makes TimeCodeInput initialize
        /// first.
        /// </summary>
        static input_type() {
          object.ReferenceEquals(global::FrameWork.Data.Timecode.Input.TimeCodeInput.Descriptor, null);
        }
      }
    }
    #endregion
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
