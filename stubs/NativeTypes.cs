// Stand-in for the Windows SDK's native types that Module1's entries take: the window
// handle's type and the RECT structure.
using System.Runtime.InteropServices;

/// <summary>
/// The window handle's native type. Only pointers to it are used: an HWND__* carries the
/// window's handle value and is never dereferenced.
/// </summary>
internal struct HWND__
{
}

/// <summary>
/// RECT: a rectangle in screen pixels, right and bottom exclusive.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct tagRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}
