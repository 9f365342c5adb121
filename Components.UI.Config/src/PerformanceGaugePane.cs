using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Components.UI.Config {
    /// <summary>
    /// Shows the load of the GPU's 3D engines, read each second from the Windows "GPU Engine"
    /// performance counters while the pane is visible. Machines without those counters cannot
    /// show it (IsValid is false).
    /// </summary>
    public class PerformanceGaugePane : UserControl {
        const string GpuCategory = "GPU Engine";
        const string UtilizationCounter = "Utilization Percentage";

        readonly TextBlock m_Text = new TextBlock { Foreground = Brushes.White, Margin = new Thickness(8) };
        readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        readonly Dictionary<string, PerformanceCounter> m_Counters = new Dictionary<string, PerformanceCounter>();

        public PerformanceGaugePane() {
            Content = m_Text;
            m_Timer.Tick += (s, e) => m_Text.Text = string.Format("GPU {0:0} %", GpuUtilization());
            IsVisibleChanged += (s, e) => m_Timer.IsEnabled = IsVisible && IsValid;
        }

        public bool IsValid {
            get { return PerformanceCounterCategory.Exists(GpuCategory); }
        }

        /// <summary>The summed load of every 3D engine instance, at most 100. Counters are kept so each read is a rate over the last second.</summary>
        double GpuUtilization() {
            string[] instances = new PerformanceCounterCategory(GpuCategory).GetInstanceNames().Where(i => i.EndsWith("engtype_3D")).ToArray();
            foreach (string gone in m_Counters.Keys.Except(instances).ToList()) {
                m_Counters[gone].Dispose();
                m_Counters.Remove(gone);
            }
            double total = 0;
            foreach (string instance in instances) {
                PerformanceCounter counter;
                if (!m_Counters.TryGetValue(instance, out counter))
                    m_Counters[instance] = counter = new PerformanceCounter(GpuCategory, UtilizationCounter, instance, true);
                try {
                    total += counter.NextValue();
                }
                catch (InvalidOperationException) {
                    // The process owning the instance ended since the list was read.
                    counter.Dispose();
                    m_Counters.Remove(instance);
                }
            }
            return Math.Min(total, 100.0);
        }
    }
}
