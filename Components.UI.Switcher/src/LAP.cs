namespace Components.UI.Switcher
{
    /// <summary>A look-ahead preview: what the next take will put on air, as the look-ahead event reports it.</summary>
    public class LAP
    {
    }
}
