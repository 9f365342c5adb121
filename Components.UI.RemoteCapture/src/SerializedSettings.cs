/*
 * Holds per-session settings: the constructor loads monitor workspaces, record folder and share
 * flag from session attributes over defaults of 0, 0 and true, and Save writes them back.
 * GrabFolder is neither loaded nor saved here.
 */
using Google.ProtocolBuffers;
using FrameWork.Data.Switcher;
using Components.UI.Config;
using System;
using System.Windows;

namespace Components.UI.RemoteCapture
{
  public class SerializedSettings
  {
    public int PrimaryMonitorWorkspace { get; set; }
    public int SecondaryMonitorWorkspace { get; set; }
    public string GrabFolder { get; set; }
    public string RecordFolder { get; set; }
    public bool CanShareRecFolders { get; set; }

    /// <summary>
    /// Convert.ToInt32 and Boolean.Parse throw on malformed text, so a bad stored value makes
    /// construction fail.
    /// </summary>
    public SerializedSettings(int num_inputs)
    { 
      PrimaryMonitorWorkspace = SecondaryMonitorWorkspace = 0;
      CanShareRecFolders = true;

      string value = SessionHandler.GetSessionHandler().GetAttribute("Layout", "Monitor_1");
      if (!String.IsNullOrEmpty(value))
      {
        PrimaryMonitorWorkspace = Convert.ToInt32(value);
      }

      value = SessionHandler.GetSessionHandler().GetAttribute("Layout", "Monitor_2");
      if (!String.IsNullOrEmpty(value))
      {
        SecondaryMonitorWorkspace = Convert.ToInt32(value);
      }

      value = SessionHandler.GetSessionHandler().GetAttribute("RecordFolderPath");
      if (!String.IsNullOrEmpty(value))
      {
        RecordFolder = value;
      }

      value = SessionHandler.GetSessionHandler().GetAttribute("CanShareRecFolders");
      if (!String.IsNullOrEmpty(value))
      {
        CanShareRecFolders = Boolean.Parse(value);
      }
    }

    /// <summary>
    /// Each attribute is saved immediately. bool.ToString gives "True" or "False", which
    /// Boolean.Parse reads back in the constructor.
    /// </summary>
    public void Save()
    {
      SessionHandler.GetSessionHandler().SetAttribute("Layout", PrimaryMonitorWorkspace.ToString(), "Monitor_1", saveSession: true);
      SessionHandler.GetSessionHandler().SetAttribute("Layout", SecondaryMonitorWorkspace.ToString(), "Monitor_2", saveSession: true);
      SessionHandler.GetSessionHandler().SetAttribute("RecordFolderPath", RecordFolder,  saveSession: true);
      SessionHandler.GetSessionHandler().SetAttribute("CanShareRecFolders", CanShareRecFolders.ToString(), saveSession: true);
    }
  }
}
