/*
 * Plain data holder for per-axis projective flags and X and Y field-of-view values, unvalidated.
 */
namespace Components.UI.Holoset.Models
{
    using System.Runtime.CompilerServices;

    public class CameraSettingsModel
    {
        public bool XIsProjective { get; set; }

        public bool YIsProjective { get; set; }

        public double XFOV { get; set; }

        public double YFOV { get; set; }
    }
}
