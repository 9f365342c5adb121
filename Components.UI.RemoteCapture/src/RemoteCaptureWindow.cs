/*
 * A viewer window that keeps per-switcher-input display reference counts in a shared switcher
 * state, reads and writes a KVM mode and group in the local-machine registry, and shares or
 * unshares local recording folders on the network. Recording and hardware-input changes each flip
 * a per-input flag, and only on a real change do they raise or lower that input's DisplayRefCount,
 * repeating the edit until the state sync reports success. m_NetworkSharePaths caches local paths
 * known to be shared; it is filled from the machine's share list and updated as folders are shared
 * or unshared. Setting ShareLocalRecorderFolders applies sharing to the record folder of each
 * external input.
 */
using FrameWork.Communication4.CLR;
using Framework.UI;
using Google.ProtocolBuffers;
using Framework.UI.Admin;
using Components.UI.Config;
using Components.UI.FileBrowsers;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.VideoControls.API;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using FrameWork.Data.Switcher;

namespace Components.UI.RemoteCapture
{
  public class RemoteCaptureWindow : NDIViewerWindow, IDisposable
  {
    protected const string VIDEO_MODE_REGISTRY_PATH = @"Software\ZennoNia\Version";

    /// <summary>
    /// Raw values kept in the registry "Enable" value; InitKvm casts the stored integer straight to
    /// this type, so a number outside these members is kept as an unnamed value.
    /// </summary>
    protected enum KvmMode : uint
    {
        Off          = 0x20434DC9,
        MonitorOnly  = 0x27452CB9,
        FullControl  = 0xA15084EE,
    }

    /// <summary>
    /// Copy of the app's EnableKvmSupport taken in InitKvm; SyncKvmMode uses it to choose between
    /// writing the mode number as is or shifted.
    /// </summary>
    protected bool _kvmReg;
    protected KvmMode _kvmMode = KvmMode.Off;
    protected const string KVM_REGISTRY_PATH = @"SOFTWARE\ZennoNia\KVM";

    /// <summary>
    /// Returns the live list, not a copy, so callers that change it change the window's own list.
    /// </summary>
    public List<string> RecordPath 
    { 
      get 
      {
        return m_RecordPaths;
      }
    }

    /// <summary>
    /// Any non-zero count reports true, including a negative one.
    /// </summary>
    public bool IsAnySourceRecording
    {
      get
      {
        return m_num_sources_recording != 0;
      }
    }

    public string SessionTag
    {
      get; set;
    }

    public string SessionName
    {
      get; set;
    }

    public event EventHandler OnWindowInitializedEvent;

    public ShortcutManager ShortcutManager 
    { 
      get
      {
        return m_shortcutManager;
      }
    }

    /// <summary>
    /// The event is raised only when the value actually changes, in either direction, so setting
    /// the same value twice fires it once.
    /// </summary>
    public bool IsWindowInitialized
    {
      get
      {
        return m_IsWindowInitialized;
      }
      set
      {
        if (m_IsWindowInitialized == value)
        {
          return;
        }

        m_IsWindowInitialized = value;

        if (OnWindowInitializedEvent != null)
          OnWindowInitializedEvent(this, EventArgs.Empty);
      }
    }

    protected int m_num_sources_recording;
    protected ShortcutManager m_shortcutManager;
    protected bool m_IsWindowInitialized;
    protected bool m_ShareLocalRecorderFolders;

    protected List<string> m_RecordPaths = new List<string>();
    /// <summary>
    /// Local paths believed to be shared; checked before sharing so the same folder is not shared
    /// twice.
    /// </summary>
    private List<string> m_NetworkSharePaths = new List<string>();
    /// <summary>
    /// Last recording state seen per switcher input, so repeated calls with the same state change
    /// the ref count only once.
    /// </summary>
    private List<bool> m_RecordQualities = new List<bool>();
    private List<bool> m_HWInputQualities = new List<bool>();
    /// <summary>
    /// Shared switcher state holding DisplayRefCount per input; both Adjust methods write into the
    /// same count.
    /// </summary>
    private StateDataNonblocking<FrameWork.Data.Switcher.input_priority.Builder> m_switcher_input_qualities;

    /// <summary>
    /// Acts only on a change: it notifies bindings, then shares or unshares every local record
    /// folder.
    /// </summary>
    public bool ShareLocalRecorderFolders
    { 
      get 
      {
        return m_ShareLocalRecorderFolders;
      }
      set 
      {
        if (m_ShareLocalRecorderFolders != value)
        {
          m_ShareLocalRecorderFolders = value;
          NotifyPropertyChanged("ShareLocalRecorderFolders");

          SetNetShareOnLocalRecordFolders(value);
        }
      }
    }

    public RemoteCaptureWindow():base()
    {
      m_switcher_input_qualities = new StateDataNonblocking<FrameWork.Data.Switcher.input_priority.Builder>("Switcher.input_priority", global::FrameWork.Data.Switcher.input_priority.CreateBuilder());
    }

    /// <summary>
    /// Ignored when the NDI recorder is in use. The flag list is padded with false so the index is
    /// valid; for example, switcher_in 3 on an empty list adds four entries. Starting recording
    /// adds one to the count and stopping takes one away, and a repeated state returns early.
    /// </summary>
    public void AdjustQualityForRecordingState(int switcher_in, bool recording)
    {
      if (m_App.UsingNDIRecorder)
        return;

      while (m_RecordQualities.Count <= switcher_in)
        m_RecordQualities.Add(false);

      if (m_RecordQualities[switcher_in] == recording)
        return;
      m_RecordQualities[switcher_in] = recording;

      // Pads the inputs, copies the input to a builder, adjusts its count and writes it back, then
      // repeats the whole edit from fresh data while ChangedAndSync returns false.
      do
      {
        while (m_switcher_input_qualities.GetData().InputsCount <= switcher_in)
          m_switcher_input_qualities.GetData().AddInputs(new global::FrameWork.Data.Switcher.input_priority.Types.input_type.Builder());

        // Make copies and deal with the refCounts
        var input = m_switcher_input_qualities.GetData().GetInputs(switcher_in).ToBuilder();

        if (recording)
          input.DisplayRefCount++;
        else
          input.DisplayRefCount--;

        m_switcher_input_qualities.GetData().SetInputs(switcher_in, input);
      }
      while (!m_switcher_input_qualities.ChangedAndSync());
    }

    /// <summary>
    /// Same pattern as the recording method, but not skipped for the NDI recorder; since both share
    /// DisplayRefCount, an input that is both recording and a hardware input is counted twice.
    /// </summary>
    public void AdjustQualityForHardwareInputs(int switcher_in, bool isHWInput)
    {
      while (m_HWInputQualities.Count <= switcher_in)
        m_HWInputQualities.Add(false);

      if (m_HWInputQualities[switcher_in] == isHWInput)
        return;
      m_HWInputQualities[switcher_in] = isHWInput;

      do
      {
        while (m_switcher_input_qualities.GetData().InputsCount <= switcher_in)
          m_switcher_input_qualities.GetData().AddInputs(new global::FrameWork.Data.Switcher.input_priority.Types.input_type.Builder());

        // Make copies and deal with the refCounts
        var input = m_switcher_input_qualities.GetData().GetInputs(switcher_in).ToBuilder();

        if (isHWInput)
          input.DisplayRefCount++;
        else
          input.DisplayRefCount--;

        m_switcher_input_qualities.GetData().SetInputs(switcher_in, input);
      }
      while (!m_switcher_input_qualities.ChangedAndSync());
    }


    /// <summary>
    /// Takes the app's KVM support flag, then reads the stored mode; any exception while reading
    /// resets the mode to Off.
    /// </summary>
    protected void InitKvm()
    {
        _kvmReg = m_App.EnableKvmSupport;
        try
        {
            var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KVM_REGISTRY_PATH);
            if (key != null)
            {
                // A DWORD comes back as int; a missing value or another kind gives null and leaves
                // the current mode unchanged.
                var val = key.GetValue("Enable") as int?;
                if (val.HasValue)
                {
                    _kvmMode = (KvmMode)val.Value;
                }
            }
        }
        catch
        {
            _kvmMode = KvmMode.Off;
        }
    }

    /// <summary>
    /// Tries to create the key with the given security; if that throws, it opens the existing key
    /// for writing; if both fail, nothing is written.
    /// </summary>
    protected void SyncKvmMode()
    {
        Microsoft.Win32.RegistryKey key = null;
        try
        {
            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(KVM_REGISTRY_PATH, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity());
        }
        catch
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KVM_REGISTRY_PATH, true);
            }
            catch
            {
                key = null;
            }
        }
        if (key != null)
        {
            // With support on, the mode number is written as is; otherwise it is shifted right
            // three bits. Casting a member above int.MaxValue to int gives a negative number, and
            // >> on int keeps the sign bit, so the shifted value stays negative.
            key.SetValue("Enable", _kvmReg ? (int)_kvmMode : (int)_kvmMode >> 3, Microsoft.Win32.RegistryValueKind.DWord);
        }
    }

    /// <summary>
    /// Pre-fills the security dialog with the stored Group and writes it back only when the dialog
    /// returns true; on cancel the registry is left untouched.
    /// </summary>
    protected void SetKvmRegistrySecurity()
    {
    	string group = string.Empty;

        try
        {
            var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KVM_REGISTRY_PATH);
            if (key != null)
            {
                // A missing or non-string value gives null here, and that null is passed to the
                // dialog.
                group = key.GetValue("Group") as string;
            }
        }
        catch
        {
        }

        var dialog = new NdiSecurityDialog();
        dialog.Owner = this;
        dialog.Group = group;
        dialog.ShowDialog();

        {
            if (dialog.DialogResult == true)
        	{
               // A null group from the dialog becomes an empty string so SetValue always receives
               // a string.
               group = dialog.Group ?? string.Empty;

               Microsoft.Win32.RegistryKey key = null;            
               try
               {
                    key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(KVM_REGISTRY_PATH, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity());
                }
                catch
                {
                    try
                    {
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KVM_REGISTRY_PATH, true);
                    }
                    catch
                    {
                        key = null;
                    }
                }
                if (key != null)
                {
                    key.SetValue("Group", group, Microsoft.Win32.RegistryValueKind.String);
                }
            }
        }
    }

    #region IDisposable Support
        private bool _Disposed = false;
        
        public void Dispose() 
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing) 
        {
            // The flag makes repeated calls no-ops; only the managed path releases the state
            // object and clears the field.
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (m_switcher_input_qualities != null)
                    {
                        m_switcher_input_qualities.Dispose();
                        m_switcher_input_qualities = null;
                    }
                }

                _Disposed = true;
            }
        }
    #endregion

    /// <summary>
    /// Skips UNC paths. The parent folder is unshared only if no configured recorder has a path in
    /// the same folder; for example, "D:\Rec\Cam1\clip.mov" has parent "D:\Rec\Cam1" and share name
    /// "Cam1". Any exception is swallowed.
    /// </summary>
    protected void UnShareRecordFolder(string recordPath)
    {
      try
      {
        if (WNetConnectionMethods.IsUNCPath(recordPath))
          return;

        bool unshare = true;
        if (m_App.UsingNDIRecorder)
        {
          // Check NDIRecorderList
          for (int i = 0; i < m_App.NDIRecorderList.Count; i++)
          {
            var ndiRecorder = m_App.NDIRecorderList[i].NDIRecordModel;
            if (ndiRecorder != null && System.IO.Path.GetDirectoryName(recordPath) == System.IO.Path.GetDirectoryName(ndiRecorder.RecordPath))
            {
              unshare = false;
              break;
            }
          }
        }
        else
        {
          // Check RecordConfiguration
          for (int i = 0; i < m_App.RecordConfiguration.Recorders.Count; i++)
          {
            if (System.IO.Path.GetDirectoryName(recordPath) == System.IO.Path.GetDirectoryName(m_App.RecordConfiguration.Recorders[i].Path))
            {
              unshare = false;
              break;
            }
          }
        }

        if (unshare)
        {
          string parent = System.IO.Path.GetDirectoryName(recordPath);
          // A path at the root of a drive has no parent, so nothing is unshared.
          if (string.IsNullOrEmpty(parent))
			      return;
          string tail = System.IO.Path.GetFileName(parent);
          if (!string.IsNullOrEmpty(tail))
          {
            UiUtils.UnshareSharePath(tail);
            if (m_NetworkSharePaths.Contains(parent))
              m_NetworkSharePaths.Remove(parent);
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Unlike the unshare method, recordPath is treated as the folder itself. Existing shares are
    /// enumerated and cached, and the search stops when one matches recordPath, ignoring case.
    /// Otherwise "D:\Rec\Cam1" is shared as "D:\Rec\Cam1\" under the name "Cam1". Exceptions are
    /// swallowed.
    /// </summary>
    protected void ShareRecordFolder(string recordPath)
    {
      try
      {
        if (WNetConnectionMethods.IsUNCPath(recordPath))
          return;

        bool sharePath = true;

        var enumerator = WNetConnectionMethods.EnumerateNetworkShares(NetworkUtilities.GetComputerName());
        foreach (WNetConnectionMethods.SHARE_INFO_2 share in enumerator)
        {
          // Entries whose name contains this text are ignored for both caching and matching.
          if (!share.shi2_netname.Contains("ERROR"))
          {

            if (!m_NetworkSharePaths.Contains(share.shi2_path))
              m_NetworkSharePaths.Add(share.shi2_path);

            if (string.Compare(share.shi2_path, recordPath, StringComparison.OrdinalIgnoreCase) == 0)
            {
              sharePath = false;
              break;
            }
          }
        }

        if (sharePath)
        {
          DirectoryInfo currentDirInfo = new DirectoryInfo(recordPath);
          string tail = new DirectoryInfo(recordPath).Name; /* Final directory name only*/
          if (!string.IsNullOrEmpty(tail))
          {
            // A drive root has no parent and is never shared.
            if (currentDirInfo.Parent != null)
            {
		          UiUtils.SharePath(recordPath + @"\", tail);
              if (!m_NetworkSharePaths.Contains(recordPath))
                m_NetworkSharePaths.Add(recordPath);
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Runs on the thread pool and appends each share path without checking for duplicates. It then
    /// applies the saved sharing flag through the property, which acts only if that flag differs
    /// from the current value.
    /// </summary>
    protected void PopulateNetworkSharePaths()
    {
      Task.Run(() =>
      { 
        var enumerator = WNetConnectionMethods.EnumerateNetworkShares(NetworkUtilities.GetComputerName());
        foreach (WNetConnectionMethods.SHARE_INFO_2 share in enumerator)
        {
          if (!share.shi2_netname.Contains("ERROR"))
            m_NetworkSharePaths.Add(share.shi2_path);
        }

        //support restoration in config
        ShareLocalRecorderFolders = m_SerializedSettings.CanShareRecFolders;
	    });
    }

    /// <summary>
    /// For each external input, the record path is taken from RecordConfiguration or
    /// NDIRecorderList at the same index. Its parent folder is shared under its last segment,
    /// skipping folders already cached, while unsharing is always requested. An exception stops the
    /// loop for the remaining inputs.
    /// </summary>
    protected void SetNetShareOnLocalRecordFolders(bool share)
    {
      try
      {
        for (int index = 0; index < m_ExternalInputViewModels.Count; index++)
        {
          string recordPath = string.Empty;
          if (!m_App.UsingNDIRecorder)
            recordPath = m_App.RecordConfiguration != null ? m_App.RecordConfiguration.Recorders[index].Path : "";
          else
            recordPath = m_App.NDIRecorderList != null ? m_App.NDIRecorderList[index].NDIRecordModel.RecordPath : "";

          if (!string.IsNullOrEmpty(recordPath) && !WNetConnectionMethods.IsUNCPath(recordPath))
          {
            string recordFolder = System.IO.Path.GetDirectoryName(recordPath);
            if (!string.IsNullOrEmpty(recordFolder))
            {
              string shareName = System.IO.Path.GetFileName(recordFolder);

              if (!string.IsNullOrEmpty(shareName))
              {
                if (share)
                {
                  if (!m_NetworkSharePaths.Contains(recordFolder))
                  {
                    UiUtils.SharePath(recordFolder + @"\", shareName);
                    m_NetworkSharePaths.Add(recordFolder);
                  }
                }
                else
                {
                  UiUtils.UnshareSharePath(shareName);
                  if (m_NetworkSharePaths.Contains(recordFolder))
                    m_NetworkSharePaths.Remove(recordFolder);
                }
              }
            }
          }
        }
      }
      catch {}
    }
  }
}
