using System.Collections.Generic;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Entities;

namespace Modules.UI
{
    /// <summary>
    /// The main window's tee routes for the external hardware outputs. An output set to a hardware
    /// input takes that input straight from the tee; an output on the preview bus takes the input
    /// on preview (re-routed as preview changes); any other source clears the route, so the output
    /// carries the switcher's own feed.
    /// </summary>
    public class TriCasterTeeConfiguration : TeeConfig
    {
        private readonly Dictionary<int, Source> m_OutputSources = new Dictionary<int, Source>();
        private int m_PreviewRow = -1;

        /// <summary>The column index on preview.</summary>
        public int PreviewRow
        {
            get { return m_PreviewRow; }
            set
            {
                if (m_PreviewRow == value)
                    return;
                m_PreviewRow = value;
                foreach (var kv in m_OutputSources)
                    if (IsPreviewBus(kv.Value))
                        RouteOutput(kv.Key, kv.Value);
            }
        }

        public void SetOutputSource(int outputIndex, Source source)
        {
            m_OutputSources[outputIndex] = source;
            RouteOutput(outputIndex, source);
        }

        private static bool IsPreviewBus(Source source)
        {
            return source != null && source.Bus != null && source.Bus.Row == Rows.Preview;
        }

        private void RouteOutput(int outputIndex, Source source)
        {
            TeeOutID_Video output = IndexToVidOutID_ExtOut(outputIndex);
            int input = -1;
            if (IsPreviewBus(source))
            {
                Column col = ColumnList.GetColumnList().GetColumn(m_PreviewRow);
                if (col != null && col.Type == ColumnType.HardwareInput)
                    input = col.ColumnIndex;
            }
            else if (source != null && source.Column != null && source.Column.Type == ColumnType.HardwareInput)
                input = source.Column.ColumnIndex;

            if (input < 0)
                Clear(output);
            else
                Route(IndexToVidInID_NDI(input), output);
        }
    }
}
