/*
 * Bundles the three arguments of a remote-program result callback: the program string, an lError
 * value typed as the RemoteProgramResult enum rather than an int, and the executable flag. The
 * fields are public and mutable, but the multicaster reads none of them back.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnRemoteProgramResultEvent
    {
        public string bstrRemoteProgram;

        public ZenvoNor.Gui.MsTscAxControl.Interop.RemoteProgramResult lError;

        public bool vbIsExecutable;

        public IMsTscAxEvents_OnRemoteProgramResultEvent(
                    string bstrRemoteProgram, 
                    ZenvoNor.Gui.MsTscAxControl.Interop.RemoteProgramResult lError, 
                    bool vbIsExecutable)
        {
            this.bstrRemoteProgram = bstrRemoteProgram;
            this.lError = lError;
            this.vbIsExecutable = vbIsExecutable;
        }
    }
}
