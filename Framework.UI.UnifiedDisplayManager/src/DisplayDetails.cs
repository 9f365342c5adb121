/*
 * Reads the active display configuration from the Windows display-config API into two static
 * lists, paths and modes, and answers per-display questions from them. A Display is tied to its
 * path by comparing its device name with each path's GDI source name. A path leads to its source
 * mode through ModeInfoIdx, so both lists must come from the same query. DPI scaling is read and
 * written per source as steps relative to the recommended scale, translated to and from
 * percentages through the DPI table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using Framework.UI.UnifiedDisplayManager.Enums;
using Framework.UI.UnifiedDisplayManager.Structures;

namespace Framework.UI.UnifiedDisplayManager
{
    static class DisplayDetails
    {
        /// <summary>
        /// Set only by the static constructor: true when the first query of paths and modes failed.
        /// Refresh never changes it.
        /// </summary>
        public static bool Faulted { get; private set; }
        private const int ERROR_SUCCESS = 0;       
        /// <summary>
        /// Active paths in the order the API returned them; each path's SourceInfo.ModeInfoIdx
        /// indexes _modes, so the two lists are always replaced together.
        /// </summary>
        static List<DISPLAYCONFIG_PATH_INFO> _paths;
        static List<DISPLAYCONFIG_MODE_INFO> _modes;
        static DisplayDetails()
        {
            _paths = new List<DISPLAYCONFIG_PATH_INFO>();
            _modes = new List<DISPLAYCONFIG_MODE_INFO>();
            Faulted = !getPathsAndModes(ref _paths, ref _modes);
        }
        public static void Refresh()
        {            
            // Copies are taken because getPathsAndModes clears _paths and _modes before it
            // queries, so a failed query would otherwise leave both lists empty.
            List<DISPLAYCONFIG_PATH_INFO> temp_paths = _paths.ToList(); ;
            List<DISPLAYCONFIG_MODE_INFO> temp_modes = _modes.ToList(); ;
            if (!getPathsAndModes(ref _paths, ref _modes))
            {                
                _paths = temp_paths;
                _modes = temp_modes;
            }
        }
        static DISPLAYCONFIG_PATH_INFO GetPath(Display disp)
        {
            // Asks the API for the GDI source name of each path in turn until one equals the
            // display's device name; First throws InvalidOperationException when no active path
            // matches.
            return _paths.First(x => disp.DeviceName == getGDIDeviceNameFromSource(x.SourceInfo.AID, x.SourceInfo.ID));
        }
        static DISPLAYCONFIG_MODE_INFO GetMode(DISPLAYCONFIG_PATH_INFO path)
        {
            // The index only holds for the mode list filled by the same query as the path; the
            // list indexer throws ArgumentOutOfRangeException if it falls outside.
            return _modes[(int)path.SourceInfo.ModeInfoIdx];
        }
        public static int GetRefreshRate(Display disp)
        {
            var rate = GetPath(disp).TargetInfo.RefreshRate;
            // The rate is a fraction: 59940/1000 gives 59.94, rounded to 60, and a zero
            // denominator yields 0 instead of a division.
            return rate.Denominator == 0 ? 0 : (int)Math.Round((double)rate.Numerator / rate.Denominator);
        }
        public static uint GetNativeArea(Display disp)
        {
            var sourceMode = GetMode(GetPath(disp)).ModeInfo.SourceMode;
            return sourceMode.Width * sourceMode.Height;
        }
        public static Size GetCurrentBounds(Display disp, bool ignoreDiscrepancy = false)
        {
            var sourceMode = GetMode(GetPath(disp)).ModeInfo.SourceMode;
            // With ignoreDiscrepancy the display's own percentage is used, 150 becoming 1.5;
            // otherwise DisplayManager.DPIDiscrepancyCheck supplies the ratio, and it needs the
            // application's main window. A 2880 by 1620 source at 1.5 gives 1920 by 1080.
            var dpiValue = ignoreDiscrepancy ? ((float)disp.CurrentDPI.Value) / 100 : DisplayManager.DPIDiscrepancyCheck();
            return new Size((sourceMode.Width/dpiValue), (sourceMode.Height/dpiValue));
        }
        public static SourceInfo GetDisplaySourceInfo(Display disp)
        {
            var displayPath = GetPath(disp);
            return new SourceInfo(displayPath.SourceInfo.AID, displayPath.SourceInfo.ID);
        }
        public static TargetInfo GetDisplayTargetInfo(Display disp)
        {
            var displayPath = GetPath(disp);
            return new TargetInfo(displayPath.TargetInfo.AID, displayPath.TargetInfo.ID);
        }
        public static string GetFriendlyName(Display disp)
        {
            return monitorFriendlyName(disp.TargetInfo.TargetAID, disp.TargetInfo.TargetID);                    
        }
        public static DPI_SCALING_INFO GetCurrentDPISettings(Display disp)
        {
            return getDPIScalingInfo(disp.SourceInfo.SourceAID, disp.SourceInfo.SourceID);
        }
        public static bool SetDPISettings(Display disp,DPI dpi)
        {
            return setDPIScaling(disp.SourceInfo.SourceAID, disp.SourceInfo.SourceID, dpi.Value);
        }
        static string getGDIDeviceNameFromSource(LUID adapterId, uint sourceId)
        {           
            var sourceDeviceName = new DISPLAYCONFIG_SOURCE_DEVICE_NAME();
            // Size must match the structure being filled, Type selects which information
            // DisplayConfigGetDeviceInfo writes, and AID with ID name the source to ask about.
            sourceDeviceName.Header.Size = (uint)Marshal.SizeOf(typeof(DISPLAYCONFIG_SOURCE_DEVICE_NAME));
            sourceDeviceName.Header.AID = adapterId;
            sourceDeviceName.Header.ID = sourceId;
            sourceDeviceName.Header.Type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME;
            WIN_API.DisplayConfigGetDeviceInfo(ref sourceDeviceName);
            return sourceDeviceName.FormsStyleDeviceName;
        }
        static string monitorFriendlyName(LUID adapterId, uint targetId)
        {                    
            var deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME();
            deviceName.Header.Size = (uint)Marshal.SizeOf(typeof(DISPLAYCONFIG_TARGET_DEVICE_NAME));
            deviceName.Header.AID = adapterId;
            deviceName.Header.ID = targetId;
            deviceName.Header.Type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
            WIN_API.DisplayConfigGetDeviceInfo(ref deviceName);
            return deviceName.MonitorFriendlyDeviceName;
        }
        /// <summary>
        /// Sizes the buffers with GetDisplayConfigBufferSizes, then fills them with
        /// QueryDisplayConfig, which can lower numPaths and numModes through ref, so only that many
        /// entries are copied. The static lists are cleared first, so on any failure they stay
        /// empty and false is returned.
        /// </summary>
        static bool getPathsAndModes(ref List<DISPLAYCONFIG_PATH_INFO> paths, ref List<DISPLAYCONFIG_MODE_INFO> modes)
        {
            _paths.Clear();
            _modes.Clear();
            int err = ERROR_SUCCESS;           
            err = WIN_API.GetDisplayConfigBufferSizes(QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS, out uint numPaths, out uint numModes);
            if (err != ERROR_SUCCESS)
            {
                return false;
            }
            var displayPaths = new DISPLAYCONFIG_PATH_INFO[numPaths];
            var displayModes = new DISPLAYCONFIG_MODE_INFO[numModes];
            err = WIN_API.QueryDisplayConfig(QUERY_DEVICE_CONFIG_FLAGS.QDC_ONLY_ACTIVE_PATHS, ref numPaths, displayPaths, ref numModes, displayModes, IntPtr.Zero);
            if (err != ERROR_SUCCESS)
            {
                return false;
            }
            for (uint i = 0; i < numPaths; i++)
            {
                paths.Add(displayPaths[i]);
            }
            for (uint i = 0; i < numModes; i++)
            {
                modes.Add(displayModes[i]);
            }
            return true;
        }        
        static DPI_SCALING_INFO getDPIScalingInfo(LUID adapterID, uint sourceID)
        {
            // Keeps the values it was created with when the API call fails or the DPI table is too
            // short for the reported range.
            var output = new DPI_SCALING_INFO();                     
            DISPLAYCONFIG_SOURCE_DPI_SCALE_GET sourceDPIScaleGet = new DISPLAYCONFIG_SOURCE_DPI_SCALE_GET();
            sourceDPIScaleGet.Header.Type = (DISPLAYCONFIG_DEVICE_INFO_TYPE)0xFFFFFFFD;
            sourceDPIScaleGet.Header.Size = (uint)Marshal.SizeOf<DISPLAYCONFIG_SOURCE_DPI_SCALE_GET>(sourceDPIScaleGet);
            sourceDPIScaleGet.Header.AID = adapterID;
            sourceDPIScaleGet.Header.ID = sourceID;          
            if (WIN_API.DisplayConfigGetDeviceInfo(ref sourceDPIScaleGet.Header) == ERROR_SUCCESS)
            {
                // The reported current step is clamped into the min to max range before mapping,
                // so an out-of-range reading still yields a valid table index.
                if (sourceDPIScaleGet.CurrScaleRel < sourceDPIScaleGet.MinScaleRel)
                {
                    sourceDPIScaleGet.CurrScaleRel = sourceDPIScaleGet.MinScaleRel;
                }
                else if (sourceDPIScaleGet.CurrScaleRel > sourceDPIScaleGet.MaxScaleRel)
                {
                    sourceDPIScaleGet.CurrScaleRel = sourceDPIScaleGet.MaxScaleRel;
                }                
                // Step 0 is the recommended scale and MinScaleRel is zero or negative, so adding
                // its magnitude turns relative steps into indices from 0. For example, with min
                // -2, current 1 and max 3, the indices are minimum 0, recommended 2, current 3 and
                // maximum 5.
                int minabs = Math.Abs(sourceDPIScaleGet.MinScaleRel);
                // The table needs one entry per step from minimum to maximum; with min -2 and max
                // 3 that is 6 entries, otherwise the defaults are returned.
                if (DPI.Count >= (minabs + sourceDPIScaleGet.MaxScaleRel + 1))
                {                    
                    output.Mininum = DPI.Map(minabs+sourceDPIScaleGet.MinScaleRel).Value;
                    output.Current = DPI.Map(minabs+sourceDPIScaleGet.CurrScaleRel).Value;
                    output.Recommended = DPI.Map(minabs).Value;
                    output.Maximum = DPI.Map(minabs+sourceDPIScaleGet.MaxScaleRel).Value;
                }
                else
                {
                    return output;                    
                }
            }
            return output;
        }
        static bool setDPIScaling(LUID adapterID, uint sourceID, uint dpiPercentToSet)
        {            
            bool retVal = false;
            DPI_SCALING_INFO dpiScalingInfo = getDPIScalingInfo(adapterID, sourceID);
            // Compared before clamping, so a request equal to the current percentage returns true
            // without calling the API.
            if (dpiPercentToSet == dpiScalingInfo.Current)
            {     
                return true;
            }            
            // Out-of-range requests are clamped, so asking for 300 when the maximum is 250 sets
            // 250.
            if (dpiPercentToSet < dpiScalingInfo.Mininum)
            {
                dpiPercentToSet = dpiScalingInfo.Mininum;
            }
            else if (dpiPercentToSet > dpiScalingInfo.Maximum)
            {
                dpiPercentToSet = dpiScalingInfo.Maximum;
            }            
            int maxIndex = -1;
            int minIndex = - 1;
            int index = 0;
            // The difference between the positions of the target and the recommended percentage in
            // the valid list is the step relative to recommended. With the list 100, 125, 150,
            // 175, 200 and recommended 125, asking for 175 gives 3 - 1 = 2 and asking for 100
            // gives -1.
            foreach (DPI dpi in DPI.GetValidDPIs())
            {
                if (dpi.Value == dpiPercentToSet)
                {
                    maxIndex = index;
                }
                if (dpi.Value == dpiScalingInfo.Recommended)
                {
                    minIndex = index;
                }
                index++;
            }
            // A percentage missing from the valid list ends here with false and no API call.
            if (maxIndex == -1 || minIndex == -1)
            {             
                return retVal;
            }            
            int stepIndex = maxIndex - minIndex;
            var setDPIScaling = new DISPLAYCONFIG_SOURCE_DPI_SCALE_SET();
            setDPIScaling.Header.AID = adapterID;
            setDPIScaling.Header.ID = sourceID;
            setDPIScaling.Header.Size = (uint)Marshal.SizeOf<DISPLAYCONFIG_SOURCE_DPI_SCALE_SET>(setDPIScaling);
            setDPIScaling.Header.Type = (DISPLAYCONFIG_DEVICE_INFO_TYPE)0xFFFFFFFC;
            setDPIScaling.scaleRel = stepIndex;            
            int err = WIN_API.DisplayConfigSetDeviceInfo(ref setDPIScaling.Header);
            if (err == ERROR_SUCCESS)
            {
               retVal = true;
            }
            return retVal;            
        }
    }
}
