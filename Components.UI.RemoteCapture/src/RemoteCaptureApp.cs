/*
 * Abstract WPF application base for the remote capture UI. Derived classes fill the protected
 * counts, configuration objects and controller lists, and this class exposes them through
 * read-only properties. Feature and product flags are read from `Access.Setting` each time they
 * are asked for. At startup, `CheckSingletonProcess`, `CheckForKey` and the static `HandleStartup`
 * run before the window is built. `HandleStartup` handles the EULA, registration, subscription and
 * driver checks, and only reports failure through the static `ms_AbortingStartup` flag.
 * `InitConfigFiles`, `InitPlaybackControllers` and `InitTimecodeController` read fields that must
 * already be set, such as `Controllers`, `m_no_inputs` and `m_PlaybackSettings`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Runtime.InteropServices;

using FrameWork.Win32Utilities;
using FrameWork.Display.CLR;
using FrameWork.Versions.CLR;
using Utilities = FrameWork.Win32Utilities.Utilities;

using Components.UI.Ext;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.VideoControls;

using Framework.UI.Admin;
using Framework.UI.Video;
using Framework.UI.Video.Network;
using Framework.UI.Video.Network.Input;

namespace Components.UI.RemoteCapture
{
   ///////////////////////////////////////
   //
   public abstract class RemoteCaptureApp : Application, IExtApp
   {
      public virtual int GetNumTotalIOChannels()
      {
         // Virtual so a derived application can count outputs or other channels too; here the
         // total is just the input count.
         return NumInputs;
      }

      /// <summary>
      /// These counts are protected fields that derived classes assign; none of them is set here,
      /// so each reads 0 until a subclass fills it.
      /// </summary>
      public int NumInputs
      {
         get { return m_no_inputs; }
      }
      
      public int NumOutputs
      {
         get { return m_no_outputs; }
      }

      public int NumSwitcherInputs
      {
         get { return m_no_switcher_inputs; }
      }

      public int NumOverlayInputs
      {
         get { return m_no_overlay_inputs; }
      }
      
      public int NumChannels
      {
         get { return m_no_channels; }
      }

      /// <summary>
      /// Both offset indexes stay 0 unless `InitConfigFiles` finds a non-empty offset string in the
      /// launcher settings and parses it.
      /// </summary>
      public int NumNetInOffsetIndex
      {
         get { return m_no_NetInputOffsetIndex; }
      }

      public int NumNetInputMediaOffsetIndex
      {
         get { return m_no_NetInputMediaOffsetIndex; }
      }

      public Window Window
      {
         get { return m_window; }
      }

      /// <summary>
      /// Used by `CheckForKey` as a subkey path under HKEY_LOCAL_MACHINE, so it must be assigned
      /// before that method runs.
      /// </summary>
      public string RegistrationKey { get; set; }

      /// <summary>
      /// Returns a static field written by the static `HandleStartup`; before that runs it holds
      /// `SERIAL_NEEDS_VERIFICATION`.
      /// </summary>
      public FrameWork.Versions.Base.CLR.ProductType ProductType
      {
         get { return m_ProductType; }
      }

      public IsoProductType IsoProductType
      {
         get { return m_IsoProductType; }
      }


      /// <summary>
      /// This getter and the configuration getters after it are instance properties over static
      /// fields, so every instance sees the same objects, and each is null until some code assigns
      /// it.
      /// </summary>
      public Framework.UI.Video.Launcher.Configuration LauncherConfiguration
      {
         get { return m_LauncherConfiguration; }
      }

      public Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings SwitcherDisplaySettings
      {
         get { return m_SwitcherDisplaySettings; }
      }

      public Framework.UI.Video.Network.Output.Configuration NetworkOutputConfiguration
      {
         get { return m_NetworkOutputConfiguration; }
      }

      public Framework.UI.Video.Network.Output.Record RecordConfiguration
      {
         get { return m_RecordConfiguration; }
      }

      public Framework.UI.Video.AudioMixer.VuMeters VuMeterSettings
      {
         get { return m_VUMeterSettings; }
      }

      public Framework.UI.Video.AudioControl.Configuration AudioControlConfiguration
      {
         get { return m_AudioControlConfiguration; }
      }

      public Framework.UI.Video.CombineVideo.Configuration CombineVideoConfiguration
      {
         get { return m_CombineVideoConfiguration; }
      }

      public Framework.UI.Video.CombInputSettings SwitcherInputSettings
      {
         get { return m_SwitcherInputSettings; }
      }

      public Framework.UI.Video.AutoColor.Configuration AutoColorSettings
      {
         get { return m_AutoColorSettings; }
      }

      public Framework.UI.Video.Switcher.InputPriority.InputPriority SwitcherInputPriority
      {
         get { return m_SwitcherInputPriority; }
      }

      public Framework.UI.Video.Network.SnapshotSettings NetworkSnapshotSettings
      {
         get { return m_NetworkSnapshotSettings; }
      }

      public Framework.UI.Video.Playback.Configuration PlaybackSettings
      {
         get { return m_PlaybackSettings; }
      }

      public Framework.UI.Video.External.InputSettings ExtInputSettings
      {
         get { return m_ExtInputSettings; }
      }

      public Framework.UI.Video.External.OutputSettings ExtOutputSettings
      {
         get { return m_ExtOutputSettings; }
      }

      public Framework.UI.Video.Network.Input.Record NetworkInputRecordFeedback
      {
         get { return m_NetworkInputRecordFeedback; }
      }

      /// <summary>
      /// Gets the Controllers object, which contains most of the configuration and parameters loaded from XML,
      /// and also the state of all the Controllers which services static and dynamic switcher events (ie:
      /// ProgramControllerList which keeps track of the which inputs are on program, its border color etc).
      /// </summary>
      public Components.UI.Ext.Controllers Controllers
      {
         get { return m_Controllers; }
      }

      /// <summary>
      /// Gets the object used for Tee Types and Outputs
      /// </summary>
      public Components.UI.VideoControls.TeeConfig TeeConfig
      {
         get { return m_TeeConfig; }
      }

      /// <summary>
      /// Only this class or a subclass can assign it; nothing shown here sets it.
      /// </summary>
      public SystemData SystemData { get; protected set; }

      public List<OverlayConfigViewModel> OverlayConfigViewModels
      {
         get { return m_OverlayConfigViewModels; }
      }

      public List<NDIRecorder> NDIRecorderList
      {
         get { return m_NDIRecorderList; }
      }

      public ExternalInputSourceController ExternalInputAudioTimecodeController
      {
         get { return m_ExternalInputAudioTimecodeController; }
      }

      public List<Components.UI.Ext.PlaybackController> PlaybackControllerList
      {
         get { return m_PlaybackControllerList; }
      }

      public List<ExternalInputSourceController> ExtInputVideoSourceControllerList
      {
         get { return m_ExtInputVideoSourceControllerList; }
      }

      public List<ExternalInputSourceController> ExtInputAudioSourceControllerList
      {
         get { return m_ExtInputAudioSourceControllerList; }
      }

      public List<ExternalOutputSourceController> ExtOutputVideoSourceControllerList
      {
         get { return m_ExtOutputVideoSourceControllerList; }
      }

      public List<ExternalOutputSourceController> ExtOutputAudioSourceControllerList
      {
         get { return m_ExtOutputAudioSourceControllerList; }
      }

      public List<AlphaMatteSourceInput> AlphaMatteSourceInputList
      {
         get { return m_AlphaMatteSourceInputList; }
      }

      public List<PreviewWindow> InputPreviewWindows
      {
         get { return m_InputPreviewWindows; }
      }

      public List<string> GrabFolderList
      {
         get { return m_GrabPathList; }
      }

      public List<string> RecordFolderList
      {
         get { return m_RecordPathList; }
      }

      public List<string> GrabFileNameList
      {
         get { return m_GrabFileNameList; }
      }

      public List<string> RecordFileNameList
      {
         get { return m_RecordFileNameList; }
      }

      public TimecodeController TimecodeController
      {
         get { return m_timecodeController; }
      }

      public ExternalOutputPhoneController ExternalOutputPhoneController
      {
         get { return m_ExternalOutputPhoneController; }
      }


      public List<NDIRouting> NdiRoutingList
      {
         get { return m_NDIRoutingList; }
      }

      /// <summary>
      /// Not cached; each read asks `Access.Setting` again, so a setting changed at run time shows
      /// up on the next read.
      /// </summary>
      public string ProductName
      {
         get { return Access.Setting("/product/name"); }
      }

      public string Branding
      {
         get { return Access.Setting("/product/brand"); }
      }

      public string VerboseName
      {
         get { return Access.Setting("/product/verbose_name"); }
      }

      public string PaletteName
      {
         get { return Access.Setting("/user_interface/palette"); }
      }

      /// <summary>
      /// Whether or not this product supports ISO recording
      /// </summary>
      public bool SupportIsoRecording
      {
         // `string.Compare` is case-sensitive here, so only the exact text "true" enables the
         // feature. "True", "1", an empty value or a null setting all give false, because a null
         // compares as less than any string. The feature flags below use the same test.
         get { return (0 == string.Compare(Access.Setting("/features/supports_iso_recording"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports RTMP
      /// </summary>
      public bool SupportStreaming
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_streaming"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports Media Playback
      /// </summary>
      public bool SupportsMediaPlayback
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_media_playback"), "true")); }
      }

      public bool SupportsIsoTalkback
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_iso_talkback"), "true")); }
      }

      public bool SupportsShortcuts
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_shortcuts"), "true")); }
      }

      public bool EnableSmartDriveMonitor
      {
         get { return (0 == string.Compare(Access.Setting("/features/enable_smart_drive_monitor"), "true")); }
      }

      public bool UsingNDIRecorder
      {
         get { return (0 == string.Compare(Access.Setting("/features/using_ndi_recorder"), "true")); }
      }

      public bool EnableIpCameraSources
      {
         get { return (0 == string.Compare(Access.Setting("/features/enable_ip_camera_sources"), "true")); }
      }

      public bool SupportsHWTallyOut
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_hardware_tally_out"), "true")); }
      }

      public bool SupportsSmpte2110
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_smpte_2110"), "true")); }
      }

      public bool HasMatroxLE4Card
      {
         get { return (0 == string.Compare(Access.Setting("/features/has_matrox_le4_card"), "true")); }
      }

      public bool HasDeltacastCard
      {
         get { return (0 == string.Compare(Access.Setting("/features/has_deltacast_card"), "true")); }
      }

      /// <summary>
      /// An iterator, so the settings are re-read on every enumeration. It yields zero, one or two
      /// actions, with `Playback` before `HttpCamera` when both are enabled.
      /// </summary>
      public IEnumerable<ComboAction> SupportedComboActions
      {
         get
         {
            if (0 == string.Compare(Access.Setting("/features/supports_media_playback"), "true"))
            {
               yield return ComboAction.Playback;
            }

            if( 0 == string.Compare( Access.Setting( "/features/enable_ip_camera_sources" ), "true" ) )
            {
               yield return ComboAction.HttpCamera;
            }
         }
      }

      /// <summary>
      /// Whether or not this product supports Key and Fill sources
      /// </summary>
      public bool SupportsKeyFill
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_key_fill"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports Grab
      /// </summary>
      public bool SupportsGrab
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_grab"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports Color Balance
      /// </summary>
      public bool SupportsColorBalance
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_color_balance"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports Program Out Monitor
      /// </summary>
      public bool HasPgmReturn
      {
         get { return (0 == string.Compare(Access.Setting("/features/has_program_return"), "true")); }
      }

      /// <summary>
      /// Whether or not this product has external sources (Atages from NDI sources for example)
      /// </summary>
      public bool SupportsExternalSources
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_ext_sources"), "true")); }
      }

      /// <summary>
      /// Whether or not this product supports the secondary monitor
      /// </summary>
      public bool SupportSecondaryMonitor
      {
         get { return (0 == string.Compare(Access.Setting("/features/supports_secondary_monitor"), "true")); }
      }

      public bool SupportsFullFramePreview
      {
          get { return (0 == string.Compare(Access.Setting("/features/supports_full_frame_preview"), "true")); }
      }

      // Switcher specific definitions

      public bool SupportsVideoLatency
      {
          get { return (0 == string.Compare(Access.Setting("/features/supports_video_latency"), "true")); }
      }

      public bool SupportsAudioLatency
      {
          get { return (0 == string.Compare(Access.Setting("/features/supports_audio_latency"), "true")); }
      }

      public bool ShowVUOverlayOnly
      {
         get { return (0 == string.Compare(Access.Setting("/features/show_vu_overlay_only"), "true")); }
      }

      public bool ShowEulaRegistration
      {
         get { return (0 == string.Compare(Access.Setting("/features/show_eula_registration"), "true")); }
      }

      public bool IsProVersion
      {
         get { return (0 == string.Compare(Access.Setting("/features/isProVersion"), "true")); }
      }

      public bool WantsVideoPIP
      {
         get { return (0 == string.Compare(Access.Setting("/features/wantsVideoPIP"), "true")); }
      }

      public bool HasCheckerboardOverlay
      {
         get { return (0 == string.Compare(Access.Setting("/features/has_checkerboard_overlay"), "true")); }
      }

      public bool EnableKvmSupport
      {
         get { return (0 == string.Compare(Access.Setting("/features/enable_kvm_support"), "true")); }
      }

      /// <summary>
      /// Joins the configured version id and the build number with a dash: a version id "3.1" and
      /// build 42 give "3.1-42".
      /// </summary>
      public string VersionID
      {
         get { return Access.Setting("/product/version_id") + "-" + Framework.UI.Admin.BuildNumber.GetBuildNumber(); }
      }

      //
      // test case to determine whether or not
      // we have this many input controllers
      //
      public bool HasFourInputs
      {
         // True for four or more inputs, so a count of 8 also passes; it reads the field directly
         // and never calls `GetNumTotalIOChannels`.
         get { return (m_no_inputs >= 4); }
      }

      protected void CheckForKey()
      {
         // The key is first opened read-only just to test whether it exists; an existing key is
         // left untouched.
         try
         {
            // Opening the registry key
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistrationKey))
            {
               // If it does not exist, we will have to create
               if (rk == null)
               {
                  // The key is created under LocalMachine with the security object from
                  // ZennoNiaRegistrySecurity; any failure, such as missing rights or a null
                  // RegistrationKey, is swallowed and startup carries on without the key.
                  using (Microsoft.Win32.Registry.LocalMachine.CreateSubKey(RegistrationKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, Framework.UI.Admin.ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity())) { }
               }
            }
         }
         catch { }
      }

      //////////////////////////////
      //
      // CheckSingletonProcess
      //
      protected bool CheckSingletonProcess()
      {
         // The event name comes from the entry executable's file name without extension, so two
         // copies under different file names do not block each other.
         string app_name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);

         // use a named event object as semaphore to only allow one instance to run
         CreateEvent(IntPtr.Zero, true, false, app_name);

         // get the error state from the createevent call above
         if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
         {
            // if already exists return false to signify you are already running
            return false;
         }
         else
         {
            return true;
         }
      
      }

      //////////////////////////////
      //
      // HandleStartup
      //
      protected static void HandleStartup( bool isProVersion, FrameWork.Versions.Base.CLR.ProductCategory pCategory, FrameWork.Versions.Base.CLR.ProductType pType )
      {
         // Set Eula Flags
         List<EulaType> eula_flags = new List<EulaType>();

         if( (pType == FrameWork.Versions.Base.CLR.ProductType.TRICASTER_WEBCAST) ||
             (pType == FrameWork.Versions.Base.CLR.ProductType.TRICASTER_WEBCAST_OEM) ||
             (pType == FrameWork.Versions.Base.CLR.ProductType.SWING) ||
             (pType == FrameWork.Versions.Base.CLR.ProductType.TRICASTER_WEBCAST_SNK) )
         {
            eula_flags.Add( EulaType.TriCasterX );
         }
         else
         {
            eula_flags.Add( EulaType.Includes400OnlyCall );
         }

         if( pType == FrameWork.Versions.Base.CLR.ProductType.XBOX_SWITCHER )
         {
            eula_flags.Add( EulaType.ZennoNiaCameraPTZ );
         }

         // For a non-pro version the method returns after the first EULA in the list, so
         // registration, subscription and driver checks are all skipped. Declining that EULA only
         // sets `ms_AbortingStartup`.
         foreach( EulaType eula_type in eula_flags )
         {
            EULA eula = new EULA( eula_type );
            eula.SetMaskEnabled( false );

            // An already accepted EULA shows no dialog. `ShowDialog().Value` expects the dialog to
            // return a non-null result.
            if( !isProVersion )
            {
               if( !eula.IsEULAAccepted() )
               {
                  if( !eula.ShowDialog().Value )
                     ms_AbortingStartup = true;
               }

               return;
            }
         }

         // Starts false, so declining the registration dialog or an earlier EULA leaves the
         // startup marked to abort.
         bool hasValidCodeSet = false;
         RegistrationDialogModel regMdl = new RegistrationDialogModel( pCategory, false );

         // check to see if the app is already registered, then check the time limited code to determine if we should run using the enable timed server
         bool appIsRegistered = regMdl.RegistrationObject.IsRegistered() && ProductConfigRetriever.GetProductConfig( regMdl.RegistrationObject.ProductType() ) != null;
         // A registration only counts when a product configuration also exists for the registered
         // product type, not the `pType` argument.
         if( appIsRegistered )
         {
            ZennoNiaLrsError ret_err_code = ZennoNiaLrsError.NO_ERROR;
            string err_string = string.Empty;
            // Any exception from the subscription query or the messages is swallowed, and startup
            // goes on with whatever registration state is left.
            try
            {
               // When no serial number is stored, a fixed serial string is passed instead of an
               // empty one; the error code and text come back through the out parameters.
               int num_days_till_expire = ZennoNiaSubscriptionCheck.GetDaysLeft( string.IsNullOrEmpty( regMdl.RegistrationObject.SerialNumber() ) ? "DEADBEEF" : regMdl.RegistrationObject.SerialNumber(), regMdl.RegistrationObject.HardwareId(), out ret_err_code, out err_string );

               Utilities.FrameworkDebugOutput( string.Format( "1) ZennoNia registration -  error_code: {0}, error_string: {1}", ret_err_code.ToString(), err_string ) );

               // An invalid serial clears the stored registration. The re-check below then sees it
               // as unregistered, which forces the registration dialog.
               if( ret_err_code == ZennoNiaLrsError.INVALID_SERIAL )
               {
                  Utilities.FrameworkDebugOutput( "2) ZennoNia registration nuked" );
                  regMdl.RegistrationObject.NukeRegistration();
               }
               else if( ret_err_code == ZennoNiaLrsError.AUTHORIZATION_ERROR )
               {
                  Utilities.FrameworkDebugOutput( "3) ZennoNia registration timeout set to 0" );
                  // Set to zero so that not-logged-on isn't confused with introlayer sending back result of zero.
                  regMdl.RegistrationObject.SetRegistrationTimeout( 0 );
               }
               else
               {
                  Utilities.FrameworkDebugOutput( "4) ZennoNia registration not nuked" );
                  // The server's day count only replaces the stored limit when it is larger. For
                  // example, 30 days returned against 480 stored hours (20 days) sets 30, while 10
                  // days returned keeps the 20.
                  if( num_days_till_expire > 0 && num_days_till_expire > regMdl.RegistrationObject.TimeLimitedHoursLeft() / 24 )
                  {
                     regMdl.RegistrationObject.SetRegistrationTimeout( num_days_till_expire );
                  }

                  // show user message to renew
                  int numDaysReal = regMdl.RegistrationObject.TimeLimitedHoursLeft() / 24;

                  // The last 15 days are shown as already expired. With 40 days stored, the user
                  // is told 25 days are left; with 50 or more, no message appears.
                  if( numDaysReal <= 15 )
                  {
                     OpenMsgBox( "Please Renew", "Your subscription has run out. Please renew your subscription at https://store.example/" );
                  }
                  else if( numDaysReal <= 45 )
                  {
                     OpenMsgBox( "Please Renew", "Your subscription only has " + (numDaysReal - 15) + " days left. Please renew your subscription at https://store.example/" );
                  }
               }
            }
            catch( Exception ) { }
         }

         Utilities.FrameworkDebugOutput( "5) ZennoNia isRegistered == " + appIsRegistered );

         // re-check to make sure we are registered and that the product config shows up now
         appIsRegistered = regMdl.RegistrationObject.IsRegistered() && (ProductConfigRetriever.GetProductConfig( regMdl.RegistrationObject.ProductType() ) != null);

         Utilities.FrameworkDebugOutput( "6) ZennoNia isRegistered == " + appIsRegistered );

         // Taken from the registration object, while the configuration below is looked up by the
         // `pType` argument; both are static and shared with the instance getters.
         m_ProductType = regMdl.RegistrationObject.ProductType();
         m_ProductConfig = ProductConfigRetriever.GetProductConfig( pType );

         string platform = regMdl.RegistrationObject.ComputerPlatform();
         string hardwareType = regMdl.RegistrationObject.ZennoNiaHardwareType();

         bool configSet = m_ProductConfig != null;
         // A registered product with a configuration keeps this true unless the product type still
         // needs serial verification, which sends it through the dialog below.
         hasValidCodeSet = appIsRegistered;

         // if we don't have a valid code set, we must go through registration dialog no matter what
         if( (!appIsRegistered || !configSet || m_ProductType == FrameWork.Versions.Base.CLR.ProductType.SERIAL_NEEDS_VERIFICATION) )
         {
            // Despite its name, this is set when a EULA dialog is declined. From then on, later
            // EULA dialogs are skipped and the registration dialog is never opened.
            bool hasAcceptedEula = false;
            foreach( EulaType eula_type in eula_flags )
            {
               // if eula isn't accepted by then, we cannot register
               if( hasAcceptedEula == false )
               {
                  EULA eula = new EULA( eula_type );
                  eula.SetMaskEnabled( false );
                  if( !eula.ShowDialog().Value )
                  {
                     hasAcceptedEula = true;
                  }
               }
            }

            // The registration dialog opens only when every EULA was agreed, and its result
            // decides whether startup may continue.
            hasValidCodeSet = ((hasAcceptedEula == false) && (Framework.UI.DialogModel.OpenDialog( regMdl, null ) as RegistrationDialogModel).DialogResult.Value);

            // if we have revalidated, we need to override the product that is nuked
            m_ProductType = regMdl.RegistrationObject.ProductType();
         }
         else
         {
            // For an already registered product, only EULAs not yet accepted are shown. The first
            // refusal stops the rest and marks startup to abort.
            bool abortApp = false;
            foreach( EulaType eula_type in eula_flags )
            {
               EULA eula = new EULA( eula_type );
               if( eula.IsEULAAccepted() == false && abortApp == false )
               {
                  eula.SetMaskEnabled( false );
                  if( eula.ShowDialog().Value == false )
                  {
                     abortApp = true;
                  }
               }
            }

            if( abortApp )
            {
               ms_AbortingStartup = true;
            }
         }

         // if the user did not register, we should quit
         if( !hasValidCodeSet )
         {
            // Setting this flag is how every check here reports failure. The method itself never
            // throws or exits the application, so callers must test `ms_AbortingStartup`.
            ms_AbortingStartup = true;
         }
         else if( pCategory == FrameWork.Versions.Base.CLR.ProductCategory.Webcast ) // if the product is a webcast product, then we need to send user info to wowza once the app is registered
         {
            // The user-info dialog opens when either of the two destinations has not yet received
            // the data, and it sends to both.
            if( !UserInfoDialogModel.HasUserInfoBeenSentToWowza() || !UserInfoDialogModel.HasUserInfoBeenSentToZennoNia() )
            {
               UserInfoDialogModel.OpenDialogAndSendUserInfo( regMdl.RegistrationObject.SerialNumber(), regMdl.RegistrationObject.HardwareId(), UserInfoDestination.Both );
            }
         }

         // The two product types tested here return before the video driver check, so only the
         // other products can be aborted by it.
         if(pType == FrameWork.Versions.Base.CLR.ProductType.SWING || pType == FrameWork.Versions.Base.CLR.ProductType.XBOX_SWITCHER)
         {
            return;
         }

         // The driver check's pass or fail result is the only thing used; a failure marks startup
         // to abort.
         if (false == new VideoDriverCheck(
            154835,
            20171201,
            135900,
            20170101
            ).CheckDrivers(true, true)) { ms_AbortingStartup = true;}        
      }

      /// <summary>
      /// Static so the static `HandleStartup` can use it; the message comes first and the caption
      /// second, matching `MessageBox.Show`.
      /// </summary>
      protected static void OpenMsgBox(string title, string message)
      {
         MessageBox.Show( message, title );
      }

      #region DllImports

      /// <summary>
      /// Win32 `CreateEvent`; `SetLastError` lets `Marshal.GetLastWin32Error` see the
      /// already-exists code in `CheckSingletonProcess`.
      /// </summary>
      [DllImport( "kernel32.dll", SetLastError = true )]
      protected static extern IntPtr CreateEvent( IntPtr lpSecurityAttributes, bool isManualReset, bool initialState, string name );
      #endregion

      /////////////////////////////////////////////
      //
      //
      //
      protected void InitTimecodeController()
      {
         // Created only once, so repeated calls keep the first controller and its response
         // endpoint.
         if(m_timecodeController == null)
         {
            m_timecodeController = new TimecodeController("UI|ds_input:response");
         }
      }

      protected void InitPlaybackControllers()
      {
         // Only replaces a null list; an existing list is appended to, so a second call adds a
         // duplicate controller for every input.
         if(m_PlaybackControllerList == null)
         {
            m_PlaybackControllerList = new List<Components.UI.Ext.PlaybackController>();
         }

         // One controller per input index. `m_PlaybackSettings` must be set, and its `Players`
         // must hold at least `m_no_inputs` entries or the indexer throws.
         for( int i = 0; i < m_no_inputs; i++ )
         {
            m_PlaybackControllerList.Add( new PlaybackController( i, m_PlaybackSettings.Players[i] ) );
         }
      }

      protected void InitConfigFiles()
      {
         // Shortcuts load only when both the file name and the server name are set. Only the first
         // directory of the configured type is used, and the file's existence is not checked here.
         if(!string.IsNullOrEmpty(Controllers.Launcher.ShortcutFileName) && 
            !string.IsNullOrEmpty(Controllers.Launcher.ShortcutServerName))
         {
            //Get Shortcut Keys File
            string ini_path_avalon = DirectoryProperties.GetFirstDirectory(Controllers.Launcher.ShortcutDirectoryType);
            if(!string.IsNullOrEmpty(ini_path_avalon))
            {
               ini_path_avalon = System.IO.Path.Combine(ini_path_avalon, Controllers.Launcher.ShortcutFileName);
               Components.UI.Shortcuts.Shortcuts.GetShortcuts().InitShortcuts(Controllers.Launcher.ShortcutServerName, Controllers.Launcher.ShortcutOutputCommand, ini_path_avalon);
            }
         }

         if(!string.IsNullOrEmpty(Controllers.Launcher.ExtensionsConfigFile))
         {
            // Directories are searched in order, and the first one that holds the extensions file
            // wins; the `break` keeps later copies from being parsed as well.
            foreach(string directory in DirectoryProperties.GetDirectories(Controllers.Launcher.ExtensionsConfigDirectoryType))
            {
               if(!string.IsNullOrEmpty(directory))
               {
                  string extensionFile = System.IO.Path.Combine(directory, Controllers.Launcher.ExtensionsConfigFile);
                  if(File.Exists(extensionFile))
                  {
                     ExtensionHandler.GetExtensionHandler().ParseExtensionsXML(extensionFile);
                     break;
                  }
               }
            }
         }

         // File Browser Data
         if(!string.IsNullOrEmpty(Controllers.Launcher.FileBrowserConfigFile))
         {
            // Unlike the extensions search, only the first directory is tried, and the path goes
            // to the parser without an existence check.
            string config_dir = DirectoryProperties.GetFirstDirectory(Controllers.Launcher.FileBowserConfigDirectoryType);
            if(!string.IsNullOrEmpty(config_dir))
            {
               string dir_path = System.IO.Path.Combine(config_dir, Controllers.Launcher.FileBrowserConfigFile);
               FileBrowserHandler.GetFileBrowserHandler().ParseExtensionsXML(dir_path);
            }
         }

         if( !string.IsNullOrEmpty( Controllers.Launcher.NetInputOffsetStr ) )
         {
            // `int.Parse` throws on text that is not an integer, for example "2a", and the
            // exception leaves this method. "3" sets the offset to 3.
            m_no_NetInputOffsetIndex = int.Parse( Controllers.Launcher.NetInputOffsetStr );
         }

         if( !string.IsNullOrEmpty( Controllers.Launcher.NetInMediaOffsetStr ) )
         {
            m_no_NetInputMediaOffsetIndex = int.Parse( Controllers.Launcher.NetInMediaOffsetStr );
         }
      }      

      /// <summary>
      /// Counts assigned by derived classes; the properties above return them unchanged.
      /// </summary>
      protected int m_no_inputs;
      protected int m_no_outputs;
      protected int m_no_switcher_inputs;
      protected int m_no_channels;
      protected int m_no_overlay_inputs;
      protected int m_no_NetInputOffsetIndex;
      protected int m_no_NetInputMediaOffsetIndex;

      /// <summary>
      /// Win32 code that `CreateEvent` leaves when a same-named object exists.
      /// </summary>
      protected const int ERROR_ALREADY_EXISTS = 183;

      protected string svr_name_input_command = string.Empty;
      /// <summary>
      /// The `%s` placeholder is left in the connection string for a caller to substitute.
      /// </summary>
      protected const string m_ConnectionInServer = "UI|hd_input|%s:response";
      protected const string m_ConnectionOutSever = "hd_input:command";

      protected IsoProductType m_IsoProductType = IsoProductType.Unknown;
      /// <summary>
      /// Static, like the product and configuration fields below, so they outlive any one instance
      /// and can be written by the static `HandleStartup`.
      /// </summary>
      protected static string m_StartupParams = string.Empty;

      /// <summary>
      /// Starts as needing verification, so until `HandleStartup` writes it, the product is treated
      /// as unverified.
      /// </summary>
      protected static FrameWork.Versions.Base.CLR.ProductType m_ProductType = FrameWork.Versions.Base.CLR.ProductType.SERIAL_NEEDS_VERIFICATION;
      /// <summary>
      /// Only ever set to true here; nothing shown clears it, so once any startup check fails it
      /// stays set.
      /// </summary>
      protected static bool ms_AbortingStartup = false;

      protected RemoteCaptureWindow m_ParentWindow;

      protected Components.UI.Ext.Controllers m_Controllers;
      protected Components.UI.Ext.TimecodeController m_timecodeController;
      protected Window m_window;

      protected Components.UI.Ext.ExternalInputSourceController m_ExternalInputAudioTimecodeController; // input audio mix of external audio source

      protected Components.UI.VideoControls.TeeConfig m_TeeConfig = null;

      /// <summary>
      /// Looked up in `HandleStartup` by the `pType` argument; a null value there forces the
      /// registration dialog.
      /// </summary>
      protected static ProductConfig m_ProductConfig = null;
      protected static Framework.UI.Video.Launcher.Configuration m_LauncherConfiguration = null;
      protected static Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings m_SwitcherDisplaySettings = null;
      protected static Framework.UI.Video.Network.Output.Configuration m_NetworkOutputConfiguration = null;
      protected static Framework.UI.Video.Network.Output.Record m_RecordConfiguration = null;
      protected static Framework.UI.Video.AudioMixer.VuMeters m_VUMeterSettings = null;
      protected static Framework.UI.Video.AudioControl.Configuration m_AudioControlConfiguration = null;
      protected static Framework.UI.Video.CombineVideo.Configuration m_CombineVideoConfiguration = null;
      protected static Framework.UI.Video.CombInputSettings m_SwitcherInputSettings = null;
      protected static Framework.UI.Video.AutoColor.Configuration m_AutoColorSettings = null;
      protected static Framework.UI.Video.Switcher.InputPriority.InputPriority m_SwitcherInputPriority = null;
      protected static Framework.UI.Video.Network.SnapshotSettings m_NetworkSnapshotSettings = null;
      protected static Framework.UI.Video.Playback.Configuration m_PlaybackSettings = null;
      protected static Framework.UI.Video.External.InputSettings m_ExtInputSettings = null;
      protected static Framework.UI.Video.External.OutputSettings m_ExtOutputSettings = null;
      protected static Framework.UI.Video.Network.Input.Record m_NetworkInputRecordFeedback = null;

      protected List<OverlayConfigViewModel> m_OverlayConfigViewModels;
      protected List<NDIRecorder> m_NDIRecorderList;

      /// <summary>
      /// Initialised here, unlike most lists, so `InitPlaybackControllers` can append without its
      /// own null check being hit.
      /// </summary>
      protected List<Components.UI.Ext.PlaybackController> m_PlaybackControllerList = new List<Components.UI.Ext.PlaybackController>();

      // external sources
      protected List<ExternalInputSourceController> m_ExtInputVideoSourceControllerList;
      protected List<ExternalInputSourceController> m_ExtInputAudioSourceControllerList;
      protected List<ExternalOutputSourceController> m_ExtOutputVideoSourceControllerList;
      protected List<ExternalOutputSourceController> m_ExtOutputAudioSourceControllerList;

      // alpha matte routing
      protected List<AlphaMatteSourceInput> m_AlphaMatteSourceInputList;
      protected const int NUM_ALPHA_SOURCES = 4;

      // input and output preview windows
      protected List<PreviewWindow> m_InputPreviewWindows = new List<PreviewWindow>();

      //
      // grab display file list and path
      protected List<string> m_GrabPathList;
      protected List<string> m_RecordPathList;
      protected List<string> m_GrabFileNameList;
      protected List<string> m_RecordFileNameList;

      protected ExternalOutputPhoneController m_ExternalOutputPhoneController;

      protected List<NDIRouting> m_NDIRoutingList;
   }
}
