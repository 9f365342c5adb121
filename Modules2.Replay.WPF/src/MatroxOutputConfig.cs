/*
 * Holds settings for one output: an index, video and audio destination and format names, and a
 * clocked flag.
 */
namespace Modules2.Replay.WPF
{
	public class MatroxOutputConfig
	{
		public int Index { get; set; }
		public string VideoDestName { get; set; }
		public string AudioDestName { get; set; }
		public bool Clocked { get; set; }
		public string VideoFormatName { get; set; }
		public string AudioFormatName { get; set; }
	}
}
