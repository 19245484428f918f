using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// A serial-over-LAN session with a BMC: Start opens the IPMI session and activates the SOL
    /// payload on a worker thread, InputMessage sends characters, Dispose deactivates and closes.
    /// </summary>
    public interface ISolHandler : IDisposable
    {
        /// <summary>Milliseconds the worker thread is given to end.</summary>
        int ThreadTimeout { get; }

        event EventHandler<AlreadyActivatedEventArgs> AlreadyActivated;
        event EventHandler<SolConnectedEventArgs> SolConnected;
        event EventHandler<MessageReceivedEventArgs> MessageReceived;
        event EventHandler<ExceptionEventArgs> ExceptionOccurred;

        void Start();
        void InputMessage(byte[] message);
    }
}
