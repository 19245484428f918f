namespace ZenvoNor.Concurrent.Actor
{
    /// <summary>
    /// Describes a message for an actor.
    /// </summary>
    public interface IActorMessage
    {
        /// <summary>
        /// Gets whether the message indicates a request for shut down of the actor.
        /// </summary>
        bool IsShutdownRequest { get; }
    }
}
