using System;
using System.Linq;
using System.Windows;
using Components.UI.DDR.Models;
using Framework.UI;

namespace Components.UI.DDR
{
    public partial class DDR
    {
        /// <summary>
        /// Second step of AddFiles: the paths converted on the worker thread are added on the UI
        /// thread, and a spoofed add is passed on to the macro recorder.
        /// </summary>
        private void ClipsConverted(DDRModel.ConvertStruct[] files, int? index, bool spoofShortcut, bool autoClipForTransitions, bool convertPath, Action loaded)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                if (Model == null || Model.CurrentPreset == null)
                    return;

                // AddFiles set Loading before converting; AddFilesInternal clears it once the
                // clips' info is read.
                AddFilesInternal(index, autoClipForTransitions, files, convertPath, loaded);

                if (spoofShortcut)
                    SendAddClipsToMacro(files.Select(x => x.Path).ToArray());
            });
        }

        /// <summary>
        /// Shows the selected clip's file and what was read from it.
        /// </summary>
        private void OnDDRMenuFileInfo(object sender, RoutedEventArgs e)
        {
            var clip = MyListBox.SelectedItem as ClipModel;
            if (clip == null)
                return;

            MessageBox.Show(
                string.Join(Environment.NewLine,
                    clip.Path,
                    "Type: " + clip.Type,
                    "Duration: " + clip.Duration + " s",
                    "Frame rate: " + clip.Framerate,
                    "Audio: " + clip.HasAudio),
                clip.Alias ?? string.Empty);
        }
    }
}
