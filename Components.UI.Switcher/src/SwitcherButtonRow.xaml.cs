/*
 * A WPF row of switcher buttons that stores its row and selection properties on an assigned view
 * model, not in the control, so ViewModelSwitcherRow must be set before any of them is read or
 * written. The buttons are found when asked for, among the SwitcherButton children of
 * SwitcherBtnGrid. The selected button is the first checked one in grid order, and virtual-input
 * buttons can be collapsed when re-entrancy is off.
 */
using FrameWork.Versions.CLR;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.Switcher
{
	public partial class SwitcherButtonRow : UserControl, IUISwitcherRow, IViewModelSwitcherRow, IViewSwitcherRow
	{
		/// <summary>
		/// Frame-buffer count: 3 when the product type is HCL100 and 1 for every other product,
		/// computed once when the type is initialised.
		/// </summary>
		public static readonly int TotalNumOfFrmBfrs = Access.ProductType() != FrameWork.Versions.Base.CLR.ProductType.HCL100 ? 1 : 3;

		/// <summary>
		/// Backs GroupColor so the brush can be bound or styled from XAML; it is registered without
		/// metadata, so it has no default value and no change callback.
		/// </summary>
		public static readonly DependencyProperty GroupColorProperty = DependencyProperty.Register("GroupColor", typeof(Brush), typeof(SwitcherButtonRow));

		private bool m_Loaded;

		/// <summary>
		/// Pass-through to the view model, like the properties below; reading or writing throws
		/// while ViewModelSwitcherRow is still null.
		/// </summary>
		public string RowNamedInput
		{
			get
			{
				return ViewModelSwitcherRow.RowNamedInput;
			}
			set
			{
				ViewModelSwitcherRow.RowNamedInput = value;
			}
		}

		public string RowInput
		{
			get
			{
				return ViewModelSwitcherRow.RowInput;
			}
			set
			{
				ViewModelSwitcherRow.RowInput = value;
			}
		}

		public int RowIndex
		{
			get
			{
				return ViewModelSwitcherRow.RowIndex;
			}
			set
			{
				ViewModelSwitcherRow.RowIndex = value;
			}
		}

		public string SelectedNameInput
		{
			get
			{
				return ViewModelSwitcherRow.SelectedNameInput;
			}
			set
			{
				ViewModelSwitcherRow.SelectedNameInput = value;
			}
		}

		public int? SelectedInput
		{
			get
			{
				return ViewModelSwitcherRow.SelectedInput;
			}
			set
			{
				ViewModelSwitcherRow.SelectedInput = value;
			}
		}

		public Brush GroupColor
		{
			get
			{
				return (Brush)GetValue(GroupColorProperty);
			}
			set
			{
				SetValue(GroupColorProperty, value);
			}
		}

		public int CurrentFrmBfrIndex { get; set; }

		public string CurrentFrmBfrName { get; set; }

		private System.Collections.Generic.List<SwitcherButton> switButtonList = new System.Collections.Generic.List<SwitcherButton>();

		public IViewModelSwitcherRow ViewModelSwitcherRow { get; set; }

		public IColorInputSource ColorInputSource
		{
			get
			{
				return ViewModelSwitcherRow.ColorInputSource;
			}
			set
			{
				ViewModelSwitcherRow.ColorInputSource = value;
			}
		}

		public SwitcherButtonRow()
		{
			InitializeComponent();

			var productType = Access.ProductType();
		}

		/// <summary>
		/// Clears the colour source on the view model only; the view model itself stays assigned.
		/// </summary>
		public void Detach()
		{
			ViewModelSwitcherRow.ColorInputSource = null;
		}

		/// <summary>
		/// WPF can raise Loaded again when the control is re-attached to the visual tree; only the
		/// first call sets m_Loaded.
		/// </summary>
		private void The8000RowItself_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_Loaded)
			{
				return;
			}

			m_Loaded = true;
		}



		/// <summary>
		/// Returns a new list on every call, empty when the grid holds no SwitcherButton; children
		/// of other types are skipped.
		/// </summary>
		public System.Collections.Generic.List<SwitcherButton> GetSwitcherButtons()
		{
			if (SwitcherBtnGrid.Children == null || SwitcherBtnGrid.Children.OfType<SwitcherButton>() == null || SwitcherBtnGrid.Children.OfType<SwitcherButton>().Count() == 0)
			{
				return new System.Collections.Generic.List<SwitcherButton>();
			}
			else
			{
				return SwitcherBtnGrid.Children.OfType<SwitcherButton>().ToList();
			}
		}

		/// <summary>
		/// Returns the first button in grid order whose IsChecked is true, or null when none is
		/// checked.
		/// </summary>
		public SwitcherButton GetSelectedSwitcherButton()
		{
			SwitcherButton retButton = null;

			foreach (var switcherButton in GetSwitcherButtons())
			{
				if (switcherButton.IsChecked.Value)
				{
					retButton = switcherButton;
					break;
				}
			}

			return retButton;
		}

		/// <summary>
		/// Collapses every VirtualInput button when re-entrancy is disabled, and otherwise leaves
		/// visibility alone, so buttons hidden by an earlier call are not shown again.
		/// </summary>
		public void CheckReEntrency()
		{
			if (!Entities.Versioning.ReEntrancy_Enabled)
			{
				GetSwitcherButtons().ForEach(sb =>
				{
					if (sb.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.VirtualInput)
					{
						sb.Visibility = Visibility.Collapsed;
					}
				});
			}
		}

		public bool IsInFXViewMode { get; set; }
	}
}
