/*
 * Applies the DependencyManagerUpBase direction rules to dependencies stored for Startup.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class DependencyManager_Startup : DependencyManagerUpBase
	{
		public DependencyManager_Startup()
			: base(DependencyOperationType.Startup)
		{
		}
	}
}
