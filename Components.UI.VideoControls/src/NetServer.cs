using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The network sources the net inputs choose from: the entries that add an IP camera, then
    /// the cameras the user added. Each change is passed to every net input.
    /// </summary>
    public class NetServer
    {
        public static NetServer g_instance;

        private readonly List<NetInput> _inputs = new List<NetInput>();

        /// <summary>
        /// With makeGlobal set this server becomes g_instance.
        /// </summary>
        public NetServer(bool makeGlobal)
        {
            Items = new ObservableCollection<NetItem>
            {
                new NetItem("Add IP camera...", null, NetItem.ItemType.AVC),
                new NetItem("Add RTSP camera...", null, NetItem.ItemType.AVC_RTSP),
            };
            if (makeGlobal)
                g_instance = this;
        }

        public ObservableCollection<NetItem> Items { get; private set; }

        /// <summary>
        /// The net input of the column at columnIndex, or null.
        /// </summary>
        public NetInput GetNetInput(int columnIndex)
        {
            return _inputs.Find(i => i.ColumnIndex == columnIndex);
        }

        public void AddNetInput(NetInput input)
        {
            _inputs.Add(input);
            input.UpdateLiveCollection();
        }

        /// <summary>
        /// Adds the camera a confirmed add dialog names; a cancelled dialog adds nothing.
        /// </summary>
        public void AddIpCameraItem(IpCameraDialog dialog)
        {
            if (!dialog.PopupResult || string.IsNullOrEmpty(dialog.ResultAddress))
                return;
            Items.Add(new NetItem(string.IsNullOrEmpty(dialog.ResultName) ? dialog.ResultAddress : dialog.ResultName, dialog.ResultAddress, NetItem.ItemType.Source));
            UpdateInputs();
        }

        /// <summary>
        /// Removes an added camera; the add entries stay.
        /// </summary>
        public void RemoveIPCamera(NetItem item)
        {
            if (item == null || item.Type != NetItem.ItemType.Source || !Items.Remove(item))
                return;
            UpdateInputs();
        }

        private void UpdateInputs()
        {
            foreach (var input in _inputs)
                input.UpdateLiveCollection();
        }
    }
}
