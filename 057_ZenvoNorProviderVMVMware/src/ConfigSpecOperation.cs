/*
 * Kind of change in a configuration spec; add, being first, is the default value 0.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    public enum ConfigSpecOperation
    {
        add,
        edit,
        remove,
    }
}
