/*
 * Drives one frame-buffer input of the switcher UI. It accepts files by drag and drop, by the file
 * browser or by remote shortcuts, keeps the buffer's state in an FBBinDataItem, and edits title
 * data held as XML in that item's ExtraData. Shortcut handlers change line, image, layer and
 * preset data. Unless a batch edit is open, they then write the buffer's lnkxml into the watch
 * folder, persist a preset element to the session, and ask the preview and thumbnails to refresh.
 * UserControl_Loaded restores that session element once FBColumn is set, and LoadPresetData
 * rebuilds the layer and data presets from it. Serialization, folder cleanup and lnkxml resolution
 * share _serializationLock, and animated clips can be compiled into effect files by an external
 * process on a background task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.VideoControls.CG;

using FrameWork.Communication3.CLR;
using FrameWork.Versions.CLR;

using Processing.Text.CLR;
using Framework.Publishing;
using static Components.UI.CG.Commands;

namespace Components.UI.Switcher
{
  using Shortcuts = Components.UI.Shortcuts.Shortcuts;
  using Framework.UI;

  /// <summary>
  /// Interaction logic for FrameBufferItem.xaml
  /// </summary>
  public partial class FrameBufferItem : UserControl, ITitleHost, INotifyPropertyChanged
  {
    /// <summary>
    /// Written as the "version" attribute of every preset element that Serialize builds;
    /// UserControl_Loaded parses it back from the session element.
    /// </summary>
    private const int XMLVER = 31;
    private const int NUMPRESETS = 0;
    private const int NOPRESET = 1;
    /// <summary>
    /// The _title_set_layer_enabled handler only acts when LayerStates holds more entries than this
    /// count, 16.
    /// </summary>
    private const int NUM_LAYERPRESETS = 16;
    private const int CURRENT_LAYERPRESET = 17;
    /// <summary>
    /// DataPresets is padded up to this many slots, both when a data preset is stored and after
    /// LoadPresetData, so preset indexes 0 to 15 always address a slot.
    /// </summary>
    private const int NUM_DATA_PRESETS = 16;

    /// <summary>
    /// The feature flags are read once, when the type is first used; a setting value of "true" in
    /// any letter case turns the feature on, and any other value leaves it off.
    /// </summary>
    private static readonly bool _supportsPsdConversion = Access.Setting("/features/psd_conversion").Equals("true", StringComparison.OrdinalIgnoreCase);
    private static readonly bool _supportsAnimatedTitles = Access.Setting("/features/animated_titles").Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// When true, runs a GIF through ffmpeg to convert it to a lossless MOV first, then convert
    /// it to a custom animation format to set play speed
    /// </summary>
    private static bool _clips_as_effects = Access.Setting("/features/convert_clips_to_effects").Equals("true", StringComparison.OrdinalIgnoreCase);

    private bool _isSelected;
    private bool _supportsAnimation;
    private bool _supportsHtml;
    private int _bufferNumber;
    private bool _isOnProgram;
    private bool _isOnPreview;
    private bool _isLoading;
    private bool _hasRendered;
    private bool _isRehearsePlay;
    /// <summary>
    /// Set by a _title_begin_edit shortcut and cleared by _title_end_edit. While it is set,
    /// OnTitleShortcut changes the XML but skips writing the lnkxml, serializing and refreshing, so
    /// several property changes reach disk and preview as one update.
    /// </summary>
    private bool _isBatching;
    private string _scutsPrefix;
    /// <summary>
    /// Source path of the clip that CompileEffect is converting; AbortCompile uses it in the cancel
    /// message and resets it to empty.
    /// </summary>
    private string _compilingClip = string.Empty;
    /// <summary>
    /// Each combo control is built at most once per item; these flags stop SetOptionCombos from
    /// queuing a second control on later loads.
    /// </summary>
    private bool _speedCreated;
    private bool _percentCreated;
    /// <summary>
    /// The external process currently run by CompileEffect, either the GIF conversion or the effect
    /// compiler. AbortCompile kills it, and the background task reads its ExitCode when it
    /// finishes.
    /// </summary>
    private Process _compilerProcess;
    private SpeedComboControl _SpeedCombo;
    private PercentageComboControl _PercentageCombo;

    private Column _fbColumn;
    /// <summary>
    /// This class stores the attributes of a buffer as a string in an XmlDocument if data persistence
    /// is desired, which it generally is...
    /// </summary>
    private FBBinDataItem _fbDataItem = new FBBinDataItem();
    /// <summary>
    /// Guards the data item while it is serialized, cleared or reloaded, and also the watch folder
    /// and lnkxml reads. The lock is a Monitor, which the same thread can re-enter, so
    /// GetLnkXmlTargetFile can call itself while holding it and Serialize can run inside
    /// FileLoading.
    /// </summary>
    private readonly object _serializationLock = new object();

    /// <summary>
    /// Makes AttachToShortcuts run only once per item, so handlers are never registered twice.
    /// </summary>
    private bool shortcutsAttached = false;

    /// <summary>
    /// Path of the lnkxml this buffer writes. It is filled lazily with WatchFolder\BUFFER n\BUFFER
    /// n.lnkxml by WriteLnkXmlFromPreset or ExportTitle, and handed to the title editor by Load.
    /// </summary>
    private string _lnkXmlPath = string.Empty;
    /// <summary>
    /// Holds the lnkxml paths that GetLnkXmlTargetFile is resolving at the moment, compared without
    /// regard to case. A path met again while it is still being resolved ends the walk with an
    /// empty result instead of recursing forever.
    /// </summary>
    private readonly HashSet<string> _lnkXmlVisiting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    #region Events

    /// <summary>
    /// Raised by the gear button and the configure menu, only when FBColumn is set, with that
    /// column in the arguments.
    /// </summary>
    public event EventHandler<RequestConfigArgs> RequestBufferConfig;
    /// <summary>
    /// Raised by UpdateWebServer with a renamed copy of each serialized preset element, even when
    /// Serialize(false) skips the session write.
    /// </summary>
    public event EventHandler<UpdateBufferXmlEventArgs> LnkXmlUpdated;

    #endregion

    #region Properties

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for WPF bindings; it does nothing when no handler is attached.
    /// </summary>
    private void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    private Framework.UI.Video.Switcher.PlaybackSettings.PhysicalInput _physicalInput;
    /// <summary>
    /// Play, stop, rehearse, speed handling and UpdateWebServer all read this input, so it has to
    /// be assigned before any of them run.
    /// </summary>
    public Framework.UI.Video.Switcher.PlaybackSettings.PhysicalInput PhysicalInput
    {
      get { return _physicalInput; }
      set { _physicalInput = value; }
    }

    /// <summary>
    /// Setting a column hands it the current data item and binds the title TextBlock to the
    /// column's CustomLongName. Clearing the column blanks the title.
    /// </summary>
    public Column FBColumn
    {
      get
      {
        return _fbColumn;
      }
      set
      {
        _fbColumn = value;

        if (_fbColumn != null)
        {
          _fbColumn.BufferDataItem = FbDataItem;

          System.Windows.Data.Binding bind = new System.Windows.Data.Binding("CustomLongName");
          // OneWay keeps the column's name as the only source: renaming the column updates the
          // header, and the header never writes back.
          bind.Mode = System.Windows.Data.BindingMode.OneWay;
          bind.Source = FBColumn;
          bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
          title.SetBinding(TextBlock.TextProperty, bind);
        }
        else
        {
          title.Text = string.Empty;
        }
      }
    }

    public string WatchFolder { get; set; }

    public bool IsSelected
    {
      get { return _isSelected; }

      set
      {
        if (value != _isSelected)
        {
          _isSelected = value;
          NotifyPropertyChanged("IsSelected");
        }
      }
    }

    public bool SupportsAnimation
    {
      get { return _supportsAnimation; }

      set
      {
        if (value != _supportsAnimation)
        {
          _supportsAnimation = value;
          NotifyPropertyChanged("SupportsAnimation");
        }
      }
    }

    public bool SupportsHtml
    {
      get { return _supportsHtml; }

      set
      {
        if (value != _supportsHtml)
        {
          _supportsHtml = value;
          NotifyPropertyChanged("SupportsHtml");
        }
      }
    }

    public int BufferNumber
    {
      get { return _bufferNumber; }

      set
      {
        _bufferNumber = value;
        // The prefix scopes every shortcut and shortcut state of this buffer; for example,
        // BufferNumber 4 gives "bfr4", so states become "bfr4_is_loading" and "bfr4_has_rendered".
        ShortcutsPrefix = string.Format("bfr{0}", _bufferNumber);
      }
    }

    public bool IsOnProgram
    {
      get { return _isOnProgram; }

      set
      {
        if (value != _isOnProgram)
        {
          _isOnProgram = value;
          // OnProgramChanged runs before the notification, so single-play inputs have already
          // started or stopped when listeners see the new value.
          OnProgramChanged(_isOnProgram);
          NotifyPropertyChanged("IsOnProgram");
        }
      }
    }

    public bool IsOnPreview
    {
      get { return _isOnPreview; }

      set
      {
        if (value != _isOnPreview)
        {
          _isOnPreview = value;
          NotifyPropertyChanged("IsOnPreview");
        }
      }
    }

    public bool IsLoading
    {
      get { return _isLoading; }

      set
      {
        if (value != _isLoading)
        {
          _isLoading = value;
          NotifyPropertyChanged("IsLoading");

          // Publishes the flag as a shortcut state for remote clients, then re-serializes without
          // touching the session so the web server copy shows the new is_loading value.
          Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_is_loading", _isLoading);
          Serialize(false);
        }
      }
    }

    public bool HasRendered
    {
      get { return _hasRendered; }

      set
      {
        if (value != _hasRendered)
        {
          _hasRendered = value;
          NotifyPropertyChanged("HasRendered");

          // Like IsLoading, this mirrors the flag into the shortcut state and into the web-server
          // copy of the preset.
          Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_has_rendered", _hasRendered);
          Serialize(false);
        }
      }
    }

    public bool IsRehearsePlay
    {
      get { return _isRehearsePlay; }

      set
      {
        if (value != _isRehearsePlay)
        {
          _isRehearsePlay = value;
          NotifyPropertyChanged("IsRehearsePlay");
        }
      }
    }

    public FBBinDataItem FbDataItem
    {
      get { return _fbDataItem; }

      // Only a different instance is stored; setting the same object again raises no notification.
      set
      {
        if (value != _fbDataItem)
        {
          if (FBColumn != null)
          {
            FBColumn.BufferDataItem = _fbDataItem;
          }
          _fbDataItem = value;
          NotifyPropertyChanged("FbDataItem");
        }
      }
    }

    #endregion

    #region CTOR

    /// <summary>
    ///   Public ctor.
    /// </summary>
    public FrameBufferItem()
    {
      // BufferNumber is set before SharedCtor, so ShortcutsPrefix becomes "bfr0" for an item built
      // without an input.
      BufferNumber = 0;
      SharedCtor();
    }

    /// <summary>
    /// The buffer number decides the shortcut prefix, the watch-folder subfolder "BUFFER n" and the
    /// lnkxml name, so it has to match the column this item will be shown in.
    /// </summary>
    public FrameBufferItem(Framework.UI.Video.Switcher.PlaybackSettings.PhysicalInput phy, int bufferNumber)
    {
      PhysicalInput = phy;
      BufferNumber = bufferNumber;
      SharedCtor();
    }

    /// <summary>
    /// Attaches this framebuffer to the shortcuts for remote control
    /// </summary>
    public void AttachToShortcuts()
    {
      // Registration is done once per item, because a repeated registration would make every title
      // shortcut run OnTitleShortcut more than once.
      if (shortcutsAttached)
      {
        return;
      }

      // When the shortcut system does not exist yet, this returns without setting the flag, so a
      // later call can still attach.
      if (Shortcuts.GetShortcuts() == null)
      {
        return;
      }

      // The names are built from BufferNumber at the moment of attaching, so a buffer number
      // changed afterwards does not move these registrations. Every name goes to the same handler,
      // which tells them apart by name.
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_set_line_property", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_set_image_property", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_begin_edit", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_end_edit", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_save_png", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_store_data_preset", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_clear_data_preset", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_rename_data_preset", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_select_data_preset", BufferNumber), OnTitleShortcut);
      Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_open_title_editor", BufferNumber), OnTitleShortcut);
      // The layer and animation preset shortcuts exist only when the animated-titles feature
      // setting is on.
      if (_supportsAnimatedTitles)
      {
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_set_layer_enabled", BufferNumber), OnTitleShortcut);
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_set_all_layers_enabled", BufferNumber), OnTitleShortcut);
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_store_anim_preset", BufferNumber), OnTitleShortcut);
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_clear_anim_preset", BufferNumber), OnTitleShortcut);
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_rename_anim_preset", BufferNumber), OnTitleShortcut);
        Shortcuts.GetShortcuts().AttachToShortcut(string.Format("bfr{0}_title_select_anim_preset", BufferNumber), OnTitleShortcut);
      }
      shortcutsAttached = true;
    }

    #endregion

    #region Drag Drop Handler

    /// <summary>
    /// Preset assign for each filename passed in.
    /// If nothing is passed in, does not distinguish whether the passed in object is a file or not.
    /// Supports drag/dropping more than 1 file which will result in subsequent files being assigned
    /// to subsequent buffers.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnObjectDropped(object sender, DragEventArgs e)
    {
      // Non-file drops give null here and are ignored. A file drop that carries no names gives an
      // empty array, which falls through to the clipboard branch below.
      string[] fileParts = (string[])e.Data.GetData(DataFormats.FileDrop);

      if (fileParts == null)
      {
        return;
      }

      // Only files whose extension is in the video, image or audio lists, or is .lnkxml, are
      // accepted. Extensions are compared in lower case.
      ArrayList extList = ExtensionHandler.GetExtensionHandler().GetExtensions(ExtensionHandler.FilterType.Video);
      extList.AddRange(ExtensionHandler.GetExtensionHandler().GetExtensions(ExtensionHandler.FilterType.Images));
      extList.AddRange(ExtensionHandler.GetExtensionHandler().GetExtensions(ExtensionHandler.FilterType.Audio));
      extList.Add(".lnkxml");

      if (fileParts.Length > 0)
      {
        // Counts the accepted files only, so the first file that passes the extension filter is
        // sent with select set to true and every later one with false, whatever files were skipped
        // in between.
        int _select = 1;
        foreach (string filename in fileParts)
        {
          if (!string.IsNullOrEmpty(filename))
          {
            string ext = Path.GetExtension(filename).ToLower();
            if (extList.Contains(ext))
            {
              ShortcutEventArgs arg = new ShortcutEventArgs();

              arg.SetValue("index", BufferNumber);
              arg.SetValue("filename", filename);
              // Every assignment goes through the framebuffer_preset_assign shortcut with this
              // buffer's index and preset_index -2, so the shortcut handler decides where the file
              // lands, and remote clients see the same action.
              arg.SetValue("preset_index", -2);
              arg.SetValue("select", _select == 1);
              Shortcuts.GetShortcuts().TriggerShortcut("framebuffer_preset_assign", arg);
              _select++;
            }
          }
        }
        // The drop is marked handled with a copy effect only in the file branch; the clipboard
        // branch below sets the effect but leaves Handled false.
        e.Handled = true;
        e.Effects = DragDropEffects.Copy;
      }
      else if (System.Windows.Clipboard.ContainsData("ZennoNia.TriCaster.Clip"))
      {
        int _select = 1;
        // Reads an array of clipboard items in a custom data format; anything else on the
        // clipboard makes the cast give null and nothing is assigned.
        IFrameBufferClipboardItem[] _dataArr = System.Windows.Clipboard.GetData("ZennoNia.TriCaster.Clip") as IFrameBufferClipboardItem[];
        if (_dataArr != null)
        {
          foreach (IFrameBufferClipboardItem _data in _dataArr)
          {
            // Only items with a path and a shortcut type of ST_SHARE or ST_WATCHFORENDOFSESSION
            // are assigned; other entries are skipped and do not advance the select counter.
            if (_data != null
                && !string.IsNullOrEmpty(_data.Path)
                && (_data.Type == DirectoryProperties.ShortcutType.ST_SHARE
                    || _data.Type == DirectoryProperties.ShortcutType.ST_WATCHFORENDOFSESSION))
            {
              ShortcutEventArgs arg = new ShortcutEventArgs();
              arg.SetValue("index", BufferNumber);
              arg.SetValue("filename", _data.Path);
              arg.SetValue("preset_index", -2);
              arg.SetValue("select", _select == 1);
              Shortcuts.GetShortcuts().TriggerShortcut("framebuffer_preset_assign", arg);
              _select++;
            }
          }
        }
        e.Effects = DragDropEffects.Copy;
      }
    }

    #endregion

    #region Shortcuts Handling

    /// <summary>
    /// Handles every per-buffer title shortcut registered in AttachToShortcuts. It reads the
    /// optional arguments, chooses a branch by shortcut name and changes ExtraData or the preset
    /// lists. Unless a batch edit is open, it ends by writing the lnkxml, serializing, refreshing
    /// the editor or preview and queuing a thumbnail.
    /// </summary>
    private void OnTitleShortcut(object sender, ShortcutEventArgs e)
    {
      // Without title XML, every title shortcut is ignored, including _open_title_editor.
      if (_fbDataItem is null ||
          _fbDataItem.ExtraData is null)
      {
        return;
      }

      // An ExtraData element with no child elements also counts as no title, so no branch runs for
      // it.
      XElement titleElm = _fbDataItem.ExtraData;
      if (titleElm is null ||
          !titleElm.HasElements)
      {
        return;
      }

      string scutName = e.ShortcutName;
      int lineNum = -1;
      int imageNum = -1;
      string prop = string.Empty;
      string val = string.Empty;
      string tag = string.Empty;
      string layerName = string.Empty;
      bool changeableOnly = true;
      int presetIndex = -1;
      string presetName = string.Empty;

      bool updateEditor = false;
      string dest = string.Empty;

      // line_number, image_number and the layer_name plus bool value pair are read as
      // alternatives: the first one present with the right type wins, and the others stay at their
      // defaults of -1 or empty.
      if (e.HasValue("line_number") && e.GetValue("line_number").GetType() == typeof(int))
      {
        lineNum = (int)e.GetValue("line_number");
      }
      else if (e.HasValue("image_number") && e.GetValue("image_number").GetType() == typeof(int))
      {
        imageNum = (int)e.GetValue("image_number");
      }
      else if (e.HasValue("layer_name") && e.GetValue("layer_name").GetType() == typeof(string)
          && e.HasValue("value") && e.GetValue("value").GetType() == typeof(bool))
      {
        changeableOnly = (bool)e.GetValue("value");
        layerName = (string)e.GetValue("layer_name");
      }
      if (e.HasValue("changeable_only") && e.GetValue("changeable_only").GetType() == typeof(bool))
      {
        bool _tmp;
        _tmp = (bool)e.GetValue("changeable_only");
      }
      if (e.HasValue("tag") && e.GetValue("tag").GetType() == typeof(string))
      {
        tag = (string)e.GetValue("tag");
      }
      if (e.HasValue("preset_name") && e.GetValue("preset_name").GetType() == typeof(string))
      {
        presetName = (string)e.GetValue("preset_name");
      }
      if (e.HasValue("property") && e.GetValue("property").GetType() == typeof(string))
      {
        prop = (string)e.GetValue("property");
      }
      // "value" can arrive as a string, used for property edits, or as a bool, used for layer
      // visibility; only the string form lands in val.
      if (e.HasValue("value") && e.GetValue("value").GetType() == typeof(string))
      {
        val = (string)e.GetValue("value");

        if (val == null)
        {
          val = string.Empty;
        }
      }
      if (e.HasValue("destination") && e.GetValue("destination").GetType() == typeof(string))
      {
        dest = (string)e.GetValue("destination");
      }
      // Preset numbers from shortcuts count from 1. Each preset branch decrements the number
      // before indexing, and the default -1 becomes -2, which fails every range check.
      if (e.HasValue("preset") && e.GetValue("preset").GetType() == typeof(int))
      {
        presetIndex = (int)e.GetValue("preset");
      }

      // Matching uses Contains on the full shortcut name, so the order of the branches matters
      // only for names that share a substring.
      if (scutName.Contains("_open_title_editor"))
      {
        OpenBigTitleEditor();
        return;
      }
      else if (scutName.Contains("_title_set_line_property"))
      {
        ///find the line by tag
        XElement lineElm = null;
        // Despite its name, this sequence holds every line element, tagged or not; it serves for
        // index lookup and for spotting the first line.
        var elmsWithNoTags = titleElm.Elements("line");
        // A tag match beats the line number. Because tag defaults to an empty string, and a
        // missing tag attribute reads as null, an empty tag only matches lines whose tag attribute
        // is present and empty. Otherwise lineNum picks by position; for example, 2 picks the
        // third line.
        var elmsWithTheTag = titleElm.Elements("line").Where(tagElm => (string)tagElm.Attribute("tag") == tag);
        if (elmsWithTheTag.Count() > 0)
        {
          lineElm = elmsWithTheTag.First();
        }
        else if (lineNum > -1 && lineNum < elmsWithNoTags.Count())
        {
          lineElm = elmsWithNoTags.ElementAt(lineNum);
        }
        if (lineElm != null)
        {
          // Property names are compared without regard to case. An unknown property or an
          // unparseable number leaves the line unchanged, and the change still goes through the
          // write step at the end.
          if (string.Compare(prop, "text", true) == 0)
          {
            lineElm.SetAttributeValue("text", val);

            // Only editing the first line changes the buffer's tooltip.
            if (lineElm == elmsWithNoTags.ElementAt(0))
            {
              // Keeps the first non-empty line of a multi-line value. For example, "\nScore\n3-1"
              // gives "Score". When every line is empty, the original value is kept.
              string toTooltip = val; //We need to strip off anything after a line break.
              if (toTooltip.Contains("\r\n") || toTooltip.Contains("\n"))
              {
                string[] stripList = toTooltip.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                foreach (string str in stripList)
                {
                  if (!string.IsNullOrEmpty(str))
                  {
                    toTooltip = str;
                    break;
                  }
                }
              }
              // The tooltip is cut to its first 20 characters. For example, "Championship Final
              // Round" becomes "Championship Final R".
              if (toTooltip.Length > 20)
              {
                toTooltip = toTooltip.Substring(0, 20);
              }
              _fbDataItem.ToolTipText = toTooltip;
            }
          }
          else if (string.Compare(prop, "fontsize", true) == 0)
          {
            double _tmp = 0.0;
            if (FixedConvert.ToDoubleTry(val, out _tmp))
            {
              lineElm.SetAttributeValue("font_size", _tmp);
            }
          }
          else if (string.Compare(prop, "fontfamily", true) == 0)
          {
            lineElm.SetAttributeValue("font_family", val);
          }
          else if (string.Compare(prop, "fontweight", true) == 0)
          {
            // Any value other than "bold", in any case, turns bold off; the italic, underline and
            // all-caps branches below work the same way with "italic" and "true".
            if (string.Compare(val, "bold", true) == 0)
            {
              lineElm.SetAttributeValue("bold", true);
            }
            else
            {
              lineElm.SetAttributeValue("bold", false);
            }
          }
          else if (string.Compare(prop, "fontstyle", true) == 0)
          {
            if (string.Compare(val, "italic", true) == 0)
            {
              lineElm.SetAttributeValue("italic", true);
            }
            else
            {
              lineElm.SetAttributeValue("italic", false);
            }
          }
          else if (string.Compare(prop, "fontunderline", true) == 0)
          {
            if (string.Compare(val, "true", true) == 0)
            {
              lineElm.SetAttributeValue("underline", true);
            }
            else
            {
              lineElm.SetAttributeValue("underline", false);
            }
          }
          else if (string.Compare(prop, "allcaps", true) == 0)
          {
            if (string.Compare(val, "true", true) == 0)
            {
              lineElm.SetAttributeValue("all_caps", true);
            }
            else
            {
              lineElm.SetAttributeValue("all_caps", false);
            }
          }
          else if (string.Compare(prop, "width", true) == 0)
          {
            double _tmp = 0.0;
            if (FixedConvert.ToDoubleTry(val, out _tmp))
            {
              lineElm.SetAttributeValue("width", _tmp);
            }
          }

          // This is a separate if-chain from the one above; line_fit accepts only none, crop or
          // resize, and other values are ignored.
          if (string.Compare(prop, "line_fit", true) == 0)
          {
            if (string.Compare(val, "none", true) == 0)
            {
              lineElm.SetAttributeValue("line_fit", "none");
            }
            else if (string.Compare(val, "crop", true) == 0)
            {
              lineElm.SetAttributeValue("line_fit", "crop");
            }
            else if (string.Compare(val, "resize", true) == 0)
            {
              lineElm.SetAttributeValue("line_fit", "resize");
            }
          }
          else if (string.Compare(prop, "xoffset", true) == 0)
          {
            // The offsets are relative: the parsed value is added to the stored one, and a missing
            // or unreadable stored value counts as 0. For example, a stored xoffset of 10 and a
            // val of "-2.5" store 7.5.
            double _current = 0.0;
            if (lineElm.Attribute("xoffset") != null)
            {
              if (!FixedConvert.ToDoubleTry(lineElm.Attribute("xoffset").Value, out _current))
              {
                _current = 0.0;
              }
            }
            double _inc = 0.0;
            if (FixedConvert.ToDoubleTry(val, out _inc))
            {
              _current += _inc;
              lineElm.SetAttributeValue("xoffset", _current);
            }
          }
          else if (string.Compare(prop, "yoffset", true) == 0)
          {
            double _current = 0.0;
            if (lineElm.Attribute("yoffset") != null)
            {
              if (!FixedConvert.ToDoubleTry(lineElm.Attribute("yoffset").Value, out _current))
              {
                _current = 0.0;
              }
            }
            double _inc = 0.0;
            if (FixedConvert.ToDoubleTry(val, out _inc))
            {
              _current += _inc;
              lineElm.SetAttributeValue("yoffset", _current);
            }
          }
          else if (string.Compare(prop, "leading", true) == 0)
          {
            double _tmp = 0.0;
            if (FixedConvert.ToDoubleTry(val, out _tmp))
            {
              lineElm.SetAttributeValue("leading", _tmp);
            }
          }
        }
      }
      else if (scutName.Contains("_title_set_image_property"))
      {
        XElement imageElm = null;

        var elmsWithNoTags = titleElm.Elements("image");
        // Image elements are found the same way as lines: a tag match first, then imageNum as a
        // position among all image elements.
        var elmsWithTheTag = titleElm.Elements("image").Where(tagElm => (string)tagElm.Attribute("tag") == tag);
        if (elmsWithTheTag.Count() > 0)
        {
          imageElm = elmsWithTheTag.First();
        }
        else if (imageNum > -1 && imageNum < elmsWithNoTags.Count())
        {
          imageElm = elmsWithNoTags.ElementAt(imageNum);
        }
        if (imageElm != null)
        {
          if (string.Compare(prop, "fillfilename", true) == 0)
          {
            imageElm.SetAttributeValue("filename", val);
          }
          else if (string.Compare(prop, "imagestretch", true) == 0)
          {
            // Maps the shortcut's stretch names onto the title's fill_mode values: fill becomes
            // stretch, uniform becomes fit and uniformtofill becomes crop; any other value changes
            // nothing.
            if (string.Compare(val, "fill", true) == 0)
            {
              imageElm.SetAttributeValue("fill_mode", "stretch");
            }
            else if (string.Compare(val, "uniform", true) == 0)
            {
              imageElm.SetAttributeValue("fill_mode", "fit");
            }
            else if (string.Compare(val, "uniformtofill", true) == 0)
            {
              imageElm.SetAttributeValue("fill_mode", "crop");
            }
          }
          else if (string.Compare(prop, "isclickable", true) == 0)
          {
            // Only the strings "true" and "false" change clickable; other values leave the
            // attribute as it was.
            if (string.Compare(val, "true", true) == 0)
            {
              imageElm.SetAttributeValue("clickable", true);
            }
            else if (string.Compare(val, "false", true) == 0)
            {
              imageElm.SetAttributeValue("clickable", false);
            }
          }
        }
      }
      else if (scutName.Contains("_title_save_png"))
      {
        if (!string.IsNullOrEmpty(dest))
        {
          // Wraps the current title data in an lnkxml element that points at the buffer's file,
          // the same shape WriteLnkXmlFromPreset builds, so the renderer can draw it without
          // touching the watch folder.
          var renderLnkXml = new XElement("lnkxml", new XAttribute("filename", _fbDataItem.Filename ?? string.Empty));
          if (_fbDataItem.ExtraData is not null)
          {
            renderLnkXml.Add(_fbDataItem.ExtraData);
          }
          // Renders a full 1920 by 1080 PNG to the destination path; a render failure only posts a
          // notification and does not stop the final write step.
          if (!PageEditor.RenderPng(renderLnkXml.ToString(), dest, 1920, 1080))
          {
            NotificationSystem.Instance.AddMessage("Title failed to save png.");
          }
        }
        else
        {
          NotificationSystem.Instance.AddMessage("Title save png: missing destination filename.");
        }
      }
      else if (scutName.ToLower().Contains("_title_begin_edit"))
      {
        // multi-value property edit start
        // if already in batch-editing mode, just end it
        if (_isBatching)
        {
          // A begin without a matching end is taken as nesting: the pending edits are flushed to
          // the lnkxml, the session and the thumbnail, batching ends, and the method returns
          // before the usual preview refresh.
          NotificationSystem.Instance.AddMessage("Title batch edit: nesting detected.");
          WriteLnkXmlFromPreset();
          Serialize();
          ThumbnailGenerator.Add(_fbDataItem);
          _isBatching = false;
          return;
        }
        else
        {
          // Once set, the final block of this method is skipped for later shortcuts until a
          // _title_end_edit arrives; the end shortcut clears the flag and falls through to that
          // block, so the batch is written once.
          _isBatching = true;
        }
      }
      else if (scutName.ToLower().Contains("_title_end_edit"))
      {
        // multi-value property edit end
        _isBatching = false;
      }
      else if (scutName.ToLower().Contains("_title_set_all_layers_enabled"))
      {
        // The visibility flag comes from the bool "value" argument. Only the last layer state, the
        // one holding the current layers, is changed; stored presets stay untouched.
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0 && e.HasValue("value") && e.GetValue("value").GetType() == typeof(bool))
        {
          changeableOnly = (bool)e.GetValue("value");
          var layerState = _fbDataItem.LayerStates.Last();
          if (layerState is not null && layerState.Layers is not null && layerState.Layers.Count() > 0)
          {
            foreach (var layer in layerState.Layers)
            {
              layer.IsVisible = changeableOnly;
            }
          }
        }
      }
      else if (scutName.ToLower().Contains("_title_set_layer_enabled"))
      {
        // Acts only when LayerStates has more than NUM_LAYERPRESETS entries. The layer is found by
        // exact name in the last state, and only the first match changes.
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > NUM_LAYERPRESETS)
        {
          var layerState = _fbDataItem.LayerStates.Last();
          if (layerState is not null && layerState.Layers is not null && layerState.Layers.Count() > 0)
          {
            var filteredLayers = layerState.Layers.Where(namedGroup => namedGroup.Name == layerName);
            if (filteredLayers is not null && filteredLayers.Count() > 0)
            {
              filteredLayers.First().IsVisible = changeableOnly;
            }
            else
            {
              NotificationSystem.Instance.AddMessage(string.Format("Title set layer enabled: can't find layer {0}", layerName));
            }
          }
          else
          {
            // This message shows presetIndex, which this shortcut does not decrement, so it shows
            // the raw number that was passed or -1.
            NotificationSystem.Instance.AddMessage(string.Format("Title set layer enabled: can't find preset {0}", presetIndex));
          }
        }
      }
      else if (scutName.ToLower().Contains("_title_store_anim_preset"))
      {
        // Stores the current layer visibility into a numbered preset. For example, preset 3
        // becomes index 2, and index 2 gets a new copy of every layer in the last state.
        --presetIndex;
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0 && presetIndex >= 0 && presetIndex < _fbDataItem.LayerStates.Count())
        {
          var src = _fbDataItem.LayerStates.Last();
          var destState = _fbDataItem.LayerStates[presetIndex];
          // The destination's layers are replaced by copies made with the CgLayer copy
          // constructor, so later changes to the current state do not reach the stored preset.
          destState.Layers.Clear();
          for (int i = 0; i < src.Layers.Count; i++)
          {
            var g = src.Layers[i];
            destState.Layers.Add(new CgLayer(g));
          }
          if (!string.IsNullOrEmpty(presetName))
          {
            destState.Alias = presetName;
          }
          // HasClear marks the slot as filled; LoadPresetData sets it the same way whenever a
          // stored preset has named layers.
          destState.HasClear = true;
          // Creating the thumbnail folder is best effort; any failure is ignored, and RenderPng
          // below is still attempted.
          try
          {
            string dir = Path.GetDirectoryName(destState.ThumbnailFile);
            if (!Directory.Exists(dir))
            {
              Directory.CreateDirectory(dir);
            }
          }
          catch
          {
          }

          XElement presetLnkxml = new XElement("lnkxml", new XAttribute("filename", _fbDataItem.Filename ?? string.Empty));
          if (_fbDataItem.ExtraData is not null)
          {
            presetLnkxml.Add(_fbDataItem.ExtraData);
          }
          // A 160 by 90 thumbnail of the current title is rendered into the preset's thumbnail
          // file, and the preset is queued for the thumbnail generator only when rendering
          // succeeds.
          if (PageEditor.RenderPng(presetLnkxml.ToString(), destState.ThumbnailFile, 160, 90))
          {
            ThumbnailGenerator.Add(destState);
          }
        }
      }
      else if (scutName.ToLower().Contains("_title_select_anim_preset"))
      {
        // SelectAnimPreset does its own decrement; serialize is false because this method's final
        // block writes the result anyway.
        SelectAnimPreset(presetIndex, false);
      }
      else if (scutName.ToLower().Contains("_title_clear_anim_preset"))
      {
        // The preset is first addressed by number. A non-empty preset_name, matched against Alias,
        // overrides the number, and the first match wins. When no alias matches, the decremented
        // number is used.
        --presetIndex;
        if (!string.IsNullOrEmpty(presetName))
        {
          for (int i = 0; _fbDataItem.LayerStates is not null && i < _fbDataItem.LayerStates.Count(); i++)
          {
            if (_fbDataItem.LayerStates[i].Alias == presetName)
            {
              presetIndex = i;
              break;
            }
          }
        }
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0 && presetIndex >= 0 && presetIndex < _fbDataItem.LayerStates.Count())
        {
          _fbDataItem.LayerStates[presetIndex].Clear();
        }
      }
      else if (scutName.ToLower().Contains("_title_rename_anim_preset"))
      {
        // Renaming needs both a valid number and a non-empty name; otherwise nothing changes.
        --presetIndex;
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0 && presetIndex >= 0 && presetIndex < _fbDataItem.LayerStates.Count()
            && !string.IsNullOrEmpty(presetName))
        {
          _fbDataItem.LayerStates[presetIndex].Alias = presetName;
        }
      }
      else if (scutName.ToLower().Contains("_title_store_data_preset"))
      {
        // Stores the text of every line and the filename of every image, in document order, into
        // the numbered data preset.
        --presetIndex;

        // Slots are created on demand, numbered 1 to NUM_DATA_PRESETS, so storing into preset 16
        // works even on a title that has never stored a data preset.
        while (_fbDataItem.DataPresets.Count < NUM_DATA_PRESETS)
        {
          int nextNum = _fbDataItem.DataPresets.Count + 1; //Preset names are numbered starting at 1.
          _fbDataItem.DataPresets.Add(new CgData(ShortcutsPrefix, nextNum));
        }

        if (presetIndex >= 0 && presetIndex < _fbDataItem.DataPresets.Count)
        {
          _fbDataItem.DataPresets[presetIndex].TextData.Clear();
          _fbDataItem.DataPresets[presetIndex].ImageData.Clear();

          // A missing text or filename attribute is stored as an empty string, so the lists keep
          // one entry per element and line up with the title's elements by position.
          var textElmList = titleElm.Elements("line");
          if (textElmList != null)
          {
            foreach (XElement textElm in textElmList)
            {
              string textData = string.Empty;
              if (textElm.Attribute("text") != null)
              {
                textData = textElm.Attribute("text").Value;
              }
              _fbDataItem.DataPresets[presetIndex].TextData.Add(textData);
            }
          }
          var imgElmList = titleElm.Elements("image");
          if (imgElmList != null)
          {
            foreach (XElement imgElm in imgElmList)
            {
              string imgData = string.Empty;
              if (imgElm.Attribute("filename") != null)
              {
                imgData = imgElm.Attribute("filename").Value;
              }
              _fbDataItem.DataPresets[presetIndex].ImageData.Add(imgData);
            }
          }

          /// If a name was passed in attempt to us that.
          /// If not try and use the existing name.
          /// If no existing name use the first non-blank text entry.
          /// If no text entries use the name of the first non-blank filename.
          /// Finally, if no name just call it "Unnamed".
          if (!string.IsNullOrWhiteSpace(presetName))
          {
            // The name chain: an explicit name wins, then the slot's existing name, then the first
            // non-blank text, then the first image's file name without extension, then "Unnamed".
            // For example, texts "", "  ", "Home Team" give "Home Team".
            _fbDataItem.DataPresets[presetIndex].Name = presetName;
          }
          else if (!string.IsNullOrEmpty(_fbDataItem.DataPresets[presetIndex].Name))
          {
            presetName = _fbDataItem.DataPresets[presetIndex].Name;
          }
          else
          {
            foreach (string textData in _fbDataItem.DataPresets[presetIndex].TextData)
            {
              if (!string.IsNullOrWhiteSpace(textData))
              {
                presetName = textData;
                break;
              }
            }
            if (string.IsNullOrWhiteSpace(presetName))
            {
              foreach (string imageData in _fbDataItem.DataPresets[presetIndex].ImageData)
              {
                if (!string.IsNullOrWhiteSpace(imageData))
                {
                  presetName = Path.GetFileNameWithoutExtension(imageData);
                  break;
                }
              }
            }
            if (string.IsNullOrWhiteSpace(presetName))
            {
              presetName = "Unnamed";
            }
          }

          // Names longer than 20 characters are shortened with ControlsHelper.Truncate before they
          // are stored, including names passed in explicitly.
          if (presetName.Length > 20)
          {
            presetName = ControlsHelper.Truncate(presetName, 20);
          }
          _fbDataItem.DataPresets[presetIndex].Name = presetName;
        }
      }
      else if (scutName.ToLower().Contains("_title_select_data_preset"))
      {
        // Applying a data preset writes its stored strings back into the title's elements by
        // position.
        --presetIndex;
        if (_fbDataItem.DataPresets is not null && _fbDataItem.DataPresets.Count > 0
            && presetIndex >= 0 && presetIndex < _fbDataItem.DataPresets.Count())
        {
          var dataPreset = _fbDataItem.DataPresets[presetIndex];
          var textElmList = titleElm.Elements("line");
          // Texts are applied only when the preset holds exactly as many entries as the title has
          // lines, so a preset stored from a title with another layout leaves the text alone.
          // Images are checked the same way below.
          if (dataPreset.TextData.Count == textElmList.Count())
          {
            for (int i = 0; i < dataPreset.TextData.Count; i++)
            {
              textElmList.ElementAt(i).SetAttributeValue("text", (dataPreset.TextData[i] ?? ""));
              if (i == 0)
              {
                string toTooltip = dataPreset.TextData[i] ?? ""; //We need to strip off anything after a line break.
                if (toTooltip.Contains("\r\n") || toTooltip.Contains("\n"))
                {
                  string[] stripList = toTooltip.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                  foreach (string str in stripList)
                  {
                    if (!string.IsNullOrEmpty(str))
                    {
                      toTooltip = str;
                      break;
                    }
                  }
                }
                if (toTooltip.Length > 20)
                {
                  toTooltip = toTooltip.Substring(0, 20);
                }
                _fbDataItem.ToolTipText = toTooltip;
              }
            }
          }

          var imgElmList = titleElm.Elements("image");
          // The image check is separate from the text check, so either one can apply while the
          // other is skipped.
          if (dataPreset.ImageData.Count == imgElmList.Count())
          {
            for (int i = 0; i < dataPreset.ImageData.Count; i++)
            {
              imgElmList.ElementAt(i).SetAttributeValue("filename", (dataPreset.ImageData[i] ?? ""));
            }
          }

          // Asks for an editor refresh instead of a preview refresh, because the text and images
          // of many elements changed together.
          updateEditor = true;
        }
      }
      else if (scutName.ToLower().Contains("_title_clear_data_preset"))
      {
        --presetIndex;
        if (_fbDataItem.DataPresets is not null && _fbDataItem.DataPresets.Count > 0)
        {
          // A non-empty preset_name looked up against Name overrides the number, as in the
          // animation preset branch. Clearing empties the text, images and name, and keeps the
          // slot itself.
          if (!string.IsNullOrEmpty(presetName))
          {
            for (int i = 0; i < _fbDataItem.DataPresets.Count(); i++)
            {
              if (_fbDataItem.DataPresets[i].Name == presetName)
              {
                presetIndex = i;
                break;
              }
            }
          }
          if (presetIndex >= 0 && presetIndex < _fbDataItem.DataPresets.Count())
          {
            _fbDataItem.DataPresets[presetIndex].TextData.Clear();
            _fbDataItem.DataPresets[presetIndex].ImageData.Clear();
            _fbDataItem.DataPresets[presetIndex].Name = "";
          }
        }
      }
      else if (scutName.ToLower().Contains("_title_rename_data_preset"))
      {
        // Renaming needs a valid number and a non-empty name. Unlike storing, the name is not
        // truncated here.
        --presetIndex;
        if (_fbDataItem.DataPresets is not null && _fbDataItem.DataPresets.Count > 0
            && presetIndex >= 0 && presetIndex < _fbDataItem.DataPresets.Count()
            && !string.IsNullOrEmpty(presetName))
        {
          _fbDataItem.DataPresets[presetIndex].Name = presetName;
        }
      }

      // Every non-batched title shortcut ends here: the lnkxml in the watch folder is rewritten,
      // the preset is saved to the session, and the thumbnail is queued.
      if (!_isBatching)
      {
        WriteLnkXmlFromPreset();
        Serialize();

        // Only selecting a data preset refreshes the editor; every other shortcut refreshes the
        // preview.
        if (updateEditor)
        {
          TriggerUpdateEditor();
        }
        else
        {
          TriggerUpdatePreview();
        }
        ThumbnailGenerator.Add(_fbDataItem);
      }
    }

    /// <summary>
    /// Chooses which layers of the title are visible by rewriting the last layer state, which holds
    /// the current layers. The number counts from 1, and 0 and -1 are special: 0 hides every layer,
    /// -1 shows every layer, and n copies stored preset n into the current state.
    /// </summary>
    public void SelectAnimPreset(int idx, bool serialize = true)
    {
      // After the decrement, the default shortcut value of -1 arrives here as -2, so a select
      // shortcut without a preset number shows every layer.
      --idx;
      if (idx == -1)
      {
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0)
        {
          // Everything not visible
          var state = _fbDataItem.LayerStates.Last();
          foreach (var l in state.Layers)
          {
            l.IsVisible = false;
          }
        }
      }
      else if (idx == -2)
      {
        // The show-all case changes only the last state, like the hide-all case above.
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0)
        {
          // Everything is visible
          var state = _fbDataItem.LayerStates.Last();
          foreach (var l in state.Layers)
          {
            l.IsVisible = true;
          }
        }
      }
      else
      {
        // For example, idx 2 after the decrement copies the layers of LayerStates[2] into the last
        // state as new CgLayer copies. An index outside the list changes nothing, but the write
        // below still runs.
        if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0 && idx >= 0 && idx < _fbDataItem.LayerStates.Count())
        {
          var src = _fbDataItem.LayerStates[idx];
          var dest = _fbDataItem.LayerStates.Last();
          dest.Layers.Clear();
          for (int i = 0; i < src.Layers.Count; i++)
          {
            var l = src.Layers[i];
            dest.Layers.Add(new CgLayer(l));
          }
        }
      }

      // Callers that write the result themselves, such as OnTitleShortcut, pass false so the
      // lnkxml and session are written once.
      if (serialize)
      {
        WriteLnkXmlFromPreset();
        Serialize();
        TriggerUpdatePreview();
        ThumbnailGenerator.Add(_fbDataItem);
      }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Copies a file to the watch folder.
    /// </summary>
    /// <param name="filename"></param>
    public void AddFile(string filename)
    {
      // No file means we should clean the folder
      if (string.IsNullOrEmpty(filename))
      {
        // An empty filename empties the buffer's watch subfolder instead of copying.
        CleanFolder();
        return;
      }

      // Title files are never copied; their content reaches the watch folder through
      // WriteLnkXmlFromPreset.
      string ext = Path.GetExtension(filename).ToLower();
      if (ext.Contains("lnkxml") || ext.Contains("cgxml")) // Don't copy lnkxml or cgxml files
      {
        return;
      }

      // For clips that were compiled into an effect, the compiled file is copied in place of the
      // clip. For example, "clip.mov" looks for "clip.mov.animbuf\clip.animbuf", the path
      // CompileEffect writes.
      if (ext.Contains("avi") || ext.Contains("mov") || ext.Contains("mp4") || ext.Contains("gif"))
      {
        string animDir = Path.Combine(filename + ".animbuf\\", Path.ChangeExtension(Path.GetFileName(filename), ".animbuf"));
        if (File.Exists(animDir))
        {
          filename = animDir;
        }
      }

      // Files land in WatchFolder\BUFFER n under their own name; an existing file of that name is
      // overwritten.
      string destName = Path.Combine(Path.Combine(WatchFolder, "BUFFER " + BufferNumber.ToString()), Path.GetFileName(filename));

      // copy to the watch folder for this buffer changing the name to the default file name
      try
      {
        // A failed copy is ignored, so a missing source or a locked target leaves the folder as it
        // was, with no notification.
        File.Copy(filename, destName, true);
      }
      catch
      {
      }
    }

    public void StartPlay()
    {
      PhysicalInput.Play();
    }

    public void StopPlay()
    {
      PhysicalInput.Stop();
    }

    public void RehearsePlay()
    {
      // Rehearse is sent only while the input is stopped, and the framebuffer_rehearse shortcut
      // goes to macro recording with this buffer's index.
      if (PhysicalInput.IsPlaying == false)
      {
        PhysicalInput.Rehearse();
        ShortcutEventArgs arg = new ShortcutEventArgs();
        arg.SetValue("index", BufferNumber);
        Shortcuts.GetShortcuts().SendShortcutToMacro("framebuffer_rehearse", arg);
      }
    }

    public string ShortcutsPrefix
    {
      get { return _scutsPrefix; }

      set
      {
        _scutsPrefix = value;
        // The prefix is passed on to the data item so that its presets use the same shortcut names
        // as the buffer.
        if (_fbDataItem != null)
	{
          _fbDataItem.ShortcutsPrefix = value;
	}
      }
    }
    #endregion

      /// <summary>
      /// The title-host navigation, duplicate, clear and custom-control members below are fixed
      /// answers: a frame buffer holds one title, so the editor gets no next, previous, duplicate
      /// or clear action from this host.
      /// </summary>
      public bool DuplicateEnabled(ITitleEditor titleEditor)
      {
          return false;
      }

      /// <summary>
      /// Sets the editor's title bar to the long name of this buffer's column. Nothing changes when
      /// the editor has no current item or its item is not a frame-buffer item.
      /// </summary>
      public void SetWindowTitle(ITitleEditor titleEditor)
      {
        if (titleEditor is null || titleEditor.CurrentPlaylistItem is null)
        {
          return;
        }

        // Columns are looked up by "BFR" plus the buffer number; for example, buffer 3 uses
        // "BFR3". A missing column leaves the title bar text empty.
        string colId = string.Format("BFR{0}", BufferNumber);

        string place = string.Empty;
        Column _column = Switcher.TheColumnList.GetColumnByName(colId);
        if (_column != null)
        {
            place = _column.CustomLongName;
        }

        if (!(titleEditor.CurrentPlaylistItem is FBBinDataItem))
        {
          return;
        }

        titleEditor.TitleBarText =string.Format("{0}", place);
      }

      public int GetItemIndex(ITitleEditor titleEditor)
      {
          return -1;
      }

      public bool DuplicateTitle(ITitleEditor titleEditor)
      {
          return false;
      }

      public bool NextTitle(ITitleEditor titleEditor)
      {
          return false;
      }

      public bool PreviousTitle(ITitleEditor titleEditor)
      {
          return false;
      }

      public bool IsPreviousTitleAvailable(ITitleEditor titleEditor)
      {
          return false;
      }

      public bool IsNextTitleAvailable(ITitleEditor titleEditor)
      {
          return false;
      }

    public bool IsLoadAvailable(Components.UI.CG.ITitleEditor titleEditor)
    {
        return false;
    }

    /// <summary>
    /// Loads a title file into this buffer and binds the editor to the buffer. The editor's
    /// filename is cleared first, and afterwards points at the buffer's own lnkxml path instead of
    /// the source file.
    /// </summary>
    public bool Load(ITitleEditor titleEditor, string srcFileName)
    {
        titleEditor.Filename = string.Empty;
        // The file is assigned locally with preset index -1, while the macro recording below gets
        // the same action with preset_index 0.
        PresetAssign(-1, srcFileName);

        ShortcutEventArgs arg = new ShortcutEventArgs();
        arg.SetValue("index", _bufferNumber);
        arg.SetValue("preset_index", 0);
        arg.SetValue("filename", srcFileName);
        arg.SetValue("select", true);
        Shortcuts.GetShortcuts().SendShortcutToMacro("framebuffer_preset_assign", arg);

        titleEditor.CurrentPlaylistItem = _fbDataItem;
        titleEditor.TitleHost = this;
        // _lnkXmlPath can still be empty here when no lnkxml has been written for this buffer yet.
        titleEditor.Filename = _lnkXmlPath;

        // Fix Title Bar
        SetWindowTitle(titleEditor);

        return true;
    }

      public bool IsClearAvailable(ITitleEditor titleEditor)
      {
          return false;
      }

      public bool Clear(ITitleEditor titleEditor)
      {
          return false;
      }

    /// <summary>
    /// Exports the buffer's title by writing its lnkxml first, so the exported copy has the latest
    /// edits. It returns false when the buffer has no source file.
    /// </summary>
    public bool ExportTitle(ITitleEditor titleEditor, string destFileName)
    {
      if (_fbDataItem is null ||
          string.IsNullOrWhiteSpace(_fbDataItem.Filename))
      {
        return false;
      }

      // WriteLnkXmlFromPreset returns early when WatchFolder is empty, so the path is filled in
      // again below for the export.
      WriteLnkXmlFromPreset();

      if (string.IsNullOrEmpty(_lnkXmlPath))
      {
        String dir = String.Format("BUFFER {0}\\BUFFER {1}.lnkxml", BufferNumber, BufferNumber);
        _lnkXmlPath = Path.Combine(WatchFolder, dir);
      }

      // Assets are taken from the session folder's presets subfolder for this buffer; for example,
      // prefix "bfr2" gives "<session folder>presets\bfr2\".
      string assetPath = SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + ShortcutsPrefix + @"\";
      return PageUtilities.Export(_lnkXmlPath, destFileName, assetPath);
    }

      public bool HasCustonControl()
      {
          return false;
      }

      public void AttachCustomControl(ITitleEditor titleEditor, Grid parentGrid)
      {
      }

    #region ITitleBin

    /// <summary>
    /// Raised by TriggerUpdatePreview after most title edits; the listeners decide how the preview
    /// is reloaded.
    /// </summary>
    public event EventHandler UpdatePreviewRequest;
    /// <summary>
    ///   Sets the Preview player to reload it's contents.
    /// </summary>
    public void TriggerUpdatePreview()
    {
      if (UpdatePreviewRequest is not null)
      {
        UpdatePreviewRequest(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raised instead of the preview event when a data preset is applied, because many elements
    /// changed at once.
    /// </summary>
    public event EventHandler UpdateEditorRequest;

    public void TriggerUpdateEditor()
    {
      if (UpdateEditorRequest is not null)
      {
        UpdateEditorRequest(this, EventArgs.Empty);
      }
    }

    public void UpdateEditor(ITitleEditor titleEditor)
    {
        if (titleEditor is null)
        {
            return;
        }
        // ChangePage runs through the control's Dispatcher with Invoke, so the caller waits until
        // the editor has switched pages.
        Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
            {
                titleEditor.ChangePage();
            }));
    }

    #endregion

    #region Preset Load/Store

    public void ClearSelectedPreset()
    {
        if (_fbDataItem is null)
        {
            return;
        }

        // Cleaning, clearing and serializing run under one lock, so no serialization can see a
        // half-cleared item. CleanFolder takes the same lock, which works because the lock can be
        // re-entered.
        lock (_serializationLock)
        {
            // Clean up any animation data folder if it is known
            CleanFolder();

            _fbDataItem.Clear();
            Serialize();

            ThumbnailGenerator.Add(_fbDataItem);
        }
    }

    public void OpenBigTitleEditor()
    {
        // Only titles open the editor; the popup is closed first so it does not stay over the
        // editor window.
        if (_fbDataItem is not null && _fbDataItem.IsTitle)
        {
            this.PresetsPopup.IsOpen = false;
            FrameBufferTitle _host = new FrameBufferTitle();
            _host.BinItem = _fbDataItem;
            _host.Host = this;

            TitleEditOpen.Execute(_host, System.Windows.Application.Current.MainWindow);
        }
    }

    private void OnOpenPresetsTitleEditor(object sender, EventArgs e)
    {
        this.PresetsPopup.IsOpen = false;
        OpenBigTitleEditor();
    }

    #endregion

    #region Misc UI

    private void OnBufferGearClicked(object sender, RoutedEventArgs e)
    {
        if (FBColumn != null && RequestBufferConfig != null)
        {
            RequestBufferConfig.Invoke(this, new RequestConfigArgs
            {
                Column = FBColumn,
            });
        }
    }

    /// <summary>
    /// Opens the editor locally and records the same action as the per-buffer _open_title_editor
    /// shortcut, so macros can replay it.
    /// </summary>
    private void OnTitleEditClicked(object sender, RoutedEventArgs e)
    {
        OpenBigTitleEditor();
        ShortcutEventArgs arg = new ShortcutEventArgs();
        Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_open_title_editor", arg);
    }

    private void OnClearClicked(object sender, RoutedEventArgs e)
    {
        // Use the shortcut so that the remote api can access this button.
        ShortcutEventArgs arg = new ShortcutEventArgs();
        arg.SetValue("index", BufferNumber);
        // Routed through the framebuffer_clear shortcut so that the button and remote clients take
        // the same path; RemoveFileClicked does the same.
        Shortcuts.GetShortcuts().TriggerShortcut("framebuffer_clear", arg);
    }

    #endregion

    #region Load/Save

    /// <summary>
    /// Called when a file starts loading into the buffer. Media files are assigned with preset
    /// index 1. An lnkxml only cleans the folder when the buffer has no file yet, so reloading an
    /// assigned title does not flash an empty buffer.
    /// </summary>
    public void FileLoading(string filename)
    {
        lock (_serializationLock)
        {
            // The order matters: both setters serialize without a session write, and the lock they
            // take is already held here, so it is re-entered.
            HasRendered = false;
            IsLoading = true;
            string ext = Path.GetExtension(filename);
            // Path.GetExtension keeps the dot, so this matches ".lnkxml" and any extension that
            // contains "lnkxml".
            if (!string.IsNullOrEmpty(filename) && !ext.Contains("lnkxml"))
            {
                PresetAssign(1, filename);
            }
            else if (!string.IsNullOrEmpty(filename) && ext.Contains("lnkxml")) // only re-assign if not already assigned
            {
                if (_fbDataItem is null || string.IsNullOrEmpty(_fbDataItem.Filename))
                {
                    CleanFolder(); //only clean if needed because might get a flash otherwise
                    IsLoading = false;
                }
            }

            if (_fbDataItem is null) //Just in case we got a filename passed in and, somehow, no custom xml.
            {
                IsLoading = false;
            }
        }
    }
    /// <summary>
    /// Configures playback controls after a file loads. Animated items tell the output the column
    /// speed and get one speed control: a percentage combo for titles and a seconds-based combo for
    /// other effects. Non-animated items hide both.
    /// </summary>
    private void SetOptionCombos()
    {
      if (_fbDataItem.IsAnimated)
      {
        //Tell video-sim servers the original frame speed for the effect.
        SwitcherOutXmlMsg.Instance.SetFrameBufferColumnSpeed(FBColumn.ColumnIndex, 0.0, 0.0);
        // Titles play at a percentage of their own speed, from 1 to 800 percent, with presets at
        // 50, 100 and 200.
        if (_fbDataItem.IsTitle)
          {
            //Generously allow layers to be played 800% speed...
          if (!_percentCreated)
            {
              _percentCreated = true;
              // The control is built later on the dispatcher with BeginInvoke, so the visibility
              // flags set just below take effect through the binding once the control exists.
              Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(() =>
                                            {
                                                // The bindings have no Source, so they resolve
                                                // against the control's DataContext, and UISpeed is
                                                // written back TwoWay as the user changes it.
                                                _PercentageCombo = new PercentageComboControl()
                                                {
                                                    ContentAlignment = System.Windows.HorizontalAlignment.Left,
                                                    Background = null,
                                                    Transparent = true,
                                                    SlowSpeed = 50.0,
                                                    MediumSpeed = 100.0,
                                                    FastSpeed = 200.0,
                                                    Maximum = 800.0,
                                                    Minimum = 1.0,
                                                    MinWidth = 90.0,
                                                };
                                                System.Windows.Data.Binding bind = new System.Windows.Data.Binding("UISpeed");
                                                bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                                                bind.Mode = System.Windows.Data.BindingMode.TwoWay;
                                                _PercentageCombo.SetBinding(PercentageComboControl.DurationProperty, bind);

                                                //do not infect the panel with any of its own visibility settings.
                                                //we toggle controls between percent/time...
                                                bind = new System.Windows.Data.Binding("PercentVisibility");
                                                _PercentageCombo.SetBinding(PercentageComboControl.VisibilityProperty, bind);

                                                ComboContainer.Children.Add(_PercentageCombo);
                                            }));
            }
            // The two controls are shown as alternatives by toggling these PhysicalInput
            // visibility properties, which the controls are bound to.
            PhysicalInput.PercentVisibility = Visibility.Visible;
            PhysicalInput.SpeedVisibility = Visibility.Collapsed;
          }
          else
          {
            //Generously allow layers to be played any speed faster than their frame rate...
            if (!_speedCreated)
            {
              // Non-title animations get a time-based control with a maximum of 59, bound to
              // UISpeed, OutPoint and FrameRate.
              _speedCreated = true;
              Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(() =>
                                            {
                                                _SpeedCombo = new SpeedComboControl()
                                                {
                                                    Visibility = Visibility.Collapsed,
                                                    Transparent = true,
                                                    Maximum = 59.0,
                                                    MinWidth = 90.0,
                                                };
                                                System.Windows.Data.Binding bind = new System.Windows.Data.Binding("UISpeed");
                                                bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                                                bind.Mode = System.Windows.Data.BindingMode.TwoWay;
                                                _SpeedCombo.SetBinding(SpeedComboControl.SecondsProperty, bind);

                                                bind = new System.Windows.Data.Binding("OutPoint");
                                                _SpeedCombo.SetBinding(SpeedComboControl.DisplayMultiplierProperty, bind);

                                                bind = new System.Windows.Data.Binding("FrameRate");
                                                _SpeedCombo.SetBinding(SpeedComboControl.FrameRateProperty, bind);

                                                bind = new System.Windows.Data.Binding("SpeedVisibility");
                                                _SpeedCombo.SetBinding(SpeedComboControl.VisibilityProperty, bind);

                                                ComboContainer.Children.Add(_SpeedCombo);
                                            }));
            }
            PhysicalInput.SpeedVisibility = Visibility.Visible;
            PhysicalInput.PercentVisibility = Visibility.Collapsed;
          }
          // Any later change of speed or play state re-serializes, so the web-server copy follows
          // the input. The handler is added on every call for an animated item.
          PhysicalInput.PropertyChanged += OnPhysicalInputPropertyChanged;
      }
      else
      {
        PhysicalInput.SpeedVisibility = Visibility.Collapsed;
        PhysicalInput.PercentVisibility = Visibility.Collapsed;
      }
      // A thumbnail is queued whatever the item type.
      ThumbnailGenerator.Add(_fbDataItem);
    }
    /// <summary>
    /// Only UISpeed and IsPlaying are passed on, because those are the two values UpdateWebServer
    /// adds to the copy it sends.
    /// </summary>
    private void OnPhysicalInputPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "UISpeed" ||
          e.PropertyName == "IsPlaying")
      {
        Serialize(false);
      }
    }
    /// <summary>
    /// Called when loading has finished. Animated titles take the speed chosen in the UI, other
    /// non-single-play media start playing right away, and single-play media wait for
    /// OnProgramChanged.
    /// </summary>
    public void FileLoaded(string filename)
    {
      IsLoading = false;
      if (_fbDataItem is null)
      {
        return;
      }
      IsLoading = false;

      SetOptionCombos();

      // Nothing is started for animated titles here; only their playback speed is set from
      // UISpeed.
      if (_fbDataItem.IsTitle && _fbDataItem.IsAnimated)
      {
        PhysicalInput.Speed = PhysicalInput.UISpeed;
      }
      else if (!_fbDataItem.IsSinglePlay)
      {
        // Single-play items are skipped because OnProgramChanged starts them when the buffer goes
        // on program.
        StartPlay();
      }
    }

    /// <summary>
    /// Writes the contents FbDataItem to a specified channel within a SessionPreset xml file
    /// </summary>
    public void Serialize(bool writeToSession = true)
    {
        // The session key is built from FBColumn.Id, so FBColumn must be set before this runs.
        if (_fbDataItem is null)
        {
            return;
        }

        lock (_serializationLock)
        {
            // The element name is the session key: spaces in the column id become underscores. For
            // example, column "Buffer 2" with preset index 0 gives
            // "framebuffer_Buffer_2_preset_0", the same key UserControl_Loaded reads.
            var preset = new XElement(
                                String.Format("framebuffer_{0}_preset_{1}", FBColumn.Id.Replace(" ", "_"), _fbDataItem.Index),
                                new XAttribute("version", XMLVER),
                                new XAttribute("filename", _fbDataItem.Filename ?? ""),
                                new XAttribute("tooltip_text", _fbDataItem.ToolTipText ?? ""),
                                new XAttribute("is_title", _fbDataItem.IsTitle),
                                new XAttribute("is_animated", _fbDataItem.IsAnimated),
                                new XAttribute("is_single_play", _fbDataItem.IsSinglePlay),
                                new XAttribute("tag", _fbDataItem.Tag ?? ""),
                                new XAttribute("is_loading", (IsLoading ? "true" : "false")),
                                new XAttribute("has_rendered", (HasRendered ? "true" : "false")));
            // Only titles carry ExtraData in the saved element; other files are stored as the
            // attributes alone.
            if (_fbDataItem.IsTitle)
            {
              if (_fbDataItem.ExtraData is not null)
              {
                XElement dataElm = _fbDataItem.ExtraData;
                if (dataElm is not null)
                {
                  // ExtraData itself is edited: the old group, presets and data_presets children
                  // are removed and rebuilt from LayerStates and DataPresets, so the XML and the
                  // lists stay in step.
                  dataElm.Elements("group").Remove();
                  dataElm.Elements("presets").Remove();
                  dataElm.Elements("data_presets").Remove();
                  if (_fbDataItem.LayerStates is not null && _fbDataItem.LayerStates.Count > 0)
                  {
                    var presetsElm = new XElement("presets");
                    // The saved selected_index is always the last state, the current one, which
                    // LoadPresetData also picks after reading.
                    presetsElm.Add(new XAttribute("selected_index", _fbDataItem.LayerStates.Count() - 1)); //Always store as the most recent in the extra data.
                    foreach (CgState state in _fbDataItem.LayerStates)
                    {
                      var preElm = new XElement("preset", new XAttribute("name", state.Alias ?? ""), new XAttribute("has_clear", state.HasClear));
                      foreach (CgLayer l in state.Layers)
                      {
                        var grpElm = new XElement("group", new XAttribute("name", l.Name ?? ""), new XAttribute("visible", l.IsVisible));
                        preElm.Add(grpElm);
                      }
                      presetsElm.Add(preElm);
                    }
                    dataElm.Add(presetsElm);
                  }
                  // A data preset's name attribute is left out when its name is empty; text and
                  // image entries are written one child per stored string.
                  if (_fbDataItem.DataPresets is not null && _fbDataItem.DataPresets.Count > 0)
                  {
                    var dataPresetsElm = new XElement("data_presets");
                    foreach (CgData data in _fbDataItem.DataPresets)
                    {
                      var dataElm2 = new XElement("data_preset");
                      if (!string.IsNullOrEmpty(data.Name))
                      {
                        dataElm2.SetAttributeValue("name", data.Name);
                      }
                      foreach (string textData in data.TextData)
                      {
                        var textElm = new XElement("text", new XAttribute("text", (textData ?? "")));
                        dataElm2.Add(textElm);
                      }
                      foreach (string imageData in data.ImageData)
                      {
                        var imageElm = new XElement("image", new XAttribute("filename", (imageData ?? "")));
                        dataElm2.Add(imageElm);
                      }
                      dataPresetsElm.Add(dataElm2);
                    }
                    dataElm.Add(dataPresetsElm);
                  }
                }
                preset.Add(_fbDataItem.ExtraData);
              }
            }
            // Serialize(false) leaves the session untouched, so frequent state changes such as
            // loading flags and speed only reach the web server copy.
            if (writeToSession)
            {
              SessionHandler.GetSessionHandler().SetXmlElement(preset);
            }
            // The web-server copy is sent even when the session write is skipped.
            UpdateWebServer(preset);

        }

    }

    #endregion

    #region Private Functions

    /// <summary>
    /// InitializeComponent must run before the data item is set, because later property setters use
    /// the named controls, such as the title block. The new item is preset index 0 with HasAdd set.
    /// </summary>
    private void SharedCtor()
    {
        SupportsAnimation = false;

        InitializeComponent();

        FbDataItem = new FBBinDataItem();
        FbDataItem.Index = 0;
        FbDataItem.HasAdd = true;
    }

    /// <summary>
    ///   Restores this buffer's stored preset from the session once its column is known.
    ///   Unhooks itself after the first run with a column available.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (FBColumn is null)
        {
            return;
        }

        // Do not call this again
        Loaded -= UserControl_Loaded;
        lock (_serializationLock)
        {
            // Built exactly as in Serialize, so the element found here is the one Serialize last
            // stored for this column and preset index.
            string key = string.Format("framebuffer_{0}_preset_{1}", FBColumn.Id.Replace(" ", "_"), _fbDataItem.Index);
            XElement preset = SessionHandler.GetSessionHandler().GetXmlElement(key);
            if (preset is not null)
            {
                // The version is read as 0 when it is missing or not a number.
                int ver = 0;
                if (preset.Attribute("version") is not null)
                {
                    if (!int.TryParse(preset.Attribute("version").Value, out ver))
                    {
                        ver = 0;
                    }
                }
                if (preset.Attribute("filename") is not null)
                {
                    _fbDataItem.Filename = preset.Attribute("filename").Value ?? "";
                }
                if (preset.Attribute("tooltip_text") is not null)
                {
                    _fbDataItem.ToolTipText = preset.Attribute("tooltip_text").Value ?? "";
                }
                if (preset.Attribute("is_title") is not null)
                {
                    _fbDataItem.IsTitle = (preset.Attribute("is_title").Value.ToLower() == "true");
                }
                if (preset.Attribute("is_animated") is not null)
                {
                    _fbDataItem.IsAnimated = (preset.Attribute("is_animated").Value.ToLower() == "true");
                }
                if (preset.Attribute("is_single_play") is not null)
                {
                    _fbDataItem.IsSinglePlay = (preset.Attribute("is_single_play").Value.ToLower() == "true");
                }
                // The title data is read from extra_data/data when that wrapper exists, and from a
                // direct data child otherwise. initialLoad is true, so preset thumbnails are
                // regenerated instead of copied.
                if (preset.Element("extra_data") is not null)
                {
                    LoadPresetData(preset.Element("extra_data").Element("data"), true);
                }
                else
                {
                    LoadPresetData(preset.Element("data"), true);
                }
            }

            // Only generate the text tooltip when it isn't already present in the config
            if (!_fbDataItem.IsTitle &&
                string.IsNullOrEmpty(_fbDataItem.ToolTipText) &&
                !string.IsNullOrEmpty(_fbDataItem.Filename))
            {
                // Non-title media without a stored tooltip get the file name without extension;
                // titles get their tooltip from the first line of text instead.
                _fbDataItem.ToolTipText = Path.GetFileNameWithoutExtension(_fbDataItem.Filename);
            }

            // Re-serializing without a session write sends the restored state to the web server
            // only.
            Serialize(false);
        }
        ThumbnailGenerator.Add(_fbDataItem);
    }
    /// <summary>
    /// Rebuilds ExtraData, DataPresets and LayerStates from a stored data element through
    /// NetUtilities.InvokeIfNecessary. With a null element the item gets an empty data element. In
    /// both cases DataPresets is padded to NUM_DATA_PRESETS.
    /// </summary>
    private void LoadPresetData(XElement dataElm, bool initialLoad = false)
    {
        Framework.UI.NetUtilities.InvokeIfNecessary(() =>
        {
        // Old contents are cleared first: ExtraData loses its children and both preset lists are
        // emptied, so nothing from the previous file remains.
        if (_fbDataItem.ExtraData is null)
            {
                _fbDataItem.ExtraData = new XElement("data");
            }
            else
            {
                _fbDataItem.ExtraData.RemoveAll();
            }
            _fbDataItem.LayerStates.Clear();
            _fbDataItem.DataPresets.Clear();
        if (dataElm is not null)
            {
                // The stored element becomes ExtraData itself, and the preset lists below are read
                // from it.
                _fbDataItem.ExtraData = dataElm;
                var dataElmList = dataElm.Element("data_presets");
            if (dataElmList is not null)
                {
                    // Data presets are numbered from 1 in document order, matching the numbers
                    // that shortcuts use.
                    int i = 1;
                    foreach (XElement dataPreset in dataElmList.Elements("data_preset"))
                    {
                        var elm = new CgData(ShortcutsPrefix, i);
                        i++;
                        if (dataPreset.Attribute("name") is not null
                            && !string.IsNullOrEmpty(dataPreset.Attribute("name").Value))
                        {
                            elm.Name = dataPreset.Attribute("name").Value;
                        }
                        var textElmList = dataPreset.Elements("text");
                    if (textElmList is not null)
                        {
                            foreach (XElement textElm in textElmList)
                            {
                                string textData = string.Empty;
                                if (textElm.Attribute("text") is not null && !string.IsNullOrEmpty(textElm.Attribute("text").Value))
                                {
                                    textData = textElm.Attribute("text").Value;
                                    if (string.IsNullOrEmpty(elm.Name))
                                    {//This is here as backwards compatibility. "Name" is new, so
                                        elm.Name = textData;
                                    }
                                }
                                // An entry whose text attribute is missing or empty still adds an
                                // empty string, so positions match the title's lines. A preset
                                // whose texts are all empty is named "Unnamed", while a preset
                                // with no text elements at all keeps an empty name.
                                if (string.IsNullOrEmpty(elm.Name))
                                {
                                    elm.Name = "Unnamed";
                                }
                                elm.TextData.Add(textData);
                            }
                        }
                        var imgElmList = dataPreset.Elements("image");
                    if (imgElmList is not null)
                        {
                            foreach (XElement imgElm in imgElmList)
                            {
                                string imgData = string.Empty;
                                if (imgElm.Attribute("filename") is not null
                                    && !string.IsNullOrEmpty(imgElm.Attribute("filename").Value))
                                {
                                    imgData = imgElm.Attribute("filename").Value;
                                }
                                elm.ImageData.Add(imgData);
                            }
                        }
                        _fbDataItem.DataPresets.Add(elm);
                    }
                }
                var presetElmList = dataElm.Element("presets");
            if (presetElmList is not null)
                {
                    // Layer presets are numbered from 1 too. The last one read becomes the current
                    // state, in line with the selected_index that Serialize writes.
                    int i = 1;
                    foreach (XElement elm in presetElmList.Elements("preset"))
                    {
                        var layerpreset = new CgState(ShortcutsPrefix, i, _fbDataItem);
                        i++;
                        if (elm.Attribute("name") is not null
                            && !string.IsNullOrEmpty(elm.Attribute("name").Value))
                        {
                            layerpreset.Alias = elm.Attribute("name").Value;
                        }
                        // The stored has_clear value is read first, but it is set to true again
                        // whenever the preset has at least one named group.
                        if (elm.Attribute("has_clear") is not null
                            && !string.IsNullOrEmpty(elm.Attribute("has_clear").Value))
                        {
                            layerpreset.HasClear = (string.Compare(elm.Attribute("has_clear").Value, "true", true) == 0);
                        }
                        foreach (XElement grp in elm.Elements("group"))
                        {
                            // Groups without a name are skipped. Visibility defaults to the
                            // CgLayer default unless the visible attribute is present, and it is
                            // true only for "true" in any case.
                            if (grp.Attribute("name") is not null
                                && !string.IsNullOrEmpty(grp.Attribute("name").Value))
                            {
                                var layer = new CgLayer();
                                layer.Name = grp.Attribute("name").Value;
                                if (grp.Attribute("visible") is not null && grp.Attribute("visible").Value is not null)
                                {
                                    layer.IsVisible = (string.Compare(grp.Attribute("visible").Value, "true", true) == 0);
                                }
                                layerpreset.HasClear = true;

                                layerpreset.Layers.Add(layer);
                                _fbDataItem.HasLayers = true;

                            }
                        }
                        // The candidate thumbnail sits in a "Preset Thumbnails" folder next to the
                        // title file, named like the preset's own thumbnail file.
                        string thumbnailDestFile = Path.ChangeExtension(_fbDataItem.Filename, "");
                        thumbnailDestFile = Path.Combine(thumbnailDestFile, "Preset Thumbnails");
                        thumbnailDestFile = Path.Combine(thumbnailDestFile, Path.GetFileName(layerpreset.ThumbnailFile));
                        // On the first load after startup the thumbnail is regenerated. On later
                        // loads an existing thumbnail stored beside the title is copied into
                        // place, and a missing one is silently skipped.
                        if (initialLoad)
                        {
                            ThumbnailGenerator.Add(layerpreset);
                        }
                        else
                        {
                            try
                            {
                                if (File.Exists(thumbnailDestFile))
                                {
                                    string dest = layerpreset.ThumbnailFile;
                                    string dir = Path.GetDirectoryName(layerpreset.ThumbnailFile);
                                    if (!Directory.Exists(dir))
                                    {
                                        Directory.CreateDirectory(dir);
                                    }
                                    File.Copy(thumbnailDestFile, dest, true);
                                    ThumbnailGenerator.Add(layerpreset);
                                }
                            }
                            catch
                            {
                            }
                        }
                        _fbDataItem.LayerStates.Add(layerpreset);
                    }
                    // The last state read becomes the selected state; with no preset elements this
                    // is -1.
                    _fbDataItem.SelectedState = _fbDataItem.LayerStates.Count() - 1;
                }
            }
            else
            {
                // A null element still leaves an empty data element, so later code can add presets
                // to ExtraData without null checks.
                _fbDataItem.ExtraData = new XElement("data");
            }
            //Now make sure the extra data has space for it's presets.
            while (_fbDataItem.DataPresets.Count < NUM_DATA_PRESETS)
            {
                int nextNum = _fbDataItem.DataPresets.Count + 1; //Preset names are numbered starting at 1.
                _fbDataItem.DataPresets.Add(new CgData(ShortcutsPrefix, nextNum));
            }
        });
    }
    /// <summary>
    ///   Writes the buffer's lnkxml file in the watch folder from the current preset data
    ///   and asks the file watcher to reload it.
    /// </summary>
    private void WriteLnkXmlFromPreset()
    {
      // Nothing is written without a data item or a watch folder.
      if (_fbDataItem is null ||
          string.IsNullOrEmpty(WatchFolder))
      {
        return;
      }

      // The default path is per buffer; for example, buffer 3 writes WatchFolder\BUFFER 3\BUFFER
      // 3.lnkxml.
      if (string.IsNullOrEmpty(_lnkXmlPath))
      {
        String dir = String.Format("BUFFER {0}\\BUFFER {1}.lnkxml", BufferNumber, BufferNumber);
        _lnkXmlPath = Path.Combine(WatchFolder, dir);
      }

      // Don't allow a recursive lnkxml pointing to itself
      if (IoPathUtilities.ComparePaths(_lnkXmlPath, _fbDataItem.Filename) == 0)
      {
        // A buffer whose source file is its own lnkxml is not rewritten, so the file never points
        // at itself.
        return;
      }

      lock (_serializationLock)
      {
        // A new GUID each time makes every write differ in content, even when nothing else
        // changed.
        var lnkxml = new XElement("lnkxml",
                                  new XAttribute("filename", _fbDataItem.Filename ?? string.Empty),
                                  new XAttribute("preset", _fbDataItem.Index),
                                  new XAttribute("uuid", Guid.NewGuid())); //This is an attempt to limit any watchpath caching.
        if (_fbDataItem.ExtraData is not null &&
            _fbDataItem.ExtraData.HasElements)
        {
          var dataElm = _fbDataItem.ExtraData;
          // Only titles carry their data into the lnkxml; for other files the lnkxml holds just
          // the filename, preset and uuid attributes.
          if (dataElm is not null && _fbDataItem.IsTitle)
          {
            // As in Serialize, the presets and event children of ExtraData itself are replaced, so
            // repeated writes never pile up duplicate children.
            if (dataElm.Element("presets") is not null)
            {
              dataElm.Element("presets").Remove();
            }
            if (dataElm.Element("event") is not null)
            {
              dataElm.Element("event").Remove();
            }
            // Animated titles get an event named after the buffer; for example, buffer 2 gets
            // "buffer2rendered".
            if (_fbDataItem.IsAnimated && _fbDataItem.IsTitle)
            {
              dataElm.Add(new XElement("event", new XAttribute("name", string.Format("buffer{0}rendered", BufferNumber))));
            }
            if (_fbDataItem.LayerStates.Count > 0)
            {
              var presetsElm = new XElement("presets");
              presetsElm.Add(new XAttribute("selected_index", _fbDataItem.LayerStates.Count() - 1)); //Always store as the most recent in the extra data.
              foreach (CgState state in _fbDataItem.LayerStates)
              {
                // Unlike Serialize, each group also gets an index attribute, its position in the
                // preset counted from 0.
                var preElm = new XElement("preset", new XAttribute("name", state.Alias), new XAttribute("has_clear", state.HasClear));
                int counter = 0;
                foreach (CgLayer l in state.Layers)
                {
                  // A preset whose Alias is null gets no name attribute here, because an
                  // XAttribute with a null value is dropped.
                  var grpElm = new XElement("group", new XAttribute("name", l.Name ?? ""), new XAttribute("visible", l.IsVisible), new XAttribute("index", counter));
                  counter++;
                  preElm.Add(grpElm);
                }
                presetsElm.Add(preElm);
              }
              dataElm.Add(presetsElm);
            }
            // data_presets is rebuilt from DataPresets; here the name attribute is always written,
            // empty when there is no name.
            if (dataElm.Element("data_presets") is not null)
            {
              dataElm.Element("data_presets").Remove();
            }
            if (_fbDataItem.DataPresets.Count > 0)
            {
              var dataPresetsElm = new XElement("data_presets");
              foreach (CgData data in _fbDataItem.DataPresets)
              {
                var dataElm2 = new XElement("data_preset", new XAttribute("name", data.Name ?? ""));
                foreach (string textData in data.TextData)
                {
                  var textElm = new XElement("text", new XAttribute("text", (textData ?? "")));
                  dataElm2.Add(textElm);
                }
                foreach (string imageData in data.ImageData)
                {
                  var imageElm = new XElement("image", new XAttribute("filename", (imageData ?? "")));
                  dataElm2.Add(imageElm);
                }
                dataPresetsElm.Add(dataElm2);
              }
              dataElm.Add(dataPresetsElm);
            }
            lnkxml.Add(dataElm);
          }
        }
        // After saving, a refresh command names the buffer's input counted from 0; for example,
        // buffer 1 sends input 0 to "filewatcher:command".
        StaticFrameBuffer.SaveLnkXml(lnkxml, _lnkXmlPath);
                //Attempt to get the watchpath for this item to reload the data.
                SendXML(new XElement("refresh", new XAttribute("input", (BufferNumber - 1))).ToString(), "filewatcher:command");
        }
    }


    /// <summary>
    /// Sends a simple text message to a server
    /// </summary>
    /// <param name="message"></param>
    /// <param name="dest"></param>
    private static void SendXML(string message, string dest)
    {
        // Empty messages are dropped; otherwise the text is wrapped in an Xml message and sent to
        // the named destination.
        if (!string.IsNullOrEmpty(message))
        {
            using (Xml xml = new Xml(message))
            {
                xml.Send(dest);
            }
        }
    }

    private void UpdateWebServer(XElement elm)
    {
        if (elm == null)
        {
            return;
        }

        // NOTE: Because of the way the local server works, if the names match the attributes
        // will not be overwritten.  so we rename the element and everything after it.
        XElement elmCopy = new XElement(elm);
        // The copy is renamed to the shortcut prefix, for example "bfr2", so each buffer's element
        // has its own name on the web server.
        elmCopy.Name = ShortcutsPrefix;
        // Speed is sent as the inverse of UISpeed; for example, a UISpeed of 2.0 sends 0.5, and 0
        // or below sends 0.
        elmCopy.Add(new XAttribute("speed", PhysicalInput.UISpeed > 0.0 ? 1.0 / PhysicalInput.UISpeed : 0.0));
        elmCopy.Add(new XAttribute("is_playing", PhysicalInput.IsPlaying));

        if (LnkXmlUpdated != null)
        {
            LnkXmlUpdated(this, new UpdateBufferXmlEventArgs
            {
                LnkXml = elmCopy,
            });
        }
    }
    #endregion

    private void OnRenameInputClicked(object sender, RoutedEventArgs e)
    {
        if (FBColumn != null)
        {
            // The column is addressed by its ColumnIndex as a string; the final true argument is
            // passed through to RequestInputConfig.
            Switcher.RequestInputConfig(FBColumn.ColumnIndex.ToString(), this, true);
        }

    }

    private void OnInputConfigureClicked(object sender, RoutedEventArgs e)
    {
        if (FBColumn != null && RequestBufferConfig != null)
        {
            RequestBufferConfig(this, new RequestConfigArgs
            {
                Column = FBColumn,
            });
        }
    }

    private void RemoveFileClicked(object sender, RoutedEventArgs e)
    {
        // Use the shortcut so that the remote api can access this button.
        ShortcutEventArgs arg = new ShortcutEventArgs();
        arg.SetValue("index", BufferNumber);
        Shortcuts.GetShortcuts().TriggerShortcut("framebuffer_clear", arg);

        // cancel this event so that it doesn't propagate up.
        // The XDMenuItem will, on its own, close the menu.
        e.Handled = true;
    }

    /// <summary>
    /// Handles the file browser's change event. An error posts a warning. Exactly one chosen asset
    /// is assigned to this buffer at preset index 0 and selected; other counts do nothing.
    /// </summary>
    private void oh(object s, XDFileBrowserController.FileBrowserChangedEventArgs ee)
    {
        if (!String.IsNullOrEmpty(ee.Error))
        {
            NotificationSystem.Instance.AddMessage("Unhandled Filebrowser Exception: " + ee.Error, PriorityLevel.Warning);
        }

        if (ee.ListOfAssets.Count() == 1)
        {
            //Preset assign to default location always.
            ShortcutEventArgs arg = new ShortcutEventArgs();

            arg.SetValue("index", BufferNumber);
            arg.SetValue("preset_index", 0);
            arg.SetValue("filename", ee.ListOfAssets.FirstOrDefault().Filename);
            arg.SetValue("select", true);
            Shortcuts.GetShortcuts().TriggerShortcut("framebuffer_preset_assign", arg);
        }
    }

    /// <summary>
    /// This function handles the presets popup button for framebuffers.
    /// If there is nothing it acts like the Browser button.
    /// Normal, this will pop open the presets popup.
    /// If the popup is open and there is nothing in the input, it will act like the Browse button.
    /// This does leave an edge case in which the Buffer is loaded but has some sort of error
    /// and there are no titles in the folder.
    /// </summary>
    /// <param name="sender">Object sent the event</param>
    /// <param name="e">RoutedEventArgs</param>
    private void OnClickPresetsPopupButton(object sender, RoutedEventArgs e)
    {
        // The click is always marked handled, even when no popup opens.
        e.Handled = true;

        if (_fbDataItem is null)
        {
            return;
        }

        // A closed popup opens only for a loaded title. An empty buffer, one with HasClear false,
        // acts like the browse button instead, and loaded non-title media do nothing. An already
        // open popup just stays open.
        if (!PresetsPopup.IsOpen)
        {
            if (!_fbDataItem.HasClear)
            {
                OnBrowseClicked(sender, e);
                return;
            }
            else
            {
              if (!_fbDataItem.IsTitle)
              {
                return;
              }
            }
        }
        PresetsPopup.IsOpen = true;

        // The handler is removed before it is added, so repeated clicks keep a single
        // subscription.
        PresetsPopup.Closed -= OnPresetsPopupClosed;
        PresetsPopup.Closed += OnPresetsPopupClosed;
    }

    /// <summary>
    /// If the Presets popup is called by clicking outside the main window, the main app needs to be
    /// explicitly activated or clicks outside of the popup seem to go nowhere.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnPresetsPopupClosed(object sender, EventArgs e)
    {
        // Activates the main window and focuses this control after the popup closes.
        Application.Current.MainWindow.Activate();
        this.Focus();
    }

    /// <summary>
    /// Rehearse makes the animations jump to the start
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnRehearseClick(object sender, RoutedEventArgs e)
    {
        RehearsePlay();
    }

    /// <summary>
    /// Removes the animation folder from the file system to save space.
    /// </summary>
    public void CleanFolder()
    {
        // Any running compile is stopped first, so no process is still writing into the folder
        // while it is emptied.
        AbortCompile();

        lock (_serializationLock)
        {
            try
            {
                // Only files directly inside WatchFolder\BUFFER n are removed; subfolders are
                // left.
                string dir = Path.Combine(WatchFolder, "BUFFER " + BufferNumber.ToString());
                DirectoryInfo di = new DirectoryInfo(dir);

                if (di.Exists)
                {
                    foreach (FileInfo file in di.GetFiles())
                    {
                        string destFile = Path.Combine(dir, file.Name);

                        // Each delete is tried up to three times, 10 ms apart, to get past brief
                        // file locks; a file that stays locked is left behind without notice.
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                File.Delete(destFile);
                                break;
                            }
                            catch
                            {
                                Thread.Sleep(10);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Gets the file a lnkxml is pointing to and, if that file is also a lnkxml, it will recursively
    /// walk down it all the way to the end unless passed the optional flag to abort at the first cgxml
    /// </summary>
    /// <param name="lnkxml"></param>
    /// <returns></returns>
    public string GetLnkXmlTargetFile(string lnkxml, bool showCgFiles)
    {
      // Follows a chain of lnkxml files to the file at its end. It returns an empty string for a
      // missing file, a file pointing at itself, a cycle or a file without a filename attribute.
      if (string.IsNullOrEmpty(lnkxml) || !File.Exists(lnkxml))
      {
        return string.Empty;
      }
      int i = 0;
      string currentPath = string.Empty;
      lock (_serializationLock)
      {
        // Add fails when this path is already being resolved, which means the chain loops back on
        // itself.
        if (!_lnkXmlVisiting.Add(lnkxml))
        {
          return string.Empty;
        }
        // Loading is tried up to three times, 10 ms apart, in case the file is still being
        // written; after three failures the result is empty.
        for (; i < 3; i++)
        {
          try
          {
            var xml = XElement.Load(lnkxml);
            if (xml.Attribute("filename") is not null)
            {
              currentPath = xml.Attribute("filename").Value;

              if (!string.IsNullOrEmpty(currentPath))
              {
                // A file naming itself, compared without regard to case, resolves to an empty
                // string.
                if (currentPath.ToLower() == lnkxml.ToLower())
                {
                  currentPath = string.Empty;
                  break;
                }

                string currentExt = Path.GetExtension(currentPath);
                // A nested lnkxml is resolved by the same method, so the final result comes from
                // the deepest file.
                if (currentExt.ToLower().Contains("lnkxml"))
                {
                  currentPath = GetLnkXmlTargetFile(currentPath, showCgFiles);
                }
                else if (currentExt.ToLower().Contains("cgxml"))
                {
                  // With showCgFiles false, a chain ending in a cgxml returns the lnkxml that
                  // points at it instead of the cgxml; with true, it returns the cgxml path.
                  // livegfx targets behave the same way when animated titles are on.
                  if (!showCgFiles)
                  {
                    currentPath = lnkxml;
                  }
                }
                else if ((_supportsAnimatedTitles && currentExt.ToLower().Contains("livegfx")) && !showCgFiles)
                {
                  currentPath = lnkxml;
                }
              }
            }
            // A load that succeeded ends the retry loop whatever the file contained.
            break;
          }
          catch
          {
            Thread.Sleep(10);
          }
        }
        // The path is taken out of the visiting set on every path that gets here, so a later
        // resolve of the same file is not mistaken for a cycle.
        _lnkXmlVisiting.Remove(lnkxml);
      }
      return currentPath;
    }
    private void OnTranscodeButtonClick(object sender, RoutedEventArgs e)
    {
        CompileEffect();
    }
    /// <summary>
    /// Abort the current Compile()
    /// </summary>
    private void AbortCompile()
    {
        // A process that is still running is killed with a warning naming the clip. In every case
        // the process and clip fields are cleared.
        if (_compilerProcess != null)
        {
            if (_compilerProcess.HasExited == false)
            {
                string notify = string.Format("Effect import canceled for {0}", _compilingClip);
                NotificationSystem.Instance.AddMessage(notify, PriorityLevel.Warning);

                _compilerProcess.Kill();
            }
        }
        _compilerProcess = null;
        _compilingClip = String.Empty;
    }
    /// <summary>
    /// This function only does something if _clips_as_effects is true, it isn't already compiling
    /// to or from the target animation file, and the buffer is marked as NeedsTranscode.
    /// If those flags/conditions are correct it will call the Animation.Compiler for the file
    /// loaded into the buffer and put the results into the watchdirectory for the buffer.
    /// </summary>
    private void CompileEffect()
    {
        // A compile starts only when the feature setting is on, the item needs a transcode and no
        // transcode is running.
        if (_clips_as_effects == false || _fbDataItem is null)
        {
            return;
        }

        if (!_fbDataItem.NeedsTranscode || _fbDataItem.IsTranscoding == true)
        {
            return;
        }

        _fbDataItem.IsTranscoding = false;
        string srcfile = _fbDataItem.Filename;
        if (string.IsNullOrEmpty((srcfile)))
        {
            return;
        }

        bool isGif = false;
        string ffmpegExe = string.Empty;
        string ext = Path.GetExtension(srcfile);
        if (!string.IsNullOrEmpty(ext) && ext.ToLower().Contains("gif"))
        {
            isGif = true;
            ffmpegExe = FindEXE("ffmpeg.exe");
        }
        // The compiler executable is expected next to this assembly.
        string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string executable = Path.Combine(directory, "Application.AnimationStore.Compiler.x64.exe");
        // Output goes into a folder named after the full source path. For example,
        // "D:\clips\logo.gif" writes "D:\clips\logo.gif.animbuf\logo.animbuf", the path AddFile
        // looks for.
        string animDir = srcfile + ".animbuf\\";
        string destFile = Path.Combine(animDir, Path.ChangeExtension(Path.GetFileName(srcfile), ".animbuf"));
        if (!Directory.Exists(animDir))
        {
            try
            {
                Directory.CreateDirectory(animDir);
            }
            catch
            {
                string fail = String.Format("{0}: Failed to import as an effect. Can't create directory.", Path.GetFileName(srcfile));
                NotificationSystem.Instance.AddMessage(fail, PriorityLevel.Error);
                return;
            }
        }
        // The default arguments compile the source directly; GIF sources replace them below with
        // arguments that read the converted file and add /loop.
        string fullargs = String.Format(" /vid_buffer \"{0}\" \"{1}\"", srcfile, destFile);
        // The conversion runs on a background task, and WaitForExit blocks only that task.
        // IsTranscoding is set inside the task, so a second request that arrives before the task
        // starts is not blocked by it.
        Task.Run(() =>
        {
            _fbDataItem.IsTranscoding = true;//Set to true here instead of pre-task to keep from firing extra Tasks.
            _compilingClip = srcfile;
            string msg = String.Format("Importing {0} as an effect.", Path.GetFileName(srcfile));
            NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Normal);
            // Temporary intermediate file beside the output, used only for GIF sources and deleted
            // after compiling.
            string movfile = Path.ChangeExtension(destFile, ".mov");
            if (isGif)
            {
                // ffmpeg, found by FindEXE, rewrites the GIF as a PNG-coded movie, overwriting any
                // earlier output. A failure is logged, and the compile below still runs with the
                // original arguments.
                string gifArgs = String.Format(" -y -i \"{0}\" -vcodec png \"{1}\"", srcfile, movfile);
                try
                {
                    _compilerProcess = new Process();
                    _compilerProcess.StartInfo.Arguments = gifArgs;
                    _compilerProcess.StartInfo.FileName = ffmpegExe;
                    _compilerProcess.StartInfo.UseShellExecute = false;
                    _compilerProcess.StartInfo.CreateNoWindow = true;
                    _compilerProcess.EnableRaisingEvents = false;
                    _compilerProcess.Start();
                    _compilerProcess.WaitForExit();

                    fullargs = String.Format(" /vid_buffer \"{0}\" \"{1}\" /loop", movfile, destFile);
                }
                catch(Exception x)
                {
                    ExceptionLogger.LogException(x);
                }
            }
            // Clearing the field between the two steps means AbortCompile only ever sees the step
            // that is running.
            _compilerProcess = null;
            try
            {
                _compilerProcess = new Process();
                _compilerProcess.StartInfo.Arguments = fullargs;
                _compilerProcess.StartInfo.FileName = executable;
                _compilerProcess.StartInfo.UseShellExecute = false;
                _compilerProcess.StartInfo.CreateNoWindow = true;
                _compilerProcess.EnableRaisingEvents = false;
                _compilerProcess.Start();
                _compilerProcess.WaitForExit();
            }
            catch(Exception x)
            {
                ExceptionLogger.LogException(x);
                string failedToImport = String.Format("{0}: Failed to import as an effect.", Path.GetFileName(srcfile));
                NotificationSystem.Instance.AddMessage(failedToImport, PriorityLevel.Error);
                destFile = String.Empty;
                _compilerProcess = null;
                // A compiler that cannot start clears destFile, empties the buffer folder and
                // leaves _compilerProcess null, so the result check below is skipped.
                CleanFolder();
            }
            if (isGif)
            {
                try
                {
                    File.Delete(movfile);
                }
                catch
                {
                }
            }
            _compilingClip = String.Empty; //We don't want nonsense var for an aborted compile.
            _fbDataItem.IsTranscoding = false;
            // A process that was killed by AbortCompile leaves this field null, so a cancelled
            // compile reports neither success nor failure.
            if (_compilerProcess is not null)
            {
                // Exit code 0 posts a notification with a thumbnail of the result and assigns the
                // compiled file to the buffer with preset index 0.
                if (_compilerProcess.ExitCode == 0)
                {
                    string success = String.Format("{0} import as effect complete.", Path.GetFileName(srcfile));
                    NotificationSystem.Instance.AddMessage(success, destFile, new Framework.UI.Thumbnail(destFile, true));
                    PresetAssign(0, destFile);
                }
                else
                {
                    // The compiler's exit code -300 is reported as the 300-frame limit; any other
                    // non-zero code gets the general failure message.
                    if (_compilerProcess.ExitCode == -300)
                    {
                        string durationFail = String.Format("{0}: Effects must be no more than 300 frames long.", Path.GetFileName(srcfile));
                        NotificationSystem.Instance.AddMessage(durationFail, PriorityLevel.Error);
                    }
                    else
                    {
                        string failedToImport = String.Format("{0}: Failed to import as an effect.", Path.GetFileName(srcfile));
                        NotificationSystem.Instance.AddMessage(failedToImport, PriorityLevel.Error);
                    }
                    //In the event of failure, we want to clean the folder so removing the transcode button will not leave any junk behind.
                    CleanFolder();
                }
            }
            _compilerProcess = null;
        }
       );
    }
    /// <summary>
    /// Looks for an executable in a fixed list of folders relative to the application base
    /// directory and returns the first path that exists, or an empty string when none does.
    /// </summary>
    private string FindEXE(string exename)
    {
        string ret = string.Empty;
        string currDir = "C:\\";
        // The base directory normally exists, so the search starts from there, with a trailing
        // backslash so the relative entries can be appended.
        DirectoryInfo parentDir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
        if (parentDir != null)
        {
            currDir = parentDir.FullName + @"\";
        }
        string[] pathList = new string[]
        {
            @"..\Bin64\", //Deploy for 3.16
            @"..\Bin32\", //Deploy for 3.16
            @"..\..\Bin\Release\", //Release for 3.16
            @"..\Cmd\", //Release for 3.15
            @"Cmd\", //Deploy
            @"..\Utilities\",//Release for thirddev
            @"Utilities\",//Deploy for thirddev
            @"..\..\Common\Bin\Debug\Utilities\",//Debug
            @"..\Common\Bin\Debug\Utilities\", //Debug
            @"Common\Bin\Debug\Utilities\" //Debug
        };
        // The list is checked in order, so earlier entries win when several folders hold the
        // executable.
        foreach (string path in pathList)
        {
            string test = currDir + path + exename;
            if (File.Exists(test))
            {
                ret = test;
                break;
            }
        }
        return (ret);
    }
    /// <summary>
    /// Validates that the selected source file is both a lnkxml AND is actually a title type.
    /// Currently supports cgxml, livegfx, and nested lnkxml.
    /// </summary>
    /// <param name="lnkxml">Full file path of the lnkxml to be checked.</param>
    /// <returns></returns>
    public bool IsLnkXmlTitle(string lnkxml)
    {
        // Only an existing file with an lnkxml extension can count as a title.
        if (string.IsNullOrEmpty(lnkxml) || !File.Exists(lnkxml))
        {
            return false;
        }
        string ext = Path.GetExtension(lnkxml);
        if (string.IsNullOrEmpty(ext) || !ext.ToLower().Contains("lnkxml"))
        {
            return false;
        }
        int i = 0;
        bool foundTitle = false;
        lock (_serializationLock)
        {
            for (; i < 3; i++)
            {
                try
                {
                    var xml = XElement.Load(lnkxml);
                    if (xml.Attribute("filename") is not null)
                    {
                        string currentPath = xml.Attribute("filename").Value;

                        if (!string.IsNullOrEmpty(currentPath))
                        {
                            // A file that points at itself is not a title; this returns from
                            // inside the lock, which is released on return.
                            if (currentPath.ToLower() == lnkxml.ToLower())
                            {
                                return (false);
                            }

                            string currentExt = Path.GetExtension(currentPath);
                            // Nested lnkxml files are checked by the same method, and the
                            // innermost answer decides the result.
                            if (currentExt.ToLower().Contains("lnkxml"))
                            {
                                foundTitle = IsLnkXmlTitle(currentPath);
                            }
                            else if (currentExt.ToLower().Contains("cgxml") || currentExt.ToLower().Contains("livegfx"))
                            {
                                foundTitle = true;
                            }
                            else if ((_supportsAnimatedTitles && currentExt.ToLower().Contains("livegfx")))
                            {
                                foundTitle = true;
                            }
                        }
                    }
                    break;
                }
                catch
                {
                    Thread.Sleep(10);
                }
            }
        }
        return (foundTitle);
    }
    /// <summary>
    /// Decides whether a file plays as an animation. lnkxml and cgxml2 files are first resolved to
    /// their final target with showCgFiles true, so the real title file is examined.
    /// </summary>
    public bool IsTargetAnimated(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            return false;
        }
        string target = filename;
        string ext = Path.GetExtension(target.ToLower());
        // A chain that resolves to nothing, whether from a missing file, a self-reference or a
        // cycle, counts as not animated.
        if (ext.Contains("lnkxml") || ext.Contains("cgxml2"))
        {
            target = GetLnkXmlTargetFile(filename, true);
            if (string.IsNullOrEmpty(target))
            {
                return (false);
            }
            ext = Path.GetExtension(target.ToLower());
        }
        if (string.IsNullOrEmpty(ext))
        {
            return (false);
        }

        // A livegfx title counts as animated only when the feature setting is on and an
        // Animation.effect file derived from the target path exists.
        if (_supportsAnimatedTitles && ext.Contains("livegfx"))
        {
            string animDir = Path.ChangeExtension(target, "\\Animation\\Animation.effect");
            if (!string.IsNullOrEmpty(animDir) && File.Exists(animDir))
            {
                return (true);
            }
        }
        else if (ext.Contains("animbuf") || ext.Contains("shader"))
        {
            return (true);
        }
        return (false);
    }
    /// <summary>
    /// This function is dependent upon a FrameBufferItem having a PhysicalInput Property, and one that
    /// is SinglePlay hooked opPhysicalInput.IsPlayingChanged to it. Framebuffers always have this
    /// </summary>
    /// <param name="onProgram"></param>
    private void OnProgramChanged(bool onProgram)
    {
        // Single-play media start when the buffer goes on program and stop when it leaves; other
        // media are not affected.
        if (_fbDataItem is null)
	{
	  return;
	}

        lock (_serializationLock)
        {
            // Runs under the serialization lock, so play is not started or stopped while a
            // serialization or a reload of the data item is in progress.
            if (_fbDataItem.IsSinglePlay)
            {
                if (onProgram)
                {
                    StartPlay();
                }
                else
                {
                    StopPlay();
                }
            }
        }
    }
  }
}
