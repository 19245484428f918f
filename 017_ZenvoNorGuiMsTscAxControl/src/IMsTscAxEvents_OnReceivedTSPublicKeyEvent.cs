/*
 * Carries the public key string to handlers and holds pfContinueLogon. That field stays false
 * until set, and the multicaster returns it as its out value.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnReceivedTSPublicKeyEvent
    {
        public string publicKey;

        public bool pfContinueLogon;

        public IMsTscAxEvents_OnReceivedTSPublicKeyEvent(string publicKey)
        {
            this.publicKey = publicKey;
        }
    }
}
