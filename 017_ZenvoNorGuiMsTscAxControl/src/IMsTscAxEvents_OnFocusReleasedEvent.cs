/*
 * Stores the direction value of a focus-released callback as a raw int, without validating or
 * mapping it.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnFocusReleasedEvent
    {
        public int iDirection;

        public IMsTscAxEvents_OnFocusReleasedEvent(int iDirection)
        {
            this.iDirection = iDirection;
        }
    }
}
