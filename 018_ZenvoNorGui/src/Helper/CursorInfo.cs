/*
 * Turns a native cursor snapshot into a visibility flag and a WPF screen point.
 */
using System.Windows;
using ZenvoNor.Gui.Natives;

namespace ZenvoNor.Gui.Helper {
    public class CursorInfo {
        // properties ---------------------------------------
        public bool IsVisible { get; set; }
        public Point ScreenPosition { get; set; }

        // constructors -------------------------------------
        internal CursorInfo(CURSORINFO info) : this((info.flags == User32.CURSOR_SHOWING), info.ptScreenPos.x, info.ptScreenPos.y) {
        }

        /// <summary>
        /// The native-struct constructor calls this one and passes visible only when flags equals
        /// CURSOR_SHOWING exactly.
        /// </summary>
        internal CursorInfo(bool isVisible, int screenX, int screenY) {
            IsVisible = isVisible;
            ScreenPosition = new Point(screenX, screenY);
        }
    }
}
