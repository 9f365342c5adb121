using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    /// <summary>One crosspoint output: its label and the source it routes.</summary>
    public class CrosspointRowModel : ICrosspointRow, INotifyPropertyChanged
    {
        private string m_displayName;
        private string m_selection;

        public CrosspointRowModel(int index, string displayName, string selection)
        {
            Index = index;
            m_displayName = displayName;
            m_selection = selection;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; }

        public string DisplayName
        {
            get { return m_displayName; }
            set { if (m_displayName != value) { m_displayName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName))); } }
        }

        /// <summary>The id of the routed source (a crosspoint button's column id).</summary>
        public string Selection
        {
            get { return m_selection; }
            set { if (m_selection != value) { m_selection = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selection))); } }
        }
    }

    /// <summary>
    /// The crosspoint outputs: one row per output, labelled from a format ("OUT {0}", counted from
    /// 1), each starting on the source at its position in the source list.
    /// </summary>
    public class CrosspointModel : IHasCrosspointRows, IDisposable
    {
        private readonly List<string> m_sources;

        public CrosspointModel(int numOutputs, string name, string rowNameFormat, List<string> sources)
        {
            Name = name;
            m_sources = sources ?? new List<string>();
            Rows = Enumerable.Range(0, Math.Max(0, numOutputs))
                .Select(i => new CrosspointRowModel(i, string.Format(rowNameFormat, i + 1), i < m_sources.Count ? m_sources[i] : null)).ToList();
            Rows.ForEach(row => row.PropertyChanged += Row_PropertyChanged);
        }

        public event EventHandler<CrosspointRowChangedSourceEventArgs> CrosspointSourceChanged;

        public event EventHandler<ColumnEventArgs> RequestConfig;

        public event EventHandler RequestOutputConfig;

        public string Name { get; }

        public List<CrosspointRowModel> Rows { get; }

        public ICrosspointRow GetRow(int index)
        {
            return index >= 0 && index < Rows.Count ? Rows[index] : null;
        }

        /// <summary>The routed source as its position in the source list (-1 when none); the type is always 0.</summary>
        public void GetCrosspointSource(int rowIndex, out int sourceType, out int sourceIndex)
        {
            sourceType = 0;
            sourceIndex = rowIndex >= 0 && rowIndex < Rows.Count ? m_sources.FindIndex(s => string.Equals(s, Rows[rowIndex].Selection, StringComparison.OrdinalIgnoreCase)) : -1;
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CrosspointRowModel.Selection))
                CrosspointSourceChanged?.Invoke(sender, new CrosspointRowChangedSourceEventArgs());
        }

        public void Dispose()
        {
            Rows.ForEach(row => row.PropertyChanged -= Row_PropertyChanged);
        }
    }
}
