/*
 * Holds one notifying message string; NotifyProperty.SetNewInstance fills Msg in the constructor,
 * so it is ready to use right away.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class MessegeInfo
    {
        public NotifyProperty<string> Msg { get; internal set; }

        public MessegeInfo()
        {
            NotifyProperty.SetNewInstance(this);
        }
    }
}
