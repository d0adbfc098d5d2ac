/*
 * Builds a small in-memory machine in NativeHost.Current (two side-by-side displays, two desktops,
 * three windows and one saved profile), then drives the Interop and nviewLib calls against it and
 * prints each result. Setup comes first because Module1's entries read NativeHost.Current at the
 * moment they run. The run switches desktops and moves a window, then maximizes and restores one,
 * then reads the profile list, one full profile and a profile that does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Interop;
using nviewLib;
using Stubs;
using Translated_Resources.Properties;

namespace Example
{
    /// <summary>
    /// Plays the host machine: fills the stand-in of stubs/ with what a user's machine would hold,
    /// then calls the two libraries as the desktop manager's UI would and prints each result.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // A new host has its engine neither running nor enabled, so these two flags make
            // NVWaitForNViewMain and NVIsHookEnabled report 1.
            NativeHost host = NativeHost.Current;
            host.Running = true;
            host.HookEnabled = true;
            // DISPLAY1's work area stops 40 pixels above its bottom, and its two grid cells split
            // that area at x = 960; DISPLAY2, with no grids, counts its whole work area as its one
            // cell.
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
            host.Displays.Add(new NativeDisplay
            {
                Name = @"\\.\DISPLAY2", ShortName = "2", MonGridId = 2,
                Rect = new Rect(1920, 0, 1280, 1024), WorkArea = new Rect(1920, 0, 1280, 984),
            });
            host.Desktops.Add(new NativeDesktop { Handle = 1, Name = "Work", Wallpaper = "work.bmp" });
            host.Desktops.Add(new NativeDesktop { Handle = 2, Name = "Games", Wallpaper = "games.bmp" });
            // Desktop 1 is both current and default, and DMRemoveDesktop refuses to remove the
            // default desktop.
            host.CurrentDesktop = host.DefaultDesktop = 1;
            // Windows get the calling thread's managed id, the value Module1's GetCurrentThreadId
            // returns, so SetForegroundWindow on them is not refused as coming from a foreign
            // thread.
            uint thread = (uint)Thread.CurrentThread.ManagedThreadId;
            host.Windows.Add(new NativeWindow { Handle = 0x1001, ThreadId = thread, Desktop = 1, AppName = "mail.exe", Rect = new Rect(100, 100, 800, 600) });
            host.Windows.Add(new NativeWindow { Handle = 0x1002, ThreadId = thread, Desktop = 1, AppName = "player.exe", Rect = new Rect(2000, 50, 640, 480) });
            host.Windows.Add(new NativeWindow { Handle = 0x1003, ThreadId = thread, Desktop = 1, AppName = "tray.exe", Visible = false });
            host.Actions.Add(new NativeAction
            {
                Handle = 1, Id = 1, IdName = "HK_SwitchDesktop", ParamFlags = 2, Type = ActionType.atDesktop,
                Name = intl.HK_SwitchDesktop, Description = intl.HK_SwitchDesktopDesc,
            });
            NativeProfile profile = new NativeProfile { Name = "Office", Description = "Mail on the left display" };
            profile.Settings[DM_SETTINGS.dmsEdgeSnap] = 1;
            // Action = 1 is the handle of the NativeAction added above, which HKGetActionInfo
            // looks up in Host.Actions.
            profile.Hotkeys.Add(new NativeHotkey { Handle = 1, Hotkey = 0x0332, Parameter = "Games", UiParameter = 2, Action = 1 });
            profile.Desktops.Add(new NativeDesktop { Name = "Work", Wallpaper = "work.bmp" });
            // Flags = 128 is the bit Module1 names APPFLAG_PSEUDOMAXGRID.
            profile.Apps.Add(new NativeSavedApp
            {
                AppName = "mail.exe", CmdLine = @"C:\Programs\mail.exe", Parameters = "/inbox",
                Rect = new Rect(0, 0, 960, 1040), RestoreRect = new Rect(100, 100, 800, 600), Flags = 128,
            });
            host.Profiles.Add(profile);

            Console.WriteLine("Strings: {0} | {1} | {2}", intl.Desktop_Manager, intl.HK_SwitchDesktop, intl.Load_profile_ellipsis);

            PrintDesktops();
            DesktopData.activateDesktop(2);
            DesktopData.moveWindowToDesktop(new IntPtr(0x1002), 2);
            Console.WriteLine("After activateDesktop(2) and moveWindowToDesktop(player.exe, 2):");
            PrintDesktops();

            IntPtr mail = new IntPtr(0x1001);
            // In Host.Displays, index 1 is DISPLAY2. The engine's first maximize keeps mail.exe's
            // rect 100,100,800,600 as its restore rect.
            WindowData.maxToDisplay(mail, 1);
            // [0][0] relies on Work being the first desktop and mail.exe being its first window.
            Console.WriteLine("maxToDisplay(mail.exe, 1): rect {0}, pseudo-max state {1}",
                Nview.getDesktopData()[0].m_WindowDataVec[0].m_Rect, WindowData.getPseudoMaxState(mail));
            WindowData.nvMaxRestore(mail);
            Console.WriteLine("nvMaxRestore(mail.exe): rect {0}, pseudo-max state {1}",
                Nview.getDesktopData()[0].m_WindowDataVec[0].m_Rect, WindowData.getPseudoMaxState(mail));

            Console.WriteLine("Profiles: {0}", string.Join(", ", Nview.getProfileNames()));
            ProfileData office = Nview.getProfileData("Office", true, true);
            // Office holds exactly one hotkey and one app, so index 0 reaches each.
            HotkeyCommand hotkey = office.HotkeyDataList[0];
            WindowData app = office.m_DesktopDataList[0].m_WindowDataVec[0];
            Console.WriteLine("Profile {0} ({1}): edge snap {2}, hotkey 0x{3:x} {4} \"{5}\", app {6} {7} at {8}",
                office.strName, office.strDescription, office.bEdgeSnapEnabled, hotkey.hotkey, hotkey.action.ActionName,
                hotkey.szParameter, app.strCmdLine, app.strCmdLineParameters, app.m_Rect);
            // No profile is named Nowhere, and the engine's profile lookup sets LastError to
            // ERROR_NOT_FOUND (1168) on such a miss.
            ProfileData missing = Nview.getProfileData("Nowhere", true, true);
            Console.WriteLine("Profile Nowhere: valid {0}, getLastError {1}", missing.bCoreSettingsValid, Nview.getLastError());
        }

        static void PrintDesktops()
        {
            DesktopDataList desktops = Nview.getDesktopData();
            foreach (DesktopData dd in desktops)
                Console.WriteLine("  {0}: {1}", dd.strDesktopName, string.Join(", ", dd.m_WindowDataVec.Select(w => w.m_strAppName)));
            Console.WriteLine("  current desktop index: {0}", desktops.getCurrentDesktopIdx());
        }
    }
}
