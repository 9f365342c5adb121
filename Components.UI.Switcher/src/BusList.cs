using System.Collections.Generic;
using Framework.UI.Localization;

namespace Components.UI.Switcher
{
    /// <summary>The switcher's output buses: program and preview.</summary>
    public class BusList : List<Bus>
    {
        public BusList()
        {
            Add(new Bus("program", Strings.Program, Rows.Program, "output"));
            Add(new Bus("preview", Strings.Preview, Rows.Preview, "preview"));
        }

        /// <summary>The switcher's list once it is constructed; a fresh one before.</summary>
        public static BusList GetBusList()
        {
            return Switcher.Buses ?? new BusList();
        }
    }
}
