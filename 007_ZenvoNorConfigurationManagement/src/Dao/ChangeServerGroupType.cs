/*
 * Converts a server group from one group type to another by deleting settings the previous type
 * needed and adding what the new type needs, all through DAOs taken from one shared Transaction.
 * Invoke first runs Initialize, which loads the group DAO, the group's default model and a
 * snapshot of the group's servers into fields that the later steps read, so no step may run before
 * it. The target type is read from the default model, and the dispatch picks ToPhysical, ToVM or
 * ToVMS. The cleanup helpers check PreviousType, so only the settings of the type being left are
 * removed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    // 変更に関わる情報はすべて削除する。
    // 不要なキーを削除して追加する。
    // 基本的な方針は、変更前不要なコンポーネントや情報を削除して、変更後必要な情報を追加するというように
    // 処理を実装する。
    [HasAdapter(false)]
    internal class ChangeServerGroupType
    {
        /// <summary>
        /// Key of the group-level placement restriction entry in the default model's extended
        /// parameters; it is removed when the group leaves VirtualMachineSetting.
        /// </summary>
        private const string PlacementRestrictionParameterName = "PlacementRestriction";

        /// <summary>
        /// Servers of the changed group, enumerated once in Initialize; every host-level cleanup
        /// loops over this list, so it reflects the servers as they were before any step ran.
        /// </summary>
        private List<ZenvoNor.Model.ServerDefinition> hosts;

        private Transaction Session { get; set; }

        private ZenvoNor.Model.ServerGroup ChangeGroup { get; set; }

        private ServerGroupType PreviousType { get; set; }
        
        private ServerGroup MyDao { get; set; }

        /// <summary>
        /// Group model returned by GetDefaultModel. Its Type is treated as the target type, and the
        /// optimization and placement parameters are edited and saved on it.
        /// </summary>
        private ZenvoNor.Model.ServerGroup DefaultModel { get; set; }

        /// <summary>
        /// Default optimization thresholds written when the group becomes VirtualMachineSetting,
        /// and whose keys are removed when it leaves that type. A new dictionary is built on each
        /// read, so changing a returned copy never affects later reads.
        /// </summary>
        private Dictionary<string, string> OptimizeParameters
        {
            get
            {
                return new Dictionary<string, string>() 
                {
                    { "HighLoadBound", "60" },
                    { "DesiredLoadUB", "50" },
                    { "DesiredLoadLB", "10" },
                    { "LowLoadBound", "5" },
                    { "NumReserveMachines", "1" },
                    { "VMOptimizationIsAvailable", "False" }
                };
            }
        }

        /// <summary>
        /// Extended parameter keys removed from ChangeGroup when it leaves VirtualMachine.
        /// </summary>
        private List<string> OptimizedStartupParameterNames
        {
            get
            {
                return new List<string>() { "OptimizedStartup", "BalanceLevel" };
            }
        }

        /// <summary>
        /// Extended parameter keys removed from ChangeGroup when it changes to VirtualMachine.
        /// </summary>
        private List<string> EsmProParameterNames
        {
            get
            {
                return new List<string>() { 
                    "EnableESMPROSettings",
                    "IsEntryServerManager", 
                    "ServerDownDetectionRetryCount", 
                    "ServerStatusPollingInterval"
                };
            }
        }

        /// <summary>
        /// Only stores the arguments. Null checks and loading happen in Initialize, so a null
        /// session or group fails when Invoke runs, not here.
        /// </summary>
        internal ChangeServerGroupType(Transaction session, ZenvoNor.Model.ServerGroup changeGroup, ServerGroupType previousType)
        {
            Session = session;
            ChangeGroup = changeGroup;
            PreviousType = previousType;
        }

        internal void Invoke()
        {
            Initialize();

            // Nothing is done when the stored type equals the previous type, e.g. VirtualMachine
            // to VirtualMachine, so no setting is deleted or re-added.
            if (PreviousType == DefaultModel.Type)
                return;

            // Any type other than these three falls through with no change.
            switch (DefaultModel.Type)
            {
                case ServerGroupType.BareMetal:
                    ToPhysical();
                    break;
                case ServerGroupType.VirtualMachine:
                    ToVM();
                    break;
                case ServerGroupType.VirtualMachineSetting:
                    ToVMS();
                    break;
            }
        }

        private void Initialize()
        {
            // Fails with an exception naming the missing value before any DAO is used.
            Utility.ThrowNullException(Utility.GetMethodName(), Session, "Session");
            Utility.ThrowNullException(Utility.GetMethodName(), ChangeGroup, "ChangeGroup");

            MyDao = Session.GetDao<ServerGroup>();
            Utility.ThrowNullException(Utility.GetMethodName(), MyDao, "MyDao");

            DefaultModel = MyDao.GetDefaultModel(ChangeGroup);
            Utility.ThrowNullException(Utility.GetMethodName(), DefaultModel, "DefaultModel");

            ServerDefinition serverDao = Session.GetDao<ServerDefinition>();
            // Copied into a list so every later host loop sees the same set of servers.
            hosts = new List<ZenvoNor.Model.ServerDefinition>(serverDao.Enumerate(ChangeGroup));
        }

        /// <summary>
        /// DeleteVMSSetting acts only when leaving VirtualMachineSetting. The other steps run
        /// whatever the previous type was, removing the group's disk, network, host profile and
        /// ESMPRO settings.
        /// </summary>
        private void ToVM()
        {
            DeleteVMSSetting();
            DisconnectGroupDiskPartition();
            DisconnectNetwork();
            DisconnectHostDiskPartition();
            DeleteHostMachineProfile();
            DeleteEsmProParameters();
        }

        /// <summary>
        /// DeleteVMSetting acts only when leaving VirtualMachine. The optimization defaults are
        /// always added, so a change from BareMetal only adds them.
        /// </summary>
        private void ToVMS()
        {
            DeleteVMSetting();
            AddOptimizeParameters();
        }

        /// <summary>
        /// Both helpers check PreviousType, so at most one does anything: from VirtualMachine the
        /// VM cleanup runs, and from VirtualMachineSetting the VMS cleanup runs.
        /// </summary>
        private void ToPhysical()
        {
            DeleteVMSetting();
            DeleteVMSSetting();
        }

        /// <summary>
        /// Deletes the datastore settings of the group and of each host, clears the group's
        /// resource group id, and removes the optimization, placement and monitoring settings.
        /// </summary>
        private void DeleteVMSSetting()
        {
            if (PreviousType != ServerGroupType.VirtualMachineSetting)
                return;

            DeleteGroupDatastoreSetting();
            DeleteResourcePoolCompound();
            DeleteHostDatastoreSetting();
            DisconnectDataCenter();
            DeleteOptimizeParameters();
            DeleteGroupPlacementRestriction();
            DisableMonitorVMS();
            DisableOptimizedPlacementFlag();
        }

        /// <summary>
        /// Removes machine profiles, service profiles and placement restrictions of the group and
        /// its hosts, and drops the optimized startup keys.
        /// </summary>
        private void DeleteVMSetting()
        {
            if (PreviousType != ServerGroupType.VirtualMachine)
                return;

            DeleteGroupMachineProfile();
            DeleteHostMachineProfile();
            DeleteServiceProfile();
            DeleteHostPlacementRestriction();
            DeleteOptimizedStartParameter();
            DisableOptimizedPlacementFlag();
        }


        private void DisconnectGroupDiskPartition()
        {
            DiskPartition diskDao = Session.GetDao<DiskPartition>();
            // The enumeration is turned into a list, and the whole set is passed to Disconnect in
            // one call.
            List<ZenvoNor.Model.DiskPartition> group = new List<ZenvoNor.Model.DiskPartition>(diskDao.Enumerate(ChangeGroup));
            diskDao.Disconnect(ChangeGroup, group);
        }

        private void DisconnectHostDiskPartition()
        {
            DiskPartition diskDao = Session.GetDao<DiskPartition>();
            List<ZenvoNor.Model.DiskPartition> host;

            foreach (ZenvoNor.Model.ServerDefinition myHost in hosts)
            {
                // Each host gets its own list and its own Disconnect call; a host with no
                // partitions passes an empty list.
                host = new List<ZenvoNor.Model.DiskPartition>(diskDao.Enumerate(myHost));
                diskDao.Disconnect(myHost, host);
            }
        }

        private void DisconnectNetwork()
        {
            Network networkDao = Session.GetDao<Network>();
            
            List<ZenvoNor.Model.Network> networks = new List<ZenvoNor.Model.Network>(networkDao.Enumerate(ChangeGroup));
            networkDao.Disconnect(ChangeGroup, networks);
        }

        private void DeleteGroupDatastoreSetting()
        {
            DatastoreSetting datastoreDao = Session.GetDao<DatastoreSetting>();
            // Settings are looked up by the group's Identifier as target id, not by the group
            // object.
            foreach (ZenvoNor.Model.DatastoreSetting setting in datastoreDao.EnumerateByTargetId(ChangeGroup.Identifier))
            {
                datastoreDao.Delete(setting);
            }
        }

        private void DeleteHostDatastoreSetting()
        {
            DatastoreSetting datastoreDao = Session.GetDao<DatastoreSetting>();

            foreach (ZenvoNor.Model.ServerDefinition myHost in hosts)
            {
                // Same lookup, keyed by each host's Identifier.
                foreach (ZenvoNor.Model.DatastoreSetting setting in datastoreDao.EnumerateByTargetId(myHost.Identifier))
                {
                    datastoreDao.Delete(setting);
                }
            }
        }

        private void DeleteResourcePoolCompound()
        {
            ResourcePoolCompound resourceDao = Session.GetDao<ResourcePoolCompound>();
            ZenvoNor.Model.ResourcePoolCompound capacity = resourceDao.GetResourceCapacity(ChangeGroup);

            // A group with no resource capacity record is skipped instead of deleting null.
            if (capacity != null)
            {
                resourceDao.Delete(capacity);
            }
        }

        private void DeleteGroupMachineProfile()
        {
            ComputerSystemProfile systemProfileDao = Session.GetDao<ComputerSystemProfile>();
            foreach (ZenvoNor.Model.ComputerSystemProfile profile in systemProfileDao.Enumerate(ChangeGroup))
            {
                // Profiles with NamedFlag set are kept; only unnamed ones are deleted.
                if (profile.NamedFlag == false)
                {
                    systemProfileDao.Delete(profile);
                }
            }

            ComputerSystemProfileRelation relationDao =
                Session.GetDao<ComputerSystemProfileRelation>();

            // Relation rows for the group id are deleted whether or not any profile was deleted.
            relationDao.DeleteRelated(ChangeGroup.Identifier);
        }

        private void DeleteHostMachineProfile()
        {
            ComputerSystemProfile systemProfileDao = Session.GetDao<ComputerSystemProfile>();
            ComputerSystemProfileRelation relationDao =
                Session.GetDao<ComputerSystemProfileRelation>();

            foreach (ZenvoNor.Model.ServerDefinition host in hosts)
            {
                foreach (ZenvoNor.Model.ComputerSystemProfile profile in systemProfileDao.Enumerate(host))
                {
                    if (profile.NamedFlag == false)
                    {
                        systemProfileDao.Delete(profile);
                    }
                }
                // Relation rows are deleted per host, after that host's unnamed profiles.
                relationDao.DeleteRelated(host.Identifier);
            }
        }

        private void DisconnectDataCenter()
        {
            // Guid.Empty unlinks the group from its resource group, and the change is saved at
            // once.
            DefaultModel.ResourceGroupId = Guid.Empty;
            MyDao.Update(DefaultModel);
        }

        private void DeleteOptimizeParameters()
        {
            foreach (KeyValuePair<string, string> item in OptimizeParameters)
            {
                // Missing keys are skipped, so a group that lacks some of the six keys still loses
                // the others.
                if (DefaultModel.ExtendedParameters.ContainsKey(item.Key))
                {
                    DefaultModel.ExtendedParameters.Remove(item.Key);
                }
            }
            // Saved even when none of the keys was present.
            MyDao.Update(DefaultModel);
        }

        private void DeleteGroupPlacementRestriction()
        {
            if (DefaultModel.ExtendedParameters.ContainsKey(PlacementRestrictionParameterName))
            {
                DefaultModel.ExtendedParameters.Remove(PlacementRestrictionParameterName);
            }
            MyDao.Update(DefaultModel);

            PlacementRestriction restrictionDao = Session.GetDao<PlacementRestriction>();
            // Restriction records of the group are deleted by model, and then each restriction
            // group enumerated for it is deleted.
            restrictionDao.Delete(DefaultModel);

            RestrictionGroup groupDao = Session.GetDao<RestrictionGroup>();
            foreach (ZenvoNor.Model.RestrictionGroup group in groupDao.Enumerate(DefaultModel))
            {
                groupDao.Delete(group);
            }
        }

        private void DeleteHostPlacementRestriction()
        {
            PlacementRestriction restrictionDao = Session.GetDao<PlacementRestriction>();
            RestrictionGroupRelation groupRelationDao =
                Session.GetDao<RestrictionGroupRelation>();

            foreach (ZenvoNor.Model.ServerDefinition host in hosts)
            {
                restrictionDao.Delete(host);
                // Each host loses its own restriction and its restriction group relation rows.
                groupRelationDao.DeleteRelated(host.Identifier);
            }
        }

        private void DeleteServiceProfile()
        {
            ServiceProfile serviceDao = Session.GetDao<ServiceProfile>();
            ZenvoNor.Model.ServiceProfile profile;
            foreach (ZenvoNor.Model.ServerDefinition host in hosts)
            {
                // Read can return null for a host without a service profile; such hosts are
                // skipped.
                profile = serviceDao.Read(host);
                if (profile != null)
                {
                    serviceDao.Delete(profile);
                }
            }
        }

        private void AddOptimizeParameters()
        {
            foreach (KeyValuePair<string, string> item in OptimizeParameters)
            {
                // Existing keys are overwritten with the defaults: a HighLoadBound of "80" becomes
                // "60".
                if (!DefaultModel.ExtendedParameters.ContainsKey(item.Key))
                {
                    DefaultModel.ExtendedParameters.Add(item.Key, item.Value);
                }
                else
                {
                    DefaultModel.ExtendedParameters[item.Key] = item.Value;
                }
            }
            MyDao.Update(DefaultModel);
        }

        private void DeleteOptimizedStartParameter()
        {
            foreach (string key in OptimizedStartupParameterNames)
            {
                if (ChangeGroup.ExtendedParameters.ContainsKey(key))
                {
                    ChangeGroup.ExtendedParameters.Remove(key);
                }
            }
            // These keys live on ChangeGroup rather than the default model, so ChangeGroup is the
            // object saved here.
            MyDao.Update(ChangeGroup);
        }

        private void DeleteEsmProParameters()
        {
            foreach (string key in EsmProParameterNames)
            {
                if (ChangeGroup.ExtendedParameters.ContainsKey(key))
                {
                    ChangeGroup.ExtendedParameters.Remove(key);
                }
            }

            // Saved even when none of the keys was present.
            MyDao.Update(ChangeGroup);
        }

        private void DisableMonitorVMS()
        {
            if (PreviousType != ServerGroupType.VirtualMachineSetting)
                return;

            AliveMonitoringDefinition monitorDao = Session.GetDao<AliveMonitoringDefinition>();
            ZenvoNor.Model.AliveMonitoringDefinition model = monitorDao.ReadByTargetId(ChangeGroup.Identifier);

            if (model == null)
                return;

            // Clears only the VirtualMachine bit and keeps the other target flags; a record whose
            // only target is VirtualMachine ends with the value zero.
            model.MonitoringTargetType = model.MonitoringTargetType & ~AliveMonitoringTargetType.VirtualMachine;
            monitorDao.Update(model);
        }

        private void DisableOptimizedPlacementFlag()
        {
            ServerDefinition serverDao = Session.GetDao<ServerDefinition>();
            foreach (ZenvoNor.Model.ServerDefinition host in hosts)
            {
                // Each host in the snapshot is marked Invalid and saved one at a time.
                host.OptimizedPlacementFlag = OptimizedPlacementFlag.Invalid;
                serverDao.Update(host);
            }
        }
    }
}
