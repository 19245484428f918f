using System;
using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.Natives
{
    /// <summary>GetCursorInfo が返すカーソル情報 (Win32 CURSORINFO)。</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CURSORINFO
    {
        public int cbSize;
        public int flags;
        public IntPtr hCursor;
        public POINT ptScreenPos;
    }

    /// <summary>画面座標 (Win32 POINT)。</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }
}
