using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.WebServer.TimeCode {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class WebServerTimeCode {
    #region Static variables
    internal static readonly object Descriptor;
    static WebServerTimeCode() {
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
    private static readonly string[] _configurationFieldNames = new string[] { "entries" };
    private static readonly uint[] _configurationFieldTags = new uint[] { 10 };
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
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class entry_type : pb::GeneratedMessageLite<entry_type, entry_type.Builder> {
        private entry_type() { }
        private static readonly entry_type defaultInstance = new entry_type().MakeReadOnly();
        private static readonly string[] _entryTypeFieldNames = new string[] { "framerate", "timecode", "timerid" };
        private static readonly uint[] _entryTypeFieldTags = new uint[] { 25, 16, 8 };
        public static entry_type DefaultInstance {
          get { return defaultInstance; }
        }

        public override entry_type DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override entry_type ThisMessage {
          get { return this; }
        }

        public const int TimeridFieldNumber = 1;
        private bool hasTimerid;
        private int timerid_ = 0;
        public bool HasTimerid {
          get { return hasTimerid; }
        }
        public int Timerid {
          get { return timerid_; }
        }

        public const int TimecodeFieldNumber = 2;
        private bool hasTimecode;
        private long timecode_ = 0L;
        public bool HasTimecode {
          get { return hasTimecode; }
        }
        public long Timecode {
          get { return timecode_; }
        }

        public const int FramerateFieldNumber = 3;
        private bool hasFramerate;
        private double framerate_ = 0D;
        public bool HasFramerate {
          get { return hasFramerate; }
        }
        public double Framerate {
          get { return framerate_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _entryTypeFieldNames;
          if (hasTimerid) {
            output.WriteInt32(1, field_names[2], Timerid);
          }
          if (hasTimecode) {
            output.WriteInt64(2, field_names[1], Timecode);
          }
          if (hasFramerate) {
            output.WriteDouble(3, field_names[0], Framerate);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasTimerid) {
              size += pb::CodedOutputStream.ComputeInt32Size(1, Timerid);
            }
            if (hasTimecode) {
              size += pb::CodedOutputStream.ComputeInt64Size(2, Timecode);
            }
            if (hasFramerate) {
              size += pb::CodedOutputStream.ComputeDoubleSize(3, Framerate);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasTimerid) hash ^= timerid_.GetHashCode();
          if (hasTimecode) hash ^= timecode_.GetHashCode();
          if (hasFramerate) hash ^= framerate_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          entry_type other = obj as entry_type;
          if (other == null) return false;
          if (hasTimerid != other.hasTimerid || (hasTimerid && !timerid_.Equals(other.timerid_))) return false;
          if (hasTimecode != other.hasTimecode || (hasTimecode && !timecode_.Equals(other.timecode_))) return false;
          if (hasFramerate != other.hasFramerate || (hasFramerate && !framerate_.Equals(other.framerate_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("timerid", hasTimerid, timerid_, writer);
          PrintField("timecode", hasTimecode, timecode_, writer);
          PrintField("framerate", hasFramerate, framerate_, writer);
        }

        public static entry_type ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static entry_type ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private entry_type MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(entry_type prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<entry_type, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(entry_type cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private entry_type result;

          private entry_type PrepareBuilder() {
            if (resultIsReadOnly) {
              entry_type original = result;
              result = new entry_type();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override entry_type MessageBeingBuilt {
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

          public override entry_type DefaultInstanceForType {
            get { return global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type.DefaultInstance; }
          }

          public override entry_type BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is entry_type) {
              return MergeFrom((entry_type) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(entry_type other) {
            if (other == global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasTimerid) {
              Timerid = other.Timerid;
            }
            if (other.HasTimecode) {
              Timecode = other.Timecode;
            }
            if (other.HasFramerate) {
              Framerate = other.Framerate;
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
                int field_ordinal = global::System.Array.BinarySearch(_entryTypeFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _entryTypeFieldTags[field_ordinal];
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
                  result.hasTimerid = input.ReadInt32(ref result.timerid_);
                  break;
                }
                case 16: {
                  result.hasTimecode = input.ReadInt64(ref result.timecode_);
                  break;
                }
                case 25: {
                  result.hasFramerate = input.ReadDouble(ref result.framerate_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasTimerid {
            get { return result.hasTimerid; }
          }
          public int Timerid {
            get { return result.Timerid; }
            set { SetTimerid(value); }
          }
          public Builder SetTimerid(int value) {
            PrepareBuilder();
            result.hasTimerid = true;
            result.timerid_ = value;
            return this;
          }
          public Builder ClearTimerid() {
            PrepareBuilder();
            result.hasTimerid = false;
            result.timerid_ = 0;
            return this;
          }

          public bool HasTimecode {
            get { return result.hasTimecode; }
          }
          public long Timecode {
            get { return result.Timecode; }
            set { SetTimecode(value); }
          }
          public Builder SetTimecode(long value) {
            PrepareBuilder();
            result.hasTimecode = true;
            result.timecode_ = value;
            return this;
          }
          public Builder ClearTimecode() {
            PrepareBuilder();
            result.hasTimecode = false;
            result.timecode_ = 0L;
            return this;
          }

          public bool HasFramerate {
            get { return result.hasFramerate; }
          }
          public double Framerate {
            get { return result.Framerate; }
            set { SetFramerate(value); }
          }
          public Builder SetFramerate(double value) {
            PrepareBuilder();
            result.hasFramerate = true;
            result.framerate_ = value;
            return this;
          }
          public Builder ClearFramerate() {
            PrepareBuilder();
            result.hasFramerate = false;
            result.framerate_ = 0D;
            return this;
          }

        }
        static entry_type() {
          object.ReferenceEquals(global::FrameWork.Data.WebServer.TimeCode.WebServerTimeCode.Descriptor, null);
        }
      }

    }
    #endregion

    public const int EntriesFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type> entries_ = new pbc::PopsicleList<global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type>();
    public scg::IList<global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type> EntriesList {
      get { return entries_; }
    }
    public int EntriesCount {
      get { return entries_.Count; }
    }
    public global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type GetEntries(int index) {
      return entries_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _configurationFieldNames;
      if (entries_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], entries_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type element in EntriesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type i in entries_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      configuration other = obj as configuration;
      if (other == null) return false;
      if(entries_.Count != other.entries_.Count) return false;
      for(int ix=0; ix < entries_.Count; ix++)
        if(!entries_[ix].Equals(other.entries_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("entries", entries_, writer);
    }

    public static configuration ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static configuration ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private configuration MakeReadOnly() {
      entries_.MakeReadOnly();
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
        get { return global::FrameWork.Data.WebServer.TimeCode.configuration.DefaultInstance; }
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
        if (other == global::FrameWork.Data.WebServer.TimeCode.configuration.DefaultInstance) return this;
        PrepareBuilder();
        if (other.entries_.Count != 0) {
          result.entries_.Add(other.entries_);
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
            case 10: {
              input.ReadMessageArray(tag, field_name, result.entries_, global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type> EntriesList {
        get { return PrepareBuilder().entries_; }
      }
      public int EntriesCount {
        get { return result.EntriesCount; }
      }
      public global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type GetEntries(int index) {
        return result.GetEntries(index);
      }
      public Builder SetEntries(int index, global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.entries_[index] = value;
        return this;
      }
      public Builder SetEntries(int index, global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.entries_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddEntries(global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.entries_.Add(value);
        return this;
      }
      public Builder AddEntries(global::FrameWork.Data.WebServer.TimeCode.configuration.Types.entry_type.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.entries_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearEntries() {
        PrepareBuilder();
        result.entries_.Clear();
        return this;
      }

    }
    static configuration() {
      object.ReferenceEquals(global::FrameWork.Data.WebServer.TimeCode.WebServerTimeCode.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
