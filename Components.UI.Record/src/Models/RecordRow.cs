/*
 * Keeps one recording row's settings and state bindable for a UI, raising PropertyChanged for each
 * setting whose value actually changes. It mirrors the shared transcoding configuration collection
 * into a per-row preset collection, refreshes it whenever that collection changes, and stops
 * listening on Dispose. Selecting a source index looks the source up in the recorder's list, asks
 * the recorder whether the change is allowed, then moves the PropertyChanged subscription from the
 * old source to the new one. CanReplay is recomputed when the check state, the source or its
 * CanRecord changes, and, for NDI rows, when the recorder's IsRecording changes. Recorder must be
 * set before SourceIndex is changed, since that setter reads Recorder without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;

using Components.UI.Record.Interfaces;
using Components.UI.Record.Transcoding;
using Components.UI.Services.Interfaces.Services;
using FrameWork.Versions.CLR;

namespace Components.UI.Record.Models
{
  public class RecordRow : Components.UI.Record.Interfaces.IRecordRow, Components.UI.Services.Interfaces.Services.IRecordRow, INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// -1 marks a row with no source selected.
    /// </summary>
    private int _sourceIndex = -1;
    private RecordConfiguration _control;
    private IRecordSource _source;
    private bool _isChecked;
    private string _baseName;
    private string _folder;
    /// <summary>
    /// Gain starts at unity.
    /// </summary>
    private double _gain = 1.0;
    private bool _agc;
    private double _vulevel;
    private bool _canReplay;
    private string _comment;
    private bool _instantReplay;
    private IRecorder _recorder;

    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<PresetConfiguration> TranscodingPresetCollection { get; private set; }

    public bool SupportInstantReplay
    {
      get
      {
        // A missing or empty setting leaves instant replay enabled; "false" in any case turns it off.
        var setting = Access.Setting("/recording/instant_replay");
        if (String.IsNullOrEmpty(setting))
          return true;
        return String.Compare(setting, "false", true) != 0;
      }
    }

    public RecordRow(RecordConfiguration control, RecordTypeEnum recordType, int index, int localIndex)
    {
      _control = control;
      RecordType = recordType;
      Index = index;
      LocalIndex = localIndex;
      ChopState.Reset();

      TranscodingPresetCollection = new ObservableCollection<PresetConfiguration>();
      // Fills the collection once from the current configurations so the row has presets before
      // any change event fires.
      UpdatePresetCollection();

      // The shared collection holds a reference to this row through this handler until Dispose
      // removes it.
      TranscodingServices.ConfigurationCollection.CollectionChanged += OnTranscodingConfigruationCollectionChanged;
    }

    private void OnTranscodingConfigruationCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      UpdatePresetCollection();
    }

    private void UpdatePresetCollection()
    {
      PresetConfiguration data;

      // A snapshot, so the update pass and the removal pass both compare against the same set of
      // configurations.
      var collections = new List<PresetConfiguration>(TranscodingServices.ConfigurationCollection);

      foreach (var preset in collections)
      {
        // Presets are matched by ID. A matched preset is updated in place, so the existing object
        // and any bindings to it stay the same. An unmatched one is copied into a new
        // PresetConfiguration.
        var item = TranscodingPresetCollection.Where(i => i.ID == preset.ID).FirstOrDefault();

        if (item != null)
        {
          item.Name = preset.Name;
          item.ExportLocation = preset.ExportLocation;
          item.CommandLine = preset.CommandLine;
        }
        else
        {
          data = new PresetConfiguration();

          data.CommandLine = preset.CommandLine;
          data.ExportLocation = preset.ExportLocation;
          data.ID = preset.ID;
          data.Name = preset.Name;
          TranscodingPresetCollection.Add(data);
        }
      }
      // Presets that have left the configuration are removed only while nothing is recording.
      // During a recording they stay in this row's collection until a later change event arrives
      // while the recorder is idle.
      if (Recorder == null || (Recorder != null && Recorder.IsRecording == false))
      {
        PresetConfiguration item = null;
        // Walks backwards so RemoveAt never shifts an item that is still to be visited. For
        // example, with [A, B, C] where B is gone, index 2 is checked first, then index 1 is
        // removed, and A at index 0 is unaffected.
        for (int i = TranscodingPresetCollection.Count - 1; i >= 0; i--)
        {
          item = TranscodingPresetCollection[i];

          if (collections.Where(p => p.ID == item.ID).FirstOrDefault() == null)
          {
            TranscodingPresetCollection.RemoveAt(i);
          }
        }
      }
    }

    public void Dispose()
    {
      TranscodingServices.ConfigurationCollection.CollectionChanged -= OnTranscodingConfigruationCollectionChanged;
    }

    public int Index { get; private set; }

    public IRecorder Recorder
    {
      get
      {
        return _recorder;
      }
      set
      {
        // Swapping recorders moves the handler, so only the current recorder updates this row.
        if (value == _recorder) return;
        if (_recorder != null)
        {
          _recorder.PropertyChanged -= Recorder_PropertyChanged;
        }
        _recorder = value;
        if (_recorder != null)
        {
          _recorder.PropertyChanged += Recorder_PropertyChanged;
        }
      }
    }

    private void Recorder_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only NDI rows tie replay availability to the recorder's recording state.
      if (RecordType == RecordTypeEnum.NDI && e.PropertyName == "IsRecording")
      {
        UpdateCanReplay();
      }
    }

    protected void OnPropertyChanged(string prop)
    {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(prop));
    }

    public int SourceIndex
    {
      get
      {
        return _sourceIndex;
      }
      set
      {
        if (value == _sourceIndex) return;

        // An index outside the list, such as -1 or Count, gives a null source, which is still
        // offered to CanSetCheck. If the recorder refuses, nothing changes and no event fires.
        var newSource = (Recorder.Sources != null && value >= 0 && value < Recorder.Sources.Count) ? Recorder.Sources[value] : null;
        if (!Recorder.CanSetCheck(newSource, IsChecked, false)) return;

        // Unhooks the old source first so its later CanRecord changes no longer touch this row.
        if (Source is INotifyPropertyChanged)
        {
          (Source as INotifyPropertyChanged).PropertyChanged -= Source_PropertyChanged;
        }
        Source = newSource;
        _sourceIndex = (Source == null ? -1 : value);
        _sourceIndex = value;
        OnPropertyChanged("SourceIndex");
        UpdateCanReplay();
        if (Source is INotifyPropertyChanged)
        {
          (Source as INotifyPropertyChanged).PropertyChanged += Source_PropertyChanged;
        }
      }
    }

    public bool CanReplay
    {
      get
      {
        return _canReplay;
      }

      private set
      {
        if (_canReplay == value)
          return;
        _canReplay = value;
        OnPropertyChanged("CanReplay");
      }
    }

    public int AudioSourceIndex { get; set; }

    public bool IsChecked
    {
      get
      {
        return _isChecked;
      }
      set
      {
        // An always-checked row can only become checked. Any assigned value, false included, sets
        // it to true once, and later assignments do nothing.
        if (IsAlwaysChecked)
        {
          if (_isChecked) return;
          _isChecked = true;
          OnPropertyChanged("IsChecked");
          UpdateCanReplay();
          return;
        }

        // Source.ShowWarnings is consulted only when the value would actually change, and a true
        // result cancels the change.
        if (value != _isChecked && Source != null)
        {
          if (Source.ShowWarnings(value))
          {
            return;
          }
        }

        // Unchecking needs only a recorder. Checking also needs the recorder's CanSetCheck
        // approval for the current source.
        if (value == _isChecked || Recorder == null || (value && !Recorder.CanSetCheck(Source, value, false))) return;
        _isChecked = value;
        OnPropertyChanged("IsChecked");
        UpdateCanReplay();
      }
    }

    public string BaseName
    {
      get
      {
        return _baseName;
      }
      set
      {
        if (value == _baseName) return;
        _baseName = value;
        OnPropertyChanged("BaseName");
      }
    }

    public string Folder
    {
      get
      {
        return _folder;
      }
      set
      {
        if (value == _folder) return;
        _folder = value;
        OnPropertyChanged("Folder");
      }
    }

    public double Gain
    {
      get
      {
        return _gain;
      }
      set
      {
        if (value == _gain) return;
        _gain = value;
        OnPropertyChanged("Gain");
      }
    }

    public bool AGC
    {
      get
      {
        return _agc;
      }
      set
      {
        if (value == _agc) return;
        _agc = value;
        OnPropertyChanged("AGC");
      }
    }

    public double VULevel
    {
      get
      {
        return _vulevel;
      }
      set
      {
        if (value == _vulevel) return;
        _vulevel = value;
        OnPropertyChanged("VULevel");
      }
    }

    public string Comment
    {
      get
      {
        return _comment;
      }
      set
      {
        if (value == _comment) return;
        _comment = value;
        OnPropertyChanged("Comment");
      }
    }

    public bool InstantReplay
    {
      get
      {
        return _instantReplay;
      }
      set
      {
        if (value == _instantReplay) return;
        _instantReplay = value;
        OnPropertyChanged("InstantReplay");
        // Turning instant replay on also tries to check the row, under the same IsChecked rules.
        // Turning it off leaves the check state as it is.
        if (value == true)
        {
          IsChecked = true;
        }
      }
    }

    public bool IsRecording
    {
      get
      {
        // A row without a recorder reports that it is not recording.
        return Recorder != null && Recorder.IsRecording;
      }
    }

    public RecordTypeEnum RecordType { get; private set; }

    public int LocalIndex { get; private set; }
    internal ChopState ChopState;

    public IRecordSource Source
    {
      get
      {
        // When no source has been set, this returns RecordSource.Empty.
        return _source ?? RecordSource.Empty;
      }
      private set
      {
        if (value == _source) return;
        _source = value;
        OnPropertyChanged("Source");
      }
    }

    /// <summary>
    /// Sibling rows are read live from the owning configuration.
    /// </summary>
    public IEnumerable<Components.UI.Record.Interfaces.IRecordRow> AllRows => _control.AllRecordRows;

    private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "CanRecord")
      {
        UpdateCanReplay();
      }
    }

    private void UpdateCanReplay()
    {
      // For example, a checked row whose source reports CanRecord false gives false, and checking
      // a row whose source can record gives true.
      CanReplay = IsChecked && Source != null && Source.CanRecord;
    }

    public bool IsAlwaysChecked { get; set; }
    public int Headroom { get; set; }
  }
}
