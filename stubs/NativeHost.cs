// Stand-in for the machine that the native desktop-manager engine and the Windows window
// functions run on: their state, held in memory. A test or the example fills it as the host
// machine would; Module1's entries read and change it. Handles are plain numbers.
using System.Collections.Generic;
using System.Windows;
using nviewLib;

namespace Stubs
{
    /// <summary>
    /// A top-level window, as Windows and the engine know it.
    /// </summary>
    public class NativeWindow
    {
        public uint Handle;
        public uint Owner;
        /// <summary>The managed thread id of the thread that owns the window.</summary>
        public uint ThreadId;
        public Rect Rect;
        public Rect RestoreRect;
        public bool Visible = true;
        public bool Enabled = true;
        public bool Minimized;
        /// <summary>Maximized by Windows (SC_MAXIMIZE), not by the engine.</summary>
        public bool Maximized;
        /// <summary>WS_EX_ styles; 8 is WS_EX_TOPMOST.</summary>
        public long ExStyle;
        public uint Desktop;
        /// <summary>The engine's NVIEW_APPFLAG_ bits, the maximized state among them.</summary>
        public uint AppFlags;
        public string AppName = "";
        public string CmdLine = "";
        public string ClassName = "";
    }

    public class NativeGrid
    {
        public string Name = "";
        public Rect Rect;
    }

    public class NativeDisplay
    {
        public string Name = "";
        public string ShortName = "";
        public Rect Rect;
        public Rect WorkArea;
        public uint MonGridId;
        public List<NativeGrid> Grids = new List<NativeGrid>();
    }

    public class NativeDesktop
    {
        public uint Handle;
        public string Name = "";
        public string Wallpaper = "";
        public uint WallpaperMode;
        public bool PerMonWallpaper;
        /// <summary>One wallpaper for each display, in display order.</summary>
        public List<string> PerMonWallpapers = new List<string>();
    }

    /// <summary>
    /// An action of the engine's that a hotkey can run.
    /// </summary>
    public class NativeAction
    {
        public uint Handle;
        public uint Id;
        public string IdName = "";
        public uint ParamFlags;
        public string Name = "";
        public string Description = "";
        public ActionType Type;
    }

    public class NativeHotkey
    {
        public uint Handle;
        public uint Hotkey;
        public uint MonGridId;
        public string Parameter = "";
        public uint UiParameter;
        /// <summary>The handle of a NativeAction in NativeHost.Actions.</summary>
        public uint Action;
    }

    /// <summary>
    /// An application saved in a profile, to be launched on the profile's desktop DesktopIdx.
    /// </summary>
    public class NativeSavedApp
    {
        public string AppName = "";
        public string CmdLine = "";
        public string Parameters = "";
        public Rect Rect;
        public Rect RestoreRect;
        public uint Flags;
        public uint DesktopIdx;
    }

    public class NativeProfile
    {
        public string Name = "";
        public string Description = "";
        public Dictionary<DM_SETTINGS, uint> Settings = new Dictionary<DM_SETTINGS, uint>();
        public List<NativeHotkey> Hotkeys = new List<NativeHotkey>();
        /// <summary>The profile's desktops; their names and wallpapers are saved.</summary>
        public List<NativeDesktop> Desktops = new List<NativeDesktop>();
        public List<NativeSavedApp> Apps = new List<NativeSavedApp>();
    }

    /// <summary>
    /// The whole state. Current is the machine that Module1 works on; a new NativeHost is an
    /// empty machine whose engine is neither running nor enabled.
    /// </summary>
    public class NativeHost
    {
        public static NativeHost Current = new NativeHost();

        public const uint ERROR_ACCESS_DENIED = 5;
        public const uint ERROR_INVALID_PARAMETER = 87;
        public const uint ERROR_NOT_FOUND = 1168;
        public const uint ERROR_INVALID_WINDOW_HANDLE = 1400;

        /// <summary>The windows in z-order, top first.</summary>
        public List<NativeWindow> Windows = new List<NativeWindow>();
        public List<NativeDisplay> Displays = new List<NativeDisplay>();
        public List<NativeDesktop> Desktops = new List<NativeDesktop>();
        public uint CurrentDesktop;
        public uint DefaultDesktop;
        public List<NativeProfile> Profiles = new List<NativeProfile>();
        public List<NativeAction> Actions = new List<NativeAction>();
        /// <summary>The engine's current settings.</summary>
        public Dictionary<DM_SETTINGS, uint> Settings = new Dictionary<DM_SETTINGS, uint>();
        public List<List<NativeGrid>> SavedGrids = new List<List<NativeGrid>>();
        public HashSet<ulong> NotificationWindows = new HashSet<ulong>();
        public bool Running;
        public bool HookEnabled;
        public bool HotkeysEnabled;
        public bool MonGridOverlayShown;
        public uint LastError;
        public uint Foreground;
        public uint Focus;
        /// <summary>Pairs of thread ids whose input is attached, each as (a &lt;&lt; 32) | b.</summary>
        public HashSet<ulong> AttachedThreads = new HashSet<ulong>();
    }
}
