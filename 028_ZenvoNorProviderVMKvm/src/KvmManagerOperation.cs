/*
 * Adds validation helpers for KVM manager operations that check new or edited settings against
 * what is already stored through DaoUtility. Each duplicate check skips the record with the same
 * Identifier, so an edited object does not collide with its own stored copy. CheckParams is meant
 * to run first, because it fills in a missing HostName that the host name duplicate check then
 * compares.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	public abstract class KvmManagerOperation : KvmOperation
	{
		public KvmManagerOperation(Manager manager)
			: base(manager) { }

		protected void CheckDuplicateManagerHostname() {
			CheckDuplicateManagerHostname(base.Manager, base.Manager.Type);
		}

		protected void CheckDuplicateManagerHostname(Manager manager, ManagerType type)
		{
			List<Manager> conflicts;
			// Only VmsDatacenter and KvmHost managers are checked; any other type is logged and
			// passes unchecked.
			switch (type) {
				case ManagerType.VmsDatacenter:
				case ManagerType.KvmHost:
					conflicts = DaoUtility.GetAllManagers(type, false);
					break;
				default:
					KvmOperation.Warning.Log("Unknown Manager Type({0})", type);
					return;
			}
			foreach (var m in conflicts) {
				// Host names are compared with ordinary case-sensitive string equality.
				if (manager.Identifier != m.Identifier
				    && manager.HostName == m.HostName)
				{
					throw new OperationException(string.Format(Resources.MSG_DUPLICATE, manager.HostName));
				}
			}
		}

		protected void CheckDuplicateDataceterName(PhysicalGroup newdc) {
			var allDcs = DaoUtility.GetDatacenters(base.Manager);
			foreach (var dc in allDcs) {
				if (dc.Identifier != newdc.Identifier
				    && dc.Name == newdc.Name)
				{
					throw new OperationException(string.Format(Resources.MSG_DUPLICATE, dc.Name));
				}
			}
		}

		protected void CheckDuplicateVMServer(Machine newMachine) {
			var machines = DaoUtility.GetHostMachines(base.Manager);
			foreach (var m in machines) {
				// Only machines under the operation's own Manager are compared. The exception
				// names the host manager that owns the conflicting machine rather than the new
				// one.
				if (m.Identifier != newMachine.Identifier
					&& m.Uuid == newMachine.Uuid)
				{
					Manager conflict = DaoUtility.GetHostManagerByHost(m);
					KvmOperation.Error.Log("UUID is duplicated: {0}({1})", m.Uuid, conflict.HostName);
					throw new AddressConflictException(
						string.Format(Resources.MSG_DUPLICATED_HOST, conflict.HostName));
				}
			}
		}

		protected void CheckParams(Manager manager)
		{
			Debug.Log("Hostname:{0}", manager.HostName);
			Debug.Log("IP Address:{0} Port:{1}", manager.IpAddress, manager.PortNo);
			Debug.Log("URL: {0}", manager.Url);

			if (string.IsNullOrEmpty(manager.HostName))
			{
				if (manager.IpAddress != null)
				{
					manager.HostName = manager.IpAddress.ToString();
				}
				else if (manager.Url == null)
				{
					throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "HostName"));
				}
				else
				{
					manager.HostName = manager.Url.DnsSafeHost;
				}
			}
		}
	}
}
