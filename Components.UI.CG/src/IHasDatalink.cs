namespace Components.UI.CG
{
    /// <summary>
    /// A title window that redraws when a data link it shows changes.
    /// </summary>
    public interface IHasDatalink
    {
        void OnDataLinkChanged();
    }
}
