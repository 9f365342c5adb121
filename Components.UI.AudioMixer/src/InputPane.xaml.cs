namespace Components.UI.AudioMixer
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Media.Animation;
  using System.Windows.Threading;
  using FrameWork.Data.AudioMixer;


  public partial class InputPane : UserControl
  {
    #region Dependency Properties

    // Using a DependencyProperty as the backing store for Input.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty InputProperty =
        DependencyProperty.Register("Input", typeof(InputStream), typeof(InputPane), new PropertyMetadata(null));

    public InputStream Input
    {
      get { return (InputStream)GetValue(InputProperty); }
      set { SetValue(InputProperty, value); }
    }

    /// <summary>
    /// Default strip width is 64; raised to 92 for one product type.
    /// </summary>
    public static readonly DependencyProperty InputFaderWidthProperty =
        DependencyProperty.Register("InputFaderWidth", typeof(int), typeof(InputPane), new PropertyMetadata(64));

    public double FaderActualHeight
    {
      get { return Fader.ActualHeight; }
    }
    public int InputFaderWidth
    {
      get { return (int)GetValue(InputFaderWidthProperty); }
      set { SetValue(InputFaderWidthProperty, value); }
    }
    #endregion



    /// <summary>
    /// Construction
    /// </summary>
    public InputPane()
    {
      InitializeComponent();
      if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.APRODIS)
      {
        InputFaderWidth = 92;
      }
    }

    /// <summary>
    /// Trigger Config Popup and record what control was clicked for placement of popup
    /// </summary>
    protected void OnGearClicked(object sender, RoutedEventArgs args)
    {
      Input.TriggerConfigRequest(
        new AudioConfigRequestEventArgs()
        {
          PlacementTarget = sender as FrameworkElement,
          AudioStream = this.Input
        }
        );
    }


    public int RenderVus()
    {
      return Fader.UpdateRender();
    }

    /// <summary>
    /// Handle mouse pointer click on solo output button
    /// </summary>
    private void OnSoloClicked(object sender, RoutedEventArgs e)
    {
      // Ctrl+click maps to ClearOutputOnly (1); a plain click maps to ClearAll (0).
      var isControlDown = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));
      var isControlDownInt = isControlDown ? 1 : 0; // converts the Bool to a 1 or a 0;

      // The binding is OneWay, so the toggle is written to the model here.
      Input.Solo = !Input.Solo;
      // Others are cleared only when this strip turns solo on; turning it off leaves other solos
      // alone.
      if (Input.Solo && this.Input.ClearAllSolosButThis != null)
      {
        this.Input.ClearAllSolosButThis(Input, new ClearSoloEventArgs()
        {
          ClearType = (ClearSoloEventArgs.ClearSoloType)isControlDownInt
        }); //argument is just the int (for bools we can cast this way)
      } 
    }

    /// <summary>
    /// Below 200 px there is no room for the solo and talk row.
    /// </summary>
    protected void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (ActualHeight < 200)
      {
        this.solo_talk.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.solo_talk.Visibility = Visibility.Visible;
      }
    }

  }
}
