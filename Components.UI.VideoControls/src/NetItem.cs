namespace Components.UI.VideoControls
{
    /// <summary>
    /// An entry of the network source list: a source (or IP camera) with its address, or one of
    /// the entries that open the add-camera dialog (AVC, AVC_DAMP, AVC_RTSP).
    /// </summary>
    public class NetItem
    {
        public enum ItemType
        {
            Source,
            AVC,
            AVC_DAMP,
            AVC_RTSP
        }

        public NetItem(string name, string address, ItemType type)
        {
            Name = name;
            Address = address;
            Type = type;
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public ItemType Type { get; private set; }
    }

    /// <summary>
    /// How a net input's list shows one NetItem.
    /// </summary>
    public class DisplayNetItem
    {
        public DisplayNetItem(NetItem item)
        {
            Item = item;
        }

        public NetItem Item { get; private set; }
    }
}
