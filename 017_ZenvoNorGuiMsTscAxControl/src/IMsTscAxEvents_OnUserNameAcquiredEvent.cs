/*
 * Holds the user name string from the user-name callback as passed, null or empty included, for
 * handlers to read.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnUserNameAcquiredEvent
    {
        public string bstrUserName;

        public IMsTscAxEvents_OnUserNameAcquiredEvent(string bstrUserName)
        {
            this.bstrUserName = bstrUserName;
        }
    }
}
