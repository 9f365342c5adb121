/*
 * Draws a two-channel horizontal level meter by sizing a cover element over the meter bars, so the
 * louder channel's dB level decides how much of the bars shows. Levels arrive per channel in dB
 * through VU1Value and VU2Value, or as one linear ratio through VUBothChannels, which is converted
 * to dB for both channels. A meter can be master to slave meters: it forwards its channel values
 * to them and adds up their results in UpdateRender, while a slave ignores changes to its own
 * VU1Value and VU2Value. UpdateVU only passes the level to the cover through SetVu; the cover's
 * RenderRectangle runs from UpdateRender.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using Components.UI.Config;
using Components.UI.Controls;
using System.Collections.Generic;

namespace Components.UI.VideoControls
{
    public partial class HorizontalVuMeter : UserControl, IVUControl
    {
        /// <summary>
        /// Assigned in the static constructor; the levels default to -60, Maximum to 20 and Minimum
        /// to -60.
        /// </summary>
        public static DependencyProperty VU1ValueProperty;
        public static DependencyProperty VU2ValueProperty;
        public static DependencyProperty VUBothChannelsProperty;
        public static DependencyProperty MaximumProperty;
        public static DependencyProperty MinimumProperty;

        public static readonly DependencyProperty CoverBrushProperty =
        DependencyProperty.Register("CoverBrush", typeof(Brush), typeof(HorizontalVuMeter),
            new PropertyMetadata((Brush)(new BrushConverter().ConvertFrom("#FF520000"))));

        public Brush CoverBrush
        {
            get { return (Brush)GetValue(CoverBrushProperty); }
            set { SetValue(CoverBrushProperty, value); }
        }

        /// <summary>
        /// Changing it swaps the fill brushes of both bars between the normal and disabled
        /// resources.
        /// </summary>
        public static readonly DependencyProperty IsGrayscaleProperty =
        DependencyProperty.Register("IsGrayscale", typeof(bool), typeof(HorizontalVuMeter),
        new PropertyMetadata(false, OnIsGrayscaleChanged));

        /// <summary>
        /// Looked up by name in HandleSizeChange; until both parts are found, UpdateVU returns
        /// without doing anything.
        /// </summary>
        Grid m_VU;
        VUVisual m_VUCover;
        bool m_Loaded;

        [System.ComponentModel.Category("ZennoNia"), System.ComponentModel.Description("VU1Value")]
        public double VU1Value
        {
            get { return (double)GetValue(VU1ValueProperty); }
            set { SetValue(VU1ValueProperty, value); }
        }

        [System.ComponentModel.Category("ZennoNia"), System.ComponentModel.Description("VU2Value")]
        public double VU2Value
        {
            get { return (double)GetValue(VU2ValueProperty); }
            set { SetValue(VU2ValueProperty, value); }
        }

        [System.ComponentModel.Category("ZennoNia"), System.ComponentModel.Description("VUBothChannels")]
        public double VUBothChannels
        {
            get { return (double)GetValue(VUBothChannelsProperty); }
            set { SetValue(VUBothChannelsProperty, value); }
        }

        [System.ComponentModel.Category("ZennoNia"), System.ComponentModel.Description("Maximum value of slider")]
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        [System.ComponentModel.Category("ZennoNia"), System.ComponentModel.Description("Minimum value of slider")]
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public bool IsGrayscale
        {
            get { return (bool)GetValue(IsGrayscaleProperty); }
            set { SetValue(IsGrayscaleProperty, value); }
        }

        /// <summary>
        /// Time and value of the last accepted update per channel; index 0 is VU1, index 1 is VU2.
        /// </summary>
        DateTime[] m_LastUpdates = new DateTime[2];

        /// <summary>
        /// Start at the -59.8 silence threshold, so the first update of one channel treats the
        /// other as silent.
        /// </summary>
        double[] m_LastValues = new double[2] { -59.8, -59.8 };

        /// <summary>
        /// Set by a master in AddSlave and cleared in RemoveSlave; while set, OnVUValueChanged
        /// ignores this meter's own level properties.
        /// </summary>
        bool m_IsSlave;
        System.Collections.Generic.List<IVUControl> m_SlaveList = new System.Collections.Generic.List<IVUControl>();

        static HorizontalVuMeter()
        {
            // VUValue
            PropertyMetadata MaximumMetaData = new PropertyMetadata(20.0);
            MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(HorizontalVuMeter), MaximumMetaData);
            PropertyMetadata MinimumMetaData = new PropertyMetadata(-60.0);
            MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(HorizontalVuMeter), MinimumMetaData);

            PropertyMetadata VU1ValueMetaData = new PropertyMetadata(-60.0, OnVUValueChanged);
            VU1ValueProperty = DependencyProperty.Register("VU1Value", typeof(double), typeof(HorizontalVuMeter), VU1ValueMetaData);

            PropertyMetadata VU2ValueMetaData = new PropertyMetadata(-60.0, OnVUValueChanged);
            VU2ValueProperty = DependencyProperty.Register("VU2Value", typeof(double), typeof(HorizontalVuMeter), VU2ValueMetaData);

            PropertyMetadata VUBothChannelsMetaData = new PropertyMetadata(-60.0, OnVUBothChannelsChanged);
            VUBothChannelsProperty = DependencyProperty.Register("VUBothChannels", typeof(double), typeof(HorizontalVuMeter), VUBothChannelsMetaData);
        }

        public HorizontalVuMeter()
        {
            InitializeComponent();
            for (int ii = 0; ii < 2; ii++)
            {
                m_LastUpdates[ii] = DateTime.MinValue;
            }
        }

        public void OnLoaded(object sender, EventArgs e)
        {
            HandleSizeChange();
            this.SizeChanged += new SizeChangedEventHandler(HorizontalVuMeter_SizeChanged);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(HorizontalVuMeter_IsVisibleChanged);
            if (!m_Loaded)
            {
                m_Loaded = true;
            }
        }

        void HorizontalVuMeter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // UpdateVU drops updates while the meter is hidden, so the current levels are
            // reapplied once it becomes visible.
            if (this.IsVisible)
            {
                HandleVUValueChanged(VU1ValueProperty);
                HandleVUValueChanged(VU2ValueProperty);
            }
        }

        void HorizontalVuMeter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HandleSizeChange();
        }

        /// <summary>
        /// Both per-channel properties share this callback; HandleVUValueChanged tells them apart
        /// by the property.
        /// </summary>
        protected static void OnVUValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            HorizontalVuMeter h = o as HorizontalVuMeter;
            if (h == null)
                return;
            if (!h.IsSlave)
            {
                h.HandleVUValueChanged(e.Property);
            }
        }

        protected static void OnVUBothChannelsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            HorizontalVuMeter h = o as HorizontalVuMeter;
            if (h == null)
                return;
            // The same ratio becomes the level of both channels, so the channel 1 update moves the
            // cover. Unlike the per-channel path, this also runs on a slave and renders
            // immediately.
            h.UpdateVU(0, AudioUtilities.RatioToDB((double)e.NewValue));
            h.UpdateVU(1, AudioUtilities.RatioToDB((double)e.NewValue));
            h.UpdateRender();
        }

        public void UpdateVU(int ind, double val)
        {
            // Indexes above 1 are ignored. While the meter is hidden, has a height under 0.1 or
            // lacks its named parts, the update is dropped without recording the value.
            if (ind > 1)
                return;
            if (!this.IsVisible)
                return;
            if (m_VU == null || m_VU.ActualHeight < 0.1)
                return;
            if (m_VUCover == null)
                return;
            // other is the opposite channel: 0 for channel 1 and 1 for channel 0.
            int other = Math.Abs(ind - 1);
            // When both channels are at silence the cover fills the whole bar, whichever channel is updated.
            if (val <= -59.8 && m_LastValues[other] <= -59.8)
            {
                // A cover value of 1.0 spans the whole bar, leaving no level visible.
                m_VUCover.SetVu(0, 1.0);
            }
            else
            {
                if (val > 20)
                {
                    val = 20;
                }
                // Outside silence, only channel 1 updates move the cover, using the louder of the
                // new value and channel 0's last value; a channel 0 update only records its value.
                // Example: val -20 with channel 0 at -40 gives max (-20 + 60) / 80 = 0.5, so the
                // cover is set to 0.5; at 20 dB it is set to 0.
                if (ind == 1)
                {
                    double max = (Math.Max(val, m_LastValues[other]) - (-60)) / 80.0;
                    double height = m_VU.ActualHeight;
                    m_VUCover.SetVu(0, 1.0 - max);
                }
            }
            // The value is stored after clamping, so the opposite channel later compares against
            // at most 20.
            m_LastUpdates[ind] = DateTime.Now;
            m_LastValues[ind] = val;
        }

        public void AddSlave(IVUControl slave)
        {
            // A meter that is already listed, or already marked as a slave, is refused.
            if (!m_SlaveList.Contains(slave) && !slave.IsSlave)
            {
                m_SlaveList.Add(slave);
                slave.IsSlave = true;
            }
        }

        public void ClearSlaves()
        {
            // Unlike RemoveSlave, this leaves IsSlave set on the removed meters and keeps their
            // current display.
            m_SlaveList.Clear();
        }

        public void RemoveSlave(IVUControl slave)
        {
            if (m_SlaveList.Contains(slave))
            {
                m_SlaveList.Remove(slave);
                slave.IsSlave = false;
                // The released meter resets its own display to silence.
                slave.ClearVU();
            }
        }

        public void ClearVU()
        {
            // -59.8 is the silence threshold, so after both calls the cover spans the full bar,
            // provided the meter is visible and sized.
            UpdateVU(0, -59.8);
            UpdateVU(1, -59.8);
        }

        public int UpdateRender()
        {
            // Returns 0 when the cover part was never found, without rendering the slaves either.
            if (m_VUCover == null)
            {
                return 0;
            }
            int changes = 0;
            if (m_VUCover != null)
            {
                // The count is the cover's RenderRectangle result plus every slave's UpdateRender
                // result, which recurses through slaves of slaves.
                changes += m_VUCover.RenderRectangle();
            }
            foreach (IVUControl v in m_SlaveList)
            {
                changes += v.UpdateRender();
            }
            return changes;
        }

        protected static void OnIsGrayscaleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            HorizontalVuMeter mixer = o as HorizontalVuMeter;
            if (mixer == null)
                return;
            if (mixer.IsGrayscale)
            {
                // FindResource throws if a brush key cannot be resolved from this control's
                // resources or above.
                mixer.VuRect1.Fill = (Brush)(mixer.FindResource("AudiomixerFaderVuLeftBrushDisabled"));
                mixer.VuRect2.Fill = (Brush)mixer.FindResource("AudiomixerFaderVuRightBrushDisabled");
            }
            else
            {
                mixer.VuRect1.Fill = (Brush)(mixer.FindResource("AudiomixerFaderVuLeftBrush"));
                mixer.VuRect2.Fill = (Brush)mixer.FindResource("AudiomixerFaderVuRightBrush");
            }
        }

        public bool IsSlave
        {
            get
            {
                return this.m_IsSlave;
            }
            set
            {
                this.m_IsSlave = value;
            }
        }

        private void HandleVUValueChanged(DependencyProperty dp)
        {
            // Only VU1Value and VU2Value map to a channel; any other property is ignored.
            int ind = -1;
            if (dp == VU1ValueProperty)
            {
                ind = 0;
            }
            else if (dp == VU2ValueProperty)
            {
                ind = 1;
            }
            else
            {
                return;
            }

            double val = (double)GetValue(dp);
            UpdateVU(ind, val);
            // Slaves get the same channel value but are not rendered here; that happens in
            // UpdateRender.
            foreach (IVUControl c in m_SlaveList)
            {
                c.UpdateVU(ind, val);
            }
        }

        private void HandleSizeChange()
        {
            // The named parts are fetched again on every size change and the current levels
            // reapplied, so the cover is recomputed against the new layout.
            m_VU = (Grid)(FindName("Left_VU"));
            m_VUCover = (VUVisual)(FindName("VU_Cover"));
            HandleVUValueChanged(VU1ValueProperty);
            HandleVUValueChanged(VU2ValueProperty);
        }
    }
}
