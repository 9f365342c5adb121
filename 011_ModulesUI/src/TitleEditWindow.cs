using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.CG;
using Components.UI.VideoControls;

namespace Modules.UI
{
    /// <summary>
    /// The window that hosts the title editor of a title (its host, playlist item and file): it
    /// shows the title file and asks its owner to close it (RequestClose).
    /// </summary>
    public class TitleEditWindow : Window, ITitleEditor
    {
        private readonly TextBlock m_FileText = new TextBlock { Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap };
        private string m_Filename;

        public event EventHandler RequestClose;

        public TitleEditWindow()
        {
            Width = 800;
            Height = 600;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;

            var close = new Button { Content = "Close", MinWidth = 75, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (s, e) => { if (RequestClose != null) RequestClose(this, EventArgs.Empty); };
            var panel = new DockPanel();
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);
            panel.Children.Add(m_FileText);
            Content = panel;
        }

        public bool IsSimpleEdit { get; set; }

        public ITitleHost TitleHost { get; set; }
        public object CurrentPlaylistItem { get; set; }
        public bool UseDataLink { get; set; }
        public bool OpenedPlaying { get; set; }

        public string Filename
        {
            get { return m_Filename; }
            set
            {
                m_Filename = value;
                m_FileText.Text = value;
            }
        }

        public string TitleBarText
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>Reloads the page from the current playlist item.</summary>
        public void ChangePage()
        {
            m_FileText.Text = m_Filename;
        }

        /// <summary>Ends the edit once the window has closed: the host and item are let go.</summary>
        public void CloseTitleEdit()
        {
            TitleHost = null;
            CurrentPlaylistItem = null;
        }
    }

    /// <summary>The title window of the HLC100, which offers the simple presets.</summary>
    public class HlcTitleWindow : TitleEditWindow
    {
        public ObservableCollection<FBBinDataItem> SimplePresets { get; set; }
    }
}
