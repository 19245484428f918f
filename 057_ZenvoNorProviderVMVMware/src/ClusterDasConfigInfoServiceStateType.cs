/*
 * Two-state service setting; disabled is 0, the default, and enabled is 1.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum ClusterDasConfigInfoServiceStateType
    {
        disabled,
        enabled,
    }
}
