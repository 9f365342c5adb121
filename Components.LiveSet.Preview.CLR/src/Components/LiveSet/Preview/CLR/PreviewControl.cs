/*
 * Hosts a native rendering window inside WPF and drives a preview of a layered project made of
 * angles and a tree of layers. Project data flows from the VSEProject into the layer tree, and
 * several methods walk that tree by exact runtime type: to bind layers to the device, to group
 * them under their master, to fade them, to copy their proxy files and to rebase their image
 * paths. Drawing is requested by setting flags, and is forced directly only on the thread whose id
 * is held in m_threadid, under devicelock. Saving serialises the project to XML, copies proxy and
 * angle images beside it, then rebases paths. Progress, zoom and animation changes are reported
 * through events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.ExceptionServices;
using Components.LiveSet.Preview.layer;
using FrameWork.OpenGL;

namespace Components.LiveSet.Preview.CLR
{
    public unsafe partial class PreviewControl : HwndHost
    {
        /// <summary>
        /// Signature for export progress notifications raised by ExportProgress.
        /// </summary>
        public delegate void ExportProgressEventHandler(Object sender, ProgressArgs e);
        private ExportProgressEventHandler m_exportProgressCallback;

        public event ExportProgressEventHandler ExportProgressCallback
        {
            // Synchronized locks on this instance, so adds and removes from different threads
            // cannot lose a subscriber when two Combine calls race.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_exportProgressCallback = (ExportProgressEventHandler)Delegate.Combine(m_exportProgressCallback, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_exportProgressCallback = (ExportProgressEventHandler)Delegate.Remove(m_exportProgressCallback, value);
            }
        }

        [SpecialName]
        protected void raise_ExportProgressCallback(object value0, ProgressArgs value1)
        {
            // Copying the field to a local first means a remove on another thread between the null
            // check and the call cannot leave a null delegate to invoke.
            ExportProgressEventHandler eventHandler = m_exportProgressCallback;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        /// <summary>
        /// Signature for load progress notifications raised by LoadProgress.
        /// </summary>
        public delegate void LoadProgressEventHandler(Object sender, ProgressArgs e);
        private LoadProgressEventHandler m_loadProgressCallback;

        public event LoadProgressEventHandler LoadProgressCallback
        {
            // Same instance lock as the export event, so subscription changes are serialised.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_loadProgressCallback = (LoadProgressEventHandler)Delegate.Combine(m_loadProgressCallback, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_loadProgressCallback = (LoadProgressEventHandler)Delegate.Remove(m_loadProgressCallback, value);
            }
        }

        [SpecialName]
        protected void raise_LoadProgressCallback(object value0, ProgressArgs value1)
        {
            // Local copy guards against the field being cleared between the check and the invoke.
            LoadProgressEventHandler eventHandler = m_loadProgressCallback;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        /// <summary>
        /// Shape of the native window procedure callback; the instance kept in m_procdelegate must
        /// stay referenced while native code can still call it.
        /// </summary>
        private unsafe delegate IntPtr MyProcDelegate(window* __unnamed000, HWND__* hwnd, int message, ulong wParam, long lParam);
        /// <summary>
        /// One 640x360 thumbnail per angle, grown on demand by UpdateAllAngleThumbs.
        /// </summary>
        public List<WriteableBitmap> AngleThumbs;

        private delegate void RefreshDelegate();
        private delegate void RefreshZoomDelegate();

        /// <summary>
        /// Returned by Error().
        /// </summary>
        private bool m_error = false;
        private System.Threading.Thread DisplayThread;
        private bool DiaplayThreadAbort;
        /// <summary>
        /// Monitor that Refresh holds around ForceRefresh so device access from this class is
        /// serialised with any other code locking the same object.
        /// </summary>
        private object devicelock;
        private bool m_previewcreated;
        private unsafe HWND__* m_hwnd;
        private unsafe HDC__* m_hdc;
        PreviewControl.MyProcDelegate m_procdelegate; // Avoid garbage collector
        private unsafe HWND__* m_parentwnd;
        private unsafe window* m_window;
        private unsafe FrameWork.Bitmaps.io.read_with_info* m_missingimg;
        private unsafe device* m_device;
        /// <summary>
        /// Current size of the preview; SetOverlays rebuilds the safe area from these values.
        /// </summary>
        private int m_width;
        private int m_height;
        private double m_dScaleX;
        private double m_dScaleY;
        private VSEProject m_project;
        private VSEAngle m_selectedangle;
        /// <summary>
        /// Path of the project file last loaded or saved; SaveProjectAs replaces it only after the
        /// XML write succeeds, and proxy folder names are derived from it.
        /// </summary>
        private String m_filename;
        private String m_rootdir;
        private String m_imagebase;
        private int testnum;
        /// <summary>
        /// Set by RequestRefresh and OnRender to ask for a redraw without drawing on the calling
        /// thread.
        /// </summary>
        private bool m_dirty;
        /// <summary>
        /// Zoom counterpart of m_dirty, set by RequestZoomRefresh.
        /// </summary>
        private bool m_redraw;
        private bool m_dragging;
        private int lastposX;
        private int lastposY;
        private bool m_zoomInselected;
        private bool m_zoomOutselected;
        unsafe private Components.LiveSet.Preview.layer.image* m_blacklayer;
        private unsafe FrameWork.OpenGL.array_all* m_safearea;
        unsafe private Components.LiveSet.Preview.layer.image* m_safearealayer;
        private unsafe FrameWork.OpenGL.array_all* m_watermark;
        unsafe private Components.LiveSet.Preview.layer.image* m_watermarklayer;
        unsafe private Components.LiveSet.Preview.layer.mapping* m_p_shared_mapping_layer;
        unsafe private FrameWork.OpenGL.resource.resource* m_p_shared_uv_rsc;
        unsafe private image_access* m_p_shared_uv;
        private bool m_169enabled;
        private bool m_43enabled;
        private bool m_crossenabled;
        /// <summary>
        /// Transition bar position read and written through the TBarPos overloads.
        /// </summary>
        private double m_tbarpos;
        private double m_oldtbarpos;
        /// <summary>
        /// Maps a master name to every layer whose Master property names it; filled by
        /// BuildMasterList and read by ApplyMasterList.
        /// </summary>
        Dictionary<string, List<Layer>> MasterList;
        /// <summary>
        /// Cache of flare renders keyed by the layer's Filename as written in the project, so
        /// layers that share a flare file share one render.
        /// </summary>
        private readonly Dictionary<string, FlareRender> m_flare_renders;
        unsafe private tagPOINT* m_mouseanchor;
        unsafe private ExportShim* m_exportshim;
        unsafe private compiler* m_compiler;
        private int m_framecount;
        /// <summary>
        /// Count of leaf image layers found by BuildMasterList; used as the denominator in
        /// LoadProgress.
        /// </summary>
        private int m_totalimages;
        private int m_imagesloaded;
        private EventHandler m_previewZoomChanged;

        public event EventHandler PreviewZoomChanged
        {
            // Instance lock makes concurrent subscription changes safe.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_previewZoomChanged = (EventHandler)Delegate.Combine(m_previewZoomChanged, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_previewZoomChanged = (EventHandler)Delegate.Remove(m_previewZoomChanged, value);
            }
        }

        [SpecialName]
        protected void raise_PreviewZoomChanged(object value0, EventArgs value1)
        {
            // Local copy keeps the null check and the call on the same delegate.
            EventHandler eventHandler = m_previewZoomChanged;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        bool m_animate;
        private unsafe t_bar_smoother* m_tbar;
        private float m_startZoom;
        private float m_startXoffset;
        private float m_startYoffset;
        private float m_endZoom;
        private float m_endXoffset;
        private float m_endYoffset;

        private EventHandler m_animatingChanged;

        public event EventHandler AnimatingChanged
        {
            // Same synchronised add and remove as the other events.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_animatingChanged = (EventHandler)Delegate.Combine(m_animatingChanged, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_animatingChanged = (EventHandler)Delegate.Remove(m_animatingChanged, value);
            }
        }

        [SpecialName]
        protected void raise_AnimatingChanged(object value0, EventArgs value1)
        {
            // Local copy avoids a race with a concurrent remove.
            EventHandler eventHandler = m_animatingChanged;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        int m_currentangle;
        bool m_altkey;
        int m_axisdrag;
        bool m_registered;
        bool m_destructed;
        int m_exportprogresslines;
        int m_max_video_sources;
        int m_max_keyframes;
        /// <summary>
        /// Thread id that Refresh compares against GetCurrentThreadId; calls from any other thread
        /// do nothing.
        /// </summary>
        uint m_threadid;
        bool m_is_animating;

        /// <summary>
        /// Dispose(true) reaches the same cleanup as Dispose(false) through this method.
        /// </summary>
        private void InternalDispose()
        {
            ExternalDispose();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool ConvertPSD(string infile, string outdir)
        {
            Module1.ForceRefresh(m_device, true);
            using (var converter = new Components.LiveSet.Preview.PSDconverter(infile, outdir))
            {
                if (!converter.error())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the limit on video sources.
        /// </summary>
        public void maxSources(int max)
        {
            m_max_video_sources = max;
        }
        /// <summary>
        /// Stores the limit on keyframes.
        /// </summary>
        public void maxKeyframes(int max)
        {
            m_max_keyframes = max;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Error()
        {
            return m_error;
        }

        #region Event

        /// <summary>
        /// Draws immediately only when the preview exists and the caller is on the thread recorded
        /// in m_threadid; on any other thread the call returns without drawing, so those callers
        /// should use RequestRefresh instead.
        /// </summary>
        public void Refresh()
        {
            unsafe
            {
                if (m_previewcreated == true)
                {
                    if (m_threadid == Module1.GetCurrentThreadId())
                    {
                        lock (devicelock)
                        {
                            Module1.ForceRefresh(m_device, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only marks the preview dirty; nothing is drawn by this call.
        /// </summary>
        public void RequestRefresh()
        {
            m_dirty = true;
        }

        /// <summary>
        /// Only marks the zoom view for redraw.
        /// </summary>
        public void RequestZoomRefresh()
        {
            m_redraw = true;
        }


        /// <summary>
        /// Writes a full 1920x1080 still and passes on WriteImage's result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GrabStill(string filename)
        {
            bool result = WriteImage(filename, Convert.ToInt32(1920), Convert.ToInt32(1080));

            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsAnimating()
        {
            return m_is_animating;
        }


        /// <summary>
        /// Fails without saving when no file name is held; otherwise saves to the same path with
        /// ContentDept and complete_copy both false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveProject()
        {
            if (m_filename == String.Empty)
            {
                return false;
            }
            return SaveProjectAs(m_filename, false, false); // save as proper version, and not the content department version
        }


        /// <summary>
        /// Returns false without side effects for an empty name, no project or no angles. Otherwise
        /// it fixes ImageBase, ensures a Proxy folder exists beside the new file, optionally copies
        /// every proxy and per-angle image, writes the XML plus a 640x360 PNG thumbnail, and
        /// finally rebases layer paths when the project moved.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SaveProjectAs(string newfilename, [MarshalAs(UnmanagedType.U1)] bool ContentDept, [MarshalAs(UnmanagedType.U1)] bool complete_copy)
        {
            if (newfilename == String.Empty)
            {
                return false;
            }
            VSEProject secproject = m_project;
            if (secproject == null)
            {
                return false;
            }
            ArrayList angles = secproject.Angles;
            if (angles.Count < 1)
            {
                return false;
            }

            // For a normal save an empty ImageBase is filled from m_rootdir so images can still be
            // found; a ContentDept save always clears it.
            if (ContentDept == false)
            {
                if (m_project.ImageBase == String.Empty)
                {
                    m_project.ImageBase = m_rootdir;
                }
            }
            else
            {
                m_project.ImageBase = String.Empty;
            }

            // The wait cursor is reset on both the success and the exception return below.
            Mouse.OverrideCursor = Cursors.Wait;

            string srcdir = Path.GetDirectoryName(m_filename) + "\\" + Path.GetFileNameWithoutExtension(m_filename) + "\\" + "Proxy";
            string destdir = Path.GetDirectoryName(newfilename) + "\\" + Path.GetFileNameWithoutExtension(newfilename) + "\\" + "Proxy";

            // Created even when complete_copy is false, so the destination folder exists before
            // anything is copied or written.
            if (!Directory.Exists(destdir))
            {
                Directory.CreateDirectory(destdir);
            }

            if (complete_copy)
            {
                // Case-insensitive compare, so saving to the same folder under different casing
                // does not copy files onto themselves.
                if (srcdir.ToLower() != destdir.ToLower())
                {
                    CopyProxy(m_project.ProjectLayers, srcdir, destdir);
                    for (int i = 0; i < m_project.Angles.Count; i++)
                    {
                        // Each angle has its own image folder named after its DisplayName beside
                        // the project, mirroring the Proxy layout.
                        string anglename = ((VSEAngle)m_project.Angles[i]).DisplayName;

                        String tempsrc = Path.GetDirectoryName(m_filename) + "\\" + Path.GetFileNameWithoutExtension(m_filename) + "\\" + anglename;
                        String tempdest = Path.GetDirectoryName(newfilename) + "\\" + Path.GetFileNameWithoutExtension(newfilename) + "\\" + anglename;

                        if (!Directory.Exists(tempdest))
                        {
                            Directory.CreateDirectory(tempdest);
                        }
                        CopyUsedImages(m_project.ProjectLayers, i, tempsrc, tempdest);
                    }
                    // After a full copy, images live beside the new project file, so the external
                    // base is cleared; UpdateProjectBase below then spreads this empty base
                    // through the tree.
                    m_project.ImageBase = String.Empty;
                }
            }

            XmlSerializer serializer = new XmlSerializer(typeof(VSEProject));
            TextWriter textWriter = null;
            Exception ex = null;
            try
            {
                textWriter = new StreamWriter(newfilename);
                serializer.Serialize(textWriter, m_project);
                textWriter.Close();

                // Thumbnail shares the project's name with a .png extension; its result is not
                // checked, but an exception from it still makes the save return false.
                WriteImage(Path.ChangeExtension(newfilename, ".png"), 640, 360);


            }
            catch (Exception _ex)
            {
                // On failure the error is shown, m_filename keeps the old path, and no rebasing
                // happens.
                ex = _ex;
                MessageBox.Show(ex.ToString());
                Mouse.OverrideCursor = null;
                return false;
            }
            // The new name becomes the current file, so later SaveProject calls write here.
            m_filename = newfilename;

            // Both directories were derived before m_filename changed, so this compares the old
            // location against the new one.
            if (srcdir.ToLower() != destdir.ToLower())
            {
                // Example: after a complete copy ImageBase is empty, so every group and mapping
                // layer gets an empty base; after a ContentDept save it is also empty and image
                // layers are rebased too.
                String proxybase = m_project.ImageBase;
                UpdateProjectBase(m_project.ProjectLayers, proxybase, ContentDept);
            }


            Mouse.OverrideCursor = null;

            return true;
        }

        /// <summary>
        /// Stores the three overlay flags, rebuilds the safe area at the current size and asks for
        /// a redraw.
        /// </summary>
        public void SetOverlays([MarshalAs(UnmanagedType.U1)] bool hd, [MarshalAs(UnmanagedType.U1)] bool sd, [MarshalAs(UnmanagedType.U1)] bool center)
        {
            m_169enabled = hd;
            m_43enabled = sd;
            m_crossenabled = center;

            BuildSafeArea(m_width, m_height);
            RequestRefresh();
        }

        /// <summary>
        /// Fades the whole project layer tree in or out.
        /// </summary>
        public void Fade([MarshalAs(UnmanagedType.U1)] bool onoff)
        {
            FadeGroup(ProjectLayers(), onoff);
        }

        /// <summary>
        /// Returns 0 when there is no project or its angle list is null.
        /// </summary>
        public int NumAngles()
        {
            VSEProject secproject = m_project;
            if (secproject == null)
            {
                return 0;
            }
            ArrayList angles = secproject.Angles;
            if (angles == null)
            {
                return 0;
            }
            return angles.Count;
        }

        /// <summary>
        /// Returns null when there is no project, the list is null, or the index is past the end.
        /// </summary>
        public VSEAngle Angle(int angle)
        {
            VSEProject secproject = m_project;
            if (secproject == null)
            {
                return null;
            }
            ArrayList angles = secproject.Angles;
            if (angles != null)
            {
                if (angle <= angles.Count - 1)
                {
                    return (VSEAngle)m_project.Angles[angle];
                }
            }
            return null;

        }


        /// <summary>
        /// Same bounds check as Angle, applied to m_currentangle.
        /// </summary>
        public VSEAngle CurrentAngle()
        {
            VSEProject secproject = m_project;
            if (secproject == null)
            {
                return null;
            }
            ArrayList angles = secproject.Angles;
            if (angles != null)
            {
                int i = angles.Count - 1;
                int angle = m_currentangle;
                if (angle <= i)
                {
                    return (VSEAngle)m_project.Angles[angle];
                }
            }
            return null;

        }


        /// <summary>
        /// Root layer group of the project, or null when no project is loaded.
        /// </summary>
        public LayerGroup ProjectLayers()
        {
            VSEProject secproject = m_project;
            if (secproject == null)
            {
                return null;
            }
            return secproject.ProjectLayers;
        }


        private String m_flaresDirectory;

        public string FlaresDirectory
        {
            get
            {
                return m_flaresDirectory;
            }

            set
            {
                m_flaresDirectory = value;
            }
        }


        /// <summary>
        /// Only the end offsets change; the end zoom level and the start values are left as they
        /// were. Doubles are narrowed to float.
        /// </summary>
        public void SetCurrentZoomTarget(double x, double y)
        {
            m_endXoffset = Convert.ToSingle(x);
            m_endYoffset = Convert.ToSingle(y);
        }

        /// <summary>
        /// The zoom getters widen the stored floats to double.
        /// </summary>
        public double ZoomStartLevel()
        {
            return m_startZoom;
        }

        public double ZoomStartX()
        {
            return m_startXoffset;
        }

        public double ZoomStartY()
        {
            return m_startYoffset;
        }

        public double ZoomEndLevel()
        {
            return m_endZoom;
        }

        public double ZoomEndX()
        {
            return m_endXoffset;
        }

        public double ZoomEndY()
        {
            return m_endYoffset;
        }

        public double TBarPos()
        {
            return m_tbarpos;
        }

        /// <summary>
        /// Setter overload paired with the getter above.
        /// </summary>
        public void TBarPos(double newpos)
        {
            m_tbarpos = newpos;
        }

        /// <summary>
        /// Steps the fade in quarters with a 25 ms pause between steps, marking the preview dirty
        /// each time, then toggles the group's enabled state. Fading in applies 0, 0.25, 0.5, 0.75
        /// and 1.0: the next value, 1.25, fails the 1.0001 test. The margin above 1 keeps float
        /// rounding from dropping the last step. The loop blocks the calling thread for the whole
        /// fade.
        /// </summary>
        public void FadeGroup(object layer, [MarshalAs(UnmanagedType.U1)] bool enable)
        {
            if (enable == true)
            {
                float percentage = 0.0f;
                do
                {
                    FadeOnGroup(layer, percentage);
                    RequestRefresh();
                    Module1.Sleep(25);
                    percentage += 0.25f;
                }
                while (percentage < 1.0001f);
            }
            else
            {
                float percentage = 1.0f;
                do
                {
                    FadeOnGroup(layer, percentage);
                    RequestRefresh();
                    Module1.Sleep(25);
                    percentage -= 0.25f;
                }
                while (percentage > -0.9f);
            }
            // Enabled state is set only after the fade steps have run.
            ToggleGroup(layer, enable);
        }

        #endregion


        #region In Form

        public void UpdateAllAngleThumbs()
        {
            // Save off the original angle
            int save_angle = m_currentangle;
            int i;

            // Ensure there are enough thumbs for all available angles
            if (AngleThumbs.Count <= m_project.Angles.Count)
            {
                // Every new thumbnail is 640x360 Bgra32 at 96 DPI, matching the PNG size written
                // on save.
                while (AngleThumbs.Count <= m_project.Angles.Count)
                {
                    PixelFormat format = PixelFormats.Bgra32;
                    AngleThumbs.Add(new WriteableBitmap(640, 360, 96, 96, format, null));
                }
            }

            // First update all of the angles OTHER than the currently selected angle
            for (i = 0; i < NumAngles(); i++)
            {
                // The current angle is skipped here because SelectAngle below redraws it.
                if (i != m_currentangle)
                {
                    UpdateAngleThumb(i, false);
                }
            }

            // Now select the correct angle to force a redraw
            SelectAngle(save_angle);
        }


        /// <summary>
        /// Called once per loaded image. Example: 3 of 8 images gives 37.5, which Convert.ToInt32
        /// rounds to even, giving 38. With no counted images the percent stays 0 instead of
        /// dividing by zero.
        /// </summary>
        public void LoadProgress()
        {
            m_imagesloaded = m_imagesloaded + 1;
            int percent_complete = 0;
            if (m_totalimages > 0)
            {
                percent_complete = Convert.ToInt32((Convert.ToDouble(m_imagesloaded) / Convert.ToDouble(m_totalimages)) * 100.0);
            }
            ProgressArgs e = new ProgressArgs("Loading magical and revolutionary stuff ...", percent_complete);
            raise_LoadProgressCallback(this, e);
        }

        /// <summary>
        /// Each call counts one progress line and scales it against 34 lines. Example: the 17th
        /// line gives 50.
        /// </summary>
        public void ExportProgress(String progress)
        {
            m_exportprogresslines = m_exportprogresslines + 1;
            double pc = Convert.ToDouble(m_exportprogresslines) / 34.0 * 100.0;
            int percent_complete = Convert.ToInt32(pc);
            ProgressArgs e = new ProgressArgs(progress, percent_complete);
            raise_ExportProgressCallback(this, e);
        }


        /// <summary>
        /// Left empty, so this override does no native teardown when WPF destroys the hosted
        /// window.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }

        /// <summary>
        /// Does not draw into drawingContext; once a device context exists it only marks the
        /// preview dirty so the native path redraws it.
        /// </summary>
        protected unsafe override void OnRender(DrawingContext drawingContext)
        {
            if (m_hdc != null)
            {
                RequestRefresh();
            }
        }


        /// <summary>
        /// Recurses through LayerGroups and copies the files named by mapping and box layers. Type
        /// checks use exact GetType equality, so subclasses of these types are not matched. Each
        /// copy failure shows two message boxes and the walk carries on.
        /// </summary>
        private void CopyProxy(Layer layer, String srcdir, String destdir)
        {
            if (typeof(LayerGroup) == layer.GetType())
            {
                LayerGroup group = (LayerGroup)layer;
                for (int i = 0; i < group.Layers.Count; i++)
                {
                    CopyProxy((Layer)group.Layers[i], srcdir, destdir);
                }
            }
            else if (typeof(MappingLayerGroup) == layer.GetType())
            {
                MappingLayerGroup mapping = (MappingLayerGroup)layer;
                // Only mapping layers with VideoInput -1 have a proxy file copied.
                if (mapping.VideoInput == -1)
                {
                    if (mapping.ProxyName != String.Empty)
                    {
                        // A relative name is copied under the same name from the old Proxy folder
                        // to the new one, so the layer's value stays valid.
                        if (!Path.IsPathRooted(mapping.ProxyName))
                        {
                            try
                            {
                                File.Copy(srcdir + "\\" + mapping.ProxyName,
                                          destdir + "\\" + mapping.ProxyName, true);
                                // Clearing attributes removes read-only, so a later overwrite by
                                // File.Copy does not fail on this file.
                                File.SetAttributes(destdir + "\\" + mapping.ProxyName, FileAttributes.Normal);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                MessageBox.Show("Failed to copy " + srcdir + "\\" + mapping.ProxyName);

                            }
                        }
                        else
                        {
                            // A rooted file is copied into the new folder under its file name, and
                            // the layer is rewritten to that relative name so the project points
                            // at its own copy. A rooted path that does not exist is left
                            // untouched.
                            if (File.Exists(mapping.ProxyName))
                            {
                                try
                                {
                                    string filename = Path.GetFileName(mapping.ProxyName);
                                    File.Copy(mapping.ProxyName, destdir + "\\" + filename, true);
                                    File.SetAttributes(destdir + "\\" + filename, FileAttributes.Normal);
                                    mapping.ProxyName = filename;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                    MessageBox.Show("Failed to copy " + mapping.ProxyName);

                                }
                            }
                        }
                    }
                }
            }
            else if (typeof(BoxLayer) == layer.GetType())
            {
                BoxLayer boxlayer = (BoxLayer)layer;
                if (boxlayer.ProxyName != String.Empty)
                {
                    if (!Path.IsPathRooted(boxlayer.ProxyName))
                    {
                        try
                        {
                            File.Copy(srcdir + "\\" + boxlayer.ProxyName, destdir + "\\" + boxlayer.ProxyName, true);
                            File.SetAttributes(destdir + "\\" + boxlayer.ProxyName, FileAttributes.Normal);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                            MessageBox.Show("Failed to copy " + srcdir + "\\" + boxlayer.ProxyName);

                        }
                    }
                    else
                    {
                        // For box layers the VideoInput check applies only to rooted proxy paths;
                        // relative proxies are copied whatever the input.
                        if (boxlayer.VideoInput == -1)
                        {
                            if (File.Exists(boxlayer.ProxyName))
                            {
                                try
                                {
                                    string filename = Path.GetFileName(boxlayer.ProxyName);
                                    File.Copy(boxlayer.ProxyName, destdir + "\\" + filename, true);
                                    File.SetAttributes(destdir + "\\" + filename, FileAttributes.Normal);
                                    boxlayer.ProxyName = filename;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                    MessageBox.Show("Failed to copy " + boxlayer.ProxyName);

                                }
                            }
                        }
                    }
                }

                // "none", compared case-insensitively, means no frame file, so nothing is copied.
                if (boxlayer.FrameName != String.Empty && boxlayer.FrameName.ToLower() != "none")
                {
                    if (!Path.IsPathRooted(boxlayer.FrameName))
                    {
                        try
                        {
                            File.Copy(srcdir + "\\" + boxlayer.FrameName, destdir + "\\" + boxlayer.FrameName, true);
                            File.SetAttributes(destdir + "\\" + boxlayer.FrameName, FileAttributes.Normal);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                            MessageBox.Show("Failed to copy " + srcdir + "\\" + boxlayer.FrameName);

                        }
                    }
                    else
                    {
                        if (File.Exists(boxlayer.FrameName))
                        {
                            try
                            {
                                string filename = Path.GetFileName(boxlayer.FrameName);
                                File.Copy(boxlayer.FrameName, destdir + "\\" + filename, true);
                                File.SetAttributes(destdir + "\\" + filename, FileAttributes.Normal);
                                boxlayer.FrameName = filename;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                MessageBox.Show("Failed to copy " + boxlayer.FrameName);

                            }
                        }
                    }
                }

                // "none", "black" and "white" are keywords rather than files, so they are skipped.
                if (boxlayer.BackName != String.Empty && boxlayer.BackName.ToLower() != "none" && boxlayer.BackName.ToLower() != "black" && boxlayer.BackName.ToLower() != "white")
                {
                    if (!Path.IsPathRooted(boxlayer.BackName))
                    {
                        try
                        {
                            File.Copy(srcdir + "\\" + boxlayer.BackName, destdir + "\\" + boxlayer.BackName, true);
                            File.SetAttributes(destdir + "\\" + boxlayer.BackName, FileAttributes.Normal);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                            MessageBox.Show("Failed to copy " + srcdir + "\\" + boxlayer.BackName);

                        }
                    }
                    else
                    {
                        if (File.Exists(boxlayer.BackName))
                        {
                            try
                            {
                                string filename = Path.GetFileName(boxlayer.BackName);
                                File.Copy(boxlayer.BackName, destdir + "\\" + filename, true);
                                File.SetAttributes(destdir + "\\" + filename, FileAttributes.Normal);
                                boxlayer.BackName = filename;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                                MessageBox.Show("Failed to copy " + boxlayer.BackName);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reuses a cached render when one exists for the layer's Filename. Otherwise it tries the
        /// name as given, then inside FlaresDirectory. If neither file exists nothing is cached and
        /// the layer gets no render, so a later call tries again.
        /// </summary>
        private void load_flare_file(FlareLayer flare_layer)
        {
            if (flare_layer != null && !String.IsNullOrWhiteSpace(flare_layer.Filename))
            {
                if (m_flare_renders.ContainsKey(flare_layer.Filename))
                {
                    flare_layer.SetFlareRender(m_flare_renders[flare_layer.Filename]);
                }
                else
                {
                    string filename = flare_layer.Filename;
                    if (!String.IsNullOrEmpty(FlaresDirectory) && !File.Exists(filename) && File.Exists(Path.Combine(FlaresDirectory, filename)))
                    {
                        filename = Path.Combine(FlaresDirectory, filename);
                    }
                    if (File.Exists(filename))
                    {
                        // The cache key is the name stored in the layer, not the resolved path, so
                        // later lookups match on the same value.
                        this.m_flare_renders.Add(flare_layer.Filename, new FlareRender(filename));
                        flare_layer.SetFlareRender(m_flare_renders[flare_layer.Filename]);
                    }
                }
            }
        }
        /// <summary>
        /// LayerGroups take the new base as both RootDir and ImageBase and pass it down. Mapping
        /// layers take ImageBase only. Image layer groups are changed only when changeall is true.
        /// The walk recurses only through LayerGroups.
        /// </summary>
        private void UpdateProjectBase(Layer layer, String newbase, [MarshalAs(UnmanagedType.U1)] bool changeall)
        {
            if (typeof(LayerGroup) == layer.GetType())
            {
                LayerGroup group = (LayerGroup)layer;
                group.RootDir = newbase;
                group.ImageBase = newbase;
                for (int i = 0; i < group.Layers.Count; i++)
                {
                    UpdateProjectBase((Layer)group.Layers[i], newbase, changeall);
                }
            }
            else if (typeof(MappingLayerGroup) == layer.GetType())
            {
                MappingLayerGroup mapping = (MappingLayerGroup)layer;
                mapping.ImageBase = newbase;
            }
            else if (true == changeall)
            {
                if (typeof(ImageLayerGroup) == layer.GetType())
                {
                    ImageLayerGroup image = (ImageLayerGroup)layer;
                    image.ImageBase = newbase;
                }
            }
        }

        /// <summary>
        /// Sets Fade on image, mapping and box layers. For LayerGroups it recurses into both
        /// children and the slaves collected by ApplyMasterList, so fading a master also fades the
        /// layers linked to it by name. Other types are ignored.
        /// </summary>
        private void FadeOnGroup(object layer, float percentage)
        {
            if (typeof(LayerGroup) == layer.GetType())
            {
                LayerGroup glayer = (LayerGroup)layer;
                for (int i = 0; i < glayer.Layers.Count; i++)
                {
                    FadeOnGroup(glayer.Layers[i], percentage);
                }
                for (int i = 0; i < glayer.m_slaves.Count; i++)
                {
                    FadeOnGroup(glayer.m_slaves[i], percentage);
                }
            }
            else if (typeof(ImageLayerGroup) == layer.GetType())
            {
                ImageLayerGroup image_layer = (ImageLayerGroup)layer;
                image_layer.Fade = percentage;
            }
            else if (typeof(MappingLayerGroup) == layer.GetType())
            {
                MappingLayerGroup mappinglayer = (MappingLayerGroup)layer;
                mappinglayer.Fade = percentage;
            }
            else if (typeof(BoxLayer) == layer.GetType())
            {
                BoxLayer boxlayer = (BoxLayer)layer;
                boxlayer.Fade = percentage;
            }
        }

        /// <summary>
        /// Walks the tree once before ApplyMasterList. It binds each group, mapping and box layer
        /// to this preview and m_device, records every layer with a non-empty Master under that
        /// name, and counts other leaf layers as images for load progress.
        /// </summary>
        private void BuildMasterList(Layer layer)
        {
            if (typeof(LayerGroup) == layer.GetType())
            {
                LayerGroup group = (LayerGroup)layer;
                group.SetPreview(this, m_device);
                if (group.Master != String.Empty)
                {
                    if (!MasterList.ContainsKey(group.Master))
                    {
                        List<Layer> layers = new List<Layer>();
                        layers.Add(group);
                        MasterList.Add(group.Master, layers);
                    }
                    else
                    {
                        MasterList[group.Master].Add(group);
                    }
                }
                for (int i = 0; i < group.Layers.Count; i++)
                {
                    BuildMasterList((Layer)group.Layers[i]);
                }
            }
            else if (typeof(ImageLayerGroup) == layer.GetType())
            {
                ImageLayerGroup group = (ImageLayerGroup)layer;
                group.SetPreview(this, m_device);
                if (group.Master != String.Empty)
                {
                    if (!MasterList.ContainsKey(group.Master))
                    {
                        List<Layer> layers = new List<Layer>();
                        layers.Add(group);
                        MasterList.Add(group.Master, layers);
                    }
                    else
                    {
                        MasterList[group.Master].Add(group);
                    }
                }

                for (int i = 0; i < group.Layers.Count; i++)
                {
                    BuildMasterList((Layer)group.Layers[i]);
                }
            }
            else if (typeof(MappingLayerGroup) == layer.GetType())
            {
                MappingLayerGroup mapping = (MappingLayerGroup)layer;
                // Projects with MajorVersion below 2 have mapping layers on video input 0 marked
                // keyable as they are loaded.
                if (m_project.MajorVersion < 2)
                {
                    if (mapping.VideoInput == 0)
                    {
                        mapping.Keyable = true;
                    }
                }
                mapping.SetPreview(this, m_device);
                if (mapping.Master != String.Empty)
                {
                    if (!MasterList.ContainsKey(mapping.Master))
                    {
                        List<Layer> layers = new List<Layer>();
                        layers.Add(mapping);
                        MasterList.Add(mapping.Master, layers);
                    }
                    else
                    {
                        MasterList[mapping.Master].Add(mapping);
                    }
                }

                for (int i = 0; i < mapping.Layers.Count; i++)
                {
                    BuildMasterList((Layer)mapping.Layers[i]);
                }
            }
            else if (typeof(BoxLayer) == layer.GetType())
            {
                BoxLayer box = (BoxLayer)layer;
                box.SetPreview(this, m_device);
                if (box.Master != String.Empty)
                {
                    if (!MasterList.ContainsKey(box.Master))
                    {
                        List<Layer> layers = new List<Layer>();
                        layers.Add(box);
                        MasterList.Add(box.Master, layers);
                    }
                    else
                    {
                        MasterList[box.Master].Add(box);
                    }
                }
            }
            else // it's an image
            {
                // Only layers that match none of the known types above reach this branch, so
                // m_totalimages counts just those.
                m_totalimages = m_totalimages + 1;
                if (layer.Master != String.Empty)
                {
                    if (!MasterList.ContainsKey(layer.Master))
                    {
                        List<Layer> layers = new List<Layer>();
                        layers.Add(layer);
                        MasterList.Add(layer.Master, layers);
                    }
                    else
                    {
                        MasterList[layer.Master].Add(layer);
                    }
                }
            }

        }

        /// <summary>
        /// Gives each LayerGroup whose Name is a key in MasterList the list of layers naming it as
        /// their master. Example: groups X and Y with Master "Logo" make a group named "Logo" get X
        /// and Y as slaves. The list is assigned, not copied, so it is shared with MasterList. Only
        /// LayerGroup children are walked.
        /// </summary>
        private void ApplyMasterList(Layer layer)
        {
            if (typeof(LayerGroup) == layer.GetType())
            {
                LayerGroup group = (LayerGroup)layer;
                if (MasterList.ContainsKey(group.Name))
                {
                    group.m_slaves = MasterList[group.Name];
                }
                for (int i = 0; i < group.Layers.Count; i++)
                {
                    ApplyMasterList((Layer)group.Layers[i]);
                }
            }
        }


        /// <summary>
        /// Both paths run cleanup first and call base.Dispose in finally, so the host is torn down
        /// even if cleanup throws. The attribute lets corrupted-state exceptions from native
        /// cleanup pass through this method's handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    InternalDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    // Finalizer path calls ExternalDispose directly rather than going through
                    // InternalDispose.
                    ExternalDispose();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
}
