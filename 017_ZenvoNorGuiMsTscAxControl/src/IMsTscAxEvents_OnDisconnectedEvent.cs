/*
 * Wraps the disconnect reason code from the disconnect callback in a public field that handlers
 * can read or overwrite.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnDisconnectedEvent
    {
        public int discReason;

        public IMsTscAxEvents_OnDisconnectedEvent(int discReason)
        {
            this.discReason = discReason;
        }
    }
}
