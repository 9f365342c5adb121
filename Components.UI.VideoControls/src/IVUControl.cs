/*
 * A VU meter contract that takes levels by index, can drive slave meters, and has separate calls
 * to update, render and clear.
 */
namespace Components.UI.VideoControls
{
    public interface IVUControl
    {
        bool IsSlave { get; set; }

        void UpdateVU(int index, double value);
        void AddSlave(IVUControl slave);
        void RemoveSlave(IVUControl slave);
        void ClearSlaves();
        int UpdateRender();
        void ClearVU();
    }
}
