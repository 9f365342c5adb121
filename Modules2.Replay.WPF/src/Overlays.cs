using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;

using Framework.UI;
using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The overlay (downstream key) of one output: its fader, its fade transition, where it sits
    /// (offset and scale) and how much of each edge is cropped (fractions of the picture).
    /// </summary>
    public class DSKModel : ObservableObject
    {
        private bool m_is_fade_on = true;
        private double m_length_multiplier = 1.0;
        private double m_default_length = 1.0;
        private bool m_enable_positioning;
        private double m_offset_x, m_offset_y;
        private double m_scale_x = 1.0, m_scale_y = 1.0;
        private bool m_enable_crop;
        private double m_crop_left, m_crop_right, m_crop_top, m_crop_bottom;

        public FaderData Fader { get; } = new FaderData();

        public bool IsFadeOn { get { return m_is_fade_on; } set { Set(ref m_is_fade_on, value, "IsFadeOn"); } }
        /// <summary>The fade's length in seconds.</summary>
        public double LengthMultiplier { get { return m_length_multiplier; } set { Set(ref m_length_multiplier, value, "LengthMultiplier"); } }
        public double DefaultLength { get { return m_default_length; } set { Set(ref m_default_length, value, "DefaultLength"); } }
        public bool EnablePositioning { get { return m_enable_positioning; } set { Set(ref m_enable_positioning, value, "EnablePositioning"); } }
        public double OffsetX { get { return m_offset_x; } set { Set(ref m_offset_x, value, "OffsetX"); } }
        public double OffsetY { get { return m_offset_y; } set { Set(ref m_offset_y, value, "OffsetY"); } }
        public double ScaleX { get { return m_scale_x; } set { Set(ref m_scale_x, value, "ScaleX"); } }
        public double ScaleY { get { return m_scale_y; } set { Set(ref m_scale_y, value, "ScaleY"); } }
        public bool EnableCrop { get { return m_enable_crop; } set { Set(ref m_enable_crop, value, "EnableCrop"); } }
        public double CropLeft { get { return m_crop_left; } set { Set(ref m_crop_left, value, "CropLeft"); } }
        public double CropRight { get { return m_crop_right; } set { Set(ref m_crop_right, value, "CropRight"); } }
        public double CropTop { get { return m_crop_top; } set { Set(ref m_crop_top, value, "CropTop"); } }
        public double CropBottom { get { return m_crop_bottom; } set { Set(ref m_crop_bottom, value, "CropBottom"); } }

        private void Set<T>(ref T field, T value, string name)
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(name);
        }
    }

    /// <summary>
    /// The overlays of the outputs, one DSK each. Every change of a DSK setting goes to the
    /// switcher as &lt;dsk output="n" name="value"/&gt;; a take trades the two outputs' DSKs.
    /// </summary>
    public class Overlays
    {
        private const string SwitcherServer = "switcher:command";

        private readonly DSKModel[] m_dsk;

        public Overlays(int num_outputs)
        {
            m_dsk = new DSKModel[num_outputs];
            for (int i = 0; i < num_outputs; ++i)
            {
                m_dsk[i] = new DSKModel();
                m_dsk[i].PropertyChanged += OnDSKChanged;
            }
        }

        public DSKModel GetDSKOnOutput(int output)
        {
            return m_dsk[output];
        }

        public void Swap(int output_a, int output_b)
        {
            DSKModel mem = m_dsk[output_a];
            m_dsk[output_a] = m_dsk[output_b];
            m_dsk[output_b] = mem;
        }

        private void OnDSKChanged(object sender, PropertyChangedEventArgs e)
        {
            int output = System.Array.IndexOf(m_dsk, sender);
            object value = sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
            new Xml(new XElement("dsk", new XAttribute("output", output),
                new XAttribute(e.PropertyName, System.Convert.ToString(value, CultureInfo.InvariantCulture))).ToString()).Send(SwitcherServer);
        }
    }
}
