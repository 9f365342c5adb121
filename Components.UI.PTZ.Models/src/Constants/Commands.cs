using System;

namespace Components.UI.PTZ.Constants
{
    /// <summary>
    /// Shortcut names of the camera commands, after the camera's "ptz_&lt;column&gt;_" prefix.
    /// </summary>
    public static class Commands
    {
        /// <summary>The one shortcut of the whole PTZ set (no camera prefix).</summary>
        public const String FollowPreview = "ptz_follow_preview";
        public const String SetEnabled = "set_enabled";
        public const String SetProtocol = "set_protocol";
        public const String SetInput = "set_input";
        public const String SetSerialPort = "set_serial_port";
        public const String SetSerialBaudrate = "set_serial_baudrate";
        public const String SetChainIndex = "set_chain_index";
        public const String SetIPAddress = "set_ip_address";
        public const String SetIPPort = "set_ip_port";
        public const String SetFlipped = "set_flipped";
        public const String SetPanValue = "set_pan_value";
        public const String SetTiltValue = "set_tilt_value";
        public const String SetZoomValue = "set_zoom_value";
        public const String SetPanSpeed = "set_pan_speed";
        public const String SetTiltSpeed = "set_tilt_speed";
        public const String SetZoomSpeed = "set_zoom_speed";
        public const String SetPanTiltZoomFocusSpeed = "set_pan_tilt_zoom_focus_speed";
        public const String SetResetSpeeds = "reset_speeds";
        public const String SetPresetSpeed = "set_preset_speed";
        public const String SelectPreset = "select_preset";
        public const String SavePreset = "save_preset";
        public const String CycleThroughPresetByIndex = "cycle_through_preset_by_index";
        public const String CallCallingPreset = "call_calling_preset";
        public const String SetAutoFocus = "set_auto_focus";
        public const String ToggleAutoFocus = "toggle_auto_focus";
        public const String SetFocusValue = "set_focus_value";
        public const String SetFocusDelta = "set_focus_delta";
        public const String SetFocusValueDelta = "set_focus_value_delta";
        public const String SetAutoIris = "set_auto_iris";
        public const String SetIrisValue = "set_iris_value";
        public const String SetIrisValueDelta = "set_iris_value_delta";
        public const String SetWhiteBalance = "set_white_balance";
        public const String ShowOSD = "show_osd";
        public const String MoveOSDCursor = "osd_cursor_move";
        public const String OSDCursorSelect = "osd_cursor_select";
    }
}
