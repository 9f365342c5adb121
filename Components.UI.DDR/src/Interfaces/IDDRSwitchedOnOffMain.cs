namespace Components.UI.DDR.Interfaces
{
    /// <summary>
    /// A deck that auto play tells when its column goes on or off the main program output. Name
    /// and Tag (the switcher module id) find the deck's column.
    /// </summary>
    public interface IDDRSwitchedOnOffMain
    {
        string Name { get; }

        object Tag { get; set; }

        void DDRSwitchedOnMain(bool extendPlay);

        void DDRSwitchedOffMain(bool extendPlay);
    }
}
