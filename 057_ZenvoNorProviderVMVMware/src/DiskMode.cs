/*
 * Internal disk mode list; persistent is first and so is the default, 0.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    enum DiskMode
    {
        persistent,
        independent_persistent,
        independent_nonpersistent,
        nonpersistent,
        undoable,
        append,
    }
}
