/*
 * Groups a title host, one bin item and an observable collection of preset items as plain settable
 * properties, with no validation or change notification.
 */
namespace Components.UI.Switcher
{
    public class FrameBufferTitle
    {
        public Components.UI.CG.ITitleHost Host
        {
            get;
            set;
        }
        public Components.UI.VideoControls.FBBinDataItem BinItem
        {
            get;
            set;
        }
        /// <summary>
        /// Replacing this property swaps the whole collection, so anything subscribed to the old
        /// collection's change events does not see items in the new one.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Components.UI.VideoControls.FBBinDataItem> SimplePresets
        {
            get;
            set;
        }
    }



}
