/*
 * An enum of selection and delegate actions, and an interface that coerces and converts
 * pan-and-zoom scale and offset, with reverse choosing the direction of conversion.
 */
using System.Windows;

namespace Components.UI.VideoControls.Interfaces
{
    public enum DelegateAction
    {
        /// <summary>
        /// Select is 0, so the default DelegateAction is Select, not None, which is 4.
        /// </summary>
        Select = 0,
        Add,
        Remove,
        ToggleAdd,
        // How a switcher layer's delegate acts.
        None, Manual, Automatic, CommandRollback
    }

    public interface IPanAndZoomController
    {
        bool CoerceScale(ref double scaleInViewSystem);
        bool CoerceOffset(double scaleInViewSystem, ref double offsetXInViewSystem, ref double offsetYInViewSystem);
        double ConvertScale(double scale, bool reverse);
        Point ConvertOffset(Point offset, double scaleInViewSystem, bool reverse);
    }
}
