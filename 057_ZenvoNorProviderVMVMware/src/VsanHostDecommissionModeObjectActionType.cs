/*
 * vSAN host decommission object handling; ensureObjectAccessibility is 0, the default, and
 * noAction is 2.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum VsanHostDecommissionModeObjectActionType
    {
        ensureObjectAccessibility,
        evacuateAllData,
        noAction,
    }
}
