using System.Windows;
using ZenvoNor.Gui.Views;

namespace ZenvoNor.Gui.Helper {
    //
    // http://codebrowser.nlm.nih.gov/mono/mono-3.2.8/mcs/class/System.Windows.Forms/System.Windows.Forms/FormWindowState.cs.html#System.Windows.Forms.FormBorderStyle.None
    //
    public class FullScreenHelper {
        /// <summary>
        /// Serializes Maximize and Restore so the saved window state is taken and applied once per
        /// toggle.
        /// </summary>
        private readonly object lockObject = new object();

        private PopupMessageWindow PopupMessageWindow { get; set; }

        #region =============== properties   =====================

        /// <summary>Gets or sets a value indicating whether the window is maximized.</summary>
        /// <returns>true if the window is maximized; otherwise false.</returns>
        public bool IsFullScreen { get; set; }

        /// <summary>Gets or sets a value indicating the border style of the window.</summary>
        /// <returns>One of the <see cref="T:System.Windows.WindowStyle"/> values.</returns>
        public WindowStyle WindowStyle { get; set; }

        /// <summary>Gets or sets a value determining whether the user can resize the window.</summary>
        /// <returns>One of the <see cref="T:System.Windows.ResizeMode"/> values.</returns>
        public ResizeMode ResizeMode { get; set; }

        /// <summary>The maximum width of the window.</summary>
        /// <returns>The maximum width of the window in pixels.</returns>
        public double MaxWidth { get; set; }

        /// <summary>Gets or sets the maximum window height.</summary>
        /// <returns>The maximum height of the window in pixels.</returns>
        public double MaxHeight { get; set; }

        /// <summary>Gets or sets the content of a <see cref="T:System.Windows.Window"/>.</summary>
        public object Content { get; set; }

        public string PopupMessage { get; set; }

        #endregion

        #region =============== action methods =======================

        public void Maximize(Window window) {
            Maximize(window, null);
        }

        /// <summary>
        /// Calling this again while full screen does nothing, so the first saved state is kept. A
        /// null content leaves the window's content unchanged.
        /// </summary>
        public void Maximize(Window window, object content) {

            lock (lockObject) {
                if (IsFullScreen) return;
                IsFullScreen = true;
                // Save runs before any property changes, so Restore gets back the window's
                // original limits, style and content.
                Save(window);

                // The window drops to Normal before its bounds and style change, so the later
                // switch to Maximized takes effect with borderless style.
                if (window.WindowState == WindowState.Maximized) {
                    window.WindowState = WindowState.Normal;
                }
                // Capping the size to this screen's bounds keeps the maximized window on the
                // monitor it is shown on.
                var max = WpfScreen.FromWindow(window).Bounds;
                window.MaxWidth = max.Width;
                window.MaxHeight = max.Height;
                window.ResizeMode = ResizeMode.NoResize;
                window.WindowStyle = WindowStyle.None;
                window.WindowState = WindowState.Maximized;
                if (content != null) {
                    window.Content = content;
                }

                ShowFullScreenMessage(window);
            }
        }

        /// <summary>
        /// Does nothing unless Maximize ran first; it always leaves the window in the Normal state,
        /// even if it was maximized before.
        /// </summary>
        public void Restore(Window window) {

            lock (lockObject) {
                if (!IsFullScreen) return;
                IsFullScreen = false;

                window.MaxWidth = MaxWidth;
                window.MaxHeight = MaxHeight;
                window.ResizeMode = ResizeMode;
                window.WindowStyle = WindowStyle;
                window.WindowState = WindowState.Normal;
                // The content saved from the window is put back only when it was not null.
                if (Content != null) {
                    window.Content = Content;
                }

                CloseFullScreenMessage();
            }
        }

        private void Save(Window window) {
            MaxWidth = window.MaxWidth;
            MaxHeight = window.MaxHeight;
            WindowStyle = window.WindowStyle;
            ResizeMode = window.ResizeMode;
            Content = window.Content;
        }

        private void ShowFullScreenMessage(Window window) {
            // A null or empty PopupMessage shows no notice.
            if (string.IsNullOrEmpty(PopupMessage)) return;
            // Setting the window as owner keeps the notice above the full-screen window.
            PopupMessageWindow = new PopupMessageWindow(PopupMessage) {Owner = window};
            PopupMessageWindow.Show();
        }

        private void CloseFullScreenMessage() {
            if (PopupMessageWindow == null) return;
            PopupMessageWindow.Close();
            PopupMessageWindow = null;
        }

        #endregion

        public override string ToString() {
            return $"<Window, Max={MaxWidth}x{MaxHeight}, Style={WindowStyle}, ResizeMode={ResizeMode}, Content={Content}>";
        }
    }

}
