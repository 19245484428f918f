/*
 * Host configuration change actions; members match ConfigSpecOperation by name and numeric value.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum HostConfigChangeOperation
    {
        add,
        edit,
        remove,
    }
}
