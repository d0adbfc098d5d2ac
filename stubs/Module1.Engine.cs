// Stand-in for the native desktop-manager engine's API (its API library and hook) that the
// Interop code calls through Module1. The entries work on Stubs.NativeHost.Current instead
// of the real engine, which can't run here. A call on an unknown handle, desktop, display,
// profile or hotkey changes nothing and sets the code that NVGetLastError returns.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using nviewLib;
using Stubs;

internal static unsafe partial class Module1
{
    private const uint APPFLAG_MAXDISPLAY = 16;
    private const uint APPFLAG_PSEUDOMAXDESKTOP = 64;
    private const uint APPFLAG_PSEUDOMAXGRID = 128;
    private const uint APPFLAGMASK_MAX = 4080;

    private static uint Fail(uint code)
    {
        Host.LastError = code;
        return 0;
    }

    private static T Found<T>(T item, uint code) where T : class
    {
        if (item == null)
            Fail(code);
        return item;
    }

    private static T At<T>(List<T> list, uint idx) where T : class
    {
        return Found(idx < list.Count ? list[(int)idx] : null, NativeHost.ERROR_INVALID_PARAMETER);
    }

    private static NativeWindow EngineWindow(HWND__* hWnd)
    {
        return Found(Window(hWnd), NativeHost.ERROR_INVALID_WINDOW_HANDLE);
    }

    private static NativeDesktop Desktop(uint hDesktop)
    {
        return Found(Host.Desktops.Find(d => d.Handle == hDesktop), NativeHost.ERROR_INVALID_PARAMETER);
    }

    private static NativeProfile Profile(char* szProfile)
    {
        string strName = new string(szProfile);
        return Found(Host.Profiles.Find(p => p.Name == strName), NativeHost.ERROR_NOT_FOUND);
    }

    private static NativeHotkey Hotkey(uint hCommand)
    {
        return Found(Host.Profiles.SelectMany(p => p.Hotkeys).FirstOrDefault(h => h.Handle == hCommand),
            NativeHost.ERROR_INVALID_PARAMETER);
    }

    /// <summary>
    /// The display's grid cells, or its work area where it has none.
    /// </summary>
    private static IEnumerable<Rect> Cells(NativeDisplay d)
    {
        return d.Grids.Count > 0 ? d.Grids.Select(g => g.Rect) : new[] { d.WorkArea };
    }

    /// <summary>
    /// Gives the window the rect and the maximized state; the rect it had before the first
    /// maximize is kept as its restore rect.
    /// </summary>
    private static int MaxTo(NativeWindow w, Rect r, uint state)
    {
        if (w == null)
            return 0;
        if ((w.AppFlags & APPFLAGMASK_MAX) == 0 && !w.Maximized)
            w.RestoreRect = w.Rect;
        w.Rect = r;
        w.Maximized = false;
        w.AppFlags = (w.AppFlags & ~APPFLAGMASK_MAX) | state;
        return 1;
    }

    internal static int NVRegisterNotificationWindow(ulong hwnd)
    {
        Host.NotificationWindows.Add(hwnd);
        return 1;
    }

    internal static int NVUnregisterNotificationWindow(ulong hwnd)
    {
        return Host.NotificationWindows.Remove(hwnd) ? 1 : (int)Fail(NativeHost.ERROR_INVALID_WINDOW_HANDLE);
    }

    internal static byte NVWaitForNViewMain(uint dwMilliseconds)
    {
        return (byte)(Host.Running ? 1 : 0);
    }

    internal static byte NVWaitForNViewMainExit(uint dwMilliseconds)
    {
        return (byte)(Host.Running ? 0 : 1);
    }

    internal static uint NVIsHookEnabled()
    {
        return Host.HookEnabled ? 1U : 0U;
    }

    internal static int NVEnable()
    {
        Host.HookEnabled = true;
        return 1;
    }

    internal static int NVDisable()
    {
        Host.HookEnabled = false;
        return 1;
    }

    internal static int DMSetSetting(DM_SETTINGS setting, uint value)
    {
        Host.Settings[setting] = value;
        return 1;
    }

    internal static int NVShowMonGridIDOverlay(uint bShow)
    {
        Host.MonGridOverlayShown = bShow != 0;
        return 1;
    }

    internal static int NVSaveGridsToReg()
    {
        Host.SavedGrids = Host.Displays
            .Select(d => d.Grids.Select(g => new NativeGrid { Name = g.Name, Rect = g.Rect }).ToList())
            .ToList();
        return 1;
    }

    internal static uint NVGetLastError()
    {
        return Host.LastError;
    }

    internal static int DMMoveToDesktop(HWND__* hWnd, uint hDesktop, DMAssocMode mode)
    {
        NativeWindow w = EngineWindow(hWnd);
        if (w == null || Desktop(hDesktop) == null)
            return 0;
        w.Desktop = hDesktop;
        return 1;
    }

    internal static int DMSetCurrentDesktop(uint hDesktop)
    {
        if (Desktop(hDesktop) == null)
            return 0;
        Host.CurrentDesktop = hDesktop;
        return 1;
    }

    /// <summary>
    /// The removed desktop's windows go to the default desktop, which also becomes the current
    /// one if the removed desktop was; the default desktop itself can't be removed.
    /// </summary>
    internal static int DMRemoveDesktop(uint hDesktop)
    {
        NativeDesktop desktop = Desktop(hDesktop);
        if (desktop == null)
            return 0;
        if (hDesktop == Host.DefaultDesktop)
            return (int)Fail(NativeHost.ERROR_ACCESS_DENIED);
        Host.Desktops.Remove(desktop);
        foreach (NativeWindow w in Host.Windows.Where(w => w.Desktop == hDesktop))
            w.Desktop = Host.DefaultDesktop;
        if (Host.CurrentDesktop == hDesktop)
            Host.CurrentDesktop = Host.DefaultDesktop;
        return 1;
    }

    internal static int HKEnable(int bEnable)
    {
        Host.HotkeysEnabled = bEnable != 0;
        return 1;
    }

    internal static int HKRemove(uint hCommand)
    {
        NativeHotkey hotkey = Hotkey(hCommand);
        if (hotkey == null)
            return 0;
        Host.Profiles.ForEach(p => p.Hotkeys.Remove(hotkey));
        return 1;
    }

    /// <summary>
    /// A window that the engine or Windows maximized goes back to its restore rect. Returns the
    /// window's size after, as (width &lt;&lt; 32) | height; 0 when it fails.
    /// </summary>
    internal static long NVRestore(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        if (w == null)
            return 0;
        if ((w.AppFlags & APPFLAGMASK_MAX) != 0 || w.Maximized)
        {
            w.Rect = w.RestoreRect;
            w.Maximized = false;
            w.AppFlags &= ~APPFLAGMASK_MAX;
        }
        return ((long)w.Rect.Width << 32) | (uint)w.Rect.Height;
    }

    internal static uint NVGetPseudoMaxState(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : w.AppFlags & APPFLAGMASK_MAX;
    }

    internal static int NVMaxToDisplay(HWND__* hWnd, int displayIdx)
    {
        NativeWindow w = EngineWindow(hWnd);
        NativeDisplay d = At(Host.Displays, (uint)displayIdx);
        return d == null ? 0 : MaxTo(w, d.WorkArea, APPFLAG_MAXDISPLAY);
    }

    internal static int NVMaxToGrid(HWND__* hWnd, int grid, uint monGridId)
    {
        NativeDisplay d = Host.Displays.Find(x => x.MonGridId == monGridId);
        Rect[] cells = d == null ? new Rect[0] : Cells(d).ToArray();
        if ((uint)grid >= cells.Length)
            return (int)Fail(NativeHost.ERROR_INVALID_PARAMETER);
        return MaxTo(EngineWindow(hWnd), cells[grid], APPFLAG_PSEUDOMAXGRID);
    }

    internal static int NVMaxToOverlapGrid(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : MaxTo(w, MostOverlap(w.Rect, Host.Displays.SelectMany(Cells), c => c), APPFLAG_PSEUDOMAXGRID);
    }

    internal static int NVMaxToDesktop(HWND__* hWnd)
    {
        Rect desktop = Host.Displays.Select(d => d.Rect).DefaultIfEmpty().Aggregate(Rect.Union);
        return MaxTo(EngineWindow(hWnd), desktop, APPFLAG_PSEUDOMAXDESKTOP);
    }

    /// <summary>
    /// The engine's hook may take the foreground whatever thread owns it.
    /// </summary>
    internal static int NVSetForegroundWindow(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        if (w == null)
            return 0;
        Host.Foreground = w.Handle;
        return 1;
    }

    internal static uint DMGetProfileCount()
    {
        return (uint)Host.Profiles.Count;
    }

    internal static int DMGetProfileName(uint idx, char* szName, uint cch)
    {
        NativeProfile p = At(Host.Profiles, idx);
        return p == null ? 0 : Copy(p.Name, szName, cch);
    }

    internal static int DMGetProfileDescription(char* szProfile, char* szDescription, uint cch)
    {
        NativeProfile p = Profile(szProfile);
        return p == null ? 0 : Copy(p.Description, szDescription, cch);
    }

    /// <summary>
    /// The profile's value of a setting; 0 where the profile has none.
    /// </summary>
    internal static uint DMGetProfileSetting(char* szProfile, DM_SETTINGS setting)
    {
        NativeProfile p = Profile(szProfile);
        uint value = 0;
        if (p != null)
            p.Settings.TryGetValue(setting, out value);
        return value;
    }

    internal static uint HKGetProfileHotkeyCount(char* szProfile)
    {
        NativeProfile p = Profile(szProfile);
        return p == null ? 0 : (uint)p.Hotkeys.Count;
    }

    /// <summary>
    /// The handle of the profile's hotkey number idx; 0 when it fails.
    /// </summary>
    internal static uint HKGetProfileHotkey(char* szProfile, uint idx)
    {
        NativeProfile p = Profile(szProfile);
        NativeHotkey hotkey = p == null ? null : At(p.Hotkeys, idx);
        return hotkey == null ? 0 : hotkey.Handle;
    }

    internal static int HKGetCommandInfo(uint hCommand, uint* pHotkey, uint* pMonGridID, uint* puiParameter,
                                         char* szParameter, uint cch, void** phAction)
    {
        NativeHotkey hotkey = Hotkey(hCommand);
        if (hotkey == null)
            return 0;
        *pHotkey = hotkey.Hotkey;
        *pMonGridID = hotkey.MonGridId;
        *puiParameter = hotkey.UiParameter;
        *phAction = (void*)hotkey.Action;
        return Copy(hotkey.Parameter, szParameter, cch);
    }

    internal static int HKGetActionInfo(void* hAction, uint* pActionID, uint* pdwParamFlags, ActionType* pType,
                                        char* szIDName, char* szName, char* szDescription, uint cch)
    {
        NativeAction action = Found(Host.Actions.Find(a => a.Handle == (ulong)hAction), NativeHost.ERROR_INVALID_PARAMETER);
        if (action == null)
            return 0;
        *pActionID = action.Id;
        *pdwParamFlags = action.ParamFlags;
        *pType = action.Type;
        Copy(action.IdName, szIDName, cch);
        Copy(action.Name, szName, cch);
        return Copy(action.Description, szDescription, cch);
    }

    internal static uint DMGetProfileDesktopCount(char* szProfile)
    {
        NativeProfile p = Profile(szProfile);
        return p == null ? 0 : (uint)p.Desktops.Count;
    }

    internal static int DMGetProfileDesktop(char* szProfile, uint idx, char* szName, char* szWallpaper, uint cch)
    {
        NativeProfile p = Profile(szProfile);
        NativeDesktop desktop = p == null ? null : At(p.Desktops, idx);
        if (desktop == null)
            return 0;
        Copy(desktop.Name, szName, cch);
        return Copy(desktop.Wallpaper, szWallpaper, cch);
    }

    internal static uint DMGetProfileAppCount(char* szProfile)
    {
        NativeProfile p = Profile(szProfile);
        return p == null ? 0 : (uint)p.Apps.Count;
    }

    internal static int DMGetProfileApp(char* szProfile, uint idx, char* szAppName, char* szCmdLine, char* szParameters,
                                        uint cch, tagRECT* pRect, tagRECT* pRestoreRect, uint* pdwFlags, uint* pDesktopIdx)
    {
        NativeProfile p = Profile(szProfile);
        NativeSavedApp app = p == null ? null : At(p.Apps, idx);
        if (app == null)
            return 0;
        Copy(app.AppName, szAppName, cch);
        Copy(app.CmdLine, szCmdLine, cch);
        Copy(app.Parameters, szParameters, cch);
        Copy(app.Rect, pRect);
        Copy(app.RestoreRect, pRestoreRect);
        *pdwFlags = app.Flags;
        *pDesktopIdx = app.DesktopIdx;
        return 1;
    }

    internal static uint NVGetDisplayCount()
    {
        return (uint)Host.Displays.Count;
    }

    internal static int NVGetDisplayInfo(uint idx, char* szName, char* szShortName, uint cch,
                                         tagRECT* pRect, tagRECT* pWorkArea, uint* pMonGridID)
    {
        NativeDisplay d = At(Host.Displays, idx);
        if (d == null)
            return 0;
        Copy(d.Name, szName, cch);
        Copy(d.ShortName, szShortName, cch);
        Copy(d.Rect, pRect);
        Copy(d.WorkArea, pWorkArea);
        *pMonGridID = d.MonGridId;
        return 1;
    }

    internal static uint NVGetGridCount(uint displayIdx)
    {
        NativeDisplay d = At(Host.Displays, displayIdx);
        return d == null ? 0 : (uint)d.Grids.Count;
    }

    internal static int NVGetGridRect(uint displayIdx, uint grid, char* szName, uint cch, tagRECT* pRect)
    {
        NativeDisplay d = At(Host.Displays, displayIdx);
        NativeGrid g = d == null ? null : At(d.Grids, grid);
        if (g == null)
            return 0;
        Copy(g.Name, szName, cch);
        return Copy(g.Rect, pRect);
    }

    internal static uint DMGetDesktopCount()
    {
        return (uint)Host.Desktops.Count;
    }

    /// <summary>
    /// The handle of desktop number idx; 0 when it fails.
    /// </summary>
    internal static uint DMGetDesktop(uint idx)
    {
        NativeDesktop desktop = At(Host.Desktops, idx);
        return desktop == null ? 0 : desktop.Handle;
    }

    internal static uint DMGetCurrentDesktop()
    {
        return Host.CurrentDesktop;
    }

    internal static uint DMGetDefaultDesktop()
    {
        return Host.DefaultDesktop;
    }

    internal static int DMGetDesktopName(uint hDesktop, char* szName, uint cch)
    {
        NativeDesktop desktop = Desktop(hDesktop);
        return desktop == null ? 0 : Copy(desktop.Name, szName, cch);
    }

    internal static int DMGetDesktopWallpaper(uint hDesktop, char* szWallpaper, uint cch, uint* pdwMode, int* pbPerMon)
    {
        NativeDesktop desktop = Desktop(hDesktop);
        if (desktop == null)
            return 0;
        *pdwMode = desktop.WallpaperMode;
        *pbPerMon = desktop.PerMonWallpaper ? 1 : 0;
        return Copy(desktop.Wallpaper, szWallpaper, cch);
    }

    /// <summary>
    /// The desktop's wallpaper on one display; empty where it has none of its own there.
    /// </summary>
    internal static int DMGetPerMonWallpaper(uint hDesktop, uint displayIdx, char* szWallpaper, uint cch)
    {
        NativeDesktop desktop = Desktop(hDesktop);
        if (desktop == null || At(Host.Displays, displayIdx) == null)
            return 0;
        return Copy(displayIdx < desktop.PerMonWallpapers.Count ? desktop.PerMonWallpapers[(int)displayIdx] : "",
            szWallpaper, cch);
    }

    internal static uint DMGetWindowDesktop(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : w.Desktop;
    }

    internal static uint NVGetAppFlags(HWND__* hWnd)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : w.AppFlags;
    }

    internal static int NVGetAppName(HWND__* hWnd, char* szAppName, uint cch)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : Copy(w.AppName, szAppName, cch);
    }

    internal static int NVGetAppCmdLine(HWND__* hWnd, char* szCmdLine, uint cch)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : Copy(w.CmdLine, szCmdLine, cch);
    }

    internal static int NVGetRestoreRect(HWND__* hWnd, tagRECT* pRect)
    {
        NativeWindow w = EngineWindow(hWnd);
        return w == null ? 0 : Copy(w.RestoreRect, pRect);
    }
}
