/*
 * Guest tools run states; guestToolsExecutingScripts is first, so an unset field reads as it.
 */
using VimApi;
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum VirtualMachineToolsRunningStatusType
    {
        guestToolsExecutingScripts, 
        guestToolsNotRunning, 
        guestToolsRunning, 
    }
}
