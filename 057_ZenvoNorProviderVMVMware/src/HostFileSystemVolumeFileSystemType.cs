/*
 * Host volume file system kinds; NFS41 follows OTHER and VMFS, so its value is 4.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum HostFileSystemVolumeFileSystemType
    {
        CIFS,
        NFS,
        OTHER,
        VMFS,
        NFS41,
        VFFS,
        vsan,
        VVOL,
    }
}
