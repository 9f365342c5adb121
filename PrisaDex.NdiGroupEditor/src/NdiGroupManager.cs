/*
 * Holds the editor's state: receive and output GroupModel lists, a NetworkModel list and one
 * MulticastModel, all created empty in the constructor so that they start non-null.
 */
using System.Collections.ObjectModel;

namespace PrisaDex.NdiGroupEditor
{
    public class NdiGroupManager
    {
        public ObservableCollection<GroupModel> ReceiveList { get; set; }
        public ObservableCollection<GroupModel> OutputList { get; set; }
        public ObservableCollection<NetworkModel> NetworkList { get; set; }
        public MulticastModel MulticastData { get; set; }

        public NdiGroupManager()
        {
            ReceiveList = new ObservableCollection<GroupModel>();
            OutputList = new ObservableCollection<GroupModel>();
            NetworkList = new ObservableCollection<NetworkModel>();
            MulticastData = new MulticastModel();
        }
    }
}
