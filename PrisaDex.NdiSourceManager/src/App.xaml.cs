using System;
using System.Windows;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Opens MainWindow. "-product NAME" names the product the window is shown for.
    /// </summary>
    public partial class App : Application
    {
        public string ProductName { get; private set; } = "";

        protected override void OnStartup(StartupEventArgs args)
        {
            base.OnStartup(args);

            int i = Array.FindIndex(args.Args, a => String.Equals(a, "-product", StringComparison.OrdinalIgnoreCase));
            if (i >= 0 && i + 1 < args.Args.Length)
                ProductName = args.Args[i + 1];
        }
    }
}
