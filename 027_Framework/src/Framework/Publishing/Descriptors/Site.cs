using System;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A destination accounts publish to, and the media it takes.
    /// </summary>
    public sealed class Site {
        public Site(Guid identifier, string name, MediaType mediaType) {
            Identifier = identifier;
            Name = name;
            MediaType = mediaType;
        }

        public Guid Identifier { get; private set; }
        public string Name { get; private set; }
        public MediaType MediaType { get; private set; }
    }
}
