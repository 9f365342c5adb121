/*
 * Encoder kinds and item filters, each numbered consecutively from zero.
 */
namespace Components.UI.RemoteStreaming
{
    public enum EncoderType
    {
        eSwitcher = 0,
        ePipe = 1,
        eSimulation = 2,
    }

    public enum eItemType
    {
        AllItems = 0,
        StreamItems = 1,
        RecordItems = 2,
    }
}
