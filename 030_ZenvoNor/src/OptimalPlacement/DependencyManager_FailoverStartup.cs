/*
 * Applies the DependencyManagerUpBase direction rules to dependencies stored for FailoverStartup.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class DependencyManager_FailoverStartup : DependencyManagerUpBase
	{
		public DependencyManager_FailoverStartup()
			: base(DependencyOperationType.FailoverStartup)
		{
		}
	}
}
