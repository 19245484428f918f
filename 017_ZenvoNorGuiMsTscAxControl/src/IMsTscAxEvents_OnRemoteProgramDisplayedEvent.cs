/*
 * Pairs the displayed flag with an unsigned display-information value from the
 * remote-program-displayed callback; both are copied as passed into public fields that handlers
 * may read.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    public class IMsTscAxEvents_OnRemoteProgramDisplayedEvent
    {
        public bool vbDisplayed;

        public uint uDisplayInformation;

        public IMsTscAxEvents_OnRemoteProgramDisplayedEvent(
                    bool vbDisplayed, 
                    uint uDisplayInformation)
        {
            this.vbDisplayed = vbDisplayed;
            this.uDisplayInformation = uDisplayInformation;
        }
    }
}
