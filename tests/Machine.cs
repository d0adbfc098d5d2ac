/*
 * Builds the machine state that every test starts from and gives short helpers to reach it. Start
 * fills a new NativeHost and then installs it as NativeHost.Current; each test class calls it from
 * its constructor, so each test replaces the previous host. Because that host is a single static
 * value that tests also change, the assembly attribute turns off parallel test runs. The handle
 * constants let tests compare raw values read back through Interop.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using nviewLib;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A host machine for the tests: two displays (the first with two grid cells), two desktops,
    /// four windows (one hidden, one visible on all desktops) and two saved profiles.
    /// </summary>
    static class Machine
    {
        public const uint Desk1 = 0x10, Desk2 = 0x20;
        public const uint Editor = 0x100, Browser = 0x200, Hidden = 0x300, Clock = 0x400;
        /// <summary>
        /// A thread id different from the test thread's, given to every window except Editor.
        /// </summary>
        public const uint OtherThread = 999999;

        public static NativeHost Host
        {
            // Read on each access, so it follows whichever host the latest Start installed.
            get { return NativeHost.Current; }
        }

        public static void Start()
        {
            // Editor gets the running test's managed thread id and the other windows get
            // OtherThread, so the host sees windows on two different threads.
            uint thisThread = (uint)Thread.CurrentThread.ManagedThreadId;
            // Desk1 is both current and default; the tests on removing desktops depend on the
            // default being Desk1.
            NativeHost host = new NativeHost { Running = true, CurrentDesktop = Desk1, DefaultDesktop = Desk1 };
            host.Displays.Add(new NativeDisplay
            {
                Name = @"\\.\DISPLAY1", ShortName = "1", MonGridId = 1,
                Rect = new Rect(0, 0, 1920, 1080), WorkArea = new Rect(0, 0, 1920, 1040),
                Grids = new List<NativeGrid>
                {
                    new NativeGrid { Name = "left", Rect = new Rect(0, 0, 960, 1040) },
                    new NativeGrid { Name = "right", Rect = new Rect(960, 0, 960, 1040) },
                },
            });
            // This display sits to the right of the first, spanning x 1920 to 3200, so both
            // together cover 3200x1080; it is given no grid cells.
            host.Displays.Add(new NativeDisplay
            {
                Name = @"\\.\DISPLAY2", ShortName = "2", MonGridId = 2,
                Rect = new Rect(1920, 0, 1280, 1024), WorkArea = new Rect(1920, 0, 1280, 984),
            });
            host.Desktops.Add(new NativeDesktop { Handle = Desk1, Name = "Main", Wallpaper = "main.bmp", WallpaperMode = 2 });
            host.Desktops.Add(new NativeDesktop
            {
                Handle = Desk2, Name = "Second", Wallpaper = "second.bmp", PerMonWallpaper = true,
                PerMonWallpapers = new List<string> { "left.bmp", "right.bmp" },
            });
            host.Windows.Add(new NativeWindow
            {
                Handle = Editor, ThreadId = thisThread, Desktop = Desk1, AppName = "editor.exe",
                CmdLine = @"C:\editor.exe", Rect = new Rect(100, 100, 800, 600),
            });
            host.Windows.Add(new NativeWindow
            {
                Handle = Browser, ThreadId = OtherThread, Desktop = Desk1, AppName = "browser.exe",
                Rect = new Rect(2000, 100, 600, 400), ClassName = "BrowserFrame",
            });
            // With Visible false, Hidden stays out of the default desktop snapshot.
            host.Windows.Add(new NativeWindow { Handle = Hidden, ThreadId = OtherThread, Desktop = Desk1, Visible = false });
            // The tests expect AppFlags 1 to make Clock appear on every desktop.
            host.Windows.Add(new NativeWindow
            {
                Handle = Clock, ThreadId = OtherThread, Desktop = Desk2, AppName = "clock.exe", AppFlags = 1,
                Rect = new Rect(10, 10, 100, 100),
            });
            // Handle 3 is what the Work profile's hotkey refers to; reading the profile resolves
            // it to id 12 and these texts.
            host.Actions.Add(new NativeAction
            {
                Handle = 3, Id = 12, IdName = "HK_SwitchDesktop", ParamFlags = 2, Name = "Switch desktop",
                Description = "Switches to the chosen desktop.", Type = ActionType.atDesktop,
            });
            NativeProfile work = new NativeProfile { Name = "Work", Description = "Office setup" };
            work.Settings[DM_SETTINGS.dmsPerDesktopGridlines] = 1;
            work.Settings[DM_SETTINGS.dmsPixelAlign] = 10;
            // Action = 3 links this hotkey to the action registered above.
            work.Hotkeys.Add(new NativeHotkey { Handle = 7, Hotkey = 0x0331, MonGridId = 1, Parameter = "Second", UiParameter = 2, Action = 3 });
            work.Desktops.Add(new NativeDesktop { Name = "Main", Wallpaper = "main.bmp" });
            work.Desktops.Add(new NativeDesktop { Name = "Second" });
            // DesktopIdx 1 files this app under the profile's second desktop, and Flags 128 | 1 is
            // read back as 129.
            work.Apps.Add(new NativeSavedApp
            {
                AppName = "editor.exe", CmdLine = @"C:\editor.exe", Parameters = "notes.txt", DesktopIdx = 1,
                Rect = new Rect(0, 0, 960, 1040), RestoreRect = new Rect(50, 50, 640, 480), Flags = 128 | 1,
            });
            host.Profiles.Add(work);
            host.Profiles.Add(new NativeProfile { Name = "Home" });
            // Installed only after all its lists are filled.
            NativeHost.Current = host;
        }

        public static NativeWindow Window(uint handle)
        {
            // Returns null when no window has the handle.
            return Host.Windows.Find(w => w.Handle == handle);
        }

        public static System.IntPtr H(uint handle)
        {
            // Wraps a raw handle as the IntPtr that the Interop calls take.
            return new System.IntPtr(handle);
        }
    }
}
