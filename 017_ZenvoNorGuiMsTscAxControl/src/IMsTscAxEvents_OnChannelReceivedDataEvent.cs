/*
 * Holds the channel name and data string of one received-data callback; both are stored as passed,
 * null included, in public mutable fields.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnChannelReceivedDataEvent
    {
        public string chanName;

        public string data;

        public IMsTscAxEvents_OnChannelReceivedDataEvent(string chanName, string data)
        {
            this.chanName = chanName;
            this.data = data;
        }
    }
}
