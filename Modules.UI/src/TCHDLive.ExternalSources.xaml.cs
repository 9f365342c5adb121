/*
 * Connects the window's external input and output source controllers to the switcher columns,
 * audio routing, tally state and undo/redo buttons. InitExternalSourceControllers reads input
 * counts from settings and pads the combine-video and input-priority configurations to match. It
 * then builds one video controller per video input and one audio controller per audio input,
 * applies each current selection and subscribes to selection changes. A video selection change
 * flows to the audio controller with the same index, through its follow models and
 * FollowedSourceSelections, and sets combo format types on both. Output audio changes become tee
 * mappings chosen by the controller's save-name prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.Macros;
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Entities;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video.CombineVideo;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Playback;
using Framework.UI.Video.Switcher.InputPriority;
using FrameWork.Versions.CLR;

namespace Modules.UI
{
	public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd, IDisposable
    {
        #region METHODS
        #region EVENTHANDLERS

        /// <summary>
        /// Hooks every switcher view model: pane mode changes refresh the iso monitors, and
        /// undo/redo changes drive the Undo and Redo buttons. It then sets express mode on the
        /// first view model only. Express mode is false when Main_Switcher_Area already hosts a
        /// SwitcherPaneView and true otherwise.
        /// </summary>
        void Switcher_SwitcherViewModelsCreated(object sender, EventArgs e)
        {
            Switcher.ListOfTheSwitcherViewModels.ForEach((switModel) =>
				switModel.SwitcherPaneModeChanged += (ss, ee) => { UpdateIsoMonitors(ee); }
			);

            Switcher.ListOfTheSwitcherViewModels.ForEach((switMod) =>
                switMod.UndoRedoChanged += (s, ee) =>
                {
                    // Changes raised while the switcher is still loading, or by a view model not
                    // connected to the switcher view, are ignored, so only the connected model
                    // sets the buttons.
                    if (Switcher.bFinishedLoading && switMod.ConnectedToSwitcherView)
                    {
                        // The event may arrive off the UI thread, and the buttons are WPF
                        // controls, so the update is marshalled through BeginInvokeIfNecessary.
                        NetUtilities.BeginInvokeIfNecessary(() =>
                        {
                            if (ee.URA == UndoRedoChangedEventArgs.UndoRedoAction.DisableUndoRedo)
                            {
                                // Each of the four actions maps to one enable pattern for the two
                                // buttons, for example DisableUndoEnableRedo gives Undo off and
                                // Redo on. Each property is written only when its value actually
                                // changes.
                                if (Undo.IsEnabled) Undo.IsEnabled = false;
                                if (Redo.IsEnabled) Redo.IsEnabled = false;
                            }
                            else if (ee.URA == UndoRedoChangedEventArgs.UndoRedoAction.DisableUndoEnableRedo)
                            {
                                if (Undo.IsEnabled) Undo.IsEnabled = false;
                                if (!Redo.IsEnabled) Redo.IsEnabled = true;
                            }
                            else if (ee.URA == UndoRedoChangedEventArgs.UndoRedoAction.EnableUndoDisableRedo)
                            {
                                if (!Undo.IsEnabled) Undo.IsEnabled = true;
                                if (Redo.IsEnabled) Redo.IsEnabled = false;
                            }
                            else if (ee.URA == UndoRedoChangedEventArgs.UndoRedoAction.EnableUndoRedo)
                            {
                                if (!Undo.IsEnabled) Undo.IsEnabled = true;
                                if (!Redo.IsEnabled) Redo.IsEnabled = true;
                            }
                        });
                    }
                }
                );

            SwitcherViewModel newSwitcherViewModel = Switcher.ListOfTheSwitcherViewModels.First();

            if (newSwitcherViewModel == null) return;

            // A non-empty result means a full switcher pane view is already in the area, which
            // decides the express-mode flag below.
            IEnumerable<SwitcherPaneView> hitestingList = Main_Switcher_Area.Children.OfType<SwitcherPaneView>();

            if (hitestingList.FirstOrDefault() != null)
                newSwitcherViewModel.TheSwitcherPaneData.IsExpressMode = false;
            else
                newSwitcherViewModel.TheSwitcherPaneData.IsExpressMode = true;
        }

        #endregion EVENTHANDLERS

        #region OVERRIDED METHODS

        /// <summary>
        /// Registers the switcher view models with DelegateManager and hands the external source
        /// controller lists to the surface menus. AddSwitcher receives the first view model before
        /// the loop, then every model in list order, then the PREVIZ model last when it exists.
        /// </summary>
        internal void SetupDelegateManager()
        {
            if (Switcher.ListOfTheSwitcherViewModels.Count != 0)
            {
                DelegateManager.AddSwitcher(Switcher.ListOfTheSwitcherViewModels.First());

                Switcher.ListOfTheSwitcherViewModels.ForEach(s => DelegateManager.AddSwitcher(s));
                if (Switcher.PREVIZSwitcherVIewModel != null)
                    DelegateManager.AddSwitcher(Switcher.PREVIZSwitcherVIewModel);
            }

            // Audio menus get the audio input controller list and video menus get the video list.
            // Both properties return null until InitExternalSourceControllers has created the
            // lists.
            if (DelegateManager.SurfaceMenu != null)
            {
                foreach (AudioMenu am in DelegateManager.SurfaceMenu.Menus.OfType<AudioMenu>())
                {
                    am.AudioSourceControllers = ExtInputAudioSourceControllerList;
                }
                foreach (VideoMenu vm in DelegateManager.SurfaceMenu.Menus.OfType<VideoMenu>())
                {
                    vm.VideoSourceControllers = ExtInputVideoSourceControllerList;
                }
            }
        }

        #endregion OVERRIDED METHODS

        private void InitMacrosWindow()
        {
            if (!m_MacrosInitialized)
            {
            }
        }

        /// <summary>
        /// Runs at most once: the flag is set before the setting is checked, so every later call
        /// returns false even if the first call created nothing. It returns true only when the
        /// MacrosExplorer editor was created.
        /// </summary>
        public bool CreateMacroConfigurationEditor()
        {
            if (m_MacrosInitialized)
                return false;

            bool rval = false;

            m_MacrosInitialized = true;

            // The comparison is exact and case-sensitive, so only the string "true" selects the
            // legacy path, which returns false without creating an editor.
            if (FrameWork.Versions.CLR.Access.Setting("/features/use_legacykeyboard_manager") != "true")
            {
                rval = true;

                m_Editor = new Components.UI.Macros.MacrosExplorer();

                IntPtr hwnd = (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;

                if (hwnd != IntPtr.Zero)
                {
                    // Window.Owner accepts only a WPF Window, so the native preview handle is
                    // written into Window's non-public _ownerHandle field through reflection. This
                    // makes the preview HWND the editor's owner. The step is skipped when the
                    // handle is zero.
                    typeof(Window).InvokeMember("_ownerHandle",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField,
                            null,
                            m_Editor,
                            new object[1] { hwnd });
                }
            }
            return rval;
        }

        /// <summary>
        /// Builds all external source controllers and their supporting configurations, then applies
        /// the current selections and sets up tally. The counts come from settings, and when a
        /// setting is present but not a number, int.TryParse writes 0 into the field, so that count
        /// becomes zero.
        /// </summary>
        private void InitExternalSourceControllers()
        {
            // prep ExternalSourceController
            if (m_ExtInputVideoSourceControllerList == null &&
                  m_ExtInputAudioSourceControllerList == null)
            {
                // The video and audio input lists are created together, and only when neither
                // exists yet.
                m_ExtInputVideoSourceControllerList = new List<ExternalInputSourceController>();
                m_ExtInputAudioSourceControllerList = new List<ExternalInputSourceController>();
            }

            if (m_ExtOutputAudioSourceControllerList == null)
                m_ExtOutputAudioSourceControllerList = new List<ExternalOutputSourceController>();

            // set video/timecode nums from settings file...
            if (!string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/external_inputs/num_video_inputs")))
                int.TryParse(FrameWork.Versions.CLR.Access.Setting("/external_inputs/num_video_inputs"), out m_num_video_inputs);

            if (!string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/external_inputs/num_audio_inputs")))
                int.TryParse(FrameWork.Versions.CLR.Access.Setting("/external_inputs/num_audio_inputs"), out m_num_audio_inputs);

            if (!string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/external_inputs/timecode_index")))
                int.TryParse(FrameWork.Versions.CLR.Access.Setting("/external_inputs/timecode_index"), out m_timecode_index);

            // get the combine configurations
            if (m_combineVideoConfiguration == null)
            {
                m_combineVideoConfiguration = new Framework.UI.Video.CombineVideo.Configuration("CombineVideo.configuration");                
            }
            // The combine configuration needs two entries per video input: 8 inputs give 16
            // entries. It is only ever grown, never trimmed.
            int CombViewModelExpectedCount = m_num_video_inputs * 2;
            if (m_combineVideoConfiguration.Inputs.Count < CombViewModelExpectedCount)
            {
                // Padding happens inside a ChangeBlock. The outer loop repeats until
                // ChangedAndSync reports success, and the inner loop tops the count up again on
                // each pass.
                using (Framework.UI.Video.RootViewModel.ChangeBlock cb = new Framework.UI.Video.RootViewModel.ChangeBlock(m_combineVideoConfiguration))
                {
                    do
                    {
                        while (m_combineVideoConfiguration.Inputs.Count < CombViewModelExpectedCount)
                        {
                            m_combineVideoConfiguration.AddDefaultItemToList("Inputs");
                        }
                    } while (!m_combineVideoConfiguration.Owner.ChangedAndSync(cb));
                }
            }

            // get switcher input priority model
            if (m_switcherInputPriority == null)
            {
                m_switcherInputPriority = new Framework.UI.Video.Switcher.InputPriority.InputPriority("Switcher.input_priority");                
            }
            // The input priority model needs one entry per video input, padded the same way as the
            // combine configuration.
            if (m_switcherInputPriority.Inputs.Count < m_num_video_inputs)
            {
                using (Framework.UI.Video.RootViewModel.ChangeBlock cb = new Framework.UI.Video.RootViewModel.ChangeBlock(m_switcherInputPriority))
                {
                    do
                    {
                        while (m_switcherInputPriority.Inputs.Count < m_num_video_inputs)
                        {
                            m_switcherInputPriority.AddDefaultItemToList("Inputs");
                        }
                    } while (!m_switcherInputPriority.Owner.ChangedAndSync(cb));
                }

            }

            // setup video sources
            for (int i = 0; i < m_num_video_inputs; i++)
            {
                // There is one video controller per input, and its index i is the switcher input
                // number that ProcessVideoSourceChanged later uses to find the column and the
                // paired audio controller.
                ExternalInputSourceController video_ctrl = new ExternalInputSourceController(this, i, "Video",
                                                                ExternalInputSourceController.ExtInModelType.Video,
                                                                true, false, false);

                // Setup ActAsAlpha feature.
                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.incredibleProHD)
                {
                    // HD switcher does not have the 4th column ACT AS ALPHA button, so never allow ACT AS ALPHA.
                    // IncredibleProHD
                    video_ctrl.ActAsAlphaBool = false;
                    video_ctrl.HasActAsAlpha = false;
                }
                else
                {
                    // default all inputs to act as alpha
                    video_ctrl.ActAsAlphaBool = true;
                    // Only odd indices can restore a persisted value. For i = 3 the session
                    // attribute "Input3_ActAsAlpha" is read, and SetActAsAlpha(true) is called
                    // only when it equals "true" ignoring case. Any other value leaves the default
                    // set above.
                    if (i % 2 != 0)
					{
						string actAlphaName = string.Format("Input{0}_ActAsAlpha", i);
						// Leaving here if persistent value is available.
						string sessionActAlpha = Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute(actAlphaName);
						if (!string.IsNullOrEmpty(sessionActAlpha) && string.Compare(sessionActAlpha, "true", true ) == 0)
						{
							video_ctrl.SetActAsAlpha(true);
						}
                    }
                }

                m_ExtInputVideoSourceControllerList?.Add(video_ctrl);
            }

            // setup audio sources
            ExternalInputSourceController audio_ctrl = null;
            // The third constructor flag is false for the last lim controllers. With 6 audio
            // inputs and a timecode index of 0 or more, lim is 2, so indices 0–3 get true and 4–5
            // get false. Without timecode, lim is 1 and indices 0–4 get true.
            for (int i = 0; i < m_num_audio_inputs; i++)
            {
                // limit the selectable nums in the dropdown list for the inputs
                // should not allow to select current input as an audio input
                // if the timecode is an incoming audio source (defined by m_timecode_index >= 0)
                // it should be limited another extra one
                int lim = 2;
                if (m_timecode_index < 0) lim--;  // 1 less option if we don't have TimeCode
                const string DEFAULT_AUDIO = "/external_inputs/default_audio_source";
                // This is the same for every audio controller: true whenever the
                // default_audio_source setting is non-empty.
                bool can_be_hw_source = !string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting(DEFAULT_AUDIO));

                audio_ctrl = new ExternalInputSourceController(this, i, "Audio",
                    ExternalInputSourceController.ExtInModelType.Audio, i < m_num_audio_inputs - lim
                    , can_be_hw_source, false);

                // The last audio controller created, at the highest index, also becomes the
                // timecode controller below. With zero audio inputs that field is set to null.
                m_ExtInputAudioSourceControllerList.Add(audio_ctrl);
            }

            // store AudioSourceController for TimeCode as a field
            m_ExternalAudioTimeCodeController = audio_ctrl;
			
            // Let's create a TimecodeController
            if (m_TimecodeController == null)
                m_TimecodeController = new TimecodeController();

            // These calls must follow the creation of both lists, because processing a video
            // selection indexes the audio list by the same input number.
            HandleExtInputVideoSourceChanges();
            HandleExtInputAudioSourceChanges();

            try
            {
                // A tally setup failure is reported through a notification and debug output but
                // does not stop initialization, so the refresh shortcut below is still attached.
                SetupHWExtInputs4Tally();
            }
            catch (Exception ex)
            {
                NotificationSystem.Instance.AddMessage("Exception Logged Setting up Tally.", PriorityLevel.High);
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString());
            }

            // The refresh shortcut asks only the first video controller to refresh its source
            // list, and only when at least one exists.
            Shortcuts.GetShortcuts().AttachToShortcut("refresh_ndi_sources", (object source, ShortcutEventArgs args) =>
            {
                if (m_ExtInputVideoSourceControllerList != null && m_ExtInputVideoSourceControllerList.Count > 0)
                    m_ExtInputVideoSourceControllerList[0].RefreshSourceList();
            });
        }

        /// <summary>
        /// Maps video column indices to external source models for tally, then builds a tally
        /// element with one row per video column. The map is rebuilt only when the first video
        /// controller has sources; otherwise it keeps its previous value and a failure is reported.
        /// The tally element is rebuilt in both cases.
        /// </summary>
        private void SetupHWExtInputs4Tally()
        {
            if (m_ExtInputVideoSourceControllerList != null)
            {
                ExternalInputSourceController extCtr = m_ExtInputVideoSourceControllerList.FirstOrDefault();

                if (extCtr != null && extCtr.ExternalSources != null)
                {
                    // The candidates are non-null, non-follow video models of type ExtSource,
                    // taken from the first video controller's source list.
                    IEnumerable<ExternalSourceModel> sModels = extCtr.ExternalSources.Where(x => x != null &&
                            x.InputSourceType == InputSourceType.ExtSource &&
                            !x.IsFollow &&
                            x.IsVideoSource);

                    if (sModels != null)
                    {
                        m_HW_ExternalInputModel = new Dictionary<int, ExternalSourceModel>();
                        foreach (ExternalSourceModel mod in sModels)
                        {
                            // A model matches a Video column whose Id equals the model's Name with
                            // spaces removed and upper-cased, so "Input 3" matches the Id
                            // "INPUT3". Models with no matching column are skipped.
                            Column col = m_ColumnList.FirstOrDefault(Col => Col.Type ==  Components.UI.Switcher.Interfaces.Constants.ColumnType.Video
                                && ControlsHelper.FastEquals(Col.Id, mod.Name.Replace(" ", String.Empty).ToUpper()));
                            if (col != null)
                            {
                                // When two models match the same column index, the first one found
                                // is kept.
                                if (m_HW_ExternalInputModel.ContainsKey(col.ColumnIndex))
                                {
                                }
                                else
                                {
                                    m_HW_ExternalInputModel.Add(col.ColumnIndex, mod);
                                }
                            }
                        }
                    }
                }
                else
                {
                    NotificationSystem.Instance.AddMessage("SetupHWExtInputs4Tally() initialization failed.", PriorityLevel.High);
                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("SetupHWExtInputs4Tally() initialization failed.");
                }
            }

            int numColumns = m_ColumnList.CountOfType(Components.UI.Switcher.Interfaces.Constants.ColumnType.Video);
            // With 4 video columns this produces <tally> containing row0 to row3, each with
            // color="0".
            xeTally = new XElement("tally", Enumerable.Range(0, numColumns).Select(i => new XElement("row" + i, new XAttribute("color", 0))));
        }

        #region External Input Source Functionality

        /// <summary>
        /// Applies each video controller's current selection immediately, then subscribes. The
        /// handler is removed before it is added, and delegate equality compares target and method,
        /// so repeated calls leave exactly one subscription.
        /// </summary>
        private void HandleExtInputVideoSourceChanges()
        {
            for (int i = 0; i < m_ExtInputVideoSourceControllerList.Count; i++)
            {
                var video_ctrl = m_ExtInputVideoSourceControllerList[i];

                ProcessVideoSourceChanged(video_ctrl);

                // how about unsubscribe first to avoid multiple subscription to the same methods!!!
                video_ctrl.SelectedSourceChanged -= new EventHandler<DependencyPropertyChangedEventArgs>(OnVideoSourceChanged);
                video_ctrl.SelectedSourceChanged += new EventHandler<DependencyPropertyChangedEventArgs>(OnVideoSourceChanged);
            }
        }

        /// <summary>
        /// Works the same way as the video version, for the audio input controllers.
        /// </summary>
        private void HandleExtInputAudioSourceChanges()
        {
            for (int i = 0; i < m_ExtInputAudioSourceControllerList.Count; i++)
            {
                var audio_ctrl = m_ExtInputAudioSourceControllerList[i];

                ProcessAudioSourceChanged(audio_ctrl);

                audio_ctrl.SelectedSourceChanged -= new EventHandler<DependencyPropertyChangedEventArgs>(OnAudioSourceChanged);
                audio_ctrl.SelectedSourceChanged += new EventHandler<DependencyPropertyChangedEventArgs>(OnAudioSourceChanged);
            }
        }

        /// <summary>
        /// Works the same way for the output audio controllers. It is protected so derived windows
        /// can call it.
        /// </summary>
        protected void HandleExtOutputAudioSourceChanges()
        {
            for (int i = 0; i < m_ExtOutputAudioSourceControllerList.Count; i++)
            {
                var audio_ctrl = m_ExtOutputAudioSourceControllerList[i];

                ProcessOutputAudioSourceChanged(audio_ctrl);

                audio_ctrl.SelectedSourceChanged -= new EventHandler<DependencyPropertyChangedEventArgs>(OnOutputAudioSourceChanged);
                audio_ctrl.SelectedSourceChanged += new EventHandler<DependencyPropertyChangedEventArgs>(OnOutputAudioSourceChanged);
            }
        }

        /// <summary>
        /// The event arguments are ignored; the handler re-reads the controller's current state
        /// through the sender.
        /// </summary>
        private void OnVideoSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessVideoSourceChanged(sender as ExternalInputSourceController);
        }

        private void OnAudioSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessAudioSourceChanged(sender as ExternalInputSourceController);
        }

        private void OnOutputAudioSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ProcessOutputAudioSourceChanged(sender as ExternalOutputSourceController);
        }

        /// <summary>
        /// Applies one video controller's selection. It returns early when nothing is selected or
        /// the type is None. It then updates the column's black flag, the latency state and the
        /// network-output hardware input, syncs the paired audio controller, and sets combo format
        /// types on both controllers.
        /// </summary>
        private void ProcessVideoSourceChanged(ExternalInputSourceController video_ctrl)
        {
            int switcher_input_num = video_ctrl.SwitcherIn;
            object selected_source = video_ctrl.CurrentExternalSource;
            InputSourceType input_src_type = video_ctrl.GetSelectedSourceType();
            if (selected_source == null || input_src_type == InputSourceType.None)
                return;

            Column col = m_ColumnList.GetColumnByColumnIndex(switcher_input_num);
            ExternalSourceModel exMod = selected_source as ExternalSourceModel;


            if (col != null && exMod != null && exMod.DisplayItemLabel != null)
            {
                // The label match is exact and case-sensitive. Any non-black model clears the
                // flag, and either way an add-key source change is triggered.
                bool isBlack = exMod.DisplayItemLabel.Equals("Black");
                col.IsExternalSourceBlack = isBlack;

                if (Switcher.process_Incoming_Source_Changes != null)
                    Switcher.process_Incoming_Source_Changes.TriggerSourceChange(eAllSwitcherSources.source_KY_output_add_key);
            }

            int local_hardware_in_num = -1;
            bool is_hardware_source = false;
            if (input_src_type == InputSourceType.NDISource)
            {
                if (exMod != null)
                    local_hardware_in_num = exMod.Type == ExternalSourceModel.TypeEnum.Hardware ? exMod.LocalHardwareInNumber - 1 : -1;
            }
            else if (input_src_type == InputSourceType.ExtSource)
            {
                // Only ExtSource counts as a hardware source for the network output input below.
                // NDISource, including hardware-typed models, leaves it false.
                is_hardware_source = true;
            }

            //
            // let's handle the latency checkbox
            //
            video_ctrl.ProcessLatencyChanges(true);

            // The check covers only the upper bound of NetoutHwInputs. An input number past its
            // end leaves the outputs unchanged.
            if (switcher_input_num < NetoutHwInputs.Count())
                NetoutHwInputs[switcher_input_num].IsEnabled = is_hardware_source;

            // update the corresponding audio ExternalSourceController
            if (switcher_input_num < 0 || switcher_input_num >= m_ExtInputAudioSourceControllerList.Count)
                return;

            // Video input n pairs with audio controller n, so video input 2 updates audio
            // controller 2. The check above returns when there are fewer audio controllers than
            // this index.
            var audio_controller = m_ExtInputAudioSourceControllerList[switcher_input_num];
            if (audio_controller == null)
                return;

            if (audio_controller.ExternalSources.Count > 0)
            {
                // The exact type comparison excludes subclasses of FollowInputModel.
                List<ExternalSourceModel> aesmodels = audio_controller.ExternalSources.Where(x => x != null && x.GetType() == typeof(FollowInputModel) && x.IsFollow).ToList();
                for (int j = 0; j < aesmodels.Count; j++)
                {
                    var aesmodel = aesmodels[j] as FollowInputModel;

                    if (aesmodel == null)
                        continue;
                    else if (aesmodel.FollowingIndex != switcher_input_num)
                        continue;

                    // The video source type is copied into the first follow model that follows
                    // this input, so SetInputSourceComboFormatType can mirror it in its
                    // FollowSource branch.
                    aesmodel.InputSourceType = input_src_type;
                    break;
                }
            }

            // let's sync audio controller
            if (audio_controller.FollowedSourceSelections.Count <= 0)
            {
                // Slot 0 holds the followed video selection. It is added when the list is empty
                // and replaced when it refers to a different object; the != on object types
                // compares references.
                audio_controller.FollowedSourceSelections.Add(selected_source);
            }
            else if (audio_controller.FollowedSourceSelections[0] != selected_source)
            {
                audio_controller.FollowedSourceSelections[0] = selected_source;
            }
            // This runs after the follow model has been updated, so the audio controller's combo
            // format reflects the new video type.
            ConfigureInputVideoConnectionType(video_ctrl);
            ConfigureInputAudioConnectionType(audio_controller);
        }

        /// <summary>
        /// Sets every network output whose Id is exactly "TSD RET" to the mixer's NeedsTsdMixMinus
        /// value. Other outputs are left alone.
        /// </summary>
        private void ToggleMixMinusNdiOutput()
        {
            foreach (var output in NetworkOutputConfiguration.Outputs)
            {
                if (output.Id == "TSD RET")
                {
                    output.IsEnabled = m_AudioMixer.NeedsTsdMixMinus;
                }
            }
        }

        /// <summary>
        /// Applies an audio input controller's selection. It accepts null and returns early on no
        /// model or type None, then updates latency with false, where the video path passes true,
        /// and refreshes the combo format type.
        /// </summary>
        private void ProcessAudioSourceChanged(ExternalInputSourceController audio_ctrl)
        {
            if (audio_ctrl == null)
                return;

            // this is where we SELECT the audio source for current channel...

            ExternalSourceModel exMod = audio_ctrl.CurrentExternalSource as ExternalSourceModel;
            InputSourceType input_src_type = audio_ctrl.GetSelectedSourceType();
            if (exMod == null || input_src_type == InputSourceType.None)
                return;

            audio_ctrl.ProcessLatencyChanges(false);

            int local_hardware_in_num = -1;
            if (input_src_type == InputSourceType.NDISource ||
                input_src_type == InputSourceType.FollowSource)
                local_hardware_in_num = exMod.Type == ExternalSourceModel.TypeEnum.Hardware ? exMod.LocalHardwareInNumber - 1 : -1;

            ConfigureInputAudioConnectionType(audio_ctrl);            
        }

        /// <summary>
        /// The save-name prefix picks a clean-feed tee source and a destination track, for example
        /// "ddr2" gives ddr_clean_feed to output_audio_ddr. Both use the controller's TeeIndex. An
        /// unrecognised prefix sends nothing, and the StartsWith checks are case-sensitive.
        /// </summary>
        protected virtual void ProcessOutputAudioSourceChanged(ExternalOutputSourceController audio_ctrl)
        {
            if (audio_ctrl == null)
                return;

            // this is where we SELECT the audio source for current channel...

            ExternalSourceModel exMod = audio_ctrl.CurrentExternalSource as ExternalSourceModel;
            InputSourceType input_src_type = audio_ctrl.GetSelectedSourceType();

            // for audio mixer outputs
            TeeSourceType tee_source_type = TeeSourceType.NONE;
            TeeSourceType dest_track = TeeSourceType.NONE;

            // Figure out which clean feed output.
            if (audio_ctrl.SaveName.StartsWith("input"))
            {
                tee_source_type = TeeSourceType.switcher_in_clean_feed;
                dest_track = TeeSourceType.output_audio;
            }
            else if (audio_ctrl.SaveName.StartsWith("ddr"))
            {
                tee_source_type = TeeSourceType.ddr_clean_feed;
                dest_track = TeeSourceType.output_audio_ddr;
            }
            else if (audio_ctrl.SaveName.StartsWith("effects"))
            {
                tee_source_type = TeeSourceType.video_effects_clean_feed;
                dest_track = TeeSourceType.output_audio_svfx;
            }
            else if (audio_ctrl.SaveName.StartsWith("sound"))
            {
                tee_source_type = TeeSourceType.sound_effects_clean_feed;
                dest_track = TeeSourceType.output_audio_aefx;
            }

            // Both values are always set together, so this check means the prefix was recognised.
            if (tee_source_type != TeeSourceType.NONE && dest_track != TeeSourceType.NONE)
            {
                // With no selection, a null source is sent for the destination track; otherwise
                // the clean feed is mapped onto it.
                if (exMod == null || input_src_type == InputSourceType.None)
                {
                    TeeManager.SingletonInstance.SetAndSendMapping("audio", null, new TeeSource(dest_track, audio_ctrl.TeeIndex));
                }
                else
                {
                    TeeManager.SingletonInstance.SetAndSendMapping("audio", new TeeSource(tee_source_type, audio_ctrl.TeeIndex), new TeeSource(dest_track, audio_ctrl.TeeIndex));
                }
            }
        }

		/// <summary>
		/// Returns when no ExternalSourceModel is selected, then sets the combo format type. It
		/// matches the audio version below.
		/// </summary>
		private void ConfigureInputVideoConnectionType(ExternalInputSourceController videoCtrl)
		{
			ExternalSourceModel exMod = videoCtrl.CurrentExternalSource as ExternalSourceModel;
			if (exMod == null)
				return;

			SetInputSourceComboFormatType(videoCtrl);
					 	
		}

		/// <summary>
		/// Chooses the ComboFormatType from the selected source type. It returns without changes
		/// when there is no model or the type is None.
		/// </summary>
		private void SetInputSourceComboFormatType(ExternalInputSourceController extInputSrcController)
		{
			var exMod = extInputSrcController.CurrentExternalSource as ExternalSourceModel;
			var inSrcType = extInputSrcController.GetSelectedSourceType();

			if (exMod == null || inSrcType == InputSourceType.None)
				return;
			switch (inSrcType)
			{
			case InputSourceType.ExtSource:
				exMod.ComboFormatType =  ComboFormatType.ExtFormatType;
                break;

			case InputSourceType.NDISource:
				// The network source branch needs an NDISourceModel. Hardware-typed models get
				// HWFormatType and all others get NDIType.
				var ndimod = extInputSrcController.CurrentExternalSource as NDISourceModel;
				if (ndimod == null)
					return;
				ndimod.ComboFormatType  = ndimod.Type == ExternalSourceModel.TypeEnum.Hardware ? ComboFormatType.HWFormatType : ComboFormatType.NDIType;
				break;
			case InputSourceType.MediaSource:
					exMod.ComboFormatType = ComboFormatType.MediaType;
				break;
			case InputSourceType.FollowSource:
					// A follow model mirrors the type copied from its followed video input. When
					// that type is none of the three listed, its combo format is left unchanged.
					var followmod = exMod as FollowInputModel;
					if (followmod == null) return;
					if (followmod.InputSourceType == InputSourceType.ExtSource)
						followmod.ComboFormatType = ComboFormatType.ExtFormatType;
					else if (followmod.InputSourceType == InputSourceType.MediaSource)
						followmod.ComboFormatType = ComboFormatType.MediaType;
					else if (followmod.InputSourceType == InputSourceType.NDISource)
						followmod.ComboFormatType = followmod.Type == ExternalSourceModel.TypeEnum.Hardware ? ComboFormatType.HWFormatType : ComboFormatType.NDIType;
					break;
			default:
				// Any other source type resets the format to None.
				exMod.ComboFormatType = ComboFormatType.None;
				break;
			}
		}

		private void ConfigureInputAudioConnectionType(ExternalInputSourceController audioCtrl)
		{
			ExternalSourceModel exMod = audioCtrl.CurrentExternalSource as ExternalSourceModel;
			if (exMod == null)
				return;

			SetInputSourceComboFormatType(audioCtrl);
		}

        #endregion

		#endregion

        /// <summary>
        /// NumInputs, NumSwitcherInputs and GetNumTotalIOChannels all report the configured video
        /// input count. The offset and overlay properties always return 0.
        /// </summary>
        public int NumInputs
        {
            get
            {
                return m_num_video_inputs;
            }
        }

        public int NumNetInOffsetIndex
        {
            get
            {
                return 0;
            }
        }

        public int NumNetInputMediaOffsetIndex
        {
            get
            {
                return 0;
            }
        }

        public int NumSwitcherInputs
        {
            get
            {
                return m_num_video_inputs;
            }
        }

        public int NumOverlayInputs
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// In this window TeeConfig, PlaybackSettings, Controllers, SwitcherInputSettings and
        /// SystemData always return null, so callers must handle null.
        /// </summary>
        public TeeConfig TeeConfig
        {
            get { return null; }
        }

        public Framework.UI.Video.Playback.Configuration PlaybackSettings
        {
            get { return null; }
        }

        public Framework.UI.Video.CombineVideo.Configuration CombineVideoConfiguration
        {
            get { return m_combineVideoConfiguration; }
        }

        public Components.UI.Ext.Controllers Controllers
        {
            get { return null; }
        }
                
        /// <summary>
        /// The controller lists are null until InitExternalSourceControllers creates them.
        /// </summary>
        public List<ExternalInputSourceController> ExtInputVideoSourceControllerList
        {
            get { return m_ExtInputVideoSourceControllerList; }
        }

        public List<ExternalInputSourceController> ExtInputAudioSourceControllerList
        {
            get { return m_ExtInputAudioSourceControllerList; }
        }

        public List<ExternalOutputSourceController> ExtOutputAudioSourceControllerList
        {
            get { return m_ExtOutputAudioSourceControllerList; }
        }

        public Framework.UI.Video.Switcher.InputPriority.InputPriority SwitcherInputPriority
        {
            get { return m_switcherInputPriority; }
        }

        public Framework.UI.Video.CombInputSettings SwitcherInputSettings
        {
            get { return null; }
        }

        public Components.UI.Ext.SystemData SystemData
        {
            get { return null; }
        }

        public int GetNumTotalIOChannels()
        {
            return m_num_video_inputs;
        }

        /// <summary>
        /// Opens the editor tab for the first newly selected delegate. This runs only when the
        /// TabsFollowAllDelegates option is on, the switcher has loaded, and the new selection is
        /// not empty.
        /// </summary>
        private void VirtualInputsDelegateSelectionChanged(object sender, DelegateSelectionChangedArgs e)
        {
            if (!TopBarControl.MenuController.GetOption(MenuOption.TabsFollowAllDelegates))
                return;

            if (!m_SwitcherLoaded) return;

            // Did anything change?
            bool isDelegateSelectionChanged = !e.OldSelection.SequenceEqual(e.NewSelection);

            bool atLeastOne = e.NewSelection.Count() > 0;
            if (!atLeastOne) return;

            string prefix = e.NewSelection.First().Prefix;
            int colNum = m_Columns.GetColumnNumber(prefix);
            if (colNum >= 0)
            {
                // The tab index is the column's offset from column "v1": if "v1" is column 5 and
                // the prefix maps to column 7, the index is 2. OpenTabForInputNumber is called
                // with the column number only when that tab is not already selected.
                int tabIndex = colNum - m_Columns.GetColumnNumber("v1");
                if (MePane.SelectedIndex != tabIndex)
                    OpenTabForInputNumber(colNum);
            }
        }
    }
}
