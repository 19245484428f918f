/*
 * Guest firmware kinds, with Unknown first so an unset value reads as Unknown.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum GuestOsDescriptorFirmwareType
    {
        Unknown,
        bios,
        efi,
    }
}
