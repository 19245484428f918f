/*
 * Reboot-base dependency manager that runs under the Shutdown operation type.
 */
namespace ZenvoNor.OptimalPlacement
{
    public class DependencyManager_Reboot : DependencyManagerRebootBase
    {
        public DependencyManager_Reboot()
            : base(DependencyOperationType.Shutdown)
        {/* NOP */}
    }
}
