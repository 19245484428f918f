/*
 * Binds the shared reboot sequence to the failover dependency manager and adds no behavior of its
 * own.
 */
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    public class FailoverRebootInternal : OptimizedRebootInternalBase<DependencyManager_FailoverReboot>
    {
        public FailoverRebootInternal()
        {
        }
    }
}
