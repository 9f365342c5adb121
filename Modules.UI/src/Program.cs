using System;

namespace Modules.UI
{
    /// <summary>
    /// The program's start: passes its argument to TApp.zennonia_launch, as the launcher did.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            TApp.zennonia_launch(args.Length > 0 ? args[0] : null);
        }
    }
}
