namespace ZenvoNor.Core
{
    /// <summary>
    /// Marks a module that listens for events. A module joins the ListenerRegistry of each
    /// listener interface (derived from this one) that its GetListenerInterface names, and the
    /// senders take the listeners from there and cast them to that interface.
    /// </summary>
    public interface IEventListener
    {
    }
}
