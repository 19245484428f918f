/*
 * Kinds of endpoint attached to a distributed switch port; hostConsoleVnic is 0.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum DistributedVirtualSwitchPortConnecteeConnecteeType
    {
        hostConsoleVnic,
        hostVmkVnic,
        pnic,
        vmVnic,
    }
}
