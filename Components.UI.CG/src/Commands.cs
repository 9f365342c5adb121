/*
 * Declares two shared routed commands that open and close title editing.
 */
#pragma warning disable 1591

using System.Windows.Input;

namespace Components.UI.CG
{
    public static class Commands
    {
        public static RoutedCommand TitleEditOpen = new RoutedCommand();
        public static RoutedCommand TitleEditClose = new RoutedCommand();
    }
}

#pragma warning restore 1591
