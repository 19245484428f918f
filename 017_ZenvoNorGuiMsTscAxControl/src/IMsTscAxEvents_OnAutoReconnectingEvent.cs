/*
 * Carries the arguments of an auto-reconnect callback to handlers. The constructor sets the reason
 * and attempt count, while pArcContinueStatus is left for a handler to fill and is read back by
 * the multicaster as its out value.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnAutoReconnectingEvent
    {
        public int disconnectReason;

        public int attemptCount;

        public ZenvoNor.Gui.MsTscAxControl.Interop.AutoReconnectContinueState pArcContinueStatus;

        public IMsTscAxEvents_OnAutoReconnectingEvent(
                    int disconnectReason, 
                    int attemptCount)
        {
            this.disconnectReason = disconnectReason;
            this.attemptCount = attemptCount;
        }
    }
}
