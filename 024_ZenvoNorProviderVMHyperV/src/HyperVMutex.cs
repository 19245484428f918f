/*
 * Holds a single static object, Cmdb, shared by every user of the class.
 */
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    class HyperVMutex
    {
        internal static object Cmdb = new object();
    }
}
