using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.Natives
{
    /// <summary>user32.dll の関数と定数。</summary>
    public static class User32
    {
        /// <summary>MapVirtualKey: 仮想キーコードをスキャンコードに変換する。</summary>
        public const int MAPVK_VK_TO_VSC = 0;

        /// <summary>CURSORINFO.flags: カーソルが表示されている。</summary>
        public const int CURSOR_SHOWING = 0x00000001;

        [DllImport("user32.dll")]
        public static extern int MapVirtualKey(int uCode, int uMapType);
    }
}
