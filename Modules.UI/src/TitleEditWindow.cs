using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.DDR.Models;
using Components.UI.VideoControls;
using Processing.Text.CLR;

namespace Modules.UI
{
    /// <summary>
    /// The window that hosts the title editor of a title (its host, playlist item and file): it
    /// shows the title file and its text fields, each edited with a TextControl and written back to
    /// the file when the edit is kept, and asks its owner to close it (RequestClose).
    /// </summary>
    public class TitleEditWindow : Window, ITitleEditor
    {
        private readonly TextBlock m_FileText = new TextBlock { Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap };
        private readonly StackPanel m_Fields = new StackPanel { Margin = new Thickness(8) };
        private string m_Filename;
        private List<TextLine> m_Lines;

        public event EventHandler RequestClose;

        public TitleEditWindow()
        {
            Width = 800;
            Height = 600;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;

            var close = new Button { Content = "Close", MinWidth = 75, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            // The HLC100's window has no owner listening for RequestClose: it closes itself.
            close.Click += (s, e) => { if (RequestClose != null) RequestClose(this, EventArgs.Empty); else Close(); };
            m_Fields.AddHandler(TextControl.TextUpdatedEvent, new RoutedEventHandler(OnTextUpdated));
            var panel = new DockPanel();
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);
            DockPanel.SetDock(m_FileText, Dock.Top);
            panel.Children.Add(m_FileText);
            panel.Children.Add(new ScrollViewer { Content = m_Fields, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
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
                LoadFields();
            }
        }

        public string TitleBarText
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>Reloads the page from the current playlist item (a frame buffer's title or a player's title clip).</summary>
        public void ChangePage()
        {
            var title = CurrentPlaylistItem as FBBinDataItem;
            var clip = CurrentPlaylistItem as ClipModel;
            Filename = title != null ? title.Filename : clip != null ? clip.Path : m_Filename;
        }

        /// <summary>One row per text field of the title: its text, under the TextControl that edits it.</summary>
        private void LoadFields()
        {
            m_Lines = TitleText.Read(m_Filename);
            m_Fields.Children.Clear();
            foreach (TextLine line in m_Lines)
            {
                var row = new Grid { MinHeight = 32, Margin = new Thickness(0, 2, 0, 2) };
                row.Children.Add(new TextBlock { Text = line.Text, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4) });
                row.Children.Add(new TextControl { TextLine = line, UseDataLink = UseDataLink });
                m_Fields.Children.Add(row);
            }
        }

        /// <summary>A field's edit was kept: its row shows the new text and the title file gets it.</summary>
        private void OnTextUpdated(object sender, RoutedEventArgs e)
        {
            var control = (TextControl)e.OriginalSource;
            ((TextBlock)((Grid)control.Parent).Children[0]).Text = control.TextLine.Text;
            TitleText.Write(m_Filename, m_Lines);
        }

        /// <summary>Ends the edit once the window has closed: the host and item are let go.</summary>
        public void CloseTitleEdit()
        {
            TitleHost = null;
            CurrentPlaylistItem = null;
        }
    }

    /// <summary>
    /// The text fields of a title file: the lines of the title's data (data/line, their text
    /// attribute), in order, each as a TextLine; a text of several lines is a paragraph.
    /// </summary>
    public static class TitleText
    {
        /// <summary>The fields of the file; none when there is no such file.</summary>
        public static List<TextLine> Read(string filename)
        {
            var fields = new List<TextLine>();
            if (File.Exists(filename))
            {
                foreach (XElement line in Lines(XElement.Load(filename)))
                {
                    string text = (string)line.Attribute("text") ?? string.Empty;
                    fields.Add(new TextLine { Text = text, IsParagraph = text.Contains("\n") });
                }
            }
            return fields;
        }

        /// <summary>Writes each field's text into its line of the file, in the order Read gave them.</summary>
        public static void Write(string filename, List<TextLine> fields)
        {
            XElement title = XElement.Load(filename);
            int i = 0;
            foreach (XElement line in Lines(title).Take(fields.Count))
                line.SetAttributeValue("text", fields[i++].Text);
            title.Save(filename);
        }

        private static IEnumerable<XElement> Lines(XElement title)
        {
            return title.Elements("data").Elements("line");
        }
    }

    /// <summary>The title window of the HLC100, which offers the simple presets.</summary>
    public class HlcTitleWindow : TitleEditWindow
    {
        public ObservableCollection<FBBinDataItem> SimplePresets { get; set; }
    }
}
