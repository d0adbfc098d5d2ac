/*
 * Checks Nview's engine-level calls against the NativeHost fields they change: notification
 * windows, the running flag behind the load and unload waits, the enabled flag, grid settings and
 * overlay, saved grids, and the last-error code. Start runs before each test, so each one sees a
 * running host on Desk1 with no error set.
 */
using System.Linq;
using Interop;
using nviewLib;
using Stubs;
using Xunit;
using static Tests.Machine;

namespace Tests
{
    public class EngineTests
    {
        public EngineTests()
        {
            Start();
        }

        [Fact]
        public void NotificationWindowIsRegisteredAndUnregistered()
        {
            Nview.RegisterNotificationWindow(H(Editor));
            Assert.Contains((ulong)Editor, Host.NotificationWindows);
            Nview.UnregisterNotificationWindow(H(Editor));
            Assert.Empty(Host.NotificationWindows);
        }

        [Fact]
        public void WaitsTellWhetherTheEngineRuns()
        {
            Nview nview = new Nview();
            // With Running true the load wait succeeds and the unload wait returns false; clearing
            // Running reverses both results.
            Assert.True(nview.WaitForNViewLoad(100));
            Assert.False(nview.WaitForNViewUnload(100));
            Host.Running = false;
            Assert.False(nview.WaitForNViewLoad(100));
            Assert.True(nview.WaitForNViewUnload(100));
        }

        [Fact]
        public void EnabledStateIsSetAndRead()
        {
            Nview.SetNviewEnabled(true);
            Assert.True(Host.HookEnabled);
            Assert.True(Nview.GetNviewEnabled());
            Nview.SetNviewEnabled(false);
            Assert.False(Nview.GetNviewEnabled());
        }

        [Fact]
        public void GridSettingsReachTheEngine()
        {
            new Nview().SetPerDesktopGridlinesEnabled(true);
            // The boolean reaches the engine as setting value 1 or 0.
            Assert.Equal(1U, Host.Settings[DM_SETTINGS.dmsPerDesktopGridlines]);
            new Nview().SetPerDesktopGridlinesEnabled(false);
            Assert.Equal(0U, Host.Settings[DM_SETTINGS.dmsPerDesktopGridlines]);

            Nview.showMonGridIDOverlay(true);
            Assert.True(Host.MonGridOverlayShown);
            Nview.showMonGridIDOverlay(false);
            Assert.False(Host.MonGridOverlayShown);

            Nview.SaveGrids();
            // Changing the live grid after SaveGrids must leave the saved copy unchanged, so it
            // still holds the 960-wide left cell.
            Host.Displays[0].Grids[0].Rect = new System.Windows.Rect(0, 0, 1, 1);
            Assert.Equal(new[] { "left", "right" }, Host.SavedGrids[0].Select(g => g.Name));
            Assert.Equal(new System.Windows.Rect(0, 0, 960, 1040), Host.SavedGrids[0][0].Rect);
            // The second display has no grid cells, so its saved list is empty.
            Assert.Empty(Host.SavedGrids[1]);
        }

        [Fact]
        public void LastErrorTellsWhyACallFailed()
        {
            Assert.Equal(0U, Nview.getLastError());
            DesktopData.removeDesktop(Desk1);
            // Desk1 is the host's default desktop; removing it is refused with access denied, and
            // both desktops remain.
            Assert.Equal(NativeHost.ERROR_ACCESS_DENIED, Nview.getLastError());
            Assert.Equal(2, Host.Desktops.Count);
            // 0x99 matches no desktop handle, so the call fails with invalid parameter and the
            // current desktop stays Desk1.
            DesktopData.activateDesktop(0x99);
            Assert.Equal(NativeHost.ERROR_INVALID_PARAMETER, Nview.getLastError());
            Assert.Equal(Desk1, Host.CurrentDesktop);
        }
    }
}
