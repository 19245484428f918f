/*
 * Answers dependency questions about machines for one operation type. Per-machine dependency
 * properties and direct sources and destinations are read through MyTransaction. They are kept in
 * per-instance dictionaries handed to the inherited GetValue helper and keyed by machine
 * identifier only. Transitive queries walk those direct links depth first, keep one property for
 * the whole walk, and fail past maxDepth levels. GetDependencyRequired, whose closure the
 * subclasses choose, is what records machines as required, so IsDependencyRequired, IsAutoTarget
 * and IsTargetOrAutoTarget only see machines collected by earlier calls to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
	// ZenvoNor.Resource of the one library would hide this part's resources otherwise.
	using Resource = ZenvoNor.ActionSequence.Resource;
	public abstract class DependencyManager : CmdbCacheBase
	{
		/// <summary>
		/// Deepest recursion level a transitive walk may reach; a call at depth 2001 throws, so
		/// chains longer than 2000 links fail the operation.
		/// </summary>
		protected const int maxDepth = 2000;

		protected DependencyManager(DependencyOperationType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Machines chosen directly for the operation, keyed by identifier; IsTarget treats null as
		/// an empty set.
		/// </summary>
		public Dictionary<Guid,Machine> TargetMachines{ get; set; }

		public bool IsTarget(Machine machine)
		{
			return TargetMachines != null && TargetMachines.ContainsKey(machine.Identifier);
		}

		private DependencyOperationType type;

		/// <summary>
		/// The flag is applied in RetrieveDependencyProperty, so only properties retrieved after
		/// OverrideAutoDependency is called get their Auto value replaced.
		/// </summary>
		private bool overrideAutoDependency;
		private bool autoDependency;

		public void OverrideAutoDependency(bool autoDependency)
		{
			overrideAutoDependency = true;
			this.autoDependency = autoDependency;
		}

		private bool disabled;
		/// <summary>
		/// After this, GetDependencyProperty, GetDependencySource and GetDependencyDestination
		/// return null without consulting their dictionaries.
		/// </summary>
		public void Disable()
		{
			disabled = true;
		}


		/// <summary>
		/// Identifiers collected by GetDependencyRequired; nothing removes them, so the set
		/// accumulates over every call on this instance.
		/// </summary>
		private HashSet<Guid> dependencyRequired = new HashSet<Guid>();
		public bool IsDependencyRequired(Machine machine)
		{
			return dependencyRequired.Contains(machine.Identifier);
		}

		public bool IsAutoDependencyRequired(Machine machine)
		{
			return IsDependencyRequired(machine) && IsAutoDependency(machine);
		}

		/// <summary>
		/// True for machines pulled in automatically: recorded as required, with an Auto property,
		/// but not chosen as targets.
		/// </summary>
		public bool IsAutoTarget(Machine machine)
		{
			if(IsTarget(machine)){
				return false;
			}
			return IsAutoDependencyRequired(machine);
		}
		public bool IsTargetOrAutoTarget(Machine machine)
		{
			if (IsTarget(machine))
			{
				return true;
			}
			return IsAutoDependencyRequired(machine);
		}

		/// <summary>
		/// Computes the subclass-defined closure, records every machine in it as required, and
		/// returns the closure unchanged.
		/// </summary>
		public ICollection<Machine> GetDependencyRequired(Machine machine, DependencyProperty dp)
		{
			ICollection<Machine> all = GetAllDependencyRequired(machine, dp);
			foreach (Machine dep in all)
			{
				dependencyRequired.Add(dep.Identifier);
			}
			return all;
		}

		protected abstract ICollection<Machine> GetAllDependencyRequired(Machine machine, DependencyProperty dp);

		public abstract ICollection<Machine> GetDependencyAffectedForError(Machine machine);

		public virtual bool IsAutoStartup(Machine machine)
		{
			return false;
		}

		/// <summary>
		/// Property per machine identifier. Retrieval fills it, and so does
		/// RegisterDependencyProperty, which stamps each neighbour with the property of the machine
		/// it was reached from.
		/// </summary>
		private Dictionary<Guid, DependencyProperty> machineToProperty = new Dictionary<Guid, DependencyProperty>();

		public virtual DependencyProperty GetDependencyProperty(Machine machine)
		{
			if (disabled || machine == null)
			{
				return null;
			}
			// Hands GetValue this machine's entry together with a lambda that reads the property
			// from the store.
			return GetValue(machineToProperty, machine.Identifier, () =>
			{
				return RetrieveDependencyProperty(machine);
			});
		}

		private DependencyProperty RetrieveDependencyProperty(Machine machine)
		{
			using (MyTransaction tran = MyTransaction.Begin())
			{
				DependencyProperty dp = tran.GetDependencyProperty(machine,this.type);
				// A machine with no stored property yields null, which IsAutoDependency,
				// IsWeakDependency and CheckDependencyStrictly all turn into false.
				if (dp == null)
				{
					return dp;
				}


				if (overrideAutoDependency)
				{
					// Mutates the retrieved object, so every later reader of this property
					// instance sees the override.
					dp.Auto = this.autoDependency;
				}

				EngineLogger.Trace1.Log("dependency({0}) : enabled={1},auto={2},weak={3}", machine.Name, dp.Enabled, dp.Auto, dp.Weak);

				return dp;
			}
		}

		/// <summary>
		/// Existing entries win: a machine reached from two neighbours keeps the property from
		/// whichever lookup ran first.
		/// </summary>
		private void RegisterDependencyProperty(Dictionary<Guid, Machine> machines, DependencyProperty dp)
		{
			if (machines == null || machines.Count <= 0)
			{
				return;
			}
			foreach (Machine machine in machines.Values)
			{
				if (!this.machineToProperty.ContainsKey(machine.Identifier))
				{
					this.machineToProperty[machine.Identifier] = dp;
				}
			}
		}

		public virtual bool IsAutoDependency(Machine machine)
		{
			DependencyProperty dp = GetDependencyProperty(machine);
			return dp != null && dp.Auto;
		}

		public bool IsWeakDependency(Machine machine)
		{
			DependencyProperty dp = GetDependencyProperty(machine);
			return dp != null && dp.Weak;
		}

		/// <summary>
		/// The base rule ignores dep and asks only whether machine's own property is weak;
		/// DependencyManager_Shutdown weighs the pair.
		/// </summary>
		public virtual bool IsWeakDependency(Machine machine, Machine dep)
		{
			return IsWeakDependency(machine);
		}

		/// <summary>
		/// Direct sources per machine. Both GetDependencySource overloads share this dictionary, so
		/// each entry is keyed by the machine alone, whichever property produced it.
		/// </summary>
		private Dictionary<Guid, Dictionary<Guid, Machine>> machineToDepsrc = new Dictionary<Guid, Dictionary<Guid, Machine>>();

		public Dictionary<Guid, Machine> GetDependencySource(Machine machine)
		{
			if (disabled || machine == null)
			{
				return null;
			}
			return GetValue(machineToDepsrc, machine.Identifier, () =>
			{
				return RetrieveDependencySource(machine);
			});
		}

		protected Dictionary<Guid, Machine> GetDependencySource(Machine machine, DependencyProperty dp)
		{
			if (disabled || machine == null)
			{
				return null;
			}
			return GetValue(machineToDepsrc, machine.Identifier, () =>
			{
				return RetrieveDependencySource(machine,dp);
			});
		}

		private Dictionary<Guid, Machine> RetrieveDependencySource(Machine machine)
		{
			return RetrieveDependencySource(machine, GetDependencyProperty(machine));
		}


		private Dictionary<Guid, Machine> RetrieveDependencySource(Machine machine,DependencyProperty dp )
		{
			using (MyTransaction tran = MyTransaction.Begin())
			{
				Dictionary<Guid, Machine> depsrc = tran.GetDependencySource(machine,dp);
				// Each returned source inherits dp in machineToProperty unless it already has an
				// entry.
				RegisterDependencyProperty(depsrc, dp);
				return depsrc;
			}
		}

		private Dictionary<Guid, Dictionary<Guid, Machine>> machineToDepdst = new Dictionary<Guid, Dictionary<Guid, Machine>>();

		public Dictionary<Guid, Machine> GetDependencyDestination(Machine machine)
		{
			if (disabled || machine == null)
			{
				return null;
			}
			return GetValue(machineToDepdst, machine.Identifier, () =>
			{
				return RetrieveDependencyDestination(machine);
			});
		}

		protected Dictionary<Guid, Machine> GetDependencyDestination(Machine machine,DependencyProperty dp)
		{
			if (disabled || machine == null)
			{
				return null;
			}
			return GetValue(machineToDepdst, machine.Identifier, () =>
			{
				return RetrieveDependencyDestination(machine,dp);
			});
		}

		private Dictionary<Guid, Machine> RetrieveDependencyDestination(Machine machine)
		{
			return RetrieveDependencyDestination(machine, GetDependencyProperty(machine));
		}

		protected virtual Dictionary<Guid, Machine> RetrieveDependencyDestination(Machine machine,DependencyProperty dp)
		{
			using (MyTransaction tran = MyTransaction.Begin())
			{
				Dictionary<Guid, Machine> depdst = tran.GetDependencyDestination(machine,dp);

				RegisterDependencyProperty(depdst, dp);
				return depdst;
			}
		}

		public ICollection<Machine> GetAllDependencySource(Machine machine)
		{
			return GetDependencySourceAll(machine).Values;
		}
		public ICollection<Machine> GetAllDependencySource(Machine machine,DependencyProperty dp)
		{
			return GetDependencySourceAll(machine,dp).Values;
		}


		public Dictionary<Guid,Machine> GetDependencySourceAll(Machine machine)
		{
			return GetDependencySourceAll(machine, GetDependencyProperty(machine));
		}

		/// <summary>
		/// The result excludes machine itself unless a cycle leads back to it, and is empty rather
		/// than null when nothing is found.
		/// </summary>
		public Dictionary<Guid, Machine> GetDependencySourceAll(Machine machine, DependencyProperty dp)
		{
			Dictionary<Guid, Machine> all = new Dictionary<Guid, Machine>();
			AddAllDependencyMachines(all, machine, dp, (m, d) =>
			{
				return GetDependencySource(m,d);
			}, 0);
			return all;
		}

		public ICollection<Machine> GetAllDependencyDestination(Machine machine)
		{
			return GetDependencyDestinationAll(machine).Values;
		}

		public ICollection<Machine> GetAllDependencyDestination(Machine machine, DependencyProperty dp)
		{
			return GetDependencyDestinationAll(machine,dp).Values;
		}


		public Dictionary<Guid, Machine> GetDependencyDestinationAll(Machine machine)
		{
			return GetDependencyDestinationAll(machine, GetDependencyProperty(machine));
		}

		public Dictionary<Guid,Machine> GetDependencyDestinationAll(Machine machine, DependencyProperty dp)
		{
			Dictionary<Guid, Machine> all = new Dictionary<Guid, Machine>();
			AddAllDependencyMachines(all, machine, dp, (m, d) =>
			{
				return GetDependencyDestination(m,d);
			}, 0);
			return all;
		}

		public ICollection<Machine> GetAllDependencySourceAndDestination(Machine machine)
		{
			return GetAllDependencySourceAndDestination(machine, GetDependencyProperty(machine));
		}

		/// <summary>
		/// Both walks fill one dictionary. A machine that the source walk already collected is
		/// therefore neither added again nor expanded by the destination walk, so its destinations
		/// are not followed.
		/// </summary>
		public ICollection<Machine> GetAllDependencySourceAndDestination(Machine machine, DependencyProperty dp)
		{
			Dictionary<Guid, Machine> all = new Dictionary<Guid, Machine>();
			AddAllDependencyMachines(all, machine, dp, (m, d) =>
			{
				return GetDependencySource(m,d);
			}, 0);
			AddAllDependencyMachines(all, machine, dp, (m, d) =>
			{
				return GetDependencyDestination(m,d);
			}, 0);
			return all.Values;
		}

		/// <summary>
		/// Depth-first transitive closure; each newly seen neighbour is stored before recursing,
		/// which both removes duplicates and stops cycles, and dp stays the start machine's
		/// property at every level. Example: A has source B, and B has sources C and A; the walk
		/// from A yields B, C and A, then stops because the only source of A, B, is already
		/// present.
		/// </summary>
		protected void AddAllDependencyMachines(Dictionary<Guid, Machine> all, Machine machine, 
			DependencyProperty dp,Func<Machine,DependencyProperty, Dictionary<Guid, Machine>> getDependencyMachines, int depth)
		{
			if (depth > maxDepth)
			{
				ThrowExceptionExceedMaxDepth();
			}
			Dictionary<Guid, Machine> depmachines = getDependencyMachines(machine,dp);
			if (depmachines == null || depmachines.Count <= 0)
			{
				return;
			}

			foreach(Machine dep in depmachines.Values){
				if (!all.ContainsKey(dep.Identifier))
				{
					all[dep.Identifier] = dep;
					AddAllDependencyMachines(all, dep, dp,getDependencyMachines, depth+1);
				}
			}
		}


		public Dictionary<Guid, Machine> GetDependencySourceTo(Machine machine, Func<Machine, bool> toHere)
		{
			Dictionary<Guid, Machine> dic = new Dictionary<Guid, Machine>();
			AddDependencyMachinesTo(dic, machine, GetDependencyProperty(machine), (m,d) =>
			{
				return GetDependencySource(m,d);
			}, toHere, 0);
			return dic;
		}

		public Dictionary<Guid, Machine> GetDependencyDestinationTo(Machine machine, Func<Machine, bool> toHere)
		{
			Dictionary<Guid,Machine> dic = new Dictionary<Guid,Machine>();
			AddDependencyMachinesTo(dic, machine, GetDependencyProperty(machine),(m, d) =>
			{
				return GetDependencyDestination(m,d);
			}, toHere, 0);
			return dic;
		}

		/// <summary>
		/// Same walk as AddAllDependencyMachines, except that a machine for which toHere returns
		/// true is included but not expanded, so the closure stops at that boundary.
		/// </summary>
		private void AddDependencyMachinesTo(
			Dictionary<Guid,Machine> dic, 
			Machine machine,
			DependencyProperty dp,
			Func<Machine,DependencyProperty, Dictionary<Guid, Machine>> getDependencyMachines,
			Func<Machine, bool> toHere,
			int depth)
		{
			if (depth > maxDepth)
			{
				ThrowExceptionExceedMaxDepth();
			}
			Dictionary<Guid, Machine> depmachines = getDependencyMachines(machine,dp);
			if (depmachines == null || depmachines.Count <= 0)
			{
				return;
			}

			foreach (Machine dep in depmachines.Values)
			{
				if (!dic.ContainsKey(dep.Identifier))
				{
					dic[dep.Identifier] = dep;
					if (!toHere(dep))
					{
						AddDependencyMachinesTo(dic, dep, dp,getDependencyMachines, toHere, depth + 1);
					}
				}
			}
		}

		/// <summary>
		/// The message is formatted with maxDepth, and nothing in these walks catches the
		/// exception, so it ends the whole walk rather than one branch.
		/// </summary>
		protected void ThrowExceptionExceedMaxDepth()
		{
			throw new FailOperationException(string.Format(Resource.Dependency_Parse_ExceedMaxDepth, maxDepth));
		}

		public bool IsDepended(Machine machine)
		{
			Dictionary<Guid, Machine> depsrc = GetDependencySource(machine);
			return depsrc != null && depsrc.Count > 0;
		}

		/// <summary>
		/// Like IsDepended, but true only when the machine's own property exists, is enabled and is
		/// not weak; the source lookup then uses that property.
		/// </summary>
		public bool IsDependedStrictly(Machine machine)
		{
			return CheckDependencyStrictly(machine, IsDepended);
		}

		private bool IsDepended(Machine machine,DependencyProperty dp)
		{
			Dictionary<Guid, Machine> depsrc = GetDependencySource(machine,dp);
			return depsrc != null && depsrc.Count > 0;
		}


		public bool IsDependent(Machine machine)
		{
			Dictionary<Guid, Machine> depdst = GetDependencyDestination(machine);
			return depdst != null && depdst.Count > 0;
		}

		public bool IsDependentStrictly(Machine machine)
		{
			return CheckDependencyStrictly(machine, IsDependent);
		}

		private bool IsDependent(Machine machine,DependencyProperty dp)
		{
			Dictionary<Guid, Machine> depdst = GetDependencyDestination(machine,dp);
			return depdst != null && depdst.Count > 0;
		}

		/// <summary>
		/// Short-circuits, so check never runs when the property is missing, disabled or weak.
		/// </summary>
		private bool CheckDependencyStrictly(Machine machine, Func<Machine, DependencyProperty, bool> check)
		{
			DependencyProperty dp = GetDependencyProperty(machine);
			return dp != null && dp.Enabled && !dp.Weak && check(machine, dp);
		}


		/// <summary>
		/// Looks at direct links only, using the machine's own property, and passes a null property
		/// straight to the lookups.
		/// </summary>
		public bool HasDependency(Machine machine)
		{
			DependencyProperty dp = GetDependencyProperty(machine);
			return IsDepended(machine, dp) || IsDependent(machine, dp);
		}


		/// <summary>
		/// Result per host identifier, handed to GetValue with a lambda that computes it.
		/// </summary>
		private Dictionary<Guid, bool> hostToDependentOnVM = new Dictionary<Guid, bool>();
		public bool IsDependentOnVM(Machine machine)
		{
			return GetValue(hostToDependentOnVM, machine.Identifier, () =>
			{
				return RetrieveDependentOnVM(machine);
			});
		}
		/// <summary>
		/// True when any machine in the transitive destination closure has the Virtual flag; the
		/// first match ends the scan.
		/// </summary>
		private bool RetrieveDependentOnVM(Machine machine)
		{
			ICollection<Machine> deps = GetAllDependencyDestination(machine);
			if (deps == null || deps.Count <= 0)
			{
				return false;
			}
			foreach (Machine dep in deps)
			{
				if ((dep.Type & MachineType.Virtual) == MachineType.Virtual)
				{
					return true; 
				}
			}
			return false;
		}
	}
}
