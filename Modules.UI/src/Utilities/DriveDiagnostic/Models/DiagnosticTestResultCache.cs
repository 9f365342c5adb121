namespace Modules.UI.Utilities.DriveDiagnostic.Models
{
    /// <summary>
    /// What is known of one drive: its size and free space, and the streams the drive test
    /// measured per mode; a negative count means the drive was not tested yet.
    /// </summary>
    public class DiagnosticTestResultCache
    {
        public string DriveRoot { get; set; }
        public long TotalSpace { get; set; }
        public long AvailableFreeSpace { get; set; }
        public int FHDStreams { get; set; } = -1;
        public int UHDStreams { get; set; } = -1;
    }
}
