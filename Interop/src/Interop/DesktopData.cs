/*
 * Builds a managed snapshot of the native engine's virtual desktops, together with the displays
 * and their grids and the top-level windows on each desktop. The DesktopDataList constructor works
 * in three passes: displays, then desktops, then a walk of the window z-order. Displays are read
 * first so that every desktop can point at one shared display list. Desktops are read before
 * windows so that each window can be matched against desktops already in the list. The static
 * members of DesktopData pass moves, activation and removal straight to the engine by desktop
 * handle, and dump writes the whole snapshot to debug output.
 */
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;
using nviewLib;

namespace Interop
{
   /// <summary>
   /// One virtual desktop with its wallpaper settings, windows and displays.
   /// </summary>
   public class DesktopData
   {
      /// <summary>
      /// The window list is created before zero() runs, because zero() clears it.
      /// </summary>
      public DesktopData()
      {
         m_WindowDataVec = new WindowDataList();
         zero();
      }

      /// <summary>
      /// Resets handle, wallpaper mode and flag, and empties both lists; name, wallpaper path and
      /// display list are not touched.
      /// </summary>
      public void zero()
      {
         // Handle 0 is the cleared state here; engine handles read later replace it.
         m_hDesktop = 0;
         dwWallpaperMode = 0;
         m_bPerMonWallpaper = false;
         m_strPerMonWallpaper.Clear();
         m_WindowDataVec.Clear();
      }

      public void dump()
      {
         // The handle is printed in hex, so a handle of 26 shows as handle(0x1a).
         Debug.WriteLine("handle(0x{0}) name({1}) wallpaper({2}) style({3}) dwPermonWallpaperEnabled({4})",
            m_hDesktop.ToString("x"), strDesktopName, strWallpaper, dwWallpaperMode, m_bPerMonWallpaper);
         // The display list is never created here, so dump needs it set from outside first.
         m_DisplayDataList.dump();
         m_WindowDataVec.dump();
      }

      private string _strDesktopName;

      public uint m_hDesktop;
      public string strDesktopName
      {
         get { return _strDesktopName;  }
         set { _strDesktopName = value; }
      }
      public string strWallpaper;
      public uint   dwWallpaperMode;
      public bool   m_bPerMonWallpaper;
      /// <summary>
      /// Readonly, so the list is only ever cleared and never replaced.
      /// </summary>
      public readonly List<string> m_strPerMonWallpaper = new List<string>();

      public WindowDataList     m_WindowDataVec;
      public DisplayDataList    m_DisplayDataList;

      /// <summary>
      /// The IntPtr is turned into the native window pointer that the engine call takes; desktop is
      /// an engine handle, not a list index.
      /// </summary>
      public unsafe static void moveWindowToDesktop(System.IntPtr hwnd, uint desktop)
      {
         // The move always forces no association.
         Module1.DMMoveToDesktop((HWND__*)hwnd.ToPointer(), desktop, DMAssocMode.dmamForceNoAssoc);
      }
      /// <summary>
      /// Takes the engine handle held in m_hDesktop, not a position in DesktopDataList.
      /// </summary>
      public static void activateDesktop(uint hDesktop)
      {
         Module1.DMSetCurrentDesktop(hDesktop);
      }
      public static void removeDesktop(uint hDesktop)
      {
         Module1.DMRemoveDesktop(hDesktop);
      }
   }

    /// <summary>
    /// The engine's desktops, in its order. The current and default desktop indexes are read
    /// with them; a list made empty keeps them at zero.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    public class DesktopDataList : List<DesktopData>, System.IDisposable
    {
        public DesktopDataList()
        {
        }

        /// <summary>
        /// Reads every desktop with the displays and the windows on it, top of the z-order first.
        /// A window visible on all desktops is listed on each; hidden windows only when asked for.
        /// </summary>
        public unsafe DesktopDataList([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bIncludeHiddenWindows)
        {
            // Two MAX_PATH stack buffers are reused for every string the engine returns, and 260
            // is passed as their capacity each time. Each result is copied out with new string,
            // which reads up to the first null, before the next call overwrites the buffer.
            char* szText = stackalloc char[260 /* MAX_PATH */];
            char* szShortName = stackalloc char[260 /* MAX_PATH */];
            tagRECT rect, workRect;

            // This one list object is assigned to every desktop below, so all desktops share the
            // same DisplayData entries.
            DisplayDataList displays = new DisplayDataList();
            uint displayCount = Module1.NVGetDisplayCount();
            for (uint i = 0; i < displayCount; i++)
            {
                DisplayData disp = new DisplayData();
                uint monGridID;
                Module1.NVGetDisplayInfo(i, szText, szShortName, 260, &rect, &workRect, &monGridID);
                disp.m_strMonitorName = new string(szText);
                disp.m_strShortMonName = new string(szShortName);
                disp.m_Rect = Nview.NATURAL_RectFromRECT(rect);
                disp.m_WorkAreaRect = Nview.NATURAL_RectFromRECT(workRect);
                disp.m_dwMonGridID = monGridID;
                disp.m_GridData = new List<GridData>();
                // Grids are asked for by display position i, the same index used for the display
                // info just above.
                uint gridCount = Module1.NVGetGridCount(i);
                for (uint grid = 0; grid < gridCount; grid++)
                {
                    GridData gd = new GridData();
                    Module1.NVGetGridRect(i, grid, szText, 260, &rect);
                    gd.m_strName = new string(szText);
                    gd.m_Rect = Nview.NATURAL_RectFromRECT(rect);
                    disp.m_GridData.Add(gd);
                }
                displays.Add(disp);
            }

            // Both handles are read before the loop, and each desktop's handle is compared with
            // them to record list positions. If no handle matches, the index fields keep their
            // default of 0.
            uint hCurrent = Module1.DMGetCurrentDesktop();
            uint hDefault = Module1.DMGetDefaultDesktop();
            uint desktopCount = Module1.DMGetDesktopCount();
            for (uint i = 0; i < desktopCount; i++)
            {
                DesktopData dd = new DesktopData();
                dd.m_hDesktop = Module1.DMGetDesktop(i);
                Module1.DMGetDesktopName(dd.m_hDesktop, szText, 260);
                dd.strDesktopName = new string(szText);
                uint dwMode;
                int bPerMon;
                Module1.DMGetDesktopWallpaper(dd.m_hDesktop, szText, 260, &dwMode, &bPerMon);
                dd.strWallpaper = new string(szText);
                dd.dwWallpaperMode = dwMode;
                dd.m_bPerMonWallpaper = bPerMon != 0;
                // The per-monitor wallpaper list gets one entry per display, in display order,
                // even when the per-monitor flag is off. With two displays there are two entries
                // at positions 0 and 1.
                for (uint disp = 0; disp < displayCount; disp++)
                {
                    Module1.DMGetPerMonWallpaper(dd.m_hDesktop, disp, szText, 260);
                    dd.m_strPerMonWallpaper.Add(new string(szText));
                }
                dd.m_DisplayDataList = displays;
                if (dd.m_hDesktop == hCurrent)
                    m_iCurrentDeskIdx = (int)i;
                if (dd.m_hDesktop == hDefault)
                    m_iDefaultDeskIdx = (int)i;
                Add(dd);
            }

            // GetTopWindow(null) starts at the top-level window at the top of the z-order, and
            // GW_HWNDNEXT steps downward. The loop ends when GetWindow returns null.
            for (HWND__* hwnd = Module1.GetTopWindow(null); hwnd != null; hwnd = Module1.GetWindow(hwnd, 2 /* GW_HWNDNEXT */))
            {
                if (!bIncludeHiddenWindows && Module1.IsWindowVisible(hwnd) == 0)
                    continue;
                WindowData wd = new WindowData();
                wd.hwnd = new System.IntPtr(hwnd);
                Module1.NVGetAppName(hwnd, szText, 260);
                wd.m_strAppName = new string(szText);
                Module1.NVGetAppCmdLine(hwnd, szText, 260);
                wd.strCmdLine = new string(szText);
                Module1.GetWindowRect(hwnd, &rect);
                wd.m_Rect = Nview.NATURAL_RectFromRECT(rect);
                Module1.NVGetRestoreRect(hwnd, &rect);
                wd.m_RestoreRect = Nview.NATURAL_RectFromRECT(rect);
                wd.dwWindowStateFlags = Module1.NVGetAppFlags(hwnd);
                wd.m_bVisibleOnAll = (wd.dwWindowStateFlags & Nview.NVIEW_APPFLAG_VOA) != 0;
                Module1.GetClassNameW(hwnd, szText, 260);
                // Only the exact class name Shell_TrayWnd marks the taskbar.
                wd.m_bIsTaskbar = new string(szText) == "Shell_TrayWnd";
                uint hDesktop = Module1.DMGetWindowDesktop(hwnd);
                // Desktops are already in the list, so the engine's desktop handle can be turned
                // into a list position. FindIndex gives -1 when no desktop has that handle.
                wd.m_desktopIdx = FindIndex(dd => dd.m_hDesktop == hDesktop);
                foreach (DesktopData dd in this)
                {
                    // One WindowData object is added to several lists when it is visible on all
                    // desktops. It keeps the single m_desktopIdx found above, so a change through
                    // one desktop's list shows in all of them.
                    if (wd.m_bVisibleOnAll || dd.m_hDesktop == hDesktop)
                        dd.m_WindowDataVec.Add(wd);
                }
            }
        }

        private void ReleaseResources()
        {
        }

        public void dump()
        {
            Debug.WriteLine("Dumping DesktopDataList:");
            foreach (DesktopData dd in this)
            {
                dd.dump();
            }
        }

        /// <summary>
        /// Returns a position in this list, not an engine handle.
        /// </summary>
        public System.Int32 getCurrentDesktopIdx()
        {
            return m_iCurrentDeskIdx;
        }

        int m_iCurrentDeskIdx, m_iDefaultDeskIdx;

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.ReleaseResources();
        }
        /// <summary>
        /// This calls Dispose(true) and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
