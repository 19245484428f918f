/*
 * Contract for an event, exposing the module that raised it as read-only.
 */
namespace ZenvoNor.Core
{
    public interface IEvent
    {
        IModule Sender { get; }
    }
}
