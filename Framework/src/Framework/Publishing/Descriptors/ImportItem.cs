using System;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// A file waiting to be imported into an export folder, saved as an "import_item" element.
    /// </summary>
    public sealed class ImportItem : BaseNotifier {
        ProcessingState _State = ProcessingState.Waiting;

        public ImportItem(string fileLocation, string exportLocation)
            : this(Guid.NewGuid(), fileLocation, exportLocation) {
        }

        ImportItem(Guid id, string fileLocation, string exportLocation) {
            ID = id;
            FileLocation = fileLocation;
            ExportLocation = exportLocation;
        }

        public Guid ID { get; private set; }
        public string FileLocation { get; private set; }
        public string ExportLocation { get; private set; }

        public ProcessingState State {
            get { return (_State); }
            set {
                _State = value;
                NotifyPropertyChanged("State");
            }
        }

        /// <summary>
        /// Reads a saved item; a missing id gets a new one, a missing state reads as Waiting.
        /// </summary>
        public static ImportItem Create(XElement element) {
            if (element == null) {
                return (null);
            }

            Guid id = element.GetValueFromAttribute<Guid>("id");

            return new ImportItem(id == Guid.Empty ? Guid.NewGuid() : id,
                element.GetValueFromAttribute<string>("file"),
                element.GetValueFromAttribute<string>("export")) {
                State = element.GetValueFromAttribute<ProcessingState>("state")
            };
        }

        public XElement Serialize() {
            return new XElement("import_item",
                new XAttribute("id", ID),
                new XAttribute("file", FileLocation ?? string.Empty),
                new XAttribute("export", ExportLocation ?? string.Empty),
                new XAttribute("state", State));
        }
    }
}
