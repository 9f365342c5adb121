// SCRATCH - not to be committed
namespace Framework.UI.Video
{
    public class zzTM { public bool IsEnabled; public bool IsEnabledGlobally; public string SelectedOnEvent; public string SelectedOffEvent; public event System.EventHandler InputTallyMacroChanged; }
    public class zzOT { public bool IsUiEnabled; }
    public interface IInput { System.Collections.Generic.Dictionary<string, zzTM> InputTallyMacrosS { get; } bool AreAnyTallyEventsEnabled { get; set; } bool HotspotsEnabled { get; set; } zzOT ObjectTracking { get; } }
}
