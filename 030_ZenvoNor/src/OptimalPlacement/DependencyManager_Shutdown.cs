/*
 * Adds implicit dependencies between VM servers and their VMs on top of the stored Shutdown
 * dependencies. A VM server whose stored property is missing or disabled gets one shared implicit
 * property, and GetAllDependencyRequired recognises that instance by reference. VM lists come from
 * the children of the server's manager and are kept alongside a reverse map and an
 * implicit-dependent set. As a result, GetVMServer, IsImplicitDependent, the auto and weak
 * overrides and GetDependencySourceWithImplicit only know servers already passed to
 * GetImplicitDependentVMs. Errors affect transitive destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class DependencyManager_Shutdown : DependencyManager
	{
		public DependencyManager_Shutdown()
			: base(DependencyOperationType.Shutdown)
		{
		}

		/// <summary>
		/// When false, GetAllDependencyRequired adds no implicit machines; VM servers still receive
		/// the implicit property, but it then yields null.
		/// </summary>
		private bool enabledImplicitDependency = true;
		public bool EnabledImplicitDependency
		{
			get
			{
				return enabledImplicitDependency;
			}
			set
			{
				enabledImplicitDependency = value;
			}
		}

		DependencyProperty implicitDependencyProperty = new DependencyProperty(Guid.Empty, true, true, false);

		/// <summary>
		/// This also covers a disabled base, which returns null: a VM server then still gets the
		/// implicit property.
		/// </summary>
		public override DependencyProperty GetDependencyProperty(Machine machine)
		{
			DependencyProperty dp = base.GetDependencyProperty(machine);
			if (dp == null || !dp.Enabled)
			{
				if (!IsVMServer(machine))
				{
					return null;
				}
				return this.implicitDependencyProperty;
			}
			return dp;
		}

		/// <summary>
		/// With a stored property the result is the transitive sources. Unless implicit handling is
		/// off or the machine is a VM, an Auto property adds the VMs of every VM server among those
		/// sources, and a VM-server machine adds its own VMs. Example: M, neither VM nor VM server,
		/// with Auto property and single source H, a VM server without stored sources running V1
		/// and V2, yields H, V1, V2 and the sources of V1 and V2.
		/// </summary>
		protected override ICollection<Machine> GetAllDependencyRequired(Machine machine, DependencyProperty dp)
		{
			if (dp == null)
			{
				return null;
			}
			if (dp == this.implicitDependencyProperty)
			{
				if (!enabledImplicitDependency)
				{
					return null;
				}
				Dictionary<Guid, Machine> all = new Dictionary<Guid, Machine>();
				AddAllImplicitSource(all, machine);
				return all.Values;
			}

			ICollection<Machine> deps = GetAllDependencySource(machine, dp);
			if (!enabledImplicitDependency)
			{
				return deps;
			}
			if (IsVM(machine))
			{
				return deps;
			}

			Dictionary<Guid, Machine> dic = new Dictionary<Guid, Machine>();
			if (deps != null && deps.Count > 0)
			{
				foreach (Machine dep in deps)
				{
					dic[dep.Identifier] = dep;
					if (dp.Auto && IsVMServer(dep))
					{
						AddAllImplicitSource(dic, dep);
					}
				}
			}
			if (IsVMServer(machine))
			{
				AddAllImplicitSource(dic, machine);
			}
			return dic.Values;
		}

		Dictionary<Guid, Machine> vmToVMServer = new Dictionary<Guid, Machine>();
		Dictionary<Guid, List<Machine>> vmServerToVMs = new Dictionary<Guid, List<Machine>>();

		/// <summary>
		/// Reads each VM's stored property through the base method, so the implicit fallback never
		/// applies here. VMs whose property is missing or disabled are added without their sources,
		/// and sources found this way are not expanded as VM servers again.
		/// </summary>
		private void AddAllImplicitSource(Dictionary<Guid, Machine> dic, Machine vmServer)
		{
			List<Machine> depImplicits = GetImplicitDependentVMs(vmServer);
			foreach (Machine depImplicit in depImplicits)
			{
				dic[depImplicit.Identifier] = depImplicit;

				DependencyProperty dp = base.GetDependencyProperty(depImplicit);
				if (dp == null || !dp.Enabled)
				{
					continue;

				}
				ICollection<Machine> deps = GetAllDependencySource(depImplicit, dp);
				if (deps != null && deps.Count > 0)
				{
					foreach (Machine dep in deps)
					{
						dic[dep.Identifier] = dep;
					}
				}
			}
		}

		/// <summary>
		/// The list is kept per server, including the empty list for a server without a manager,
		/// and the same instance is returned on later calls.
		/// </summary>
		public List<Machine> GetImplicitDependentVMs(Machine vmServer)
		{
			List<Machine> vms;
			if (vmServerToVMs.TryGetValue(vmServer.Identifier,out vms))
			{
				return vms;
			}
			using (MyTransaction tran = MyTransaction.Begin())
			{
				Manager VMServerManager = tran.GetVMServerManager(vmServer);
				if (VMServerManager == null)
				{
					vms = new List<Machine>();
				}
				else
				{
					vms = tran.GetChildren(VMServerManager);
				}
			}
			vmServerToVMs[vmServer.Identifier] = vms;
			foreach (Machine vm in vms)
			{
				vmToVMServer[vm.Identifier] = vmServer;
				implicitDependent.Add(vm.Identifier);
			}

			return vms;
		}

		/// <summary>
		/// Null for VMs whose server has not gone through GetImplicitDependentVMs.
		/// </summary>
		public Machine GetVMServer(Machine vm)
		{
			Machine vmServer;
			if (!vmToVMServer.TryGetValue(vm.Identifier,out vmServer))
			{
				return null;
			}
			return vmServer;
		}


		private List<Machine> GetVMs(Machine vmServer)
		{
			List<Machine> vms;
			if (!vmServerToVMs.TryGetValue(vmServer.Identifier, out vms))
			{
				return null;
			}
			return vms;
		}

		private HashSet<Guid> implicitDependent = new HashSet<Guid>();
		public bool IsImplicitDependent(Machine machine)
		{
			return implicitDependent.Contains(machine.Identifier);
		}

		public Dictionary<Guid, Machine> GetDependencySourceWithImplicit(Machine machine)
		{
			return GetDependencySourceWithImplicit(machine, GetDependencySource(machine));
		}

		public Dictionary<Guid, Machine> GetDependencySourceWithImplicitTo(Machine machine, Func<Machine, bool> toHere)
		{
			return GetDependencySourceWithImplicit(machine, GetDependencySourceTo(machine, toHere));
		}

		/// <summary>
		/// Returns src itself when there are no loaded VMs to add; otherwise it builds a new
		/// dictionary, so src is left untouched.
		/// </summary>
		private Dictionary<Guid, Machine> GetDependencySourceWithImplicit(Machine machine, Dictionary<Guid, Machine> src)
		{
			if (!IsVMServer(machine))
			{
				return src;
			}
			List<Machine> vms = GetVMs(machine);
			if (vms == null || vms.Count <= 0)
			{
				return src;
			}
			Dictionary<Guid, Machine> dic = new Dictionary<Guid, Machine>();
			if (src != null && src.Count > 0)
			{
				foreach (Machine s in src.Values)
				{
					dic[s.Identifier] = s;
				}
			}
			foreach (Machine vm in vms)
			{
				dic[vm.Identifier] = vm;
			}
			return dic;
		}


		public override bool IsAutoDependency(Machine machine)
		{
			if (IsImplicitDependent(machine))
			{
				return true;
			}
			return base.IsAutoDependency(machine);
		}
		/// <summary>
		/// The link from a VM server to one of its own VMs is never weak; every other pair falls
		/// back to the machine's own property.
		/// </summary>
		public override bool IsWeakDependency(Machine machine, Machine dep)
		{
			if (IsImplicitDependent(dep))
			{
				Machine vmServer = GetVMServer(dep);
				if (vmServer != null && vmServer.Identifier == machine.Identifier)
				{
					return false;
				}
			}
			return IsWeakDependency(machine);
		}

		public override ICollection<Machine> GetDependencyAffectedForError(Machine machine)
		{
			return GetAllDependencyDestination(machine);
		}

		private bool IsVM(Machine machine)
		{
			return (machine.Type & MachineType.Virtual) == MachineType.Virtual;
		}

		private bool IsVMServer(Machine machine)
		{
			return (machine.Type & MachineType.VMServer) == MachineType.VMServer;
		}
	}
}
