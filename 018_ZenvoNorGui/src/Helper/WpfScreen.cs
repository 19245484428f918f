using System.Windows;
using System.Windows.Interop;

namespace ZenvoNor.Gui.Helper
{
    /// <summary>
    /// The display a WPF window stands on, with its bounds and working area in WPF units.
    /// </summary>
    public class WpfScreen
    {
        private readonly System.Windows.Forms.Screen screen;

        private WpfScreen(System.Windows.Forms.Screen screen)
        {
            this.screen = screen;
        }

        public static WpfScreen FromWindow(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            return new WpfScreen(System.Windows.Forms.Screen.FromHandle(handle));
        }

        public Rect Bounds
        {
            get { return ToRect(screen.Bounds); }
        }

        public Rect WorkingArea
        {
            get { return ToRect(screen.WorkingArea); }
        }

        private static Rect ToRect(System.Drawing.Rectangle r)
        {
            return new Rect(r.X, r.Y, r.Width, r.Height);
        }
    }
}
