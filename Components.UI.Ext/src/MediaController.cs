/*
 * Passes lists of newly added clips to MediaAddedEvent subscribers. Before raising the event, it
 * records the input number and selection flag on the controller so handlers can read them. Nothing
 * is recorded or raised when there are no subscribers or the list is null or empty.
 */
using System;
using System.Collections.Generic;
using Components.UI.DDR.Models;

namespace Components.UI.Ext
{
    public class MediaController
    {
        public delegate void MediaAddedEventHandler(object sender, MediaAddedEventArgs e);

        public event MediaAddedEventHandler MediaAddedEvent;
        public int InputNum { get; set; }
        public bool RetrieveSelection { get; set; }

        public void MediaAdded(List<ClipModel> mediaAdded, int input_no, bool retrieve_selection)
        {
            if (MediaAddedEvent != null && mediaAdded != null && mediaAdded.Count > 0)
            {
                InputNum = input_no;
                RetrieveSelection = retrieve_selection;
                MediaAddedEvent(this, new MediaAddedEventArgs(mediaAdded));
            }
        }
    }

    public class MediaAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the caller's list reference, so changes made by handlers are visible to the
        /// caller.
        /// </summary>
        public MediaAddedEventArgs(List<ClipModel> mediaAdded)
        {
            MediaFilesAdded = mediaAdded;
        }

        public List<ClipModel> MediaFilesAdded { get; set; }
    }
}
