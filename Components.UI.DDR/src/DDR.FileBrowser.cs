/*
 * Connects the DDR deck to the shared file browser: a handler is registered on the browser
 * controller first, then the browser is opened, and the handler runs when browsing ends. Picked
 * files are split into background clips and transitions; backgrounds go in after the current
 * selection, and transitions are attached once those are added, before the selection is sent to
 * the macro. Picking a single file for a transition preset instead replaces that preset's clip
 * path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.DDR.Models;
using Components.UI.FileBrowsers;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Styles;
using Components.UI.Macros;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using Components.UI.Shortcuts;
using static Components.UI.Config.ConfigBase;
using Components.UI.DDR.Interfaces;
using Components.UI.Services;
using Components.UI.VideoControls.PresetDock;

namespace Components.UI.DDR
{
    public partial class DDR : UserControl, IHasDeck, I_TabWithPresets, INotifyPropertyChanged, IDDRSwitchedOnOffMain
    {
        /// <summary>
        /// Bit flags, so values combine: Media | Media2 is 3, and None means neither is set.
        /// </summary>
        [Flags]
        private enum _geminiMediaPlaya {
            None = 0,
            Media = (1<<0),
            Media2 = (1<<1)
        }

        /// <summary>
        /// callback runs after both background files and transitions have been handled, even when
        /// no files were picked.
        /// </summary>
        public void AddFilesAndSentToMacro(
            System.Action callback = null)
        {
            // The handler is registered for one browse completion only, so it must be in place
            // before the browser is opened, as AddFromBrowser does.
            XDFileBrowserController.Instance.BrowseAssetsFinishedHandleOnce(
                delegate (object browser, XDFileBrowserController.FileBrowserChangedEventArgs args)
                {
                    // Any exception inside the handler ends it without running callback2 or
                    // callback.
                    try
                    {
                        var filesCount = args.ListOfAssets.Count;
                        // An error is reported, but the assets that came back are still processed.
                        if (!string.IsNullOrEmpty(args.Error))
                        {
                            NotificationSystem.Instance.AddMessage("Unhandled Filebrowser Exception: " + args.Error,
                                PriorityLevel.Error);
                        }

                        // List of transition files
                        var transitons = args
                            .ListOfAssets.Where(asset => ClipModel.IsFileTransition(asset.Filename)).ToArray();
                        // List of background files
                        var bg = args
                            .ListOfAssets.Where(asset => !ClipModel.IsFileTransition(asset.Filename)).ToArray();
                        // Insertion point just after the last selected clip; stays null when
                        // nothing is selected or there is no model or current preset.
                        int? lastIndex = null;
                        if (this.MyListBox.SelectedItems.Count > 0 && this.Model != null && this.Model.CurrentPreset != null)
                        {
                            // Sorting adds 0.5 to transitions so a transition ranks after the clip
                            // sharing its DisplayIndex; for a clip at 3 and its transition at 3,
                            // the transition (3.5) is last and lastIndex is its list position plus
                            // one.
                            lastIndex = this.Model.CurrentPreset.Clips.IndexOf(this.MyListBox.SelectedItems.Cast<ClipModel>()
                                .OrderBy(item => item.DisplayIndex + (item.IsTransition ? 0.5 : 0)).Last()) + 1;
                        }

                        // Runs only after background files are added, so transitions are placed
                        // against the updated clip list.
                        System.Action callback2 = () =>
                        {
                            if (transitons.Length > 0)
                            {
                                ClipModel[] selectedItems = this.MyListBox.SelectedItems.Cast<ClipModel>().Where(clip => !clip.IsTransition).ToArray();
                                // With no non-transition clip selected, the last non-transition
                                // clip of the preset is used; if the preset has none, the array
                                // stays empty.
                                if (selectedItems.Length < 1)
                                {
                                    var allClips = this.Model.CurrentPreset.Clips.Where(clip => !clip.IsTransition).ToArray();
                                    if (allClips.Length > 0)
                                    {
                                        selectedItems = new ClipModel[] { allClips[allClips.Length - 1] };
                                    }
                                }

                                this.AddTransitions(
                                    i =>
                                    {
                                        // For index i, returns the slot just after
                                        // selectedItems[i] in the preset's clip list, or null when
                                        // there is no clip to attach to.
                                        if (selectedItems != null && selectedItems.Length >= 1)
                                        {
                                            return this.Model.CurrentPreset.Clips.IndexOf(selectedItems[i]) + 1;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    },
                                    selectedItems.Length,
                                    spoofShortcut: false,
                                    files: transitons.Select(x => x.Filename).ToArray());
                                SendSelectionToMacro();
                            }
                            if (callback != null)
                            {
                                callback();
                            }
                        };

                        var filesAsPath = bg.Select(asset => asset.Filename).ToArray();
                        // AddFiles is handed callback2 so transitions and the user callback run
                        // only once the background files are in; with lastIndex 4 and a bound
                        // transition at index 4, the files go in at 5 so they do not split the
                        // clip from its transition.
                        if (filesAsPath.Length > 0)
                        {
                            // If clip at lastIndex is a bound transition, move to next index
                            this.AddFiles(lastIndex != null && lastIndex < this.Model.CurrentPreset.Clips.Count && this.Model.CurrentPreset.Clips[lastIndex.Value].IsBoundTransition ? lastIndex.Value + 1 : lastIndex,
                                true, true, filesAsPath, callback2);
                        }
                        else
                        {
                            // Without background files, transitions are handled at once.
                            callback2();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            );
        }

        /// <summary>
        /// Also called directly by OpenTransitionFilebrowser with null event args, which is
        /// harmless because it only registers a one-shot browser handler and never reads e.
        /// </summary>
        private void Preset_Icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var preset = sender as Onyx_TransitionPreset;

            if (preset == null) return;

            XDFileBrowserController.Instance.HandleOnce += new Components.UI.FileBrowsers.FileBrowserHelper.XDFileBrowserController.FileBrowserChangedEvent(
                delegate (object s, XDFileBrowserController.FileBrowserChangedEventArgs ee)
                {
                    if (!string.IsNullOrEmpty(ee.Error))
                    {
                        NotificationSystem.Instance.AddMessage("Unhandled Filebrowser Exception: " + ee.Error,
                            PriorityLevel.Error);
                    }

                    // Only a single picked file is applied; zero or several leave the clip
                    // unchanged.
                    if (ee.ListOfAssets.Count == 1)
                    {
                        string file = ee.ListOfAssets[0].Filename;

                        // The clip is resolved from the preset's visual when the browser finishes,
                        // not when the handler is registered.
                        var clip = FindItemFromVisual(preset);
                        if (clip != null)
                        {
                            clip.Path = ee.ListOfAssets[0].Filename;
                        }
                    }
                }
                );
        }
    
        /// <summary>
        /// Opens the file browser for the deck's content; the files picked are added after the
        /// selection (AddFilesAndSentToMacro) and callback runs once they are in.
        /// </summary>
        private void AddFromBrowser(FrameworkElement owner, System.Action callback)
        {
            // With no model nothing is registered or opened, and callback never runs.
            if (Model == null)
                return;
            // Registration comes before opening so the one-shot handler catches this browse.
            AddFilesAndSentToMacro(callback);
            XDFileBrowserController.Instance.OpenFileBrowser(owner, SelectionMode.Extended, Model.ContentTypes, Model.ContentTypes);
        }

        /// <summary>
        /// Opens the file browser for transitions; one file picked replaces the preset's clip.
        /// </summary>
        private void OpenTransitionFilebrowser(Onyx_TransitionPreset preset)
        {
            // Registers the path-replacing handler before the browser opens, which is limited to a
            // single transition file.
            Preset_Icon_MouseLeftButtonUp(preset, null);
            XDFileBrowserController.Instance.OpenFileBrowser(this, SelectionMode.Single, DirectoryProperties.ShortcutType.LIVETRANS, DirectoryProperties.ShortcutType.LIVETRANS);
        }
    }
}
