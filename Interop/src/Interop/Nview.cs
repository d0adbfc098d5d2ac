/*
 * Exposes native hook, notification, settings, grid and profile calls to managed code through
 * Nview, and each wrapper forwards to a Module1 function. Message IDs, result codes, application
 * flags and binary file names are mutable static fields. The static constructor fills them once,
 * before first use of the class. Boolean inputs become 1 or 0 through NATURAL_uintFromBool before
 * they cross into native code. Native results come back as numbers that are compared with zero.
 * Profile names, profile data and desktop data are returned as new ProfileNameList, ProfileData
 * and DesktopDataList instances built from the caller's arguments.
 */
namespace Interop {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///Class defining binaries, messages and flags to use for
    ///native NVIEW calls.
    ///</summary>
    public class Nview {
        
        /// <summary>
        /// The trailing \x0 makes a NUL character part of the string, so its Length is one more
        /// than the visible text and it does not equal the same text without the NUL.
        /// </summary>
        public const string nViewFileVersion = "6.14.10.20320\x0";
        
        /// <summary>
        /// These file-name fields stay null until the static constructor runs, which the runtime
        /// does before any Nview member is first used.
        /// </summary>
        public static string NVIEW_NV_NVIEW32_API_DLL;
        
        public static string NVIEW_NV_NVIEW32_HOOK_DLL;
        
        public static string NVIEW_NV_NVIEW32_EXE;
        
        public static string NVIEW_NV_NVIEW64_API_DLL;
        
        public static string NVIEW_NV_NVIEW64_HOOK_DLL;
        
        public static string NVIEW_NV_NVIEW64_EXE;
        
        public static string NVIEW_NV_SHELL_DLL;
        
        public static string NVIEW_NV_WIZARD_EXE;
        
        public static string NVIEW_NV_DMCPL_EXE;
        
        /// <summary>
        /// Message and notification codes are assigned in the static constructor; because these
        /// fields are not readonly, any code can overwrite them.
        /// </summary>
        public static uint NVIEW_WM_TWINVIEW_NOTIFICATION;
        
        public static uint NVIEW_TVMSG_DESKTOP_REMOVED;
        
        public static uint NVIEW_TVMSG_DESKTOP_ADDED;
        
        public static uint NVIEW_TVMSG_ACTIVE_DESKTOP_CHANGED;
        
        public static uint NVIEW_TVMSG_DESKTOP_LIST_CHANGED;
        
        public static uint NVIEW_TVMSG_DESKTOP_SETTING_CHANGED;
        
        public static uint NVIEW_TVMSG_DESKTOP_NAME_CHANGED;
        
        public static uint NVIEW_TVMSG_DISPLAY_CHANGED;
        
        public static uint NVIEW_TVMSG_UI_CHANGED;
        
        public static uint NVIEW_TVMSG_NVIEW_LOAD;
        
        public static uint NVIEW_TVMSG_HOTKEY_CHANGED;
        
        public static uint NVIEW_TVMSG_WALLPAPER_CHANGED;
        
        public static uint NVIEW_TVMSG_LOAD_PROFILE;
        
        public static uint NVIEW_TVMSG_PROFILE_SETTING_CHANGED;
        
        public static uint NVIEW_TVMSG_GRIDS_CHANGED;
        
        public static uint NVIEW_TVMSG_GRIDS_CHANGED_BY_UI;
        
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_MOVED;
        
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_CREATED;
        
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_DESTROYED;
        
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_ACTIVATED;
        
        public static uint NVIEW_WM_TWINVIEW_NOTIFY_APP_CHANGED_DESKTOP;
        
        public static uint NVIEW_INVALID_INPUT_FILE;
        
        public static uint NVIEW_FILE_EXISTS;
        
        public static uint NVIEW_COPY_FAILED;
        
        public static uint NVIEW_UNSUPPORTED_VERSION;
        
        public static uint NVIEW_IMP_SUCCESS;
        
        /// <summary>
        /// Application flags are single bits from 1 up to 256, so they can be combined with bitwise
        /// OR and tested with AND.
        /// </summary>
        public static uint NVIEW_APPFLAG_VOA;
        
        public static uint NVIEW_APPFLAG_AOT;
        
        public static uint NVIEW_APPFLAG_TRANS;
        
        public static uint NVIEW_APPFLAG_MINIMIZED;
        
        public static uint NVIEW_APPFLAG_MAXDISPLAY;
        
        public static uint NVIEW_APPFLAG_MOSAIC_MAXDISPLAY;
        
        public static uint NVIEW_APPFLAG_PSEUDOMAXDESKTOP;
        
        public static uint NVIEW_APPFLAG_PSEUDOMAXGRID;
        
        public static uint NVIEW_APPFLAG_PSEUDOMAXRECT;
        
        public static uint NVIEW_APPFLAGMASK_MAX;
        
        public static uint NVIEW_OPEN_ON_DEFAULT;
        
        public static uint NVIEW_WS_REPOSITION_NONE;
        
        public static uint NVIEW_WS_REPOSITION_CURSOR;
        
        public static uint NVIEW_WS_REPOSITION_APPLICATION;
        
        /// <summary>
        /// Limits assigned in the static constructor: 16 desktops, 25 grid rectangles and a minimum
        /// grid extent of 70.
        /// </summary>
        public static uint NVIEW_MAX_DESKTOPS;
        
        public static uint NVIEW_MAX_GRID_RECTS;
        
        public static uint NVIEW_MIN_GRID_EXTENT;
        
        public static unsafe void RegisterNotificationWindow(IntPtr hwnd) {
            // ToInt64 gives the handle's value in both 32-bit and 64-bit processes, and the cast
            // to ulong keeps the same bit pattern for the native parameter.
            Module1.NVRegisterNotificationWindow((ulong)hwnd.ToInt64());
        }
        
        public static unsafe void UnregisterNotificationWindow(IntPtr hwnd) {
            // Uses the same conversion as registration, so the native side receives the identical
            // value for the same window.
            Module1.NVUnregisterNotificationWindow((ulong)hwnd.ToInt64());
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForNViewLoad(int nTimeout) {
            // The timeout is cast to uint without checks, so a negative nTimeout becomes a very
            // large unsigned wait rather than an error.
            // Any nonzero byte from the native call counts as true, not only 1.
            return Module1.NVWaitForNViewMain((uint)nTimeout) != 0;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitForNViewUnload(int nTimeout) {
            // Converts the timeout and reads the result the same way as WaitForNViewLoad.
            return Module1.NVWaitForNViewMainExit((uint)nTimeout) != 0;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetNviewEnabled() {
            return Module1.NVIsHookEnabled() != 0;
        }
        
        public static void SetNviewEnabled([MarshalAs(UnmanagedType.U1)] bool bValue) {
            // Compares the current hook state with the requested one first, so NVEnable or
            // NVDisable is called only when the state would change; repeating a request makes no
            // native call.
            if ((Module1.NVIsHookEnabled() != 0) != bValue) {
                if (bValue) {
                    Module1.NVEnable();
                }
                else {
                    Module1.NVDisable();
                }
            }
        }
        
        /// <summary>
        /// Writes 1 or 0 to the engine's per-desktop gridlines setting.
        /// </summary>
        public void SetPerDesktopGridlinesEnabled([MarshalAs(UnmanagedType.U1)] bool bValue) {
            Module1.DMSetSetting(nviewLib.DM_SETTINGS.dmsPerDesktopGridlines, NATURAL_uintFromBool(bValue));
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetNoOffscreenOpening() {
            return false;
        }
        
        public void SetNoOffscreenOpening([MarshalAs(UnmanagedType.U1)] bool bValue) {
            // empty managed wrapper
        }
        
        public static void showMonGridIDOverlay([MarshalAs(UnmanagedType.U1)] bool showGrids) {
            // The flag crosses into native code as 1 or 0.
            Module1.NVShowMonGridIDOverlay(NATURAL_uintFromBool(showGrids));
        }
        
        public static void SaveGrids() {
            Module1.NVSaveGridsToReg();
        }
        
        public static ProfileNameList getProfileNames() {
            return new ProfileNameList();
        }
        
        public static ProfileData getProfileData(string strProfileName, [MarshalAs(UnmanagedType.U1)] bool bGetCoreData, [MarshalAs(UnmanagedType.U1)] bool bGetAppData) {
            return new ProfileData(strProfileName, bGetCoreData, bGetAppData);
        }
        
        public static DesktopDataList getDesktopData() {
            return new DesktopDataList(false);
        }
        
        public static uint getLastError() {
            // Returns the native engine's last error code; the setters in this class return no
            // status, so this is the error channel they offer.
            return Module1.NVGetLastError();
        }

        #region C++ Base Types

        /// <summary>
        /// Converts a bool to the 1U or 0U that native uint parameters expect.
        /// </summary>
        private static UInt32 NATURAL_uintFromBool(bool value)
        {
            return value ? 1U : 0U;
        }

        internal static System.Windows.Rect NATURAL_RectFromRECT(tagRECT value)
        {
            // Converts edge coordinates to an origin and a size: left 10, top 20, right 110,
            // bottom 70 gives Rect(10, 20, 100, 50). If right is less than left or bottom is less
            // than top, the width or height is negative, and the Rect constructor throws
            // ArgumentException.
            return new System.Windows.Rect(value.left, value.top, value.right - value.left, value.bottom - value.top);
        }

        #endregion

        #region Static constructor

        /// <summary>
        /// Assigns every public static field exactly once. The assignments follow no numeric order,
        /// so look a value up by its field name.
        /// </summary>
        static Nview() {
            NVIEW_MIN_GRID_EXTENT = 70;
            NVIEW_MAX_GRID_RECTS = 25;
            NVIEW_MAX_DESKTOPS = 16;
            NVIEW_WS_REPOSITION_APPLICATION = 2122252287;
            NVIEW_WS_REPOSITION_CURSOR = 2139029503;
            // NVIEW_WS_REPOSITION_NONE and NVIEW_OPEN_ON_DEFAULT get the same value, so a
            // comparison against one also matches the other.
            NVIEW_WS_REPOSITION_NONE = 2139095039;
            NVIEW_OPEN_ON_DEFAULT = 2139095039;
            NVIEW_WM_TWINVIEW_NOTIFY_APP_CHANGED_DESKTOP = 1144;
            NVIEW_WM_TWINVIEW_NOTIFY_APP_ACTIVATED = 1143;
            NVIEW_WM_TWINVIEW_NOTIFY_APP_DESTROYED = 1142;
            NVIEW_WM_TWINVIEW_NOTIFY_APP_CREATED = 1141;
            // APP_MOVED is 1145, above the other notify codes 1141 to 1144, so these codes do not
            // follow declaration order.
            NVIEW_WM_TWINVIEW_NOTIFY_APP_MOVED = 1145;
            // TVMSG codes span 257 through 273, and no field is given 264 or 268.
            NVIEW_TVMSG_GRIDS_CHANGED_BY_UI = 271;
            NVIEW_TVMSG_GRIDS_CHANGED = 270;
            NVIEW_TVMSG_PROFILE_SETTING_CHANGED = 267;
            NVIEW_TVMSG_LOAD_PROFILE = 266;
            NVIEW_TVMSG_WALLPAPER_CHANGED = 273;
            NVIEW_TVMSG_HOTKEY_CHANGED = 269;
            NVIEW_TVMSG_NVIEW_LOAD = 263;
            NVIEW_TVMSG_UI_CHANGED = 265;
            NVIEW_TVMSG_DISPLAY_CHANGED = 272;
            NVIEW_TVMSG_DESKTOP_NAME_CHANGED = 262;
            NVIEW_TVMSG_DESKTOP_SETTING_CHANGED = 260;
            NVIEW_TVMSG_DESKTOP_LIST_CHANGED = 261;
            NVIEW_TVMSG_ACTIVE_DESKTOP_CHANGED = 259;
            NVIEW_TVMSG_DESKTOP_ADDED = 258;
            NVIEW_TVMSG_DESKTOP_REMOVED = 257;
            NVIEW_WM_TWINVIEW_NOTIFICATION = 1124;
            // File names come in 32-bit and 64-bit pairs; callers choose which member of a pair to
            // use.
            NVIEW_NV_NVIEW32_API_DLL = "nView.dll";
            NVIEW_NV_NVIEW32_HOOK_DLL = "nViewH.dll";
            NVIEW_NV_NVIEW32_EXE = "nViewMain.exe";
            NVIEW_NV_NVIEW64_API_DLL = "nView64.dll";
            NVIEW_NV_NVIEW64_HOOK_DLL = "nViewH64.dll";
            NVIEW_NV_NVIEW64_EXE = "nViewMain64.exe";
            NVIEW_NV_SHELL_DLL = "nvShell.dll";
            NVIEW_NV_WIZARD_EXE = "nwiz.exe";
            NVIEW_NV_DMCPL_EXE = "nvwdmcpl.exe";
            // Result codes start at 0 for an invalid input file, so a zero result means failure;
            // success is 4.
            NVIEW_INVALID_INPUT_FILE = 0;
            NVIEW_FILE_EXISTS = 1;
            NVIEW_COPY_FAILED = 2;
            NVIEW_UNSUPPORTED_VERSION = 3;
            NVIEW_IMP_SUCCESS = 4;
            NVIEW_APPFLAG_VOA = 1;
            NVIEW_APPFLAG_AOT = 2;
            NVIEW_APPFLAG_TRANS = 4;
            NVIEW_APPFLAG_MINIMIZED = 8;
            NVIEW_APPFLAG_MAXDISPLAY = 16;
            NVIEW_APPFLAG_MOSAIC_MAXDISPLAY = 32;
            NVIEW_APPFLAG_PSEUDOMAXDESKTOP = 64;
            NVIEW_APPFLAG_PSEUDOMAXGRID = 128;
            NVIEW_APPFLAG_PSEUDOMAXRECT = 256;
            // 4080 is 0xFF0, which covers bits 4 through 11: it includes the flag values 16, 32,
            // 64, 128 and 256 but not 1, 2, 4 or 8.
            NVIEW_APPFLAGMASK_MAX = 4080;
        }

        #endregion
    }
}
