/*
 * Describes top-level windows and moves, maximizes, restores and reorders them. WindowData carries
 * one window's handle, bounds, app and launch details. Its static methods cast an IntPtr handle to
 * a native HWND__ pointer and call Module1 window functions. moveWindowBehindWindow reorders one
 * window behind another and then returns foreground to that other window through
 * forceBEVWindowToForeground.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using nviewLib;

namespace Interop
{
    public class WindowData
    {
        public WindowData()
        {
            m_desktopIdx = 0;
            hwnd = IntPtr.Zero;
            m_bVisibleOnAll = false;
            m_bIsTaskbar = false;
            m_strAppName = "";
        }

        public IntPtr hwnd;                                       /* Application's primary window handle         */

        private Rect _rect;
        private Rect _restoreRect;

        /// <summary>
        /// Rect is a struct, so the getter returns a copy. Change a window's bounds by assigning a
        /// whole Rect.
        /// </summary>
        public Rect m_Rect
        {
            get { return _rect; }
            set { _rect = value; }
        }
        public Rect m_RestoreRect
        {
            get { return _restoreRect; }
            set { _restoreRect = value; }
        }

        public string m_strAppName;                               /* Representative module name for application  */
        public string strExclusiveAppName;
        public string strCmdLine;                                 /* Launch path for application                 */
        public string strCmdLineParameters;                       /* Launch parameters                           */
        public UInt32 dwWindowStateFlags;
        public string strModernAppPath;                           /* Path to .exe for modern apps process        */

        public int m_desktopIdx;                                  /* desktop index (for quick reference) */
        public bool m_bVisibleOnAll;                              /* window is visible on all displays */
        public bool m_bIsTaskbar;

        /// <summary>
        /// Writes a tab-indented line to debug output.
        /// </summary>
        public void dump()
        {
            Debug.WriteLine("\thwnd(0x{0}) app({1}) rect({2}) restoreR({3}) flags(0x{4}) desk({5}) voa({6})",
                hwnd.ToString("x"), m_strAppName, m_Rect.ToString(), m_RestoreRect.ToString(),
                dwWindowStateFlags.ToString("x"), m_desktopIdx, m_bVisibleOnAll);
        }

        /// <summary>
        /// NVRestore restores the window and returns its restore size packed in a long, with the
        /// width in the high 32 bits and the height in the low 32. For example, 0x0000032000000258
        /// gives width 800 and height 600, and the rectangle is placed at targetPos. A zero result
        /// returns false and leaves r unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool ripOff(IntPtr hwnd, System.Windows.Point targetPos, ref System.Windows.Rect r)
        {
            long restoreSize = Module1.NVRestore((HWND__*)hwnd.ToPointer()); // Must restore window to get launch size
            if (restoreSize != 0)
            {
                r.X = targetPos.X;
                r.Y = targetPos.Y;
                r.Width = restoreSize >> 32;
                r.Height = (int)restoreSize;
                return true;
            }
            else
                return false;
        }
        public unsafe static int getPseudoMaxState(IntPtr _hwnd)
        {
            return (int)Module1.NVGetPseudoMaxState((HWND__*)_hwnd.ToPointer());
        }
        public unsafe static void maxToDisplay( IntPtr hwnd, UInt32 displayIdx )
        {
            Module1.NVMaxToDisplay( (HWND__*)hwnd.ToPointer(), (int)displayIdx );
        }
        public unsafe static void maxToGrid(IntPtr hwnd, UInt32 monGridId)
        {
            Module1.NVMaxToGrid((HWND__*)hwnd.ToPointer(), 0, monGridId);
        }
        public unsafe static void nvMaxToGrid( IntPtr hwnd )
        {
            Module1.NVMaxToOverlapGrid( (HWND__*)hwnd.ToPointer() );
        }
        public unsafe static void nvMaxToDesktop( IntPtr hwnd )
        {
            Module1.NVMaxToDesktop( (HWND__*)hwnd.ToPointer() );
        }
        /// <summary>
        /// Makes the same native call that ripOff uses, but throws away the returned size.
        /// </summary>
        public unsafe static void nvMaxRestore( IntPtr _hwnd )
        {
            Module1.NVRestore( (HWND__*)_hwnd.ToPointer() );
        }
        public unsafe static void maximize( IntPtr hwnd )                           /* maximize a window (not pseudo-maximize */
        {
            Module1.SendMessageW( (HWND__*)hwnd.ToPointer(), 0x112/*WM_SYSCOMMAND*/, 0xF030 /* maximize */ , 0 );
        }
        /// <summary>
        /// Puts hwnd behind hwndBefore in z-order, makes hwnd foreground if needed, and finally
        /// hands foreground back to hwndBefore.
        /// </summary>
        public unsafe static void moveWindowBehindWindow( IntPtr hwnd, IntPtr hwndBefore )
        {
            HWND__* _hwnd = (HWND__*)hwnd.ToPointer();
            HWND__* hwndtmp;
            HWND__* _hwndBefore = (HWND__*)hwndBefore.ToPointer();

            // A minimized window is shown first, before it is repositioned.
            if( Module1.IsIconic( _hwnd ) != 0 )
                Module1.ShowWindow( _hwnd, 9 );

            // Walks onward from hwndBefore with GetWindow, skipping hidden or disabled windows,
            // and stops at the first visible, enabled window or at null.
            hwndtmp = Module1.GetWindow( _hwndBefore, 2 );
            while( ( Module1.IsWindowVisible( hwndtmp ) == 0 || Module1.IsWindowEnabled( hwndtmp ) == 0 )
                   && hwndtmp != null )
                hwndtmp = Module1.GetWindow( hwndtmp, 2 );

            // If that window is already hwnd, the order is left alone and none of the foreground
            // steps run.
            if( _hwnd != hwndtmp )
            {
                // A window with this extended-style bit set is given the handle value that
                // setTopMost labels HWND_TOPMOST. Any other window is moved twice, first using
                // handle 1 and then after hwndBefore.
                if( ( Module1.GetWindowLongPtrW( _hwnd, -20 ) & 8 ) != 0 )
                    Module1.SetWindowPos( _hwnd, (HWND__*)(-1), 0, 0, 0, 0, 16403 );
                else
                {
                    Module1.SetWindowPos( _hwnd, (HWND__*)1, 0, 0, 0, 0, 16403 );
                    Module1.SetWindowPos( _hwnd, _hwndBefore, 0, 0, 0, 0, 16403 );
                }

                // Foreground moves to hwnd only when neither the window now following hwndBefore
                // nor that window's ancestor is hwnd.
                HWND__* hwndForeground = Module1.GetWindow( _hwndBefore, 2 );
                HWND__* hwndMforeground = Module1.GetAncestor( hwndForeground, 3 );

                Module1.GetForegroundWindow();

                if( hwndForeground != _hwnd && hwndMforeground != _hwnd )
                    Module1.NVSetForegroundWindow( _hwnd );

                forceBEVWindowToForeground( hwndBefore );
            }

        }
        /// <summary>
        /// First tries SetForegroundWindow directly. If another window still holds foreground, this
        /// thread's input is attached to that window's thread so the retry and SetFocus can
        /// succeed. BringWindowToTop runs in both cases.
        /// </summary>
        public unsafe static void forceBEVWindowToForeground( IntPtr bevHwnd )
        {
            HWND__* _bevHwnd = (HWND__*)bevHwnd.ToPointer();

            Module1.SetForegroundWindow( _bevHwnd );

            if( Module1.GetForegroundWindow() != _bevHwnd )
            {
                HWND__* hwndForegroundTmp = Module1.GetForegroundWindow();

                uint dwThreadTmp = Module1.GetWindowThreadProcessId( hwndForegroundTmp, null );
                uint dwThreadBEV = Module1.GetCurrentThreadId();

                // The attach and detach calls must stay paired; the call with 0 undoes this
                // attachment.
                Module1.AttachThreadInput( dwThreadTmp, dwThreadBEV, 1 );
                Module1.SetForegroundWindow( _bevHwnd );
                Module1.SetFocus( _bevHwnd );
                Module1.AttachThreadInput( dwThreadTmp, dwThreadBEV, 0 );
            }

            Module1.GetForegroundWindow();

            Module1.BringWindowToTop( _bevHwnd );
        }
        /// <summary>
        /// true puts the window into the topmost band and false takes it out. Both calls pass the
        /// same flags.
        /// </summary>
        public unsafe static void setTopMost( IntPtr bevHwnd,
                                              [MarshalAs(UnmanagedType.U1)] bool val)
        {
            HWND__* _bevHwnd = (HWND__*)bevHwnd.ToPointer();
            if( val )
                Module1.SetWindowPos( _bevHwnd, (HWND__*)(-1) /* HWND_TOPMOST */, 0, 0, 0, 0, 16387 );
            else
                Module1.SetWindowPos( _bevHwnd, (HWND__*)(-2) /* HWND_NOTOPMOST */, 0, 0, 0, 0, 16387 );
        }
    }

    [System.Reflection.DefaultMemberAttribute("Item")]
    public class WindowDataList : List<WindowData>
    {
        /// <summary>
        /// Dumps each window in list order.
        /// </summary>
        public void dump()
        {
            foreach (WindowData wd in this)
            {
                wd.dump();
            }
        }
    }
}
