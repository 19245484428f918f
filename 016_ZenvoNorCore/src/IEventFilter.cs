/*
 * Declares a notification callback and a listener that registers or unregisters such callbacks,
 * optionally by target.
 */
namespace ZenvoNor.Core
{
    public delegate void MessageNotified(object source, MessageEventArgs args);
    public interface IIndicationFilter : IEventListener
    {
        void Register(MessageNotified msgHandler=null);
        void Unregister(MessageNotified msgHandler=null, string target=null);
    }
}
