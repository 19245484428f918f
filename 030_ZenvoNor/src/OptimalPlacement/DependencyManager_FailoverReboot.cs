/*
 * Reboot-base dependency manager with no extra behaviour, run under the Failover operation type.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.OptimalPlacement
{
    public class DependencyManager_FailoverReboot : DependencyManagerRebootBase
    {
        public DependencyManager_FailoverReboot()
            : base(DependencyOperationType.Failover)
        {/* NOP */}
    }
}
