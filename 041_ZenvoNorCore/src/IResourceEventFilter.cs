/*
 * Declares a listener that reads and sets an on/off flag and lists, adds and removes ResourceEvent
 * arrays.
 */
namespace ZenvoNor.Core
{
    public interface IResourceEventFilter : IEventListener
    {
        void EventEnable(bool mode);

        bool EventEnable();

        ResourceEvent[] AllEvents();

        ResourceEvent[] Filter();

        void AddEnableEvents(ResourceEvent[] item);

        void RemoveEnableEvents(ResourceEvent[] item);
    }
}
