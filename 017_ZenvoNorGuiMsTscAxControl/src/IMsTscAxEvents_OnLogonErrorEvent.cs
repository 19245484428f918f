/*
 * Holds the integer logon error code that the multicaster's OnLogonError passes on to handlers.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnLogonErrorEvent
    {
        public int lError;

        public IMsTscAxEvents_OnLogonErrorEvent(int lError)
        {
            this.lError = lError;
        }
    }
}
