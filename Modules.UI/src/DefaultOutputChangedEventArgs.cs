/*
 * Event data reporting which output, program or preview, is now the default, fixed once
 * constructed.
 */
using System;

namespace Modules.UI
    {
    public class DefaultOutputChangedEventArgs : EventArgs
        {
        public enum Output
            {
            Program,
            Preview
            }

        /// <summary>
        /// Readonly, so no handler can change it.
        /// </summary>
        public readonly Output DefaultOutput;

        public DefaultOutputChangedEventArgs(Output DefaultOutput)
            {
            this.DefaultOutput = DefaultOutput;
            }
        }
    }
