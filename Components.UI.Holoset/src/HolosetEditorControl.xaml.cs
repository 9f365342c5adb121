/*
 * Hosts the editor for a panoramic set project: a background image with an optional mask projected
 * as a cube map, up to four test video layers, eight view presets, and a live preview drawn
 * through HolosetPreview. UI handlers copy control values into fields and raise _settingsUpdated.
 * A background thread polls that flag, reloads the native cube map and uploads it at rising
 * resolutions while holding a lock on the preview object. View and layer changes set m_newMove,
 * which a 30 ms timer turns into renders. OnControlLoaded must run first, because it creates the
 * preview that project, layer and export code call into.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using FrameWork.Versions.Base.CLR;
using Components.UI.Config;
using Components.UI.WindowedControls;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Components.UI.LiveSetControls;
using Components.UI.FileBrowsers;
using Components.UI.Holoset.Models;
using Framework.UI;
using Framework.UI.Localization;

namespace Components.UI.Holoset
{
    /// <summary>
    /// Interaction logic for HolosetEditorControl.xaml
    /// </summary>
    public partial class HolosetEditorControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// All three properties share DP_PositionChanged, so every change to them, including each
        /// animation tick, schedules a render. They are written through animations rather than
        /// SetValue, as PreviewOffset explains.
        /// </summary>
        public static DependencyProperty PreviewOffsetXProperty = DependencyProperty.Register("PreviewOffsetX", typeof(double), typeof(HolosetEditorControl), new PropertyMetadata(DP_PositionChanged));
        public static DependencyProperty PreviewOffsetYProperty = DependencyProperty.Register("PreviewOffsetY", typeof(double), typeof(HolosetEditorControl), new PropertyMetadata(DP_PositionChanged));
        public static DependencyProperty PreviewScaleProperty = DependencyProperty.Register("PreviewScale", typeof(double), typeof(HolosetEditorControl), new PropertyMetadata(DP_PositionChanged));

        /// <summary>
        /// Size of the "thumbnail" output state that OnControlLoaded registers; Save renders the
        /// PNG written beside a project at this size.
        /// </summary>
        private const int ThumbnailWidth = 196;
        private const int ThumbnailHeight = 110;
        private const int HighresPreviewWidth = 960;
        private const int HighresPreviewHeight = 537;

        /// <summary>
        /// Number of view presets a project always has. New projects create exactly this many, and
        /// Open pads a short list with defaults and ignores any extra saved presets.
        /// </summary>
        private const int PRESETS_COUNT = 8;

        /// <summary>
        /// Name of the user-settings node that holds the recent background and mask lists, the
        /// recent projects and the last project folder.
        /// </summary>
        private const string APP_SETTINGS_NAME = "holoset_app";

        /// <summary>
        /// Screen position in Windows Forms coordinates, captured on mouse down and passed to
        /// HolosetPanAndZoomControl.DragDelta on every mouse move.
        /// </summary>
        private System.Drawing.Point m_cursorPosition = new System.Drawing.Point();
        /// <summary>
        /// Button that started the current drag, or null when no drag is active. Mouse up compares
        /// against it so that only that button ends the drag.
        /// </summary>
        private MouseButton? m_mouseDown = null;
        private bool m_initialized = false;

        /// <summary>
        /// Host application that receives menu actions, recent-project updates and installer
        /// requests. Many handlers do nothing while it is null.
        /// </summary>
        public IVSE_app ParentApp { get; set; }

        /// <summary>
        /// Native cube map state built once from the embedded grid image in OnControlLoaded.
        /// CubeMapThread switches to it whenever no background image is set and never releases it.
        /// </summary>
        private IntPtr _gridState;
        /// <summary>
        /// Bitmap the "preview" output state renders into. The preview timer and mouse up put it
        /// back as the image source when another source is showing.
        /// </summary>
        private WriteableBitmap m_previewBitmapSource;

        /// <summary>
        /// Folder the standalone save dialog opens in. It is read from user settings on load and
        /// written back after each save dialog.
        /// </summary>
        private string _lastProjecDir;

        private string _fileName;
        private string _backgroundImageFileName;
        private string _backgroundAlphaImageFileName;
        /// <summary>
        /// Set by UpdateSettings on the UI thread and cleared by CubeMapThread. It is the only
        /// signal that makes the worker rebuild or re-upload the cube map.
        /// </summary>
        private bool _settingsUpdated = false;

        // Settings
        private double _x_fov;
        /// <summary>
        /// Horizontal and vertical field of view in degrees, as last applied. CubeMapThread passes
        /// both to SetCubeMapImage with every upload.
        /// </summary>
        private double _y_fov;
        /// <summary>
        /// 0 is texture mode and 1 is polar mode. CalculateVFov branches on it, and SetCubeMapImage
        /// receives it as a flag that is true only for 0.
        /// </summary>
        private int _cameraMode;
        private bool _maskInverted = false;
        /// <summary>
        /// Camera presets bound to CameraPresetCombo. Selecting one writes its two FOV values into
        /// the sliders.
        /// </summary>
        private readonly ObservableCollection<SettingsModel> _settingsPresets;
        /// <summary>
        /// Raised while the preset list is cleared, so the selection change that clearing causes is
        /// ignored by CameraPresetCombo_SelectionChanged.
        /// </summary>
        private bool _lockSettingsPresetChange = false;

        /// <summary>
        /// m_newMove is set by anything that changes the view or the layers and is consumed by
        /// PreviewTimerHandler. m_lastRender marks the last render for the timer's 500 ms quiet
        /// check.
        /// </summary>
        private DispatcherTimer m_previewTimer;
        private DateTime m_lastRender;
        private bool m_newMove = false;

        /// <summary>
        /// Set by every layer change and cleared when the preset popup opens, so preset thumbnails
        /// are refreshed only after a layer has actually changed.
        /// </summary>
        private bool _layersBeenUpdated = false;
        private DateTime _lastPreviewUpdate;
        private DispatcherTimer _animateTimer;

        private Window m_BrowserPopup;

        /// <summary>
        /// Raised by view, layer and settings edits and cleared by Save, Open and CreateNewProject.
        /// While it is set, closing and exporting first offer to save.
        /// </summary>
        private bool projectChanged;
        private HolosetPreview _holosetPreview;
        /// <summary>
        /// Suppresses writes to the recent-file lists in user settings while LoadRecentFiles fills
        /// the browsers from those same lists.
        /// </summary>
        private bool _lockRecentFilesChanges;
        /// <summary>
        /// While true, UpdateSettings returns at once. Callers raise it around batches of control
        /// changes and apply the settings once afterwards.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// NDI finder handle. It is created on the first opening of the export menu and then reused
        /// for each later opening.
        /// </summary>
        private IntPtr _NdiFind = IntPtr.Zero;

        /// <summary>
        /// Display name taken from FileName, or "Untitled" when there is none. Export folders and
        /// output file names are built from it.
        /// </summary>
        private string ProjectName { get; set; }

        #region Online

        /// <summary>
        /// Folder the current export writes to. It is reset for each export and combined with
        /// ProjectName to form the .liveset path.
        /// </summary>
        private string remoteExportLoc = string.Empty;

        #endregion

        #region vse related

        public const string VSE_PRODUCT = "VSE";
        public const string REGISTRATION_URL = "http://register.example/register.aspx?ProductID={0}&VersionId={1}&ToasterId={2}";
        public const string UPDATE_URL_USA = "http://support.example/updates/updates.aspx?p={0}&v={1}&s=1&l={2}";
        public const string UPDATE_URL_MULTISTANDARD = "http://support.example/updates/updates.aspx?p={0}&v={1}&s=2&l={2}";

        public const string PRODUCTID_VSE = "47";
        public const string REGISTRATION_VERSION_VSE = "67";

        public const string UPDATE_VERSION_VSE = "1";
        public const string UPDATE_LEVEL_VSE = "2";

        /// <summary>
        /// Makes a second Compile return at once while one runs. The worker clears it in its
        /// finally block when compiling ends.
        /// </summary>
        private bool exportinprogress = false;
        private const string XML_OUT_ADDR = "vseprogress:command";

        #endregion

        public HolosetEditorControl(string product = "", string paletteName = "")
        {
            // _loading is held during InitializeComponent so control events raised while the XAML
            // builds do not run UpdateSettings.
            _loading = true;
            InitializeComponent();
            _loading = false;

            // The user-settings handler is initialized here, before OnControlLoaded reads the last
            // project folder and the recent lists from it.
            UserHandler.GetUserHandler().InitUserHandler();

            _settingsPresets = new ObservableCollection<SettingsModel>();

            // The Verdi and Vectar products get the alternate logo and About text; any other or
            // empty product gets the default branding.
            if (!string.IsNullOrEmpty(product) && (product.Equals("Verdi", StringComparison.OrdinalIgnoreCase) || product.Equals("Vectar", StringComparison.OrdinalIgnoreCase)))
            {
                NewTek_Logo.Visibility = System.Windows.Visibility.Collapsed;
                AboutMenu.Header = LocalizedString.GetStringResource("AboutSelrotoVirtualSetEditor");
                GalvavikLogo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NewTek_Logo.Visibility = System.Windows.Visibility.Visible;
                AboutMenu.Header = LocalizedString.GetStringResource("AboutNewTekVirtualSetEditor");
                GalvavikLogo.Visibility = System.Windows.Visibility.Collapsed;
            }

            // A palette name picks the folder of the shared brush dictionary in the styles
            // assembly; without one the Onyx palette is used. Each construction merges another
            // dictionary into the application resources.
            if (!string.IsNullOrEmpty(paletteName))
                Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(string.Format("/Components.UI.Styles;Component/{0}/Brushes-Shared.xaml", paletteName), UriKind.Relative)) as ResourceDictionary);
            else
                Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(string.Format("/Components.UI.Styles;Component/Onyx/Brushes-Shared.xaml"), UriKind.Relative)) as ResourceDictionary);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern IntPtr FindWindow(IntPtr strClassName, string strWindowName);

        [System.Runtime.InteropServices.DllImport("user32")]
        static extern int SetWindowPos(IntPtr hWnd, int hwndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr SetFocus(IntPtr hWnd);

        public const int HWND_TOP = 0;
        public const int HWND_BOTTOM = 1;
        public const int HWND_TOPMOST = -1;
        public const int HWND_NOTOPMOST = -2;

        const UInt32 SWP_NOSIZE = 0x0001;
        const UInt32 SWP_NOMOVE = 0x0002;
        const UInt32 SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Loaded can fire again when the control is re-parented, so setup runs only once.
        /// </summary>
        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            if (m_initialized)
                return;
            m_initialized = true;

            // The Check Updates menu is shown only when the registration object reports a
            // registered install.
            if (!FrameWork.Versions.Base.CLR.Registration.GetRegistrationObject().IsRegistered())
            {
                CheckUpdatesMenu.Visibility = System.Windows.Visibility.Collapsed;

            }
            else
            {
                CheckUpdatesMenu.Visibility = System.Windows.Visibility.Visible;
            }

            // Each layer gets its own model with its index. SourceIndex is set after Changed is
            // hooked, but HolosetPreview is still null here, so the handler returns early.
            VideoLayerControl[] layers = new[] { layer1, layer2, layer3, layer4 };
            for (int i = 0; i < layers.Length; i++)
            {
                VideoLayerModel layerModel = new VideoLayerModel(i);
                layerModel.Changed += LayerModelChanged;
                layers[i].DataContext = layerModel;
                layerModel.SourceIndex = i;
            }

            // From here on HolosetPreview is non-null, so layer changes, renders and
            // SetVideoLayerImage start reaching the native side.
            HolosetPreview = new HolosetPreview();
            BitmapImage gridImage = new BitmapImage(new Uri("pack://application:,,,/Components.UI.Holoset;component/DefaultImages/Grid.png"));
            // Both sizes start at the grid image's pixel size, so CalculateVFov has a valid aspect
            // ratio before any background has been loaded.
            _cubeMapResolution = _gridResolution = new System.Drawing.Size(gridImage.PixelWidth, gridImage.PixelHeight);

            // Bgra32 pixels are 4 bytes each. The buffer is pinned only for the duration of the
            // native load call.
            int stride = gridImage.PixelWidth * 4;
            byte[] data = new byte[stride * gridImage.PixelHeight];
            gridImage.CopyPixels(data, stride, 0);
            GCHandle hnd = GCHandle.Alloc(data, GCHandleType.Pinned);
            _gridState = HolosetPreview.LoadCubeMapImage(hnd.AddrOfPinnedObject(), gridImage.PixelWidth, gridImage.PixelHeight);
            hnd.Free();

            CameraPresetCombo.ItemsSource = _settingsPresets;
            // Each browser gets an entry with a null path at the top, labelled Grid for the
            // background and Empty for the mask. A null selection means the grid background or no
            // mask.
            backgroundImageBrowser.InsertMenuItem(0, "Grid", null);
            Mask_combo.InsertMenuItem(0, "Empty", null);

            // This needs the preview created above and the browser placeholders inserted, because
            // the layer reset calls into HolosetPreview.
            CreateNewProject();

            // The combo is detached while the output states are created and attached again once
            // they exist.
            holosetCombo.HolosetPreview = null;

            double resAspect = 16.0 / 9.0;


            // Fits the largest 16:9 rectangle inside the current view size. For example, a
            // 1000x500 area gives 1000x562, which is too tall, so it becomes 888x500.
            int maxWidth = (int)Math.Max(Viewbox_grid.RenderSize.Width, holosetPreviewImage.RenderSize.Width);
            int maxHeight = (int)Math.Max(Viewbox_grid.RenderSize.Height, holosetPreviewImage.RenderSize.Height);

            int width = maxWidth;
            int height = (int)((double)width / resAspect);
            if (height > maxHeight)
            {
                width = (int)(maxHeight * resAspect);
                height = maxHeight;
            }
            holosetPreviewImage.Width = width;
            holosetPreviewImage.Height = height;
            // Output states are looked up by these names later: "preview" for every on-screen
            // render and "thumbnail" for the PNG that Save writes.
            HolosetPreview.AddOutputState("thumbnail", ThumbnailWidth, ThumbnailHeight);
            HolosetPreview.AddOutputState("preview", width, height);

            holosetCombo.HolosetPreview = HolosetPreview;
            holosetCombo.IsHoloset = true;

            // The bitmap has the same fitted size as the "preview" output state, so each render
            // fills it exactly.
            holosetPreviewImage.Source = (m_previewBitmapSource = new WriteableBitmap(width, height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgra32, null));
            UpdateHolosetPreview(0, new System.Windows.Point(0, 0));

            ((VideoLayerModel)layer1.DataContext).Enabled = true;


            // The timer runs on this control's dispatcher, so all preview renders happen on the UI
            // thread, while the cube map thread only raises m_newMove.
            m_previewTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(30), DispatcherPriority.Normal, PreviewTimerHandler, Dispatcher);
            m_previewTimer.Start();

            // Reads the last project folder from the node named by APP_SETTINGS_NAME.
            _lastProjecDir = UserHandler.GetUserHandler().GetAttribute("last_project_directory", "holoset_app");

            LoadRecentFiles();

            if (IsStandalone)
                Minimize_Button.Visibility = Visibility.Visible;

            // CreateNewProject has already raised _settingsUpdated, so the worker's first pass
            // compares the null background with the initial "-" and installs the grid state.
            Thread thread = new Thread(CubeMapThread) { IsBackground = true, Priority = ThreadPriority.AboveNormal, Name = "progressive cube map setter" };
            thread.Start();
        }

        /// <summary>
        /// Native preview wrapper shared by the UI thread and the cube map thread. It is null until
        /// OnControlLoaded runs, and several methods return early while it is null.
        /// </summary>
        public HolosetPreview HolosetPreview
        {
            get { return _holosetPreview; }
            set { _holosetPreview = value; }
        }

        /// <summary>
        /// The setter runs a zero-length animation instead of calling SetValue. A held animation
        /// would otherwise override a plain local value, so every write goes through the animation
        /// layer.
        /// </summary>
        public Point PreviewOffset
        {
            get { return new Point((double)GetValue(PreviewOffsetXProperty), (double)GetValue(PreviewOffsetYProperty)); }
            set
            {
                BeginAnimation(HolosetEditorControl.PreviewOffsetXProperty, CreateAnimation(value.X, 0));
                BeginAnimation(HolosetEditorControl.PreviewOffsetYProperty, CreateAnimation(value.Y, 0));
            }
        }
        /// <summary>
        /// Zoom value of the view. The mouse wheel keeps it at 0 or above, and the setter goes
        /// through the animation layer like PreviewOffset.
        /// </summary>
        public double PreviewScale
        {
            get { return (double)GetValue(PreviewScaleProperty); }
            set { BeginAnimation(HolosetEditorControl.PreviewScaleProperty, CreateAnimation(value, 0)); }
        }
        /// <summary>
        /// Starting an animation also starts a 10 ms watchdog. It clears IsAnimating once no offset
        /// or scale change has been seen for 100 ms, which DP_PositionChanged and
        /// MoveToSelectedPreset record in _lastPreviewUpdate.
        /// </summary>
        public bool IsAnimating
        {
            get { return holosetCombo.IsAnimating; }
            set
            {
                holosetCombo.IsAnimating = value;

                // set additinal animation time
                if (value)
                {
                    // The watchdog timer is created once and restarted for each animation. When it
                    // fires it sets IsAnimating to false through this same setter, which also
                    // stops it.
                    if (_animateTimer == null)
                    {
                        _animateTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(10), DispatcherPriority.Normal, (d, e) =>
                            {
                                if ((DateTime.Now - _lastPreviewUpdate).TotalMilliseconds > 100.0)
                                    IsAnimating = false;
                            }, Dispatcher);
                    }
                    _animateTimer.Start();
                }
                if (!value && _animateTimer != null)
                    _animateTimer.Stop();
            }
        }

        /// <summary>
        /// Standalone mode shows the minimize button, saves through a file dialog, and leaves out
        /// the local-machine entry in the export menu.
        /// </summary>
        public bool IsStandalone { get; set; }

        /// <summary>
        /// Changing the animation time restarts the move to the selected preset with the new
        /// duration.
        /// </summary>
        private void AnimateZoomSpeedSlider_TimeChanged(object sender, Components.UI.Controls.TimeDisplayChangedEventArgs e)
        {
            MoveToSelectedPreset();
        }

        /// <summary>
        /// Runs every 30 ms. A pending move renders at once without the refresh pass. When no move
        /// has happened for 500 ms and the image is not showing the preview bitmap, it renders once
        /// more with the refresh and restores that bitmap.
        /// </summary>
        private void PreviewTimerHandler(object sender, EventArgs e)
        {
            if (m_newMove)
            {
                m_newMove = false;
                UpdateHolosetPreview(PreviewScale, PreviewOffset, m_previewBitmapSource, true);
                m_lastRender = DateTime.Now;
            }
            else if ((DateTime.Now - m_lastRender).TotalMilliseconds > 500 && holosetPreviewImage.Source != m_previewBitmapSource)
            {
                UpdateHolosetPreview(PreviewScale, PreviewOffset, m_previewBitmapSource ,false);

                holosetPreviewImage.Source = m_previewBitmapSource;
                m_lastRender = DateTime.Now;
            }
        }

        private void SetNewMove(double scale, Point offset)
        {
            PreviewScale = scale;
            PreviewOffset = offset;
            m_newMove = true;
        }

        /// <summary>
        /// Only one button can drag at a time; a second button pressed during a drag is ignored.
        /// The cursor is hidden and the mouse captured so the drag keeps going outside the image.
        /// </summary>
        private void HolosetPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_mouseDown != null)
                return;

            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
            {
                m_mouseDown = e.ChangedButton;
                m_cursorPosition = System.Windows.Forms.Cursor.Position;

                holosetPreviewImage.CaptureMouse();
                System.Windows.Forms.Cursor.Hide();

                // Resetting m_lastRender pushes back the timer's quiet-period render while the
                // drag begins.
                m_lastRender = DateTime.Now;
            }
        }

        /// <summary>
        /// Only the button that started the drag ends it. The final view is rendered with the
        /// refresh pass and written into the selected preset.
        /// </summary>
        private void HolosetPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_mouseDown != e.ChangedButton)
                return;

            if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)
            {
                m_mouseDown = null;

                UpdateHolosetPreview(PreviewScale, PreviewOffset, m_previewBitmapSource, false);

                // Without a selected preset the final view is rendered but not stored anywhere.
                if (holosetCombo.LiveSetsList.SelectedItem != null)
                    holosetCombo.LiveSetsList.SelectedItem.SetOffsetScale(PreviewOffset, PreviewScale);

                if (holosetPreviewImage.Source != m_previewBitmapSource)
                    holosetPreviewImage.Source = m_previewBitmapSource;

                holosetPreviewImage.ReleaseMouseCapture();
                System.Windows.Forms.Cursor.Show();

                // Clearing m_newMove stops the timer from rendering the same view again without
                // the refresh pass right after the final render.
                m_newMove = false;
            }
        }

        /// <summary>
        /// Runs on every mouse move, not only during a drag. The handler does not check m_mouseDown
        /// itself; it passes it, null when no button is held, to HolosetPanAndZoomControl.DragDelta
        /// together with copies of the offset and scale that the callback writes back.
        /// </summary>
        private void HolosetPreviewDragDelta(object sender, MouseEventArgs e)
        {
            Point offset = PreviewOffset;
            double scale = PreviewScale;

            HolosetPanAndZoomControl.DragDelta(m_mouseDown, 
                                               m_cursorPosition, 
                                               HolosetPreview,
                                               ref offset, 
                                               ref scale,
                                               null,
                                               null,
                                               () =>
                                               {
                                                   // Both values are written through the animation
                                                   // layer, and m_newMove hands the render to the
                                                   // preview timer instead of rendering on each mouse
                                                   // event.
                                                   PreviewOffset = offset;
                                                   PreviewScale = scale;
                                                   m_newMove = true;

                                                   projectChanged = true;
                                               });
        }

        private void holosetPreviewImage_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Zoom step shrinks as scale grows and the result is clamped at 0. For example, at
            // scale 0 a wheel delta of 120 adds 120/30000 = 0.004; at scale 1 the divisor is
            // 30000/4, so the same delta adds 0.016.
            PreviewScale = Math.Max(0, PreviewScale + e.Delta / (30000.0 / (1 + PreviewScale * 3)));
            m_newMove = true;

            projectChanged = true;
        }

        private void UpdateHolosetPreview(double scale, Point offset)
        {
            UpdateHolosetPreview(scale, offset, false);
        }

        /// <summary>
        /// Renders into whatever bitmap is the image source; if that source is not a
        /// WriteableBitmap, the full overload returns without drawing.
        /// </summary>
        private void UpdateHolosetPreview(double scale, Point offset, bool lowres)
        {
            UpdateHolosetPreview(scale, offset, holosetPreviewImage.Source as WriteableBitmap, lowres);
        }

        private void UpdateHolosetPreview(double scale, Point offset, WriteableBitmap wb, bool lowres)
        {
            // The lowres argument only decides whether the native side refreshes: lowres=true
            // means a fast update with no refresh. After that it is forced to false, so the
            // "preview" output state is always used and "preview_low" is never looked up.
            bool doRefresh = !lowres;
            lowres = false;

            // Nothing is drawn before OnControlLoaded has created the preview and the bitmap.
            if (HolosetPreview == null || wb == null)
                return;
            HolosetOutputState outputState = null;
            outputState = _holosetPreview.GetOutputState(lowres ? "preview_low" : "preview");

            // The output state exists only after OnControlLoaded has added it, so this also covers
            // calls made before that point.
            if (outputState == null)
                return;
            
            // The preview object is shared with the cube map thread, which uploads textures under
            // the same lock.
            lock (_holosetPreview)
                _holosetPreview.Update(scale, offset, outputState, wb, doRefresh);

            // Keeps the selected preset's animation in step with the current view after every
            // render.
            holosetCombo.Preset.ApplyAnimation(PreviewOffset, PreviewScale, 0);

            // Because any render stamps m_lastRender, not just the timer's, each render postpones
            // the timer's quiet-period pass by another 500 ms.
            m_lastRender = DateTime.Now;
        }

        /// <summary>
        /// Turns each change reported by a layer model into the matching native call, picked by the
        /// ChangeType string. It then schedules a render and marks both presets and project as
        /// changed; an unknown type only does the scheduling and marking.
        /// </summary>
        private void LayerModelChanged(object sender, VideoLayerModel.ChangeEventArgs e)
        {
            if (HolosetPreview == null)
                return;

            VideoLayerModel m = (VideoLayerModel)sender;
            if (e.ChangeType == "Enabled")
            {
                if (m.Enabled && m.IsFirstSetup)
                {
                    // set initial posittion
                    m.RotationX = PreviewOffset.Y * 180 / Math.PI;
                    m.RotationY = PreviewOffset.X * 180 / Math.PI;
                    // The rotations are negated and the scale goes from percent to a fraction, so
                    // the default scale 10 becomes 0.1, the same value CreateNewProject passes
                    // directly.
                    HolosetPreview.SetVideoLayerPosition(m.LayerIndex, (float)m.Scale / 100.0, -(float)m.RotationX, -(float)m.RotationY, (float)m.RotationZ);
                    m.IsFirstSetup = false;
                }
                HolosetPreview.SetVideoLayerEnabled(m.LayerIndex, m.Enabled);
            }
            if (e.ChangeType == "IsMasked")
                HolosetPreview.SetVideoLayerIsMasked(m.LayerIndex, m.IsMasked);
            // Both a keying change and a source change reload the test image, because the image
            // file chosen depends on both values.
            if (e.ChangeType == "IsKeyed")
                SetVideoLayerImage(m.LayerIndex, m.SourceIndex, m.IsKeyed);
            if (e.ChangeType == "Source")
                SetVideoLayerImage(m.LayerIndex, m.SourceIndex, m.IsKeyed);
            if (e.ChangeType == "Position")
            {
                HolosetPreview.SetVideoLayerPosition(m.LayerIndex, (float)m.Scale / 100.0, -(float)m.RotationX, -(float)m.RotationY, (float)m.RotationZ);
                // Once a position has been set explicitly, the layer no longer turns to the view
                // direction the next time it is enabled.
                m.IsFirstSetup = false;
            }
            m_newMove = true;
            _layersBeenUpdated = true;

            projectChanged = true;
        }

        /// <summary>
        /// A path that no longer exists reverts the browser to its previous file. Clearing the
        /// background also clears and disables the mask.
        /// </summary>
        private void Background_Image_Mask_FileChanged(object sender, EventArgs e)
        {
            string filename = ((FileBrowseComboControl)sender).SelectedFile;
            if (!string.IsNullOrEmpty(filename) && !File.Exists(filename))
            {
                new OKDialog()
                    {
                        Owner = Application.Current.MainWindow,
                        Dialog_Title = { Content = LocalizedString.GetStringResource("Error") },
                        Dialog_Message = { Text = LocalizedString.GetStringResource("FileDoesNotExistEmark") }
                    }.ShowDialog();

                if (sender == backgroundImageBrowser)
                    ((FileBrowseComboControl)sender).SelectedFile = _backgroundImageFileName;
                else
                    ((FileBrowseComboControl)sender).SelectedFile = _backgroundAlphaImageFileName;

                return;
            }

            if (sender == backgroundImageBrowser && string.IsNullOrEmpty(backgroundImageBrowser.SelectedFile))
            {
                Mask_combo.SelectedFile = null;
                MaskPanel.IsEnabled = false;
            }
            else
                MaskPanel.IsEnabled = true;

            // if wasn't changed with new file and it's the same as before (usecase new project), do nothing
            if (sender == backgroundImageBrowser && _backgroundImageFileName == filename ||
                sender == Mask_combo && _backgroundAlphaImageFileName == filename)
                return;

            // The controls are disabled and a wait cursor is shown before the settings are queued.
            // CubeMapThread enables them again once it finishes or fails to load.
            try
            {
                Background_Controls_grid.IsEnabled = false;
                loadingIndicator.Visibility = System.Windows.Visibility.Visible;

                if (Application.Current != null && Application.Current.MainWindow != null)
                    Application.Current.MainWindow.Cursor = Cursors.Wait;

                UpdateSettings();

                projectChanged = true;
            }
            catch
            {
            }
        }

        private void MaskInvertCheckbox_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Inverting only matters when both an image and a mask are set, the same condition
                // CubeMapThread uses to reload on an invert change; the project is still marked
                // changed either way.
                if (!string.IsNullOrEmpty(_backgroundImageFileName) && !string.IsNullOrEmpty(_backgroundAlphaImageFileName))
                {
                    UpdateSettings();
                }
                projectChanged = true;
            }
            catch
            {
            }
        }

        private void ApplySettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateSettings();
                projectChanged = true;
            }
            catch
            {
            }
        }

        private void camera_fov_slidre_FinishedEditing(object sender, Components.UI.Controls.TextSliderFinishedEditingEventArgs e)
        {
            try
            {
                // A slider that finishes editing at the value already applied does nothing, so an
                // unchanged commit causes no cube map upload.
                if (sender == camer_x_fov_slidre && camer_x_fov_slidre.Value == _x_fov ||
                    sender == camer_y_fov_slidre && camer_y_fov_slidre.Value == _y_fov)
                    return;
                UpdateSettings();
                projectChanged = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Auto mode derives the vertical FOV from the horizontal one and the cube map aspect
        /// ratio; otherwise it takes the slider value. Polar mode scales linearly, so 360 degrees
        /// on a 2:1 image gives 180.
        /// </summary>
        private void CalculateVFov()
        {
            // try to calculate virtical FOV                    
            if (y_fov_auto_checkbox.IsChecked == true)
            {
                // Texture mode goes through tan: the half-pixel angle of the x FOV is scaled by
                // the image height and converted back to a full angle with atan.
                if (_cameraMode == 0) // Texture mode
                    _y_fov = Math.Atan(Math.Tan(_x_fov * (float)Math.PI / 180 / _cubeMapResolution.Width * .5) * 2.0 * _cubeMapResolution.Height * .5) * 2 * 180 / (float)Math.PI;
                else // Polar coordinates mode
                    _y_fov = (_x_fov * (float)Math.PI / 180 / _cubeMapResolution.Width * _cubeMapResolution.Height) * 180 / (float)Math.PI;
            }
            else
                _y_fov = camer_y_fov_slidre.Value;
        }

        /// <summary>
        /// Resets the project, then selects the given file as background and queues the cube map
        /// load. CreateNewProject ends with _loading cleared, so the UpdateSettings call here is
        /// not suppressed.
        /// </summary>
        public void NewFromImage(string filename)
        {
            CreateNewProject();

            backgroundImageBrowser.SetItem(filename, true);
            UpdateSettings();
        }

        private void UpdateSettings()
        {
            UpdateSettings(false);
        }
        /// <summary>
        /// Copies the UI values into the settings fields and raises the flag the cube map thread
        /// polls. It does nothing while _loading is set, so batched control changes apply once at
        /// the end. force_update is not read.
        /// </summary>
        private void UpdateSettings(bool force_update)
        {
            if (_loading)
                return;

            // Store new settings
            _x_fov = camer_x_fov_slidre.Value;
            
            // A null selected file here means the grid background or no mask; CubeMapThread treats
            // an empty background as the grid.
            _backgroundImageFileName = backgroundImageBrowser.SelectedFile;
            _backgroundAlphaImageFileName = Mask_combo.SelectedFile;

            // The combo value is converted to an int, so the string "1" becomes polar mode 1.
            _cameraMode = Convert.ToInt32(cameraModeCombobox.SelectedValue);

            CalculateVFov();
            // Writing the computed value back keeps the vertical slider showing the derived FOV
            // when auto mode computes it.
            camer_y_fov_slidre.Value = _y_fov;

            _maskInverted = MaskInvertCheckbox.IsChecked == true;

            // The flag is raised last, after every field has been written, because CubeMapThread
            // starts reading those fields as soon as it sees the flag.
            _settingsUpdated = true;
        }
        /// <summary>
        /// Starts as "-" so it differs from the null background of a new project, which makes the
        /// first cube map pass install the grid state.
        /// </summary>
        private string _cubeMapImageFile = "-";
        /// <summary>
        /// The image, mask and invert values the current native state was built from. CubeMapThread
        /// compares them with the settings to decide whether a reload is needed.
        /// </summary>
        private string _cubeMapAlphaImageFile;
        bool _cubeMaskInverted;
        /// <summary>
        /// Pixel size of the grid image. It is restored as the cube map size whenever the
        /// background is cleared.
        /// </summary>
        private System.Drawing.Size _gridResolution;
        /// <summary>
        /// Size of the cube map in use. Its width and height drive the vertical FOV that
        /// CalculateVFov derives.
        /// </summary>
        private System.Drawing.Size _cubeMapResolution;
        /// <summary>
        /// Background worker that rebuilds the cube map whenever _settingsUpdated is raised by
        /// UpdateSettings. It polls every 50 ms, clears the flag before reading the settings so
        /// that a change made mid-build raises it again, and never exits; it runs as a background
        /// thread so it does not keep the process alive.
        /// </summary>
        void CubeMapThread()
        {
            // Holds the native state that was most recently built or chosen. It persists across
            // passes, so changes that only affect FOV or mode reuse it.
            IntPtr oldState = IntPtr.Zero;
            while (true)
            {
                if (!_settingsUpdated)
                {
                    Thread.Sleep(50);
                    continue;
                }
                _settingsUpdated = false;

                // Work on controls and the cursor from this thread goes through
                // NetUtilities.InvokeIfNecessary, while native preview calls are made directly.
                NetUtilities.InvokeIfNecessary(() =>
                {
                    if (Application.Current != null && Application.Current.MainWindow != null)
                        Application.Current.MainWindow.Cursor = Cursors.Wait;
                });

                // The cube map is reloaded only when the image or mask path changes, or when the
                // invert flag flips while both files are set. An FOV or mode change alone reuses
                // the loaded state and only re-uploads it in the loop below.
                if (_cubeMapImageFile != _backgroundImageFileName ||
                    _cubeMapAlphaImageFile != _backgroundAlphaImageFileName ||
                    (!string.IsNullOrEmpty(_backgroundImageFileName) && !string.IsNullOrEmpty(_backgroundAlphaImageFileName) && _cubeMaskInverted != _maskInverted))
                {
                    IntPtr oldPtr = oldState;
                    // With no background image the grid is shown as a full sphere: 360 by 180
                    // degrees in polar mode, with the camera controls disabled. _loading is raised
                    // so setting these controls does not feed back into UpdateSettings.
                    if (string.IsNullOrEmpty(_backgroundImageFileName))
                    {
                        // The grid state is used as is without reloading, and its resolution
                        // replaces the size of the previous background.
                        oldState = _gridState;
                        _cubeMapResolution = _gridResolution;

                        // lock camera control
                        NetUtilities.InvokeIfNecessary(() =>
                            {
                                bool wasLoading = _loading;
                                _loading = true;
                                camer_x_fov_slidre.Value = _x_fov = 360;
                                camer_y_fov_slidre.Value = _y_fov = 180;
                                y_fov_auto_checkbox.IsChecked = true;
                                cameraModeCombobox.SelectedValue = "1";
                                _cameraMode = 1;
                                _loading = wasLoading;
                                // The camera controls stay disabled until a real background loads
                                // in the other branch.
                                camer_x_fov_slidre.IsEnabled = cameraModeCombobox.IsEnabled = y_fov_auto_checkbox.IsEnabled = false;
                            });
                    }
                    else
                    {
                        // A missing file or a failed native load skips this round without updating
                        // the cached file names below. The same settings are then retried only
                        // when another change raises the flag.
                        IntPtr tempPtr = File.Exists(_backgroundImageFileName)
                            ? HolosetPreview.LoadCubeMapImage(_backgroundImageFileName, File.Exists(_backgroundAlphaImageFileName) ? _backgroundAlphaImageFileName : null, _maskInverted)
                            : IntPtr.Zero;
                        if (object.Equals(tempPtr, IntPtr.Zero))
                        {
                            if (!_settingsUpdated)
                                NetUtilities.InvokeIfNecessary(() =>
                                    {
                                        Background_Controls_grid.IsEnabled = true;
                                        loadingIndicator.Visibility = System.Windows.Visibility.Collapsed;

                                        if (Application.Current != null && Application.Current.MainWindow != null)
                                            Application.Current.MainWindow.Cursor = null;
                                    });
                            continue;
                        }
                        oldState = tempPtr;
                        // The native side reports the loaded cube map size, which feeds the next
                        // vertical FOV calculation.
                        _cubeMapResolution = HolosetPreview.CubeMapSize(oldState);
                        // unlock camera control
                        NetUtilities.InvokeIfNecessary(() => 
                        {
                            // _loading is saved and restored rather than cleared, because this may
                            // run while a caller on the UI thread already holds it raised.
                            bool wasLoading = _loading;
                            _loading = true;
                            // CalculateVFov runs again with the new aspect ratio, so an automatic
                            // vertical FOV follows the newly loaded image.
                            CalculateVFov();
                            camer_y_fov_slidre.Value = _y_fov;
                            _loading = wasLoading;
                            camer_x_fov_slidre.IsEnabled = cameraModeCombobox.IsEnabled = y_fov_auto_checkbox.IsEnabled = true;
                        });
                    }
                    // The previous native state is released only after the new one is in place.
                    // The shared grid state is kept because it is created once on load and reused
                    // every time the background is cleared.
                    if (oldPtr != IntPtr.Zero && oldPtr != _gridState)
                        HolosetPreview.ReleaseCubeMapState(oldPtr);
                }

                // These are recorded after a successful load, and also on passes that needed no
                // reload. A failed load leaves through continue before reaching here.
                _cubeMapImageFile = _backgroundImageFileName;
                _cubeMapAlphaImageFile = _backgroundAlphaImageFileName;
                _cubeMaskInverted = _maskInverted;

                // oldState is zero only if no state has been set yet, and in that case nothing is
                // uploaded.
                if (oldState != IntPtr.Zero)
                {
                    // Each pass uploads the cube map at 512, then 1024, then 2048, so the preview
                    // sharpens progressively. A new settings change breaks out early so the newest
                    // settings win over finishing the higher resolutions.
                    for (int i = 0; i < CubeMapResolutions.Length; ++i)
                    {
                        if (_settingsUpdated)
                            break; // break out of loop to take new changes
                        // Each upload takes the preview lock, so a render on the UI thread never
                        // runs in the middle of one. The lock is released between resolutions,
                        // which lets renders run in between.
                        lock (_holosetPreview)
                            _holosetPreview.SetCubeMapImage(oldState, false, _x_fov, _cameraMode == 0, _y_fov, CubeMapResolutions[i]);
                        // m_newMove asks the UI timer to render again after each sharper upload.
                        m_newMove = true;
                    }

                    // The loading indicator and wait cursor are cleared only when no newer change
                    // is pending. Otherwise the next loop iteration keeps them shown until it
                    // completes.
                    if (!_settingsUpdated)
                        NetUtilities.InvokeIfNecessary(() =>
                            {
                                // Setting the property to null first forces the combo to see a new
                                // value and refresh its thumbnails, even though the same preview
                                // instance is assigned back.
                                holosetCombo.HolosetPreview = null;
                                holosetCombo.HolosetPreview = HolosetPreview;

                                Background_Controls_grid.IsEnabled = true;
                                loadingIndicator.Visibility = System.Windows.Visibility.Collapsed;

                                if (Application.Current != null && Application.Current.MainWindow != null)
                                    Application.Current.MainWindow.Cursor = null;
                            });
                }
            }
        }

        /// <summary>
        /// Applying a camera preset forces polar mode and writes both FOV values, then applies them
        /// in one UpdateSettings call. If auto vertical FOV is on, CalculateVFov replaces the
        /// preset's YFov.
        /// </summary>
        private void CameraPresetCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(_lockSettingsPresetChange || CameraPresetCombo.SelectedItem == null)
                return;
            SettingsModel settings = (SettingsModel)CameraPresetCombo.SelectedItem;
            cameraModeCombobox.SelectedValue = "1";
            camer_x_fov_slidre.Value = settings.XFov;
            camer_y_fov_slidre.Value = settings.YFov;
            UpdateSettings();
        }

        private void HolosetComboSelectionChanged(object sender, System.EventArgs e)
        {
            MoveToSelectedPreset();
        }

        /// <summary>
        /// Animates to the selected preset over the time picked in the speed control, in seconds
        /// converted to ms. Nothing happens when no preset is selected.
        /// </summary>
        private void MoveToSelectedPreset()
        {
            LiveSetItem item = (LiveSetItem)holosetCombo.LiveSetsList.SelectedItem;
            if (item == null)
                return;
            // For example, a speed of 1.5 seconds gives a 1500 ms animation, and 0 jumps to the
            // preset at once.
            double ms = AnimateZoomSpeedSlider.Seconds * 1000;
            BeginAnimation(HolosetEditorControl.PreviewOffsetXProperty, CreateAnimation(item.Offset.X, ms));
            BeginAnimation(HolosetEditorControl.PreviewOffsetYProperty, CreateAnimation(item.Offset.Y, ms));
            BeginAnimation(HolosetEditorControl.PreviewScaleProperty, CreateAnimation(item.Scale, ms));

            // The time is recorded before IsAnimating is turned on, so the watchdog starts fresh
            // and does not end the animation on its first tick.
            _lastPreviewUpdate = DateTime.Now;
            if (!IsAnimating)
                IsAnimating = true;
        }

        /// <summary>
        /// NaN or infinite targets fall back to 1.0 so a bad stored preset cannot break the
        /// animation. A duration of 0 jumps straight to the value; HoldEnd keeps it there after the
        /// animation ends.
        /// </summary>
        private DoubleAnimation CreateAnimation(double toValue, double milisecs)
        {
            if (double.IsNaN(toValue) || double.IsInfinity(toValue))
                toValue = 1.0;
            DoubleAnimation animation = new DoubleAnimation(toValue, new Duration(TimeSpan.FromMilliseconds(milisecs)))
                {
                    // The first 10% of the duration speeds up and the remaining 90% slows down
                    // into the target.
                    AccelerationRatio = .1,
                    DecelerationRatio = .9,
                    FillBehavior = FillBehavior.HoldEnd
                };
            // The animation is frozen because nothing changes it after it is created.
            animation.Freeze();
            return animation;
        }

        /// <summary>
        /// Upload sizes used by CubeMapThread, smallest first.
        /// </summary>
        static int[] CubeMapResolutions = new int[] { 512, 1024, 2048 };

        /// <summary>
        /// Set by OnCreateInstaller before Compile. It is cleared after the installer is made, or
        /// when compiling throws.
        /// </summary>
        private bool makeInstaller = false;

        /// <summary>
        /// Pushes all presets to the preview and compiles on a worker thread, with the window
        /// blocked by a wait dialog. The current view is captured first so it is not read off the
        /// UI thread. A second export is ignored while one runs.
        /// </summary>
        private void Compile(string filename)
        {
            if (exportinprogress)
                return;
            exportinprogress = true;

            // Combo preset i becomes native preset i, so the compiled output keeps the presets in
            // combo order.
            for (int i = 0; i < holosetCombo.PresetItems.Count; ++i)
            {
                LiveSetItem preset = holosetCombo.PresetItems[i];
                HolosetPreview.SetPreset(i, preset.Offset.X, preset.Offset.Y, preset.Scale);
            }

            double thpan = PreviewOffset.X;
            double thtilt = PreviewOffset.Y;
            double thzoom = PreviewScale;

            // Input to this control is blocked while the non-modal wait dialog is open; the
            // worker's finally block restores it.
            this.IsHitTestVisible = false;
            this.Focusable = false;
            var ok = new OKDialog
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Dialog_Title = { Content = LocalizedString.GetStringResource("Exporting") },
                Button_1 = { Visibility = Visibility.Collapsed },
                Dialog_Message = { Text = LocalizedString.GetStringResource("PleaseWaitEllipsis") },
                ShowActivated = true,
                Owner = Application.Current.MainWindow
            };
            ok.Show();
            if (Application.Current != null && Application.Current.MainWindow != null)
                Application.Current.MainWindow.Cursor = Cursors.Wait;
            // The native compile runs under the preview lock, so it waits for any cube map upload
            // in progress and blocks new ones until it ends.
            Task.Run(delegate()
            {
                try
                {
                    lock (_holosetPreview)
                        HolosetPreview.Compile(filename, thpan, thtilt, thzoom);
                }
                catch
                {
                    // A failed compile cancels the pending installer.
                    makeInstaller = false;
                }
                finally
                {
                    // The finally block runs whether or not compiling threw, and hands the dialog,
                    // input and cursor work back to the UI thread.
                    exportinprogress = false;
                    NetUtilities.InvokeIfNecessary(() => 
                    {
                        ok.Close();
                        this.IsHitTestVisible = true;
                        this.Focusable = true;
                        Application.Current.MainWindow.Cursor = null;
                    });
                }
                // Installer creation runs after compiling when the export came from Create
                // Installer, and the one-shot flag is then cleared.
                if(makeInstaller)
                {
                    makeInstaller = false;
                    // Both callers already end the filename in .liveset, so ChangeExtension leaves
                    // their paths unchanged.
                    ParentApp.CreateEffectInstaller(Path.ChangeExtension(filename, ".liveset"));
                }
            });
        }
        
        #region File events
        /// <summary>
        /// Save As passes null, which makes Save ask for a path.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            Save(null);
        }
        /// <summary>
        /// With no FileName yet, Save asks for a path, just as Save As does.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Save(FileName);
        }
        /// <summary>
        /// Export is allowed only when the registration reports a registered install of the virtual
        /// set editor type. Otherwise a modal notice is shown and false is returned.
        /// </summary>
        private bool CheckRegistered()
        {
            Registration application = Registration.InitRegistrationObject(ProductCategory.Creative);

            if (!application.IsRegistered()
                || application.ProductType() != FrameWork.Versions.Base.CLR.ProductType.VirtualSetEditor)
            {
                new OKDialog
                {
                    Dialog_Title = { Content = LocalizedString.GetStringResource("VseNotRegistered") },
                    Dialog_Message = { Text = LocalizedString.GetStringResource("UntilRegisteredCommaExportWillBeDisabledPeriod") },
                    Owner = Application.Current.MainWindow
                }.ShowDialog();

                return false;
            }

            return true;
        }

        /// <summary>
        /// A null or empty filename asks for a path first and recurses once. Saving writes the
        /// project XML and a PNG thumbnail beside it with the same base name.
        /// </summary>
        private void Save(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                if(RequestFilename("Save Project", ref filename))
                {
                    Save(filename);
                    // Only a path chosen in the dialog is added to the parent app's recent
                    // projects; saving to the current FileName does not add it here.
                    ParentApp.AddMRUproject(filename);
                }
                return;
            }

            VideoLayerControl[] layers = new[] { layer1, layer2, layer3, layer4 };
            // The XML mirrors what Open reads: a background element with file paths and camera
            // values, one input per layer in layer order, and one preset per combo item.
            XElement xml = new XElement("holoset_project",
                new XElement("background",
                    new XAttribute("image", _backgroundImageFileName ?? ""),
                    new XAttribute("mask", _backgroundAlphaImageFileName ?? ""),
                    new XAttribute("mask_inverted", _maskInverted),
                    new XAttribute("x_fov", _x_fov),
                    new XAttribute("y_fov", _y_fov),
                    new XAttribute("y_fov_auto", y_fov_auto_checkbox.IsChecked),
                    new XAttribute("mode", _cameraMode)
                ),
                new XElement("inputs",
                    from x in
                        from x in layers select (VideoLayerModel)x.DataContext
                    select new XElement("input",
                        new XAttribute("enabled", x.Enabled),
                        new XAttribute("source_index", x.SourceIndex),
                        new XAttribute("masked", x.IsMasked),
                        new XAttribute("keyed", x.IsKeyed),
                        new XAttribute("rotation_x", x.RotationX),
                        new XAttribute("rotation_y", x.RotationY),
                        new XAttribute("rotation_z", x.RotationZ),
                        new XAttribute("scale", x.Scale)
                    )
                ),
                new XElement("presets",
                    from x in holosetCombo.PresetItems
                    select new XElement("preset",
                        new XAttribute("offset_x", x.Offset.X),
                        new XAttribute("offset_y", x.Offset.Y),
                        new XAttribute("scale", x.Scale)
                    )
                )
            );

            // Only rooted paths get their folder created. A relative path is written relative to
            // the process working directory.
            if (Path.IsPathRooted(filename))
            {                
                var directory = Path.GetDirectoryName(filename);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
            }
            File.WriteAllText(filename, xml.ToString());

            // The thumbnail is rendered from the selected preset into a fresh 196x110 bitmap using
            // the "thumbnail" output state.
            using (FileStream fs = new FileStream(Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".png"), FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                HolosetOutputState os = HolosetPreview.GetOutputState("thumbnail");
                WriteableBitmap bmp = new WriteableBitmap(os.Width, os.Height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgra32, null);
                // The thumbnail shows the selected preset's view rather than the current view,
                // rendered without the refresh pass.
                HolosetPreview.Update(holosetCombo.LiveSetsList.SelectedItem.Scale, holosetCombo.LiveSetsList.SelectedItem.Offset, os, bmp, false);
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(fs);
            }
            // Saving counts as a use, so the file is added to the recent-projects list or has its
            // timestamp refreshed there.
            FileWasUsed(filename);
            FileName = filename;
            projectChanged = false;
        }

        /// <summary>
        /// Setting the file name also updates ProjectName and the title text; a null or empty name
        /// gives "Untitled".
        /// </summary>
        private string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                ProjectName = string.IsNullOrEmpty(_fileName)
                    ? "Untitled"
                    : Path.GetFileNameWithoutExtension(_fileName);
                ProjectName_textblock.Text = ProjectName;
            }
        }

        private void New_Click(object sender, RoutedEventArgs e)
        {
            CreateNewProject();
        }

        /// <summary>
        /// Resets the project to defaults: 360-degree polar camera, grid background, only layer 1
        /// on, and eight presets. _loading batches the control changes into the single
        /// UpdateSettings call at the end.
        /// </summary>
        public void CreateNewProject()
        {
            _loading = true;
            _lockSettingsPresetChange = true;
            try
            {
                _settingsPresets.Clear();
            }
            finally
            {
                _lockSettingsPresetChange = false;
            }


            VideoLayerModel[] layers = 
                (from x in new[] { layer1, layer2, layer3, layer4 }
                select (VideoLayerModel)x.DataContext).ToArray();

            camer_x_fov_slidre.Value = 360;
            y_fov_auto_checkbox.IsChecked = true;
            cameraModeCombobox.SelectedValue = "1";

            backgroundImageBrowser.SelectedFile = null;

            FileName = null;
            _backgroundImageFileName = null;
            _backgroundAlphaImageFileName = null;

            // This call returns at once because _loading is still set.
            UpdateSettings();


            for (int i = 0; i < layers.Length; i++)
            {
                VideoLayerModel item = layers[i];
                item.Enabled = i == 0;
                item.IsMasked = false;
                item.IsKeyed = true;
                item.RotationX = 0;
                item.RotationY = 0;
                item.RotationZ = 0;
                // Scale 10 is a percentage; the native position below is given directly as 0.1 to
                // match it.
                item.Scale = 10;
                item.SourceIndex = i;
                // Layers 2 to 4 keep IsFirstSetup so that enabling one later places it at the
                // current view direction (see LayerModelChanged).
                item.IsFirstSetup = i != 0;

                HolosetPreview.SetVideoLayerPosition(i, .1, 0, 0, 0);
                HolosetPreview.SetVideoLayerIsMasked(i, item.IsMasked);
                // Every layer ends up with an alpha image: layer 0 because it is keyed, and the
                // others because only source A has a file without alpha.
                SetVideoLayerImage(i, i, i == 0);
            }

            ObservableCollection<LiveSetItem> presetItems = new ObservableCollection<LiveSetItem>();
            for (int i = 0; i < PRESETS_COUNT; ++i)
            {
                // Preset i starts at zero offset with scale i/10, so presets 1 to 8 zoom from 0 up
                // to 0.7.
                LiveSetItem li = new LiveSetItem
                    {
                        Scale = i / 10.0,
                        Title = (i + 1).ToString()
                    };
                presetItems.Add(li);
                HolosetPreview.SetPreset(i, li.Offset.X, li.Offset.Y, li.Scale);
            }
            holosetCombo.PresetItems = presetItems;
            holosetCombo.LiveSetsList.SelectedIndex = 0;
            // The view is reset to the first preset's zero offset and zero scale. m_newMove is
            // cleared because the render below happens at once.
            PreviewOffset = new Point(0, 0);
            PreviewScale = 0;
            m_newMove = false;
            UpdateHolosetPreview(PreviewScale, PreviewOffset);
            holosetCombo.Preset.Title = LocalizedString.GetStringResource("Num1");

            projectChanged = false;

            _loading = false;
            // This is the one call that queues the cube map rebuild for the new default settings.
            UpdateSettings();
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            if(this.ParentApp != null)
                ParentApp.OnOpenClick(sender, e);
        }

        /// <summary>
        /// Loads a project with _loading raised, so UpdateSettings in the outer finally applies
        /// everything at once. Returning from the inner try still shows the error dialog and still
        /// runs UpdateSettings, unless updateSettings was cleared.
        /// </summary>
        public void Open(string filename)
        {
            bool updateSettings = true;
            _loading = true;
            try
            {
                string errorText = null;
                try
                {
                    XElement xml = XElement.Load(filename);

                    if (xml.Name != "holoset_project")
                    {
                        errorText = "Invalid Holoset project file";
                        return;
                    }

                    XElement background = xml.Element("background");
                    if (background == null)
                    {
                        // Nothing has been changed yet at this point, so the settings update is
                        // skipped while the error dialog still shows.
                        updateSettings = false;
                        errorText = "project doesn't contain any background settings";
                        return;
                    }

                    // FileName is set before the rest is read, so a later failure leaves the
                    // project named after this file.
                    FileName = filename;

                    string dir = Path.GetDirectoryName(filename);

                    string image = (string)background.Attribute("image");
                    if (!string.IsNullOrEmpty(image))
                    {
                        // Relative image and mask paths are resolved against the project file's
                        // folder.
                        if (!Path.IsPathRooted(image))
                            image = Path.Combine(dir, image);
                        if (!File.Exists(image))
                        {
                            CancelDialog cd = new CancelDialog()
                                                                {
                                                                    Owner = Application.Current.MainWindow,
                                                                    Dialog_Title = { Content = LocalizedString.GetStringResource("Error") },
                                                                    Dialog_Message = { Text = LocalizedString.GetStringResource("BackgroundImageDoesNotExistEmarkDoYouWantToOpenTheProjectWithTheDefaultBackgroundImageQmark") }
                                                                };
                            cd.CancelButton.Content = LocalizedString.GetStringResource("Cancel");
                            cd.OKButton.Content = LocalizedString.GetStringResource("FileBrowser_Ok_Button");
                            // OK opens the project with the grid background, and Cancel abandons
                            // the load without applying any settings.
                            if (cd.ShowDialog() == true)
                                image = null;
                            else
                            {
                                updateSettings = false;
                                return;
                            }
                        }
                    }
                    backgroundImageBrowser.SetItem(image, true);

                    // Missing attributes fall back to defaults. A value that cannot be converted
                    // throws and ends up in the catch below.
                    MaskInvertCheckbox.IsChecked = background.Attribute("mask_inverted") != null ? (bool)background.Attribute("mask_inverted") : false;
                    if (background.Attribute("mask") != null)
                    {
                        string maskFile = (string)background.Attribute("mask");
                        if (!string.IsNullOrEmpty(maskFile))
                        {
                            if (!Path.IsPathRooted(maskFile))
                                maskFile = Path.Combine(dir, maskFile);
                            // A mask file that no longer exists is skipped without a prompt,
                            // unlike a missing background image.
                            if (File.Exists(maskFile))
                                Mask_combo.SetItem(maskFile, true);
                        }
                    }

                    // FOV values from the file are clamped: x to 0..360 (default 360), y to 0..180
                    // (default 80 when auto is off), and mode to 0 or 1 (default 0).
                    camer_x_fov_slidre.Value = background.Attribute("x_fov") != null ? Math.Max(0, Math.Min(360, (double)background.Attribute("x_fov"))) : 360;
                    y_fov_auto_checkbox.IsChecked = background.Attribute("y_fov_auto") != null ? (bool)background.Attribute("y_fov_auto") : true;
                    if (y_fov_auto_checkbox.IsChecked != true)
                        camer_y_fov_slidre.Value = background.Attribute("y_fov") != null ? Math.Max(0, Math.Min(180, (double)background.Attribute("y_fov"))) : 80;
                    // The mode is clamped and then turned back into the combo's string value, so 5
                    // becomes "1" and -1 becomes "0".
                    cameraModeCombobox.SelectedValue = (background.Attribute("mode") != null 
                            ? Math.Max(0, Math.Min(1, (int)background.Attribute("mode")))
                            : 0).ToString();

                    // This returns at once while _loading is set; the outer finally applies the
                    // settings.
                    UpdateSettings();

                    VideoLayerModel[] layers =
                        (from x in new[] { layer1, layer2, layer3, layer4 }
                         select (VideoLayerModel)x.DataContext).ToArray();

                    List<VideoLayerModel> layerData = new List<VideoLayerModel>();
                    XElement inputs = xml.Element("inputs");
                    if (inputs != null)
                    {
                        // At most four inputs are read; missing inputs are switched off below.
                        // Keying is always forced on whatever the file says.
                        layerData.AddRange(inputs.Elements("input").Take(layers.Length)
                                                  .Select((x, index) => new VideoLayerModel(index)
                                                      {
                                                          Enabled = x.Attribute("enabled") != null ? (bool)x.Attribute("enabled") : false,
                                                          IsMasked = x.Attribute("masked") != null ? (bool)x.Attribute("masked") : false,
                                                          IsKeyed = true,
                                                          RotationX = x.Attribute("rotation_x") != null ? (double)x.Attribute("rotation_x") : 0,
                                                          RotationY = x.Attribute("rotation_y") != null ? (double)x.Attribute("rotation_y") : 0,
                                                          RotationZ = x.Attribute("rotation_z") != null ? (double)x.Attribute("rotation_z") : 0,
                                                          Scale = x.Attribute("scale") != null ? (double)x.Attribute("scale") : 0.5,
                                                          SourceIndex = x.Attribute("source_index") != null ? (int)x.Attribute("source_index") : 5
                                                      }));
                    }

                    // Loaded values are copied into the existing models rather than replacing
                    // them, so the models keep their Changed subscription and their DataContext
                    // binding.
                    for (int i = 0; i < layers.Length; i++)
                    {
                        VideoLayerModel item = layers[i];
                        if (i >= layerData.Count)
                        {
                            item.Enabled = false;
                            item.IsMasked = false;
                            item.IsKeyed = true;
                            item.RotationX = 0;
                            item.RotationY = 0;
                            item.RotationZ = 0;
                            item.Scale = 0;
                            item.SourceIndex = 0;
                        }
                        else
                        {
                            VideoLayerModel data = layerData[i];
                            item.Enabled = data.Enabled;
                            item.IsMasked = data.IsMasked;
                            item.IsKeyed = true;
                            item.RotationX = data.RotationX;
                            item.RotationY = data.RotationY;
                            item.RotationZ = data.RotationZ;
                            item.Scale = data.Scale;
                            item.SourceIndex = data.SourceIndex;
                        }
                    }

                    List<XElement> presetData = new List<XElement>();
                    XElement presets = xml.Element("presets");
                    if (presets != null)
                        presetData.AddRange(presets.Elements("preset"));

                    ObservableCollection<LiveSetItem> presetItems = new ObservableCollection<LiveSetItem>();
                    
                    // There are always exactly eight presets. A preset with a missing or bad
                    // attribute becomes a default item rather than failing the whole load.
                    for (int i = 0; i < PRESETS_COUNT; ++i)
                    {
                        if (i < presetData.Count)
                        {
                            try
                            {
                                presetItems.Add(new LiveSetItem
                                    {
                                        Offset = new Point((double)presetData[i].Attribute("offset_x"), (double)presetData[i].Attribute("offset_y")),
                                        Scale = (double)presetData[i].Attribute("scale"),
                                        Title = (i + 1).ToString()
                                    });
                            }
                            catch
                            {
                                presetItems.Add(new LiveSetItem());
                            }
                        }
                        else 
                            presetItems.Add(new LiveSetItem());
                    }

                    holosetCombo.PresetItems = presetItems;

                    holosetCombo.LiveSetsList.SelectedIndex = 0;
                    // The view moves to preset 1 through the animation layer, which schedules the
                    // render.
                    PreviewOffset = presetItems[0].Offset;
                    PreviewScale = presetItems[0].Scale;


                    holosetCombo.Preset.Title = LocalizedString.GetStringResource("Num1");

                }
                catch (Exception ex)
                {
                    // The exception message only marks the load as failed. The dialog shows a
                    // fixed corrupted-file text.
                    errorText = ex.Message;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(errorText))
                        new OKDialog()
                        {
                            Owner = Application.Current.MainWindow,
                            Dialog_Title = { Content = LocalizedString.GetStringResource("Error") },
                            Dialog_Message = { Text = LocalizedString.GetStringResource("HolosetsProjectFileIsCorruptedPeriod") }
                        }.ShowDialog();
                }

                // This is reached after a caught exception, but not after the returns above, which
                // leave through the outer finally.
                projectChanged = false;

                FileWasUsed(filename);
            }
            finally
            {
                _loading = false;
                if (updateSettings)
                    UpdateSettings();
            }
        }
        /// <summary>
        /// Shared change callback for the offset and scale properties. Animation ticks land here,
        /// so each frame flags a new render for the preview timer.
        /// </summary>
        private static void DP_PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HolosetEditorControl editor = (HolosetEditorControl)d;
            editor.m_newMove = true;
            editor._lastPreviewUpdate = DateTime.Now;
        }
       
        /// <summary>
        /// Test images are named by source letter, A for index 0, B for 1 and so on. Only source A
        /// when unkeyed uses the file without alpha.
        /// </summary>
        private void SetVideoLayerImage(int index, int sourceIndex, bool isKeyed)
        {
            if (HolosetPreview == null)
                return;
            // For example, source index 2 keyed loads C_Graphic_a.png, and index 0 unkeyed loads
            // A_Graphic.png. The pixels are pinned only for the native call, as in
            // OnControlLoaded.
            BitmapImage gridImage = new BitmapImage(new Uri("pack://application:,,,/Components.UI.Holoset;component/DefaultImages/" + ((char)(((int)'A') + sourceIndex)) + (sourceIndex > 0 || isKeyed ? "_Graphic_a.png" : "_Graphic.png")));
            int stride = gridImage.PixelWidth * 4;
            byte[] data = new byte[stride * gridImage.PixelHeight];
            gridImage.CopyPixels(data, stride, 0);
            GCHandle hnd = GCHandle.Alloc(data, GCHandleType.Pinned);
            HolosetPreview.SetVideoLayerImage(index, hnd.AddrOfPinnedObject(), gridImage.PixelWidth, gridImage.PixelHeight);
            hnd.Free();
        }
        #endregion

        #region toolbar

        /// <summary>
        /// Help, About and Update all forward to ParentApp and do nothing when there is none.
        /// </summary>
        private void OnOpenHelp(object sender, RoutedEventArgs e)
        {
            if(this.ParentApp != null)
                this.ParentApp.OnOpenHelp(sender, e);
        }

        private void AboutBox_Open(object sender, RoutedEventArgs e)
        {
            if (this.ParentApp != null)
                this.ParentApp.OnAboutBoxOpen(sender, e);
        }

        private void OnUpdateClicked(object sender, RoutedEventArgs e)
        {
            if (this.ParentApp != null)
                this.ParentApp.OnUpdateClicked(sender, e);
        }

        /// <summary>
        /// Presets are rendered again only if a layer changed since the popup last opened.
        /// </summary>
        private void HolosetCombo_PopupOpened(object sender, System.EventArgs e)
        {
            if (_layersBeenUpdated)
                holosetCombo.RefreshPresets();
            _layersBeenUpdated = false;
        }
        #endregion 

        #region ComboBox
        private void DoubleClick_Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles the expander: checked becomes unchecked, and unchecked or null becomes
            // checked.
            Background_Parent_Expander_Toggle.IsChecked = Background_Parent_Expander_Toggle.IsChecked != true;
        }

        private void CloseBrowser()
        {
            if (m_BrowserPopup != null && m_BrowserPopup.IsActive)
            {
                m_BrowserPopup.Close();
            }
        }

        /// <summary>
        /// OnClosing returns true to cancel, so ParentApp is told to close only after the user
        /// confirmed; without a ParentApp nothing more happens.
        /// </summary>
        public void OnCloseClick(object sender, RoutedEventArgs e)
        {
            if (!OnClosing())
            {
                if (ParentApp != null)
                {
                    ParentApp.OnCloseClick(sender, e);
                }
            }
        }

        /// <summary>
        /// Returns true when the close should be cancelled. With unsaved changes it offers to save;
        /// otherwise it asks for exit confirmation.
        /// </summary>
        private bool OnClosing()
        {
            bool res = false;
            if (projectChanged)
            {
                SaveCheckDialog scd = new SaveCheckDialog();
                scd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (scd.ShowDialog() != true)
                {
                    res = true; // cancel
                }
                else
                {
                    if (scd.DoSave)
                    {
                        // Saving goes through Save_Click, so an untitled project first asks for a
                        // path.
                        Save_Click(this, null);
                    }
                }
            }
            else
            {
                ExitDialog cd = new ExitDialog()
                {
                    Focusable = true,
                    Dialog_Title = { Content = LocalizedString.GetStringResource("VirtualSetEditor") },
                    Dialog_Message = { TextWrapping = TextWrapping.NoWrap, Text = LocalizedString.GetStringResource("AreYouSureThatYouWantToExit") },
                };
                cd.Button_1.Content = LocalizedString.GetStringResource("Cancel");
                cd.Button_2.Content = LocalizedString.GetStringResource("Exit");
                cd.Button_1.IsCancel = true;
                cd.Button_2.IsDefault = true;
                // The Exit button sets DialogResult on its enclosing window, which closes the
                // dialog with true. Cancel closes it without a true result, which cancels the
                // close.
                cd.Button_2.Click += (zender, ee) => Components.UI.Controls.ControlsHelper.FindSpecificParentOrTemplatedParentAndDoAction<Window>((FrameworkElement)zender, window => window.DialogResult = true);
                cd.Width = 400;
                cd.Height = 200;
                cd.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                SystemSounds.Beep.Play();
                cd.Button_1.Focus();                

                if (cd.ShowDialog() != true)
                {
                    res = true; // cancel
                }
            }

            return res;
        }

        /// <summary>
        /// Saves the user settings, including the recent lists kept under UserData, before
        /// disposing the session and user handlers.
        /// </summary>
        private void OnUnloaded(object sender, EventArgs e)
        {
            UserHandler.GetUserHandler().SaveUser();

            CloseBrowser();

            if (SessionHandler.GetSessionHandler() != null)
                SessionHandler.GetSessionHandler().Dispose();
            if (UserHandler.GetUserHandler() != null)
                UserHandler.GetUserHandler().Dispose();
        }       

        /// <summary>
        /// Restores polar mode with a 360-degree x FOV and auto vertical FOV. Settings are
        /// reapplied and the project marked changed only when something actually differed.
        /// </summary>
        private void BackgroundSettingsReset_Click(object sender, RoutedEventArgs e)
        {
            bool updateSettings = false;
            try
            {
                _loading = true;

                // Records whether the mode was already "1" before it is forced to that value.
                bool prevTextureMode = object.Equals(cameraModeCombobox.SelectedValue, "1");
                cameraModeCombobox.SelectedValue = "1";

                y_fov_auto_checkbox.IsChecked = true;
                // With auto on, CalculateVFov gives the vertical FOV the slider is compared
                // against. It still uses the current _x_fov rather than 360; UpdateSettings
                // recomputes it from 360 afterwards.
                CalculateVFov();

                if (camer_x_fov_slidre.Value != 360 || camer_y_fov_slidre.Value != _y_fov || !prevTextureMode)
                {
                    updateSettings = true;
                    camer_x_fov_slidre.Value = 360;
                    camer_y_fov_slidre.Value = _y_fov;
                    cameraModeCombobox.SelectedValue = "1";
                }
            }
            finally
            {
                _loading = false;
                if (updateSettings)
                {
                    UpdateSettings(true);

                    projectChanged = true;
                }
            }
        }


        #region settings

        /// <summary>
        /// Returns the app's user-settings node, creating and registering an empty one the first
        /// time.
        /// </summary>
        private XElement UserData
        {
            get
            {
                XElement appData = UserHandler.GetUserHandler().GetXmlElement(APP_SETTINGS_NAME);
                if (appData == null)
                {
                    appData = new XElement(APP_SETTINGS_NAME);
                    UserHandler.GetUserHandler().SetXmlElement(appData, false);
                }

                return appData;
            }
        }
        /// <summary>
        /// Returns the named child of root, adding an empty one when create is true. A null root
        /// gives null.
        /// </summary>
        private XElement GetElement(XElement root, string name, bool create)
        {
            if (root == null)
                return null;
            XElement element = root.Element(name);
            if (element == null && create)
            {
                element = new XElement(name);
                root.Add(element);
            }
            return element;
        }
        
        /// <summary>
        /// Fills the background and mask browsers from the saved recent lists, matched by child
        /// element name. Entries without a path are skipped, and a missing last_use becomes the
        /// default DateTime.
        /// </summary>
        private void LoadRecentFiles()
        {
            _lockRecentFilesChanges = true;

            
            XElement backgroundNode = GetElement(UserData, "background", false);
            if (backgroundNode != null)
            {
                Dictionary<string, FileBrowseComboControl> childToMenu = new Dictionary<string, FileBrowseComboControl>()
                {
                    { "source_images", backgroundImageBrowser },
                    { "mask_images", Mask_combo }
                };

                foreach (var name in childToMenu.Keys)
                {
                    XElement filesNode = GetElement(backgroundNode, name, false);
                    FileBrowseComboControl fileCombo = childToMenu[name];
                    if (filesNode != null)
                    {
                        foreach (XElement fileNode in filesNode.Elements("image").Where(x => x.Attribute("path") != null))
                        {
                            fileCombo.AddItem(fileNode.Attribute("path").Value, 
                                fileNode.Attribute("last_use") == null ? new DateTime() : (DateTime)fileNode.Attribute("last_use"), 
                                false);
                        }
                    }
                }
            }
            
            _lockRecentFilesChanges = false;
        }

        /// <summary>
        /// Rebuilds the Recent submenu from ParentApp on every opening. Each item shows the last
        /// two folder names and the file name, so ...\Sets\Beach\Day.hsproj is shown as
        /// Sets\Beach\Day.
        /// </summary>
        private void OnRecentSubmenuOpened(object sender, RoutedEventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            if (menu == null || this.ParentApp == null)
                return;
            menu.Items.Clear();
            var files = this.ParentApp.GetRecentProjects();
            if (files.Count < 1)
            {
                MenuItem empty = new MenuItem();
                empty.Header = LocalizedString.GetStringResource("NoRecentItems");
                empty.IsEnabled = false;
                menu.Items.Add(empty);
                return;
            }
            foreach (var file in files)
            {
              string folder = Path.GetDirectoryName(file);
              string folderName = Path.GetFileNameWithoutExtension(System.IO.Path.GetDirectoryName(file));
              string parentFolderName = Path.GetFileNameWithoutExtension(System.IO.Path.GetDirectoryName(folder));
              string fileName = Path.GetFileNameWithoutExtension(file);

              MenuItem item = new MenuItem();
              item.Header = parentFolderName + "\\" + folderName + "\\" + fileName;
              item.Tag = file;

              // The full path is kept in Tag, which RecentFile_Clicked passes to Open.
              item.Click += RecentFile_Clicked;
              menu.Items.Add(item);
            }
        }

        /// <summary>
        /// Recent background and mask paths are matched case-insensitively; a repeat use only
        /// refreshes its timestamp. Changes made while loading the lists are ignored.
        /// </summary>
        private void SaveRecentFile(string elementName, string path)
        {
            if (_lockRecentFilesChanges)
                return;

            XElement backgroundNode = GetElement(UserData, "background", true);
            XElement filesNode = GetElement(backgroundNode, elementName, true);
            XElement fileNode = filesNode.Elements("image").FirstOrDefault(x => x.Attribute("path") != null && string.Compare(x.Attribute("path").Value, path, true) == 0);
            if (fileNode == null)
            {
                filesNode.Add(new XElement("image", 
                    new XAttribute("path", path),
                    new XAttribute("last_use", DateTime.Now)));
            }
            else
            {
                if (fileNode.Attribute("last_use") == null)
                    fileNode.Add(new XAttribute("last_use", DateTime.Now));
                else
                    fileNode.Attribute("last_use").SetValue(DateTime.Now);
            }
        }
        /// <summary>
        /// Removes the first recent entry whose path matches case-insensitively; nothing happens
        /// when none matches.
        /// </summary>
        private void RemoveRecentFile(string elementName, string path)
        {
            if (_lockRecentFilesChanges)
                return;

            XElement backgroundNode = GetElement(UserData, "background", true);
            XElement filesNode = GetElement(backgroundNode, elementName, true);
            var fileNode = filesNode.Elements("image").FirstOrDefault(x => x.Attribute("path") != null &&
                string.Compare(x.Attribute("path").Value, path, true) == 0);
            if(fileNode != null)
                fileNode.Remove();
        }
        #endregion

        /// <summary>
        /// Any sender other than the background browser is treated as the mask browser.
        /// </summary>
        private void Background_Mask_Image_RecentFileChanged(object sender, FileBrowseComboControl.RecentFileEventArgs e)
        {
            SaveRecentFile(object.Equals(sender, backgroundImageBrowser) ? "source_images" : "mask_images", e.File.Path);
        }
        private void Background_Mask_Image_RecentFileRemoved(object sender, FileBrowseComboControl.RecentFileEventArgs e)
        {
            RemoveRecentFile(object.Equals(sender, backgroundImageBrowser) ? "source_images" : "mask_images", e.File.Path);
        }

        /// <summary>
        /// Keeps at most ten recent projects. When full, the entry with the oldest last_use is
        /// dropped from both the settings and the menu before the new one is added.
        /// </summary>
        private void FileWasUsed(string path)
        {
            XElement appData = GetElement(UserData, "app", true);
            XElement files = GetElement(appData, "recent_files", true);
            // Sorted oldest first, with undated entries counted as oldest, so First() below is the
            // entry that gets dropped.
            var allByDate = files.Elements("file").Where(x => x.Attribute("path") != null).OrderBy(x => x.Attribute("last_use") == null ? new DateTime() : (DateTime)x.Attribute("last_use"));

            var alreadyExists = allByDate.FirstOrDefault(x => x.Attribute("path")!= null && string.Compare(x.Attribute("path").Value, path, true) == 0);
            if (alreadyExists == null)
            {
                if (allByDate.Count() >= 10)
                {
                    var last = allByDate.First();
                    last.Remove();
                    string rpath = last.Attribute("path").Value;
                    foreach (MenuItem item in recentFilesMenuItem.Items.Cast<MenuItem>().Where(x => x.Tag == null || string.Compare(x.Tag as string, rpath, true) == 0).ToArray())
                        recentFilesMenuItem.Items.Remove(item);
                }
                alreadyExists = new XElement("file", new XAttribute("path", path));
                files.Add(alreadyExists);
                MenuItem newItem = new MenuItem()
                {
                    Header = System.IO.Path.GetFileNameWithoutExtension(path),
                    Tag = new RecentFile(path)
                };
                newItem.Click += RecentProjectClick;
                recentFilesMenuItem.Items.Add(newItem);
            }
            // New and existing entries both get last_use set to now, which moves them to the
            // newest end of the order.
            if (alreadyExists.Attribute("last_use") != null)
                alreadyExists.Attribute("last_use").SetValue(DateTime.Now);
            else
                alreadyExists.Add(new XAttribute("last_use", DateTime.Now));
        }

        private void RecentProjectClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
                return;
            if(item.Tag != null && item.Tag as string != string.Empty)
                Open(item.Tag as string);
        }

        private void RecentFile_Clicked(object sender, EventArgs e)
        {
            if (sender is MenuItem)
                Open((sender as MenuItem).Tag as string);
        }
        
        /// <summary>
        /// The menu is rebuilt on each opening from the NDI sources known at that moment. The
        /// finder is created lazily and excludes local sources.
        /// </summary>
        private void OnExportToLiveSubmenuOpened(object sender, RoutedEventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            if (menu == null)
                return;
            menu.Items.Clear();
            // The local entry's Tag is a marker string, so OnFileRender exports it under the user
            // data folder. Only the NDI entries carry a null Tag.
            if (!IsStandalone)
            {
                MenuItem item = new MenuItem();
                item.Header = LocalizedString.GetStringResource("ThisMachine");
                item.Tag = "###localmachine###";
                item.Click += OnFileRender;
                menu.Items.Add(item);
            }
            if (ParentApp != null)
            {
                if (_NdiFind == IntPtr.Zero)            
                    InitRemoteIdentifySources();                
                uint nSources = 0;
                int nSourceStructSize = 0;
                IntPtr p_sources = IntPtr.Zero;
                if (_NdiFind != IntPtr.Zero)
                {
                    // The finder returns a native array, and each source_t is read by stepping the
                    // pointer by the marshalled struct size.
                    nSourceStructSize = Marshal.SizeOf(typeof(NewTek.NDIlib.source_t));
                    p_sources = NewTek.NDIlib.find_get_current_sources(_NdiFind, ref nSources);
                }
                if (nSources > 0)
                {
                    if (!IsStandalone)
                        menu.Items.Add(new Separator());
                    for (int i = 0; i < nSources; i++)
                    {
                        NewTek.NDIlib.source_t s = (NewTek.NDIlib.source_t)Marshal.PtrToStructure(IntPtr.Add(p_sources, i * nSourceStructSize), typeof(NewTek.NDIlib.source_t));                        

                        // The NDI name is UTF-8. It becomes the menu text and, in OnFileRender,
                        // the machine part of the share path.
                        string name = Framework.UI.Utf8.Utf8ToString(s.p_ndi_name);
                        
                        MenuItem item = new MenuItem();
                        item.Header = name;
                        item.Tag = null;
                        item.Click += OnFileRender;
                        menu.Items.Add(item);
                    }                    
                }                
                else if (IsStandalone)
                {
                    MenuItem noFound = new MenuItem();
                    noFound.Header = LocalizedString.GetStringResource("NoMirroringClientsFound");
                    noFound.IsEnabled = false;
                    menu.Items.Add(noFound);
                }
            }
            else
            {
                // Without a ParentApp only the not-found entry is added, after the local entry
                // when not standalone.
                MenuItem noFound = new MenuItem();
                noFound.Header = LocalizedString.GetStringResource("NoMirroringClientsFound");
                noFound.IsEnabled = false;
                menu.Items.Add(noFound);
            }
        }

        /// <summary>
        /// Copies the overlay state into the View menu checks; ViewMenuClick sends the menu state
        /// the other way, back to ParentApp.
        /// </summary>
        public void SetOverlays(bool actionSafe, bool titleSafe, bool centerCross)
        {
            ActionSafeMenu.IsChecked = actionSafe;
            TitleSafeMenu.IsChecked = titleSafe;
            CenterCrossMenu.IsChecked = centerCross;
        }

        private void ViewMenuClick(object sender, RoutedEventArgs e)
        {
            if (ParentApp != null)
                ParentApp.SetOverlays(ActionSafeMenu.IsChecked, TitleSafeMenu.IsChecked, CenterCrossMenu.IsChecked);
        }

        /// <summary>
        /// A menu item with a null Tag is an NDI source found on the network. It exports to the
        /// LiveSets share on that machine, named from the item header; the local item exports under
        /// the user data folder.
        /// </summary>
        private void OnFileRender(object sender, RoutedEventArgs e)
        {
            if (!CheckRegistered())
                return;

            MenuItem mi = sender as MenuItem;
            if (mi == null)
                return;
            // Export needs a saved project, because the output is named from ProjectName.
            if (projectChanged
                || string.IsNullOrEmpty(FileName))
            {
                SaveCheckDialog scd = new SaveCheckDialog();
                scd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (scd.ShowDialog() != true)
                {
                    return;
                }
                // Declining to save lets the export continue, but a project that was never saved
                // still stops at the FileName check below.
                if (scd.DoSave)
                {
                    Save(FileName);
                }
            }
            if (string.IsNullOrEmpty(FileName))
                return;

            remoteExportLoc = string.Empty;
            if (mi.Tag == null)
            {
                // The wait cursor and the non-modal dialog cover the network folder check and
                // creation, which run on the UI thread.
                Mouse.OverrideCursor = Cursors.Wait;
                OKDialog ok = new OKDialog()
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Dialog_Title = { Content = LocalizedString.GetStringResource("ContactingRemoteMachine") },
                    Dialog_Message = { Text = LocalizedString.GetStringResource("PleaseWaitEllipsis") },
                    Button_1 = { Visibility = Visibility.Collapsed },
                    ShowActivated = true,
                    Owner = Application.Current.MainWindow
                };
                ok.Show();

                // For example, a source whose header is STUDIO and a project named Beach give
                // \\STUDIO\LiveSets\Beach.
                remoteExportLoc = @"\\" + mi.Header + @"\LiveSets\" + ProjectName;
                if (!Directory.Exists(remoteExportLoc))
                {
                    try
                    {
                        Directory.CreateDirectory(remoteExportLoc);
                    }
                    catch
                    {
                        ok.Close();
                        Mouse.OverrideCursor = null;
                        remoteExportLoc = string.Empty;
                        new OKDialog()
                        {
                            Owner = Application.Current.MainWindow,
                            Dialog_Title = { Content = LocalizedString.GetStringResource("Error") },
                            Dialog_Message = { Text = LocalizedString.GetStringResource("CommunicationFailurePeriod") }
                        }.ShowDialog();
                        return;
                    }
                }
                ok.Close();
                Mouse.OverrideCursor = null;
            }
            else
            {
                // The local export folder is User\ProjectName under the first user data directory,
                // and it is created when needed.
                remoteExportLoc = Path.Combine(Path.Combine(DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.UserData), "User"), ProjectName);
                if (!Directory.Exists(remoteExportLoc))
                    Directory.CreateDirectory(remoteExportLoc);
            }

            // Every export writes ProjectName.liveset inside the chosen folder.
            Compile(Path.Combine(remoteExportLoc, ProjectName + ".liveset"));
        }

        /// <summary>
        /// Works like OnFileRender, but also requires a project name other than untitled, and takes
        /// the target folder from ParentApp.OpenInstallDialog; an empty result cancels.
        /// </summary>
        private void OnCreateInstaller(object sender, RoutedEventArgs e)
        {
            if (!CheckRegistered())
                return;

            if (projectChanged
                || string.IsNullOrEmpty(FileName) 
                || string.IsNullOrEmpty(ProjectName) 
                || ProjectName.ToLower() == "untitled")
            {
                SaveCheckDialog scd = new SaveCheckDialog();
                scd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (scd.ShowDialog() != true)
                    return;
                if (scd.DoSave)
                    Save(FileName);
            }
            if (string.IsNullOrEmpty(FileName))
                return;

            remoteExportLoc = ParentApp.OpenInstallDialog(FileName);
            if (string.IsNullOrEmpty(remoteExportLoc))
                return;
            // The flag tells the Compile worker to build the installer after compiling.
            makeInstaller = true;            
            Compile(Path.Combine(remoteExportLoc, ProjectName + ".liveset"));
        }

        /// <summary>
        /// The 16:9 safe areas fit the view; the 4:3 ones fit inside the 16:9 height. The inner
        /// area is 90% and the outer area 98% of each fitted size.
        /// </summary>
        private void ViewboxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double aspect = 16.0 / 9.0;
            // For a 1600x600 view, 16:9 gives 1066x600, so the inner 16:9 area is 960x540. The 4:3
            // fit then gives 800x600, for an inner area of 720x540.
            double w = e.NewSize.Width;
            double h = w / aspect;
            if (h > e.NewSize.Height)
            {
                h = e.NewSize.Height;
                w = h * aspect;
            }
            double height169 = h;
            SafeArea169InnerShape.Width = w * 0.9;
            SafeArea169InnerShape.Height = h * 0.9;

            SafeArea169OuterShape.Width = w * 0.98;
            SafeArea169OuterShape.Height = h * 0.98;


            aspect = 4.0 / 3.0; // center 
            w = e.NewSize.Width;
            h = w / aspect;
            if (h > height169)
            {
                h = height169;
                w = h * aspect;
            }
            SafeArea43InnerShape.Width = w * 0.9;
            SafeArea43InnerShape.Height = h * 0.9;

            SafeArea43OuterShape.Width = w * 0.98;
            SafeArea43OuterShape.Height = h * 0.98;
        }
        /// <summary>
        /// Standalone mode uses a file dialog and remembers the folder. Otherwise the user types a
        /// name and the project is saved as .hsproj in the user data User folder.
        /// </summary>
        private bool RequestFilename(string DialogTitle, ref string name)
        {
            if (IsStandalone)
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
                {
                    InitialDirectory = _lastProjecDir,
                    Title = LocalizedString.GetStringResource("SaveProject"),
                    DefaultExt = "hsproj",
                    FileName = "Untitled.hsproj",
                    Filter = "Holoset Project|*.hsproj"
                };
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    name = saveFileDialog.FileName;
                    // The chosen folder is stored in user settings, so the next dialog starts
                    // there.
                    _lastProjecDir = string.IsNullOrEmpty(name) ? "" : Path.GetDirectoryName(name);
                    UserHandler.GetUserHandler().SetAttribute("last_project_directory", _lastProjecDir, APP_SETTINGS_NAME, false);
                    return true;
                }
                name = string.Empty;
                return false;
            }
            else
            {
                TextEntryDialog dlg = new TextEntryDialog();
                dlg.Owner = (Window)ParentApp;
                dlg.Dialog_Title.Content = DialogTitle;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dlg.OKButton.Content = LocalizedString.GetStringResource("OK");
                dlg.CancelButton.Content = LocalizedString.GetStringResource("Cancel");
                dlg.TextBoxLabel.Content = LocalizedString.GetStringResource("Filename");

                // The save folder is the lowercased user data path with "User\" appended; only the
                // name typed in the dialog varies.
                string userFolder = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.UserData).ToLower() + "User\\";

                // The text box starts with "My " when the project name contains that folder path,
                // and with the project name otherwise.
                dlg.TextEntryField = ProjectName.ToLower().Contains(userFolder) ? "My " : ProjectName ?? "";
                if (dlg.ShowDialog() == true)
                {
                    // The typed name always gets .hsproj added, so Beach becomes Beach.hsproj in
                    // the user folder.
                    name = Path.Combine(userFolder, dlg.TextEntryField + ".hsproj");
                    return true;
                }
                name = string.Empty;
                return false;
            }
        }

        private void MinimizeButton_Clicked(object sender, EventArgs e)
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Creates the NDI finder once, without a group filter and without sources on this machine.
        /// A zero handle leaves the export menu with no network entries.
        /// </summary>
        private void InitRemoteIdentifySources()
        {
            if (_NdiFind == IntPtr.Zero)
            {
                NewTek.NDIlib.find_create_t find_Create_Settings = new NewTek.NDIlib.find_create_t()
                {
                    p_groups = IntPtr.Zero,
                    show_local_sources = false
                };
                _NdiFind = NewTek.NDIlib.find_create_v2(ref find_Create_Settings);
            }
        }
        #endregion                
    }
}
