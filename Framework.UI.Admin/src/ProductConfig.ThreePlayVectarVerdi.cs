/*
 * Defines per-product configuration objects that the admin UI queries for feature flags, supported
 * video formats, minimum screen size and resource paths, each by overriding properties of
 * ProductConfig. An abstract base class adds session and drive handling on top of the flags.
 * Callers first register drive-to-camera assignments through the SetDriveRecordings overloads, or
 * clear them. CreateNewSession then checks that those assignments are usable, and
 * CustomizeLauncherScript loads or creates the session from them and rewrites the launcher XML so
 * each record slot points at a drive path. The three drive lists and the thumbnail drive name are
 * the state these methods share, while the remaining classes only return constant values.
 */
using FrameWork.Versions.Base.CLR;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Concrete eight-input configuration. Its overrides of the base flags, splash and branding
    /// repeat the base class values, while MinimumResX (1600 instead of 1440) and
    /// LauncherScriptPath replace them.
    /// </summary>
    public class ThreePlay830Config : ThreePlayBaseConfig
    {
        /// <summary>
        /// Backing field for NumInputs, holding 8 until the setter is called.
        /// </summary>
        int _numInputs = 8;

        public override int NumInputs
        {
            get
            {
                return _numInputs;
            }
            // The setter stores the value exactly as given, and nothing in this class limits its
            // range.
            set
            {
                _numInputs = value;
            }
        }


        public override string Name { get { return "3PXD4800"; } }       // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.TRIPLAY_SYSTEM; } }

        public override string VerboseName { get { return "3Play 3PXD4800"; } }        //VIPER
        public override string GenericName { get { return "3Play"; } }

        public override bool UsesTimecodePanel { get { return true; } }

        public override bool UsesExportMedia { get { return true; } }

        public override bool UsesImportMedia { get { return true; } }

        public override bool UsesSocialMedia { get { return true; } }

        public override bool RequiresLatestSessionType { get { return false; } }

        public override bool UsesAnimationStoreCreator { get { return false; } }

        /// <summary>
        /// The 4K and 1440 formats are reported as unsupported, while every 1080 and 720 rate
        /// listed below is reported as supported.
        /// </summary>
        public override bool Supports4kp60 { get { return false; } }
        public override bool Supports4kp30 { get { return false; } }
        public override bool Supports1440_60p { get { return false; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsInterlacedSd { get { return true; } }
        /// <summary>
        /// Interlaced SD and NTSC-J are supported here, but progressive SD is not.
        /// </summary>
        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsNtscJ { get { return true; } }

        /// <summary>
        /// ProductID, UpdateVersion and UpdateLevel are returned as fixed strings, not as numbers.
        /// </summary>
        public override string ProductID { get { return "48"; } }
        public override string UpdateVersion { get { return "70"; } }
        public override string UpdateLevel { get { return "1"; } }
        /// <summary>
        /// A minimum screen size of 1600 x 1050 raises the base class minimum width of 1440. The
        /// base class below sets no minimum height.
        /// </summary>
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return false; } }

        /// <summary>
        /// Replaces the base class launcher script name "XML/XD BoilerPlate.xml" for this product.
        /// </summary>
        public override string LauncherScriptPath { get { return "3Play.xml"; } }

        public override string AppSplashPath {
            get { return "Images/3PLAY_AppSplashScreen.bmp";        }
        }

        public override string BrandingPath {
            get {
                return "Images/3PLAY_Horizontal.PNG";
                }
        }
    }

    /// <summary>
    /// Abstract base for the multi-input products, and derived classes must supply NumInputs.
    /// Besides default flags, it owns the drive assignment lists and implements the session hooks.
    /// Drive state is held per instance, so the same instance must receive the SetDriveRecordings
    /// calls before CreateNewSession and CustomizeLauncherScript run.
    /// </summary>
    public abstract class ThreePlayBaseConfig : ProductConfig
    {
        /// <summary>
        /// Abstract and settable so each derived class decides how it is stored. The base class
        /// never reads it.
        /// </summary>
        abstract public int NumInputs { get; set; }

        /// <summary>
        /// These are defaults that every derived class inherits unless it overrides them.
        /// </summary>
        public override string GenericName { get { return "3Play"; } }

        public override bool UsesTimecodePanel { get { return true; } }
        public override bool UsesImportMedia { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }
        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }
        public override bool Supports720_24p { get { return true; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsProgressiveSd { get { return false; } }

        /// <summary>
        /// Sets a minimum width only, and derived classes may raise it, as the eight-input class
        /// does to 1600.
        /// </summary>
        public override int MinimumResX { get { return 1440; } }

        /// <summary>
        /// Default launcher script name. CustomizeLauncherScript receives the actual file path as a
        /// parameter and does not read this property.
        /// </summary>
        public override string LauncherScriptPath { get { return "XML/XD BoilerPlate.xml"; } }

        public override string AppSplashPath
        {
            get {
                return "Images/3PLAY_AppSplashScreen.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                return "Images/3PLAY_Horizontal.PNG";
            }
        }


        /// <summary>
        /// Rewrites the launcher XML at launcherPath in place. It reads and parses the file, finds
        /// the replay module's output lists, and loads or creates the session. It then gives every
        /// record slot a file path and camera number, hands empty slots to extra drives recording
        /// the same camera, and fills the thumbnail-volume constant. Finally it writes the file
        /// back without an XML declaration. It returns false without touching the file when no
        /// session can be loaded or created, and it catches no parse or IO errors.
        /// </summary>
        public override bool CustomizeLauncherScript(string launcherPath, string sessionPath, string sessionName)
        {
            // The whole file is read into memory and the reader is closed before parsing, because
            // the same path is opened for writing at the end.
            var reader = new StreamReader(launcherPath);
            var txt = reader.ReadToEnd();
            reader.Close();
            var doc = System.Xml.Linq.XElement.Parse(txt);

            // Both stay null when no matching module or no outputs element exists, and the channel
            // remapping below then skips them.
            IEnumerable<System.Xml.Linq.XElement> _ndiVideoOutputs = null;
            IEnumerable<System.Xml.Linq.XElement> _ndiAudioOutputs = null;

            // Takes the first module whose filename matches case-insensitively and that has a
            // parameters/input_tee_config/outputs chain; the break ignores any later match. The
            // stored sequences are lazy queries over live elements of doc, so attribute changes
            // made through them end up in the saved file.
            foreach (var modNode in doc.Descendants("module"))
            {
                var name = (string)modNode.Attribute("filename");
                // The ?. operator makes a module without a filename attribute compare as null, so
                // it is skipped.
                if (name?.ToLower() == "modules2.replay.wpf.dll")
                {
                    var param = modNode.Element("parameters");
                    var tee = param?.Element("input_tee_config");
                    var outs = tee?.Element("outputs");
                    if (outs != null)
                    {
                        var vid = outs.Element("video");
                        var aud = outs.Element("audio");
                        // If only the video or only the audio element is missing, only that
                        // sequence stays null.
                        _ndiVideoOutputs = vid?.Elements("output");
                        _ndiAudioOutputs = aud?.Elements("output");
                        break;
                    }
                }
            }

            // An existing session is reused as it is. The registered drive lists are used only
            // when no session can be loaded.
            var sess = Components.UI.Config.Config2.Show.Load(sessionPath, sessionName);
            if (sess == null)
            {
                // Primary drives, filled by the production overload of SetDriveRecordings, take
                // precedence. Otherwise the per-drive assignments from the other overload are
                // used. The thumbnail name is whatever GuessDedicatedThumbnailDrive left, possibly
                // empty.
                if (m_PrimaryDrives.Count > 0)
                {
                    sess = Components.UI.Config.Config2.Show.New(sessionPath, sessionName, m_PrimaryDrives, m_BackupDrives, m_dedicated_thumb_drive_name);
                }
                else
                {
                    sess = Components.UI.Config.Config2.Show.New(sessionPath, sessionName, m_recordingDrives, m_dedicated_thumb_drive_name, false);
                }
            }

            // Load found nothing and New also returned null, so the method gives up before
            // anything is written.
            if (sess == null)
            {
                return false;
            }

            // The returned bool is ignored here, whereas AreAllSpannedDisksMounted returns it to
            // its caller.
            sess.ValidateDrives();

            foreach (var cfgNode in doc.Descendants("config"))
            {
                // Every config element that has a record_configs child is processed, and camera
                // numbering restarts at 1 for each one.
                var recCfgs = cfgNode.Element("record_configs");
                if (recCfgs != null)
                {
                    // These are paired queues. Each extra drive found for a camera adds that
                    // camera number and that drive's session path together, in drive order, so the
                    // two are always dequeued together below.
                    var active_orphaned_setting_nums = new Queue<int>();
                    var active_orphaned_paths = new Queue<string>();
                    var settings =  recCfgs.Elements("settings");

                    // Record slots are numbered by position: the first settings element is camera
                    // 1, the second is camera 2, and so on.
                    int camNum = 1;
                    foreach (var setNode in settings)
                    {
                        var path = string.Empty;
                        // Scans every drive for the current camera. The first drive in index order
                        // that records it sets the slot path, and each further drive recording the
                        // same camera is queued as an extra copy.
                        for (int i = 0; i < sess.DriveCount; ++i)
                        {
                            if (sess.IsDriveRecordingInputNo(i, camNum))
                            {
                                if (string.IsNullOrEmpty(path))
                                {
                                    path = sess.GetSessionPathOnDrive(i);
                                }
                                else
                                {

                                    active_orphaned_setting_nums.Enqueue(camNum);
                                    active_orphaned_paths.Enqueue(sess.GetSessionPathOnDrive(i));
                                }
                            }
                        }

                        var filename = string.Empty;
                        // Only a slot that has an owning drive gets a file name.
                        if (!string.IsNullOrEmpty(path))
                        {
                            // RecordedFilenameFormat receives the camera number as {0} and the
                            // literal text "%d" as {1}, so "%d" stays in the written path. For
                            // example, a format such as "cam{0}_{1}" with camera 3 gives
                            // "cam3_%d", which is then joined to the drive's session path.
                            var file_part = string.Format(sess.RecordedFilenameFormat, camNum, "%d");
                            filename = System.IO.Path.Combine(path, file_part);
                        }

                        // A camera with no drive gets an empty path attribute, and the second pass
                        // uses that empty path to find free slots.
                        setNode.SetAttributeValue("path", filename);
                        setNode.SetAttributeValue("camera_num", camNum.ToString());
                        camNum++;
                    }

                    // Second pass: free slots are handed to the queued extra drives in slot order
                    // until the queue runs out. Example: camera 1 is on drives 0 and 2, and camera
                    // 3 is on no drive. The first pass queues (1, drive 2 path) and leaves slot
                    // index 2 empty, so here slot 2 gets camera_num 1 and a path on drive 2.
                    for (int j = 0; j < settings.Count(); ++j)
                    {
                        if (active_orphaned_setting_nums.Count == 0)
                        {
                            break;
                        }
                        // ElementAt(j) is the same element that received camera number j + 1 in
                        // the first pass, so the path attribute set there is visible here.
                        var setNode = settings.ElementAt(j);
                        var path = (string)setNode.Attribute("path");
                        // Only slots left empty are reused; a slot with its own camera keeps its
                        // path.
                        if (string.IsNullOrEmpty(path))
                        {
                            var portNum = active_orphaned_setting_nums.Dequeue();
                            var portSess = active_orphaned_paths.Dequeue();
                            // The slot's zero-based index, as text, is the channel value searched
                            // for among the outputs.
                            var portIdStr = j.ToString();

                            // The first video output with category "ndi" whose channel equals this
                            // slot index is re-pointed to channel portNum - 1, the zero-based
                            // index of the camera now recorded in this slot. In the example,
                            // channel "2" becomes "0".
                            if (_ndiVideoOutputs != null)
                            {
                                foreach (var ndiOut in _ndiVideoOutputs)
                                {
                                    if (portIdStr == (string)ndiOut.Attribute("channel") && "ndi" == (string)ndiOut.Attribute("category"))
                                    {
                                        ndiOut.SetAttributeValue("channel", (portNum - 1).ToString());
                                        break;
                                    }
                                }
                            }

                            // Applies the same remapping to the first matching audio output.
                            if (_ndiAudioOutputs != null)
                            {                                
                                foreach (var ndiOut in _ndiAudioOutputs)
                                {
                                    if (portIdStr == (string)ndiOut.Attribute("channel") && "ndi" == (string)ndiOut.Attribute("category"))
                                    {
                                        ndiOut.SetAttributeValue("channel", (portNum - 1).ToString());
                                        break;
                                    }
                                }
                            }

                            // The path and camera number are built as in the first pass, but using
                            // the queued camera and the extra drive's session path.
                            var file_part = string.Format(sess.RecordedFilenameFormat, portNum, "%d");
                            var filename = System.IO.Path.Combine(portSess, file_part);
                            setNode.SetAttributeValue("path", filename);
                            setNode.SetAttributeValue("camera_num", portNum.ToString());
                        }
                    }
                }

            }

            // Any define keyed "#DEDICATED_THUMB_VOLUME" under any constants element gets its
            // value replaced with the session's thumbnail drive. For a reused session, that value
            // comes from the session and not from this instance's field.
            foreach (var evalNode in doc.Descendants("constants"))
            {
                foreach (var defNode in evalNode.Elements("define"))
                {
                    if ("#DEDICATED_THUMB_VOLUME" == (string)defNode.Attribute("key"))
                    {
                        defNode.SetAttributeValue("value", sess.GetDedicatedThumbnailDrive(false));
                    }
                }
            }

            // The declaration is omitted, so the rewritten file starts directly with the root
            // element. XmlWriter.Create overwrites launcherPath, and disposing the writer flushes
            // the output.
            System.Xml.XmlWriterSettings writerSettings = new System.Xml.XmlWriterSettings();
            writerSettings.OmitXmlDeclaration = true;
            using (var writer = System.Xml.XmlWriter.Create(launcherPath, writerSettings))
            {
               doc.Save(writer);
            }
            
            // true means the session exists and the file was rewritten.
            return true;
        }

        
        /// <summary>
        /// Delegates entirely to Show.IsUniqueName; the registered drive state plays no part.
        /// </summary>
        public override bool IsSessionNameUnique(string sessionPath, string sessionName)
        {
            return Components.UI.Config.Config2.Show.IsUniqueName(sessionPath, sessionName);
        }

        /// <summary>
        /// Does not create a session itself; it only reports whether the registered assignments
        /// allow one. With primary drives it always returns true after choosing a thumbnail drive.
        /// Otherwise it needs at least one recording drive with a camera number above zero, so a
        /// single drive registered with cameras 0 and 0 returns false. The path and name arguments
        /// are not used.
        /// </summary>
        public override bool CreateNewSession(string sessionPath, string sessionName)
        {
            if (m_PrimaryDrives.Count > 0)
            {
                // This must run before CustomizeLauncherScript creates a new session, because
                // Show.New is passed m_dedicated_thumb_drive_name.
                GuessDedicatedThumbnailDrive();
                return true;
            }

            for (int i = 0; i < m_recordingDrives.Count; i++)
            {
                if (m_recordingDrives[i].m_camA > 0 || m_recordingDrives[i].m_camB > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the session folders on mounted drives only, in drive index order. It returns an
        /// empty list when the session cannot be loaded.
        /// </summary>
        public override List<string> GetDiskSpanningPaths(string sessionPath,string sessionName)
        {
            var paths = new List<string>();

            var sess = Components.UI.Config.Config2.Show.Load(sessionPath, sessionName);
            if (sess != null)
            {
                // The result is ignored; the call is made before querying drive state, as in
                // CustomizeLauncherScript.
                sess.ValidateDrives();
                for (int i = 0; i < sess.DriveCount; ++i)
                {
                    if (sess.IsDriveMounted(i))
                    {
                        paths.Add(sess.GetSessionPathOnDrive(i));
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// A session that cannot be loaded counts as fully mounted and returns true. Otherwise the
        /// answer is the result of ValidateDrives.
        /// </summary>
        public override bool AreAllSpannedDisksMounted(string sessionPath, string sessionName)
        {
            var sess = Components.UI.Config.Config2.Show.Load(sessionPath, sessionName);
            if (sess == null)
            {
                return true;
            }
            return sess.ValidateDrives();
        }

        /// <summary>
        /// Multiple drives are always allowed for this product family.
        /// </summary>
        public override bool CanUseMultidrive()
        {
            return true;
        }

        //HANEDLE SINGA CLUSTER
        //for a singa, cameraA is input and cameraB is coresponding output

        public void SetDriveRecordings(string driveRoot, int cameraA, int cameraB)
        {
            // Drive roots are keyed lowercase, so "D:\" and "d:\" refer to the same entry. An
            // existing entry has both camera numbers overwritten, and otherwise a new entry is
            // added, so each drive has at most one entry in this list.
            driveRoot = driveRoot.ToLower();
            for (int i = 0; i < m_recordingDrives.Count; i++)
            {
                if (driveRoot == m_recordingDrives[i].m_drive_name)
                {
                    m_recordingDrives[i].m_camA = cameraA;
                    m_recordingDrives[i].m_camB = cameraB;
                    return;
                }
            }
            var drive = new Components.UI.Config.Config2.ShowDrive();
            drive.m_drive_name = driveRoot;
            drive.m_camA = cameraA;
            drive.m_camB = cameraB;
            m_recordingDrives.Add(drive);
        }

        
        //PRODUCTION CLUSTER
        public void SetDriveRecordings(int cameraA, int cameraB, string driveRoot, bool primary)
        {

            // Selects the primary or backup list. Entries are keyed by the exact (cameraA,
            // cameraB) pair, so repeating a pair moves it to the new drive rather than adding an
            // entry. A different pair on the same drive adds a separate entry.
            var list = primary ? m_PrimaryDrives : m_BackupDrives;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].m_camA == cameraA && list[i].m_camB == cameraB)
                {
                    // Stored lowercase so that the comparisons in GuessDedicatedThumbnailDrive
                    // match regardless of case.
                    list[i].m_drive_name = driveRoot.ToLower();
                    return;
                }
            }
            var drive = new Components.UI.Config.Config2.ShowDrive();
            drive.m_camA = cameraA;
            drive.m_camB = cameraB;
            drive.m_drive_name = driveRoot.ToLower();
            list.Add(drive);
        }

        /// <summary>
        /// Picks the first non-network drive, in DiskManager's order, that records no camera as a
        /// primary drive. A primary drive whose camera numbers are both zero still qualifies. Any
        /// backup drive skips the guess and leaves the name empty, as does finding no candidate.
        /// </summary>
        private void GuessDedicatedThumbnailDrive()
        {
            // Reset first so that a choice from an earlier call never survives.
            m_dedicated_thumb_drive_name = "";
            if (m_BackupDrives.Count == 0)
            {
                // The order of the list returned by GetDrives(true) decides which free drive wins.
                foreach (var drive in Components.UI.Config.Config2.DiskManager.Inst.GetDrives(true))
                {
                    if (drive.DriveType != System.IO.DriveType.Network)
                    {
                        var name = drive.Name.ToLower();
                        var no_rec = true;
                        // The loop stops as soon as any primary entry for this drive records a
                        // camera.
                        for (int i = 0; i < m_PrimaryDrives.Count && no_rec; i++)
                        {
                            if (name == m_PrimaryDrives[i].m_drive_name.ToLower())
                            {
                                if (m_PrimaryDrives[i].m_camA > 0 || m_PrimaryDrives[i].m_camB > 0)
                                {
                                    no_rec = false;
                                }
                            }
                        }

                        if (no_rec)
                        {
                            // The lowercased name is stored, matching how drive names are kept in
                            // the lists.
                            m_dedicated_thumb_drive_name = name;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Thumbnail drive name shared by GuessDedicatedThumbnailDrive, CustomizeLauncherScript and
        /// ClearDriveRecordings. It stays empty until a drive is chosen.
        /// </summary>
        private string m_dedicated_thumb_drive_name = "";

        /// <summary>
        /// Resets all drive state so a new series of SetDriveRecordings calls starts from nothing.
        /// Sessions that were already created are not changed.
        /// </summary>
        public void ClearDriveRecordings()
        {
            m_PrimaryDrives.Clear();
            m_BackupDrives.Clear();
            m_recordingDrives.Clear();
            m_dedicated_thumb_drive_name = "";
        }

        /// <summary>
        /// Assignments from the per-drive overload, used only when no primary drives exist.
        /// </summary>
        List<Components.UI.Config.Config2.ShowDrive> m_recordingDrives = new List<Components.UI.Config.Config2.ShowDrive>();
        /// <summary>
        /// Primary and backup lists filled by the production overload. Any primary entry switches
        /// both session creation and CreateNewSession to the primary/backup path.
        /// </summary>
        List<Components.UI.Config.Config2.ShowDrive> m_PrimaryDrives = new List<Components.UI.Config.Config2.ShowDrive>();
        List<Components.UI.Config.Config2.ShowDrive> m_BackupDrives = new List<Components.UI.Config.Config2.ShowDrive>();

    }


    /// <summary>
    /// Constant configuration that supports every format up to 4K. It differs from the software
    /// variant below only in Name, ProductType, VerboseName, launcher script and watermark
    /// behaviour.
    /// </summary>
    class VectarConfig : ProductConfig
    {
        public override string Name { get { return "Vectar"; } }              // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.VECTAR_SYSTEM; } }      //VIPER

        public override string VerboseName { get { return "Vectar"; } }
        public override string GenericName { get { return "Vectar"; } }

        public override bool UsesTimecodePanel { get { return true; } }

        public override bool UsesExportMedia { get { return true; } }

        public override bool UsesImportMedia { get { return true; } }

        public override bool UsesSocialMedia { get { return true; } }

        public override bool RequiresLatestSessionType { get { return true; } }

        public override bool UsesAnimationStoreCreator { get { return true; } }

        public override bool Supports4kp60 { get { return true; } }
        public override bool Supports4kp30 { get { return true; } }
        public override bool Supports1440_60p { get { return true; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsNtscJ { get { return false; } }

        public override bool SupportsHevc { get { return true; } }

        private string _Present_is_this_then_change = "??";
        public override string ProductID { get { return _Present_is_this_then_change; } }

        public override string UpdateVersion { get { return _Present_is_this_then_change; } }
        public override string UpdateLevel { get { return _Present_is_this_then_change; } }
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return true; } }

        public override bool EnablePremiumAccessInLauncher { get { return true; } }

        /// <summary>
        /// Returns false here, while the software variant below returns true.
        /// </summary>
        public override bool ShowWatermarkWhenUnregistered { get { return false; } }        //VIPER

        public override bool SupportLiveText { get { return false; } }

        public override bool ShowZennoNiaStore { get { return false; } }
        public override bool ShowLicenseAgreement { get { return false; } }

        public override string LauncherScriptPath
        {
            get
            {
                return "Vectar.xml";
            }
        }

        public override string AppSplashPath
        {
            get
            {
                return "Images/GalvavikVectarSplashScreen.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                return "Images/GenericSelrotoLogo.PNG";
            }
        }
        /// <summary>
        /// The four classes in this group share the same visual theme and palette.
        /// </summary>
        public override ProductConfig.Theme VisualTheme
        {
            get
            {
                return ProductConfig.Theme.Verdi;
            }
        }
        public override string UserInterfacePalette
        {
            get
            {
                return "Topaz"; ;
            }
        }
    }

    /// <summary>
    /// Software counterpart of the class above, with the same values except where noted.
    /// </summary>
    class VectarSWConfig : ProductConfig
    {
        public override string Name { get { return "Vectar_SW"; } }              // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.VECTAR_SYSTEM_SW; } }      //VIPER

        public override string VerboseName { get { return "Galvavik Vectar"; } }
        public override string GenericName { get { return "Vectar"; } }

        public override bool UsesTimecodePanel { get { return true; } }

        public override bool UsesExportMedia { get { return true; } }

        public override bool UsesImportMedia { get { return true; } }

        public override bool UsesSocialMedia { get { return true; } }

        public override bool RequiresLatestSessionType { get { return true; } }

        public override bool UsesAnimationStoreCreator { get { return true; } }

        public override bool Supports4kp60 { get { return true; } }
        public override bool Supports4kp30 { get { return true; } }
        public override bool Supports1440_60p { get { return true; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsNtscJ { get { return false; } }
        public override bool SupportsHevc { get { return true; } }

        private string _Present_is_this_then_change = "??";
        public override string ProductID { get { return _Present_is_this_then_change; } }

        public override string UpdateVersion { get { return _Present_is_this_then_change; } }
        public override string UpdateLevel { get { return _Present_is_this_then_change; } }
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return true; } }

        public override bool EnablePremiumAccessInLauncher { get { return true; } }

        /// <summary>
        /// Returns true here, unlike the class above.
        /// </summary>
        public override bool ShowWatermarkWhenUnregistered { get { return true; } }

        public override bool SupportLiveText { get { return false; } }

        public override bool ShowZennoNiaStore { get { return false; } }
        public override bool ShowLicenseAgreement { get { return false; } }

        public override string LauncherScriptPath
        {
            get
            {
                return "Vectar_SW.xml";
            }
        }

        public override string AppSplashPath
        {
            get
            {
                return "Images/GalvavikVectarSplashScreen.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                return "Images/GenericSelrotoLogo.PNG";
            }
        }
        public override ProductConfig.Theme VisualTheme
        {
            get
            {
                return ProductConfig.Theme.Verdi;
            }
        }
        public override string UserInterfacePalette
        {
            get
            {
                return "Topaz"; ;
            }
        }
    }

    /// <summary>
    /// Has the same flags as the two classes above, plus CanRunVerdiConfigTool. It differs from its
    /// software variant in Name, ProductType, launcher script and watermark behaviour.
    /// </summary>
    class VerdiConfig : ProductConfig
    {
        public override string Name { get { return "Verdi"; } }              // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.VERDI_CLIENT; } }      //VIPER

        public override string VerboseName { get { return "Galvavik Verdi"; } }                  // used by Updating Service (related to URL)
        public override string GenericName { get { return "Verdi"; } }                  // used by Updating Service (related to URL)

        public override bool UsesTimecodePanel { get { return true; } }

        public override bool UsesExportMedia { get { return true; } }

        public override bool UsesImportMedia { get { return true; } }

        public override bool UsesSocialMedia { get { return true; } }

        public override bool RequiresLatestSessionType { get { return true; } }

        public override bool UsesAnimationStoreCreator { get { return true; } }

        public override bool Supports4kp60 { get { return true; } }
        public override bool Supports4kp30 { get { return true; } }
        public override bool Supports1440_60p { get { return true; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsNtscJ { get { return false; } }
        public override bool SupportsHevc { get { return true; } }

        private string _Present_is_this_then_change = "??";
        public override string ProductID { get { return _Present_is_this_then_change; } }

        public override string UpdateVersion { get { return _Present_is_this_then_change; } }
        public override string UpdateLevel { get { return _Present_is_this_then_change; } }
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return true; } }

        public override bool EnablePremiumAccessInLauncher { get { return true; } }

        public override bool ShowWatermarkWhenUnregistered { get { return false; } }

        public override bool SupportLiveText { get { return false; } }

        public override bool ShowZennoNiaStore { get { return false; } }

        public override bool ShowLicenseAgreement { get { return false; } }

        /// <summary>
        /// Only the two classes of this group override this flag in this file.
        /// </summary>
        public override bool CanRunVerdiConfigTool { get { return true; } }

        public override string LauncherScriptPath
        {
            get
            {
                return "Verdi.xml";
            }
        }

        public override string AppSplashPath
        {
            get
            {
                return "Images/GalvavikVerdiSplashScreen.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                return "Images/GenericSelrotoLogo.PNG";
            }
        }
        public override ProductConfig.Theme VisualTheme
        {
            get
            {
                return ProductConfig.Theme.Verdi;
            }
        }
        public override string UserInterfacePalette
        {
            get
            {
                return "Topaz"; ;
            }
        }
    }

    /// <summary>
    /// Software variant whose VerboseName and GenericName match the class above.
    /// </summary>
    class VerdiSWConfig : ProductConfig
    {
        public override string Name { get { return "Verdi_SW"; } }              // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.VERDI_CLIENT_SW; } }      //VIPER

        public override string VerboseName { get { return "Galvavik Verdi"; } }                  // used by Updating Service (related to URL)
        public override string GenericName { get { return "Verdi"; } }                  // used by Updating Service (related to URL)

        public override bool UsesTimecodePanel { get { return true; } }

        public override bool UsesExportMedia { get { return true; } }

        public override bool UsesImportMedia { get { return true; } }

        public override bool UsesSocialMedia { get { return true; } }

        public override bool RequiresLatestSessionType { get { return true; } }

        public override bool UsesAnimationStoreCreator { get { return true; } }

        public override bool Supports4kp60 { get { return true; } }
        public override bool Supports4kp30 { get { return true; } }
        public override bool Supports1440_60p { get { return true; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsNtscJ { get { return false; } }
        public override bool SupportsHevc { get { return true; } }

        private string _Present_is_this_then_change = "??";
        public override string ProductID { get { return _Present_is_this_then_change; } }

        public override string UpdateVersion { get { return _Present_is_this_then_change; } }
        public override string UpdateLevel { get { return _Present_is_this_then_change; } }
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return true; } }

        public override bool EnablePremiumAccessInLauncher { get { return true; } }

        /// <summary>
        /// Returns true here, versus false in the class above.
        /// </summary>
        public override bool ShowWatermarkWhenUnregistered { get { return true; } }

        public override bool SupportLiveText { get { return false; } }

        public override bool ShowZennoNiaStore { get { return false; } }

        public override bool ShowLicenseAgreement { get { return false; } }

        public override bool CanRunVerdiConfigTool { get { return true; } }

        public override string LauncherScriptPath
        {
            get
            {
                return "Verdi_SW.xml";
            }
        }

        public override string AppSplashPath
        {
            get
            {
                return "Images/GalvavikVerdiSplashScreen.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                return "Images/GenericSelrotoLogo.PNG";
            }
        }
        public override ProductConfig.Theme VisualTheme
        {
            get
            {
                return ProductConfig.Theme.Verdi;
            }
        }
        public override string UserInterfacePalette
        {
            get
            {
                return "Topaz"; ;
            }
        }
    }

    /// <summary>
    /// Constant configuration with a narrower feature set. It has media import but no timecode
    /// panel, export or social media, and reports 4K and 1440 formats as unsupported.
    /// </summary>
    class Galvavik2110IOSwConfig : ProductConfig
    {
        public override string Name { get { return "SELROTO_2110_IO_SW"; } }              // must match Name in C:\ProgramData\FXText3D\CommonInternal\Version\products.xml
        public override ProductType ProductType { get { return ProductType.CPAL_CLIENT; } }      //VIPER

        public override string VerboseName { get { return "Galvavik 2110 IO Software"; } }
        public override string GenericName { get { return "Selroto 2110 IO"; } }                  // used in the Updating Service.. location checked for *.pkg

        public override bool UsesTimecodePanel { get { return false; } }
        public override bool UsesExportMedia { get { return false; } }
        public override bool UsesImportMedia { get { return true; } }
        public override bool UsesSocialMedia { get { return false; } }

        public override bool RequiresLatestSessionType { get { return false; } }
        public override bool UsesAnimationStoreCreator { get { return false; } }


        public override bool Supports4kp60 { get { return false; } }
        public override bool Supports4kp30 { get { return false; } }
        public override bool Supports1440_60p { get { return false; } }

        public override bool Supports1080_60p { get { return true; } }
        public override bool Supports1080_30p { get { return true; } }

        public override bool Supports1080_24p { get { return true; } }
        public override bool Supports720_30p { get { return true; } }

        public override bool Supports720_24p { get { return true; } }

        public override bool SupportsProgressiveSd { get { return false; } }
        public override bool SupportsInterlacedSd { get { return true; } }
        public override bool SupportsNtscJ { get { return false; } }

        private string _Present_is_this_then_change = "XX";
        public override string ProductID { get { return _Present_is_this_then_change; } }

        public override string UpdateVersion { get { return _Present_is_this_then_change; } }
        public override string UpdateLevel { get { return "??"; } }
        
        public override int MinimumResX { get { return 1600; } }
        public override int MinimumResY { get { return 1050; } }
        public override bool SupportsKvm { get { return true; } }

        public override bool SupportsHevc { get { return true; } }

        public override string LauncherScriptPath
        {
            get
            {
                return "NC1IO IP.xml";
            }
        }     

        public override string AppSplashPath
        {
            get
            {
                return "Images/Selroto_2110_IO_Software_Splash.bmp";
            }
        }

        public override string BrandingPath
        {
            get
            {
                // No branding image path is given; an empty string is returned.
                return string.Empty;
            }
        }
    }
}
