using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Components.UI.AudioMixer;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// The prompter's output: the script is parsed and laid out here, at the display's 1280x720
    /// layout size, and rendered into pages that the native teleprompter
    /// (Processing.Teleprompter.x64.dll) scrolls, flips, marks with the eyeline cursor and sends to
    /// the network under the given source name. The native side reports the scroll position back
    /// as PrompterUpdate.
    /// </summary>
    public class PrompterNdiOutput : IDisposable
    {
        const int Xres = 1280;
        const int Yres = 720;

        IntPtr _instance;
        // Kept referenced for the instance's lifetime; native code calls them.
        readonly UnsafeNativeMethods.PositionChangedCallback _positionCallback;
        readonly UnsafeNativeMethods.PageChangedCallback _pageCallback;
        readonly UnsafeNativeMethods.ShuttleControlCallback _shuttleCallback;

        // Layout and rendering need an STA thread with a running dispatcher of their own.
        readonly Dispatcher _dispatcher;
        SimpleWordDoc _wordDoc;
        readonly List<string> _pageFiles = new List<string>();
        readonly string _pageBaseName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prompter_" + Guid.NewGuid().ToString("N") + "_");

        long _position;

        public event EventHandler<PrompterUpdateEventArgs> PrompterUpdate;
        public event EventHandler<PrompterLayoutUpdateEventArgs> PrompterLayoutUpdate;
        public event EventHandler<PrompterLoadProgressEventArgs> PrompterLoadProgress;
        public event EventHandler<ToolTipsUpdateEventArgs> ToolTipsUpdate;

        public PrompterNdiOutput(string ndiName, string groups)
        {
            Dispatcher dispatcher = null;
            using (ManualResetEvent started = new ManualResetEvent(false))
            {
                Thread thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    started.Set();
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Name = "PrompterNdiOutput";
                thread.Start();
                started.WaitOne();
            }
            _dispatcher = dispatcher;

            PrompterFontSize = 80;
            PrompterFontFamily = new FontFamily("Arial");
            PrompterFontStyle = FontStyles.Normal;

            _positionCallback = OnPositionChanged;
            _pageCallback = OnPageChanged;
            _shuttleCallback = OnShuttleControl;
            _instance = UnsafeNativeMethods.teleprompter_create(_positionCallback, _pageCallback, _shuttleCallback, ndiName, groups);
        }

        /// <summary>
        /// Finds the inputs, macros and files that script comments name.
        /// </summary>
        public AudioMixer4 AudioMixer { get; set; }

        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int PrompterFontSize { get; set; }
        public FontFamily PrompterFontFamily { get; set; }
        public FontStyle PrompterFontStyle { get; set; }

        /// <summary>
        /// Space above the first line, as the display keeps it.
        /// </summary>
        public double TopSpacing { get; set; }

        /// <summary>
        /// The top-of-screen offset into the laid-out script, in layout pixels.
        /// </summary>
        public long Position
        {
            get { return Interlocked.Read(ref _position); }
            set
            {
                Interlocked.Exchange(ref _position, value);
                UnsafeNativeMethods.teleprompter_set_position(_instance, value);
            }
        }

        public bool IsPlaying
        {
            get { return UnsafeNativeMethods.teleprompter_get_play(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_play(_instance, value); }
        }

        public double Speed
        {
            get { return UnsafeNativeMethods.teleprompter_get_speed(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_speed(_instance, (float)value); }
        }

        public float ShuttleSpeed
        {
            get { return UnsafeNativeMethods.teleprompter_get_shuttle_speed(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_shuttle_speed(_instance, value); }
        }

        public int CursorPosition
        {
            get { return UnsafeNativeMethods.teleprompter_get_cursor_pos(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_cursor_pos(_instance, value); }
        }

        public bool IsCursorVisible
        {
            get { return UnsafeNativeMethods.teleprompter_get_cursor_visible(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_cursor_visible(_instance, value); }
        }

        public bool IsCursorOnRight
        {
            set { UnsafeNativeMethods.teleprompter_set_cursor_right(_instance, value); }
        }

        public bool IsFlippedHorizontally
        {
            get { return UnsafeNativeMethods.teleprompter_get_horiz_flip(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_horiz_flip(_instance, value); }
        }

        public bool IsFlippedVertically
        {
            get { return UnsafeNativeMethods.teleprompter_get_vert_flip(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_vert_flip(_instance, value); }
        }

        public bool IsClipProgressVisible
        {
            get { return UnsafeNativeMethods.teleprompter_get_clip_progress_visible(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_clip_progress_visible(_instance, value); }
        }

        public float ClipProgress
        {
            get { return UnsafeNativeMethods.teleprompter_get_clip_progress(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_clip_progress(_instance, value); }
        }

        public bool IsWaitProgressVisible
        {
            get { return UnsafeNativeMethods.teleprompter_get_wait_progress_visible(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_wait_progress_visible(_instance, value); }
        }

        public float WaitProgress
        {
            get { return UnsafeNativeMethods.teleprompter_get_wait_progress(_instance); }
            set { UnsafeNativeMethods.teleprompter_set_wait_progress(_instance, value); }
        }

        /// <summary>
        /// Parses the script (not interactively, so its commands are matched and prepopulated);
        /// progress and the tooltips of the matched commands are reported. LayoutChanged then
        /// lays it out for output.
        /// </summary>
        public void Load(string docxFilename)
        {
            SimpleWordDoc wordDoc = null;
            _dispatcher.Invoke(() =>
            {
                wordDoc = new SimpleWordDoc(AudioMixer);
                wordDoc.PrompterLoadProgress += (sender, e) => PrompterLoadProgress?.Invoke(this, e);
                wordDoc.Load(docxFilename, false);
            });
            _wordDoc = wordDoc;

            ToolTipsUpdate?.Invoke(this, new ToolTipsUpdateEventArgs { ToolTipTextList = new Dictionary<int, string>(wordDoc.ToolTipText), ParseErrors = new Dictionary<int, bool>(wordDoc.StateErrors) });
        }

        /// <summary>
        /// Lays the script out as the display does (top space, text between the margins, bottom
        /// space down to the last line reaching the eyeline), reports where its commands, data-link
        /// zones and sections fall, and hands the rendered pages to the native output.
        /// </summary>
        public void LayoutChanged()
        {
            if (_wordDoc == null || _wordDoc.Error)
                return;

            PrompterLayoutUpdateEventArgs layout = null;
            int pageCount = 0;
            int height = 0;
            _dispatcher.Invoke(() =>
            {
                FlowDocument document = _wordDoc.Document;
                document.FontSize = PrompterFontSize;
                document.FontFamily = PrompterFontFamily;
                document.FontStyle = PrompterFontStyle;

                StackPanel stack = new StackPanel { Width = Xres, Background = Brushes.Black };
                RichTextBox text = new RichTextBox
                {
                    Document = document,
                    IsReadOnly = true,
                    Background = Brushes.Transparent,
                    Foreground = Brushes.White,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(LeftMargin, 0, RightMargin, 0),
                };
                stack.Children.Add(new Rectangle { Height = TopSpacing });
                stack.Children.Add(text);
                stack.Children.Add(new Rectangle { Height = Math.Max(0, Yres - TopSpacing) });
                stack.Measure(new Size(Xres, double.PositiveInfinity));
                stack.Arrange(new Rect(0, 0, Xres, stack.DesiredSize.Height));
                stack.UpdateLayout();

                // Script positions are the text's positions plus the space above it; the page width
                // weighs where on its line a run starts.
                _wordDoc.TopSpacing = TopSpacing;
                _wordDoc.PageWidth = Xres - LeftMargin - RightMargin;
                layout = new PrompterLayoutUpdateEventArgs
                {
                    CommandList = _wordDoc.UpdateRunLocations(),
                    DatalinkZones = _wordDoc.UpdateDatalinkZones(),
                    SectionLocations = _wordDoc.UpdateSectionLocations(),
                    InitialBuffers = _wordDoc.InitialBuffers,
                };

                height = (int)Math.Ceiling(stack.ActualHeight);
                pageCount = RenderPages(stack, height);
                // Frees the document for the next layout; a document belongs to one box at a time.
                text.Document = new FlowDocument();
            });

            PrompterLayoutUpdate?.Invoke(this, layout);

            UnsafeNativeMethods.teleprompter_load(_instance, _pageBaseName, pageCount);
            UnsafeNativeMethods.teleprompter_set_max_offset(_instance, Math.Max(0, height - Yres));
            UnsafeNativeMethods.teleprompter_layout_changed(_instance);
        }

        /// <summary>
        /// Cuts the laid-out script into Yres-high pages, written as PNGs named by the base name
        /// and the page number.
        /// </summary>
        int RenderPages(Visual content, int height)
        {
            DeletePageFiles();
            int pageCount = Math.Max(1, (height + Yres - 1) / Yres);
            for (int page = 0; page < pageCount; page++)
            {
                DrawingVisual visual = new DrawingVisual();
                using (DrawingContext dc = visual.RenderOpen())
                {
                    VisualBrush brush = new VisualBrush(content)
                    {
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Viewbox = new Rect(0, page * Yres, Xres, Yres),
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top,
                    };
                    dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, Xres, Yres));
                    dc.DrawRectangle(brush, null, new Rect(0, 0, Xres, Yres));
                }

                RenderTargetBitmap bitmap = new RenderTargetBitmap(Xres, Yres, 96.0, 96.0, PixelFormats.Pbgra32);
                bitmap.Render(visual);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                string fileName = _pageBaseName + page + ".png";
                using (FileStream file = File.Create(fileName))
                {
                    encoder.Save(file);
                }
                _pageFiles.Add(fileName);
            }
            return pageCount;
        }

        void DeletePageFiles()
        {
            foreach (string fileName in _pageFiles)
            {
                File.Delete(fileName);
            }
            _pageFiles.Clear();
        }

        void OnPositionChanged(long position)
        {
            Interlocked.Exchange(ref _position, position);
            PrompterUpdate?.Invoke(this, new PrompterUpdateEventArgs { Time = position });
        }

        /// <summary>
        /// Fills the native page buffer with a rendered page; gives 0 for a page not rendered or a
        /// buffer of another size.
        /// </summary>
        int OnPageChanged(int page, IntPtr p_bgra_buffer, int xres, int yres, int stride)
        {
            if (page < 0 || page >= _pageFiles.Count || xres != Xres || yres != Yres)
                return 0;

            using (FileStream file = File.OpenRead(_pageFiles[page]))
            {
                BitmapSource source = BitmapDecoder.Create(file, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                if (source.Format != PixelFormats.Bgra32 && source.Format != PixelFormats.Pbgra32)
                    source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
                source.CopyPixels(new Int32Rect(0, 0, xres, yres), p_bgra_buffer, stride * yres, stride);
            }
            return 1;
        }

        /// <summary>
        /// Shuttle devices steer the prompter through the livestory jog and shuttle shortcuts;
        /// their raw events need nothing here.
        /// </summary>
        void OnShuttleControl(bool status, uint eventCode, ushort type, ushort deviceNumber)
        {
        }

        public void Dispose()
        {
            if (_instance != IntPtr.Zero)
            {
                UnsafeNativeMethods.teleprompter_destroy(_instance);
                _instance = IntPtr.Zero;
            }
            DeletePageFiles();
            _dispatcher.InvokeShutdown();
        }
    }
}
