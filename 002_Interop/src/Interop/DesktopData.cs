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
         m_hDesktop = 0;
         dwWallpaperMode = 0;
         m_bPerMonWallpaper = false;
         m_strPerMonWallpaper.Clear();
         m_WindowDataVec.Clear();
      }

      public void dump()
      {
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

      public unsafe static void moveWindowToDesktop(System.IntPtr hwnd, uint desktop)
      {
         // The move always forces no association.
         Module1.DMMoveToDesktop((HWND__*)hwnd.ToPointer(), desktop, DMAssocMode.dmamForceNoAssoc);
      }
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
    /// The current and default desktop indexes are private and never set here, so they stay zero.
    /// </summary>
    [System.Reflection.DefaultMemberAttribute("Item")]
    public class DesktopDataList : List<DesktopData>, System.IDisposable
    {
        public DesktopDataList()
        {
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
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
