using System;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// The live set layer of a switcher: the loaded set (Info), the view it shows (zoom and pan),
    /// its T-bar and transition speed, and whether it is active and delegated.
    /// </summary>
    public class LiveSetModel : FrameworkElement, IShortcutProvider, IPreviewModeSupport
    {
        public static readonly DependencyProperty IsDelegatedProperty = DependencyProperty.Register("IsDelegated", typeof(bool), typeof(LiveSetModel), new PropertyMetadata(DP_Changed));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(LiveSetModel), new PropertyMetadata(DP_Changed));
        public static readonly DependencyProperty TransitionPositionProperty = DependencyProperty.Register("TransitionPosition", typeof(double), typeof(LiveSetModel), new PropertyMetadata(DP_Changed));
        public static readonly DependencyProperty TransitionSpeedProperty = DependencyProperty.Register("TransitionSpeed", typeof(double), typeof(LiveSetModel), new PropertyMetadata(1.0, DP_TransitionSpeedChanged));

        private LiveSetConfig _info;

        public LiveSetModel(IShortcutProvider parentShortcutProvider)
        {
            ParentShortcutsProvider = parentShortcutProvider;
        }

        public event EventHandler Changed;

        public event EventHandler InfoChanged;

        public event EventHandler<LiveSetPresetChangedEventArgs> PresetChanged;

        public event EventHandler<TBarSpeedChangedEventArgs> TBarSpeedChanged;

        public event EventHandler<DelegatedEventArgs> DelegateRequested;

        public bool IsDelegated
        {
            get { return (bool)GetValue(IsDelegatedProperty); }
            set { SetValue(IsDelegatedProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public double TransitionPosition
        {
            get { return (double)GetValue(TransitionPositionProperty); }
            set { SetValue(TransitionPositionProperty, value); }
        }

        /// <summary>Seconds for a move between two views; 0 cuts.</summary>
        public double TransitionSpeed
        {
            get { return (double)GetValue(TransitionSpeedProperty); }
            set { SetValue(TransitionSpeedProperty, value); }
        }

        public bool PreviewMode { get; set; }

        /// <summary>The loaded live set, or null when none is.</summary>
        public LiveSetConfig Info
        {
            get { return _info; }
            private set
            {
                _info = value;
                InfoChanged?.Invoke(this, EventArgs.Empty);
                OnChanged();
            }
        }

        /// <summary>The view the engine last reported: zoom and pan.</summary>
        public double Scale { get; private set; }

        public Point Offset { get; private set; }

        public void Load(string filename)
        {
            Load(filename, LiveSetConfig.DefaultSourcesCount);
        }

        private void Load(string filename, int sourcesCount)
        {
            Info = File.Exists(filename) ? new LiveSetConfig(filename, sourcesCount) : null;
        }

        /// <summary>
        /// The engine reports the set loaded: the view goes to the last position, animated or at once.
        /// </summary>
        public void LivesetLoaded(bool animationOn)
        {
            MoveTo(Scale, Offset, !animationOn);
        }

        /// <summary>Asks for a move to a view; the switcher sends it to the engine.</summary>
        public void MoveTo(double scale, Point offset, bool isTracking)
        {
            PresetChanged?.Invoke(this, new LiveSetPresetChangedEventArgs(scale, offset, isTracking));
        }

        public void SetPreview(double scale, double offsetX, double offsetY)
        {
            Scale = scale;
            Offset = new Point(offsetX, offsetY);
            OnChanged();
        }

        public void Delegate(DelegateAction action)
        {
            DelegateRequested?.Invoke(this, new DelegatedEventArgs(action));
        }

        public XElement SaveState()
        {
            return new XElement("liveset",
                new XAttribute("effect_path", Info != null ? Info.FilePath : String.Empty),
                new XAttribute("SourcesCount", Info != null ? Info.SourcesCount : LiveSetConfig.DefaultSourcesCount),
                new XAttribute("speed", TransitionSpeed),
                new XAttribute("scale", Scale),
                new XAttribute("offset_x", Offset.X),
                new XAttribute("offset_y", Offset.Y));
        }

        /// <summary>
        /// A missing element resets the layer. Missing attributes keep their defaults; a bad number
        /// throws, which callers answer with Reset.
        /// </summary>
        public void LoadState(XElement state, bool applyingCompositions)
        {
            if (state == null)
            {
                Reset();
                return;
            }
            TransitionSpeed = (double?)state.Attribute("speed") ?? 1.0;
            SetPreview((double?)state.Attribute("scale") ?? 0.0, (double?)state.Attribute("offset_x") ?? 0.0, (double?)state.Attribute("offset_y") ?? 0.0);
            Load((string)state.Attribute("effect_path") ?? String.Empty, (int?)state.Attribute("SourcesCount") ?? LiveSetConfig.DefaultSourcesCount);
            if (applyingCompositions && Info != null)
                MoveTo(Scale, Offset, false);
        }

        public void Reset()
        {
            TransitionPosition = 0;
            SetPreview(0, 0, 0);
            Info = null;
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private static void DP_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LiveSetModel)d).OnChanged();
        }

        private static void DP_TransitionSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSetModel model = (LiveSetModel)d;
            double speed = (double)e.NewValue;
            model.TBarSpeedChanged?.Invoke(model, new TBarSpeedChangedEventArgs(false, speed, speed, speed));
            model.OnChanged();
        }

        #region IShortcutProvider

        public IShortcutsService ShortcutsService { get; set; }

        public IShortcutProvider ParentShortcutsProvider { get; set; }

        public string ShortcutPrefix
        {
            get { return "liveset"; }
            set { }
        }

        public IShortcutProvider[] ShortcutProviderChildren
        {
            get { return new IShortcutProvider[0]; }
        }

        public ICommand[] Commands
        {
            get { return new ICommand[0]; }
        }

        public void ShortcutsRegisterBegin()
        {
        }

        public void ShortcutsRegisterEnd()
        {
        }

        #endregion
    }
}
