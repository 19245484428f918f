using System;

namespace ZenvoNor.Concurrent.Actor
{
    /// <summary>
    /// Describes an actor object.
    /// </summary>
    /// <typeparam name="T">Message type to send for the actor.</typeparam>
    public interface IActor<T> : IStartable, IShutdownable
    {
        /// <summary>
        /// Gets the name of the actor.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets whther the actor is running otherwise false.
        /// </summary>
        bool IsAlive { get; }
        
        /// <summary>
        /// Gets whether the shutdown of the actor was requested otherwise false.
        /// </summary>
        bool IsShutdownRequested { get; }

        /// <summary>
        /// Gets whether the actor is being shut down otherwise false.
        /// </summary>
        bool IsShuttingDown { get; }

        /// <summary>
        /// Gets whether the actor has been shut down otherwise false.
        /// </summary>
        bool IsShutdownCompleted { get; }

        /// <summary>
        /// The event occurs before the actor will be shut down.
        /// </summary>
        event EventHandler<ActorExitingEventArgs> Exiting;

        /// <summary>
        /// The event occurs when the unhandled exception has occurred in an event process of the actor.
        /// </summary>
        event EventHandler<ActorExceptionOccurredEventArgs> ExceptionOccurred;

        /// <summary>
        /// Send a message to the actor.
        /// </summary>
        /// <param name="message">A message to send.</param>
        void Send(T message);
    }
}
