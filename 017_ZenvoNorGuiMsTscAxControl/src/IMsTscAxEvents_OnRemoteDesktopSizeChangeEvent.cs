/*
 * Holds the new remote desktop width and height as given to the constructor, with no check for
 * zero or negative values.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent
    {
        public int width;

        public int height;

        public IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
