using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace FrameWork.Data.WebServer {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class WebServerDictionary {
    #region Static variables
    internal static readonly object Descriptor;
    static WebServerDictionary() {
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
  public sealed partial class dictionary : pb::GeneratedMessageLite<dictionary, dictionary.Builder> {
    private dictionary() { }
    private static readonly dictionary defaultInstance = new dictionary().MakeReadOnly();
    private static readonly string[] _dictionaryFieldNames = new string[] { "pages" };
    private static readonly uint[] _dictionaryFieldTags = new uint[] { 10 };
    public static dictionary DefaultInstance {
      get { return defaultInstance; }
    }

    public override dictionary DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override dictionary ThisMessage {
      get { return this; }
    }

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class entry : pb::GeneratedMessageLite<entry, entry.Builder> {
        private entry() { }
        private static readonly entry defaultInstance = new entry().MakeReadOnly();
        private static readonly string[] _entryFieldNames = new string[] { "content", "timestamp", "url" };
        private static readonly uint[] _entryFieldTags = new uint[] { 26, 16, 10 };
        public static entry DefaultInstance {
          get { return defaultInstance; }
        }

        public override entry DefaultInstanceForType {
          get { return DefaultInstance; }
        }

        protected override entry ThisMessage {
          get { return this; }
        }

        public const int UrlFieldNumber = 1;
        private bool hasUrl;
        private string url_ = "";
        public bool HasUrl {
          get { return hasUrl; }
        }
        public string Url {
          get { return url_; }
        }

        public const int TimestampFieldNumber = 2;
        private bool hasTimestamp;
        private int timestamp_ = 0;
        public bool HasTimestamp {
          get { return hasTimestamp; }
        }
        public int Timestamp {
          get { return timestamp_; }
        }

        public const int ContentFieldNumber = 3;
        private bool hasContent;
        private string content_ = "";
        public bool HasContent {
          get { return hasContent; }
        }
        public string Content {
          get { return content_; }
        }

        public override bool IsInitialized {
          get {
            return true;
          }
        }

        public override void WriteTo(pb::ICodedOutputStream output) {
          int size = SerializedSize;
          string[] field_names = _entryFieldNames;
          if (hasUrl) {
            output.WriteString(1, field_names[2], Url);
          }
          if (hasTimestamp) {
            output.WriteInt32(2, field_names[1], Timestamp);
          }
          if (hasContent) {
            output.WriteString(3, field_names[0], Content);
          }
        }

        private int memoizedSerializedSize = -1;
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (hasUrl) {
              size += pb::CodedOutputStream.ComputeStringSize(1, Url);
            }
            if (hasTimestamp) {
              size += pb::CodedOutputStream.ComputeInt32Size(2, Timestamp);
            }
            if (hasContent) {
              size += pb::CodedOutputStream.ComputeStringSize(3, Content);
            }
            memoizedSerializedSize = size;
            return size;
          }
        }

        public override int GetHashCode() {
          int hash = GetType().GetHashCode();
          if (hasUrl) hash ^= url_.GetHashCode();
          if (hasTimestamp) hash ^= timestamp_.GetHashCode();
          if (hasContent) hash ^= content_.GetHashCode();
          return hash;
        }

        public override bool Equals(object obj) {
          entry other = obj as entry;
          if (other == null) return false;
          if (hasUrl != other.hasUrl || (hasUrl && !url_.Equals(other.url_))) return false;
          if (hasTimestamp != other.hasTimestamp || (hasTimestamp && !timestamp_.Equals(other.timestamp_))) return false;
          if (hasContent != other.hasContent || (hasContent && !content_.Equals(other.content_))) return false;
          return true;
        }

        public override void PrintTo(global::System.IO.TextWriter writer) {
          PrintField("url", hasUrl, url_, writer);
          PrintField("timestamp", hasTimestamp, timestamp_, writer);
          PrintField("content", hasContent, content_, writer);
        }

        public static entry ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static entry ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }

        private entry MakeReadOnly() {
          return this;
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(entry prototype) {
          return new Builder(prototype);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilderLite<entry, Builder> {
          protected override Builder ThisBuilder {
            get { return this; }
          }
          public Builder() {
            result = DefaultInstance;
            resultIsReadOnly = true;
          }
          internal Builder(entry cloneFrom) {
            result = cloneFrom;
            resultIsReadOnly = true;
          }

          private bool resultIsReadOnly;
          private entry result;

          private entry PrepareBuilder() {
            if (resultIsReadOnly) {
              entry original = result;
              result = new entry();
              resultIsReadOnly = false;
              MergeFrom(original);
            }
            return result;
          }

          public override bool IsInitialized {
            get { return result.IsInitialized; }
          }

          protected override entry MessageBeingBuilt {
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

          public override entry DefaultInstanceForType {
            get { return global::FrameWork.Data.WebServer.dictionary.Types.entry.DefaultInstance; }
          }

          public override entry BuildPartial() {
            if (resultIsReadOnly) {
              return result;
            }
            resultIsReadOnly = true;
            return result.MakeReadOnly();
          }

          public override Builder MergeFrom(pb::IMessageLite other) {
            if (other is entry) {
              return MergeFrom((entry) other);
            } else {
              base.MergeFrom(other);
              return this;
            }
          }

          public override Builder MergeFrom(entry other) {
            if (other == global::FrameWork.Data.WebServer.dictionary.Types.entry.DefaultInstance) return this;
            PrepareBuilder();
            if (other.HasUrl) {
              Url = other.Url;
            }
            if (other.HasTimestamp) {
              Timestamp = other.Timestamp;
            }
            if (other.HasContent) {
              Content = other.Content;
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
                int field_ordinal = global::System.Array.BinarySearch(_entryFieldNames, field_name, global::System.StringComparer.Ordinal);
                if(field_ordinal >= 0)
                  tag = _entryFieldTags[field_ordinal];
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
                  result.hasUrl = input.ReadString(ref result.url_);
                  break;
                }
                case 16: {
                  result.hasTimestamp = input.ReadInt32(ref result.timestamp_);
                  break;
                }
                case 26: {
                  result.hasContent = input.ReadString(ref result.content_);
                  break;
                }
              }
            }
            return this;
          }

          public bool HasUrl {
            get { return result.hasUrl; }
          }
          public string Url {
            get { return result.Url; }
            set { SetUrl(value); }
          }
          public Builder SetUrl(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasUrl = true;
            result.url_ = value;
            return this;
          }
          public Builder ClearUrl() {
            PrepareBuilder();
            result.hasUrl = false;
            result.url_ = "";
            return this;
          }

          public bool HasTimestamp {
            get { return result.hasTimestamp; }
          }
          public int Timestamp {
            get { return result.Timestamp; }
            set { SetTimestamp(value); }
          }
          public Builder SetTimestamp(int value) {
            PrepareBuilder();
            result.hasTimestamp = true;
            result.timestamp_ = value;
            return this;
          }
          public Builder ClearTimestamp() {
            PrepareBuilder();
            result.hasTimestamp = false;
            result.timestamp_ = 0;
            return this;
          }

          public bool HasContent {
            get { return result.hasContent; }
          }
          public string Content {
            get { return result.Content; }
            set { SetContent(value); }
          }
          public Builder SetContent(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            PrepareBuilder();
            result.hasContent = true;
            result.content_ = value;
            return this;
          }
          public Builder ClearContent() {
            PrepareBuilder();
            result.hasContent = false;
            result.content_ = "";
            return this;
          }

        }
        static entry() {
          object.ReferenceEquals(global::FrameWork.Data.WebServer.WebServerDictionary.Descriptor, null);
        }
      }

    }
    #endregion

    public const int PagesFieldNumber = 1;
    private pbc::PopsicleList<global::FrameWork.Data.WebServer.dictionary.Types.entry> pages_ = new pbc::PopsicleList<global::FrameWork.Data.WebServer.dictionary.Types.entry>();
    public scg::IList<global::FrameWork.Data.WebServer.dictionary.Types.entry> PagesList {
      get { return pages_; }
    }
    public int PagesCount {
      get { return pages_.Count; }
    }
    public global::FrameWork.Data.WebServer.dictionary.Types.entry GetPages(int index) {
      return pages_[index];
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }

    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _dictionaryFieldNames;
      if (pages_.Count > 0) {
        output.WriteMessageArray(1, field_names[0], pages_);
      }
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        foreach (global::FrameWork.Data.WebServer.dictionary.Types.entry element in PagesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        memoizedSerializedSize = size;
        return size;
      }
    }

    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      foreach(global::FrameWork.Data.WebServer.dictionary.Types.entry i in pages_)
        hash ^= i.GetHashCode();
      return hash;
    }

    public override bool Equals(object obj) {
      dictionary other = obj as dictionary;
      if (other == null) return false;
      if(pages_.Count != other.pages_.Count) return false;
      for(int ix=0; ix < pages_.Count; ix++)
        if(!pages_[ix].Equals(other.pages_[ix])) return false;
      return true;
    }

    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("pages", pages_, writer);
    }

    public static dictionary ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static dictionary ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    private dictionary MakeReadOnly() {
      pages_.MakeReadOnly();
      return this;
    }

    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(dictionary prototype) {
      return new Builder(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilderLite<dictionary, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = DefaultInstance;
        resultIsReadOnly = true;
      }
      internal Builder(dictionary cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }

      private bool resultIsReadOnly;
      private dictionary result;

      private dictionary PrepareBuilder() {
        if (resultIsReadOnly) {
          dictionary original = result;
          result = new dictionary();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }

      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }

      protected override dictionary MessageBeingBuilt {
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

      public override dictionary DefaultInstanceForType {
        get { return global::FrameWork.Data.WebServer.dictionary.DefaultInstance; }
      }

      public override dictionary BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }

      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is dictionary) {
          return MergeFrom((dictionary) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(dictionary other) {
        if (other == global::FrameWork.Data.WebServer.dictionary.DefaultInstance) return this;
        PrepareBuilder();
        if (other.pages_.Count != 0) {
          result.pages_.Add(other.pages_);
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
            int field_ordinal = global::System.Array.BinarySearch(_dictionaryFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _dictionaryFieldTags[field_ordinal];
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
              input.ReadMessageArray(tag, field_name, result.pages_, global::FrameWork.Data.WebServer.dictionary.Types.entry.DefaultInstance, extensionRegistry);
              break;
            }
          }
        }
        return this;
      }

      public pbc::IPopsicleList<global::FrameWork.Data.WebServer.dictionary.Types.entry> PagesList {
        get { return PrepareBuilder().pages_; }
      }
      public int PagesCount {
        get { return result.PagesCount; }
      }
      public global::FrameWork.Data.WebServer.dictionary.Types.entry GetPages(int index) {
        return result.GetPages(index);
      }
      public Builder SetPages(int index, global::FrameWork.Data.WebServer.dictionary.Types.entry value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.pages_[index] = value;
        return this;
      }
      public Builder SetPages(int index, global::FrameWork.Data.WebServer.dictionary.Types.entry.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.pages_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddPages(global::FrameWork.Data.WebServer.dictionary.Types.entry value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.pages_.Add(value);
        return this;
      }
      public Builder AddPages(global::FrameWork.Data.WebServer.dictionary.Types.entry.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.pages_.Add(builderForValue.Build());
        return this;
      }
      public Builder ClearPages() {
        PrepareBuilder();
        result.pages_.Clear();
        return this;
      }

    }
    static dictionary() {
      object.ReferenceEquals(global::FrameWork.Data.WebServer.WebServerDictionary.Descriptor, null);
    }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
