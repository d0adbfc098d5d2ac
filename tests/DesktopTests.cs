/*
 * Checks the desktop snapshot that Nview.getDesktopData builds from the host Machine.Start sets
 * up: desktop names and wallpapers, display work areas and grid cells, and the windows listed on
 * each desktop. xUnit creates a new DesktopTests for each test, and the constructor calls Start,
 * so every test begins from a fresh host. Desktop actions are checked by reading a new snapshot
 * after them, not by inspecting the host. The dump test captures the Trace output and counts its
 * lines.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Interop;
using Xunit;
using static Tests.Machine;

namespace Tests
{
    public class DesktopTests
    {
        public DesktopTests()
        {
            Start();
        }

        /// <summary>
        /// Turns a desktop's window list into raw handle values, in list order, so they compare
        /// directly with Machine's uint constants.
        /// </summary>
        static uint[] WindowsOn(DesktopData dd)
        {
            return dd.m_WindowDataVec.Select(w => (uint)w.hwnd.ToInt64()).ToArray();
        }

        [Fact]
        public void DesktopDataListsDesktopsDisplaysAndWindows()
        {
            DesktopDataList list = Nview.getDesktopData();

            // The desktops come back in the order Machine added them, and index 0 is current
            // because the host starts on Desk1.
            Assert.Equal(new[] { "Main", "Second" }, list.Select(d => d.strDesktopName));
            Assert.Equal(0, list.getCurrentDesktopIdx());
            Assert.Equal(Desk2, list[1].m_hDesktop);
            Assert.Equal("second.bmp", list[1].strWallpaper);
            Assert.True(list[1].m_bPerMonWallpaper);
            Assert.Equal(new[] { "left.bmp", "right.bmp" }, list[1].m_strPerMonWallpaper);
            Assert.Equal(2U, list[0].dwWallpaperMode);

            DisplayData second = list[0].m_DisplayDataList[1];
            Assert.Equal(@"\\.\DISPLAY2", second.m_strMonitorName);
            // The second display's work area is its full 1280x1024 rect minus 40 pixels at the
            // bottom, as Machine sets it.
            Assert.Equal(new Rect(1920, 0, 1280, 984), second.m_WorkAreaRect);
            Assert.Equal(2U, second.m_dwMonGridID);
            GridData right = list[0].m_DisplayDataList[0].m_GridData[1];
            Assert.Equal("right", right.m_strName);
            Assert.Equal(new Rect(960, 0, 960, 1040), right.m_Rect);

            // top of the z-order first; the hidden window left out; the clock on every desktop
            Assert.Equal(new[] { Editor, Browser, Clock }, WindowsOn(list[0]));
            Assert.Equal(new[] { Clock }, WindowsOn(list[1]));
            WindowData editor = list[0].m_WindowDataVec[0];
            Assert.Equal("editor.exe", editor.m_strAppName);
            Assert.Equal(@"C:\editor.exe", editor.strCmdLine);
            Assert.Equal(new Rect(100, 100, 800, 600), editor.m_Rect);
            // Clock keeps index 1, the desktop it belongs to in Machine, even though it is also
            // listed on desktop 0.
            Assert.Equal(1, list[1].m_WindowDataVec[0].m_desktopIdx);
            Assert.True(list[1].m_WindowDataVec[0].m_bVisibleOnAll);

            // With true passed to the constructor, the list is expected to include windows that
            // aren't visible, which getDesktopData leaves out.
            Assert.Contains(Hidden, WindowsOn(new DesktopDataList(true)[0]));
        }

        [Fact]
        public void TaskbarIsMarked()
        {
            // Changing only Browser's class is enough to flag it; the marks follow the list order
            // Editor, Browser, Clock.
            Window(Browser).ClassName = "Shell_TrayWnd";
            DesktopDataList list = Nview.getDesktopData();
            Assert.Equal(new[] { false, true, false }, list[0].m_WindowDataVec.Select(w => w.m_bIsTaskbar));
        }

        [Fact]
        public void DesktopActionsShowInTheNextRead()
        {
            DesktopData.activateDesktop(Desk2);
            Assert.Equal(1, Nview.getDesktopData().getCurrentDesktopIdx());

            DesktopData.moveWindowToDesktop(H(Editor), Desk2);
            DesktopDataList list = Nview.getDesktopData();
            // The moved window goes to the head of the second desktop's list, ahead of Clock.
            Assert.Equal(new[] { Editor, Clock }, WindowsOn(list[1]));
            Assert.Equal(1, list[1].m_WindowDataVec[0].m_desktopIdx);

            // the removed desktop's windows go to the default one, which becomes current
            DesktopData.removeDesktop(Desk2);
            list = Nview.getDesktopData();
            Assert.Single(list);
            Assert.Equal(0, list.getCurrentDesktopIdx());
            Assert.Equal(new[] { Editor, Browser, Clock }, WindowsOn(list[0]));
            // Zero means none of the three actions set an error.
            Assert.Equal(0U, Nview.getLastError());
        }

        [Fact]
        public void DumpWritesEveryDesktopDisplayAndWindow()
        {
            StringWriter output = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                Nview.getDesktopData().dump();
                // Flushed before the listener is removed so buffered trace text reaches the
                // StringWriter.
                Trace.Flush();
            }
            finally
            {
                // Removed in finally so later tests don't keep writing into this writer.
                Trace.Listeners.Remove(listener);
            }
            // Splitting on '\n' and trimming '\r' accepts either line ending, and dropping blank
            // lines leaves only content lines for the counts below.
            string[] lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l != "").ToArray();
            Assert.Equal("Dumping DesktopDataList:", lines[0]);
            // One handle line per desktop gives 2; the 4 hwnd lines match the 3 windows listed on
            // Main plus Clock on Second.
            Assert.Equal(2, lines.Count(l => l.StartsWith("handle(")));
            Assert.Equal(4, lines.Count(l => l.StartsWith("\tname(")));
            Assert.Equal(4, lines.Count(l => l.StartsWith("\thwnd(")));
            // 0x100 is Editor's handle, printed in hex.
            Assert.Contains(lines, l => l.StartsWith("\thwnd(0x100) app(editor.exe)"));
        }
    }
}
