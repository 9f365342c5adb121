namespace Components.UI.AudioMixer
{
    using System.Windows;

    /// <summary>
    /// Event args to store dependency properties
    /// </summary>
    public class DpEventArgs : System.EventArgs
    {
        /// <summary>
        /// dependency property
        /// </summary>
        public DependencyProperty Property;

        /// <summary>
        /// Constructor to set the properyT
        /// </summary>
        /// <param name="dp">depndency porperty to set</param>
        public DpEventArgs(DependencyProperty dp)
        {
            // The dependency property is stored as given, with no null check, so a handler reading
            // Property must allow for null.
            this.Property = dp;
        }
    }
}
