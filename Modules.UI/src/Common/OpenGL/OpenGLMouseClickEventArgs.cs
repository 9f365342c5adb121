using System;
using System.Windows;
using System.Windows.Input;

namespace Modules.UI.Common.OpenGL
{
	/// <summary>
	/// Class to hold information about a Mouse Click event within a GLFOrm.
	/// </summary>
	public class OpenGLMouseClickEventArgs : EventArgs
	{
		/// <summary>
		/// The position in OpenGL coordinate space where the event was pushed from.
		/// </summary>
		public float    x, y;

        /// <summary>
        /// Whether the Shift key was held down during the mouse click.
        /// </summary>
        public bool shiftpressed = false;
	}
}
