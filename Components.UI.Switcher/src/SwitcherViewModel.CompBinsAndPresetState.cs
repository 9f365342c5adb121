/*
 * Manages the switcher's comp bins, which are numbered slots that each hold a saved thumbnail
 * image and a saved XML switcher state, along with the preset XML that carries their aliases and
 * speed. InitCompDataItems creates the slots and restores any slot whose saved files exist and are
 * non-empty. It also wires a change handler that forwards updates, alias edits and clears to the
 * composition, memory presets, macros and state listeners. Shortcut handlers convert one-based
 * event values into zero-based slot positions before they select, save, clear or rename a slot.
 * BuildAndGetCurrentPresetState writes an extra_data element that LoadExtraData4CompBinAliases
 * later reads back, and the export and import methods copy slot files to and from per-preset
 * subfolders.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.VideoControls.PresetDock;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Video.Switcher.Thumbnail;
using Thumbnail = Framework.UI.Video.Switcher.Thumbnail.Thumbnail;
using FrameWork.Win32Utilities;
using NeoSmart.AsyncLock;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

#nullable disable
namespace Components.UI.Switcher;

public sealed partial class SwitcherViewModel : 
  ViewModelBase,
  ISwitcherViewModel,
  IPreviewModeSupport,
  IShortcutProvider,
  ISwitcherPane,
  INotifyPropertyChanged,
  IDisposable
{
  /// <summary>
  /// On first use this builds the slot collection; when the collection already exists, it keeps the
  /// items and only re-syncs each one with its saved files. The slot count is columns times rows,
  /// so 4 columns by 2 rows gives items with Index 1 to 8.
  /// </summary>
  internal void InitCompDataItems()
  {
    if (TheSwitcherPaneData.CompDataItems == null)
    {
      // The default comp speed is 1.0 in DSK mode and 10.0 otherwise; a speed that is already set
      // is kept.
      if (TheSwitcherPaneData.CompSpeed == null)
        TheSwitcherPaneData.CompSpeed = new Position_Value<double>(SwitcherPaneMode == SwitcherConfigurationMode.Dsk ? 1.0 : 10.0);

      string Name = SwitcherName.ToString();
      TheSwitcherPaneData.CompDataItems = new System.Collections.ObjectModel.ObservableCollection<CompDataItem>();
      // Index is one-based, so the handler below subtracts 1 to reach the matching memory preset
      // and to report a zero-based index to listeners.
      Enumerable.Range(1, iCompBinNumColumns * iCompBinNumRows).ForEach(compDataItemIndex =>
      {
        TheSwitcherPaneData.CompDataItems.Add(new CompDataItem(Name) { Index = compDataItemIndex, HasClear = false, HasConfigure = false, AnimateSelection = false });
        // A slot counts as restored only when both its saved thumbnail and its saved XML exist and
        // are non-empty; otherwise it keeps its defaults.
        if (File.Exists(TheSwitcherPaneData.CompDataItems.Last().SavedThumbFilename) &&
            new FileInfo(TheSwitcherPaneData.CompDataItems.Last().SavedThumbFilename).Length != 0L &&
            File.Exists(TheSwitcherPaneData.CompDataItems.Last().SavedXmlFilename) &&
            new FileInfo(TheSwitcherPaneData.CompDataItems.Last().SavedXmlFilename).Length != 0L)
        {
          TheSwitcherPaneData.CompDataItems.Last().Status = CompDataItem.CompItemStatus.New;
          TheSwitcherPaneData.CompDataItems.Last().ThumbnailFile = TheSwitcherPaneData.CompDataItems.Last().SavedThumbFilename;
          TheSwitcherPaneData.CompDataItems.Last().Filename = TheSwitcherPaneData.CompDataItems.Last().SavedXmlFilename;
        }

        // Each item gets its own handler, which does nothing until all switcher presets have
        // loaded and nothing while a preset paste is in progress.
        TheSwitcherPaneData.CompDataItems.Last().PropertyChanged += (PropertyChangedEventHandler)((s, e) =>
        {
          if (Switcher.bLoadedAllSwitcherPreset && !TheSwitcherPaneData.IsPresetPasting)
          {
            CompDataItem compDataItem = (CompDataItem)s;
            // An Update with no composition falls through to the Alias and Clear checks, which do
            // not match it, so it is dropped.
            if (e.PropertyName.Equals("Update") && TheSwitcherPaneData.Composition != null)
            {
              TheSwitcherPaneData.Composition.OnCompBinItemUpdateRequestChanged(new CompBinItemUpdateRequestEventArgs(compDataItem));
            }
            else
            {
              if (e.PropertyName.Equals("Alias"))
              {
                // Keeps the memory preset's display name in step with the alias; the bounds check
                // covers slots beyond the number of memory presets.
                if (Switcher.bLoadedAllSwitcherPreset && _CompMemPresetModel != null && ((compDataItem.Index - 1) < _CompMemPresetModel.MemPresets.Count))
                {
                  MemPreset memPreset = _CompMemPresetModel.MemPresets[compDataItem.Index - 1];
                  if (memPreset != null)
                    memPreset.DisplayName = compDataItem.Alias;
                }

                // Alias edits are persisted through a deferred preset save rather than an
                // immediate one.
                DeferSaveToPreset();
                _deferUpdatingFXBingPage.Defer(TimeSpan.FromMilliseconds(250.0));
              }
              else if (e.PropertyName.Equals("Clear"))
              {
                // While a preset is loading or PreGalvavik is sending or taking, a clear stays local:
                // no macro shortcut, no state broadcast and no memory preset deletion.
                if (!TheSwitcherPaneData.IsLoadingPreset && !IsTakingFromPreGalvavik && !IsSendingToPreGalvavik && !IsPreparingToSendPreGalvavik)
                {
                  // The macro receives the one-based Index, while state listeners get the
                  // zero-based position computed next; slot Index 3 is sent as 3 to the macro and
                  // as "2" to listeners.
                  ShortcutEventArgs deleteArgs = new ShortcutEventArgs() { ShortcutName = ShortcutPrefix + "_delete_compbin", Value = compDataItem.Index };
                  shortCuts.SendShortcutToMacro(ShortcutPrefix + "_delete_compbin", deleteArgs);
                  int compBinIndex = compDataItem.Index - 1;
                  shortCuts.ReferCommandToStateListeners("clear_comp", new Dictionary<string, string>()
                  {
                    { "switcher", ShortcutPrefix },
                    { "index", compBinIndex.ToString() }
                  });
                  // Deleting the memory preset at the same position keeps it paired with the
                  // cleared slot.
                  if (_CompMemPresetModel != null && compBinIndex < _CompMemPresetModel.MemPresets.Count)
                  {
                    MemPreset memPreset = _CompMemPresetModel.MemPresets[compBinIndex];
                    if (memPreset != null)
                      DeleteCompMemPreset(memPreset);
                  }
                }

                // The same four guards apply here, so a clear made during preset loading or a
                // PreGalvavik transfer is not saved back into the preset.
                if (!TheSwitcherPaneData.IsLoadingPreset && !IsSendingToPreGalvavik && !IsTakingFromPreGalvavik && !IsPreparingToSendPreGalvavik)
                {
                  DeferSaveToPreset();
                }

                // The page update runs on every clear, including clears that skip the macro, the
                // broadcast and the save.
                UpdateEffectBingPage();
              }
            }
          }
        });
      });
    }
    else
    {
      // For existing items, each slot is restored from its saved files when both exist and are
      // non-empty; otherwise the slot is cleared. Unlike first-time creation, Status is not set
      // here.
      TheSwitcherPaneData.CompDataItems.ForEach<CompDataItem>((System.Action<CompDataItem>) (cdi =>
      {
        if (File.Exists(cdi.SavedThumbFilename) && new FileInfo(cdi.SavedThumbFilename).Length != 0L && File.Exists(cdi.SavedXmlFilename) && new FileInfo(cdi.SavedXmlFilename).Length != 0L)
        {
          cdi.ThumbnailFile = cdi.SavedThumbFilename;
          cdi.Filename = cdi.SavedXmlFilename;
        }
        else
          cdi.Clear();
      }));
    }
  }

  /// <summary>
  /// Requires CompDataItems to have been created by InitCompDataItems.
  /// </summary>
  internal void ClearTheCompBins()
  {
    TheSwitcherPaneData.CompDataItems.ForEach<CompDataItem>((System.Action<CompDataItem>) (cdi => cdi.Clear()));
  }

  /// <summary>
  /// Reads the extra_data attributes that BuildAndGetCurrentPresetState writes. Each attribute is
  /// optional and handled on its own, and nothing happens without an extra_data element.
  /// </summary>
  internal void LoadExtraData4CompBinAliases(XElement xeDeserialize)
  {
    if (xeDeserialize != null && xeDeserialize.Element("extra_data") != null)
    {
      if (xeDeserialize.Element("extra_data").Attribute("CompBinAliases") != null)
      {
        string str = xeDeserialize.Element("extra_data").Attribute("CompBinAliases").Value;
        // Aliases are split on '|' and matched to slots by position, so "A|B" sets slot 0 to A and
        // slot 1 to B. A value with no '|' is not applied, and entries past the slot count are
        // dropped.
        if (str.Contains<char>('|'))
          ((IEnumerable<string>) str.Split('|')).Select((x, i) => new { Value = x, Index = i }).ForEach(compBinName =>
          {
            if (TheSwitcherPaneData.CompDataItems != null && compBinName.Index < TheSwitcherPaneData.CompDataItems.Count && TheSwitcherPaneData.CompDataItems[compBinName.Index].Alias != compBinName.Value)
            {
              TheSwitcherPaneData.CompDataItems[compBinName.Index].Alias = compBinName.Value;
              if (Switcher.bLoadedAllSwitcherPreset && _CompMemPresetModel != null && compBinName.Index < _CompMemPresetModel.MemPresets.Count)
              {
                MemPreset memPreset = _CompMemPresetModel.MemPresets[compBinName.Index];
                if (memPreset != null)
                  memPreset.DisplayName = compBinName.Value;
              }
            }
          });
      }
      if (xeDeserialize.Element("extra_data").Attribute("CompBinSpeed") != null)
      {
        double result = 0.0;
        // Parsing uses the invariant culture, so a saved "2.5" reads the same in any locale, and
        // "1,000" is read as 1000. Text that cannot be parsed falls back to 1.0 in DSK mode and
        // 5.0 otherwise.
        if (double.TryParse(xeDeserialize.Element("extra_data").Attribute("CompBinSpeed").Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
          TheSwitcherPaneData.CompSpeed.Value = result;
        else
          TheSwitcherPaneData.CompSpeed.Value = SwitcherPaneMode == SwitcherConfigurationMode.Dsk ? 1.0 : 5.0;
      }
      if (xeDeserialize.Element("extra_data").Attribute("CompSpeedApplyToDSKs") != null)
      {
        bool result = false;
        if (bool.TryParse(xeDeserialize.Element("extra_data").Attribute("CompSpeedApplyToDSKs").Value, out result))
          TheSwitcherPaneData.CompSpeedApplyToDSKs = result;
        else
          TheSwitcherPaneData.CompSpeedApplyToDSKs = result;
      }
      if (xeDeserialize.Element("extra_data").Attribute("TransDelegates") != null)
      {
        string CSVKeyIndexes = string.Empty;
        CSVKeyIndexes = xeDeserialize.Element("extra_data").Attribute("TransDelegates").Value;
        // The text up to the first '_' is treated as the saving switcher's name and replaced with
        // this switcher's name. With '|', every occurrence of that prefix is replaced, so
        // "A_1|A_3" becomes "B_1|B_3" on switcher B; without '|', only the leading prefix changes,
        // so "A_2" becomes "B_2".
        if (CSVKeyIndexes.Contains<char>('|'))
        {
          string oldValue = CSVKeyIndexes.Substring(0, CSVKeyIndexes.IndexOf('_'));
          CSVKeyIndexes = CSVKeyIndexes.Replace(oldValue, SwitcherName.ToString());
        }
        else
          CSVKeyIndexes = SwitcherName.ToString() + CSVKeyIndexes.Substring(CSVKeyIndexes.IndexOf('_'));
        // The rewritten string is not applied here; it is passed on by triggering this switcher's
        // _delegate shortcut.
        string shortcutName = SwitcherName.ToString() + "_delegate";
        shortCuts.TriggerShortcut(shortcutName, new ShortcutEventArgs(shortcutName, CSVKeyIndexes), false);
      }
    }
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutLoadCompBin(object sender, ShortcutEventArgs e)
  {
    // Event values are one-based slot numbers, and a null value is ignored.
    if (e.Value == null)
      return;
    int compBinIndex = (int) e.Value - 1;
    // One handler serves both load and cut shortcuts; a name ending in _cut_compbin sets doCut,
    // which SelectCompBinItem passes to the composition.
    bool doCut = e.ShortcutName.EndsWith("_cut_compbin");
    this.SelectCompBinItem(compBinIndex, doCut);
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutSaveToCompBin(object sender, ShortcutEventArgs e)
  {
    if (e.Value == null)
      return;
    int CompBinIndex = (int) e.Value - 1;
    // The save is rejected until all presets have loaded, or when the value maps outside the slot
    // list; a value of 0, for example, becomes -1.
    if (!(Switcher.bLoadedAllSwitcherPreset & (CompBinIndex >= 0)) || CompBinIndex >= this.TheSwitcherPaneData.CompDataItems.Count)
      return;
    // The save runs 333 ms later on the application dispatcher thread, with the index passed as
    // the delegate argument, and the slot bound is checked again at that point.
    Task.Delay(333).ContinueWith<object>((Func<Task, object>) (_ => Application.Current.Dispatcher.Invoke((System.Delegate) new Action<int>(compBinIndex =>
    {
      if (compBinIndex < this.TheSwitcherPaneData.CompDataItems.Count)
      {
        CompDataItem compDataItem = this.TheSwitcherPaneData.CompDataItems[compBinIndex];
        if (compDataItem != null)
          this.SaveToCompBinItem(compDataItem);
      }
      // The memory preset at the same position is saved as well, if it exists.
      if (this._CompMemPresetModel == null || compBinIndex >= this._CompMemPresetModel.MemPresets.Count)
        return;
      MemPreset memPreset = this._CompMemPresetModel.MemPresets[compBinIndex];
      if (memPreset == null)
        return;
      this.SaveToCompMemPreset(memPreset);
    }), (object) CompBinIndex)));
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutDeleteCompBin(object sender, ShortcutEventArgs e)
  {
    if (e.Value == null)
      return;
    // Converts the one-based event value into a slot position; the rename handler below does the
    // same.
    int index = (int) e.Value - 1;
    if (!(Switcher.bLoadedAllSwitcherPreset & (index >= 0)) || index >= this.TheSwitcherPaneData.CompDataItems.Count)
      return;
    CompDataItem compDataItem = this.TheSwitcherPaneData.CompDataItems[index];
    if (compDataItem == null)
      return;
    compDataItem.Clear();
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutRenameCompBin(object sender, ShortcutEventArgs e)
  {
    // The index and the alias must both be present.
    if (e.GetValue("index") == null || e.GetValue("alias") == null)
      return;
    int index = (int) e.GetValue("index") - 1;
    string CompBinAlias = (string) e.GetValue("alias");
    if (!(Switcher.bLoadedAllSwitcherPreset & (index >= 0)) || index >= this.TheSwitcherPaneData.CompDataItems.Count || index >= this.TheSwitcherPaneData.CompDataItems.Count)
      return;
    CompDataItem compDataItem = this.TheSwitcherPaneData.CompDataItems[index];
    if (compDataItem == null)
      return;
    compDataItem.Alias = CompBinAlias;
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutOpenCompBin(object sender, ShortcutEventArgs e)
  {
    // Open and close are forwarded to the composition without arguments.
    this.Composition.OnOpenCompBinChanged();
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortCutCloseCompBin(object sender, ShortcutEventArgs e)
  {
    this.Composition.OnCloseCompBinChanged();
  }

  /// <summary>
  /// Takes a zero-based index. A slot with a non-empty saved XML is loaded into the composition and
  /// announced to listeners as load_comp. An empty slot is instead filled by saving the current
  /// state into it, together with its memory preset, so selecting an empty bin captures and
  /// selecting a filled bin recalls.
  /// </summary>
  internal void SelectCompBinItem(int CompBinIndex, bool doCut = false)
  {
    if (!(Switcher.bLoadedAllSwitcherPreset & (CompBinIndex >= 0)) || CompBinIndex >= this.TheSwitcherPaneData.CompDataItems.Count)
      return;
    CompDataItem compDataItem = this.TheSwitcherPaneData.CompDataItems[CompBinIndex];
    if (compDataItem == null)
      return;
    if (File.Exists(compDataItem.SavedXmlFilename) && new FileInfo(compDataItem.SavedXmlFilename).Length != 0L)
    {
      this.Composition.LetTheGamesBegin(compDataItem.SavedXmlFilename, doCut);
      this.shortCuts.ReferCommandToStateListeners("load_comp", new Dictionary<string, string>()
      {
        {
          "switcher",
          this.ShortcutPrefix
        },
        {
          "index",
          CompBinIndex.ToString()
        }
      });
    }
    else
    {
      this.SaveToCompBinItem(compDataItem);
      if (this._CompMemPresetModel == null || CompBinIndex >= this._CompMemPresetModel.MemPresets.Count)
        return;
      MemPreset memPreset = this._CompMemPresetModel.MemPresets[CompBinIndex];
      if (memPreset == null)
        return;
      this.SaveToCompMemPreset(memPreset);
    }
  }

  /// <summary>
  /// Captures the current output into a slot: a snapshot becomes the thumbnail, and the current
  /// preset XML is saved alongside it. IsSaving blocks a second save of the same item, and it is
  /// cleared only inside the snapshot completion callback.
  /// </summary>
  internal void SaveToCompBinItem(CompDataItem cdi)
  {
    if (cdi == null || cdi.IsSaving)
      return;
    cdi.IsSaving = true;
    // The main switcher snapshots program output. Other switchers snapshot their simulated input,
    // with or without the switcher add-in depending on CompWithKeys, and simInpNumber is -1 for
    // main.
    CG.UI.VideoSourceType iVST = this.IsMain ? CG.UI.VideoSourceType.MainProgramOutput : (this.TheSwitcherPaneData.CompWithKeys ? CG.UI.VideoSourceType.SimulatedInput : CG.UI.VideoSourceType.SimulatedInputNoSwitcherAddIn);
    int simInpNumber = this.IsMain ? -1 : this.TheSwitcherPaneData.iSimulatedInputNumber;
    string savedThumbFilename = cdi.SavedThumbFilename;
    int? nMaxColumnCount = new int?(480);
    TeeManager.SingletonInstance.TakeSnapshot(
        (Thumbnail.VideoSourceType) iVST, 
        simInpNumber, 
        savedThumbFilename,
        null,
        nMaxColumnCount,
         true, 
        true, (Action<string, string, string, object>) ((bThmbNlScssflSnSht, s, tnfl, o) =>
    {
      // The callback points the item at the files the snapshot produced and marks it New before
      // releasing IsSaving.
      cdi.ThumbnailFile = tnfl;
      cdi.Filename = s;
      cdi.Status = CompDataItem.CompItemStatus.New;
      cdi.IsSaving = false;
    }), null);
    // Passing false for UpdateCompDataItemsInfo leaves comp bin item info out of the saved state.
    XElement state = this.SaveCurrentStateToPreset(SimulatedInputData.SaveSourceAsInputName.No, false);
    cdi.SaveXmlToPreset(state);
    cdi.AnimateSelection = true;
    this.OnForcePresetSaveChanged();
    this._compositions.ResetStatus();
    // Listeners get the zero-based position, so Index 5 is reported as "4".
    this.shortCuts.ReferCommandToStateListeners("save_comp", new Dictionary<string, string>()
    {
      {
        "switcher",
        this.ShortcutPrefix
      },
      {
        "index",
        (cdi.Index - 1).ToString()
      }
    });
  }

  /// <summary>
  /// Exports this switcher's own slots into the Preset&lt;n&gt; subfolder for memory preset n.
  /// </summary>
  internal void SaveCompBinItemsForMemPreset(int MemPresetIndex)
  {
    this.ExportCompBinItems(this, this, MemPresetIndex);
  }

  /// <summary>
  /// Copies each source slot's files into the target slot with the same Index. With MemPresetIndex
  /// -1, files go to the target's own saved paths; with 0 to 8, they go into a Preset&lt;n&gt;
  /// folder next to the target's thumbnail, so index 2 gives .../Preset2/&lt;thumbnail name&gt;.
  /// The StringBuilders are emptied at the start of each slot so paths never carry over.
  /// </summary>
  internal void ExportCompBinItems(
    SwitcherViewModel svmTarget,
    SwitcherViewModel svmSource,
    int MemPresetIndex = -1)
  {
    if (svmTarget == null)
      return;
    StringBuilder SourceSavedJpgFilename = new StringBuilder();
    StringBuilder SourceSavedThumbFilename = new StringBuilder();
    StringBuilder SourceSavedXmlFilename = new StringBuilder();
    StringBuilder TargetDirectory = new StringBuilder();
    foreach (CompDataItem compBinItem in svmSource.TheSwitcherPaneData.CompDataItems)
    {
      SourceSavedJpgFilename.Length = 0;
      SourceSavedThumbFilename.Length = 0;
      SourceSavedXmlFilename.Length = 0;
      CompDataItem compDataItem = svmTarget.TheSwitcherPaneData.CompDataItems[compBinItem.Index - 1];
      if (compDataItem != null)
      {
        if (MemPresetIndex == -1)
        {
          SourceSavedThumbFilename.Append(compDataItem.SavedThumbFilename);
          SourceSavedXmlFilename.Append(compDataItem.SavedXmlFilename);
        }
        else
        {
          // Any other index ends the whole export, not just this slot.
          if (MemPresetIndex < 0 || MemPresetIndex >= 9)
            break;
          try
          {
            TargetDirectory.Length = 0;
            // The Preset<n> folder is created on demand; path or folder errors are logged and the
            // slot then continues with empty paths.
            TargetDirectory.Append(Path.Combine(Path.GetDirectoryName(compDataItem.SavedThumbFilename), "Preset" + MemPresetIndex));
            if (!Directory.Exists(TargetDirectory.ToString()))
              Directory.CreateDirectory(TargetDirectory.ToString());
            SourceSavedThumbFilename.Append(Path.Combine(TargetDirectory.ToString(), Path.GetFileName(compDataItem.SavedThumbFilename)));
            SourceSavedXmlFilename.Append(Path.Combine(TargetDirectory.ToString(), Path.GetFileName(compDataItem.SavedXmlFilename)));
          }
          catch (Exception ex)
          {
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), "SwitcherPaneViewModel.ExportCompBinItems1");
          }
        }
        try
        {
          if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(compBinItem.Filename) && File.Exists(compBinItem.Filename))
          {
            // The thumbnail copied is the .jpg beside the source XML, not the source slot's own
            // thumbnail path.
            SourceSavedJpgFilename.Append(Path.ChangeExtension(compBinItem.Filename, ".jpg"));
            if (compDataItem != null && File.Exists(SourceSavedJpgFilename.ToString()))
            {
              if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(compDataItem.SavedThumbFilename))
                File.Copy(SourceSavedJpgFilename.ToString(), SourceSavedThumbFilename.ToString(), true);
              if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(compDataItem.SavedXmlFilename))
                File.Copy(compBinItem.Filename, SourceSavedXmlFilename.ToString(), true);
              this.TheSwitcherPaneData.IsExportingPreset = true;
            }
          }
          else
          {
            // When the source slot has no file, the target's copies are deleted, so the target
            // matches the empty source.
            if (File.Exists(SourceSavedThumbFilename.ToString()))
              File.Delete(SourceSavedThumbFilename.ToString());
            if (File.Exists(SourceSavedXmlFilename.ToString()))
              File.Delete(SourceSavedXmlFilename.ToString());
          }
        }
        catch (Exception ex)
        {
          FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), "SwitcherPaneViewModel.ExportCompBinItems2");
        }
      }
    }
  }

  /// <summary>
  /// Restores every slot from the Preset&lt;n&gt; subfolder next to its thumbnail. Each slot is
  /// cleared first and refilled only when both stored files exist and are non-empty, so a memory
  /// preset with no stored bin leaves that slot empty.
  /// </summary>
  internal void ImportCompBinItems(int MemPresetIndex)
  {
    StringBuilder SourceSavedThumbFilename = new StringBuilder();
    StringBuilder SourceSavedXmlFilename = new StringBuilder();
    StringBuilder SourceDirectory = new StringBuilder();
    this.TheSwitcherPaneData.CompDataItems.ForEach((System.Action<CompDataItem>) (cdi =>
    {
      cdi.Clear();
      SourceSavedThumbFilename.Length = 0;
      SourceSavedXmlFilename.Length = 0;
      SourceDirectory.Length = 0;
      SourceDirectory.Append(Path.Combine(Path.GetDirectoryName(cdi.SavedThumbFilename), "Preset" + MemPresetIndex));
      SourceSavedThumbFilename.Append(Path.Combine(SourceDirectory.ToString(), Path.GetFileName(cdi.SavedThumbFilename)));
      SourceSavedXmlFilename.Append(Path.Combine(SourceDirectory.ToString(), Path.GetFileName(cdi.SavedXmlFilename)));
      if (!File.Exists(SourceSavedThumbFilename.ToString()) || new FileInfo(SourceSavedThumbFilename.ToString()).Length == 0L || (!File.Exists(SourceSavedXmlFilename.ToString()) || new FileInfo(SourceSavedXmlFilename.ToString()).Length == 0L))
        return;
      cdi.Status = CompDataItem.CompItemStatus.New;
      // The stored files are copied over the slot's own saved paths before the item is pointed at
      // those paths.
      File.Copy(SourceSavedThumbFilename.ToString(), cdi.SavedThumbFilename, true);
      cdi.ThumbnailFile = cdi.SavedThumbFilename;
      File.Copy(SourceSavedXmlFilename.ToString(), cdi.SavedXmlFilename, true);
      cdi.Filename = cdi.SavedXmlFilename;
    }));
  }

  internal void LoadCompDataItems(
    List<string> ListOfCompDataItemThmbnls,
    List<string> ListOfCompDataItemNames)
  {
    this.InitCompDataItems();
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  public void SetCompSpeed(double speed)
  {
    // Nothing is sent when the speed is unchanged; otherwise the speed is not stored here but is
    // sent as the <SwitcherName>_comp_speed shortcut.
    if (this.TheSwitcherPaneData.CompSpeed.Value == speed)
      return;
    this.shortCuts.TriggerShortcut(this.TheSwitcherPaneData.SwitcherName + "_comp_speed", speed);
  }

  [SuppressMessage("Microsoft.Performance", "CA1822: Mark members as static", Justification = "Used as a ShortcutEventHandler.")]
  private void OnShortcutCompSpeed(object sender, ShortcutEventArgs e)
  {
    // Only a boxed double is accepted, so an int value is ignored. Equal speeds are skipped, so
    // OnCompSpeedChanged fires only on a real change.
    if (!(e.Value is double))
      return;
    double speed = (double) e.Value;
    if (this.TheSwitcherPaneData.CompSpeed.Value == speed)
      return;
    this.TheSwitcherPaneData.CompSpeed.Value = speed;
    this.OnCompSpeedChanged();
  }

  internal void CreateNewPreset(SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No)
  {
    this.CreatePresetFileAndSerialize(SwitcherViewModel.IsNewPreset.Yes, SaveAsInputName);
  }

  /// <summary>
  /// Does nothing during undo, redo or an undo/redo save-all. _isPresetChanged is true only while
  /// the checks below run, and BuildAndGetCurrentPresetState leaves out the TransDelegates,
  /// CompBinAliases, CompBinSpeed and CompSpeedApplyToDSKs attributes if a state is built during
  /// that window.
  /// </summary>
  public void OnPresetChanged()
  {
    if (SwitcherViewModel.Undoing || SwitcherViewModel.Redoing || SwitcherViewModel.IsUndoRedoSavingAll)
      return;
    this._isPresetChanged = true;
    // A RedoLimit undo/redo change is raised when positioning data has changed, a live set is
    // being tracked, or the current switcher state differs.
    if (this._positioningDataChanged || this._isTrackingLiveSet || this.IsCurrentSwitcherStateChanged())
      this.OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.RedoLimit));
    this._isPresetChanged = false;
  }

  internal XElement SaveCurrentStateToPreset(
    SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No,
    bool UpdateCompDataItemsInfo = true)
  {
    XElement presetState = null;
    // Any exception from the reset or the build is logged, and null is then returned.
    try
    {
      this.ResetDataChanged();
      presetState = this.BuildAndGetCurrentPresetState(SaveAsInputName, UpdateCompDataItemsInfo);
    }
    catch (Exception ex)
    {
      FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), "SwitcherPaneViewModel.SavePreset");
    }
    return presetState;
  }

  internal void ExitingSoSaveCurrentState()
  {
    // A StartedSaveOnVirtualIndex of -1 skips the exit save; otherwise the session is saved with
    // sources saved as input names.
    if (this.TheSwitcherPaneData.StartedSaveOnVirtualIndex == -1)
      return;
    this.SaveSession(SwitcherViewModel.IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes);
  }

  /// <summary>
  /// Builds the preset XML from the DSK state, and returns null when GetDSKsSavedState adds no
  /// elements. The first child is the background and the second is DSK1; the third to fifth
  /// children, when present, are wrapped as dsk2 to dsk4 with preset_index 1.
  /// </summary>
  internal XElement BuildAndGetCurrentPresetState(
    SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No,
    bool UpateCompDataItemsInfo = true)
  {
    XElement presetState = null;
    XElement dsKsSavedState = new XElement("dsks");
    this.GetDSKsSavedState(dsKsSavedState, SwitcherViewModel.GetDSKStateFrom.Switcher);
    if (dsKsSavedState.HasElements)
    {
      XAttribute xattr = new XAttribute("preset_index", 1);
      XElement fxmixAmPrSt = new XElement(this.TheSwitcherPaneData.FXMIXModel.SaveState());
      XElement XEBackground = dsKsSavedState.Elements().ElementAt<XElement>(0);
      XElement XEDSK1 = dsKsSavedState.Elements().ElementAt<XElement>(1);
      // With three children, only dsk2 is created; dsk3 and dsk4 stay null, and XElement ignores
      // null content.
      XElement XEDSK2 = dsKsSavedState.Elements().Count<XElement>() <= 2 ? null : new XElement("dsk2", xattr, dsKsSavedState.Elements().ElementAt<XElement>(2));
      XElement XEDSK3 = dsKsSavedState.Elements().Count<XElement>() <= 3 ? null : new XElement("dsk3", xattr, dsKsSavedState.Elements().ElementAt<XElement>(3));
      XElement XEDSK4 = dsKsSavedState.Elements().Count<XElement>() <= 4 ? null : new XElement("dsk4", xattr, dsKsSavedState.Elements().ElementAt<XElement>(4));
      if (this.TheSwitcherPaneData == null)
        return presetState;
      // While a composition is running, a cached state is reused instead of being serialized
      // again: the copy with names when SaveAsInputName is No, and the plain copy otherwise.
      if (this.TheSwitcherPaneData.CompActStatus == CompositionEventArgs.CompositionAction.Start && this.TheSwitcherPaneData.SaveCurrentPresetStateWithNames != null && this.TheSwitcherPaneData.SaveCurrentPresetState != null)
      {
        presetState = SaveAsInputName == SimulatedInputData.SaveSourceAsInputName.No ? this.TheSwitcherPaneData.SaveCurrentPresetStateWithNames : this.TheSwitcherPaneData.SaveCurrentPresetState;
      }
      else
      {
        // Otherwise a new preset element holds the config mode, FX/MIX state, background, DSKs,
        // row options and simulated input, named by PresetNametag or an empty string.
        XAttribute Name = new XAttribute("Name", (this.TheSwitcherPaneData.PresetNametag ?? string.Empty));
        XElement XESRO = this.SerializeRowOptions();
        XElement XEAux = new XElement("siminp", this.GetSimInpXML2Serialize(SaveAsInputName));
        presetState = new XElement("preset", Name, new object[9]
        {
          new XElement("configmode", this.SwitcherPaneMode),
          fxmixAmPrSt,
          new XElement("bkgd", XEBackground),
          new XElement("dsk1", xattr, XEDSK1),
          XEDSK2,
          XEDSK3,
          XEDSK4,
          XESRO,
          XEAux
        });
      }
      XElement presetStateWithInfo = null;
      // Without a SaveUIExtraInfo delegate, a minimal extra_data is built with the preset dock
      // names, which default to "1|2|3|4|5".
      if (this.TheSwitcherPaneData.SaveUIExtraInfo == null)
      {
        presetStateWithInfo = new XElement("extra_data");
        presetStateWithInfo.Add(new XElement("presetdock_preset_names", new XAttribute("preset_names", (this.TheSwitcherPaneData.PresetDockPresetNames ?? "1|2|3|4|5"))));
        if (UpateCompDataItemsInfo)
        {
          XElement compDataItems = this.CreateXECompDataItems();
          presetStateWithInfo.Add(compDataItems);
        }
      }
      else
        presetStateWithInfo = this.TheSwitcherPaneData.SaveUIExtraInfo(UpateCompDataItemsInfo);
      // Any extra_data already in the preset, such as one in a cached state, is replaced so that
      // only one remains.
      if (presetState.Element("extra_data") != null)
        presetState.Element("extra_data").ReplaceWith(presetStateWithInfo);
      else
        presetState.Add(presetStateWithInfo);
      presetStateWithInfo.Add(new XAttribute("SourcesCount", this.TheSwitcherPaneData.SourcesCount));
      // The four attributes that LoadExtraData4CompBinAliases reads back are written only outside
      // undo/redo, undo/redo preparation, shortcut saving and the OnPresetChanged checks. Aliases
      // are joined in slot order, so slots A, null and C give "A||C".
      if (!SwitcherViewModel.Undoing && !SwitcherViewModel.Redoing && !SwitcherViewModel.IsUndoRedoSavingAll && !SwitcherViewModel.IsPreparing4UndoRedoSave && !this._isShortCutSaving && !this._isPresetChanged)
        presetStateWithInfo.Add(new XAttribute("TransDelegates", this.GetPipedSelectedDelegates()), new XAttribute("CompBinAliases", string.Join("|", this.TheSwitcherPaneData.CompDataItems.Select<CompDataItem, string>((Func<CompDataItem, string>) (compbin => compbin.Alias)))), new XAttribute("CompBinSpeed", this.TheSwitcherPaneData.CompSpeed.Value), new XAttribute("CompSpeedApplyToDSKs", this.TheSwitcherPaneData.CompSpeedApplyToDSKs));
    }
    return presetState;
  }

  internal XElement CreateXECompDataItems() => null;

  /// <summary>
  /// Uses the session element named after the switcher; if it is missing or has no children, a new
  /// element is built from a fresh session save.
  /// </summary>
  internal XElement RetrieveSessionXml()
  {
    string sElementName = this.SwitcherName.ToString();
    XElement xmlElement = SessionHandler.GetSessionHandler().GetXmlElement(sElementName);
    if (xmlElement == null || !xmlElement.HasElements)
      xmlElement = new XElement(sElementName, this.SaveSession(SwitcherViewModel.IsNewPreset.Yes, SimulatedInputData.SaveSourceAsInputName.Yes));
    return xmlElement;
  }

  internal void OnResetToDefault(object sender)
  {
    // The reset is requested by triggering the <SwitcherName>_reset_to_defaults shortcut; sender
    // is not used.
    this.shortCuts.TriggerShortcut(this.TheSwitcherPaneData.SwitcherName + "_reset_to_defaults");
  }
}
