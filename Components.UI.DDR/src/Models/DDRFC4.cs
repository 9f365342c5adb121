using System.IO;
using System.Linq;
using System.Xml.Linq;
using FrameWork.Communication4.CLR;
using FrameWork.Data.DDR;
using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// Reads players and presets kept in the engine's state format ("DDR.all_ddrs" state record,
    /// binary preset files) into the XML that DDRModel and PresetModel load.
    /// </summary>
    public static class DDRFC4
    {
        /// <summary>
        /// The player at ddrIndex from the state record as a "ddr" element; null when the record
        /// holds no such player.
        /// </summary>
        public static XElement GetXML(int ddrIndex)
        {
            using (var state = new StateData<all_ddrs.Builder>("DDR.all_ddrs", all_ddrs.CreateBuilder()))
            {
                var ddrs = state.GetData();
                if (ddrIndex < 0 || ddrIndex >= ddrs.DdrsCount)
                    return null;

                return new XElement("ddr", ddrs.DdrsList[ddrIndex].PresetsList.Select(GetPresetXML));
            }
        }

        /// <summary>
        /// A binary preset file as a "preset" element; throws when the file is not one.
        /// </summary>
        public static XElement GetPresetXML(string filename)
        {
            return GetPresetXML(preset_type.ParseFrom(File.ReadAllBytes(filename)));
        }

        private static XElement GetPresetXML(preset_type preset)
        {
            return new XElement("preset",
                new XAttribute("auto_play_in_transition_type", (int)preset.AutoPlayInTransitionType),
                new XAttribute("auto_play_out_transition_type", (int)preset.AutoPlayOutTransitionType));
        }
    }
}
