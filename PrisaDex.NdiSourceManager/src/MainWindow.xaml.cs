/*
 * Main window of the source manager. At startup it loads the source list from the registry into an
 * NdiSourceManager, which also serves as the bindings' DataContext. Users add sources by picking a
 * brand in a combo box and edit them through a dialog. They delete sources with a row button or
 * the Delete key. These changes touch only the in-memory CameraList until Okay or the close button
 * calls SaveToRegistry, while Cancel discards them. The window also handles dragging, minimizing,
 * branding that depends on the product name, and the logo flare animations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Framework.UI;
using Microsoft.Win32;

namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns null if the running Application is not App, and the constructor then throws when
        /// it reads ProductName.
        /// </summary>
        public PrisaDex.NdiSourceManager.App theApp { get { return Application.Current as PrisaDex.NdiSourceManager.App; } }

        /// <summary>
        /// Runs before InitializeComponent so the data exists when bindings attach.
        /// </summary>
        private void _initData()
        {
            // Both ndiSourceManager and regPath are set by field initializers, which run before
            // any constructor body, so they are ready here.
            ndiSourceManager.LoadFromRegistry(regPath);

            DataContext = ndiSourceManager;
        }

        public NdiSourceManager ndiSourceManager = new NdiSourceManager();
        private string regPath = "SOFTWARE\\NDI\\URLs";

        public MainWindow()
        {
            _initData();
            this.InitializeComponent();

            // The product name is compared without regard to case. The four listed products hide
            // the logo grid and use the localized "IPSourceManager" title; every other product
            // shows the logo. A null ProductName throws.
            if( theApp.ProductName.ToLower() == "vectar" || theApp.ProductName.ToLower() == "verdi" || theApp.ProductName.ToLower() == "selroto_sdi_io" || theApp.ProductName.ToLower() == "selroto_2110_io" )
            {
                ZennoNiaLogoGrid.Visibility = Visibility.Collapsed;
                TitleTextBlock.Text = Framework.UI.Localization.LocalizedString.GetStringResource("IPSourceManager");
                TitleTextBlock.Margin = new Thickness(5, 0, 0, 0);
            }
            else
            {
                ZennoNiaLogoGrid.Visibility = Visibility.Visible;
            }
        }

        private void Header_grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box acts as an "add" menu: each selected index picks a brand from
            // CameraBrands.
            ComboBox combobox = sender as ComboBox;
            if (combobox == null || combobox.SelectedIndex == -1)
                return;

            var cameraBrand = ndiSourceManager.CameraBrands[combobox.SelectedIndex];
            // Resetting to -1 lets the same brand be picked again. It also raises this handler a
            // second time, and that call returns at the -1 check.
            combobox.SelectedIndex = -1;

            // The default name counts existing sources of the same manufacturer plus one. For
            // example, with two Lorvolin sources the new one is named "Lorvolin 3".
            int cameraNumber = 1;
            for (int i = 0; i < ndiSourceManager.CameraList.Count; i++)
            {
                if(ndiSourceManager.CameraList[i].Manufacturer == cameraBrand.Manufacturer)
                {
                    cameraNumber++;
                }
            }

            // The blank model is named first, so the dialog opens with the default name filled in.
            var newModel = cameraBrand.CreateCameraModel();
            newModel.CameraName = cameraBrand.Manufacturer + " " + cameraNumber;
            IpCameraModel model = (IpCameraModel)DialogModel.OpenDialog(newModel, Application.Current.MainWindow);
            model.Close();

            // The new source is added only when the dialog's result is exactly true; false and
            // null both discard it.
            if (model.DialogResult == true)
            {
                ndiSourceManager.CameraList.Add(model);
            }
        }

        public void OpenEditDialog(IpCameraModel model)
        {
          IpCameraModel newmodel = (IpCameraModel)DialogModel.OpenDialog( model, Application.Current.MainWindow);
          newmodel.Close();

          // When this condition holds, the returned model replaces the original at the same index,
          // so the order of the list is kept.
          if ( newmodel.DialogResult != true )
            {
                var index = ndiSourceManager.CameraList.IndexOf(model);
                ndiSourceManager.CameraList.RemoveAt(index);
                ndiSourceManager.CameraList.Insert(index, newmodel);
            }
        }

        public void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a spot whose DataContext is not a source model, such as an empty
            // area, opens nothing.
            var model = ((FrameworkElement) e.OriginalSource).DataContext as IpCameraModel;
            if (model != null)
            {
                OpenEditDialog(model);
            }
        }

        public void OnEditItemClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            var button = sender as System.Windows.Controls.Button;
            if (button == null)
                return;

            var model = button.DataContext as IpCameraModel;
            OpenEditDialog(model);
        }

        public void OnDeleteItemClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            var button = sender as System.Windows.Controls.Button;
            if (button == null)
                return;

            var model = button.DataContext as IpCameraModel;
            // Only the in-memory list changes here; the registry is written later by Okay or the
            // close button.
            ndiSourceManager.CameraList.Remove(model);
        }

        private void SaveCameraDataToRegistry()
        {
            ndiSourceManager.SaveToRegistry();
        }

        public void OnMinimizeClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            this.WindowState = WindowState.Minimized;
        }

        public void OnCloseClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            // Saves before ending the whole application with exit code 1.
            SaveCameraDataToRegistry();
            Application.Current.Shutdown(1);

        }

        public void OnOkayClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            SaveCameraDataToRegistry();
            this.Close();
        }

        public void OnCancelClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            // Closes without saving, so edits made in this session are not written to the
            // registry.
            this.Close();
        }

        /// <summary>
        /// Walks up the visual tree from the parent of child and returns the first element of type
        /// T, or null when the root is passed. The child itself is never tested. For example,
        /// starting from a ListViewItem returns its containing ListView.
        /// </summary>
        public T GetAncestorOfType<T>(FrameworkElement child) where T : FrameworkElement
        {
            if (child == null)
                return null;

            var parent = VisualTreeHelper.GetParent(child);

            if (parent != null && !(parent is T))
                return GetAncestorOfType<T>((FrameworkElement)parent);

            return (T)parent;
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if( e.Key == Key.Delete )
            {
                // Deletion runs only when the focused element is a ListViewItem. Any other focus
                // turns into null here, and the lookup then returns null, so nothing is removed.
                var focusedItem = FocusManager.GetFocusedElement(this);
                ListView listview = GetAncestorOfType<ListView>(focusedItem as ListViewItem);
                if (listview == null || listview.SelectedIndex < 0)
                    return;
                else
                {
                    // This relies on the ListView's selected index matching the position of the
                    // same source in CameraList.
                    ndiSourceManager.CameraList.RemoveAt(listview.SelectedIndex);
                }
            }
        }

        public virtual void OnLogoMouseLeave(object sender, MouseEventArgs e)
        {
            // Passing true to Begin makes the storyboard controllable, which the later Pause and
            // Resume calls need.
            var flareoffSb = this.FindResource("flareoff") as Storyboard;

            if (flareoffSb != null) flareoffSb.Begin(this, true);

            var flareonSb = this.FindResource("flareon") as Storyboard;

            if (flareonSb != null) flareonSb.Pause(this);

            // After 1200 ms the continuation runs on a thread-pool thread, so Dispatcher.Invoke
            // moves it back to the UI thread before it touches elements. It pauses every flare
            // storyboard only when the flare has faded out (opacity below 0.001); otherwise it
            // leaves the animations alone.
            Task.Delay(1200).ContinueWith(_ =>
              this.Dispatcher.Invoke(() =>
              {
                  if (this.flareimage.Opacity < 0.001)
                  {
                      var flaref = this.FindResource("flarerotate2") as Storyboard;

                      if (flaref != null) flaref.Pause(this);

                      if (flareoffSb != null) flareoffSb.Pause(this);
                      if (flareonSb != null) flareonSb.Pause(this);
                  }
              }));
        }

        public virtual void OnLogoMouseEnter(object sender, MouseEventArgs e)
        {
            var flareSb = this.FindResource("flarerotate2") as Storyboard;

            // Resumes the rotation that the leave handler may have paused, then restarts the
            // fade-in from the beginning.
            if (flareSb != null) flareSb.Resume(this);

            var flareon = this.FindResource("flareon") as Storyboard;

            if (flareon != null) flareon.Begin(this, true);
        }

        public void OnUrlClicked(object sender, RoutedEventArgs e)
        {
            string url = "http://video-network.example";
            try
            {
                // Opens the link with the system's default handler. Any exception is swallowed, so
                // if the link cannot be opened the window just stays as it is.
                Process.Start(url);

            }
            catch
            {

            }
        }

    }
}
