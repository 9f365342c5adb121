/*
 * Picks the image a clip shows in a multi-binding: values[0] must be the ClipModel and an optional
 * values[1] is an already generated thumbnail. A real thumbnail wins; otherwise a shared
 * placeholder is chosen from the clip's type, and failing that from the content type of the clip's
 * deck.
 */
using Components.UI.Config;
using Components.UI.DDR.Models;
using Components.UI.Styles;
using Components.UI.VideoControls;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Components.UI.DDR
{
    public class ThumbnailConverter : IMultiValueConverter
    {
        /// <summary>
        /// One-way only; any attempt to convert back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null when the first value is missing or not a ClipModel, including when it
            // is null.
            if (values == null || values.Length < 1 || values[0] is ClipModel == false) return null;
            var clip = values[0] as ClipModel;

            var thumbnail = values.Length > 1 ? values[1] as ImageSource : null;
            // A non-null ImageSource in the second slot is used as is; any other value there falls
            // through to the placeholders.
            if (thumbnail != null) return thumbnail;

            try
            {
                // Camera clips share the still placeholder, and blanking clips use the fade preset
                // image.
                switch (clip.Type)
                {
                    case DirectoryProperties.ShortcutType.Audio: return ThumbnailGenerator.AudioThumbnail;
                    case DirectoryProperties.ShortcutType.Camera: return ThumbnailGenerator.StillThumbnail;
                    case DirectoryProperties.ShortcutType.Still: return ThumbnailGenerator.StillThumbnail;
                    case DirectoryProperties.ShortcutType.Video: return ThumbnailGenerator.VideoThumbnail;
                    case DirectoryProperties.ShortcutType.Blanking:
                        return Onyx_Preset.FadeThumbnailSource;
                }

                // Types not matched above fall back to the deck's content types: a clip of another
                // type in an Audio deck gets the audio placeholder, and a deck that is not audio,
                // still or camera gets the video one.
                if (clip.Preset.DDR.ContentTypes == DirectoryProperties.ShortcutType.Audio)
                {
                    return ThumbnailGenerator.AudioThumbnail;
                }

                if (clip.Preset.DDR.ContentTypes ==  DirectoryProperties.ShortcutType.Still ||
                    clip.Preset.DDR.ContentTypes ==  DirectoryProperties.ShortcutType.Camera)
                {
                    return ThumbnailGenerator.StillThumbnail;
                }
                return ThumbnailGenerator.VideoThumbnail;

            }
            catch {
            }
            // Reached only when something inside the try throws, so the binding gets no image.
            return null;
        }
    }
}
