/*
 * Stores the integer warning code from a warning callback, unchanged, in a public field for
 * handlers.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnWarningEvent
    {
        public int warningCode;

        public IMsTscAxEvents_OnWarningEvent(int warningCode)
        {
            this.warningCode = warningCode;
        }
    }
}
