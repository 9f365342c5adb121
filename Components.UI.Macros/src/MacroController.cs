/*
 * Models one node of a macro tree: either a macro that holds a list of recorded shortcut commands,
 * or a folder-type element that holds child controllers. It drives recording, playback, XML
 * persistence and the selection, expansion and gesture UI state of that node. Recording attaches a
 * ShortcutRecorder whose callback appends time-coded entries to Commands. Playback runs Play, then
 * Execute, then PlayExecutor on a worker task (or Playsnapshot when Playspeed is -1); it groups
 * commands that share a TimeCode, waits in Delay and sends each group as a shortcuts XML string.
 * Flags are shared with that worker under SyncObject, so Stop and Pause take effect between waits.
 * GetObjectData writes the tree and Parse/OldParse rebuild it recursively.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;

namespace Components.UI.Macros
{
  public sealed class MacroController : Element
  {
    public static readonly Guid SystemCommandIdentifier = new Guid("3f597eb0-bc99-4010-aefd-11cb8d333f33");
    public static readonly Guid SessionFolderIdentifier = new Guid("3f597eb0-bc99-419f-83e1-c5e4735c4e6f");

    bool _AllowDrops;
    bool _IsPaused;
    bool _IsExpanded;
    bool _IsPlaying;
    bool _IsDeleting;
    bool _IsRecording;
    bool _IsEditing;
    bool _IsHidden;
    bool _IsSelected;
    bool _IsParented;
    bool _IsAlternate;
    bool _IsHitTestVisible;
    bool _IsTopDragVisible;
    bool _IsParentDisabled;
    bool _IsBottomDragVisible;
    /// <summary>
    /// Set when a playback segment ends on an interrupt entry. ContinueFromLastInterupt does
    /// nothing unless it is true, and ResetInterupt clears it before each Play.
    /// </summary>
    bool _IsInterupted;
    /// <summary>
    /// True when the list being played holds exactly one command. Delay then leaves Playposition
    /// untouched during its waits.
    /// </summary>
    bool IgnorePlaypositionUpdates;
    /// <summary>
    /// Index in Commands of the interrupt entry that ended the last segment. ResetInterupt sets it
    /// to 0, and ContinueFromLastInterupt resumes at the entry after it.
    /// </summary>
    int _LastInteruptIndex;
    double _Playlength;
    double _Playposition;
    /// <summary>
    /// Depth of begin/finish batch markers seen while recording. While it is above zero, recorded
    /// entries reuse LastRecordedTime as their time code.
    /// </summary>
    int BatchChangeCount;
    /// <summary>
    /// Recorder delta captured at the outermost batch begin. Record resets it to 0 only when it is
    /// not appending.
    /// </summary>
    double LastRecordedTime;
    /// <summary>
    /// Stopwatch ticks per millisecond, which Delay uses to turn elapsed ticks into milliseconds;
    /// with a Stopwatch.Frequency of 10,000,000 ticks per second this is 10,000.
    /// </summary>
    long Frequency;
    Stopwatch DelayTimer;
    /// <summary>
    /// Non-null only between Record and Stop or Delete; those two methods undo the subscriptions
    /// that Record adds.
    /// </summary>
    ShortcutRecorder Recorder;
    /// <summary>
    /// Read once for the whole type. Only when the setting equals "true", ignoring case, are
    /// absolute/relative time attributes parsed and absolute-time waits honoured in playback.
    /// </summary>
    static readonly bool _supportsExcel = FrameWork.Versions.CLR.Access.Setting("/features/macro_excel").Equals("true", StringComparison.OrdinalIgnoreCase);

    public event EventHandler IsEditingChanged;
    public event EventHandler IsPlayingChanged;
    public event EventHandler IsRecordingChanged;

    /// <summary>
    /// Setting the name also renames every active subscription, so the info later sent to clients
    /// carries the current name.
    /// </summary>
    public override string Name
    {
      get => base.Name;
      set
      {
        base.Name = value;
        foreach (var subscription in Subscriptions)
        {
          subscription.Name = base.Name;
        }
      }
    }

    /// <summary>
    /// Reads slot 0's display text under the lock; it relies on Gestures holding at least one
    /// entry, which the constructor provides.
    /// </summary>
    public string GestureString
    {
      get
      {
        string result = string.Empty;
        lock (SyncObject)
        {
          result = PrimaryGesture.UserFriendlyValue;
        }
        return result;
      }
    }
    /// <summary>
    /// Ticks of DateTime.Now at construction; HeapSortChildren uses it to order children whose
    /// names compare equal.
    /// </summary>
    public long TimeCreated { get; private set; }

    public bool AllowDrops
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._AllowDrops;
        }
        return result;
      }
      // Same pattern as every setter below: read the old value through the getter, write the field
      // under SyncObject, then notify outside the lock only when the value changed or
      // ForceNotification is set.
      set
      {
        bool original = this.AllowDrops;
        lock (SyncObject)
        {
          this._AllowDrops = value;
        }

        if ((this.ForceNotification || this.AllowDrops != original))
        {
          this.NotifyPropertyChanged("AllowDrops");
        }
      }
    }

    /// <summary>
    /// True for every element type except Macro, so only folders get an expander.
    /// </summary>
    public bool ShowExpander
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.Type != ElementType.Macro;
        }
        return result;
      }
    }
    public bool CanFavorite
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.Type == ElementType.Macro;
        }
        return result;
      }
    }
    /// <summary>
    /// The read-only, disabled and type checks run outside the lock. Reading IsPlaying inside the
    /// lock re-enters SyncObject, which works because lock is reentrant on the same thread.
    /// </summary>
    public bool CanRecord
    {
      get
      {
        if (base.IsReadOnly || base.IsDisabled || this.IsParentDisabled || this.Type != ElementType.Macro)
        {
          return false;
        }
        bool result = false;
        lock (SyncObject)
        {
          result = !this.IsPlaying;
        }
        return result;
      }
    }
    /// <summary>
    /// Needs at least one command and a Macro type, and neither playback nor recording running; the
    /// disabled flags are checked separately by Play itself.
    /// </summary>
    public bool CanPlay
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.Commands.Count > 0 && this.Type == ElementType.Macro && !this.IsPlaying && !this.IsRecording;
        }
        return result;
      }
    }
    public bool IsPaused
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsPaused;
        }
        return result;
      }
      set
      {
        bool original = this.IsPaused;
        lock (SyncObject)
        {
          this._IsPaused = value;
        }

        if ((this.ForceNotification || this.IsPaused != original))
        {
          this.NotifyPropertyChanged("IsPaused");
        }
      }
    }

    /// <summary>
    /// PlayExecutor sets this from a worker task. There the event is queued with BeginInvoke onto
    /// the dispatcher, so the worker does not block on UI handlers; on the UI thread it fires
    /// directly.
    /// </summary>
    public bool IsPlaying
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsPlaying;
        }
        return result;
      }
      set
      {
        bool original = this.IsPlaying;
        lock (SyncObject)
        {
          this._IsPlaying = value;
        }

        if ((this.ForceNotification || this.IsPlaying != original))
        {
          this.NotifyPropertyChanged("IsPlaying");

          if (this.IsPlayingChanged != null)
          {
            EventArgs e = EventArgs.Empty;
            if (this.Dispatcher.CheckAccess() == true)
            {
              this.IsPlayingChanged(this, e);
            }
            else
            {
              this.Dispatcher.BeginInvoke(this.IsPlayingChanged, this, e);
            }
          }
        }
      }
    }
    /// <summary>
    /// Raises IsRecordingChanged on the dispatcher the same way IsPlaying does, queued
    /// asynchronously when called off the UI thread.
    /// </summary>
    public bool IsRecording
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsRecording;
        }
        return result;
      }
      set
      {
        bool original = this.IsRecording;
        lock (SyncObject)
        {
          this._IsRecording = value;
        }

        if ((this.ForceNotification || this.IsRecording != original))
        {
          this.NotifyPropertyChanged("IsRecording");

          if (this.IsRecordingChanged != null)
          {
            EventArgs e = EventArgs.Empty;
            if (this.Dispatcher.CheckAccess() == true)
            {
              this.IsRecordingChanged(this, e);
            }
            else
            {
              this.Dispatcher.BeginInvoke(this.IsRecordingChanged, this, e);
            }
          }
        }
      }
    }

    /// <summary>
    /// Unlike the other two events, IsEditingChanged is raised with a synchronous Invoke off the UI
    /// thread, so the caller waits until the handlers finish.
    /// </summary>
    public bool IsEditing
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsEditing;
        }
        return result;
      }
      set
      {
        bool original = this.IsEditing;
        lock (SyncObject)
        {
          this._IsEditing = value;
        }

        if ((this.ForceNotification || this.IsEditing != original))
        {
          this.NotifyPropertyChanged("IsEditing");

          if (this.IsEditingChanged != null)
          {
            EventArgs e = EventArgs.Empty;
            if (this.Dispatcher.CheckAccess() == true)
            {
              this.IsEditingChanged(this, e);
            }
            else
            {
              this.Dispatcher.Invoke(this.IsEditingChanged, this, e); //begininvoke causes problems here, hard to track why exactly.
            }
          }
        }
      }
    }

    /// <summary>
    /// After any assignment, even an unchanged one, every gesture is re-enabled or disabled. A
    /// gesture stays enabled only when neither this element nor its parent is disabled.
    /// </summary>
    public bool IsParentDisabled
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsParentDisabled;
        }
        return result;
      }
      set
      {
        bool original = this.IsParentDisabled;
        lock (SyncObject)
        {
          this._IsParentDisabled = value;
        }

        if ((this.ForceNotification || this.IsParentDisabled != original))
        {
          this.NotifyPropertyChanged("IsParentDisabled");
        }

        if (this.Gestures != null)
        {
          foreach (var gesture in this.Gestures)
          {
            gesture.IsEnabled = (this.IsParentDisabled == false && this.IsDisabled == false);
          }
        }
      }
    }
    /// <summary>
    /// Stores through the base property, then applies the same gesture-enable rule as
    /// IsParentDisabled, so either flag being true disables all four slots.
    /// </summary>
    public override bool IsDisabled
    {
      get => base.IsDisabled;

      set
      {
        bool original = this.IsDisabled;
        base.IsDisabled = value;

        if ((this.ForceNotification || this.IsDisabled != original))
        {
          this.NotifyPropertyChanged("IsDisabled");
        }

        if (this.Gestures != null)
        {
          foreach (var gesture in this.Gestures)
          {
            gesture.IsEnabled = (this.IsParentDisabled == false && this.IsDisabled == false);
          }
        }
      }
    }

    public bool IsParented
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsParented;
        }
        return result;
      }
      set
      {
        bool original = this.IsParented;
        lock (SyncObject)
        {
          this._IsParented = value;
        }

        if ((this.ForceNotification || this.IsParented != original))
        {
          this.NotifyPropertyChanged("IsParented");
        }
      }
    }
    public bool IsHidden
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsHidden;
        }
        return result;
      }
      set
      {
        bool original = false;
        lock (SyncObject)
        {
          this._IsHidden = value;
        }

        if ((this.ForceNotification || this.IsHidden != original))
        {
          foreach (var controller in this.Children)
          {
            controller.NotifyPropertyChanged("IsIndented");
          }
          this.NotifyPropertyChanged("IsHidden");
          this.NotifyPropertyChanged("IsIndented");
        }
      }
    }

    /// <summary>
    /// An element with no children cannot stay expanded. Setting true on an empty folder stores
    /// true, immediately resets it to false and notifies; the later check then sees no change from
    /// the original false.
    /// </summary>
    public bool IsExpanded
    {
      get
      {
        bool result = false;

        lock (SyncObject)
        {
          result = this._IsExpanded;
        }

        return result;
      }
      set
      {
        bool original = this.IsExpanded;

        lock (SyncObject)
        {
          this._IsExpanded = value;
        }

        if ((this._IsExpanded == true && this.Children.Count == 0))
        {
          this._IsExpanded = false;
          this.NotifyPropertyChanged("IsExpanded");
        }

        if ((this.ForceNotification || this.IsExpanded != original))
        {
          this.NotifyPropertyChanged("IsExpanded");
        }

        // On expand and on collapse alike, if any direct child is currently selected, all
        // selections are cleared and the transport controls are refreshed.
        if (this.Children.Count > 0)
        {
          foreach (var child in this.Children)
          {
            if (ConfigurationManager.SelectedItems.Contains(child) == true)
            {
              ConfigurationManager.ClearSelections();
              ConfigurationManager.UpdateTransportControls();
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// The private setter means selection changes only go through Select, SelectAndEdit, Unselect
    /// and ClearSelections.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsSelected;
        }
        return result;
      }
      private set
      {
        bool original = this.IsSelected;
        lock (SyncObject)
        {
          this._IsSelected = value;
        }

        if ((this.ForceNotification || this.IsSelected != original))
        {
          this.NotifyPropertyChanged("IsSelected");
        }
      }
    }

    /// <summary>
    /// True if any of the four gesture slots is conflicted. Each slot setter raises IsConflicted
    /// unconditionally so bindings re-read this combined value.
    /// </summary>
    public bool IsConflicted
    {
      get
      {
        return IsPrimaryConflicted ||
          IsSecondaryConflicted ||
          IsAlternateConflicted ||
          IsSecondAlternateConflicted;
      }
    }

    /// <summary>
    /// Has no backing field: the flag lives on the slot 0 gesture itself, so the getter and setter
    /// both need that slot to exist.
    /// </summary>
    public bool IsPrimaryConflicted
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.PrimaryGesture.IsConflicted;
        }
        return result;
      }
      set
      {
        bool original = this.IsPrimaryConflicted;
        lock (SyncObject)
        {
          this.PrimaryGesture.IsConflicted = value;
        }

        if ((this.ForceNotification || this.IsPrimaryConflicted != original))
        {
          this.NotifyPropertyChanged("IsPrimaryConflicted");
        }
        this.NotifyPropertyChanged("IsConflicted");
      }
    }
    public bool IsSecondaryConflicted
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.SecondaryGesture.IsConflicted;
        }
        return result;
      }
      set
      {
        bool original = this.IsSecondaryConflicted;
        lock (SyncObject)
        {
          this.SecondaryGesture.IsConflicted = value;
        }

        if ((this.ForceNotification || this.IsSecondaryConflicted != original))
        {
          this.NotifyPropertyChanged("IsSecondaryConflicted");
        }
        this.NotifyPropertyChanged("IsConflicted");
      }
    }
    public bool IsAlternateConflicted
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.AlternateGesture.IsConflicted;
        }
        return result;
      }
      set
      {
        bool original = this.IsAlternateConflicted;
        lock (SyncObject)
        {
          this.AlternateGesture.IsConflicted = value;
        }

        if ((this.ForceNotification || this.IsAlternateConflicted != original))
        {
          this.NotifyPropertyChanged("IsAlternateConflicted");
        }
        this.NotifyPropertyChanged("IsConflicted");
      }
    }

    public bool IsSecondAlternateConflicted
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this.SecondAlternateGesture.IsConflicted;
        }
        return result;
      }
      set
      {
        bool original = this.IsSecondAlternateConflicted;
        lock (SyncObject)
        {
          this.SecondAlternateGesture.IsConflicted = value;
        }

        if ((this.ForceNotification || this.IsSecondAlternateConflicted != original))
        {
          this.NotifyPropertyChanged("IsSecondAlternateConflicted");
        }
        this.NotifyPropertyChanged("IsConflicted");
      }
    }



    public bool IsAlternate
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsAlternate;
        }
        return result;
      }
      set
      {
        bool original = this.IsAlternate;
        lock (SyncObject)
        {
          this._IsAlternate = value;
        }

        if ((this.ForceNotification || this.IsAlternate != original))
        {
          this.NotifyPropertyChanged("IsAlternate");
        }
      }
    }

    /// <summary>
    /// The constructor sets this to true for every new controller.
    /// </summary>
    public bool IsHitTestVisible
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsHitTestVisible;
        }
        return result;
      }
      set
      {
        bool original = this.IsHitTestVisible;
        lock (SyncObject)
        {
          this._IsHitTestVisible = value;
        }

        if ((this.ForceNotification || this.IsHitTestVisible != original))
        {
          this.NotifyPropertyChanged("IsHitTestVisible");
        }
      }
    }

    public bool IsTopDragVisible
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsTopDragVisible;
        }
        return result;
      }
      set
      {
        bool original = this.IsTopDragVisible;
        lock (SyncObject)
        {
          this._IsTopDragVisible = value;
        }

        if ((this.ForceNotification || this.IsTopDragVisible != original))
        {
          this.NotifyPropertyChanged("IsTopDragVisible");
        }
      }
    }
    public bool IsBottomDragVisible
    {
      get
      {
        bool result = false;
        lock (SyncObject)
        {
          result = this._IsBottomDragVisible;
        }
        return result;
      }
      set
      {
        bool original = this.IsBottomDragVisible;
        lock (SyncObject)
        {
          this._IsBottomDragVisible = value;
        }

        if ((this.ForceNotification || this.IsBottomDragVisible != original))
        {
          this.NotifyPropertyChanged("IsBottomDragVisible");
        }
      }
    }

    /// <summary>
    /// Execute sets it to the largest positive TimeCode among the commands being played, and 0 when
    /// none is positive.
    /// </summary>
    public double Playlength
    {
      get
      {
        double result = 0;
        lock (SyncObject)
        {
          result = this._Playlength;
        }
        return result;
      }
      set
      {
        double original = this.Playlength;
        lock (SyncObject)
        {
          this._Playlength = value;
        }

        if ((this.ForceNotification || this.Playlength != original))
        {
          this.NotifyPropertyChanged("Playlength");
        }
      }
    }

    /// <summary>
    /// Private setter: changed only by Execute, PlayExecutor and Delay while playback runs.
    /// </summary>
    public double Playposition
    {
      get
      {
        double result = 0;
        lock (SyncObject)
        {
          result = this._Playposition;
        }
        return result;
      }
      private set
      {
        double original = this.Playposition;
        lock (SyncObject)
        {
          this._Playposition = value;
        }

        if ((this.ForceNotification || this.Playposition != original))
        {
          this.NotifyPropertyChanged("Playposition");
        }
      }
    }

    /// <summary>
    /// Kept outside Gestures and never wired to the Triggered handler; ResetPrimaryGesture copies
    /// its type and value into slot 0.
    /// </summary>
    public Gesture DefaultGesture { get; private set; }

    /// <summary>
    /// Slot 0 of Gestures, or null when the list is shorter. The next three properties return slots
    /// 1, 2 and 3 the same way.
    /// </summary>
    public Gesture PrimaryGesture
    {
      get
      {
        Gesture result = null;
        lock (SyncObject)
        {
          if (this.Gestures != null && this.Gestures.Count > 0)
          {
            result = this.Gestures[0];
          }
        }
        return result;
      }
    }
    public Gesture SecondaryGesture
    {
      get
      {
        Gesture result = null;
        lock (SyncObject)
        {
          if (this.Gestures != null && this.Gestures.Count > 1)
          {
            result = this.Gestures[1];
          }
        }
        return result;
      }
    }
    public Gesture AlternateGesture
    {
      get
      {
        Gesture result = null;
        lock (SyncObject)
        {
          if (this.Gestures != null && this.Gestures.Count > 2)
          {
            result = this.Gestures[2];
          }
        }
        return result;
      }
    }
    public Gesture SecondAlternateGesture
    {
      get
      {
        Gesture result = null;
        lock (SyncObject)
        {
          if (this.Gestures != null && this.Gestures.Count > 3)
          {
            result = this.Gestures[3];
          }
        }
        return result;
      }
    }

    public bool IgnoreFavoriteChange { get; set; }

    public ObservableCollection<Gesture> Gestures { get; internal set; }
    public ObservableCollection<MacroController> Children { get; private set; }
    /// <summary>
    /// Static and shared by all instances. This class only adds to it, through
    /// GenerateUniqueIdentifier and the constructor, so an identifier stays reserved after its
    /// controller is deleted.
    /// </summary>
    static ObservableCollection<Guid> UniqueIdentifiers { get; set; } = new ObservableCollection<Guid>();

    public MacroController()
      : this(GenerateUniqueIdentifier(), false) { }

    NeoSmart.AsyncLock.AsyncLock _AsyncLock = new NeoSmart.AsyncLock.AsyncLock();
    List<Subscription> Subscriptions = new List<Subscription>();

    /// <summary>
    /// With forceID false, an identifier that is already registered is replaced by a freshly
    /// generated one, and a new identifier is registered. Parsing the same file twice therefore
    /// gives the second tree different identifiers. With forceID true the given identifier is kept
    /// and not registered.
    /// </summary>
    public MacroController(Guid identifier, bool forceID = false)
      : base(identifier)
    {
      this.TimeCreated = DateTime.Now.Ticks;

      if(forceID == false)
      {
        if(UniqueIdentifiers.Contains(identifier))
        {
          SetIndentifier(GenerateUniqueIdentifier());
        }
        else
        {
          UniqueIdentifiers.Add(identifier);
        }
      }

      this.IsHitTestVisible = true;
      this.DelayTimer = new Stopwatch();
      // Integer ticks per millisecond; the cast drops any fraction of Stopwatch.Frequency / 1000.
      this.Frequency = (long)(Stopwatch.Frequency / 1000.0);

      this.Children = new ObservableCollection<MacroController>();

      this.Gestures = new ObservableCollection<Gesture>();
      // Exactly four empty keyboard slots are created, because the slot properties index 0 to 3
      // and UpdatePlayState, Clone and GestureString dereference them without null checks.
      this.Gestures.Add(new Gesture(GestureType.Keyboard, string.Empty) { Owner = this });
      this.Gestures.Add(new Gesture(GestureType.Keyboard, string.Empty) { Owner = this });
      this.Gestures.Add(new Gesture(GestureType.Keyboard, string.Empty) { Owner = this });
      this.Gestures.Add(new Gesture(GestureType.Keyboard, string.Empty) { Owner = this });
      this.DefaultGesture = new Gesture(GestureType.Keyboard, string.Empty) { Owner = this };

      // Only the four list gestures get Triggered and ConflictedChanged handlers; DefaultGesture
      // never fires playback.
      foreach (var gesture in this.Gestures)
      {
        gesture.Triggered += new EventHandler(this.OnGestureTriggered);
        gesture.ConflictedChanged += new EventHandler(this.OnGestureConflictedChanged);
      }
    }

    /// <summary>
    /// Sets _IsDeleting first so that a PlayExecutor still running does not reset play state or
    /// transport controls when it ends. Stop runs before the gestures are removed because
    /// UpdatePlayState reads all four slots. Children are deleted recursively before the
    /// collections are cleared.
    /// </summary>
    public void Delete()
    {
      this._IsDeleting = true;
      this.Stop();
      foreach (var child in this.Children)
      {
        child.Delete();
      }

      this.Commands.Clear();
      this.Children.Clear();
      this.ClearSelections();
      // Walks back to front so RemoveAt does not shift unvisited slots. A new delegate for the
      // same instance method compares equal, so -= removes the original subscription. The slot
      // properties return null afterwards.
      for (int i = this.Gestures.Count - 1; i >= 0; i--)
      {
        this.Gestures[i].Triggered -= new EventHandler(this.OnGestureTriggered);
        this.Gestures[i].ConflictedChanged -= new EventHandler(this.OnGestureConflictedChanged);
        this.Gestures.RemoveAt(i);
      }

      for (int i = this.Subscriptions.Count - 1; i >= 0; i--)
      {
        this.Subscriptions[i].DetachFromShortcuts();
        this.Subscriptions.RemoveAt(i);
      }

      if (this.Recorder != null)
      {
        this.Recorder.ShortcutRecorded -= new ShortcutRecorderEventHandler(this.OnShortcutRecorded);
        this.Recorder.RemoveNotificationHandler();
      }
      this.Recorder = null;

      this.RemoveNotificationHandler();
    }
    /// <summary>
    /// A client already in the list (compared case-sensitively) just gets its info re-sent.
    /// Otherwise a subscription is built describing each command whose Value is wrapped in percent
    /// signs, sent once, and kept and attached only when ignoreFeedback is false.
    /// </summary>
    public void AddSubscription(string clientName, bool ignoreFeedback)
    {
      foreach (var existing in this.Subscriptions)
      {
        if (string.Compare(clientName, existing.ClientName, false) == 0)
        {
          existing.SendInfo();
          return;
        }
      }

      Subscription subscription = new Subscription(clientName) { Name = this.Name };
      foreach (var entry in this.Commands)
      {
        // For each parameter command, the handler registered for its key gives the value type,
        // with "System." stripped (System.Int32 becomes "Int32"), plus optional range and state.
        // Only the first command per key is recorded.
        if (entry.Value.StartsWith("%") == true && entry.Value.EndsWith("%") == true)
        {
          string type = "double";
          string min = "0.0";
          string max = "1.0";
          string current = "0.0";
          var pair = Components.UI.Shortcuts.Shortcuts.GetShortcuts().FindShortcutHandlerPair(entry.Key, true);
          type = pair.Properties.ShortcutType.Type.ToString().Replace("System.", "");
          if (subscription.Values.Keys.Contains(entry.Key) == false)
          {
            if (pair.GetState() != null)
            {
              current = pair.GetState().ToString();
            }

            if (type != "String")
            {
              if (pair.Minimum != null)
              {
                min = pair.Minimum.ToString();
              }
              if (pair.Maximum != null)
              {
                max = pair.Maximum.ToString();
              }

              // Integer types rewrite untouched defaults into integer text. An Int32 with no
              // Minimum, a Maximum of 10 and no state ends as min "0", max "10", current "0".
              // String types keep "0.0"/"1.0" as min and max but blank an untouched current.
              if (type == "Int32" || type == "Int64")
              {
                if (min == "0.0") { min = "0"; }
                if (max == "1.0") { max = "1"; }
                if (current == "0.0") { current = "0"; }
              }
            }
            else
            {
              if (current == "0.0") { current = string.Empty; }
            }

            subscription.Values.Add(entry.Key, new CommandInfo { Type = type, Min = min, Max = max, CurrentValue = current });
          }
        }
      }
      subscription.SendInfo();

      if(ignoreFeedback == false)
      {
        // With no parameter commands, the subscription attaches only to the first command's key;
        // otherwise it attaches to the keys it holds in Values.
        if (subscription.Values.Count == 0 && this.Commands.Count > 0)
        {
          subscription.AttachToShortcut(this.Commands[0].Key);
        }
        else
        {
          subscription.AttachToShortcuts();
        }

        this.Subscriptions.Add(subscription);
      }
    }

    /// <summary>
    /// Recurses through the whole subtree, writing IsSelected only where it is currently true.
    /// </summary>
    public void ClearSelections()
    {
      if (this.IsSelected == true)
      {
        this.IsSelected = false;
      }

      foreach (var child in this.Children)
      {
        child.ClearSelections();
      }
    }
    public void Play(string sender, bool isLogged = true)
    {
      if (this.IsPlaying == true || this.IsRecording == true || this.IsDisabled == true || this.IsParentDisabled == true) { return; }

      this.ResetInterupt();

      var entries = new List<ShortcutEntry>();
      lock (SyncObject)
      {
        foreach (var entry in this.Commands)
        {
          if (entry.IsInterupt == true)
          {
            entries.Add(entry);
            this._LastInteruptIndex = this.Commands.IndexOf(entry);
            break;
          }
          else if (entry.IsEnabled == true)
          {
            entries.Add(entry);
          }
        }
      }

      if (entries.Count > 0)
      {
        this.Execute(sender, entries, isLogged);
      }
    }

    /// <summary>
    /// Without arguments this falls back to the plain overload with isLogged true. Otherwise
    /// enabled commands are copied into new entries, so the substitutions below change only the
    /// copies. Unlike the other overload, a disabled interrupt entry is skipped here rather than
    /// ending the list.
    /// </summary>
    public void Play(string sender, List<ShortcutArg> entries, bool isLogged = true)
    {
      if (this.IsPlaying == true || this.IsRecording == true || this.IsDisabled == true || this.IsParentDisabled == true) { return; }

      this.ResetInterupt();

      if (entries == null || entries.Count == 0)
      {
        Play(sender, true);
        return;
      }

      var list = new List<ShortcutEntry>();
      lock (SyncObject)
      {
        foreach (var entry in this.Commands)
        {
          if (entry.IsEnabled == false) { continue; }

          var time = entry.TimeCode;
          var key = entry.Key;
          var val = entry.Value;

          var newEntry = new ShortcutEntry() { TimeCode = time, Key = key, Value = val };
          foreach (var cEntry in entry.EntryCollection)
          {
            newEntry.EntryCollection.Add(new ShortcutArg() { Key = cEntry.Key, Value = cEntry.Value });
          }

          list.Add(newEntry);

          if (entry.IsInterupt == true)
          {
            this._LastInteruptIndex = this.Commands.IndexOf(entry);
            break;
          }
        }
      }

      // Each argument replaces, case-insensitively, any command Value or entry-argument Value
      // equal to its key in percent form. An argument with Key "level" and Value "0.5" turns a
      // Value of "%LEVEL%" into "0.5".
      if (list.Count > 0 && entries != null && entries.Count > 0)
      {
        string key = string.Empty;
        foreach (var arg in entries)
        {
          for (int i = 0; i < list.Count; i++)
          {
            // The key is wrapped in percent signs only when it neither starts nor ends with one; a
            // key such as "%level" is compared as it stands.
            key = arg.Key;
            if (key.StartsWith("%") == false && key.EndsWith("%") == false)
            {
              key.Replace("%", "");
              key = string.Format("%{0}%", arg.Key);
            }

            if (string.IsNullOrEmpty(list[i].Value) == false && string.Compare(list[i].Value, key, true) == 0) { list[i].Value = arg.Value; }
            for (int j = 0; j < list[i].EntryCollection.Count; j++)
            {
              if (string.Compare(list[i].EntryCollection[j].Value, key, true) == 0) { list[i].EntryCollection[j].Value = arg.Value; }
            }
          }
        }
      }

      if (list.Count > 0)
      {
        this.Execute(sender, list, isLogged);
      }
    }

    /// <summary>
    /// Pause is cleared first, so that the PlayExecutor and Delay loops, which keep going while
    /// playing or paused, see neither flag and exit. The recording teardown removes exactly the
    /// three subscriptions that Record added.
    /// </summary>
    public void Stop()
    {
      this.IsPaused = false;
      if (this.IsPlaying == true)
      {
        this.UpdatePlayState(false);
      }

      if (this.IsRecording == true)
      {
        this.UpdateRecordingState(false);
        if (this.Recorder != null)
        {
          this.Recorder.Stop();
          Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut -= new EventHandler<ShortcutEventArgs>(this.Recorder.OnRecordShortcut);
          Components.UI.Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut("insert_pause_into_macro", this.Recorder.OnInsertPause);
          this.Recorder.ShortcutRecorded -= new ShortcutRecorderEventHandler(this.OnShortcutRecorded);
          this.Recorder.RemoveNotificationHandler();
        }
        this.Recorder = null;
      }
    }
    /// <summary>
    /// Has no effect unless playback or recording is running. Delay holds the worker in place while
    /// IsPlaying and IsPaused are both true.
    /// </summary>
    public void Pause()
    {
      if (this.IsPlaying == false && this.IsRecording == false) { return; }
      this.IsPaused = true;
    }
    public void Resume()
    {
      if (this.IsPlaying == true || (this.IsRecording == true && this.IsPaused == true))
      {
        IsPaused = false;
      }
    }

    /// <summary>
    /// The guards read backing fields directly, and the feature setting must equal "true" exactly
    /// (case-sensitive). A non-append recording clears Commands and LastRecordedTime. The
    /// recorder's handlers are attached before Record starts it, and recording state is published
    /// last.
    /// </summary>
    public void Record(bool append = false)
    {
      if (this._IsPlaying == true || this._IsRecording == true || this._IsPaused == true || this.IsReadOnly == true || this.IsDisabled == true || this.IsParentDisabled == true) { return; }

      if (FrameWork.Versions.CLR.Access.Setting("/features/enable_macros").Equals("true") == false) { return; }

      if (append == false) { this.Commands.Clear(); }

      this.IsEditing = false;
      this.BatchChangeCount = 0;
      if (append == false) { this.LastRecordedTime = 0.0; }

      this.Recorder = new ShortcutRecorder();
      Components.UI.Shortcuts.Shortcuts.GetShortcuts().RecordShortcut += new EventHandler<ShortcutEventArgs>(this.Recorder.OnRecordShortcut);
      Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("insert_pause_into_macro", this.Recorder.OnInsertPause);
      this.Recorder.ShortcutRecorded += new ShortcutRecorderEventHandler(this.OnShortcutRecorded);
      this.Recorder.Record();

      this.UpdateRecordingState(true);
    }
    public void Hide()
    {
      this.IsHidden = false;
      this.Unselect();
    }
    public void Show()
    {
      this.IsHidden = true;
    }
    public void Select()
    {
      this.IsSelected = true;
    }
    public void SelectAndEdit()
    {
      this.IsSelected = true;
      this.IsEditing = true;
    }
    /// <summary>
    /// Takes keyboard focus away from whichever element has it and releases that element's mouse
    /// capture. The element is made non-focusable around the focus change and focusable again
    /// afterwards; then edit and selection state are cleared.
    /// </summary>
    public void Unselect()
    {
      var element = Keyboard.FocusedElement;
      if (element != null)
      {
        element.Focusable = false;
        Keyboard.Focus(null);
        element.ReleaseMouseCapture();
        element.Focusable = true;
      }
      this.IsEditing = false;
      this.IsSelected = false;
    }
    public void Expand()
    {
      if (this.Type != ElementType.Macro)
      {
        this.IsExpanded = true;
      }
    }
    /// <summary>
    /// Bypasses the IsExpanded setter, so a folder with no children still becomes expanded, no
    /// selections are cleared, and IsExpanded is notified even if it did not change.
    /// </summary>
    public void ForceExpand()
    {
      if (this.Type != ElementType.Macro)
      {
        this._IsExpanded = true;
        this.NotifyPropertyChanged("IsExpanded");
      }
    }
    /// <summary>
    /// Plays the next segment after the stored interrupt, up to and including the next interrupt.
    /// For [A, I1, B, I2, C] after Play stored 1: the first call plays [B, I2] and stores 3. The
    /// next plays [C]; the index is unchanged, so it becomes -1 and a further call starts again
    /// from index 0.
    /// </summary>
    public void ContinueFromLastInterupt(string sender)
    {
      if (this._IsInterupted == false) { return; }

      int index = this._LastInteruptIndex;
      var entries = new List<ShortcutEntry>();
      lock (SyncObject)
      {
        for (int i = this._LastInteruptIndex + 1; i < this.Commands.Count; i++)
        {
          var entry = this.Commands[i];
          if (entry.IsInterupt == true)
          {
            entries.Add(entry);
            this._LastInteruptIndex = i;
            break;
          }
          else if (entry.IsEnabled == true)
          {
            entries.Add(entry);
          }
        }
      }

      // handles the case where the last interupt is also the end of the macro.
      if(index == this._LastInteruptIndex)
      {
        this._LastInteruptIndex = -1;
      }

      if (entries.Count > 0)
      {
        this.Execute(sender, entries, true);
      }
    }
    public void ResetInterupt()
    {
      this._IsInterupted = false;
      this._LastInteruptIndex = 0;
    }
    public void Collapse()
    {
      this.IsExpanded = false;
    }

    /// <summary>
    /// Matching uses string.Contains, which is case-sensitive. A null or empty filter calls Show on
    /// every node. Each child is filtered independently of whether its parent matched.
    /// </summary>
    public void Filter(string filterString)
    {
      if (String.IsNullOrEmpty(filterString) == false)
      {
        if (this.Name.Contains(filterString) == false)
        {
          this.Hide();
        }
        else
        {
          this.Show();
        }
      }
      else
      {
        this.Show();
      }

      foreach (var child in this.Children)
      {
        child.Filter(filterString);
      }
    }

    /// <summary>
    /// Slot 0 goes back to the stored default gesture; the other three reset methods just clear
    /// their slot to an empty keyboard gesture.
    /// </summary>
    public void ResetPrimaryGesture()
    {
      this.SetPrimaryGesture(this.DefaultGesture);
    }
    public void ResetSecondaryGesture()
    {
      this.SetSecondaryGesture(new Gesture(GestureType.Keyboard, string.Empty));
    }
    public void ResetAlternateGesture()
    {
      this.SetAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
    }
    public void ResetSecondAlternateGesture()
    {
      this.SetSecondAlternateGesture(new Gesture(GestureType.Keyboard, string.Empty));
    }

    /// <summary>
    /// These setters copy type and value into the existing gesture objects instead of replacing
    /// them. That keeps the Owner and the Triggered/ConflictedChanged handlers attached in the
    /// constructor.
    /// </summary>
    public void SetDefaultGesture(Gesture gesture)
    {
      this.DefaultGesture.SetGesture(gesture.Type, gesture.Value);
    }
    public void SetPrimaryGesture(Gesture gesture)
    {
      this.PrimaryGesture.SetGesture(gesture.Type, gesture.Value);
      NotifyPropertyChanged("GestureString");
      NotifyPropertyChanged("IsConflicted");
    }
    public void SetSecondaryGesture(Gesture gesture)
    {
      this.SecondaryGesture.SetGesture(gesture.Type, gesture.Value);
      NotifyPropertyChanged("IsConflicted");
    }
    public void SetAlternateGesture(Gesture gesture)
    {
      this.AlternateGesture.SetGesture(gesture.Type, gesture.Value);
      NotifyPropertyChanged("IsConflicted");
    }
    public void SetSecondAlternateGesture(Gesture gesture)
    {
      this.SecondAlternateGesture.SetGesture(gesture.Type, gesture.Value);
      NotifyPropertyChanged("IsConflicted");
    }

    /// <summary>
    /// Builds a new controller with a newly generated identifier. Any non-macro type, including
    /// session and system folders, becomes a plain Folder. Children are copied recursively and
    /// marked as parented. Gestures are not copied here; Clone adds them.
    /// </summary>
    public MacroController Copy()
    {
      var val = new MacroController();

      if (this.Type != ElementType.Macro)
      {
        val.Type = ElementType.Folder; //don't copy the session element if it is one.
      }
      else
        val.Type = ElementType.Macro;

      val.Name = this.Name;
      val.IsReadOnly = this.IsReadOnly;
      val.IsDisabled = this.IsDisabled;
      val.IsFavorite = this.IsFavorite;
      val.IsLooped = this.IsLooped;
      val.Playspeed = this.Playspeed;

      foreach (var entry in this.Commands)
      {
        val.Commands.Add(entry);
      }

      foreach (var child in this.Children)
      {
        var childCopy = child.Copy();
        childCopy.IsParented = true;
        val.Children.Add(childCopy);
      }

      return val;
    }
    /// <summary>
    /// Copy plus gestures. A macro gets all four slots from the source. A folder copies slots only
    /// for its direct children, pairing them by index because Copy adds children in source order.
    /// </summary>
    public MacroController Clone(bool keepGuid = false)
    {
      var val = this.Copy();

      if (keepGuid == true)
      {
        val.Identifier = this.Identifier;
      }

      if (val.Type == ElementType.Macro)
      {
        val.SetPrimaryGesture(new Gesture(this.PrimaryGesture.Type, this.PrimaryGesture.Value));
        val.SetSecondaryGesture(new Gesture(this.SecondaryGesture.Type, this.SecondaryGesture.Value));
        val.SetAlternateGesture(new Gesture(this.AlternateGesture.Type, this.AlternateGesture.Value));
        val.SetSecondAlternateGesture(new Gesture(this.SecondAlternateGesture.Type, this.SecondAlternateGesture.Value));
      }
      else
      {
        for (int i = 0; i < val.Children.Count; i++)
        {
          var original = this.Children[i];
          var copy = val.Children[i];

          copy.SetPrimaryGesture(new Gesture(original.PrimaryGesture.Type, original.PrimaryGesture.Value));
          copy.SetSecondaryGesture(new Gesture(original.SecondaryGesture.Type, original.SecondaryGesture.Value));
          copy.SetAlternateGesture(new Gesture(original.AlternateGesture.Type, original.AlternateGesture.Value));
          copy.SetSecondAlternateGesture(new Gesture(original.SecondAlternateGesture.Type, original.SecondAlternateGesture.Value));
        }
      }

      return val;
    }
    /// <summary>
    /// Depth-first, pre-order search of this node and its descendants; it returns the first match
    /// or null.
    /// </summary>
    public MacroController Find(Guid identifier)
    {
      MacroController val = null;
      if (this.Identifier == identifier)
      {
        return this;
      }

      foreach (var child in this.Children)
      {
       val = child.Find(identifier);
        if (val != null)
        {
          return val;
        }
      }

      return val;
    }

    /// <summary>
    /// Writes an Element node with type, name and identifier, and readonly only when true.
    /// Properties, Commands and ChildElements sections follow, each added only if it ended up
    /// non-empty. Children are serialized recursively.
    /// </summary>
    public XElement GetObjectData()
    {
      XElement val = new XElement("Element",
        new XAttribute("type", Enum.GetName(typeof(ElementType), this.Type)),
        new XAttribute("name", this.Name),
        new XAttribute("identifier", this.Identifier.ToString()));

      if (this.IsReadOnly == true)
      {
        val.Add(new XAttribute("readonly", "true"));
      }

      XElement commands = new XElement("Commands");
      XElement properties = new XElement("Properties");
      XElement children = new XElement("ChildElements");


      foreach (var entry in this.Commands)
      {
        commands.Add(entry.GetObjectData());
      }


      // Favorite, looped and gesture data are written only when Playspeed is a number, and Parse
      // reads them only when a playspeed attribute exists. A Playspeed of -1 is stored as
      // "snapshot", any other value as a number with a trailing percent sign.
      if (double.IsNaN(this.Playspeed) == false)
      {
        if (this.Playspeed == -1)
        {
          properties.Add(new XAttribute("playspeed", "snapshot"));
        }
        else
        {
          properties.Add(new XAttribute("playspeed", $"{this.Playspeed:0.#0}%"));

        }
        if (this.IsDisabled == true)
        {
          properties.Add(new XAttribute("isdisabled", "true"));
        }
        if (this.IsAddOn == true)
        {
          properties.Add(new XAttribute("isaddon", "true"));
        }
        if(this.IsFavorite == true)
        {
          properties.Add(new XAttribute("isfavorite", "true"));
        }
        if(this.IsLooped == true)
        {
          properties.Add(new XAttribute("islooped", "true"));
        }

        if (string.IsNullOrEmpty(this.DefaultGesture.Value) == false)
        {
          properties.Add(new XElement("default",
            new XAttribute("type", Enum.GetName(typeof(GestureType), this.DefaultGesture.Type)),
            new XAttribute("value", this.DefaultGesture.Value)));
        }

        // IndexOf records each non-empty gesture's slot position; empty slots are left out of the
        // output.
        foreach (var g in this.Gestures)
        {
          if (string.IsNullOrEmpty(g.Value) == false)
          {
            properties.Add(new XElement("gesture",
              new XAttribute("type", Enum.GetName(typeof(GestureType), g.Type)),
              new XAttribute("value", g.Value),
              new XAttribute("index", this.Gestures.IndexOf(g))));
          }
          
        }
      }
      else
      {
        // For a NaN Playspeed, isdisabled is written as "true" or "false" every time, whereas the
        // other branch writes it only when true.
        properties.Add(new XAttribute("isdisabled", this.IsDisabled.ToString().ToLower()));
        if (this.IsAddOn == true)
        {
          properties.Add(new XAttribute("isaddon", "true"));
        }
      }

      foreach (var child in this.Children)
      {
        children.Add(child.GetObjectData());
      }

      if (properties.HasAttributes || properties.HasElements)
      {
        val.Add(properties);
      }

      if (commands.HasAttributes || commands.HasElements)
      {
        val.Add(commands);
      }

      if (children.HasAttributes || children.HasElements)
      {
        val.Add(children);
      }

      return val;
    }

    /// <summary>
    /// Heap-sorts a copy of Children by name (case-insensitive), with equal names ordered by
    /// TimeCreated so the older comes first. The live collection is then rearranged and each child
    /// sorts its own children.
    /// </summary>
    public void SortChildren()
    {
      if (this.Children.Count > 0)
      {
        int i = this.Children.Count;
        MacroController controller = null;
        List<MacroController> controllers = new List<MacroController>(this.Children);

        // Builds a max-heap over the whole list, sifting down from the last parent position toward
        // the root.
        for (int j = (i - 1) / 2; j >= 0; j--)
        {
          this.HeapSortChildren(controllers, i, j);
        }

        // Moves the current maximum to the end of the unsorted region, shrinks the heap by one and
        // restores the heap from the root, leaving the list in ascending order.
        for (int k = controllers.Count - 1; k > 0; k--)
        {
          controller = controllers[k];
          controllers[k] = controllers[0];
          controllers[0] = controller;
          i = i - 1;
          HeapSortChildren(controllers, i, 0);
        }

        // Works from the last target position backwards. Every position above k already holds its
        // final controller, so the controller for k is always found at or before k, and removing
        // then inserting it leaves the later positions unchanged.
        for (int k = controllers.Count - 1; k >= 0; k--)
        {
          controller = controllers[k];
          int index = this.Children.IndexOf(controller);
          int values = controllers.IndexOf(controller);
          if (index != values)
          {
            controller.IgnoreRemoveHandlers = true;
            this.Children.RemoveAt(index);
            this.Children.Insert(values, controller);
          }

          controller.SortChildren();
        }
      }
    }

    /// <summary>
    /// Returns null when the element is null or lacks a name, type or identifier attribute, and
    /// also when any step throws. Type "folder", "sessionfolder" or "systemfolder" is matched
    /// case-insensitively; anything else becomes Macro. forceID is passed to the constructor and to
    /// every recursive child parse.
    /// </summary>
    public static MacroController Parse(XElement element, bool forceID = false)
    {
      MacroController val = null;
      if (element == null || element.HasAttribute("name") == false || element.HasAttribute("type") == false || element.HasAttribute("identifier") == false) { return val; }

      try
      {
        ElementType eType = ElementType.Macro;
        string name = element.Attribute("name")?.Value;
        XElement commandsElement = element.Element("Commands");
        XElement propertiesElement = element.Element("Properties");
        var childElements = element.Elements("ChildElements");
        string type = element.Attribute("type")?.Value.ToLower();
        Guid.TryParse(element.Attribute("identifier")?.Value, out Guid identifier);
        bool.TryParse(element.Attribute("readonly")?.Value, out bool isReadOnly);

        switch (type)
        {
          case "folder":
            eType = ElementType.Folder;
            break;
          case "sessionfolder":
            eType = ElementType.SessionFolder;
            break;
          case "systemfolder":
            eType = ElementType.SystemFolder;
            break;
        }

        val = new MacroController(identifier, forceID)
        {
          Name = name,
          IsReadOnly = isReadOnly,
          Type = eType
        };

        if (commandsElement != null && commandsElement.HasElements)
        {
          // Only lowercase "command" elements that carry a key are read. A time value that
          // double.Parse rejects throws and makes the whole parse return null.
          var commandElements = commandsElement.Elements("command");
          foreach (var commandElement in commandElements)
          {
            if(commandElement.HasAttribute("key"))
            {
              ShortcutEntry entry = new ShortcutEntry();

              entry.Key = commandElement.Attribute("key")?.Value;

              if (commandElement.HasAttribute("time"))
              {
                entry.TimeCode = double.Parse(commandElement.Attribute("time")?.Value);
              }

              if (_supportsExcel == true)
              {
                if (commandElement.HasAttribute("is_abs_time"))
                {
                  bool.TryParse(commandElement.Attribute("is_abs_time")?.Value, out bool is_abs_time);
                  entry.IsAbsTime = is_abs_time;
                }
                if (commandElement.HasAttribute("abs_time"))
                {
                  // With NoCurrentDateDefault, a time-only string gets DateTime.MinValue's date,
                  // which PlayExecutor later replaces with today's date.
                  if (DateTime.TryParse(commandElement.Attribute("abs_time")?.Value, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime abs_time))
                  {
                    entry.AbsDateTime = abs_time;
                  }
                }

                if (commandElement.HasAttribute("is_rel_time"))
                {
                  bool.TryParse(commandElement.Attribute("is_rel_time")?.Value, out bool is_rel_time);
                  entry.IsRelativeTimeSpan = is_rel_time;
                }
                if (commandElement.HasAttribute("rel_time"))
                {
                  if (TimeSpan.TryParse(commandElement.Attribute("rel_time")?.Value, out TimeSpan rel_time))
                  {
                    entry.RelativeTimeSpan = rel_time;
                  }
                }
              }

              if (commandElement.HasAttribute("value"))
              {
                entry.Value = commandElement.Attribute("value")?.Value;
              }

              if (commandElement.HasElements)
              {
                var entryElements = commandElement.Elements("entry");
                foreach (var entryElement in entryElements)
                {
                  // Arguments without a key are dropped; an argument without a value keeps its
                  // default Value.
                  if (entryElement != null && entryElement.HasAttribute("key"))
                  {
                    ShortcutArg arg = new ShortcutArg { Key = entryElement.Attribute("key")?.Value };
                    if (entryElement.HasAttribute("value"))
                    {
                      arg.Value = entryElement.Attribute("value")?.Value;
                    }
                    entry.EntryCollection.Add(arg);
                  }
                }
              }

              val.Commands.Add(entry);
            }
          }
        }

        if (propertiesElement != null && propertiesElement.HasAttributes == true)
        {
          //Always do these in a specific order
          //1) playspeed
          //2) islooped

          if (propertiesElement.HasAttribute("playspeed") == true)
          {
            int dexterity = 0;
            var defaultGestureElement = propertiesElement.Element("default");
            var gestureElements = propertiesElement.Elements("gesture");

            // The percent sign has already been stripped here, so a stored "100.00%" arrives as
            // "100.00". A value double.Parse rejects, or a favorite/looped value bool.Parse
            // rejects, makes the whole parse return null.
            string temp = propertiesElement.Attribute("playspeed")?.Value.Replace("%", "");
            if (temp == "snapshot")
            {
              val.Playspeed = -1;
            }
            else
            {
              val.Playspeed = double.Parse(temp.Replace("%", ""));
            }

            if (propertiesElement.HasAttribute("isfavorite") == true)
            {
              val.IsFavorite = bool.Parse(propertiesElement.Attribute("isfavorite")?.Value);
            }

            if (propertiesElement.HasAttribute("islooped") == true)
            {
              val.IsLooped = bool.Parse(propertiesElement.Attribute("islooped")?.Value);
            }

            if (defaultGestureElement != null && defaultGestureElement.HasAttributes == true)
            {
              if (GestureType.TryParse(defaultGestureElement.Attribute("type")?.Value, true, out GestureType gType) == true)
              {
                string gValue = defaultGestureElement.Attribute("value")?.Value;
                Gesture _gesture = new Gesture(gType, gValue) { Owner = val };
                val.SetDefaultGesture(_gesture);
              }
            }
            if (gestureElements != null)
            {
              foreach (var gestureElement in gestureElements)
              {
                if (gestureElement != null)
                {
                  // A gesture element missing type, value or index posts a format-error
                  // notification and is skipped; parsing continues with the next one.
                  if (!gestureElement.HasAttribute("type") || !gestureElement.HasAttribute("value") || !gestureElement.HasAttribute("index"))
                  {
                    NotificationSystem.Instance.AddMessage("Macro File Format Error");
                    continue;
                  }

                  string gType = gestureElement.Attribute("type")?.Value;
                  string gValue = gestureElement.Attribute("value")?.Value;

                  if (!string.IsNullOrEmpty(gType) && !string.IsNullOrEmpty(gValue))
                  {
                    gValue = gestureElement.Attribute("value")?.Value;
                    if (GestureType.TryParse(gType, true, out GestureType gestureType) == true)
                    {
                      Gesture g = new Gesture(gestureType, gValue) { Owner = val };

                      int index = 0;
                      if (int.TryParse(gestureElement.Attribute("index").Value, out index) == true)
                      {

                        if (val.Gestures.Count < index)
                        {
                          val.Gestures.Add(g);
                          g.ConflictedChanged += new EventHandler(val.OnGestureConflictedChanged);
                        }
                        else
                        {
                          val.Gestures[dexterity++].SetGesture(g.Type, g.Value);
                        }
                      }
                    }
                  }
                }
              }
            }
          }

          // Read regardless of whether playspeed was present, so folders written through the NaN
          // branch keep their disabled and add-on flags.
          if (propertiesElement.HasAttribute("isdisabled") == true)
          {
            val.IsDisabled = bool.Parse(propertiesElement.Attribute("isdisabled").Value);
          }

          if (propertiesElement.HasAttribute("isaddon") == true)
          {
            bool isAddon = false;
            if (bool.TryParse(propertiesElement.Attribute("isaddon").Value, out isAddon) == true)
            {
              val.IsAddOn = isAddon;
            }
          }
        }

        // Children are read only for non-macro types. Each parsed child is marked as parented and
        // inherits the folder's disabled state as IsParentDisabled. A child whose own parse
        // returned null is skipped instead of failing the parent.
        if (childElements != null && childElements.Count() > 0 && val.Type != ElementType.Macro)
        {
          foreach (var childElement in childElements)
          {
            var childControllerElements = childElement.Elements("Element");
            if (childControllerElements != null && childControllerElements.Count() > 0)
            {
              foreach (var childControllerElement in childControllerElements)
              {
                var child = MacroController.Parse(childControllerElement, forceID);
                if (child != null)
                {
                  child.IsParented = true;
                  child.IsParentDisabled = val.IsDisabled;
                  val.Children.Add(child);
                }
              }
            }
          }
        }
      }
      catch
      {
        val = null;
      }

      return val;
    }

    /// <summary>
    /// Reads the older layout. Type values are matched case-sensitively ("macro", "folder",
    /// "systemfolder"), command elements are named "Command", and per-user settings sit in User
    /// elements. There is no forceID, so identifiers always go through the duplicate check. Any
    /// uncaught failure returns null.
    /// </summary>
    public static MacroController OldParse(XElement element)
    {
      MacroController val = null;
      if (element != null)
      {
        try
        {
          ElementType type = ElementType.Macro;
          string name = element.Attribute("name")?.Value;
          string typeString = element.Attribute("type")?.Value;
          string guid = element.Attribute("identifier")?.Value;

          if (!string.IsNullOrEmpty(typeString))
          {
            switch (typeString)
            {
              case "macro":
                type = ElementType.Macro;
                break;

              case "folder":
                type = ElementType.Folder;
                break;

              case "systemfolder":
                type = ElementType.SystemFolder;
                break;
            }
          }

          Guid.TryParse(guid, out Guid identifier);

          val = new MacroController(identifier)
          {
            Name = name,
            Type = type
          };

          var propertiesElement = element.Element("Properties");
          var commandsElement = element.Element("Commands");
          var childElements = element.Element("ChildElements");

          // Properties are read only when they carry a readonly attribute and have child elements.
          // Only a User whose name matches the owner attribute, ignoring case, supplies settings.
          if (propertiesElement != null && propertiesElement.HasAttribute("readonly") == true && propertiesElement.HasElements)
          {
            var userElements = propertiesElement.Elements("User");
            string owner = propertiesElement.Attribute("owner")?.Value;
            string readOnly = propertiesElement.Attribute("readonly")?.Value;
            string defaultGesture = propertiesElement.Attribute("default")?.Value;

            // should never be NULL
            if (!string.IsNullOrEmpty(readOnly))
            {
              val.IsReadOnly = bool.Parse(readOnly); // legacy files dont have this setting so just assume false
            }

            if(!string.IsNullOrEmpty(defaultGesture)) { val.SetDefaultGesture(new Gesture(GestureType.Keyboard, defaultGesture)); }

            foreach (var userElement in userElements) // used to handle errors to users created macros, but is deprecated. currently just legacy support. (12/7/17)
            {
              string userName = userElement.Attribute("name")?.Value;

              if (!string.IsNullOrEmpty(userName) && string.Compare(userName, owner, StringComparison.OrdinalIgnoreCase) == 0)
              { // legacy support only
                string disabled = userElement.Attribute("disabled")?.Value;
                if (!string.IsNullOrEmpty(disabled))
                {
                  val.IsDisabled = bool.Parse(disabled);
                }

                if (val.Type == ElementType.Macro)
                {
                  string shortcut = userElement.Attribute("shortcut")?.Value;
                  if (!string.IsNullOrEmpty(shortcut))
                  {
                    val.SetPrimaryGesture(new Gesture(GestureType.Keyboard, shortcut));
                  }

                  string surfacekey = userElement.Attribute("surfacekey")?.Value;
                  if (!string.IsNullOrEmpty(surfacekey))
                  {
                    // Applied after the keyboard shortcut, so when a user has both, the surface
                    // key is what ends up in slot 0.
                    val.SetPrimaryGesture(new Gesture(GestureType.Surface, surfacekey));
                  }

                  string playspeed = userElement.Attribute("playspeed")?.Value;
                  if (!string.IsNullOrEmpty(playspeed))
                  {
                    if (playspeed == "snapshot")
                    {
                      val.Playspeed = -1;
                    }
                    else
                    {
                      val.Playspeed = double.Parse(playspeed.Replace("%", ""));
                    }
                  }
                  else
                  {
                    val.Playspeed = 100; //set to default if not.
                  }

                  string looped = userElement.Attribute("looped")?.Value;
                  if (!string.IsNullOrEmpty(looped))
                  {
                    val.IsLooped = bool.Parse(looped);
                  }

                  string favorite = userElement.Attribute("isfavorite")?.Value;
                  if (!string.IsNullOrEmpty(favorite) && favorite != "null")
                  {
                    val.IsFavorite = bool.Parse(favorite);
                  }
                }
              }
            }

            // For macros, the default ends empty in every case. If a user shortcut filled slot 0,
            // the default is cleared; otherwise a non-empty default attribute is moved into slot 0
            // and then cleared. Folders have the default and all slots cleared.
            if (val.Type == ElementType.Macro)
            {
              if (!string.IsNullOrEmpty(val.PrimaryGesture.Value))
              {
                val.SetDefaultGesture(new Gesture(GestureType.Keyboard, string.Empty));
              }

              if (!string.IsNullOrEmpty(val.DefaultGesture.Value))
              {
                val.SetPrimaryGesture(new Gesture(val.DefaultGesture.Type, val.DefaultGesture.Value));
                val.SetDefaultGesture(new Gesture(GestureType.Keyboard, string.Empty));
              }
            }
            else
            {
              val.SetDefaultGesture(new Gesture(GestureType.Keyboard, string.Empty));
              foreach (var gesture in val.Gestures)
              {
                gesture.SetGesture(GestureType.Keyboard, string.Empty);
              }
            }
          }

          if (commandsElement != null && commandsElement.HasElements)
          {
            var commandElements = commandsElement.Elements("Command");
            if (commandElements != null && commandElements.Count() > 0)
            {
              foreach (var commandElement in commandElements)
              {
                // Each command is parsed in its own try, so one malformed entry is dropped without
                // discarding the rest of the macro.
                try
                {
                  XAttribute timeAttr = commandElement.Attribute("time");
                  XAttribute keypressAttr = commandElement.Attribute("key");
                  XAttribute valueAttr = commandElement.Attribute("value");

                  if (commandElement.HasAttribute("key") == true)
                  {
                    ShortcutEntry entry = new ShortcutEntry();

                    if (commandElement.HasAttribute("time"))
                    {
                      entry.TimeCode = double.Parse(timeAttr.Value);
                    }

                    if (commandElement.HasAttribute("key"))
                    {
                      entry.Key = keypressAttr.Value;
                    }

                    if (commandElement.HasAttribute("value"))
                    {
                      entry.Value = valueAttr.Value;
                    }

                    if (commandElement.HasElements)
                    {
                      var entryElements = commandElement.Elements("entry");
                      if (entryElements != null && entryElements.Count() > 0)
                      {
                        foreach (var cmdEntryElement in entryElements)
                        {
                          ShortcutArg arg = new ShortcutArg();

                          if (cmdEntryElement.HasAttribute("key"))
                          {
                            arg.Key = cmdEntryElement.Attribute("key").Value;
                          }

                          if (cmdEntryElement.HasAttribute("value"))
                          {
                            arg.Value = cmdEntryElement.Attribute("value").Value;
                          }

                          if (!string.IsNullOrEmpty(arg.Key))
                          {
                            entry.EntryCollection.Add(arg);
                          }
                        }
                      }
                    }

                    // we don't want to record these commands because they cause lots of problems. This is now done on save. (7/8/19)
                    if (!string.IsNullOrEmpty(entry.Key) &&
                        string.Compare("switcher_begin_changes", entry.Key, true) != 0 &&
                        string.Compare("switcher_finish_and_send_changes", entry.Key, true) != 0)
                    {
                      val.Commands.Add(entry);
                    }
                  }
                }
                catch { } // something is wrong with this entry
              }
            }
          }

          // Recurses with OldParse; children get the same parented and parent-disabled treatment
          // as in Parse.
          if (childElements != null && childElements.HasElements && val.Type != ElementType.Macro)
          {
            var controllerElements = childElements.Elements("Element");
            if (controllerElements != null && controllerElements.Count() > 0)
            {
              foreach (var controllerElement in controllerElements)
              {
                var child = MacroController.OldParse(controllerElement);
                if (child != null)
                {
                  child.IsParented = true;
                  child.IsParentDisabled = val.IsDisabled;
                  val.Children.Add(child);
                }
              }
            }
          }
        }
        catch
        {
          return null;
        }
      }

      return val;
    }

    /// <summary>
    /// Keyboard gestures play with sender "keyboard", or "keyboard_repeat" for repeats; other
    /// gesture types use "macros". Play ignores the trigger while busy or disabled.
    /// </summary>
    void OnGestureTriggered(object sender, EventArgs e)
    {
      if (sender is Gesture)
      {
        var gesture = (Gesture)sender;
        if (gesture.Type == GestureType.Keyboard)
        {
          this.Play($"keyboard{(gesture.IsRepeat ? "_repeat" : "")}", true);
        }
        else
        {
          this.Play($"macros", true);
        }
      }
    }

    // handles errors taht occur when gestures are switched between macros (10/10/17)
    public void OnGestureConflictedChanged(object sender, EventArgs e) {
      foreach (var existing in this.Gestures)
      {
        existing.ConflictedChanged -= new EventHandler(this.OnGestureConflictedChanged);
      }

      if (sender == PrimaryGesture)
      {
        this.IsPrimaryConflicted = PrimaryGesture.IsConflicted;
      }
      else if (sender == SecondaryGesture)
      {
        this.IsSecondaryConflicted = SecondaryGesture.IsConflicted;
      }
      else if (sender == AlternateGesture)
      {
        this.IsAlternateConflicted = AlternateGesture.IsConflicted;
      }
      else if (sender == SecondAlternateGesture)
      {
        this.IsSecondAlternateConflicted = SecondAlternateGesture.IsConflicted;
      }


      foreach (var gesture in this.Gestures)
      {
        gesture.ConflictedChanged += new EventHandler(this.OnGestureConflictedChanged);
      }
    }
    /// <summary>
    /// Play state is set before any work starts, so a second Play issued before the worker begins
    /// is rejected. The timed path runs PlayExecutor on the thread pool; snapshot speed (-1), or a
    /// macro whose stored Commands is empty, sends everything synchronously through Playsnapshot.
    /// </summary>
    void Execute(string sender, List<ShortcutEntry> commands, bool islogged = true)
    {
      if (this.IsPlaying == true || this.IsRecording == true) { return; }

      this.UpdatePlayState(true);

      if (this.Playspeed > -1 && this.Commands.Count > 0)
      {
        int count = commands.Count;
        this.Playlength = 0;
        this.Playposition = 0;

        for (int i = count - 1; i >= 0; i--)
        {
          if ((commands[i].TimeCode > 0) && (commands[i].TimeCode > this.Playlength))
          {
            this.Playlength = commands[i].TimeCode;
          }
        }

        // A list that does not begin with the first stored command starts Playposition at the
        // TimeCode of the stored command just before it. A segment starting at index 3, with
        // Commands[2].TimeCode at 1500, starts at 1500.
        if (commands[0] != this.Commands[0])
        {
          int startIndex = this.Commands.IndexOf(commands[0]);
          if (startIndex > 0)
          {
            this.Playposition = this.Commands[startIndex - 1].TimeCode;
          }
        }
        
        Task.Run(() =>
        {
          this.PlayExecutor(sender, commands, islogged, this.Playposition);
        });
      }
      else
      {
        this.Playsnapshot(sender, commands);
      }
    }

    /// <summary>
    /// Each pass plays the list once, grouping consecutive commands with equal TimeCode, waiting up
    /// to each group's time and sending the group as one shortcuts message. Looping repeats passes
    /// while IsLooped holds, Playspeed is not -1 and at least one sent entry had a positive
    /// TimeCode.
    /// </summary>
    void PlayExecutor(string sender, List<ShortcutEntry> commands, bool isLogged = true, double playposition = 0)
    {
      StringBuilder builder = new StringBuilder();
      bool isNotThreaded = false;

      do
      {
        int last = 0;
        int next = 0;
        double previousTime = 0;
        var current = new List<ShortcutEntry>();
        bool hasInterrupt = commands.Where((item) => { return item.IsInterupt == true; }).FirstOrDefault() != null;
        isNotThreaded = false;
        this.Playposition = 0;
        this.IgnorePlaypositionUpdates = commands.Count == 1;
        this.Playposition = previousTime = playposition;
        for (int i = 0; i < commands.Count;)
        {
          current.Clear();
          for (; i < commands.Count; i++)
          {
            // Stops adding to the group on stop, on a switch to snapshot speed, or at the first
            // command whose TimeCode differs from the group's first.
            if (((this.IsPlaying == false) && (this.IsPaused == false)) || (this.Playspeed == -1) || ((current.Count != 0) && (current[0].TimeCode != commands[i].TimeCode))) { break; }
            last = i;
            current.Add(commands[i]);
          }

          if (((this.IsPlaying == false) && (this.IsPaused == false)) || (this.Playspeed == -1)) { break; }

          double time = 0;
          if (current[0] != null)
          {
            time = current[0].TimeCode;
          }

          bool shouldDelay = false;
          if (current.Count > 0)
          {
            // Relative groups wait time minus previousTime, which Delay scales by Playspeed: from
            // 1000 to 1500 at 100% is about 500 ms of real time.
            if (current[0].TimeCode > previousTime || current[0].IsAbsTime == true)
            {
              if (_supportsExcel == true && current[0].IsAbsTime == true)
              {
                DateTime now = DateTime.Now;
                DateTime target = current[0].AbsDateTime;

                // A time-only absolute target gets today's date. If the target has already passed,
                // the group is not sent; otherwise playback sleeps until it.
                if (target.Year == DateTime.MinValue.Year)
                {
                  target = new DateTime(now.Year, now.Month, now.Day, target.Hour, target.Minute, target.Second, target.Millisecond);
                }
                time = (target - DateTime.Now).TotalMilliseconds;
                if (time < 0)
                {
                  shouldDelay = true;
                }
                else
                {
                  this.Delay(time);
                }
              }
              else
              {
                Delay(time - previousTime);
              }
            }

            if (((this.IsPlaying == false) && (this.IsPaused == false)) || (this.Playspeed == -1)) { break; }

            if (shouldDelay == false)
            {
              builder.Clear();
              builder.Append("<shortcuts sender=\"macros\" ");
              if (isLogged == false)
              {
                builder.Append("islogged=\"false\" ");
              }
              builder.Append(">");

              foreach (var entry in current)
              {
                if (entry.IsInterupt == false)
                {
                  builder.Append(entry.GetShortcut(sender));
                }

                // Becomes true once any sent entry has a positive TimeCode, which lets the loop
                // repeat. A looped macro whose entries all sit at time 0 plays only once.
                if (isNotThreaded == false)
                {
                  isNotThreaded = entry.TimeCode > 0;
                }
              }

              builder.Append("</shortcuts>");

              // sends the built shortcut string
              this.Send(builder.ToString());
            }
          }

          if (current[0] != null)
          {
            // previousTime only moves forward, so a group with a lower TimeCode than the one
            // before it is sent without waiting.
            previousTime = (time > previousTime) ? time : previousTime;
          }

          // Forces progress if a pass through the outer loop consumed no command.
          if (next == i)
          {
            i++;
          }
          next = i;
        }

        // When speed switches to snapshot mid-play, looping is turned off and the commands from
        // index last onward are sent at once through Playsnapshot.
        if (this.Playspeed == -1)
        {
          this.IsLooped = false;
          // play the rest in snapshot.
          // this preserves a user defined speed and replaces it when we hit snap shot.

          var tempShortcuts = new List<ShortcutEntry>();
          for (int i = last; i < commands.Count; i++)
          {
            tempShortcuts.Add(commands[i]);
          }

          if (tempShortcuts.Count > 0)
          {
            this.Playsnapshot(sender, tempShortcuts);
          }
        }

        if (this.IsPlaying == false && this.IsPaused == false)
        {
          break;
        }

        // handles interrupts
        if (hasInterrupt == true || this._IsInterupted == true)
        {
          ConfigurationManager.SetInteruptMacro(this);
          this._IsInterupted = true;
          break;
        }
        else if (this.IsLooped == true)
        {
          // The gap between loop passes is 50 scaled by Playspeed/100, for example Delay(25) at
          // 50% speed and Delay(50) at 100%.
          Delay(50 / (100 / this.Playspeed));
        }

      } while (this.IsLooped == true && this.Playspeed != -1 && isNotThreaded);

      // Skipped during Delete so the deleted controller does not publish a stopped state or
      // refresh the transport controls.
      if(this._IsDeleting == false)
      {
        this.UpdatePlayState(false);
        ConfigurationManager.UpdateTransportControls();
      }
    }
    /// <summary>
    /// Sends every non-interrupt entry in one message, using the caller's sender in the header and
    /// no islogged attribute. It then ends play state and marks an interrupt if the list contained
    /// one.
    /// </summary>
    void Playsnapshot(string sender, List<ShortcutEntry> commands)
    {
      bool isInterupt = commands.Where((item) => { return item.IsInterupt == true; }).FirstOrDefault() != null;

      StringBuilder command = new StringBuilder();
      command.AppendFormat("<shortcuts sender=\"{0}\" >", sender);
      foreach (var entry in commands)
      {
        if (entry.IsInterupt == false)
        {
          command.Append(entry.GetShortcut(sender));
        }
      }

      command.Append("</shortcuts>");

      if (commands.Count > 0)
      {
        this.Send(command.ToString());
      }

      this.UpdatePlayState(false);

      if (isInterupt == true)
      {
        this._IsInterupted = true;
        ConfigurationManager.SetInteruptMacro(this);
      }
    }

    /// <summary>
    /// Waits delta milliseconds of macro time, measured in real elapsed milliseconds scaled by
    /// Playspeed/100. Delta 1000 at 200% finishes after about 500 ms. Steps sleep 42 ms while more
    /// than 42 ms remain. It returns early if playback stops or switches to snapshot.
    /// </summary>
    void Delay(double delta)
    {
      if (delta <= 0)
      {
        return;
      }

      int distabance = 42;
      double needle = 0;
      double current = 0;
      double delay = delta;
      double oldPlayPos = Playposition;

      this.DelayTimer.Reset();
      this.DelayTimer.Start();

      while (delay > distabance)
      {
        Thread.Sleep(distabance);

        // allows pausing handling
        if (IsPaused)
        {
          // The stopwatch is halted while paused, so paused time does not count against the
          // remaining delay.
          DelayTimer.Stop();
          while (IsPlaying && IsPaused)
          {
            System.Threading.Thread.Sleep(distabance);
          }

          // restart timer if stopped during pause
          DelayTimer.Start();
        }

        // handles early stops
        if(this.IsPlaying == false || this.Playspeed == -1)
        {
          DelayTimer.Stop();
          return;
        }

        // Milliseconds elapsed since the previous step (current minus needle), scaled by speed,
        // are taken off the remaining delay and, unless ignored, added to Playposition.
        current = DelayTimer.ElapsedTicks / (this.Frequency * 1.0);
        delay -= ((current - needle) * (Playspeed / 100.0));
        if (this.IgnorePlaypositionUpdates == false)
        {
          Playposition = Playposition + ((current - needle) * (Playspeed / 100.0));
        }

        needle = current;
      }

      // catches extra stuffs.
      if (IsPlaying == false || Playspeed == -1)
      {
        DelayTimer.Stop();
        return;
      }

      // The last remainder, under one step, is slept as-is in whole milliseconds.
      var dtint = (int)Math.Floor(delay);

      if (dtint > 0)
      {
        Thread.Sleep(dtint);
      }

      current = DelayTimer.ElapsedTicks / Frequency;

      delay -= ((current - needle) * (Playspeed / 100.0));
      needle = current;

      DelayTimer.Stop();

      // Playposition ends exactly at its starting value plus delta, so rounding in the per-step
      // increments does not build up across groups.
      if (this.IgnorePlaypositionUpdates == false)
      {
        Playposition = oldPlayPos + delta;
      }
    }
    void Send(string xmlData)
    {
      Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendXmlDirectly(xmlData);
    }

    /// <summary>
    /// Mirrors the state into ConfigurationManager's global flag. The surface-playing flag is
    /// updated only when one of the four slots is a Surface gesture, so all four slots must exist.
    /// </summary>
    void UpdatePlayState(bool isPlaying)
    {
      this.IsPlaying = isPlaying;
      ConfigurationManager.IsPlaying = isPlaying;
      if (PrimaryGesture.Type == GestureType.Surface
        || SecondaryGesture.Type == GestureType.Surface
        || AlternateGesture.Type == GestureType.Surface
        || SecondAlternateGesture.Type == GestureType.Surface)
      {
        ConfigurationManager.IsMacroWithSurfacePlaying = isPlaying;
      }
    }
    void UpdateRecordingState(bool isRecording)
    {
      this.IsRecording = isRecording;
      ConfigurationManager.IsRecording = this.IsRecording;
    }
    /// <summary>
    /// Batch begin and finish markers are never stored. Between the outermost begin and its finish,
    /// entries take the begin's delta: begin at 120, entries at 130 and 140 both get 120, the
    /// finish returns the count to 0, and a later entry at 200 keeps 200.
    /// </summary>
    void OnShortcutRecorded(double delta, string shortcut)
    {
      var entry = ShortcutEntry.Create(shortcut);
      bool isbatchBegin = string.Compare(entry.Key, "switcher_begin_changes", true) == 0;
      bool isBatchEnd = string.Compare(entry.Key, "switcher_finish_and_send_changes", true) == 0;

      // fixes a problem with batching in startup routines and one offs. Simply puts the batch on screen the same place, then when to unbatched in the next node.
      if (isBatchEnd == true)
      {
        // reset batch to begin delta. If the last node is a batch, the next delta will be the same as the previous batchBegin value
        this.BatchChangeCount--;
        if(this.BatchChangeCount < 0) { this.BatchChangeCount = 0; } //incase of a batchEnd with no batchBegin
      }

      if (isbatchBegin == true)
      {
        if (this.BatchChangeCount == 0) 
        { 
          this.LastRecordedTime = delta;
        }

        this.BatchChangeCount++;
      }

      // Negative deltas and a negative LastRecordedTime are clamped to 0 before use.
      delta = (delta <= 0) ? 0 : delta; //small deltas are negetive, that should be normal
      this.LastRecordedTime = (this.LastRecordedTime <= 0) ? 0 : this.LastRecordedTime; //small deltas are negetive, that should be normal

      // repositions batches by setting delta 1 to delta 0.
      if(this.BatchChangeCount > 0)
      {
        delta = this.LastRecordedTime;
      }

      entry.TimeCode = delta;

      // Appended under SyncObject, the lock the Play overloads and ContinueFromLastInterupt hold
      // while reading Commands.
      lock (SyncObject)
      {
        if (isBatchEnd == false && isbatchBegin == false)
        {
          this.Commands.Add(entry);
        }
      }
    }
    /// <summary>
    /// Draws new Guids until one is not yet registered, then registers it before returning.
    /// </summary>
    static Guid GenerateUniqueIdentifier()
    {
      Guid guid = Guid.NewGuid();

      while (UniqueIdentifiers.Contains(guid))
      {
        guid = Guid.NewGuid();
      }

      UniqueIdentifiers.Add(guid);

      return guid;
    }

    /// <summary>
    /// Recursive sift-down for SortChildren's heap: the children of index are 2·index+1 and
    /// 2·index+2, limited to heapSize. A controller counts as larger when its name compares greater
    /// ignoring case ("beta" over "Alpha"), or when names are equal and it was created later.
    /// </summary>
    void HeapSortChildren(List<MacroController> controllers, int heapSize, int index)
    {
      //get children left and right of index
      var child_left = ((index + 1) * 2) - 1;
      var child_right = (index + 1) * 2;

      var largest = 0;

      //compare children against the node
      var compare = 0;
      if (child_left < heapSize)
      {
        compare = string.Compare(controllers[child_left].Name, controllers[index].Name, true);
        if (compare > 0 || (compare == 0 && controllers[child_left].TimeCreated > controllers[index].TimeCreated)) { largest = child_left; }
        else { largest = index; }
      }
      else
      {
        largest = index;
      }

      //compare the two children against each other
      if (child_right < heapSize)
      {
        compare = string.Compare(controllers[child_right].Name, controllers[largest].Name, true);
        if (compare > 0 || (compare == 0 && controllers[child_right].TimeCreated > controllers[largest].TimeCreated)) { largest = child_right; }
      }

      //if the node is not the largest swap the new node with the old node and repeat the process
      if (largest != index)
      {
        var temp = controllers[index];
        controllers[index] = controllers[largest];
        controllers[largest] = temp;
        HeapSortChildren(controllers, heapSize, largest);
      }
    }
  }
}
