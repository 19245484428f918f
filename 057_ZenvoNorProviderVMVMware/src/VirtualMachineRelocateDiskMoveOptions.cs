using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Disk move choices for relocation; UnKnown is 0 and the default, and
    /// moveAllDiskBackingsAndConsolidate, placed last, is 5.
    /// </summary>
    public enum VirtualMachineRelocateDiskMoveOptions
    {
        UnKnown,
        createNewChildDiskBacking,
        moveAllDiskBackingsAndAllowSharing,
        moveAllDiskBackingsAndDisallowSharing,
        moveChildMostDiskBacking,
        moveAllDiskBackingsAndConsolidate,
    }
}
