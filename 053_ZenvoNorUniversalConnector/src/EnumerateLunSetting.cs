/*
 * Lists LUN settings for one target id, which may be a machine or a server group. A machine id
 * returns that machine's settings as given. A group id gathers the running machines of the groups
 * from Enumerate(group) and merges their settings, keeping one per disk partition. An id that
 * matches neither a machine nor a group gives an empty list.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using LunSettingDao = ZenvoNor.ConfigurationManagement.Dao.LunSetting;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateLunSetting : OperationContract<List<LunSetting>>
	{
		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		private Guid targetId = Guid.Empty;

		public EnumerateLunSetting(Guid targetId)
		{
			this.targetId = targetId;
		}

		protected override List<LunSetting> InvokeImpl()
		{
			List<LunSetting> all = new List<LunSetting>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				LunSettingDao daoLunSetting = session.GetDao<LunSettingDao>();
				MachineDao daoMachine = session.GetDao<MachineDao>();
				ResourcePoolCompoundDao daoResourcePool = session.GetDao<ResourcePoolCompoundDao>();
				ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();

				Machine machine = null;
				ServerGroup group = null;

				// The machine lookup is tried before the group lookup, so an id found as a machine
				// is never treated as a group.
				if ((machine = daoMachine.Read(targetId)) != null)
				{
					all.AddRange(daoLunSetting.EnumerateByMachineId(machine.Identifier));
				}
				else if ((group = daoGroup.Read(targetId)) != null)
				{
					// Machines are collected first and queried afterwards; a machine listed under
					// more than one enumerated group is queried each time it appears.
					List<Machine> machines = new List<Machine>();
					foreach (ServerGroup sg in daoGroup.Enumerate(group))
					{
						machines.AddRange(daoMachine.EnumerateRunning(sg));
					}
					foreach (Machine m in machines)
					{
						foreach (LunSetting lun in daoLunSetting.EnumerateByMachineId(m.Identifier))
						{
							// The first setting seen for a DiskPartitionId is kept and later ones
							// are dropped. Example: machines M1 and M2 both report partition P,
							// and only M1's entry is returned.
							if (all.Find(delegate(LunSetting setting) { return setting.DiskPartitionId == lun.DiskPartitionId; }) == null)
							{
								all.Add(lun);
							}
						}
					}
				}
			}
			// The list is returned after the transaction is disposed, so callers get plain objects
			// rather than an open session.
			return all;
		}
	}
}
