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

        /// <summary>
        /// The first pass of an add, on a worker thread: each file becomes one entry. Titles are
        /// copied into the preset later, when AddFile converts the path.
        /// </summary>
        public static ConvertStruct ConvertPath(string path, string contentTypes, ref bool autoClipForTransitions)
        {
            return new ConvertStruct { Path = path };
        }
    }
}
