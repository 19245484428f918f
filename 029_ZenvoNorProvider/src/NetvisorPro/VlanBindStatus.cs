namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// Status of a VLAN bind and of a virtual server / real server bind as the switch manager
    /// reports it. This tree's own numbering: the members NetvisorProClientProtocol uses, in the
    /// order it names them, numbered from 0. The manager (not in this tree) defines the real
    /// numbers; they must match its numbers where one is used.
    /// </summary>
    public enum VlanBindStatus
    {
        INITIAL = 0,
        APPLIED = 1,
        PROCESSING = 2,
        ERROR = 3,
        CANCELING = 4,
    }
}
