/*
 * Drives the DDR clip list's drag-and-drop feedback, preset persistence and media-name tracking.
 * During a drag, DragOver throttles auto-scrolling, lights bumpers on the gap under the pointer
 * and records _dropIndex, and ClearBumpers resets all of that and discards _itemsBounds when the
 * drag leaves, drops or is clicked away. Presets are read and written as XML through the
 * Model.Presets entry at the dock's index for the preset, with paths inside the preset's folder
 * rewritten to %preset%. Media feedback keeps a flag set of the media outputs that show this DDR
 * and runs _lcdTimer while any flag is set, and a static loop drains batches of state pairs into
 * Shortcuts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Framework.UI;
using Components;
using Components.UI.Controls;
using Components.UI.DDR.Models;
using Components.UI.FileBrowsers;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.VideoControls.PresetDock;


namespace Components.UI.DDR
{
    /// <summary>
    /// Interaction logic for DDR.xaml
    /// </summary>
    public partial class DDR
    {
        #region Drag & Drop

        /// <summary>
        /// Runs on every drag-over. Nothing is computed until the item bounds exist. Auto-scroll
        /// moves 10 px at most once per 50 ms when the pointer is in the bottom or top fifth of the
        /// list, and the top case is skipped if the list is already at offset 0.
        /// </summary>
        void Canvas_DragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
            e.Effects = CheckDragOver(e.Data, e.AllowedEffects);
            if (e.Effects == DragDropEffects.None) return;
            if (this._itemsBounds == null) return;
            var point = e.GetPosition(MyListBox);
            var autoScrollDelta = 0;
            if (this._scrollViewer == null) this._scrollViewer = GetScrollviewer(MyListBox);
            if ((DateTime.Now - this._lastAutoScrollTime).TotalMilliseconds > 50)
            {
                if (point.Y > MyListBox.ActualHeight * 0.8) autoScrollDelta = 10;
                else if (point.Y < MyListBox.ActualHeight * 0.2 && this._scrollViewer.VerticalOffset != 0) autoScrollDelta = -10;
            }
            if (autoScrollDelta != 0)
            {
                // Scrolling moves every item on screen, so the bounds are rebuilt before the hit
                // test below uses them.
                this._scrollViewer.ScrollToVerticalOffset(this._scrollViewer.VerticalOffset + autoScrollDelta);
                this._lastAutoScrollTime = DateTime.Now;
                // update bounds
                CreateItemsBounds();
            }
            // Reset on each pass; if several items match, the last one wins, and no match leaves
            // no drop target.
            this._dropIndex = null;
            for (var i = 0; i < _itemsBounds.Length; i++)
            {
                var item = this._itemsBounds[i];
                
                // dragging over the left part of the rect
                var left = item.Value.Left < point.X && point.X < item.Value.Left + item.Value.Width/2;
                
                // dragging over the right part of the rect
                var right = item.Value.Left + item.Value.Width/2 < point.X && point.X < item.Value.Left + item.Value.Width/2 + 5;

                // A gap lights on both sides: this item's left bumper also turns on when the
                // previous item's right bumper is already set.
                item.Key.LeftBumber = left || (i > 0 && _itemsBounds[i - 1].Key.RightBumper);
                item.Key.RightBumper = right;


                // Left half means insert before item i; right zone means insert after it, at i +
                // 1.
                int? targetOffsetLocation = null;
                if (left) targetOffsetLocation = i;
                else if (right) targetOffsetLocation = i + 1;
                if (i > 0 & left) _itemsBounds[i - 1].Key.RightBumper = true;
                if (i < _itemsBounds.Length - 1 & right) _itemsBounds[i + 1].Key.LeftBumber = true;

                // A target equal to the item count (the right zone of the last item) passes this
                // check's bound test only if it is lower, so it gives no drop index here.
                if (targetOffsetLocation != null && Model != null && Model.CurrentPreset != null && targetOffsetLocation< this._itemsBounds.Length)
                {
                // The visual is mapped back to its clip so the drop index is a position in
                // Model.CurrentPreset.Clips; a clip not in that list gives -1, which becomes null.
                var clipItem = FindItemFromVisual(this._itemsBounds[(int)targetOffsetLocation].Key);
                this._dropIndex = Model.CurrentPreset.Clips.IndexOf(clipItem);
                    if (this._dropIndex != null && (int)this._dropIndex < 0) this._dropIndex = null;
                }
            }
        }

        /// <summary>
        /// Hides the drag overlay, turns every bumper off and drops the bounds array, so
        /// Canvas_DragOver returns early until the bounds are built again.
        /// </summary>
        void ClearBumpers()
        {
            dragGrid.Visibility = Visibility.Collapsed;
            if (_itemsBounds != null)
            {
                foreach (var item in _itemsBounds) { item.Key.RightBumper = item.Key.LeftBumber = false; }
                _itemsBounds = null;
            }
        }

        void dragGrid_DragLeave(object sender, DragEventArgs e)
        {
            e.Handled = true;
            ClearBumpers(); 
        }

        /// <summary>
        /// Drop applies the dragged data, and its result becomes the reported effect before the
        /// feedback is cleared.
        /// </summary>
        void dragGrid_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            e.Effects = Drop(e.Data, e.AllowedEffects);
            ClearBumpers();
        }

        void dragGrid_MouseDown(object sender, EventArgs e)
        {
            ClearBumpers();
        }

        #endregion //Drag & Drop

        #region I_TabWithPresets

        /// <summary>
        /// Runs through NetUtilities.InvokeIfNecessary. The thumbnail comes from the root panel of
        /// the preset's first clip. With no clips or no panel, the thumbnail is cleared and its
        /// file deleted; otherwise it is saved to disk.
        /// </summary>
        public void GenerateThumbnailForPreset(Preset pres)
        {
            if (pres == null) return;
            NetUtilities.InvokeIfNecessary(() =>
            {
                var index = Preset_Dock.GetPresetIndex(pres);
                if (index < 0) return;
                // The dock's preset index is used directly as an index into Model.Presets.
                var presetModelForPreset = Model.Presets[index];
                var rootPanelFromItem = presetModelForPreset.Clips.Count > 0 ? GetRootPanelFromItem(presetModelForPreset.Clips[0]) : null;
                var thumbnail = rootPanelFromItem == null ? null : rootPanelFromItem.Thumbnail;
                pres.SetPresetThumbnailSource(thumbnail);
                if (thumbnail == null) pres.DeleteThumbnailFromDisk();
                else pres.SaveThumbnailToDisk();
            });
        }

        public void SaveToPreset(Preset pres) {}

        /// <summary>
        /// Returns true once the XML is parsed and applied. A missing file, an unknown preset, or
        /// both loaders failing returns false.
        /// </summary>
        private bool DeserializePreset(Preset pres)
        {
            if (pres == null) return false;

            var index = Preset_Dock.GetPresetIndex(pres);
            if (index < 0) return false;
            var presetModel = Model.Presets[index];
            var filename = pres.Filename;
            if (File.Exists(filename))
            {
                XElement doc = null;
                try { doc = XElement.Load(filename); }
                catch { try { doc = Models.DDRFC4.GetPresetXML(filename); } catch {} }
                if (doc != null)
                {
                    var presetDirPath = Path.GetDirectoryName(pres.Filename);
                    // For a file named ...\Preset3.xml, the folder is Preset3 next to the file,
                    // and its full path is the part swapped for %preset%.
                    var presetFolder = Regex.Match(pres.Filename, @"Preset\d+").Value;
                    var presetDirectoryInfo = new DirectoryInfo(Path.Combine(presetDirPath, presetFolder));

                    // Empty paths pass through. A path under the preset folder such as
                    // ...\Preset3\a.mov becomes %preset%\a.mov, and any other path is kept
                    // unchanged.
                    presetModel.SetXML(doc, path =>{
                            if (string.IsNullOrEmpty(path)) return path;
                            var fileInfo = new FileInfo(path);
                            return fileInfo.FullName.Contains(presetDirectoryInfo.FullName) ? fileInfo.FullName.Replace(presetDirectoryInfo.FullName.TrimEnd('\\'), "%preset%") : path;
                        });

                    // The first clip is selected only if the user is still on the same preset
                    // when loading finishes.
                    presetModel.LoadClipsInfo(presetModel.Clips, t => { if (Model.SelectedPresetIndex == index) MyListBox.SelectedIndex = 0; });
                    // Clip info loading finishes later through the callback, so true does not mean
                    // the clips are loaded yet.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs under m_ddrLock. A &lt;preset&gt; root is filled by GetXML with the same %preset%
        /// path mapping, and the file is written only when GetXML returns true.
        /// </summary>
        private void SerializePreset(Preset pres)
        {
            if (pres == null) return;

            var index = Preset_Dock.GetPresetIndex(pres);
            if (index < 0) return;
            var presetModel = Model.Presets[index];

            var filename = pres.Filename;
            lock (m_ddrLock)
            {
                var presetDirPath = Path.GetDirectoryName(pres.Filename);
                var presetFolder=Regex.Match(pres.Filename, @"Preset\d+").Value;
                var presetDirectoryInfo = new DirectoryInfo(Path.Combine(presetDirPath, presetFolder));

                var r = new XElement("preset");
                // ExistsOnDisk, Nametag and the thumbnail save run only once the preset is written.
                if (presetModel.GetXML(r, path => {
                    if (string.IsNullOrEmpty(path)) return path;
                        var fileInfo = new FileInfo(path);
                        return fileInfo.FullName.Contains(presetDirectoryInfo.FullName) ? fileInfo.FullName.Replace(presetDirectoryInfo.FullName.TrimEnd('\\'), "%preset%") : path;
                }
                        ))
               
               try
                    {
                        // The preset folder is created first if it does not exist.
                        if (!presetDirectoryInfo.Exists) presetDirectoryInfo.Create();
                        r.Save(filename);
                        // Any exception in these steps is swallowed, so a failed save leaves
                        // ExistsOnDisk and Nametag as they were unless the failure comes after
                        // they were set.
                        pres.ExistsOnDisk = true;
                        if (string.IsNullOrEmpty(pres.Nametag)) pres.Nametag = (string) pres.Tag;
                        pres.SaveThumbnailToDisk();
                    }
                    catch { }
            }
        }

        public bool LoadFromPreset(Preset pres) 
        {
            return true;
        }

        /// <summary>
        /// A new array is returned on each call, holding only "ddr".
        /// </summary>
        public string[] AcceptableTags
        {
            get { return new[] {"ddr"}; }
        }

        public bool IsPresetXml
        {
            get { return false; }
        }
        #endregion

        #region Display ListView in the foreground to speedup load 
        /// <summary>
        /// Hides the loading indicator and puts MyListBox first in PlaylistGrid's children. It is
        /// removed first because WPF does not allow an element to be added to a panel while it is
        /// still that panel's child.
        /// </summary>
        public void RefreshListView()
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                ThePlaylistLoadingIndicator.Visibility = Visibility.Collapsed;
                if (PlaylistGrid.Children.Contains(MyListBox)) PlaylistGrid.Children.Remove(MyListBox);
                PlaylistGrid.Children.Insert(0, MyListBox);
            });
        }
        #endregion

        #region Update Timecode 
        /// <summary>
        /// Only feedback from "Me" or "Delegate" counts. The text before the first '|' in a string
        /// value is compared with the lowercased model name, so Value "ddr1|x" matches Name "DDR1"
        /// but "DDR1|x" does not.
        /// </summary>
        private void OnMediaDelegateChanged(object sender, FeedbackEventArgs e)
        {
            if (e.SenderName.Equals("Me") || e.SenderName.Equals("Delegate"))
            {
                var shortcut = e.ShortcutName;
                var shortcutValue = e.Value is string ? ((string)e.Value).Split(new[] { '|' }).First() : string.Empty;
                if (Model != null)
                {
                    // The cached LCD text is cleared whenever a model exists, even when the name
                    // does not match.
                    _sbPreviousLcdDisplay.Length = 0;
                    if (Model.Name.ToLower().Equals(shortcutValue))
                    {
                        // Shortcuts starting with "media2" map to Media2; every other shortcut
                        // maps to Media.
                        if (shortcut.StartsWith("media2"))
                        {
                            this._geminiPlaya |= _geminiMediaPlaya.Media2;
                            string gemini = Shortcuts.Shortcuts.GetShortcuts().GetState("lcd_media2_gemini") as string;
                            _sbPreviousLcdDisplay.Append(gemini);
                        }
                        else 
                        {
                            this._geminiPlaya |= _geminiMediaPlaya.Media;
                            string gemini = Shortcuts.Shortcuts.GetShortcuts().GetState("lcd_media_gemini") as string;
                            _sbPreviousLcdDisplay.Append(gemini);
                        }
                        if (!this._lcdTimer.IsEnabled) this._lcdTimer.Start();
                    }
                    else
                    {
                        // Only the bit for this output is cleared. The timer stops once neither
                        // output shows this DDR.
                        if (shortcut.StartsWith("media2")) this._geminiPlaya &= ~_geminiMediaPlaya.Media2;
                        else this._geminiPlaya &= ~_geminiMediaPlaya.Media;
                        if (this._geminiPlaya == _geminiMediaPlaya.None && this._lcdTimer.IsEnabled) this._lcdTimer.Stop();
                    }
                }
            }
        }
        /// <summary>
        /// The object parameter fits a thread or thread-pool callback. GetConsumingEnumerable
        /// blocks while the collection is empty and ends only after adding is marked complete. Each
        /// batch's key/value pairs are written into the shortcut states in list order.
        /// </summary>
        private static void ProcessDDRTimeCodes(object state)
        {
            Shortcuts.Shortcuts shortcuts = Shortcuts.Shortcuts.GetShortcuts();
            foreach (var items in _lcdDisplayBlkColl.GetConsumingEnumerable())
            {
                items.ForEach(kv => shortcuts.SetState(kv.Key, kv.Value));
            }
        }
        #endregion
    }
}
