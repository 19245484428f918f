/*
 * Private VLAN port kinds; community is 0, isolated 1, promiscuous 2.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum VmwareDistributedVirtualSwitchPvlanPortType
    {
        community,
        isolated,
        promiscuous,
    }
}
