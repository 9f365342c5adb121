using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Components.UI.Switcher
{
    /// <summary>
    /// What every switcher panel holds: its view model (bound once the M/E models exist), the
    /// shortcut hub, its source row controls, whether it is the main M/E, and its bank selectors.
    /// </summary>
    public class BaseSwitcherPaneView : UserControl
    {
        protected SwitcherViewModel m_ViewModel;

        protected readonly Shortcuts.Shortcuts m_ShortCuts = Shortcuts.Shortcuts.GetShortcuts();

        /// <summary>The source rows (A-D) in order.</summary>
        protected readonly List<SwitcherButtonRow> m_RowControls = new List<SwitcherButtonRow>();

        public bool IsMain { get; protected set; }

        /// <summary>The shortcut prefix of the bound M/E (its layer prefix); null before binding.</summary>
        public string SwitcherName => m_ViewModel?.SwitcherName.ToString();

        public bool HasCrosspoints { get; protected set; }

        /// <summary>How many source rows the current LiveSet uses.</summary>
        public int SourcesCount { get; protected set; }

        public ToggleButton Bank1 { get; protected set; }

        public ToggleButton Bank2 { get; protected set; }

        public ToggleButton Bank3 { get; protected set; }

        /// <summary>The column list the panel's buttons show.</summary>
        protected readonly ColumnList m_ColumnList = Switcher.TheColumnList;

        /// <summary>How many source rows the panel shows.</summary>
        protected int m_NumRows;

        protected Grid _zoom_Grid, _take_Grid;
        protected ButtonBase _take;
        protected ToggleButton _transition;
        protected SwitcherButtonRow _uniRowA, _uniRowB, _uniRowC, _uniRowD;
        protected Grid _uniRowAsub, _uniRowBsub, _uniRowCsub, _uniRowDsub;
        protected RowOptions_Control _rowOptions1, _rowOptions2, _rowOptions3, _rowOptions4;
        protected CompactDSK _dSK1_Control, _dSK2_Control, _dSK3_Control, _dSK4_Control;

        /// <summary>
        /// Binds the panel to its M/E and takes its controls: the T-bar, the take and transition
        /// buttons, the four button rows with their indicator rows, the row options and the four
        /// keyers. The rows become m_RowControls in A-D order.
        /// </summary>
        protected void SetupAbstractBase(SwitcherViewModel viewModel, FrameworkElement tBar, Grid zoomGrid, Grid takeGrid, ButtonBase take, ToggleButton transition,
            SwitcherButtonRow rowA, SwitcherButtonRow rowB, SwitcherButtonRow rowC, SwitcherButtonRow rowD,
            Grid rowAsub, Grid rowBsub, Grid rowCsub, Grid rowDsub,
            RowOptions_Control rowOptions1, RowOptions_Control rowOptions2, RowOptions_Control rowOptions3, RowOptions_Control rowOptions4,
            CompactDSK dsk1, CompactDSK dsk2, CompactDSK dsk3, CompactDSK dsk4)
        {
            m_ViewModel = viewModel;
            _zoom_Grid = zoomGrid;
            _take_Grid = takeGrid;
            _take = take;
            _transition = transition;
            _uniRowA = rowA; _uniRowB = rowB; _uniRowC = rowC; _uniRowD = rowD;
            _uniRowAsub = rowAsub; _uniRowBsub = rowBsub; _uniRowCsub = rowCsub; _uniRowDsub = rowDsub;
            _rowOptions1 = rowOptions1; _rowOptions2 = rowOptions2; _rowOptions3 = rowOptions3; _rowOptions4 = rowOptions4;
            _dSK1_Control = dsk1; _dSK2_Control = dsk2; _dSK3_Control = dsk3; _dSK4_Control = dsk4;
            m_RowControls.Clear();
            m_RowControls.AddRange(new[] { rowA, rowB, rowC, rowD });
        }
    }

    /// <summary>The element that holds the mouse for a T-bar drag, shared by the panels.</summary>
    internal static class MouseCaptureHandler
    {
        private static FrameworkElement _captured;

        internal static FrameworkElement GetCapturedElement() => _captured;

        internal static void SetCapturedElement(FrameworkElement element) => _captured = element;
    }
}
