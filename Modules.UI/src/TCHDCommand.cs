/*
 * Handles XML control messages from a communication point and applies them to the live UI.
 * ProcessXml looks at the root element name. An exit message closes the main window and shuts down
 * the WPF dispatcher. A config message sets up inputs, the audio mixer, network outputs and
 * recorders, video and audio formats, control surfaces, and shortcut, extension, file browser and
 * product surface files. Parsing runs on the calling thread, but work that touches UI objects is
 * sent to the dispatcher; some of it with BeginInvoke, so it may still be pending when
 * OnConfigProcessed fires. The TCHDLive passed to the constructor holds most of the resulting
 * state.
 */
using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Macros.Input;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using FrameWork.Communication3.CLR;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.Network.Output;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Modules.UI
{
    /// <summary>
    /// Receives XML control messages from a Server it creates, and applies them to the TCHDLive
    /// instance given at construction.
    /// </summary>
    public class TCHDCommand : CommunicationsServerInterface
    {
        /// <summary>
        /// Becomes true only at the end of a config message, after every section has been read and
        /// the shortcut and extension files have been searched for. It stays false while only exit
        /// messages have arrived.
        /// </summary>
        public bool HasFinishedProcessing
        {
            get { return m_hasFinishedProcessing; }
        }

        /// <summary>
        /// Raised on the thread that ran ProcessXml, after a config message is done. Mixer and
        /// record service setup queued with BeginInvoke may not have run yet.
        /// </summary>
        public event EventHandler OnConfigProcessed;
        /// <summary>
        /// Raised on the UI dispatcher once for each audiomixer_config element. The sender is the
        /// new mixer, not this object.
        /// </summary>
        public event EventHandler OnAudiomixerCreated;

        /// <summary>
        /// This object holds the real-time state of the xPression Data Link connection.
        /// This means it mirrors the state of the various input, output, and GUI components
        /// relating to xPression.
        /// </summary>
        public Framework.UI.Video.DataLink.DataLinkStateData DataLinkState
        {
            get { return _DataLinkState; }
        }
        /// <summary>
        /// Fetched once when this object is built; the property returns this same reference each
        /// time.
        /// </summary>
        private Framework.UI.Video.DataLink.DataLinkStateData _DataLinkState = Framework.UI.Video.DataLink.DataLinkStateData.GetDataLinkStateData();

        /// <summary>
        /// Owned by this object and released in Dispose. Null after disposal.
        /// </summary>
        Server m_server = null;

        /// <summary>
        /// Receives the mixer, network output, recorder and delegate manager state built from
        /// config messages. Most of the config branch dereferences it without a null check.
        /// </summary>
        TCHDLive m_par = null;
        Boolean m_hasFinishedProcessing = false;



        /// <summary>
        /// Builds a Server on the named communication point and hands it this object along with the
        /// name. The parent is stored after the server exists.
        /// </summary>
        public TCHDCommand(String CommPointName, TCHDLive par)
        {
            m_server = new Server(CommPointName, this);

            m_par = par;
        }

        /// <summary>
        /// Opens the input config panel of the column with this index or name (the PTZ tab's input).
        /// </summary>
        public void RequestConfig(String columnName)
        {
            // Forwards only the column name, with no requesting element.
            Switcher.RequestInputConfig(columnName, null, true);
        }

        /// <summary>
        /// Opens the input config panel of a crosspoint's column, next to the element that asked.
        /// </summary>
        public void RequestConfig(object sender, ColumnEventArgs args)
        {
            // The cast yields null when the sender is not a FrameworkElement, so the panel is then
            // opened without an anchor element.
            Switcher.RequestInputConfig(args.Column, sender as System.Windows.FrameworkElement);
        }

        /// <summary>
        /// Clearing m_server after disposing it makes later calls skip the server. The base class
        /// is disposed whether or not a server was present.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_server != null)
            {
                m_server.Dispose();
                m_server = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Parses the message text and acts on the root element name: "exit" or "config". Any other
        /// name is ignored. Malformed XML makes XElement.Parse throw before any state changes.
        /// </summary>
        public override void ProcessXml(Xml p_msg)
        {
            XElement xmlElem = XElement.Parse(p_msg.GetDataString());
            String VGAWindowHandle = null;
            Boolean callInitShortcutsRequired = false;
            String ResponseCallback = null;
            String CommandCallback = null;
            String ShortcutsConfigFilename = null;
            String KeyboardCfgFilename = null;
            String ExtensionsFilename = null;
            String FileBrowserFilename = null;
            String ProductSurfaceFilename = null;

            // Each file location defaults to Local unless its element carries a dir attribute.
            DirectoryProperties.ShortcutType ShortcutsConfigDirType = DirectoryProperties.ShortcutType.Local;
            DirectoryProperties.ShortcutType KeyboardCfgDirType = DirectoryProperties.ShortcutType.Local;
            DirectoryProperties.ShortcutType ExtensionsDirType = DirectoryProperties.ShortcutType.Local;
            DirectoryProperties.ShortcutType FileBrowserDirType = DirectoryProperties.ShortcutType.Local;
            DirectoryProperties.ShortcutType ProductSurfaceDirType = DirectoryProperties.ShortcutType.Local;

            // Shutdown sequence: close the window synchronously, then register the final handler,
            // then start the dispatcher shutdown.
            if (xmlElem.Name == "exit")
            {
                // Skipped when the parent has already cleaned up. Invoke blocks until the window
                // closes on the UI thread. The parent is checked again inside the delegate because
                // that runs later, on another thread.
                if (m_par != null && !m_par.HasCleanedUp)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate 
                    {
                        if (m_par != null)
                            m_par.CloseWindowWithoutPrompt();
                    });
                }
                // The handler is attached before BeginInvokeShutdown, so it is in place when
                // shutdown finishes. It marks the exit for NetUtilities and then ends the
                // Application.
                System.Windows.Application.Current.Dispatcher.ShutdownFinished += delegate(Object sender, EventArgs args)
                {
                    NetUtilities.ApplicationExited = true;
                    System.Windows.Application.Current.Shutdown();
                };

                // Send priority puts the shutdown ahead of other queued dispatcher work.
                System.Windows.Application.Current.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
            }
            else if (xmlElem.Name == "config")
            {
                // A config message always leads to the shortcut and file search further down, even
                // if it has no shortcuts_config element.
                callInitShortcutsRequired = true;
                if (xmlElem.HasAttribute("separate_vga_hwnd"))
                    VGAWindowHandle = (String)xmlElem.Attribute("separate_vga_hwnd");

                // Each input_config is passed along with the first audiomixer_config element, or
                // with null if there is none.
                foreach (XElement i in xmlElem.Elements("input_config"))
                {
                    InputConfiguration.SetupInputConfig(i,xmlElem.Element("audiomixer_config"));
                    KeyboardConfiguration.SetInputConfiguration(i);
                }

                // Every audiomixer_config element queues its own mixer build on the UI thread.
                // With several elements, the last one queued is what stays in AudioMixer and in
                // the delegate manager.
                foreach (XElement c in xmlElem.Elements("audiomixer_config"))
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        //Make sure it is Set
                        m_par.AudioMixer = new AudioMixer4(c, m_par.ExtInputAudioSourceControllerList, m_par.ExtOutputAudioSourceControllerList);
                        // The event fires after the parent holds the new mixer, so handlers can
                        // read it from there.
                        if (null != OnAudiomixerCreated)
                            OnAudiomixerCreated(m_par.AudioMixer, EventArgs.Empty);
                        // The delegate manager may not exist yet. It is created during shortcut
                        // setup, so the mixer is only handed over if that already happened.
                        if (m_par.DelegateManager != null)
                            m_par.DelegateManager.AudioMixer = m_par.AudioMixer;
                    }));

                foreach (XElement c in xmlElem.Elements("switcher_column_config"))
                    InputConfiguration.SetupInputSwitcherBtnOrder(c);

                // setup the cross point input switcher button layout configuation, done at the config file load time
                foreach (XElement xeSwitcherXpointButtonLayoutConfig in xmlElem.Elements("switcher_cross_point_button_layout_config"))
                    InputConfiguration.SetupCrossPointInputSwitcherBtnOrder(xeSwitcherXpointButtonLayoutConfig);

                // Each mappable_hardware_config element is given to the shared hardware input list
                // in order.
                foreach (XElement mappableHardwareConfig in xmlElem.Elements("mappable_hardware_config"))
                    HwInputList.Instance.InitializeWithConfig(mappableHardwareConfig);


                // Builds network output and recorder entries that share one index per netout
                // element, then publishes them to the record service on the UI thread.
                foreach (XElement output in xmlElem.Elements("network_output_config"))
                {
                    // Endpoint flags are allowed unless the setting parses as false. A missing or
                    // unparsable value counts as true.
                    String is_enabled = FrameWork.Versions.CLR.Access.Setting("/output_hw/is_enabled");
                    bool has_end_points = true;
                    if (!Boolean.TryParse(is_enabled, out has_end_points))
                        has_end_points = true;

                    // The edits run inside a ChangeBlock and are repeated from the start until
                    // ChangedAndSync reports success. Because of that, the loop body must give the
                    // same result each time it runs.
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(m_par.NetworkOutputConfiguration))
                    {
                        do
                        {
                            // The index restarts on every pass, so a retry writes the same slots
                            // again.
                            int i = 0;
                            foreach (XElement item in output.Elements("netout"))
                            {
                                // Grows the list to cover index i. For example, 3 netout elements
                                // and 1 existing output means two default items are added. Extra
                                // outputs beyond the element count are left in place.
                                while (m_par.NetworkOutputConfiguration.Outputs.Count < i + 1)
                                    m_par.NetworkOutputConfiguration.AddDefaultItemToList("Outputs");
                                Output new_output = m_par.NetworkOutputConfiguration.Outputs[i];
                                new_output.Id = (String)item.Attribute("label") ?? "(i)";
                                String bnc_s = (String)item.Attribute("has_bnc");
                                String hdmi_s = (String)item.Attribute("has_hdmi");

                                // At most one connector flag is set, and BNC wins when both are
                                // true. Neither flag is set when endpoints are disabled. Flags
                                // already true are never cleared here.
                                if (String.Equals(bnc_s, "true", StringComparison.OrdinalIgnoreCase) && has_end_points)
                                    new_output.HasBnc = true;
                                else if (String.Equals(hdmi_s, "true", StringComparison.OrdinalIgnoreCase) && has_end_points)
                                    new_output.HasHdmi = true;

                                // A hardware_input entry is listed as a hardware input and
                                // disabled. Every other type is enabled. Type matching ignores
                                // case.
                                if ("hardware_input".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                {
                                    m_par.NetoutHwInputs.Add(new_output);
                                    new_output.IsEnabled = false;
                                }
                                else
                                {
                                    new_output.IsEnabled = true;
                                }
                                // A netout has only one type attribute, so it joins at most one of
                                // the clone, DDR or buffer lists.
                                if ("output_clone".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    m_par.NetoutOutputClones.Add(new_output);

                                if ("ddr".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    m_par.NetoutDdrInputs.Add(new_output);

                                if ("buffer".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    m_par.NetoutBfrInputs.Add(new_output);

                                ++i;
                            }
                        } while (!m_par.NetworkOutputConfiguration.Owner.ChangedAndSync(block));
                    }

                    // Recorder i lines up with netout element i, so the recorder lists use the
                    // same type rules as the output lists above.
                    using (RootViewModel.ChangeBlock block = new RootViewModel.ChangeBlock(m_par.RecordConfiguration))
                    {
                        do
                        {
                            int i = 0;
                            foreach (XElement item in output.Elements("netout"))
                            {
                                while (m_par.RecordConfiguration.Recorders.Count < i + 1)
                                    m_par.RecordConfiguration.AddDefaultItemToList("Recorders");
                                Recorder new_output = m_par.RecordConfiguration.Recorders[i];
                                if ("hardware_input".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    m_par.RecorderHwInputs.Add(new_output);
                                if ("output_clone".Equals((String)item.Attribute("type"), StringComparison.OrdinalIgnoreCase))
                                    m_par.RecorderOutputClones.Add(new_output);
                                ++i;
                            }
                        } while (!m_par.RecordConfiguration.Owner.ChangedAndSync(block));
                    }
                    // The hardware input count comes from the recorder list filled just above.
                    SwitcherProperties.NumberOfHardwareInputs = m_par.RecorderHwInputs.Count;
                    // The record service and output registration are set up later on the UI
                    // thread, using the lists as they are when that runs.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        Components.UI.Services.Interfaces.Services.ServiceResolver.AddServiceNotifier<IRecordService>(service =>
                        {
                            // At most Constants.NumberOfNetworkOutputs clone recorders are given
                            // to the service. Hardware input recorders are all passed.
                            service.NetworkOutputRecorders = m_par.RecorderOutputClones.Take(Constants.NumberOfNetworkOutputs).ToArray();
                            service.NetworkInputRecorders = m_par.RecorderHwInputs.ToArray();
                            service.OutputRecordViewModel = m_par.RecordConfiguration;
                        });
                        Components.UI.Record.GrabConfigurationData.RegisterNetworkOutputs(m_par.NetoutOutputClones.ToArray(), m_par.NetoutHwInputs.ToArray());
                    }));
                }
                                

                // Only settings children are read. Each valid one overwrites the global switcher
                // format, so the last valid settings element wins.
                foreach (XElement output in xmlElem.Elements("output_format"))
                {
                    foreach (XElement element in output.Elements())
                    {
                        if (element.Name == "settings")
                        {
                            // Zero means unset. Without an encoding_system attribute, the scope
                            // flags default to the NTSC values.
                            int xres = 0;
                            int yres = 0;
                            int framerate_n = 0;
                            int framerate_d = 0;
                            Boolean interlaced = false;
                            int aspect_n = 0;
                            int aspect_d = 0;
                            bool pal = false;
                            bool vectorscope75 = true;
                            bool waveformPedestal = true;
                            if (element.HasAttribute("xres"))
                                xres = Convert.ToInt32((String)element.Attribute("xres"));
                            if (element.HasAttribute("yres"))
                                yres = Convert.ToInt32((String)element.Attribute("yres"));
                            if (element.HasAttribute("frame_rate_numerator"))
                                framerate_n = Convert.ToInt32((String)element.Attribute("frame_rate_numerator"));
                            if (element.HasAttribute("frame_rate_denominator"))
                                framerate_d = Convert.ToInt32((String)element.Attribute("frame_rate_denominator"));
                            if (element.HasAttribute("aspect_ratio_numerator"))
                                aspect_n = Convert.ToInt32((String)element.Attribute("aspect_ratio_numerator"));
                            if (element.HasAttribute("aspect_ratio_denominator"))
                                aspect_d = Convert.ToInt32((String)element.Attribute("aspect_ratio_denominator"));
                            if (element.HasAttribute("encoding_system"))
                            {
                                // Lower-casing makes the match case-insensitive. An unknown
                                // encoding leaves the NTSC defaults unchanged.
                                String encoding = ((String)element.Attribute("encoding_system")).ToLower();
                                if (encoding == "ntsc")
                                {
                                    pal = false;
                                    vectorscope75 = true;
                                    waveformPedestal = true;
                                }
                                else if (encoding == "ntscj" || encoding == "ntsc-j" || encoding == "ntsc_j")
                                {
                                    pal = false;
                                    vectorscope75 = true;
                                    waveformPedestal = false;
                                }
                                else if (encoding == "pal")
                                {
                                    pal = true;
                                    vectorscope75 = false;
                                    waveformPedestal = false;
                                }
                            }
                            // Explicit scope attributes are read after the encoding, so they
                            // override its defaults.
                            if (element.HasAttribute("vectorscope_75_sat"))
                                vectorscope75 = Convert.ToBoolean((String)element.Attribute("vectorscope_75_sat"));
                            if (element.HasAttribute("waveform_pedestal"))
                                waveformPedestal = Convert.ToBoolean((String)element.Attribute("waveform_pedestal"));
                            // Read after the numerator and denominator attributes, so it wins over
                            // them. For example, "4:3" gives 4 and 3. A value with no colon is
                            // ignored.
                            if (element.HasAttribute("aspect_ratio"))
                            {
                                String aspect = (String)element.Attribute("aspect_ratio");
                                if (aspect.Contains(":"))
                                {
                                    aspect_n = Convert.ToInt32(aspect.Split(':')[0]);
                                    aspect_d = Convert.ToInt32(aspect.Split(':')[1]);
                                }
                            }

                            if (element.HasAttribute("interlaced"))
                                interlaced = Convert.ToBoolean((String)element.Attribute("interlaced"));

                            // Settings without a width, a height and a nonzero frame rate
                            // denominator are dropped without notice. The denominator check keeps
                            // the division below from dividing by zero.
                            if (xres > 0 && yres > 0 && framerate_d > 0)
                            {
                                if (aspect_d == 0 || aspect_n == 0)
                                {//If an aspect ratio wasn't explicitly specified, simplify the resolution ratio to get the implicit aspect ratio e.g. 1920x1080 -> 16:9
                                    Tuple<int, int> ratio = MathUtilities.Simplify(new Tuple<int, int>(xres, yres));
                                    aspect_n = ratio.Item1;
                                    aspect_d = ratio.Item2;
                                }
                                SwitcherProperties.SetProperties(framerate_n, framerate_d, xres, yres, interlaced, aspect_n, aspect_d, 0, pal, waveformPedestal, vectorscope75);
                                // The master timecode rate is set on the UI thread. For example,
                                // 30000/1001 gives about 29.97.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
                                {
                                    MasterTimecode.CurrentMasterTimecode.Framerate = (double)framerate_n / (double)framerate_d;
                                }));
                                
                                // Logging of product and registration details is wrapped so that a
                                // failure only logs the exception type and does not abort the
                                // config.
                                try
                                {
                                    if (FrameWork.Versions.Base.CLR.Registration.GetRegistrationObject().IsAvTestMode())
                                    {
                                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("AV Test Mode.", "TCXDINFO");
                                    }
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Product: " + FrameWork.Versions.CLR.Access.ProductName(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("XRes: " + xres.ToString(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("YRes: " + yres.ToString(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Framerate: " + SwitcherProperties.Framerate.ToString(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Interlaced: " + interlaced.ToString(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("BroadcastFormat: " + (pal ? "PAL" : "NTSC"), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Aspect: " + aspect_n.ToString() + "x" + aspect_d.ToString(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Serial: " + FrameWork.Versions.Base.CLR.Registration.GetRegistrationObject().SerialNumber(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("HardwareId: " + FrameWork.Versions.Base.CLR.Registration.GetRegistrationObject().HardwareId(), "TCXDINFO");
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Hardware Version Info: " + Framework.UI.Video.ZennoNiaProductInfo.VersionInfo, "TCXDINFO");
                                }
                                catch (Exception e)
                                {
                                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(e.GetType() + " Exception when printing TCXDINFO.", "TCXDINFO");
                                }
                            }
                            
                        }
                    }
                }

                foreach (XElement config in xmlElem.Elements("audio_format"))
                {
                    foreach (XElement element in config.Elements())
                    {
                        if (element.Name == "settings")
                        {
                            // Used when an attribute is missing: 48000 Hz and 4 channels.
                            int xSampleRate = 48000;
                            int xNoOfChannels = 4;
                            if (element.HasAttribute("sample_rate"))
                                xSampleRate = Convert.ToInt32((String)element.Attribute("sample_rate"));
                            if (element.HasAttribute("no_channels"))
                                xNoOfChannels = Convert.ToInt32((String)element.Attribute("no_channels"));

                            // Each settings element overwrites the global audio properties, so the
                            // last one wins.
                            AudioProperties.SetProperties(xSampleRate, xNoOfChannels);
                        }
                    }
                }

                foreach (XElement xSterugg in xmlElem.Elements("surface_config"))
                {
                    // The feature setting must be exactly the lowercase text "true" to mark all
                    // surfaces as supported.
                    SurfaceConfiguration.AreAllSurfacesSupported = FrameWork.Versions.CLR.Access.Setting("/features/advanced_audio_configuration").Equals("true");

                    XElement xSupportedSurfaces = xSterugg;

                    if (xSupportedSurfaces != null)
                    {
                        XElement xSurfaces = xSupportedSurfaces.Element("supported_surfaces");

                        if (xSurfaces != null)
                        {
                            List<string> lstSupportedSurfaces = new List<string>();

                            // Surface entries with a missing or empty name are skipped. The list
                            // that is set may be empty.
                            foreach (XElement xSurface in xSurfaces.Elements("surface"))
                            {
                                if (!string.IsNullOrEmpty((String)xSurface.Attribute("name")))
                                {
                                    lstSupportedSurfaces.Add((String)xSurface.Attribute("name"));
                                }
                            }

                            SurfaceConfiguration.SetSupportedSurfaces(lstSupportedSurfaces);
                        }
                    }
                }

                // For each file element, the last filename and dir found are used. Files are only
                // looked up later, in the shortcut setup block.
                foreach (XElement keyboard_config in xmlElem.Elements("keyboard_config"))
                {
                    if (keyboard_config.HasAttribute("filename"))
                        KeyboardCfgFilename = (String)keyboard_config.Attribute("filename");
                    if (keyboard_config.HasAttribute("dir"))
                        KeyboardCfgDirType = DirectoryProperties.GetShortcutType((String)keyboard_config.Attribute("dir"));
                }
                foreach (XElement extensions in xmlElem.Elements("extensions"))
                {
                    if (extensions.HasAttribute("filename"))
                        ExtensionsFilename = (String)extensions.Attribute("filename");
                    if (extensions.HasAttribute("dir"))
                        ExtensionsDirType = DirectoryProperties.GetShortcutType((String)extensions.Attribute("dir"));
                }

                foreach (XElement extensions in xmlElem.Elements("filebrowser"))
                {
                    if (extensions.HasAttribute("filename"))
                        FileBrowserFilename = (String)extensions.Attribute("filename");
                    if (extensions.HasAttribute("dir"))
                        FileBrowserDirType = DirectoryProperties.GetShortcutType((String)extensions.Attribute("dir"));
                }
                foreach (XElement extensions in xmlElem.Elements("product_surface_config"))
                {
                    if (extensions.HasAttribute("filename"))
                        ProductSurfaceFilename = (String)extensions.Attribute("filename");
                    if (extensions.HasAttribute("dir"))
                        ProductSurfaceDirType = DirectoryProperties.GetShortcutType((String)extensions.Attribute("dir"));
                }



                // Besides its file location, shortcuts_config supplies the response and command
                // callback names that InitShortcuts needs.
                foreach (XElement shortcuts_config in xmlElem.Elements("shortcuts_config"))
                {

                    if (shortcuts_config.HasAttribute("filename"))
                        ShortcutsConfigFilename = (String)shortcuts_config.Attribute("filename");
                    if (shortcuts_config.HasAttribute("dir"))
                        ShortcutsConfigDirType = DirectoryProperties.GetShortcutType((String)shortcuts_config.Attribute("dir"));

                    foreach (XElement xmlShortcutInput_s in shortcuts_config.Elements())
                    {
                        if (xmlShortcutInput_s.Name == "ui_input")
                        {
                            bool isResponse = false;
                            String tempName = null;
                            // Type matching here is case-sensitive. Only a ui_input of type
                            // response or a ui_output of type command is used, and a later match
                            // replaces an earlier one.
                            if (xmlShortcutInput_s.HasAttribute("type") && "response".Equals((String)xmlShortcutInput_s.Attribute("type")))
                                isResponse = true;
                            if (xmlShortcutInput_s.HasAttribute("name"))
                                tempName = (String)xmlShortcutInput_s.Attribute("name");
                            if (isResponse)
                                ResponseCallback = tempName;
                        }
                        if (xmlShortcutInput_s.Name == "ui_output")
                        {
                            bool isCommand = false;
                            String tempName = null;
                            if (xmlShortcutInput_s.HasAttribute("type") && "command".Equals((String)xmlShortcutInput_s.Attribute("type")))
                                isCommand = true;
                            if (xmlShortcutInput_s.HasAttribute("name"))
                                tempName = (String)xmlShortcutInput_s.Attribute("name");
                            if (isCommand)
                                CommandCallback = tempName;
                        }
                    }
                }

                // Called even without a tee_mappings element, in which case it receives null.
                TeeManager.SetMappings(xmlElem.Element("tee_mappings"));

                // The separate VGA window handle is saved in application properties under
                // SeparateVGAHwnd, as the raw attribute text.
                if (!String.IsNullOrEmpty(VGAWindowHandle))
                {
                    System.Windows.Application.Current.Properties["SeparateVGAHwnd"] = VGAWindowHandle;
                }

                if (callInitShortcutsRequired)
                {
                    Boolean found = false;
                    // Shortcuts load only when the filename and both callback names are present.
                    // Otherwise the not-found message below is shown.
                    if (!String.IsNullOrEmpty(ShortcutsConfigFilename) && !String.IsNullOrEmpty(ResponseCallback) && !String.IsNullOrEmpty(CommandCallback))
                    {
                        // Directory and filename are joined by plain concatenation, so each
                        // directory string has to end with its separator. Directories are tried in
                        // the order GetDirectories gives them.
                        IEnumerable<String> shortcutsDirs = DirectoryProperties.GetDirectories(ShortcutsConfigDirType).Select(dir => dir + ShortcutsConfigFilename);
                        foreach (string xmlDir in shortcutsDirs)
                        {
                            if (File.Exists(xmlDir))
                            {
                                found = true;
                                // Shortcuts start up on the current thread. Attaching the handler
                                // and creating the delegate manager then go through a blocking
                                // Invoke, so DelegateManager exists before the product surface
                                // step below.
                                Shortcuts.GetShortcuts().InitShortcuts(ResponseCallback, CommandCallback, xmlDir);
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                                {
                                    Shortcuts.GetShortcuts().AttachToShortcut("virtualinputs_delegate_flags", new EventHandler<ShortcutEventArgs>(m_par.HandleVirtualInputDelegateShortcut));
                                    m_par.DelegateManager = XDDelegateManager.InitXDDelegateManager();
                                });
                                // The file is read a second time, and its XML text is sent to the
                                // page under the shortcuts_config key.
                                XElement shortcutConfig = XElement.Load(xmlDir);
                                m_par.UpdatePage("shortcuts_config", shortcutConfig.ToString());
                                break;
                            }
                        }
                    }
                    // MessageBox.Show blocks this thread until the user dismisses it, so the rest
                    // of the config waits for that.
                    if (!found) {
                        
                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Shortcuts config not found", "WPF");
                        System.Windows.MessageBox.Show("Shortcuts config not found");
                    }
                    if (!String.IsNullOrEmpty(KeyboardCfgFilename))
                        KeyboardConfiguration.KeyboardCfgFilename = KeyboardCfgFilename;

                    // Only the first directory that holds the extensions file is parsed. If none
                    // has it, nothing is loaded.
                    if (!String.IsNullOrEmpty(ExtensionsFilename))
                    {
                        IEnumerable<String> extensionsDirs = DirectoryProperties.GetDirectories(ExtensionsDirType);
                        foreach (string xmlDir in extensionsDirs)
                        {
                            String filename = xmlDir + ExtensionsFilename;
                            if (System.IO.File.Exists(filename))
                            {
                                ExtensionHandler.GetExtensionHandler().ParseExtensionsXML(filename);
                                break;
                            }
                        }
                    }

                    // The file browser file is found with the same first-match directory search.
                    if (!String.IsNullOrEmpty(FileBrowserFilename))
                    {
                        IEnumerable<String> fileBrowserDirs = DirectoryProperties.GetDirectories(FileBrowserDirType);
                        foreach (string xmlDir in fileBrowserDirs)
                        {
                            String filename = xmlDir + FileBrowserFilename;
                            if (System.IO.File.Exists(filename))
                            {
                                FileBrowserHandler.GetFileBrowserHandler().ParseExtensionsXML(filename);
                                break;
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(ProductSurfaceFilename))
                    {
                        IEnumerable<String> productSurfaceDirs = DirectoryProperties.GetDirectories(ProductSurfaceDirType);
                        foreach (string xmlDir in productSurfaceDirs)
                        {
                            String filename = xmlDir + ProductSurfaceFilename;
                            if (System.IO.File.Exists(filename))
                            {
                                // Product surface lookup needs the delegate manager made during
                                // shortcut setup. Without it the file is found but not used.
                                ProductSurfaceDelegate productSurfaceDel = m_par.DelegateManager != null ? m_par.DelegateManager.ProductSurfaceDelegate : null;
                                if (productSurfaceDel != null)
                                    productSurfaceDel.InitLookupDictionary(filename);
                                break;
                            }
                        }
                    }   
                }

                // Set before the event fires, so handlers see HasFinishedProcessing as true.
                m_hasFinishedProcessing = true;
                if (null != OnConfigProcessed)
                    OnConfigProcessed(this, EventArgs.Empty);

                // The directory notification is sent last, after config handlers have run.
                DirectoryProperties.InvokeDirectoriesSet(this);
            }
        }
    }
}
