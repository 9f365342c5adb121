using System.Collections.Generic;
using System.Linq;
using Modules.UI.OutputConfig;
using Constants = Components.UI.VideoControls.Interfaces.Constants;

namespace Modules.UI
{
    public partial class TCHDLive
    {
        /// <summary>Lays the workspaces' monitors out again once the deferred startup actions have run.</summary>
        private void UpdateWorkspaceView()
        {
            ProcessMonitorsSizeChange();
        }

        /// <summary>The output rows whose source goes on to monitors, previews and tee config.</summary>
        private IEnumerable<OutputConfigRow> IndependentOutputRows()
        {
            return TheOutputConfigPanel.Rows.Where(r => r != null && r.OutputIndex != null && Constants.IsOutputIndependent(r.OutputIndex.Value));
        }

        /// <summary>Once the saved workspaces are loaded, their monitors get each output's source.</summary>
        private void SendOutputSourcesToMonitors()
        {
            foreach (var row in IndependentOutputRows())
                foreach (var workspace in Workspaces)
                    foreach (var iso in workspace.IsoMonitors)
                        iso.ProcessOutputChanged(row.OutputIndex.Value, TheOutputConfigPanel.GetVideoSource(row));
        }

        /// <summary>The tee config gets each output's source.</summary>
        private void SendOutputSourcesToTeeConfig()
        {
            foreach (var row in IndependentOutputRows())
                m_TeeConfig.SetOutputSource(row.OutputIndex.Value, TheOutputConfigPanel.GetVideoSource(row));
        }

        /// <summary>Last in the startup, the previews get each output's source.</summary>
        private void SendOutputSourcesToPreviews()
        {
            foreach (var row in IndependentOutputRows())
                foreach (var rect in m_PreviewRECTS)
                    ProcessOutputsForOpenGlPreview(row, rect);
        }
    }
}
