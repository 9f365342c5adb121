namespace Components.UI.IsoMonitors
{
    /// <summary>An item of a manager's IsoMonitorsControl: the data of the monitor it shows.</summary>
    public class WorkspaceRowModel
    {
        public IsoMonitorData IsoData { get; set; }
    }
}
