using System;
using System.ComponentModel;
using System.Windows.Media;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls.PresetDock;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The options of one switcher row (A..D): its colour group, positioning and the data its options
    /// panel binds to. RowIndex is 0-based.
    /// </summary>
    public class RowOptionsModel : INotifyPropertyChanged, IShortcutProvider
    {
        private readonly RowPositioning _positioning;
        private int _selectedColorIndex = -1;
        private bool _isActive;
        private bool _isPositioning;
        private Brush _groupColor;

        /// <summary>Raised when a row's colour group is detached (set back to none).</summary>
        public static event EventHandler ColorGroupDetachAllChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler PositioningStarted
        {
            add { _positioning.PositioningStarted += value; }
            remove { _positioning.PositioningStarted -= value; }
        }

        public RowOptionsModel(int rowIndex)
        {
            RowIndex = rowIndex;
            _positioning = new RowPositioning(this);
            ShortcutPrefix = ((char)('a' + rowIndex)).ToString();
            TheOptionsModel = new RowOptionsDataModel();
        }

        public int RowIndex { get; }

        /// <summary>The keyer layer the row feeds: rows A and B share layer 0, C and D layer 1.</summary>
        public int DSKIndex => RowIndex / 2;

        public ISwitcherViewModel TheSwitcherViewModel { get; set; }

        /// <summary>A shortcut provider child of its pane (prefix a..d); the row's own shortcuts (e.g. main_a_select_color_group)
        /// are attached by the pane's view model, so it registers only its positioning's commands (e.g. v1_a_position_x_delta_value).</summary>
        public IShortcutsService ShortcutsService { get; set; }

        public IShortcutProvider ParentShortcutsProvider { get; set; }

        public string ShortcutPrefix { get; set; }

        public IShortcutProvider[] ShortcutProviderChildren => new IShortcutProvider[0];

        public ICommand[] Commands => _positioning.GetCommands();

        public void ShortcutsRegisterBegin() { }

        public void ShortcutsRegisterEnd() { }

        public RowOptionsDataModel TheOptionsModel { get; }

        public IPositioning Positioning => _positioning;

        public bool PreviewMode { get; set; }

        public int SelectedColorIndex
        {
            get { return _selectedColorIndex; }
            private set { _selectedColorIndex = value; OnPropertyChanged(nameof(SelectedColorIndex)); }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged(nameof(IsActive)); }
        }

        public bool IsPositioning
        {
            get { return _isPositioning; }
            set { _isPositioning = value; OnPropertyChanged(nameof(IsPositioning)); }
        }

        /// <summary>The colour of the selected group, shown on the row's buttons; null with no group.</summary>
        public Brush GroupColor
        {
            get { return _groupColor; }
            set { _groupColor = value; OnPropertyChanged(nameof(GroupColor)); }
        }

        /// <summary>Selects colour group iColorIndex for the row; -1 detaches it.</summary>
        public void SelectColorGroup(int iColorIndex)
        {
            bool detached = iColorIndex < 0 && SelectedColorIndex >= 0;
            SelectedColorIndex = iColorIndex;
            IsActive = iColorIndex >= 0;
            if (detached)
            {
                ColorGroupDetachAllChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Shows the row's new source on its shortcut state without triggering the shortcut.</summary>
        public void SendNotificationOfSilentRowChanged(string rowNamedInput, object columnId)
        {
            Shortcuts.Shortcuts.GetShortcuts().SetState(rowNamedInput, columnId);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private class RowPositioning : PositioningHandler
        {
            public RowPositioning(RowOptionsModel model) : base(model) { }

            protected override void UpdateIndicator(bool on) => ((RowOptionsModel)View).IsPositioning = on;
        }
    }

    /// <summary>What a row's options panel binds to: the comp presets, the FX/MIX toggler and its bank.</summary>
    public class RowOptionsDataModel
    {
        public MemPresetDockModel CompMemPresetModel { get; set; }

        public EffectMixTogglerModel FXMIXModel { get; set; }

        public Shortcuts.Shortcuts ShortCuts { get; set; }

        public int BankNumber { get; set; }
    }
}
