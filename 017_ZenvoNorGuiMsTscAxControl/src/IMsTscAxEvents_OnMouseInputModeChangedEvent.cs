/*
 * Records whether the mouse input mode reported by the callback is relative, as one bool set at
 * construction.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnMouseInputModeChangedEvent
    {
        public bool fMouseModeRelative;

        public IMsTscAxEvents_OnMouseInputModeChangedEvent(bool fMouseModeRelative)
        {
            this.fMouseModeRelative = fMouseModeRelative;
        }
    }
}
