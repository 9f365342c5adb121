using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The positioning of one keyer or row: every change raises PropertyChanged and Changed (with
    /// its kind), which the owner turns into switcher messages. The owner (View) shows an indicator
    /// while positioning is open.
    /// </summary>
    public abstract class PositioningHandler : IPositioning
    {
        public const int DEFAULT_ZINDEX = 0;
        public const int MAX_ZINDEX = 100;
        private const int NUM_BORDER_PRESETS = 3;

        private PointF _position;
        private Scale _scale = new Scale();
        private Rotation _rotation = new Rotation();
        private Crop _crop = new Crop();
        private bool _keepAspectRatio = true, _isPositioningEnabled, _isCropEnabled, _isApplyToCompsEnabled, _isTrackingEnabled, _isLockedToVirtualSet, _isBorderEnabled, _isPositioningStarted;
        private int _zIndex = DEFAULT_ZINDEX, _trackingSource = -1, _borderIndex;
        private double _parallex;

        protected PositioningHandler(object view)
        {
            View = view;
            BorderPresets = Enumerable.Range(0, NUM_BORDER_PRESETS).Select(i => new BorderPreset()).ToArray();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<PositioningChangedEventArgs> Changed;
        public event EventHandler PositioningStarted;
        public event EventHandler PositioningEnded;

        public object View { get; }

        public virtual bool SupportsZIndex => true;

        public virtual bool SupportsAugmentedReality => false;

        protected abstract void UpdateIndicator(bool on);

        public PointF Position { get => _position; set => Set(ref _position, value, PositioningChangeType.Position, nameof(Position), nameof(PositionX), nameof(PositionY)); }
        public Scale Scale { get => _scale; set => Set(ref _scale, value, PositioningChangeType.Scale, nameof(Scale), nameof(ScaleH), nameof(ScaleV)); }
        public Rotation Rotation { get => _rotation; set => Set(ref _rotation, value, PositioningChangeType.Rotation, nameof(Rotation), nameof(RotationX), nameof(RotationY), nameof(RotationZ)); }
        public Crop Crop { get => _crop; set => Set(ref _crop, value, PositioningChangeType.Crop, nameof(Crop), nameof(CropLeft), nameof(CropTop), nameof(CropRight), nameof(CropBottom), nameof(CropFeather)); }

        public double PositionX { get => _position.X; set => Position = new PointF((float)value, _position.Y); }
        public double PositionY { get => _position.Y; set => Position = new PointF(_position.X, (float)value); }
        public double ScaleH { get => _scale.Horizontoal; set => Scale = new Scale { Horizontoal = value, Vertical = KeepAspectRatio ? value : _scale.Vertical }; }
        public double ScaleV { get => _scale.Vertical; set => Scale = new Scale { Horizontoal = KeepAspectRatio ? value : _scale.Horizontoal, Vertical = value }; }
        public double RotationX { get => _rotation.X; set => Rotation = new Rotation { X = value, Y = _rotation.Y, Z = _rotation.Z }; }
        public double RotationY { get => _rotation.Y; set => Rotation = new Rotation { X = _rotation.X, Y = value, Z = _rotation.Z }; }
        public double RotationZ { get => _rotation.Z; set => Rotation = new Rotation { X = _rotation.X, Y = _rotation.Y, Z = value }; }
        public double CropLeft { get => _crop.Left; set => Crop = new Crop { Left = value, Top = _crop.Top, Right = _crop.Right, Bottom = _crop.Bottom, Feather = _crop.Feather }; }
        public double CropTop { get => _crop.Top; set => Crop = new Crop { Left = _crop.Left, Top = value, Right = _crop.Right, Bottom = _crop.Bottom, Feather = _crop.Feather }; }
        public double CropRight { get => _crop.Right; set => Crop = new Crop { Left = _crop.Left, Top = _crop.Top, Right = value, Bottom = _crop.Bottom, Feather = _crop.Feather }; }
        public double CropBottom { get => _crop.Bottom; set => Crop = new Crop { Left = _crop.Left, Top = _crop.Top, Right = _crop.Right, Bottom = value, Feather = _crop.Feather }; }
        public double CropFeather { get => _crop.Feather; set => Crop = new Crop { Left = _crop.Left, Top = _crop.Top, Right = _crop.Right, Bottom = _crop.Bottom, Feather = value }; }

        public bool KeepAspectRatio { get => _keepAspectRatio; set => Set(ref _keepAspectRatio, value, null, nameof(KeepAspectRatio)); }
        public bool IsPositioningEnabled { get => _isPositioningEnabled; set => Set(ref _isPositioningEnabled, value, PositioningChangeType.Position, nameof(IsPositioningEnabled), nameof(IsPositionAndCropEnabled)); }
        public bool IsCropEnabled { get => _isCropEnabled; set => Set(ref _isCropEnabled, value, PositioningChangeType.Crop, nameof(IsCropEnabled), nameof(IsPositionAndCropEnabled)); }

        public bool IsPositionAndCropEnabled
        {
            get => _isPositioningEnabled || _isCropEnabled;
            set
            {
                IsPositioningEnabled = value;
                IsCropEnabled = value;
            }
        }

        public bool IsApplyToCompsEnabled { get => _isApplyToCompsEnabled; set => Set(ref _isApplyToCompsEnabled, value, PositioningChangeType.ApplyToComps, nameof(IsApplyToCompsEnabled)); }

        /// <summary>The layer priority; a handler whose owner has no layers keeps the default.</summary>
        public int ZIndex { get => _zIndex; set => Set(ref _zIndex, SupportsZIndex ? value : DEFAULT_ZINDEX, PositioningChangeType.ZIndex, nameof(ZIndex)); }

        public bool IsTrackingEnabled { get => _isTrackingEnabled; set => Set(ref _isTrackingEnabled, value, PositioningChangeType.IsTrackingEnabled, nameof(IsTrackingEnabled)); }
        public int TrackingSource { get => _trackingSource; set => Set(ref _trackingSource, value, PositioningChangeType.TrackingSource, nameof(TrackingSource)); }
        public bool IsLockedToVirtualSet { get => _isLockedToVirtualSet; set => Set(ref _isLockedToVirtualSet, value, PositioningChangeType.LockedToVirtualSet, nameof(IsLockedToVirtualSet)); }
        public double Parallex { get => _parallex; set => Set(ref _parallex, value, PositioningChangeType.Parallex, nameof(Parallex)); }
        public bool IsBorderEnabled { get => _isBorderEnabled; set => Set(ref _isBorderEnabled, value, PositioningChangeType.Border, nameof(IsBorderEnabled), nameof(BorderPath)); }

        public int BorderIndex
        {
            get => _borderIndex;
            set
            {
                if (Set(ref _borderIndex, value, PositioningChangeType.Border, nameof(BorderIndex), nameof(BorderPath)))
                {
                    for (int i = 0; i < BorderPresets.Length; i++)
                        BorderPresets[i].IsSelected = i == value;
                }
            }
        }

        public BorderPreset[] BorderPresets { get; }

        public string BorderPath => _borderIndex >= 0 && _borderIndex < BorderPresets.Length ? BorderPresets[_borderIndex].Filename : null;

        /// <summary>
        /// Open while the user positions the layer: the owner shows its indicator. PositioningStarted
        /// and PositioningEnded come from the owner (View), as the panel's handlers expect.
        /// </summary>
        public bool IsPositioningStarted
        {
            get => _isPositioningStarted;
            set
            {
                if (_isPositioningStarted == value) return;
                _isPositioningStarted = value;
                UpdateIndicator(value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPositioningStarted)));
                (value ? PositioningStarted : PositioningEnded)?.Invoke(View, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The layer's positioning button: opens positioning (the owner shows its indicator) or
        /// closes it again.
        /// </summary>
        public void ShowEditor(ColumnList columnList, int columnNumber, System.Windows.FrameworkElement placementTarget, Action<System.Windows.Data.BindingBase> bindIndicator,
                               System.Windows.Data.ObjectDataProvider columnListSource, bool isME)
        {
            IsPositioningStarted = !IsPositioningStarted;
        }

        /// <summary>Back to full frame: no offset, scale 1, no rotation, no crop.</summary>
        public void ResetPositionAndCropData()
        {
            Position = PointF.Empty;
            Scale = new Scale();
            Rotation = new Rotation();
            Crop = new Crop();
        }

        /// <summary>The shortcuts of positioning: switch it on or off, and reset it; the surfaces' joystick
        /// deltas (added to the member) and the resets of position, scale, rotation and crop.</summary>
        public Command[] GetCommands()
        {
            IShortcutProvider provider = View as IShortcutProvider;
            Func<ICommandState, double> delta = state => Convert.ToDouble(state?.Value, System.Globalization.CultureInfo.InvariantCulture);
            return new[]
            {
                new Command(provider, "positioning", state => IsPositionAndCropEnabled = state?.Value is bool on ? on : !IsPositionAndCropEnabled),
                new Command(provider, "positioning_enable", state => IsPositioningEnabled = state?.Value is bool on ? on : !IsPositioningEnabled),
                new Command(provider, "positioning_reset", state => ResetPositionAndCropData()),
                new Command(provider, "position_x_delta_value", state => PositionX += delta(state)),
                new Command(provider, "position_y_delta_value", state => PositionY += delta(state)),
                new Command(provider, "scale_delta_value", state => Scale = new Scale { Horizontoal = _scale.Horizontoal + delta(state), Vertical = _scale.Vertical + delta(state) }),
                new Command(provider, "scale_x_delta_value", state => ScaleH += delta(state)),
                new Command(provider, "scale_y_delta_value", state => ScaleV += delta(state)),
                new Command(provider, "rotation_x_delta_value", state => RotationX += delta(state)),
                new Command(provider, "rotation_y_delta_value", state => RotationY += delta(state)),
                new Command(provider, "rotation_z_delta_value", state => RotationZ += delta(state)),
                new Command(provider, "left_delta_value", state => CropLeft += delta(state)),
                new Command(provider, "right_delta_value", state => CropRight += delta(state)),
                new Command(provider, "up_delta_value", state => CropTop += delta(state)),
                new Command(provider, "down_delta_value", state => CropBottom += delta(state)),
                new Command(provider, "all_delta_value", state => Crop = new Crop { Left = _crop.Left + delta(state), Top = _crop.Top + delta(state), Right = _crop.Right + delta(state), Bottom = _crop.Bottom + delta(state), Feather = _crop.Feather }),
                new Command(provider, "position_reset", state => Position = PointF.Empty),
                new Command(provider, "scale_reset", state => Scale = new Scale()),
                new Command(provider, "rotation_reset", state => Rotation = new Rotation()),
                new Command(provider, "crop_reset", state => Crop = new Crop())
            };
        }

        /// <summary>Set while a whole state is loaded, so the owner leaves its preview as loaded.</summary>
        public bool SkipKeepPreview { get; set; }

        private int _suppressCount;
        private PositioningChangeType? _suppressed;

        /// <summary>Holds back Changed until ApplyChanges/ResumeChanges, which raise the held-back kinds once.</summary>
        public void SuppressChanges() => _suppressCount++;

        public void ResumeChanges() => ApplyChanges();

        public void ApplyChanges()
        {
            if (_suppressCount > 0)
                _suppressCount--;
            if (_suppressCount == 0 && _suppressed.HasValue)
            {
                var change = _suppressed.Value;
                _suppressed = null;
                OnChange(change);
            }
        }

        public void OnChange(PositioningChangeType change)
        {
            if (_suppressCount > 0)
                _suppressed = _suppressed.HasValue ? _suppressed.Value | change : change;
            else
                Changed?.Invoke(this, new PositioningChangedEventArgs(View, change, this));
        }

        private bool Set<T>(ref T field, T value, PositioningChangeType? change, params string[] names)
        {
            if (Equals(field, value)) return false;
            field = value;
            foreach (string name in names)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            if (change.HasValue)
                OnChange(change.Value);
            return true;
        }
    }
}
