/*
 * Volume mount access modes; Unknown is 0, readOnly 1 and readWrite 2.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum HostMountMode
    {
        Unknown,
        readOnly,
        readWrite,
    }
}
