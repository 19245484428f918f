/*
 * Stores the integer error code of a fatal-error callback, unchanged, in a public field for
 * handlers to read.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnFatalErrorEvent
    {
        public int errorCode;

        public IMsTscAxEvents_OnFatalErrorEvent(int errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}
