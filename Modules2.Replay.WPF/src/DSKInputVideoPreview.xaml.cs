/*
 * Preview window that looks up its named parts and gear animations from its XAML during
 * construction and exposes them through the base class's overridable properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;



namespace Modules2.Replay.WPF
{
	/// <summary>
	/// Interaction logic for DSKInputVideoPreview.xaml
	/// </summary>
	public partial class DSKInputVideoPreview : PreviewWindow
	{
#region Member Variables
		private FrameworkElement m_PreviewArea;
		private	FrameworkElement m_HudArea;
    	private ToggleButton m_ConfigurationButton;
    	private Storyboard	 m_MouseEnterStoryboard;
    	private Storyboard	 m_MouseLeaveStoryboard;
#endregion //Member Variables

#region Constructors and Finalizer
		public DSKInputVideoPreview() : base()
		{
			InitializeComponent();

			//	Controls
			//
			m_PreviewArea			= FindName("PreviewGrid") as FrameworkElement;
			// PreviewArea falls back to the control itself when no PreviewGrid exists, so it is
			// never null; the other parts stay null if their name or resource is missing.
			if (m_PreviewArea == null)
				m_PreviewArea		= this;
			
			m_HudArea				= FindName("HudGrid") as FrameworkElement;
			m_ConfigurationButton   = FindName("ConfigGearToggleButton") as ToggleButton;
			m_MouseEnterStoryboard	= TryFindResource("MouseEnter_Gear") as Storyboard;
			m_MouseLeaveStoryboard	= TryFindResource("MouseExit_Gear") as Storyboard;
			// Runs after every lookup, so any of the overridden properties read during this call
			// already return the found parts.
			SetSubControlEvents();			
		}
		
#endregion //Constructors and Finalizer

#region Properties
		public override ToggleButton ConfigurationButton
		{
			get { return m_ConfigurationButton; }
		}

		public override Storyboard MouseEnterStoryboard
		{
			get { return m_MouseEnterStoryboard; }
		}

		public override Storyboard MouseLeaveStoryboard
		{
			get { return m_MouseLeaveStoryboard; }
		}

		public override FrameworkElement HudArea
		{
			get { return m_HudArea; }			
		}

		public override FrameworkElement PreviewArea
		{
			get { return m_PreviewArea; }
		}
#endregion //Properties
	}
}
