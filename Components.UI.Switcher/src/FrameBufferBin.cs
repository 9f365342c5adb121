/*
 * Builds and runs a bin of frame-buffer tiles. The constructor creates one FrameBufferItem per
 * frame-buffer column, animated ones first and static ones after. It places them in two grids,
 * keys them by column index and restores the saved selection. Shortcut triggers address a buffer
 * by its 1-based position in that dictionary, then either call the item's methods or re-fire a
 * per-buffer shortcut. File-watcher XML comes in through FramebufferBinServer, is queued by
 * AddFc3Message and is parsed on a background thread that calls UpdateInput or InputLoaded with a
 * zero-based position. A second background thread marks animated buffers as rendered when named
 * wait handles fire, and both worker loops test an exit flag that is set when the application
 * exits.
 */
using Components.UI.Config;
using Framework.UI;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces;
using Framework.UI.Video.WebServer;
using Framework.Publishing;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using PlaybackSettings = Framework.UI.Video.Switcher.PlaybackSettings.PlaybackSettings;
using FrameWork.Communication3.CLR;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Controls;

namespace Components.UI.Switcher
{
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;

    /// <summary>
    /// Interaction logic for FrameBufferBin.xaml
    /// </summary>
    public partial class FrameBufferBin : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every FrameBufferBin. Each constructor that runs outside
        /// design mode replaces it, and every item's physical input is taken from its
        /// PhysicalInputs list.
        /// </summary>
        private static PlaybackSettings m_PlaybackSettings;
        /// <summary>
        /// Items are added in creation order with the animated buffers first, so position i here is
        /// the buffer that wait handle i stands for in LiveGfxLoadedThreadProc.
        /// </summary>
        public ObservableCollection<FrameBufferItem> FrameBuffers { get; set; } = new ObservableCollection<FrameBufferItem>();
        /// <summary>
        /// Keyed by column index. Shortcut indices, UpdateInput and InputLoaded address items by
        /// their position when the keys are enumerated, not by the key itself.
        /// </summary>
        private Dictionary<Int32, FrameBufferItem> m_fbItems = new Dictionary<Int32, FrameBufferItem>();
        /// <summary>
        /// Filled by AddFc3Message with raw message strings and drained by the blocking Take in
        /// Fc3ThreadProc.
        /// </summary>
        private BlockingCollection<String> _fcMessages = new BlockingCollection<String>();
        /// <summary>
        /// 1-based position of the selected buffer among the m_fbItems keys, saved in the session
        /// attribute selected_buffer.
        /// </summary>
        private Int32 m_selectedBuffer = 1;
        /// <summary>
        /// Held by OnLnkXmlUpdated while it updates _bufferUpdates and _lastBufferUpdates and
        /// builds the published page.
        /// </summary>
        private Object _lockBufferUpdatesList = new Object();
        private Queue<XElement> _bufferUpdates = new Queue<XElement>();
        /// <summary>
        /// Holds the latest wrapped update for each name of its first child element, so the
        /// published page keeps one entry per name instead of every update received.
        /// </summary>
        private Dictionary<String, XElement> _lastBufferUpdates = new Dictionary<String, XElement>();

        /// <summary>
        /// Read once per process. The rendered-watcher thread starts only when this setting equals
        /// "true", in any letter case.
        /// </summary>
        private static readonly bool _supportsAnimatedTitles = FrameWork.Versions.CLR.Access.Setting("/features/animated_titles").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Receives the combined buffers XML under the page name frame_buffers each time a link
        /// update arrives.
        /// </summary>
        private PageDictionary _pageDict = new PageDictionary();
        /// <summary>
        /// One auto-reset handle per animated buffer. It stays null when animated titles are off or
        /// there are no animated buffers, and then both watcher procs return at once.
        /// </summary>
        private WaitHandle[] waitHandles;
        /// <summary>
        /// Endpoint that passes every incoming message on to AddFc3Message.
        /// </summary>
        private FramebufferBinServer m_server;

        /// <summary>
        /// Raised by OnRequestBufferConfig with the requesting item as sender.
        /// </summary>
        public event EventHandler<RequestConfigArgs> RequestBufferConfig;


        /// <summary>
        /// The FC3 thread starts before the design-mode check, so it also runs in the designer.
        /// Everything after that check needs PlaybackSettings and the shortcut system. Animated
        /// buffers take positions 1..N and static buffers take N+1..TotalFrmBfrs, and each buffer
        /// number equals its position. The selection is restored only after m_fbItems is filled,
        /// because its range check uses the item count.
        /// </summary>
        public FrameBufferBin()
        {
            #region Logic to displose of waiting thread on exit
            // The handler only sets the flag. Each worker loop sees it the next time it tests its
            // loop condition.
            Application.Current.Exit += (a, b) =>
            {
                exit = true;
            };
            #endregion
            // Consumer of _fcMessages. It is a background thread, so being blocked in Take does
            // not keep the process alive at exit.
            new Thread(new ParameterizedThreadStart(Fc3ThreadProc)) { IsBackground = true, Name = "FrameBufferBin FC3 message handler" }.Start();
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                m_PlaybackSettings = new PlaybackSettings();
            }

            this.InitializeComponent();

            // In the designer no items, shortcuts, server or watcher threads are created.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            // Returns at once. The handlers are attached later on the dispatcher, once the
            // shortcut system reports it is initialized.
            HookShortcutTriggers();

            if (Switcher.process_Incoming_Source_Changes != null)
            {
                Switcher.process_Incoming_Source_Changes.InputChanged += new EventHandler<InputChangedArgs>(process_Incoming_Source_Changes_InputChanged);
            }

            // Removes any children declared in XAML, so the grids hold only the items built below.
            if (Animated_UniformGrid.Children.Count > 0)
            {
                Animated_UniformGrid.Children.Clear();
            }

            if (Static_UniformGrid.Children.Count > 0)
            {
                Static_UniformGrid.Children.Clear();
            }

            string firstDirectory = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.FrameBuffer);

            // The animated buffers are the first numOfFrmBfrsSupportAnim columns of the
            // frame-buffer column list, and HTML support goes to the first numOfFrmBfrsSupportHtml
            // of those, not to a separate set.
            int numOfFrmBfrsSupportAnim = Versioning.NumOfFrmBfrsSupportAnim;
            int numOfFrmBfrsSupportHtml = Versioning.NumOfFrmBfrsSupportHtml;
            if (numOfFrmBfrsSupportAnim == 0)
            {
                AnimatedHeader.Visibility = System.Windows.Visibility.Collapsed;
                Animated_UniformGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                AnimatedHeader.Visibility = System.Windows.Visibility.Visible;
                Animated_UniformGrid.Visibility = System.Windows.Visibility.Visible;
                if (numOfFrmBfrsSupportHtml > 0)
                {
                    AnimationHeaderTextblock.Text = "ANIMATION AND HTML";
                }

            }
            for (Int32 i = 0; i < numOfFrmBfrsSupportAnim; i++)
            {
                Column col = ColumnList.GetColumnList(Constants.ColumnType.FrameBuffer)[i];
                // Pads PhysicalInputs with default entries until ColumnIndex is a valid index.
                // With 2 entries and ColumnIndex 4 it adds 3, which leaves Count at 5.
                while (m_PlaybackSettings.PhysicalInputs.Count - 1 < col.ColumnIndex)
                {
                    m_PlaybackSettings.AddDefaultItemToList("PhysicalInputs", null);
                }
                // The second argument is the 1-based buffer number, the same value that is
                // assigned to BufferNumber below.
                FrameBufferItem fbItem = new FrameBufferItem(m_PlaybackSettings.PhysicalInputs[col.ColumnIndex], i + 1);
                fbItem.RequestBufferConfig += OnRequestBufferConfig;
                fbItem.LnkXmlUpdated += new EventHandler<UpdateBufferXmlEventArgs>(OnLnkXmlUpdated);

                fbItem.FBColumn = col;
                // Counting down grants HTML to the first animated buffers only. With 3 animated
                // buffers and 1 HTML buffer, only buffer 1 gets SupportsHtml.
                if (numOfFrmBfrsSupportHtml > 0)
                {
                    fbItem.SupportsHtml = true;
                    numOfFrmBfrsSupportHtml--;
                }

                fbItem.SupportsAnimation = true;
                // A negative top and right margin makes neighbouring tiles overlap by one unit.
                fbItem.Margin = new System.Windows.Thickness(0d, -1d, -1d, 0d);
                fbItem.WatchFolder = firstDirectory;

                if (fbItem.FBColumn != null)
                {
                    Int32 key = fbItem.FBColumn.ColumnIndex;
                    fbItem.BufferNumber = i + 1;
                    fbItem.AttachToShortcuts();
                    // Add throws if two columns share a ColumnIndex, which would stop the
                    // constructor.
                    m_fbItems.Add(key, fbItem);
                    FrameBuffers.Add(fbItem);
                    Animated_UniformGrid.Children.Add(fbItem);

                    try
                    {
                        // Each buffer gets a watch subfolder named BUFFER plus its number, for
                        // example BUFFER 3. Any error is swallowed, so a missing or read-only
                        // watch folder does not stop construction.
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(fbItem.WatchFolder, "BUFFER " + fbItem.BufferNumber.ToString())))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(fbItem.WatchFolder, "BUFFER " + fbItem.BufferNumber.ToString()));
                        }
                    }
                    catch { }

                    // The path is built by plain concatenation of the session directory, presets\
                    // and the item's shortcut prefix.
                    string presetDir = SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + fbItem.ShortcutsPrefix.ToString();
                    if (!System.IO.Directory.Exists(presetDir))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(presetDir);
                        }
                        catch { }
                    }

                    // Publishes the item's starting state under names built from its prefix, so
                    // shortcut consumers see rendered, loading and filename values from the start.
                    // A null filename is published as an empty string.
                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_has_rendered", fbItem.HasRendered);
                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_is_loading", fbItem.IsLoading);
                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_filename", (fbItem.FbDataItem.Filename != null ? fbItem.FbDataItem.Filename : ""));
                }
            }

            // If no static buffers found do not display the static header.
            if (Versioning.NumOfFrmBfrs == 0)
            {
                StaticHeader.Visibility = System.Windows.Visibility.Collapsed;
                Static_UniformGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                StaticHeader.Visibility = System.Windows.Visibility.Visible;
                Static_UniformGrid.Visibility = System.Windows.Visibility.Visible;
            }
            // Static buffers continue the numbering after the animated ones. With 2 animated and 5
            // in total, i runs from 2 to 4 and the buffers are numbered 3 to 5.
            for (Int32 i = numOfFrmBfrsSupportAnim; i < Versioning.TotalFrmBfrs; i++)
            {
                Column col = ColumnList.GetColumnList(Constants.ColumnType.FrameBuffer)[i];
                while (m_PlaybackSettings.PhysicalInputs.Count - 1 < col.ColumnIndex)
                {
                    m_PlaybackSettings.AddDefaultItemToList("PhysicalInputs", null);
                }
                FrameBufferItem fbItem = new FrameBufferItem(m_PlaybackSettings.PhysicalInputs[col.ColumnIndex], i + 1);
                fbItem.RequestBufferConfig += OnRequestBufferConfig;
                fbItem.LnkXmlUpdated += new EventHandler<UpdateBufferXmlEventArgs>(OnLnkXmlUpdated);

                fbItem.FBColumn = col;
                // Same setup as the animated loop, except that no HTML flag is set and the item
                // goes into Static_UniformGrid.
                fbItem.SupportsAnimation = false;
                fbItem.Margin = new System.Windows.Thickness(0d, -1d, -1d, 0d);
                fbItem.WatchFolder = firstDirectory;

                if (fbItem.FBColumn != null)
                {
                    Int32 key = fbItem.FBColumn.ColumnIndex;
                    fbItem.BufferNumber = i + 1;
                    fbItem.AttachToShortcuts();
                    m_fbItems.Add(key, fbItem);
                    FrameBuffers.Add(fbItem);
                    Static_UniformGrid.Children.Add(fbItem);

                    try
                    {
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(fbItem.WatchFolder, "BUFFER " + fbItem.BufferNumber.ToString())))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(fbItem.WatchFolder, "BUFFER " + fbItem.BufferNumber.ToString()));
                        }
                    }
                    catch { }

                    string presetDir = SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + fbItem.ShortcutsPrefix.ToString();
                    if (!System.IO.Directory.Exists(presetDir))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(presetDir);
                        }
                        catch { }
                    }

                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_has_rendered", fbItem.HasRendered);
                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_is_loading", fbItem.IsLoading);
                    Shortcuts.GetShortcuts().SetState(fbItem.ShortcutsPrefix + "_filename", (fbItem.FbDataItem.Filename != null ? fbItem.FbDataItem.Filename : ""));
                }
            }

            // A missing or non-numeric attribute falls back to 1, and that value is written back
            // to the session. An out-of-range stored value is also reset to 1 but is not written
            // back.
            if (!Int32.TryParse(SessionHandler.GetSessionHandler().GetAttribute("selected_buffer", "framebuffers"), out m_selectedBuffer))
            {
                m_selectedBuffer = 1;
                SessionHandler.GetSessionHandler().SetAttribute("selected_buffer", m_selectedBuffer.ToString(), "framebuffers", true);
            }
            if (m_selectedBuffer < 1 || m_selectedBuffer > m_fbItems.Count)
            {
                m_selectedBuffer = 1;
            }

            // Publishes the restored selection before the items are marked, so shortcut state and
            // tiles agree from the start.
            Shortcuts.GetShortcuts().SetState("framebuffer_select", m_selectedBuffer);
            foreach (KeyValuePair<Int32, FrameBufferItem> kv in m_fbItems)
            {
                // The selected buffer is a 1-based position in insertion order, resolved to its
                // column-index key before matching.
                kv.Value.IsSelected = kv.Key == m_fbItems.Keys.ElementAt(m_selectedBuffer - 1);
            }

            // Messages sent to this comm point are forwarded by the server to AddFc3Message.
            m_server = new FramebufferBinServer(this, @"UI|filewatcher:response");

            if (_supportsAnimatedTitles && numOfFrmBfrsSupportAnim > 0)
            {
                // Handle i belongs to buffer i+1, so the handles are named buffer1rendered,
                // buffer2rendered and so on. Because they are named system events, anything that
                // opens the same name can signal them.
                waitHandles = new WaitHandle[numOfFrmBfrsSupportAnim];
                for (Int32 i = 0; i < numOfFrmBfrsSupportAnim; i++)
                {
                    waitHandles[i] = new EventWaitHandle(false, EventResetMode.AutoReset, String.Format("buffer{0}rendered", (i + 1)));
                }
                new Thread(new ParameterizedThreadStart(LiveGfxLoadedThreadProc)) { IsBackground = true, Name = "FrameBufferBin LiveGfx Loaded watcher" }.Start();
            }
        }


        /// <summary>
        /// Returns the settings created by the most recently constructed bin, or null if none has
        /// been built outside design mode.
        /// </summary>
        public static PlaybackSettings PlaybackSettings => m_PlaybackSettings;

        /// <summary>
        /// Polls every 20 ms on a pool thread until the shortcut system reports it is initialized.
        /// The loop allows 1500 polls, about 30 seconds, and attaches no handler if that time runs
        /// out. The attachments are queued to the UI thread with BeginInvoke, and the polling task
        /// returns as soon as they are scheduled.
        /// </summary>
        private void HookShortcutTriggers()
        {
            Task.Run(() =>
            {
                Shortcuts ShortcutsHandler = Shortcuts.GetShortcuts();
                for (Int32 t = 0; t < 30000; t = t + 20)
                {
                    if (Shortcuts.GetShortcuts().IsInitialized)
                    {

                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShortcutsHandler.AttachToShortcut("framebuffer_add", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_clear", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_speed", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_preset_assign", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_preset_select", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_play", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_stop", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_rehearse", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_select", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_set_line_property", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_set_image_property", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_begin_edit", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_end_edit", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_save_png", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_store_data_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_clear_data_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_rename_data_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_select_data_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_set_layer_enabled", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_set_all_layers_enabled", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_store_anim_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_clear_anim_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_rename_anim_preset", OnFBShortcutTrigger);
                            ShortcutsHandler.AttachToShortcut("framebuffer_title_select_anim_preset", OnFBShortcutTrigger);

                        }), new object[0]);
                        return;
                    }
                    Thread.Sleep(20);
                }
            });
        }

        /// <summary>
        /// The target buffer is the "index" value if one is given. Otherwise it is the selected
        /// buffer, clamped into 1..Count and stored back; for example, with 3 items and
        /// m_selectedBuffer 5 it becomes 3. A position outside 1..Count ends handling, and a valid
        /// position is turned into its column-index key by enumeration position.
        /// </summary>
        private void OnFBShortcutTrigger(object sender, ShortcutEventArgs e)
        {
            Int32 buffer = (e.HasValue("index") ? (Int32)e.GetValue("index") : -1);
            if (buffer == -1)
            {
                m_selectedBuffer = Math.Max(1, Math.Min(m_fbItems.Count, m_selectedBuffer));
                buffer = m_selectedBuffer;
            }
            if (buffer < 1 || buffer > m_fbItems.Count) return;

            Int32 key = m_fbItems.Keys.ElementAt(buffer - 1);
            if (m_fbItems[key] == null || !m_fbItems.ContainsKey(key)) return;

            switch (e.ShortcutName)
            {
                // The new selection comes from e.Value, while "index" only had to pass the range
                // check above. Nothing happens if the value is not an Int32 or equals the current
                // selection, and an out-of-range value posts a notification instead.
                case "framebuffer_select":
                    if (e.Value != null && e.Value.GetType() == typeof(Int32))
                    {
                        buffer = (Int32)e.Value;
                        if (buffer != m_selectedBuffer)
                        {
                            if (buffer < 1 || buffer > m_fbItems.Count)
                            {
                                NotificationSystem.Instance.AddMessage("framebuffer_select: invalid index value.", PriorityLevel.Normal);
                                return;
                            }
                            Shortcuts shortcuts = Shortcuts.GetShortcuts();
                            m_selectedBuffer = buffer;

                            shortcuts.SetState("framebuffer_select", m_selectedBuffer);
                            foreach (KeyValuePair<Int32, FrameBufferItem> kv in m_fbItems)
                            {
                                // Every item is recomputed, so only the item at the new position
                                // shows as selected.
                                kv.Value.IsSelected = kv.Key == m_fbItems.Keys.ElementAt(m_selectedBuffer - 1);
                            }

                            // Saves the new selection to the session, then serializes the newly
                            // selected item. Any failure while serializing is ignored.
                            SessionHandler.GetSessionHandler().SetAttribute("selected_buffer", m_selectedBuffer.ToString(), "framebuffers", true);
                            try
                            {
                                Int32 i = m_fbItems.Keys.ElementAt(buffer - 1);
                                m_fbItems[i].Serialize(false);
                            }
                            catch { }
                        }
                    }
                    break;

                // Loads the file only when the buffer holds no file or a different path;
                // ComparePaths returning 0 means the same path, so adding the current file again
                // does nothing. A missing filename becomes an empty string.
                case "framebuffer_add":
                    string fname = (e.HasValue("filename") ? (String)e.GetValue("filename") : String.Empty);
                    if (m_fbItems[key].FbDataItem != null)
                    {
                        if (String.IsNullOrEmpty(m_fbItems[key].FbDataItem.Filename) ||
                            Framework.UI.IoPathUtilities.ComparePaths(m_fbItems[key].FbDataItem.Filename, fname) != 0)
                        {
                            m_fbItems[key].AddFile(fname);
                        }
                    }
                    break;

                case "framebuffer_clear":
                    m_fbItems[key].ClearSelectedPreset();
                    break;

                // A numeric speed value takes priority. Otherwise a speed name, in any case, is
                // mapped: slow or s to 0.5, medium or m to 1.0, fast or f to 2.0, pause or p to 0.
                // Any other name, or no name, returns without changing the speed; for example,
                // speed_name "F" gives 2.0.
                case "framebuffer_speed":
                    double speed = (e.HasValue("speed") ? (Double)e.GetValue("speed") : Double.NaN);
                    if (Double.IsNaN(speed))
                    {
                        String speed_name = (e.HasValue("speed_name") ? (String)e.GetValue("speed_name") : String.Empty).ToLower();
                        if (speed_name == "slow" || speed_name == "s")
                        {
                            speed = 0.5;
                        }
                        else if (speed_name == "medium" || speed_name == "m")
                        {
                            speed = 1.0;
                        }
                        else if (speed_name == "fast" || speed_name == "f")
                        {
                            speed = 2.0;
                        }
                        else if (speed_name == "pause" || speed_name == "p")
                        {
                            speed = 0.0;
                        }
                        else
                        {
                            return;
                        }
                    }
                    // Narrowed to Single because UISpeed takes that type.
                    m_fbItems[key].PhysicalInput.UISpeed = (Single)speed;
                    break;

                // When the buffer holds no file or a different file, PresetAssign loads it with
                // the given select flag and anim preset (default 1), and handling ends there. When
                // the same file is already loaded, only an anim_preset that was actually supplied
                // is applied, through SelectAnimPreset.
                case "framebuffer_preset_assign":
                    String filename = (e.HasValue("filename") ? (String)e.GetValue("filename") : String.Empty);
                    bool select = (e.HasValue("select") ? (bool)e.GetValue("select") : false);
                    int anim = (e.HasValue("anim_preset") ? (int)e.GetValue("anim_preset") : 1);
                    if (m_fbItems[key].FbDataItem != null)
                    {
                        if (String.IsNullOrEmpty(m_fbItems[key].FbDataItem.Filename) ||
                            Framework.UI.IoPathUtilities.ComparePaths(m_fbItems[key].FbDataItem.Filename, filename) != 0)
                        {
                            m_fbItems[key].PresetAssign(-1, filename, select, anim);
                            return;
                        }
                    }

                    if (e.HasValue("anim_preset"))
                    {
                        m_fbItems[key].SelectAnimPreset(anim, true);
                    }
                    break;

                case "framebuffer_play":
                    m_fbItems[key].StartPlay();
                    break;

                case "framebuffer_stop":
                    m_fbItems[key].StopPlay();
                    break;

                case "framebuffer_rehearse":
                    m_fbItems[key].RehearsePlay();
                    break;

                // Any other framebuffer_ shortcut, such as the title ones, is fired again as a
                // shortcut for the selected buffer. The name is rebuilt without its leading
                // framebuffer, so framebuffer_title_save_png with m_selectedBuffer 2 becomes
                // bfr2_title_save_png. The "index" value plays no part in the new name.
                default:
                    if (e.ShortcutName.StartsWith("framebuffer_"))
                    {
                        String shortcut_suffix = ControlsHelper.RemoveStrFromBeginning(e.ShortcutName, "framebuffer");
                        String target_shortcut = String.Format("bfr{0}{1}", m_selectedBuffer, shortcut_suffix);
                        // The copy gets the new name and is marked as created by a delegate, while
                        // the original is marked as delegated. The copy is then processed at once.
                        ShortcutEventArgs new_args = e.Clone();
                        new_args.ShortcutName = target_shortcut;
                        new_args.CreatedByDelegate = true;

                        e.Delegated = true;
                        Shortcuts.GetShortcuts().TriggerShortcut(target_shortcut, new_args, ShortcutProcessing.ProcessNow, false);
                    }
                    break;
            }
        }



        #region Refactoring this so we can call it from bottom of function
        /// <summary>
        /// Copies a folder tree and creates each destination folder as needed. Existing files are
        /// overwritten, and a failure to copy one file is skipped, but errors while listing files
        /// or folders reach the caller.
        /// </summary>
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);

            // Get all files
            string[] files = Directory.GetFiles(sourceFolder);

            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                try
                {
                    File.Copy(file, dest, true);
                }
                catch
                {
                    // Should not fail. Nothing as when using in the path as we want to fail silently
                }
            }

            // Get all sub folders
            string[] folders = Directory.GetDirectories(sourceFolder);

            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                // Each subfolder is copied into a folder of the same name under the destination.
                CopyFolder(folder, dest);
            }
        }
        #endregion

        /// <summary>
        /// index is a zero-based position, unlike the 1-based shortcut index, and out-of-range
        /// values are ignored. Marks the item at that position as loading the given file. It is
        /// called from the FC3 thread.
        /// </summary>
        public void UpdateInput(int index, String filename)
        {
            if (index < 0 || index > m_fbItems.Count - 1) return;
            if(index < m_fbItems.Keys.Count())
            {
                Int32 key = m_fbItems.Keys.ElementAt(index);
                if (m_fbItems.ContainsKey(key) && m_fbItems[key] != null)
                {
                    m_fbItems[key].FileLoading(filename);
                }
            }
        }

        /// <summary>
        /// Uses the same zero-based addressing as UpdateInput, but reports that the file has
        /// finished loading.
        /// </summary>
        public void InputLoaded(int index, string filename)
        {
            if (index < 0 || index > m_fbItems.Count - 1) return;
            if (index < m_fbItems.Keys.Count())
            {
                Int32 key = m_fbItems.Keys.ElementAt(index);
                if (m_fbItems.ContainsKey(key) && m_fbItems[key] != null)
                {
                    m_fbItems[key].FileLoaded(filename);
                }
            }
        }

        /// <summary>
        /// For each column key, sets the program and preview flags from ActiveColumnSources, which
        /// is indexed by that key. The main flag takes priority over the preview flag. When neither
        /// flag is set, the item still counts as on preview if the preview state's First equals its
        /// key.
        /// </summary>
        private void process_Incoming_Source_Changes_InputChanged(object sender, InputChangedArgs e)
        {
            if (e == null) return;

            foreach (Int32 key in m_fbItems.Keys)
            {
                // An empty ActiveColumnSources list clears both flags on every item without
                // indexing into it.
                if (e.ActiveColumnSources.Count == 0 || (SourceActive)e.ActiveColumnSources[key] == SourceActive.None)
                {
                    m_fbItems[key].IsOnProgram = false;
                    m_fbItems[key].IsOnPreview = false;
                }
                else if ((e.ActiveColumnSources[key] & SourceActive.ActiveOnMain) == SourceActive.ActiveOnMain)
                {
                    m_fbItems[key].IsOnProgram = true;
                    m_fbItems[key].IsOnPreview = false;
                }
                else if ((e.ActiveColumnSources[key] & SourceActive.ActiveOnPreview) == SourceActive.ActiveOnPreview)
                {
                    m_fbItems[key].IsOnProgram = false;
                    m_fbItems[key].IsOnPreview = true;
                }
                else if (e.AllStates[eAllSwitcherSources.Preview].First == key)
                {
                    m_fbItems[key].IsOnProgram = false;
                    m_fbItems[key].IsOnPreview = true;
                }
                else
                {
                    m_fbItems[key].IsOnProgram = false;
                    m_fbItems[key].IsOnPreview = false;
                }
            }
        }


        /// <summary>
        /// Each update is wrapped in a buffers element and queued, and it replaces the earlier
        /// entry that has the same first-child name. The whole set is then republished with the
        /// current selection as an attribute. For example, updates whose first children are named
        /// A, B and then A again publish the second A together with B. An update with no child
        /// elements is only queued.
        /// </summary>
        public void OnLnkXmlUpdated(object sender, UpdateBufferXmlEventArgs e)
        {
            lock (_lockBufferUpdatesList)
            {
                if (e.LnkXml != null)
                {
                    XElement elem = new XElement("buffers", e.LnkXml);
                    _bufferUpdates.Enqueue(elem);
                    if (elem.Elements().Count() > 0 && elem.Elements().First().Name != null)
                    {
                        _lastBufferUpdates[elem.Elements().First().Name.ToString()] = elem;

                        XElement output = new XElement("buffers",
                            new XAttribute("selected_buffer", m_selectedBuffer)
                        );
                        foreach (KeyValuePair<String, XElement> kv in _lastBufferUpdates)
                        {
                            output.Add(kv.Value.Elements());
                        }

                        _pageDict.UpdatePage("frame_buffers", output.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Passes the request on with the original sender, so subscribers can tell which item
        /// asked. Nothing happens when there are no subscribers.
        /// </summary>
        private void OnRequestBufferConfig(object sender, RequestConfigArgs args)
        {
            if (RequestBufferConfig != null)
            {
                RequestBufferConfig(sender, args);
            }
        }

        #region FC3 Communication

        /// <summary>
        /// Null messages are dropped. Once adding is complete, Add throws, and that exception is
        /// swallowed here. OperationCanceledException marks the collection complete, so later
        /// messages are dropped the same way.
        /// </summary>
        public void AddFc3Message(String messageString)
        {
            if (messageString == null) return;
            try
            {
                _fcMessages.Add(messageString);
            }
            catch (OperationCanceledException)
            {
                _fcMessages.CompleteAdding();
            }
            catch
            {
                // Dont really care here as it's just debug info
            }
        }

        /// <summary>
        /// Runs LiveGfxLoadedThreadProc through ExceptionLogger again and again until exit, so an
        /// exception is logged and watching starts over instead of ending the thread.
        /// </summary>
        private void LiveGfxLoadedSafeThreadProc(Object state)
        {
            if(waitHandles == null || !_supportsAnimatedTitles)
            {
                return;
            }
            while(!exit)
            {
                ExceptionLogger.PerformActionAndLogExceptions<Object>(LiveGfxLoadedThreadProc, state);                
            }
        }

        /// <summary>
        /// Set only by the Application.Exit handler in the constructor and read by all four worker
        /// loops.
        /// </summary>
        private bool exit;
        /// <summary>
        /// Waits at most 500 ms at a time, so exit is seen within about half a second. WaitAny
        /// returns the index of the signalled handle, which is also the position in FrameBuffers.
        /// Since animated buffers come first, handle 0 (buffer1rendered) sets HasRendered on buffer
        /// 1. The handles are auto-reset, so each signal is handled once.
        /// </summary>
        private void LiveGfxLoadedThreadProc(Object state)
        {
            if (waitHandles == null || !_supportsAnimatedTitles)
            {
                return;
            }

            while (!exit)
            {
                int i = WaitHandle.WaitAny(waitHandles, 500);
                if (i != WaitHandle.WaitTimeout && i > -1 && i < waitHandles.Length)
                {
                    FrameBuffers[i].HasRendered = true;
                }
            }
        }

        /// <summary>
        /// Same wrapper as LiveGfxLoadedSafeThreadProc, but around Fc3ThreadProc.
        /// </summary>
        private void Fc3SafeThreadProc(Object state)
        {
            while (!exit)
            {
                ExceptionLogger.PerformActionAndLogExceptions<Object>(Fc3ThreadProc, state);
            }
        }

        /// <summary>
        /// Take blocks until a message arrives, so exit is only tested again after a message has
        /// been taken. Parse errors and other exceptions are swallowed and the loop goes on.
        /// OperationCanceledException marks the queue complete and ends the thread.
        /// </summary>
        private void Fc3ThreadProc(Object state)
        {
            Int32 input = -1;

            while (!exit)
            {
                try
                {
                    XElement msg = XElement.Parse(_fcMessages.Take());
                    if (msg == null) continue;
                    switch (msg.Name.ToString())
                    {
                        case "filewatcher":
                            // Only filewatcher root elements are handled, and any other element
                            // name is ignored.
                            if (msg.Attribute("input") == null && msg.Attribute("filename") == null) break;
                            input = -1;
                            String filename = msg.Attribute("filename").Value;
                            bool loading = false;
                            // A status that contains "loading", in any case, means loading is
                            // still in progress and calls UpdateInput; any other status, or none,
                            // calls InputLoaded. For example, input="0" with status="Loading"
                            // gives UpdateInput(0, filename) for the first item.
                            if (msg.Attribute("status") != null && !String.IsNullOrEmpty(msg.Attribute("status").Value))
                            {
                                loading = msg.Attribute("status").Value.ToLower().Contains("loading");
                            }
                            // A non-numeric input attribute is ignored.
                            if (Int32.TryParse(msg.Attribute("input").Value, out input))
                            {
                                if (loading)
                                {
                                    UpdateInput(input, filename);
                                }
                                else
                                {
                                    InputLoaded(input, filename);
                                }                                                           
                            }
                            break;
                    }
                }
                catch (OperationCanceledException)
                {
                    _fcMessages.CompleteAdding();
                    return;
                }
                catch
                {
                    // Dont really care here as it's just debug info
                }
            }
        }


        #endregion
    }


    /// <summary>
    /// Links the communications layer to the bin. Each received message's data string goes to
    /// AddFc3Message, so it is handled on the FC3 thread rather than on the thread that calls
    /// ProcessXml.
    /// </summary>
    public class FramebufferBinServer : CommunicationsServerInterface
    {
        private FrameBufferBin m_fbBin;
        private Server m_server;

        public FramebufferBinServer(FrameBufferBin fbBin, String frameCommPoint)
        {
            m_fbBin = fbBin;
            m_server = new Server(frameCommPoint, this);
        }

        public override void ProcessXml(Xml p_msg)
        {
            // Messages are dropped when no bin is attached.
            if (m_fbBin == null) return;
            m_fbBin.AddFc3Message(p_msg.GetDataString());
        }
    }


    /// <summary>
    /// Event data that carries the column of the buffer asking for configuration. It is null until
    /// the raiser sets Column.
    /// </summary>
    public class RequestConfigArgs : EventArgs
    {
        private Column _Col;
        public Column Column
        {
            get { return _Col; }
            set { _Col = value; }
        }


        #region Our custom Constructor For This Class
        /// <summary>
        /// Create our custom constructorgenerico for this class
        /// </summary>
        public RequestConfigArgs() { } // null arguments

        #endregion

    }
}
