/*
 * Holds one DDR timecode status snapshot with clip and playlist elapsed and remaining seconds,
 * clip position and preset, plus a small client record that counts failures by name.
 * DdrTcUpdate.Equals compares the second values within a tolerance and the clip index, clip count
 * and mandatory flag exactly. It ignores the name, DDR index, embedded timecode, in and out
 * points, frame rate, and preset index.
 */
using System;
using System.Xml.Serialization;

namespace Components.UI.DDR
{
    public class DdrTcUpdate
    {
        /// <summary>
        /// Tolerance for treating two second values as equal; for example, 10.0 and 10.0000000005
        /// compare equal.
        /// </summary>
        private const double ddrTimecodeCloseEnough = 1e-09;

        /// <summary>
        /// Zeroes the indices and counts; the double properties already default to zero and DdrName
        /// stays null.
        /// </summary>
        public DdrTcUpdate()
        {
            ClipIndex = 0;
            NumClips = 0;
            DdrIndex = 0;       
            IsMandatory = false;
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so it applies only where the
        /// argument is statically a DdrTcUpdate. A null argument throws.
        /// </summary>
        public bool Equals(DdrTcUpdate otherUpdate)
        {
            if (Math.Abs(this.ClipSecondsElapsed - otherUpdate.ClipSecondsElapsed) > ddrTimecodeCloseEnough) return false;
            if (Math.Abs(this.ClipSecondsRemaining - otherUpdate.ClipSecondsRemaining) > ddrTimecodeCloseEnough) return false;
            if (Math.Abs(this.PlaylistSecondsElapsed - otherUpdate.PlaylistSecondsElapsed) > ddrTimecodeCloseEnough) return false;  
            if (Math.Abs(this.PlaylistSecondsRemaining - otherUpdate.PlaylistSecondsRemaining) > ddrTimecodeCloseEnough) return false;
            if (Math.Abs(this.FileDurationInSeconds - otherUpdate.FileDurationInSeconds) > ddrTimecodeCloseEnough) return false;         
            if (this.ClipIndex != otherUpdate.ClipIndex) return false;
            if (this.NumClips != otherUpdate.NumClips) return false;
            if (this.IsMandatory != otherUpdate.IsMandatory) return false;
            return true;
        }

        public string DdrName { get; set; }
        public int DdrIndex { get; set; }
        public double ClipSecondsElapsed { get; set; }
        public double ClipSecondsRemaining { get; set; }
        public double ClipEmbeddedTimecode { get; set; }
        public double ClipIn { get; set; }
        public double ClipOut { get; set; }
        public double FileDurationInSeconds { get; set; }
        public double ClipFrameRate { get; set; }
        public double PlaylistSecondsElapsed { get; set; }
        public double PlaylistSecondsRemaining { get; set; }
        public int ClipIndex { get; set; }
        public int NumClips { get; set; }
        public bool IsMandatory { get; set; }	
	    public int PresetIndex { get; set; }

    }
    public class DdrTcClient
    {
        public string Name
        {
            get;
            set;
        }

        public int NumFailures
        {
            get;
            set;
        }

        /// <summary>
        /// A new client starts with no failures.
        /// </summary>
        public DdrTcClient(string name)
        {
            this.Name = name;
            this.NumFailures = 0;
        }
    }
}
