/*
 * Cuts rectangular holes into two native windows, the TCHD live window and the main window's
 * container, so whatever lies behind them shows through. Launchers add and remove REGION entries
 * in a static observable list, and every change recomputes all cuts. Both windows are first
 * restored fully, then each hole is cut in turn. Changes made before Init are stored but not
 * applied; Init takes the window handles and applies whatever holes are already listed.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Components.UI.Controls;
using FrameWork.NativeWindowHelper.CLR;
using static Components.UI.Controls.ControlsHelper;

namespace Components.UI.VideoControls.Verdi
{
    public sealed class WindowManager
    {
        private static bool _initialized = false;

        private static IntPtr _hwndTCHD;
        private static IntPtr _hwndContainer;

        /// <summary>
        /// Region handles returned by the last cut for each window; RestoreAll releases them and
        /// resets them to zero.
        /// </summary>
        private static IntPtr _currentRegionTCHD;
        private static IntPtr _currentRegionContainer;

        private static readonly ObservableCollection<REGION> _holes;
        static WindowManager()
        {
            _currentRegionTCHD = IntPtr.Zero;
            _currentRegionContainer = IntPtr.Zero;
            _holes = new ObservableCollection<REGION>();
            _holes.CollectionChanged += _holes_CollectionChanged;
        }

        /// <summary>
        /// Moves and sizes a window in device pixels; insertAfter is the window handle value to
        /// place it behind (0 for the top of the z-order).
        /// </summary>
        public static bool SetWindowPos(IntPtr hWnd, int insertAfter, int x, int y, int cx, int cy, uint flags)
        {
            return NATIVE_UTIL.SetWindowPos(hWnd, new IntPtr(insertAfter), x, y, cx, cy, flags);
        }

        public static void Init()
        {
            _hwndTCHD = NATIVE_UTIL.GetTCHDLiveHWND();
            _hwndContainer = (System.Windows.Application.Current.MainWindow as IHasSwitcherHwnd).GetContainerHandle();

            cut(true);

            _initialized = true;
        }

        private static void cut(bool overrideCheck = false)
        {
            if (!_initialized && !overrideCheck) return; //it will be initialized by VerdiLauncher

            // When called from Init with an empty list, the restore and cut are skipped. Once
            // initialized, an empty list still goes through RestoreAll, which is how removing the
            // last hole gives back the whole window.
            if (overrideCheck && !_holes.Any()) //We need to restore part or all of the window anyway
                return;

            if (_hwndTCHD == IntPtr.Zero || _hwndContainer == IntPtr.Zero) return; //don't know how it happend but it did.

            RestoreAll();

            foreach(var rgn in _holes)
            {
                // Each call gets the region handle returned by the previous call and replaces it,
                // so only the latest handle per window is kept for RestoreAll to release.
                _currentRegionTCHD = WINDOW_CUTTER._CUT(_hwndTCHD, rgn, _currentRegionTCHD);
                _currentRegionContainer = WINDOW_CUTTER._CUT(_hwndContainer, rgn, _currentRegionContainer);
            }
        }

        private static void _holes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            cut();
        }

        public static void AddHole(REGION rgn)
        {
            // The region is altered before it is stored, so the list entry has BOTTOM one lower
            // than the caller built.
            rgn.BOTTOM = rgn.BOTTOM - 1; //to prevent ZERO height
            _holes.Add(rgn);
            
        }

        public static void RemoveHole(REGION rgn)
        {
            // Removal depends on REGION equality with a stored entry; if nothing matches, the
            // collection raises no change event and no recut happens.
            _holes.Remove(rgn);
        }

        private static void RestoreAll()
        {
            WINDOW_CUTTER._DISPOSE(_currentRegionTCHD);
            WINDOW_CUTTER._DISPOSE(_currentRegionContainer);

            _currentRegionTCHD = IntPtr.Zero;
            _currentRegionContainer = IntPtr.Zero;

            WINDOW_CUTTER._RESTORE_ALL(_hwndTCHD);
            WINDOW_CUTTER._RESTORE_ALL(_hwndContainer);
        }
    }
}
