using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Components.UI.AudioMixer
{
    /// <summary>
    /// The level fader of a stream (its FaderLevelDb) with the stream's two VU meters beside it.
    /// </summary>
    public class SingleFaderControl : UserControl
    {
        private readonly ProgressBar[] _Meters = { new ProgressBar(), new ProgressBar() };

        public SingleFaderControl()
        {
            Grid grid = new Grid();

            Slider fader = new Slider { Orientation = Orientation.Vertical, Minimum = -60, Maximum = 12 };
            fader.SetBinding(RangeBase.ValueProperty, new Binding("FaderLevelDb") { Mode = BindingMode.TwoWay });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.Children.Add(fader);

            for (int i = 0; i < _Meters.Length; i++)
            {
                ProgressBar meter = _Meters[i];
                meter.Orientation = Orientation.Vertical;
                meter.Minimum = -60;
                meter.Maximum = 12;
                meter.Width = 6;
                meter.SetBinding(RangeBase.ValueProperty, new Binding("Vu" + (i + 1) + "Level") { Mode = BindingMode.OneWay });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
                Grid.SetColumn(meter, i + 1);
                grid.Children.Add(meter);
            }

            Content = grid;
        }

        /// <summary>
        /// Redraws the meters from the stream's current levels; gives the number redrawn.
        /// </summary>
        public int UpdateRender()
        {
            int rendered = 0;

            foreach (ProgressBar meter in _Meters)
            {
                BindingExpression level = meter.GetBindingExpression(RangeBase.ValueProperty);
                if (level != null && level.DataItem != null)
                {
                    level.UpdateTarget();
                    rendered++;
                }
            }

            return rendered;
        }
    }
}
