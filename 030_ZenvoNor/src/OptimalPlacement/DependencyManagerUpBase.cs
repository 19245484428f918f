/*
 * Sets the direction for its subclasses: a machine requires its whole transitive destination
 * closure, and an error on it affects its whole transitive source closure.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public abstract class DependencyManagerUpBase : DependencyManager
	{
		public DependencyManagerUpBase(DependencyOperationType type)
			: base(type)
		{
		}

		protected override ICollection<Machine> GetAllDependencyRequired(Machine machine,DependencyProperty dp)
		{
			return GetAllDependencyDestination(machine,dp);
		}

		public override ICollection<Machine> GetDependencyAffectedForError(Machine machine)
		{
			return GetAllDependencySource(machine);
		}
	}
}
