/*
 * A value type grouping a clip id, its media file model and path.
 */
namespace Components.UI.Ext
{
    public struct ThumbnailRequest
    {
        public int ClipId { get; set; }

        public MediaFileModel MediaFileModel { get; set; }

        public string ClipPath { get; set; }
    }
}
