/*
 * Moves machines under sub server groups within one transaction from Cmdb.Default. Execute walks
 * the top-level groups: for a server farm it handles each child group, otherwise the top group
 * itself. Each handled group has its pooled machines moved first, then its running machines.
 * CopyModelGroup supplies the sub group, reusing the first existing child or creating a copy of
 * the parent typed by the machines found. Commit is reached only after every group is processed
 * without exception; any exception is rethrown as DbConverterException.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.CmdbConverter
{
    class ConvertGroup
    {
        /// <summary>
        /// 実行関数です。
        /// </summary>
        internal static void Execute()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConvertGroup.Execute start", LogLevel.Trace);
                //リソースの変換
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConvertProvisioning(session);
                    session.Commit();
                }
                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception ex)
            {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        private static void ConvertProvisioning(Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            // dao2 is a second DAO of the same type from the same session. It goes to the helpers
            // that may create sub groups, while dao drives the outer enumeration.
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao2 = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

            foreach (ServerGroup top in dao.EnumerateTop())
            {
                if (top.Type == ServerGroupType.ServerFarm)
                {
                    foreach (ServerGroup parent in dao.Enumerate(top))
                    {
                        RelatedSubServerGroupToPoolMachine(session, dao2, parent);
                        RelatedSubServerGroupToRunningMachine(session, dao2, parent);

                    }
                }
                else
                {
                    RelatedSubServerGroupToPoolMachine(session, dao2, top);
                    RelatedSubServerGroupToRunningMachine(session, dao2, top);
                }
            }
        }

        /// <summary>
        /// プール中マシンを、本来Serverグループにつけるべき、サブServerグループに
        /// つなぎ直す。
        /// </summary>
        /// <param name="serverGroupDao"></param>
        /// <param name="serverGroup"></param>
        /// <param name="session"></param>
        private static void RelatedSubServerGroupToPoolMachine(Transaction session, ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao, ServerGroup serverGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            MachineCollection poolMachines = new MachineCollection();

            //プールマシンを撮ってきて無ければreturn
            MachineType previousType = 0;
            // Machines are collected first, so the updates below run only after the pool
            // enumeration has ended. previousType ends up as the type of the last machine listed
            // and matters only if a new sub group must be created.
            foreach (Machine machine in machineDao.EnumeratePool(serverGroup))
            {
                poolMachines.Add(machine);
                previousType = machine.Type;
            }
            // With no pooled machines, this call creates no sub group and changes nothing.
            if (poolMachines.Count == 0)
            {
                return;
            }

            //Serverグループの下にSubServerGroupが存在しない場合はそれを作る
            ServerGroup subGroup = CopyModelGroup(serverGroupDao, serverGroup, previousType);

            //プール中Serverマシンのグループを書き換え、PoolMachineRelationも張り替える
            ZenvoNor.ConfigurationManagement.Dao.PoolMachineRelation poolMachineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PoolMachineRelation>();
            foreach (Machine machine in poolMachines)
            {
                // Pooled machines have their previous group cleared. The pool relation moves from
                // the parent group to the sub group: the old pair is deleted before the new one is
                // created.
                machine.PreviousGroupId = Guid.Empty;
                machineDao.Update(machine);
                poolMachineDao.Delete(new PoolMachineRelation(serverGroup.Identifier, machine.Identifier));
                poolMachineDao.Create(new PoolMachineRelation(subGroup.Identifier, machine.Identifier));
            }
        }

        /// <summary>
        /// 稼動中マシンを、本来Serverグループにつけるべき、サブServerグループに
        /// つなぎ直す。
        /// </summary>
        /// <param name="serverGroupDao"></param>
        /// <param name="serverGroup"></param>
        /// <param name="session"></param>
        private static void RelatedSubServerGroupToRunningMachine(Transaction session, ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao, ServerGroup serverGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            ServerDefinition serverDefinition = new ServerDefinition();
            MachineCollection runningMachines = new MachineCollection();

            //稼動中マシンを撮ってきて無ければreturn
            MachineType previousType = 0;
            // As for pooled machines, the running machines are listed in full before any update,
            // and the last machine's type decides the type of a newly created sub group.
            foreach (Machine machine in machineDao.EnumerateRunning(serverGroup))
            {
                runningMachines.Add(machine);
                previousType = machine.Type;
            }
            if (runningMachines.Count == 0)
            {
                return;
            }

            //Serverグループの下にSubServerGroupが存在しない場合はそれを作る
            ServerGroup subGroup = CopyModelGroup(serverGroupDao, serverGroup, previousType);

            //稼動中マシンのグループを書き換え、ServerDefinitionの稼動グループも張り替える
            foreach (Machine machine in runningMachines)
            {
                // Running machines record the sub group as their previous group. Their server
                // definition's running group is switched to the same sub group and saved.
                machine.PreviousGroupId = subGroup.Identifier;
                machineDao.Update(machine);

                serverDefinition = serverDefinitionDao.Read(machine);
                serverDefinition.RunningGroupId = subGroup.Identifier;
                serverDefinitionDao.Update(serverDefinition);
            }
        }

        /// <summary>
        /// マシン用のServerグループを作る
        /// </summary>
        /// <param name="serverGroupDao">Serverグループ用のDao</param>
        /// <param name="serverGroup">撮ってきたマシンに書かれている内容のServerGroup</param>
        /// <param name="type">マシンタイプ</param>
        /// <returns>作られたServerグループ</returns>
        private static ServerGroup CopyModelGroup(ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao, ServerGroup serverGroup, MachineType type)
        {
            // Returns the first child group if there is one. An existing sub group is then reused
            // whatever its type, and the machine type passed in is ignored.
            foreach (ServerGroup subGroup in serverGroupDao.Enumerate(serverGroup))
            {
                return subGroup;
            }
            // Otherwise a new child is created carrying the parent's name and settings, and it is
            // linked to the parent through ParentGroupId.
            ServerGroup group = new ServerGroup();
            group.DefaultAccount = serverGroup.DefaultAccount;
            group.DefaultPassword = serverGroup.DefaultPassword;
            group.Description = serverGroup.Description;
            group.DpmManagerIpAddress = serverGroup.DpmManagerIpAddress;
            group.DpmWebIpAddress = serverGroup.DpmWebIpAddress;
            group.Name = serverGroup.Name;
            group.OperatingSystemType = serverGroup.OperatingSystemType;
            group.ParentGroupId = serverGroup.Identifier;
            group.PoolServerSearchMode = serverGroup.PoolServerSearchMode;
            group.Priority = serverGroup.Priority;
            group.ResourceGroupId = serverGroup.ResourceGroupId;
            group.SanBootFlag = serverGroup.SanBootFlag;
            // Flags are tested in order: Physical or Virtual, then Network, then Storage. A type
            // with both Physical and Network therefore gives a Server group. A type with none of
            // these flags, such as 0, leaves Type at whatever a new ServerGroup starts with.
            if (((type & MachineType.Physical) == MachineType.Physical) || ((type & MachineType.Virtual) == MachineType.Virtual))
            {
                group.Type = ServerGroupType.Server;
            }
            else if ((type & MachineType.Network) == MachineType.Network)
            {
                group.Type = ServerGroupType.Network;
            }
            else if ((type & MachineType.Storage) == MachineType.Storage)
            {
                group.Type = ServerGroupType.Storage;
            }
            serverGroupDao.Create(group);
            return group;
        }
    }
}
