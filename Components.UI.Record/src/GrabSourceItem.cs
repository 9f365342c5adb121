/*
 * Holds the settings for one grab source: type, target folder, base name, comment and selection.
 * It raises PropertyChanged when any of those edited values changes, so bound controls update. A
 * source is identified by its type alone (Preview, Program) or by an attached Column or output
 * index. Title picks a display name from these in that order.
 */
using System.ComponentModel;
using Components.UI.Switcher;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Framework.UI.Localization;

namespace Components.UI.Record
{
    public class GrabSourceItem : INotifyPropertyChanged
    {
        public GrabSourceItem(GrabSourceTypeEnum type)
        {
            Type = type;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        private bool _selected;
        private string _comment;
        private string _folder;
        private string _baseName;

        public GrabSourceTypeEnum Type { get; internal set; }

        public int? OutputIndex { get; set; }
        /// <summary>
        /// This is resolved again on every read. It is null when no output index is set, or when
        /// the record service or its output panel cannot be resolved.
        /// </summary>
        public IOutputConfigRow OutputRow => OutputIndex == null
            ? null
            : ServiceResolver.ResolveService<IRecordService>()?.OutputConfigPanel?[OutputIndex.Value];

        public Column Column { get; set; }

        public string Comment
        {
            get { return _comment; }
            set
            {
                // An unchanged value raises no notification; the comparison is an ordinal string
                // comparison. Folder, BaseName and IsSelected follow the same pattern.
                if (value == _comment)
                    return;
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        public string Folder
        {
            get { return _folder; }
            set
            {
                if (value == _folder)
                    return;
                _folder = value;
                OnPropertyChanged(nameof(Folder));
            }
        }

        public string BaseName
        {
            get { return _baseName; }
            set
            {
                if (value == _baseName)
                    return;
                _baseName = value;
                OnPropertyChanged(nameof(BaseName));
            }
        }

        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                if (value == _selected)
                    return;
                _selected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The name is computed on each read and raises no change notification of its own. For
        /// example, an item with Type Program returns the localized Program string even when Column
        /// is set. An item with neither a Column nor an OutputIndex returns "Unknown".
        /// </summary>
        public string Title
        {
            get
            {
                if (Type == GrabSourceTypeEnum.Preview)
                    return Strings.Preview;

                if (Type == GrabSourceTypeEnum.Program )
                    return Strings.Program;

                return Column != null
                       ? Column.CustomLongName
                       : (OutputIndex != null 
                           ? OutputList.GetDisplayName(OutputIndex.Value) 
                           : "Unknown");
            }
        }


    }
}
