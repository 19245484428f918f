using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Scenario = ZenvoNor.Model.Scenario;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.Provider
{
	/// <summary>
	/// Class for checking the VM and Manager for all Scenario related to.
	/// </summary>
	public static partial class OperationFactory
	{
		/// <summary>
		/// The delegate that is used in the Create of the generic version.
		/// </summary>
		/// <typeparam name="TFactory">Factory class type.</typeparam>
		/// <typeparam name="TOperation">Return type of the generic version.</typeparam>
		/// <param name="factory">Factory instance to create the instructions of processing <typeparamref name="TOperation"/>.</param>
		/// <returns><typeparamref name="TOperation"/>.</returns>
		private delegate TOperation CreateManagerlessOperationDelegate<TFactory, TOperation>(TFactory factory)
			where TFactory : class, IOperationFactory
			where TOperation : class, IOperation;

		/// <summary>
		/// The delegate that is used in the CreateList.
		/// </summary>
		/// <typeparam name="TFactory">Factory class type.</typeparam>
		/// <typeparam name="TOperation">Return type of the generic version.</typeparam>
		/// <typeparam name="TTarget">Target of the generic version.</typeparam>
		/// <param name="factory">Factory instance to create the instructions of processing <typeparamref name="TOperation"/>.</param>
		/// <param name="manager">The instance of <see cref="Manager"/>.</param>
		/// <param name="targets">The targets of the operation.</param>
		/// <returns><typeparamref name="TOperation"/>.</returns>
		private delegate TOperation CreateMultiTargetOperationDelegate<TFactory, TOperation, TTarget>(TFactory factory, Manager manager, ICollection<TTarget> targets)
			where TFactory : class, IOperationFactory
			where TOperation : class, IOperation
			where TTarget : ModelBase;

		/// <summary>
		/// The delegate that is used in the Create of the generic version.
		/// </summary>
		/// <typeparam name="TFactory">Factory class type.</typeparam>
		/// <typeparam name="TOperation">Return type of the generic version.</typeparam>
		/// <param name="factory">Factory instance to create the instructions of processing <typeparamref name="TOperation"/>.</param>
		/// <param name="manager">The instance of <see cref="Manager"/>.</param>
		/// <returns><typeparamref name="TOperation"/>.</returns>
		private delegate TOperation CreateOperationDelegate<TFactory, TOperation>(TFactory factory, Manager manager)
			where TFactory : class, IOperationFactory
			where TOperation : class, IOperation;

	    /// <summary>
		/// The delegate that is used to get the managers of a target.
		/// </summary>
		/// <typeparam name="TTarget">Target of the generic version.</typeparam>
		/// <param name="target">The target.</param>
		private delegate List<Manager> GetManagersDelegate<TTarget>(TTarget target) where TTarget : ModelBase;

		/// <summary>
		/// Get valid operating Manager from Machine.
		/// </summary>
		/// <param name="vm">Target vm.</param>
		/// <param name="vmServerManager">Manager that is controlled vm Server.</param>
		/// <param name="vmServerMachine">Machine that the vm Server Manager is installed on.</param>
		/// <param name="managerDao">Data access for Manager.</param>
		/// <returns>List of Manager which is under control of one Vmm server.</returns>
		private static List<Manager> GetManagers(
			Machine vm, Manager vmServerManager, Machine vmServerMachine, ManagerDao managerDao)
		{
			// The result holds every manager installed on the VM server's machine plus the VM
			// server manager itself, so a VM manager passes the filter below only if it lives on
			// that machine or is that manager.
			var ids = GetManagerIds(vmServerMachine, managerDao);
			// The list may hold duplicates; this does no harm because it is only used with
			// Contains.
			ids.Add(vmServerManager.Identifier);

			var managers = new List<Manager>();

			// The result keeps the order of managerDao.Enumerate(vm), and an empty list is
			// returned when none match.
			foreach (var manager in managerDao.Enumerate(vm))
			{
				if (ids.Contains(manager.Identifier))
					managers.Add(manager);
			}

			return managers;
		}

		/// <summary>
		/// Get valid Manager for Scenario.
		/// </summary>
		/// <param name="template">Target template.</param>
		/// <param name="vmServerManager">Manager that is controlled vm Server.</param>
		/// <param name="vmServerMachine">Machine that the vm Server Manager is installed on.</param>
		/// <param name="managerDao">Data access for Manager.</param>
		/// <param name="machineDao">Data access for Machine.</param>
		/// <returns>List of Manager which is under control of one Vmm server.</returns>
		private static List<Manager> GetManagers(
			Scenario template, Manager vmServerManager, Machine vmServerMachine, ManagerDao managerDao, MachineDao machineDao)
		{
			// Same rule as the VM overload: only managers on the VM server's machine, or the VM
			// server manager itself, are kept.
			var ids = GetManagerIds(vmServerMachine, managerDao);
			ids.Add(vmServerManager.Identifier);

			var managers = new List<Manager>();

			// The candidates come from the template overload of GetManagers, not from managerDao
			// directly.
			foreach (var manager in GetManagers(template, managerDao, machineDao))
			{
				if (ids.Contains(manager.Identifier))
					managers.Add(manager);
			}

			return managers;
		}

		/// <summary>
		/// Get valid Manager ID.
		/// </summary>
		/// <param name="machine">Machine that Manager is Installed.</param>
		/// <param name="managerDao">Data access for Manager.</param>
		/// <returns>List of valid Manager ID.</returns>
		private static List<Guid> GetManagerIds(Machine machine, ManagerDao managerDao)
		{
			// A machine with no managers yields an empty list; callers then add the VM server
			// manager's Identifier to it.
			var ids = new List<Guid>();
			foreach (var manager in managerDao.Enumerate(machine))
			{
				ids.Add(manager.Identifier);
			}
			return ids;
		}

		/// <summary>
		/// Get Manager Machine.
		/// </summary>
		/// <param name="vmServerManager">Manager that is controlled vm Server.</param>
		/// <param name="machineDao">Data access for Machine.</param>
		/// <returns>Manager Machine</returns>
		private static Machine GetVMServerMachine(Manager vmServerManager, MachineDao machineDao)
		{
			// A missing machine record is turned into an error by CheckValueReadIsNotNull, named
			// after the vmServerManager argument, so callers never receive null.
			var machine = machineDao.Read(vmServerManager.InstalledMachineId);
			CheckValueReadIsNotNull(machine, "vmServerManager");

			return machine;
		}

		/// <summary>
		/// Getting the virtual machine template's parent virtual machine.
		/// </summary>
		/// <param name="template">Target machine.</param>
		/// <param name="machineDao">Data access for Machine.</param>
		/// <returns>Parent virtual machine. If parent can't be searched, throw the exception.</returns>
		private static Machine GetMasterVM(Scenario template, MachineDao machineDao)
		{
			// If a model definition's generation source is specified, search it.
			if (template.MachineId != Guid.Empty)
			{
				// An empty MachineId, or an id with no stored machine, both reach the
				// ArgumentException below, so this method never returns null.
				var element = machineDao.Read(template.MachineId);

				if (element != null)
					return element;
			}

			// Generation source is not found. So throw the exception.
			throw new ArgumentException(
				String.Format(Resource.OperationFactory_NotFoundCorrespondingVM, template.ManagedName));
		}
	}
}
