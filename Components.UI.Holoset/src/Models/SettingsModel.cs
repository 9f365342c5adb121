namespace Components.UI.Holoset.Models
{
    using System;

    /// <summary>
    /// The settings model encapsulates a coherent set of camera settings.
    /// </summary>
    public class SettingsModel
    {
        /// <summary>
        /// Gets or sets the index of the selected camera mode.
        /// This index corresponds to the source projection, or internal coordinate system:
        /// 0 = Cylindrical
        /// 1 = Spherical
        /// </summary>
        public int CameraMode { get; set; }

        /// <summary>
        /// Gets or sets XFov.
        /// </summary>
        public double XFov { get; set; }

        /// <summary>
        /// Gets or sets YFov.
        /// </summary>
        public double YFov { get; set; }

        /// <summary>
        /// Object title
        /// </summary>
        public string Title => this.ToString();

        /// <summary>
        /// Any CameraMode other than 0 prints as Spherical, so an out-of-range index is not
        /// flagged. Field of view values are rounded to whole numbers, e.g. mode 0 with 90.4 and
        /// 59.6 gives "Cylinder, 90, 60".
        /// </summary>
        public override string ToString()
        {
            return $"{(this.CameraMode == 0 ? "Cylinder" : "Spherical")}, {Math.Round(this.XFov, 0)}, {Math.Round(this.YFov, 0)}";
        }
    }
}
