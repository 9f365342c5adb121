/*
 * Hosts the mixer's input and output item panels and gathers the InputPane and OutputPane controls
 * generated for their items, so that a 33 ms dispatcher timer can redraw every VU meter.
 * RefreshPaneLists runs on each load and resize, clears the lists and queues per-item work through
 * Dispatcher.BeginInvoke or the container's Loaded event, so the lists fill after it returns. A
 * generation counter stops Loaded callbacks from an older refresh from adding panes again. The
 * same width figures feed a view filter that hides internal inputs when the grid is too narrow,
 * and heights decide which dB scales and the solo row are shown.
 */
namespace Components.UI.AudioMixer
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Threading;
  using Components.UI.Ext;
  using Components.UI.Services;
  using Components.UI.Controls;
  using Components.UI.VideoControls.PresetDock;
  using FrameWork.Data;
  using FrameWork.Data.AudioMixer;
  using Framework.UI;

  public partial class AudioMixerPane : UserControl
  {
    #region Internal Privates

    /// <summary>
    /// Actual width of the last internal input container processed, used as the width of every
    /// pane; it stays 0 until the first deferred processing runs.
    /// </summary>
    private double AveragePaneWidth = 0.0;
    /// <summary>
    /// Estimated width needed to show every pane; the filter compares it with the grid width.
    /// </summary>
    private int ActualMixerWidth = 0;
    private int InternalInputCount = 0;
    private List<InputPane> _InputPanes = new List<InputPane>();
    private List<OutputPane> _OutputPanes = new List<OutputPane>();
    private bool _IsLoaded = false;
    /// <summary>
    /// Incremented on every refresh; pending Loaded handlers compare it with the value they
    /// captured and skip their work once a newer refresh has started.
    /// </summary>
    private int _RefreshGeneration = 0;

    #endregion /Internal Privates

    #region Construction

    public AudioMixerPane()
    {
      // Subscribed before InitializeComponent, so a DataContext assigned while the XAML
      // initializes still reaches the handler.
      this.DataContextChanged += OnDataContextChanged;

      InitializeComponent();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Only an AudioMixer4 context supplies a preset dock model; any other context leaves the
      // dock's model unchanged.
      if (this.DataContext is AudioMixer4)
        MemPresetDock.Model = this.DataContext.CastTo<AudioMixer4>().MemPresetDockModel;
    }

    #endregion /Construction

    #region Window Manipulations


    /// <summary>
    /// Makes this pane the ManipulationContainer for manipulations starting on it.
    /// </summary>
    void Window_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
    {
      e.ManipulationContainer = this;
      e.Handled = true;
    }

    /// <summary>
    /// Receives the manipulation events passed up from the ManipulationStarting handler.
    /// Eats these and prevents them from bubbling any further.
    /// </summary>
    void Window_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
    {
      e.Handled = true;
    }

    void Window_InertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
    {
      e.Handled = true;
    }

    #endregion /Window Manipulations

    public void AudiomixerPaneMouseMove(object sender, MouseEventArgs e)
    {
      //prevents the dock opening and closing when mouse goes over the line.
      if (PresetDock_Slideout.IsMouseOver)
      {
        MemPresetDock.OnPresetBinMouseMove(sender, e);
      }
      else
      {
        MemPresetDock.ClearDockAnim();
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs args)
    {
      // Loaded can fire more than once, so the timer and the filter are set up only the first
      // time, while the pane lists are rebuilt on every load.
      if (false == _IsLoaded)
      {
        _IsLoaded = true;

        _RenderTimer = new DispatcherTimer();
        // 33 ms gives about 30 VU redraws per second.
        _RenderTimer.Interval = TimeSpan.FromMilliseconds(33);
        _RenderTimer.Tick += OnTick;
        _RenderTimer.Start();

        CollectionViewSource.GetDefaultView(InputsPanel.Items).Filter = obj => this.FilterInputsForWidth(obj);
      }

      // Before the first load this call does nothing, because RefreshPaneLists checks _IsLoaded.
      RefreshPaneLists();
    }

    private void RefreshPaneLists()
    {
      if (true == _IsLoaded)
      {
        _InputPanes.Clear();
        _OutputPanes.Clear();
        InternalInputCount = 0;
        _RefreshGeneration++;

        for (int i = 0; i < InputsPanel.Items.Count; i++)
        {
          var contentPresenter = InputsPanel.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ContentPresenter;
          if (null != contentPresenter)
          {
            // The loop variable is shared by all iterations, so each closure gets its own copy of
            // the index.
            var index = i;

            if (true == contentPresenter.IsLoaded)
            {
              ProcessInputContentPresenter(index);
            }
            else
            {
              var generation = _RefreshGeneration;
              RoutedEventHandler onLoaded = null;
              onLoaded = (sender, args) =>
              {
                // The handler removes itself, so it runs at most once per container.
                contentPresenter.Loaded -= onLoaded;
                if (generation == _RefreshGeneration)
                {
                  this.ProcessInputContentPresenter(index);
                }
              };
              contentPresenter.Loaded += onLoaded;
            }
          }
        }

        // The per-item work is still queued at this point, so AveragePaneWidth comes from an
        // earlier refresh; the cast truncates the width before multiplying. Example: a width of
        // 80.6 with 6 inputs and 2 outputs gives 80 * 7 = 560.
        ActualMixerWidth = (int)AveragePaneWidth * (InputsPanel.Items.Count + OutputsPanel.Items.Count - 1);

        for (int i = 0; i < OutputsPanel.Items.Count; i++)
        {
          var contentPresenter = OutputsPanel.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ContentPresenter;
          if (null != contentPresenter)
          {
            var index = i;

            if (true == contentPresenter.IsLoaded)
            {
              ProcessOutputContentPresenter(index);
            }
            else
            {
              var generation = _RefreshGeneration;
              RoutedEventHandler onLoaded = null;
              onLoaded = (sender, args) =>
              {
                contentPresenter.Loaded -= onLoaded;
                if (generation == _RefreshGeneration)
                {
                  this.ProcessOutputContentPresenter(index);
                }
              };
              contentPresenter.Loaded += onLoaded;
            }
          }
        }
      }
    }

    /// <summary>
    /// Queued on the dispatcher so that it reads the container's visual tree later. It adds the
    /// first InputPane found and, for an INTERNAL input, counts it and records its container width.
    /// </summary>
    protected void ProcessInputContentPresenter(int index)
    {
      System.Windows.Application.Current.Dispatcher.BeginInvoke(
        new Action(() =>
          {
            var inputContentPresenter = InputsPanel.ItemContainerGenerator.ContainerFromIndex(index) as System.Windows.Controls.ContentPresenter;

            var inputPanes = inputContentPresenter.FindVisualChildren<InputPane>();
            if (inputPanes.Count() > 0)
            {
              _InputPanes.Add(inputPanes.First());
            }

            // The Items count is checked before indexing because the collection may have shrunk
            // while this action waited in the queue.
            if (InputsPanel.Items.Count > index && ((InputStream)InputsPanel.Items[index]).InputType == ui_configuration.Types.input_type.INTERNAL)
            {
              InternalInputCount++;
              AveragePaneWidth = inputContentPresenter.ActualWidth;
            }
          }));
    }

    /// <summary>
    /// The container is looked up in one dispatcher pass and its OutputPane children are searched
    /// in a second, nested pass.
    /// </summary>
    protected void ProcessOutputContentPresenter(int index)
    {
      System.Windows.Application.Current.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          var outputContentPresenter = OutputsPanel.ItemContainerGenerator.ContainerFromIndex(index) as System.Windows.Controls.ContentPresenter;

          System.Windows.Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
              var outputPanes = outputContentPresenter.FindVisualChildren<OutputPane>();
              if (outputPanes.Count() > 0)
              {
                _OutputPanes.Add(outputPanes.First());
              }
            }));
        }));
    }

    /// <summary>
    /// Reassigning the filter makes the view evaluate it again against the new width. The checks
    /// below read _InputPanes[0] from the previous refresh.
    /// </summary>
    protected void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
      CollectionViewSource.GetDefaultView(InputsPanel.Items).Filter = obj => FilterInputsForWidth(obj);

      if (_InputPanes.Count > 0 && _InputPanes[0].ActualHeight > 0)
      {
        if (_InputPanes[0].FaderActualHeight < 150)
        {
          dB_grid.Visibility = Visibility.Collapsed;
        }
        else
        {
          dB_grid.Visibility = Visibility.Visible;
          dB_All_Markings.Visibility = Visibility.Visible;
        }

        // Uses the same 200 threshold as InputPane, which hides its own solo control below that
        // height.
        if (_InputPanes[0].ActualHeight < 200)
        {
          SoloRow.Height = new System.Windows.GridLength(0);
        }
        else
        {
          SoloRow.Height = new System.Windows.GridLength(36);
        }
      }

      if (ActualHeight < 260)
      {
        dB_grid_Fader.Visibility = Visibility.Collapsed;
      }
      else
      {
        dB_grid_Fader.Visibility = Visibility.Visible;
      }

      // This check runs last, so its 235 threshold settles the final visibility of dB_grid_Fader
      // and dB_All_Markings.
      if (ActualHeight < 235)
      {
        dB_grid_Fader.Visibility = Visibility.Collapsed;
        dB_All_Markings.Visibility = Visibility.Collapsed;
      }
      else
      {
        dB_grid_Fader.Visibility = Visibility.Visible;
        dB_All_Markings.Visibility = Visibility.Visible;
      }

      // Rebuilt after the checks above, which read the current pane lists.
      RefreshPaneLists();
    }

    /// <summary>
    /// When the grid is narrower than ActualMixerWidth, hides the inputs whose Index lies in
    /// [cutIndex, InternalInputCount). Example: 560 needed, 400 available and a pane width of 80
    /// give a shortfall of 160 and a shift of 2. With 5 internal inputs the cut starts at 4 - 2 =
    /// 2, so inputs 2, 3 and 4 are hidden.
    /// </summary>
    private bool FilterInputsForWidth(object obj)
    {
      if(AudioPaneTotalGrid.ActualWidth < ActualMixerWidth)
      {
        var input = obj as InputStream;
        if (null == input)
        {
          // While the grid is too narrow, items that are not InputStream are hidden as well.
          return false;
        }

        var shortfall = ActualMixerWidth - (int)AudioPaneTotalGrid.ActualWidth;
        var lastInternalIndex = this.InternalInputCount - 1;


        var indexShift = (int)(shortfall / AveragePaneWidth);

        var cutIndex = lastInternalIndex - indexShift;
        var numExternalInputs = this._InputPanes.Count - this.InternalInputCount;
        // This reduces to InternalInputCount, so inputs counted as external are never hidden by
        // the filter.
        var upperCutIndex = this._InputPanes.Count - numExternalInputs;
        if (input.Index >= cutIndex && input.Index < upperCutIndex)
        {
          return false;
        }
      }

      return true;
    }

    private DispatcherTimer _RenderTimer;

    private void OnTick(object sender, EventArgs e)
    {
      // Stopping before the render and restarting after it makes the next 33 ms interval start
      // after drawing ends, so a slow render spaces out the ticks instead of letting them stack.
      _RenderTimer.Stop();

      foreach (var inputPane in this._InputPanes)
      {
        inputPane.RenderVus();
      }
      foreach (var outputPane in this._OutputPanes)
      {
        outputPane.RenderVus();
      }

      _RenderTimer.Start();
    }

    private void OnAudioConfigRequestClose(object sender, EventArgs e)
    {
      TheConfigPopup.IsOpen = false;
    }

    private void OnOutputAudioConfigRequestClose(object sender, EventArgs e)
    {
      TheOutputConfigPopup.IsOpen = false;
    }

    private void OnPopupClosing(object sender, EventArgs args)
    {
      // Gives focus back to the main window once a popup closes; the null-conditionals cover the
      // case where there is no application or main window.
      System.Windows.Application.Current?.MainWindow?.Activate();
    }
  }
}
