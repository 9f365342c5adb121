using System.Collections.Generic;
using System.Linq;

namespace Framework.UI.UnifiedDisplayManager
{
    /// <summary>
    /// The Windows scale ladder, in percent. A source's relative scale steps are positions on
    /// this ladder.
    /// </summary>
    public sealed class DPI
    {
        public static readonly DPI DPI_100 = new DPI(100);
        public static readonly DPI DPI_125 = new DPI(125);
        public static readonly DPI DPI_150 = new DPI(150);
        public static readonly DPI DPI_175 = new DPI(175);
        public static readonly DPI DPI_200 = new DPI(200);
        public static readonly DPI DPI_225 = new DPI(225);
        public static readonly DPI DPI_250 = new DPI(250);
        public static readonly DPI DPI_300 = new DPI(300);
        public static readonly DPI DPI_350 = new DPI(350);
        public static readonly DPI DPI_400 = new DPI(400);
        public static readonly DPI DPI_450 = new DPI(450);
        public static readonly DPI DPI_500 = new DPI(500);

        static readonly DPI[] ladder = { DPI_100, DPI_125, DPI_150, DPI_175, DPI_200, DPI_225, DPI_250, DPI_300, DPI_350, DPI_400, DPI_450, DPI_500 };

        public uint Value { get; private set; }

        DPI(uint value)
        {
            Value = value;
        }

        public static int Count { get { return ladder.Length; } }

        public static DPI Map(int index)
        {
            return ladder[index];
        }

        public static IEnumerable<DPI> GetValidDPIs()
        {
            return ladder;
        }

        /// <summary>
        /// The ladder entry with this percentage, or null when the value is not on the ladder.
        /// </summary>
        public static DPI DPIFromUINT(uint value)
        {
            return ladder.FirstOrDefault(x => x.Value == value);
        }

        /// <summary>
        /// One step down the ladder; 100% stays at 100%.
        /// </summary>
        public static DPI ScaleBackOnce(DPI dpi)
        {
            int index = System.Array.IndexOf(ladder, dpi);
            return index > 0 ? ladder[index - 1] : DPI_100;
        }
    }

    /// <summary>
    /// A source's scale range in percent, as read from the display configuration.
    /// </summary>
    public struct DPI_SCALING_INFO
    {
        public uint Mininum;
        public uint Current;
        public uint Recommended;
        public uint Maximum;
    }

    /// <summary>
    /// The adapter and source ids of a display's path.
    /// </summary>
    public class SourceInfo
    {
        public Structures.LUID SourceAID { get; private set; }
        public uint SourceID { get; private set; }

        public SourceInfo(Structures.LUID sourceAID, uint sourceID)
        {
            SourceAID = sourceAID;
            SourceID = sourceID;
        }
    }

    /// <summary>
    /// The adapter and target (monitor) ids of a display's path.
    /// </summary>
    public class TargetInfo
    {
        public Structures.LUID TargetAID { get; private set; }
        public uint TargetID { get; private set; }

        public TargetInfo(Structures.LUID targetAID, uint targetID)
        {
            TargetAID = targetAID;
            TargetID = targetID;
        }
    }
}
