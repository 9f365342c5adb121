/*
 * A contract for a control with a deck: previous and next clip, stop and play, plus the range,
 * frame rate, timecode display, thumbnail and shortcut prefix that a deck panel reads.
 */
using System.Windows.Media;
using Components.UI.Controls;

namespace Components.UI.VideoControls
{
    public interface IHasDeck
    {
        void DeckPrevClip();
        void DeckNextClip();
        void DeckStop();
        void DeckPlay();

        bool HasPlayback { get; }
        double Maximum { get; }
        double Minimum { get; }
        double FrameRate { get; }
        Brush WarningColor { get; }
        TimeCodeDisplay MasterTimeCodeDisplay { get; }
        string ShortcutsPrefix { get; }
        ImageSource Thumbnail { get; }
    }
}
