/*
 * Declares the contract a host application implements: WPF routed-event handlers for help, about,
 * update, view and file commands, overlay toggles, effect installation, and a most-recently-used
 * project list that AddMRUproject feeds and GetRecentProjects reads.
 */
namespace Components.UI.Holoset
{
    using System.Collections.Generic;
    using System.Windows;

    public interface IVSE_app
    {
        void SetOverlays(bool actionSafe, bool titleSafe, bool centerCross);

        /// <summary>
        /// These handlers match the RoutedEventHandler signature, so an implementation can attach
        /// them directly to WPF menu or button events.
        /// </summary>
        void OnOpenHelp(object sender, RoutedEventArgs e);

        void OnAboutBoxOpen(object sender, RoutedEventArgs e);

        void OnUpdateClicked(object sender, RoutedEventArgs e);

        void OnViewMenuClick(object sender, RoutedEventArgs e);

        void OnFileNewClick(object sender, RoutedEventArgs e);

        void OnOpenClick(object sender, RoutedEventArgs e);

        void OnCloseClick(object sender, RoutedEventArgs e);

        string OpenInstallDialog(string projectName);

        void CreateEffectInstaller(string srcEffect);

        /// <summary>
        /// Keeps track of the most recently used projects.
        /// </summary>
        void AddMRUproject(string project);

        List<string> GetRecentProjects();
    }
}
