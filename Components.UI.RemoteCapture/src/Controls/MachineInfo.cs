namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// What the window knows of the machine it runs on.
    /// </summary>
    public class MachineInfo
    {
    }
}
