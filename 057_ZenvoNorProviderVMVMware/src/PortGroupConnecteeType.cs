/*
 * Port group connectee kinds; same names and values as the internal PortGroupType.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum PortGroupConnecteeType
    {
        host,
        systemManagement,
        unknown,
        virtualMachine,
    }
}
