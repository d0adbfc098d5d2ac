/*
 * Checks WindowData's placement calls against the rects, z-order and flags of the host's windows.
 * Rects are System.Windows.Rect values of x, y, width and height. ZOrder reads the host's window
 * list, whose order is treated as the z-order with the top first. Maximize calls leave a
 * pseudo-max state and a restore rect, which nvMaxRestore and ripOff read back.
 */
using System.Linq;
using System.Windows;
using Interop;
using Stubs;
using Xunit;
using static Tests.Machine;

namespace Tests
{
    public class WindowTests
    {
        /// <summary>
        /// Editor's rect as Machine creates it, which a restore must bring back.
        /// </summary>
        static readonly Rect EditorRect = new Rect(100, 100, 800, 600);

        public WindowTests()
        {
            Start();
        }

        static Rect RectOf(uint handle)
        {
            return Window(handle).Rect;
        }

        static uint[] ZOrder()
        {
            // The host's list order is taken as the z-order, top first.
            return Host.Windows.Select(w => w.Handle).ToArray();
        }

        [Fact]
        public void MaximizeToDisplayAndRestore()
        {
            // Display index 1 is the second display, so Editor fills its work area, from x 1920 to
            // 3200 and y 0 to 984.
            WindowData.maxToDisplay(H(Editor), 1);
            Assert.Equal(16, WindowData.getPseudoMaxState(H(Editor)));
            // Read through a fresh snapshot to confirm the engine's view matches.
            Assert.Equal(new Rect(1920, 0, 1280, 984), Nview.getDesktopData()[0].m_WindowDataVec[0].m_Rect);

            WindowData.nvMaxRestore(H(Editor));
            Assert.Equal(0, WindowData.getPseudoMaxState(H(Editor)));
            Assert.Equal(EditorRect, RectOf(Editor));
        }

        [Fact]
        public void MaximizeToGridsAndDesktop()
        {
            // Editor, spanning x 100 to 900, lies wholly in the first display's left cell and ends
            // up filling it.
            WindowData.maxToGrid(H(Editor), 1);
            Assert.Equal(new Rect(0, 0, 960, 1040), RectOf(Editor));
            Assert.Equal(128, WindowData.getPseudoMaxState(H(Editor)));

            // a display without grid cells gives its work area
            WindowData.maxToGrid(H(Browser), 2);
            Assert.Equal(new Rect(1920, 0, 1280, 984), RectOf(Browser));

            // the cell that overlaps the window most
            Window(Clock).Rect = new Rect(900, 0, 400, 100);
            // Clock spans x 900 to 1300, so 60 pixels fall in the left cell (0 to 960) and 340 in
            // the right cell (960 to 1920); the right cell wins.
            WindowData.nvMaxToGrid(H(Clock));
            Assert.Equal(new Rect(960, 0, 960, 1040), RectOf(Clock));

            // a second maximize keeps the first restore rect
            WindowData.nvMaxToDesktop(H(Editor));
            Assert.Equal(64, WindowData.getPseudoMaxState(H(Editor)));
            // The desktop rect is the union of both full display rects: 1920 + 1280 = 3200 wide
            // and the taller 1080 high.
            Assert.Equal(new Rect(0, 0, 3200, 1080), RectOf(Editor));
            Assert.Equal(EditorRect, Window(Editor).RestoreRect);
        }

        [Fact]
        public void SystemMaximizeFillsTheWindowsDisplay()
        {
            // A system maximize leaves no pseudo-max state, yet nvMaxRestore still returns the
            // browser to its original rect.
            WindowData.maximize(H(Browser));
            Assert.Equal(new Rect(1920, 0, 1280, 984), RectOf(Browser));
            Assert.Equal(0, WindowData.getPseudoMaxState(H(Browser)));
            WindowData.nvMaxRestore(H(Browser));
            Assert.Equal(new Rect(2000, 100, 600, 400), RectOf(Browser));
        }

        [Fact]
        public void RipOffRestoresAndPlacesTheRectAtTheTarget()
        {
            // An oversized rect makes the restore size differ from either display.
            Window(Editor).Rect = new Rect(0, 0, 3000, 2000);
            WindowData.maxToDisplay(H(Editor), 0);
            Rect r = new Rect();
            // The rip-off rect keeps the 3000x2000 restore size and moves its corner to the given
            // point.
            Assert.True(WindowData.ripOff(H(Editor), new Point(40, 50), ref r));
            Assert.Equal(new Rect(40, 50, 3000, 2000), r);
            Assert.Equal(0, WindowData.getPseudoMaxState(H(Editor)));

            // An unknown handle fails, leaves r unchanged and sets the invalid-handle error.
            Assert.False(WindowData.ripOff(H(0x999), new Point(1, 1), ref r));
            Assert.Equal(new Rect(40, 50, 3000, 2000), r);
            Assert.Equal(NativeHost.ERROR_INVALID_WINDOW_HANDLE, Nview.getLastError());
        }

        [Fact]
        public void MoveBehindPlacesTheWindowBelowAndKeepsTheOtherInFront()
        {
            Window(Clock).Minimized = true;
            // The order starts as Editor, Browser, Hidden, Clock; Clock lands just below Editor
            // and is no longer minimized, and Editor becomes the foreground window.
            WindowData.moveWindowBehindWindow(H(Clock), H(Editor));
            Assert.Equal(new[] { Editor, Clock, Browser, Hidden }, ZOrder());
            Assert.False(Window(Clock).Minimized);
            Assert.Equal(Editor, Host.Foreground);
        }

        [Fact]
        public void MoveBehindKeepsATopmostWindowOnTop()
        {
            // Topmost Clock is in front before the move and stays in front after it, with bit 8 of
            // its ExStyle still set.
            WindowData.setTopMost(H(Clock), true);
            WindowData.moveWindowBehindWindow(H(Clock), H(Editor));
            Assert.Equal(Clock, ZOrder()[0]);
            Assert.NotEqual(0L, Window(Clock).ExStyle & 8);
        }

        [Fact]
        public void ForegroundRefusedIsTakenByAttachingInput()
        {
            // The foreground starts on Browser, which is on OtherThread, not Editor's thread.
            Host.Foreground = Browser;
            WindowData.forceBEVWindowToForeground(H(Editor));
            Assert.Equal(Editor, Host.Foreground);
            Assert.Equal(Editor, Host.Focus);
            // No input attachment is left once the call returns.
            Assert.Empty(Host.AttachedThreads);
        }

        [Fact]
        public void TopMostSetsAndClearsTheTopmostBand()
        {
            WindowData.setTopMost(H(Browser), true);
            // Making Browser topmost lifts it to the head of the list.
            Assert.Equal(new[] { Browser, Editor, Hidden, Clock }, ZOrder());
            WindowData.setTopMost(H(Clock), true);
            WindowData.setTopMost(H(Browser), false);
            // Clearing Browser leaves it at the top of the normal windows, just below topmost
            // Clock, and clears bit 8 of its ExStyle.
            Assert.Equal(new[] { Clock, Browser, Editor, Hidden }, ZOrder());
            Assert.Equal(0L, Window(Browser).ExStyle & 8);
        }
    }
}
