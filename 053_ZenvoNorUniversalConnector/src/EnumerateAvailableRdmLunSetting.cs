/*
 * Lists the LUN settings available for raw device mapping for one target id, which may be a
 * machine or a server group. A machine id returns that machine's settings as given. A group id
 * collects the running machines of the groups returned by Enumerate(group) and merges their
 * settings, keeping one per disk partition. An id that matches neither returns an empty list.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using LunSettingDao = ZenvoNor.ConfigurationManagement.Dao.LunSetting;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateAvailableRdmLunSetting : OperationContract<List<LunSetting>>
	{
		protected override UserAccountType Authority{get { return UserAccountType.User;}}

		private Guid targetId = Guid.Empty;

		public EnumerateAvailableRdmLunSetting(Guid targetId)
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
				ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();

				Machine machine = null;
				ServerGroup group = null;

				// The machine lookup is tried first; the group lookup runs only when no machine
				// has this id.
				if ((machine = daoMachine.Read(targetId)) != null)
				{
					all.AddRange(daoLunSetting.EnumerateAvailableRdmByMachineId(machine.Identifier));
				}
				else if ((group = daoGroup.Read(targetId)) != null)
				{
					// Machines are gathered from all groups before any settings are read, so
					// settings are added in group order and then machine order.
					List<Machine> machines = new List<Machine>();
					foreach (ServerGroup sg in daoGroup.Enumerate(group))
					{
						machines.AddRange(daoMachine.EnumerateRunning(sg));
					}
					foreach (Machine m in machines)
					{
						foreach (LunSetting lun in daoLunSetting.EnumerateAvailableRdmByMachineId(m.Identifier))
						{
							// Settings are deduplicated by DiskPartitionId, and the first one seen
							// wins. Example: if two machines both report partition P, only the
							// first machine's entry is kept. Each check is a linear scan of the
							// list built so far.
							if (all.Find(delegate(LunSetting setting) { return setting.DiskPartitionId == lun.DiskPartitionId; }) == null)
							{
								all.Add(lun);
							}
						}
					}
				}
			}
			return all;
		}
	}
}
