/*
 * Pairs a file path with a last-use timestamp that the constructor sets to local now.
 */
namespace Components.UI.Holoset.Models
{
    using System;

    public class RecentFile
    {
        public RecentFile(string path)
        {
            this.Path = path;
            this.LastUse = DateTime.Now;
        }

        public string Path { get; set; }

        public DateTime LastUse { get; set; }
    }
}
