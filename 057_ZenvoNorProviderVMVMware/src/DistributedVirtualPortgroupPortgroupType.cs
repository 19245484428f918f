/*
 * Port binding kinds of a distributed port group; earlyBinding is value 0.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum DistributedVirtualPortgroupPortgroupType
    {
        earlyBinding,
        ephemeral,
        lateBinding,
    }
}
