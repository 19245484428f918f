using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Guest OS family kinds; Unknown is first and 0, so windowsGuest, fifth after it, is 5.
    /// </summary>
    public enum VirtualMachineGuestOsFamilyType
    {
        Unknown,
        otherGuestFamily ,
        netwareGuest     ,
        linuxGuest       ,
        solarisGuest     ,
        windowsGuest     ,
        darwinGuestFamily,
    }
}
