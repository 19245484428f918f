/*
 * Kinds of file in a virtual machine's file layout; 24 members, numbered 0 to 23 in order.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum VirtualMachineFileLayoutExFileType
    {
        /// <summary>
        /// UnKnown is 0, so default(VirtualMachineFileLayoutExFileType) and any unset field read as
        /// UnKnown.
        /// </summary>
        UnKnown,
        config,
        core,
        diskDescriptor,
        diskExtent,
        extendedConfig,
        log,
        nvram,
        screenshot,
        snapshotData,
        snapshotList,
        stat,
        suspend,
        swap,
        digestDescriptor,
        digestExtent,
        diskReplicationState,
        snapshotManifestList,
        uwswap,
        namespaceData,
        ftMetadata,
        guestCustomization,
        snapshotMemory,
        suspendMemory,
    }
}
