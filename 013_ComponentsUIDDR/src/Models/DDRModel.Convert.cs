using System;

namespace Components.UI.DDR.Models
{
    public partial class DDRModel
    {
        /// <summary>
        /// The clip paths a dropped path stands for: a title becomes its copy in the preset's
        /// folder (showDialog runs before the copy), any other file stays as it is.
        /// </summary>
        public ConvertStruct[] ConvertPath(PresetModel preset, string path, Action showDialog)
        {
            return new[] { new ConvertStruct { Path = CopyTitleToSession(preset, path, showDialog) } };
        }
    }
}
