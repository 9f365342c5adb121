using System;
using System.Collections.Generic;

namespace Components.UI.Macros
{
    /// <summary>
    /// State of the transport and gesture buttons for the current selection, shared by every
    /// explorer and editor (ConfigurationManager.TransportController).
    /// </summary>
    public sealed class TransportController : BaseNotifier
    {
        private readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public event EventHandler HitTestVisibilityChanged;

        public TransportController()
        {
            this.Reset();
        }

        public bool IsHitTestVisible
        {
            get { return this.Get<bool>("IsHitTestVisible"); }
            set
            {
                if (this.Set("IsHitTestVisible", value))
                {
                    this.HitTestVisibilityChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public bool IsPlaying { get { return this.Get<bool>("IsPlaying"); } set { this.Set("IsPlaying", value); } }
        public bool IsPaused { get { return this.Get<bool>("IsPaused"); } set { this.Set("IsPaused", value); } }
        public bool IsStopped { get { return this.Get<bool>("IsStopped"); } set { this.Set("IsStopped", value); } }
        public bool IsLooped { get { return this.Get<bool>("IsLooped"); } set { this.Set("IsLooped", value); } }
        public bool IsRecording { get { return this.Get<bool>("IsRecording"); } set { this.Set("IsRecording", value); } }
        public bool CanPlay { get { return this.Get<bool>("CanPlay"); } set { this.Set("CanPlay", value); } }
        public bool CanStop { get { return this.Get<bool>("CanStop"); } set { this.Set("CanStop", value); } }
        public bool CanRecord { get { return this.Get<bool>("CanRecord"); } set { this.Set("CanRecord", value); } }
        public bool CanLoop { get { return this.Get<bool>("CanLoop"); } set { this.Set("CanLoop", value); } }
        public bool CanEdit { get { return this.Get<bool>("CanEdit"); } set { this.Set("CanEdit", value); } }
        public bool CanPaste { get { return this.Get<bool>("CanPaste"); } set { this.Set("CanPaste", value); } }
        public bool CanChangePlayspeed { get { return this.Get<bool>("CanChangePlayspeed"); } set { this.Set("CanChangePlayspeed", value); } }
        public bool CanCreateNewMacro { get { return this.Get<bool>("CanCreateNewMacro"); } set { this.Set("CanCreateNewMacro", value); } }
        public bool CanCreateNewFolder { get { return this.Get<bool>("CanCreateNewFolder"); } set { this.Set("CanCreateNewFolder", value); } }
        public bool CanSetGesture { get { return this.Get<bool>("CanSetGesture"); } set { this.Set("CanSetGesture", value); } }
        public bool CanSetSecondaryGesture { get { return this.Get<bool>("CanSetSecondaryGesture"); } set { this.Set("CanSetSecondaryGesture", value); } }
        public bool CanSetAlternateGesture { get { return this.Get<bool>("CanSetAlternateGesture"); } set { this.Set("CanSetAlternateGesture", value); } }
        public bool CanSetSecondAlternateGesture { get { return this.Get<bool>("CanSetSecondAlternateGesture"); } set { this.Set("CanSetSecondAlternateGesture", value); } }
        public bool IsRecordingPrimaryGesture { get { return this.Get<bool>("IsRecordingPrimaryGesture"); } set { this.Set("IsRecordingPrimaryGesture", value); } }
        public bool IsRecordingSecondaryGesture { get { return this.Get<bool>("IsRecordingSecondaryGesture"); } set { this.Set("IsRecordingSecondaryGesture", value); } }
        public bool IsRecordingAlternateGesture { get { return this.Get<bool>("IsRecordingAlternateGesture"); } set { this.Set("IsRecordingAlternateGesture", value); } }
        public bool IsRecordingSecondAlternateGesture { get { return this.Get<bool>("IsRecordingSecondAlternateGesture"); } set { this.Set("IsRecordingSecondAlternateGesture", value); } }
        public bool IsPrimaryConflicted { get { return this.Get<bool>("IsPrimaryConflicted"); } set { this.Set("IsPrimaryConflicted", value); } }
        public bool IsSecondaryConflicted { get { return this.Get<bool>("IsSecondaryConflicted"); } set { this.Set("IsSecondaryConflicted", value); } }
        public bool IsAlternateConflicted { get { return this.Get<bool>("IsAlternateConflicted"); } set { this.Set("IsAlternateConflicted", value); } }
        public bool IsSecondAlternateConflicted { get { return this.Get<bool>("IsSecondAlternateConflicted"); } set { this.Set("IsSecondAlternateConflicted", value); } }
        public bool HasPrimaryLearnError { get { return this.Get<bool>("HasPrimaryLearnError"); } set { this.Set("HasPrimaryLearnError", value); } }
        public bool HasSecondaryLearnError { get { return this.Get<bool>("HasSecondaryLearnError"); } set { this.Set("HasSecondaryLearnError", value); } }
        public bool HasAlternateLearnError { get { return this.Get<bool>("HasAlternateLearnError"); } set { this.Set("HasAlternateLearnError", value); } }
        public bool HasSecondAlternateLearnError { get { return this.Get<bool>("HasSecondAlternateLearnError"); } set { this.Set("HasSecondAlternateLearnError", value); } }
        public string Playspeed { get { return this.Get<string>("Playspeed"); } set { this.Set("Playspeed", value); } }
        public string GestureText { get { return this.Get<string>("GestureText"); } set { this.Set("GestureText", value); } }
        public string SecondaryGestureText { get { return this.Get<string>("SecondaryGestureText"); } set { this.Set("SecondaryGestureText", value); } }
        public string AlternateGestureText { get { return this.Get<string>("AlternateGestureText"); } set { this.Set("AlternateGestureText", value); } }
        public string SecondAlternateGestureText { get { return this.Get<string>("SecondAlternateGestureText"); } set { this.Set("SecondAlternateGestureText", value); } }
        public GestureType GestureType { get { return this.Get<GestureType>("GestureType"); } set { this.Set("GestureType", value); } }
        public GestureType SecondaryGestureType { get { return this.Get<GestureType>("SecondaryGestureType"); } set { this.Set("SecondaryGestureType", value); } }
        public GestureType AlternateGestureType { get { return this.Get<GestureType>("AlternateGestureType"); } set { this.Set("AlternateGestureType", value); } }
        public GestureType SecondAlternateGestureType { get { return this.Get<GestureType>("SecondAlternateGestureType"); } set { this.Set("SecondAlternateGestureType", value); } }

        /// <summary>
        /// Every button off and every gesture text cleared; the hit-test state is kept.
        /// </summary>
        public void Reset()
        {
            this.IsPlaying = false;
            this.IsPaused = false;
            this.IsStopped = false;
            this.IsLooped = false;
            this.IsRecording = false;
            this.CanPlay = false;
            this.CanStop = false;
            this.CanRecord = false;
            this.CanLoop = false;
            this.CanEdit = false;
            this.CanPaste = false;
            this.CanChangePlayspeed = false;
            this.CanCreateNewMacro = false;
            this.CanCreateNewFolder = false;
            this.CanSetGesture = false;
            this.CanSetSecondaryGesture = false;
            this.CanSetAlternateGesture = false;
            this.CanSetSecondAlternateGesture = false;
            this.IsRecordingPrimaryGesture = false;
            this.IsRecordingSecondaryGesture = false;
            this.IsRecordingAlternateGesture = false;
            this.IsRecordingSecondAlternateGesture = false;
            this.IsPrimaryConflicted = false;
            this.IsSecondaryConflicted = false;
            this.IsAlternateConflicted = false;
            this.IsSecondAlternateConflicted = false;
            this.HasPrimaryLearnError = false;
            this.HasSecondaryLearnError = false;
            this.HasAlternateLearnError = false;
            this.HasSecondAlternateLearnError = false;
            this.Playspeed = string.Empty;
            this.GestureText = string.Empty;
            this.SecondaryGestureText = string.Empty;
            this.AlternateGestureText = string.Empty;
            this.SecondAlternateGestureText = string.Empty;
            this.GestureType = GestureType.None;
            this.SecondaryGestureType = GestureType.None;
            this.AlternateGestureType = GestureType.None;
            this.SecondAlternateGestureType = GestureType.None;
        }

        private T Get<T>(string name)
        {
            lock (this.SyncObject)
            {
                object value;
                return this.Values.TryGetValue(name, out value) ? (T)value : default(T);
            }
        }

        /// <summary>
        /// Stores the value and notifies when it changed (or ForceNotification is set).
        /// </summary>
        private bool Set<T>(string name, T value)
        {
            bool changed;
            lock (this.SyncObject)
            {
                object original;
                changed = !this.Values.TryGetValue(name, out original) || !Equals(original, value);
                this.Values[name] = value;
            }

            if (this.ForceNotification || changed)
            {
                this.NotifyPropertyChanged(name);
            }
            return changed;
        }
    }
}
