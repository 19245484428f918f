namespace ZenvoNor.Gui.Models
{
    /// <summary>
    /// State of a console's connection to its target, in the order a connection passes through
    /// them; each member names its display text in Resources.
    /// </summary>
    public enum ConnectionState
    {
        [ResourceName("ConnectionState_Initialized")]
        Initialized,
        [ResourceName("ConnectionState_Resolving")]
        Resolving,
        [ResourceName("ConnectionState_Resolved")]
        Resolved,
        [ResourceName("ConnectionState_Connecting")]
        OnConnecting,
        [ResourceName("ConnectionState_Connected")]
        Connected,
        [ResourceName("ConnectionState_Disconnecting")]
        OnDisconnecting,
        [ResourceName("ConnectionState_Disconnected")]
        Disconnected,
    }
}
