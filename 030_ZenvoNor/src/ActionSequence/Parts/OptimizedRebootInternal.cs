/*
 * A concrete reboot internal part that binds the reboot base to DependencyManager_Reboot and adds
 * no behaviour of its own.
 */
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    public class OptimizedRebootInternal : OptimizedRebootInternalBase<DependencyManager_Reboot>
    {
        public OptimizedRebootInternal()
        {
        }
    }
}
