using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Base of the VMware operations on a whole manager (add, modify, remove, collect all); written
    /// from its callers: a VMware operation on the manager with the caller's timeout in seconds.
    /// </summary>
    public abstract class ManagerOperation : VMwareOperation
    {
        protected ManagerOperation(Manager manager, int timeout)
            : base(manager, timeout)
        { }
    }
}
