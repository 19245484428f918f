/*
 * Migrate dependency manager built on the up-style base, with automatic dependency overridden to
 * off.
 */
namespace ZenvoNor.OptimalPlacement
{
    public class DependencyManager_Migrate : DependencyManagerUpBase
    {
        public DependencyManager_Migrate()
            : base(DependencyOperationType.Migrate)
        {
            OverrideAutoDependency(false);
        }
    }
}
