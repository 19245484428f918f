/*
 * Receives sent events through Happened, which SendEvent calls on a new thread when UseQueue
 * returns false.
 */
namespace ZenvoNor.Core
{
    public interface IResourceEventListener : IEventListener
    {
        void Happened(ResourceEvent item);
        bool UseQueue();
    }
}
