/*
 * Event data for cursor visibility, screen position and elapsed time, settable only inside this
 * assembly.
 */
using System;
using System.Windows;

namespace ZenvoNor.Gui.Helper {
    public class CursorEventArgs : EventArgs {
        public bool Visible { get; internal set; }
        public Point ScreenPosition { get; internal set; }
        public TimeSpan Elapsed { get; internal set; }
    }
}
