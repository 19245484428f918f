/*
 * A value type that bundles a resource type string, a VM ID and an optional node name. The
 * two-argument constructor leaves Nodename null.
 */
using System;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal struct ResourceProperties
    {
        internal string Type;
        internal Guid VmID;
        internal string Nodename;

        internal ResourceProperties(string type, Guid vmid)
        {
            Type = type;
            VmID = vmid;
            Nodename = null;
        }
        internal ResourceProperties(string type, Guid vmid, string nodename)
        {
            Type = type;
            VmID = vmid;
            Nodename = nodename;
        }
    }
}
