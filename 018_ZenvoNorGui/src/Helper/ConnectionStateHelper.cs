using System;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.Helper
{
    /// <summary>
    /// Holds a console's connection state and tells of each change: what may be done next
    /// (CanConnect, CanDisconnect) follows from the state. Starts Disconnected.
    /// </summary>
    public class ConnectionStateHelper
    {
        private readonly object lockObject = new object();
        private ConnectionState state = ConnectionState.Disconnected;

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged = (o, e) => { };

        public ConnectionState State
        {
            get { lock (lockObject) return state; }
            set
            {
                ConnectionState previous;
                lock (lockObject)
                {
                    previous = state;
                    if (previous == value)
                    {
                        return;
                    }
                    state = value;
                }
                ConnectionStateChanged(this, new ConnectionStateChangedEventArgs { Previous = previous, Current = value });
            }
        }

        public bool IsConnected { get { return State == ConnectionState.Connected; } }
        public bool IsDisconnected { get { return State == ConnectionState.Disconnected; } }
        public bool IsDisconnecting { get { return State == ConnectionState.OnDisconnecting; } }

        /// <summary>Only a closed session may be opened.</summary>
        public bool CanConnect { get { return IsDisconnected; } }

        /// <summary>A session being opened or open may be closed, once.</summary>
        public bool CanDisconnect
        {
            get
            {
                var current = State;
                return current != ConnectionState.Disconnected && current != ConnectionState.OnDisconnecting;
            }
        }
    }
}
