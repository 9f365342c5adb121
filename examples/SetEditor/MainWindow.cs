// An example host of the set editor: a window that does the host's part of IVSE_app and no more.
// Recent projects are kept in memory; help, about and update do nothing.
using System;
using System.Collections.Generic;
using System.Windows;
using Components.UI.Holoset;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;

namespace SetEditor
{
    public class MainWindow : Window, IVSE_app
    {
        private readonly HolosetEditorControl _editor;
        private readonly List<string> _recentProjects = new List<string>();

        [STAThread]
        public static void Main()
        {
            // The control checks this registration before export and the installer.
            Registration.InitRegistrationObject(ProductCategory.Creative);
            new Application().Run(new MainWindow());
        }

        public MainWindow()
        {
            Title = "Set Editor";
            Width = 1280;
            Height = 800;
            Content = _editor = new HolosetEditorControl("", Access.Setting("/user_interface/palette")) { ParentApp = this, IsStandalone = true };
        }

        public void SetOverlays(bool actionSafe, bool titleSafe, bool centerCross)
        {
            _editor.SetOverlays(actionSafe, titleSafe, centerCross);
        }

        public void OnOpenHelp(object sender, RoutedEventArgs e) { }

        public void OnAboutBoxOpen(object sender, RoutedEventArgs e) { }

        public void OnUpdateClicked(object sender, RoutedEventArgs e) { }

        public void OnViewMenuClick(object sender, RoutedEventArgs e) { }

        public void OnFileNewClick(object sender, RoutedEventArgs e)
        {
            _editor.CreateNewProject();
        }

        public void OnOpenClick(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Holoset Project|*.hsproj" };
            if (dialog.ShowDialog(this) != true)
                return;
            _editor.Open(dialog.FileName);
            AddMRUproject(dialog.FileName);
        }

        public void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>The folder the installer's set is compiled into.</summary>
        public string OpenInstallDialog(string projectName)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = projectName })
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : null;
        }

        /// <summary>No installer maker is part of this example: the compiled set stays in the chosen folder.</summary>
        public void CreateEffectInstaller(string srcEffect) { }

        public void AddMRUproject(string project)
        {
            _recentProjects.Remove(project);
            _recentProjects.Insert(0, project);
        }

        public List<string> GetRecentProjects()
        {
            return _recentProjects;
        }
    }
}
