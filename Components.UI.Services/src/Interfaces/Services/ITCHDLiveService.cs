/*
 * Declares host operations: attaching previews to OpenGL, reacting to monitor size changes, and
 * showing config and PTZ preset panels. It also exposes the replay DDR indexes, the clip boost,
 * the auto play setting and the timecode server.
 */
using System;
using System.Windows;

namespace Components.UI.Services.Interfaces.Services
{
    public interface ITCHDLiveService
    {
        void AttachPreviewToOpenGL(object preview);
        void RemovePreviewFromOpenGL(object preview);
        void ProcessMonitorsSizeChange();
        event EventHandler ConfigProcessed;
        int[] DDRIndeciesForReplay { get; }
        void ShowConfigPanel(FrameworkElement target, object data, object column = null);
        void ShowPTZPresets(object column, bool auto_close = true);
        double BoostNonNativeClipsDb { get; }
        bool IsAutoPlayEnabledForMEs { get; }
        ITimecodeServer TimecodeServer { get; }
    }
}
