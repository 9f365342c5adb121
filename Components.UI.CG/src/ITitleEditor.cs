using System;
using System.Windows;

namespace Components.UI.CG
{
    /// <summary>
    /// A title editor window as its owner and its host see it.
    /// </summary>
    public interface ITitleEditor
    {
        event EventHandler Closed;

        Window Owner { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
        double Height { get; set; }

        ITitleHost TitleHost { get; set; }
        object CurrentPlaylistItem { get; set; }
        string Filename { get; set; }
        string TitleBarText { get; set; }
        bool UseDataLink { get; set; }
        bool OpenedPlaying { get; set; }

        void Show();
        void Close();

        /// <summary>
        /// Reloads the page from the current playlist item.
        /// </summary>
        void ChangePage();
    }
}
