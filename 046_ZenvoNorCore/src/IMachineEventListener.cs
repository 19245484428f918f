namespace ZenvoNor.Core
{
    /// <summary>
    /// Listener of the machine events (SNMP traps and PETs) that MachineEventManager receives:
    /// a module naming this interface in GetListenerInterface gets each one through Notify.
    /// </summary>
    public interface IMachineEventListener : IEventListener
    {
        void Notify(MachineEvent item);
    }
}
