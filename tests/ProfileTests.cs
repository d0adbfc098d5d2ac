/*
 * Checks how profiles stored in the engine are read back through Nview.getProfileData, and how
 * hotkey actions classify themselves. Every value asserted comes from the Work profile built by
 * Machine.Start: two settings, one hotkey tied to the single action, two desktops and one saved
 * app. The first boolean argument asks for core settings and hotkeys, the second for the desktop
 * and application list, and parts not asked for stay unset. A missing name gives an empty result
 * plus an error code. The last test drives HotkeyAction's checks directly, without the host.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Interop;
using nviewLib;
using Stubs;
using Xunit;
using static Tests.Machine;

namespace Tests
{
    public class ProfileTests
    {
        public ProfileTests()
        {
            Start();
        }

        [Fact]
        public void ProfileNamesComeInTheEnginesOrder()
        {
            // Work was added to the host before Home, so this is the host's list order.
            Assert.Equal(new[] { "Work", "Home" }, Nview.getProfileNames());
        }

        [Fact]
        public void ProfileDataReadsSettingsHotkeysAndApplications()
        {
            ProfileData profile = Nview.getProfileData("Work", true, true);

            Assert.Equal("Work", profile.strName);
            Assert.Equal("Office setup", profile.strDescription);
            Assert.True(profile.bCoreSettingsValid);
            Assert.True(profile.bPerDesktopGridlinesEnabled);
            // Work sets only gridlines and pixel align, so edge snap, left unset, reads false.
            Assert.False(profile.bEdgeSnapEnabled);
            Assert.Equal(10, profile.nPixelAlign);

            // Single also checks that Work holds exactly one hotkey.
            HotkeyCommand hotkey = profile.HotkeyDataList.Single();
            Assert.Equal(7U, hotkey.hCommand);
            Assert.Equal(0x0331U, hotkey.hotkey);
            Assert.Equal(1U, hotkey.uiMonGridID);
            Assert.Equal("Second", hotkey.szParameter);
            Assert.Equal(2U, hotkey.uiParameter);
            // The hotkey stores only action handle 3; the id, names and description come from the
            // host action with that handle.
            Assert.Equal(12U, hotkey.action.ActionID);
            Assert.Equal("HK_SwitchDesktop", hotkey.action.ActionIDName);
            Assert.Equal("Switch desktop", hotkey.action.ActionName);
            Assert.Equal("Switches to the chosen desktop.", hotkey.action.ActionDescription);
            Assert.True(hotkey.action.IsDesktopHotkey());
            // ActionType atDesktop makes it a desktop hotkey, and ParamFlags 2 makes its parameter
            // a desktop.
            Assert.True(hotkey.action.IsParamDesktop());

            Assert.True(profile.bAppInfoValid);
            Assert.Equal(new[] { "Main", "Second" }, profile.m_DesktopDataList.Select(d => d.strDesktopName));
            Assert.Equal("main.bmp", profile.m_DesktopDataList[0].strWallpaper);
            // The app is filed under desktop index 1, so the first desktop lists no windows.
            Assert.Empty(profile.m_DesktopDataList[0].m_WindowDataVec);
            WindowData app = profile.m_DesktopDataList[1].m_WindowDataVec.Single();
            Assert.Equal("editor.exe", app.m_strAppName);
            Assert.Equal(@"C:\editor.exe", app.strCmdLine);
            Assert.Equal("notes.txt", app.strCmdLineParameters);
            Assert.Equal(new Rect(0, 0, 960, 1040), app.m_Rect);
            Assert.Equal(new Rect(50, 50, 640, 480), app.m_RestoreRect);
            // The flags were stored as 128 | 1, which is 129.
            Assert.Equal(129U, app.dwWindowStateFlags);
            Assert.Equal(1, app.m_desktopIdx);
            Assert.True(app.m_bVisibleOnAll);
            // Called only to run dump over a profile's list; nothing is asserted on its output.
            profile.m_DesktopDataList.dump();
        }

        [Fact]
        public void ProfileDataReadsOnlyWhatItsFlagsAskFor()
        {
            // Core only: settings are valid, and the desktop list stays null rather than empty.
            ProfileData core = Nview.getProfileData("Work", true, false);
            Assert.True(core.bCoreSettingsValid);
            Assert.False(core.bAppInfoValid);
            Assert.Null(core.m_DesktopDataList);

            // Apps only: hotkeys stay null and settings keep their defaults, so gridlines reads
            // false even though Work enables it.
            ProfileData apps = Nview.getProfileData("Work", false, true);
            Assert.False(apps.bCoreSettingsValid);
            Assert.Null(apps.HotkeyDataList);
            Assert.False(apps.bPerDesktopGridlinesEnabled);
            Assert.True(apps.bAppInfoValid);
        }

        [Fact]
        public void MissingProfileIsInvalidWithAnError()
        {
            ProfileData profile = Nview.getProfileData("Gone", true, true);
            Assert.False(profile.bCoreSettingsValid);
            Assert.False(profile.bAppInfoValid);
            // Nothing is filled in, so the name stays null rather than echoing "Gone".
            Assert.Null(profile.strName);
            Assert.Null(profile.HotkeyDataList);
            Assert.Equal(NativeHost.ERROR_NOT_FOUND, Nview.getLastError());
        }

        [Fact]
        public void HotkeysAreEnabledDisabledAndRemoved()
        {
            HotkeyCommand.enableHotkeys();
            Assert.True(Host.HotkeysEnabled);
            HotkeyCommand.disableHotkeys();
            Assert.False(Host.HotkeysEnabled);

            // Removes through one read and checks with a second read, so the removal must reach
            // the host, not just the returned copy.
            Nview.getProfileData("Work", true, false).HotkeyDataList[0].remove();
            Assert.Empty(Nview.getProfileData("Work", true, false).HotkeyDataList);
            Assert.Equal(0U, Nview.getLastError());
        }

        [Fact]
        public void ActionTypesAndParamFlagsClassifyTheAction()
        {
            // One action is reused; each loop sets only the field it tests, so the other field
            // keeps its earlier value.
            HotkeyAction action = new HotkeyAction();
            Dictionary<ActionType, bool[]> kinds = new Dictionary<ActionType, bool[]>
            {
                { ActionType.atSystem, new[] { true, false, false } },
                { ActionType.atDesktop, new[] { true, false, false } },
                { ActionType.atWindow, new[] { false, true, false } },
                { ActionType.atMonitor, new[] { false, true, false } },
                { ActionType.atApp, new[] { false, true, false } },
                { ActionType.atMiscellaneous, new[] { false, false, true } },
            };
            // Each row gives the expected desktop, window and miscellaneous results: system and
            // desktop actions count as desktop hotkeys, and window, monitor and app actions count
            // as window hotkeys.
            foreach (KeyValuePair<ActionType, bool[]> kind in kinds)
            {
                action.actionType = kind.Key;
                Assert.Equal(kind.Value, new[] { action.IsDesktopHotkey(), action.IsWindowHotkey(), action.IsMiscellaneousHotkey() });
            }

            // 0x6 is 2 | 4 and 0x9 is 1 | 8; each value turns on exactly two of the app, desktop,
            // monitor and profile checks, with no check true for both. Since ParamFlags 2 gives
            // desktop in the profile test, 4 is the monitor bit.
            Dictionary<uint, bool[]> paramFlags = new Dictionary<uint, bool[]>
            {
                { 0x6, new[] { false, true, true, false } },
                { 0x9, new[] { true, false, false, true } },
            };
            foreach (KeyValuePair<uint, bool[]> flags in paramFlags)
            {
                action.dwParamFlags = flags.Key;
                Assert.Equal(flags.Value, new[] { action.IsParamApp(), action.IsParamDesktop(), action.IsParamMonitor(), action.IsParamProfile() });
            }
        }
    }
}
