/*
 * Base for events, holding the sending module in a settable property.
 */
namespace ZenvoNor.Core
{
    public abstract class EventBase : IEvent
    {
        public IModule Sender { get; set; }
    }
}
