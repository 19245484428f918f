/*
 * Holds two process-wide lock objects, named Cmdb and Storage, for callers to lock on.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    class KvmMutex
    {
        internal static object Cmdb = new object();
        internal static object Storage = new object();

        public KvmMutex() { }
    }
}
