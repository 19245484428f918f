/*
 * pfAllowClose starts false; its value after raising is returned as the close callback's out
 * answer.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnConfirmCloseEvent
    {
        public bool pfAllowClose;
    }
}
