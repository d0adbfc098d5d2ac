// Stand-in for the Windows functions (user32, kernel32) and the C++ runtime helpers that
// the Interop code calls through Module1. They work on the windows held in
// Stubs.NativeHost.Current instead of the real window system, which can't run here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Stubs;

internal static unsafe partial class Module1
{
    private const long WS_EX_TOPMOST = 8;

    private static NativeHost Host
    {
        get { return NativeHost.Current; }
    }

    /// <summary>
    /// The window behind a handle; null for a null or unknown one.
    /// </summary>
    private static NativeWindow Window(HWND__* hWnd)
    {
        return Host.Windows.Find(w => w.Handle == (ulong)hWnd);
    }

    private static HWND__* Handle(NativeWindow w)
    {
        return w == null ? null : (HWND__*)w.Handle;
    }

    /// <summary>
    /// Where a window enters its z-order band: the top, or below the last topmost window.
    /// </summary>
    private static int BandTop(bool bTopmost)
    {
        int idx = Host.Windows.FindIndex(w => (w.ExStyle & WS_EX_TOPMOST) == 0);
        if (bTopmost)
            return 0;
        return idx < 0 ? Host.Windows.Count : idx;
    }

    /// <summary>
    /// The item whose rect overlaps r the most; the first one where none does, and the default
    /// where there are none.
    /// </summary>
    private static T MostOverlap<T>(Rect r, IEnumerable<T> items, Func<T, Rect> rectOf)
    {
        return items.OrderByDescending(item =>
        {
            Rect i = Rect.Intersect(r, rectOf(item));
            return i.IsEmpty ? 0 : i.Width * i.Height;
        }).FirstOrDefault();
    }

    internal static long SendMessageW(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        NativeWindow w = Window(hWnd);
        NativeDisplay display = w == null ? null : MostOverlap(w.Rect, Host.Displays, d => d.Rect);
        if (display == null || Msg != 0x112 /* WM_SYSCOMMAND */ || wParam != 0xF030 /* SC_MAXIMIZE */)
            return 0;
        // Windows keeps the restore rect as the engine does, but the state is its own
        MaxTo(w, display.WorkArea, 0);
        w.Maximized = true;
        return 0;
    }

    internal static int IsIconic(HWND__* hWnd)
    {
        NativeWindow w = Window(hWnd);
        return w != null && w.Minimized ? 1 : 0;
    }

    internal static int ShowWindow(HWND__* hWnd, int nCmdShow)
    {
        NativeWindow w = Window(hWnd);
        if (w == null)
            return 0;
        if (nCmdShow == 9 /* SW_RESTORE */)
            w.Minimized = false;
        return w.Visible ? 1 : 0;
    }

    internal static int IsWindowVisible(HWND__* hWnd)
    {
        NativeWindow w = Window(hWnd);
        return w != null && w.Visible ? 1 : 0;
    }

    internal static int IsWindowEnabled(HWND__* hWnd)
    {
        NativeWindow w = Window(hWnd);
        return w != null && w.Enabled ? 1 : 0;
    }

    internal static HWND__* GetTopWindow(HWND__* hWnd)
    {
        return Handle(Host.Windows.FirstOrDefault());
    }

    internal static HWND__* GetWindow(HWND__* hWnd, uint uCmd)
    {
        int idx = Host.Windows.IndexOf(Window(hWnd));
        if (idx < 0 || uCmd != 2 /* GW_HWNDNEXT */ || idx + 1 >= Host.Windows.Count)
            return null;
        return Handle(Host.Windows[idx + 1]);
    }

    internal static long GetWindowLongPtrW(HWND__* hWnd, int nIndex)
    {
        NativeWindow w = Window(hWnd);
        return w != null && nIndex == -20 /* GWL_EXSTYLE */ ? w.ExStyle : 0;
    }

    internal static int GetWindowRect(HWND__* hWnd, tagRECT* lpRect)
    {
        NativeWindow w = Window(hWnd);
        return w == null ? 0 : Copy(w.Rect, lpRect);
    }

    internal static int GetClassNameW(HWND__* hWnd, char* lpClassName, int nMaxCount)
    {
        NativeWindow w = Window(hWnd);
        if (w == null)
            return 0;
        Copy(w.ClassName, lpClassName, (uint)nMaxCount);
        return Math.Min(w.ClassName.Length, nMaxCount - 1);
    }

    /// <summary>
    /// Only the z-order changes, as the callers pass SWP_NOSIZE | SWP_NOMOVE: -1 (HWND_TOPMOST)
    /// and -2 (HWND_NOTOPMOST) set and clear topmost, 1 (HWND_BOTTOM) goes to the bottom, and a
    /// window handle puts hWnd directly below that window. A topmost window sent to the bottom or
    /// below a window that is not topmost loses its topmost status.
    /// </summary>
    internal static int SetWindowPos(HWND__* hWnd, HWND__* hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
    {
        NativeWindow w = Window(hWnd);
        NativeWindow after = Window(hWndInsertAfter);
        long insertAfter = (long)hWndInsertAfter;
        if (w == null || (insertAfter > 1 && after == null))
            return 0;
        Host.Windows.Remove(w);
        if (insertAfter == -1 || insertAfter == -2)
        {
            w.ExStyle = insertAfter == -1 ? w.ExStyle | WS_EX_TOPMOST : w.ExStyle & ~WS_EX_TOPMOST;
            Host.Windows.Insert(BandTop(insertAfter == -1), w);
        }
        else
        {
            if (insertAfter == 1 || (after != null && (after.ExStyle & WS_EX_TOPMOST) == 0))
                w.ExStyle &= ~WS_EX_TOPMOST;
            Host.Windows.Insert(insertAfter == 1 ? Host.Windows.Count : Host.Windows.IndexOf(after) + 1, w);
        }
        return 1;
    }

    internal static HWND__* GetAncestor(HWND__* hWnd, uint gaFlags)
    {
        NativeWindow w = Window(hWnd), owner;
        while (gaFlags == 3 /* GA_ROOTOWNER */ && w != null && w.Owner != 0 && (owner = Window((HWND__*)w.Owner)) != null)
            w = owner;
        return Handle(w);
    }

    internal static HWND__* GetForegroundWindow()
    {
        return (HWND__*)Host.Foreground;
    }

    /// <summary>
    /// Refused unless no window is foreground, or the calling thread owns the foreground window
    /// or has its input attached to that window's thread.
    /// </summary>
    internal static int SetForegroundWindow(HWND__* hWnd)
    {
        NativeWindow w = Window(hWnd);
        NativeWindow foreground = Host.Foreground == 0 ? null : Window(GetForegroundWindow());
        uint thread = GetCurrentThreadId();
        if (w == null)
            return 0;
        if (foreground != null && foreground.ThreadId != thread
            && !Host.AttachedThreads.Contains(ThreadPair(foreground.ThreadId, thread)))
            return 0;
        Host.Foreground = w.Handle;
        return 1;
    }

    internal static uint GetWindowThreadProcessId(HWND__* hWnd, uint* lpdwProcessId)
    {
        NativeWindow w = Window(hWnd);
        return w == null ? 0 : w.ThreadId;
    }

    internal static uint GetCurrentThreadId()
    {
        return (uint)Thread.CurrentThread.ManagedThreadId;
    }

    private static ulong ThreadPair(uint a, uint b)
    {
        return a < b ? ((ulong)a << 32) | b : ((ulong)b << 32) | a;
    }

    internal static int AttachThreadInput(uint idAttach, uint idAttachTo, int fAttach)
    {
        if (fAttach != 0)
            Host.AttachedThreads.Add(ThreadPair(idAttach, idAttachTo));
        else
            Host.AttachedThreads.Remove(ThreadPair(idAttach, idAttachTo));
        return 1;
    }

    internal static HWND__* SetFocus(HWND__* hWnd)
    {
        HWND__* previous = (HWND__*)Host.Focus;
        if (Window(hWnd) == null)
            return null;
        Host.Focus = (uint)hWnd;
        return previous;
    }

    internal static int BringWindowToTop(HWND__* hWnd)
    {
        NativeWindow w = Window(hWnd);
        if (w == null)
            return 0;
        Host.Windows.Remove(w);
        Host.Windows.Insert(BandTop((w.ExStyle & WS_EX_TOPMOST) != 0), w);
        return 1;
    }

    /// <summary>
    /// The C++ operator delete: frees a native buffer.
    /// </summary>
    internal static void delete(sbyte* ptr)
    {
        Marshal.FreeHGlobal((IntPtr)ptr);
    }

    internal static void __ExceptionPtrCopy(std.exception_ptr* dst, std.exception_ptr* src)
    {
        *dst = *src;
    }

    internal static void __ExceptionPtrDestroy(std.exception_ptr* p)
    {
        *p = default(std.exception_ptr);
    }

    private static int Copy(string s, char* buf, uint cch)
    {
        int n = Math.Min(s.Length, (int)cch - 1);
        for (int i = 0; i < n; i++)
            buf[i] = s[i];
        buf[n] = '\0';
        return 1;
    }

    private static int Copy(Rect r, tagRECT* p)
    {
        p->left = (int)r.Left;
        p->top = (int)r.Top;
        p->right = (int)r.Right;
        p->bottom = (int)r.Bottom;
        return 1;
    }
}
