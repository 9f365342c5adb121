namespace Components.UI.Switcher
{
    /// <summary>The levers of an M/E, as named in its state XML.</summary>
    public enum eElements { bkgd, dsk1, dsk2, dsk3, dsk4, ftb, source_a, source_b, source_c, source_d }

    /// <summary>Which lever a T-bar drives.</summary>
    public enum eTBarType { BKGD, DSK1, DSK2, DSK3, DSK4, FTB }
}
