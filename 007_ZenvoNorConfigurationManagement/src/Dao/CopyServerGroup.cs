/*
 * Duplicates a server group: Invoke settles a name, then Copy writes a new group record, its
 * relation rows, copies of each member server definition and, for Server and Folder groups, the
 * child groups recursively. Each copy step follows the same pattern. It reads source rows through
 * a DAO obtained from the session, copies them into a fresh model, points the parent or target id
 * at the new record, and creates it. Profiles and OS settings marked NamedFlag are linked to the
 * new owner rather than duplicated, while unnamed ones are cloned along with their sub-records.
 * All reads and writes go through DAOs taken from the one session passed to the constructor.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>グループコピーDao
    /// </summary>
    [HasAdapter(false)]
    public class CopyServerGroup
    {
        /// <summary>グループDAO
        /// </summary>
        private ServerGroup m_DaoServerGroup;
        /// <summary>物理サーバDAO
        /// </summary>
        private ServerDefinition m_DaoServerDefinition;
        /// <summary>トランザクション
        /// </summary>
        private Transaction Session
        {
            get { return m_Session; }
        }
        /// <summary>
        /// Set only by the constructors; every DAO used in this class is obtained from this
        /// session.
        /// </summary>
        private Transaction m_Session;
        /// <summary>コピー元モデル
        /// </summary>
        private ZenvoNor.Model.ServerGroup SrcModel
        {
            get { return m_SrcModel; }
        }
        /// <summary>
        /// Source group used by Invoke; it stays null when the single-argument constructor is used.
        /// </summary>
        private ZenvoNor.Model.ServerGroup m_SrcModel;
        /// <summary>グループDAO
        /// </summary>
        private ServerGroup DaoSG
        {
            get { return m_DaoServerGroup; }
        }
        /// <summary>物理サーバDAO
        /// </summary>
        private ServerDefinition DaoSD
        {
            get { return m_DaoServerDefinition; }
        }

        /// <summary>
        /// Resolves the group and server-definition DAOs up front; the other DAOs are fetched from
        /// the session inside each copy method as needed.
        /// </summary>
        internal CopyServerGroup(Transaction session)
        {
            m_Session = session;
            m_DaoServerGroup = Session.GetDao<ServerGroup>();
            m_DaoServerDefinition = Session.GetDao<ServerDefinition>();
        }

        /// <summary>
        /// Chains to the session constructor first, so the DAO fields are set before the source
        /// model is stored.
        /// </summary>
        internal CopyServerGroup(Transaction session, ZenvoNor.Model.ServerGroup model)
            : this(session)
        {
            m_SrcModel = model;
        }
        
        /// <summary> グループコピー
        /// </summary>
        /// <param name="name">コピー後の名称</param>
        /// <returns>コピー先のモデル情報</returns>
        public ZenvoNor.Model.ServerGroup Invoke(string name)
        {
            // Checks the source model before anything reads it; with the one-argument constructor
            // SrcModel is null here.
            Utility.ThrowNullException(Utility.GetMethodName(), SrcModel, "model");
            string groupname = "";
            // A null or empty name means a name is derived from the source name; for example,
            // copying 'Web' with no name passes 'Web' and all sibling names to MakeNewGroupName.
            if (string.IsNullOrEmpty(name))
            {
                groupname = MakeNewGroupName(SrcModel, SrcModel.Name);
            }
            else
            {
                // An explicit name is rejected if a group under the same parent already has it.
                // For example, asking for 'Web2' throws when a sibling named 'Web2' exists, and
                // the match is case-sensitive.
                if (IsSameName(SrcModel, name))
                {
                    throw new ArgumentException(Resource.IDM_EXCEPTIONNOTUNIQUE);
                }
                groupname = name;
            }
            // The copy is placed under the same parent as the source, so it becomes a sibling of
            // it.
            return Copy(SrcModel, SrcModel.ParentGroupId, groupname);
        }

        /// <summary>コピー
        /// </summary>
        /// <param name="model">コピー元グループモデル</param>
        /// <param name="ParentGroupId">親グループID</param>
        /// <param name="name">名称</param>
        /// <returns>コピー後のグループモデル</returns>
        private ZenvoNor.Model.ServerGroup Copy(ZenvoNor.Model.ServerGroup model, Guid ParentGroupId, string name)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // The fresh model receives the source values through Copy and then has per-instance
            // settings overwritten below.
            ZenvoNor.Model.ServerGroup newModel = new ZenvoNor.Model.ServerGroup();

            newModel.Copy(model);
            // The new parent and name replace the source values. Description, resource group,
            // DpmWebIpAddress, the SAN boot flag and the default account and password are cleared
            // rather than carried over.
            newModel.ParentGroupId = ParentGroupId;
            newModel.Name = name;
            newModel.Description = null;
            newModel.ResourceGroupId = Guid.Empty;
            newModel.DpmWebIpAddress = null;
            newModel.SanBootFlag = false;
            newModel.DefaultAccount = null;
            newModel.DefaultPassword = null;

            // The copy is created with the Normal subtype, no tenant and VmsLicenseMode None,
            // whatever the source had.
            newModel.SubType = ServerGroupSubType.Normal;
            newModel.TenantId = null;
            newModel.VmsLicenseMode = VmsLicenseMode.None;

            //VM関連の項目は設定しない
            if ((model.Type == ServerGroupType.VmHostFolder) ||
                (model.Type == ServerGroupType.VmHttpLoadBalancer) ||
                (model.Type == ServerGroupType.VmMirror))
            {
                // Only for the three VM group types are the operating system type reset to
                // NotSpecified and MailTo cleared; other types keep the copied values.
                newModel.OperatingSystemType = OperatingSystemType.NotSpecified;
                newModel.MailTo = null;
            }

            //グループ登録
            DaoSG.Create(newModel);
            // Runs after the group is created, because the relation rows written there refer to
            // newModel.Identifier.
            CopyGroupRelation(model, newModel);

            //所属する物理サーバをコピーする
            foreach (ZenvoNor.Model.ServerDefinition host in DaoSD.Enumerate(model))
            {
                // Each member server definition is duplicated and attached to the new group's
                // Identifier.
                CopyHost(host, newModel.Identifier);
            }

            //サーバ/フォルダ配下の子グループをコピーする
            if (model.Type == ServerGroupType.Server || model.Type == ServerGroupType.Folder)
            {
                //子グループ検索
                foreach (ZenvoNor.Model.ServerGroup childModel in DaoSG.Enumerate(model))
                {
                    // Child groups keep their own names and are placed under the new group. Each
                    // child goes through the same resets, relation copying and host copying, and
                    // the recursion continues below a child only when that child is itself a
                    // Server or Folder group.
                    Copy(childModel, newModel.Identifier, childModel.Name);//子グループコピー
                }
            }

            // Returns only the top copy; copied hosts and child groups are reached through the
            // DAOs.
            return newModel;
        }

        /// <summary>ホストモデルのコピー
        /// </summary>
        /// <param name="host">コピー元物理サーバ</param>
        /// <param name="ParentGroupId">所属グループID</param>
        private void CopyHost(ZenvoNor.Model.ServerDefinition host, Guid ParentGroupId)
        {
            //物理サーバ情報のコピー
            ZenvoNor.Model.ServerDefinition newModel = new ZenvoNor.Model.ServerDefinition();    //サーバ個別情報
            // The new definition takes the source values. It is then attached to the new owner
            // group with RunningGroupId and MachineId set to Guid.Empty and UsedFlag false.
            newModel.Copy(host);
            newModel.OwnerGroupId = ParentGroupId;
            newModel.RunningGroupId = Guid.Empty;
            newModel.MachineId = Guid.Empty;
            newModel.UsedFlag = false;

            // Created before CopyHostRelation because the related rows are parented to
            // newModel.Identifier.
            DaoSD.Create(newModel);

            //ホストに付随する関連テーブルのデータを拾ってコピーする
            CopyHostRelation(host, newModel);

            // Tags are found by the host's Identifier; each source tag is copied and its ParentId
            // switched to the new host before it is created.
            Tag daoTag = Session.GetDao<Tag>();
            ZenvoNor.Model.Tag modelTag = new ZenvoNor.Model.Tag();
            foreach (ZenvoNor.Model.Tag item in daoTag.Enumerate(host.Identifier))
            {
                modelTag.Copy(item);
                modelTag.ParentId = newModel.Identifier;
                daoTag.Create(modelTag);
            }
        }

        #region 関連コピー（グループ/コピー）


        /// <summary>グループ配下のバリューリレーションシップをコピー
        /// </summary>
        private void CopyGroupRelation(ZenvoNor.Model.ServerGroup source, ZenvoNor.Model.ServerGroup model)
        {
            // The loop below reads every logical disk relation and filters by ParentId in memory,
            // so its cost grows with the whole table rather than with this group.
            DiskPartition daoDiskPartition = Session.GetDao<DiskPartition>();
            LogicalDiskRelation daoLogicalDiskRelation = Session.GetDao<LogicalDiskRelation>();
            ZenvoNor.Model.DiskPartition diskPartition = null;

            //論理ディスクの関連を作る
            foreach (ZenvoNor.Model.LogicalDiskRelation logicalDiskRelation in daoLogicalDiskRelation.Enumerate())
            {
                if (logicalDiskRelation.ParentId == source.Identifier)
                {
                    // For each match the partition is read and connected to the new group with the
                    // same disk index, HBA number, boot device flag and LUN as the source
                    // relation.
                    diskPartition = daoDiskPartition.Read(logicalDiskRelation.DiskPartitionId);
                    daoDiskPartition.Connect(model, diskPartition, new ZenvoNor.Model.LogicalDiskRelation(model.Identifier, diskPartition.Identifier, logicalDiskRelation.DiskIndex, logicalDiskRelation.HbaNumber, logicalDiskRelation.BootDevice, logicalDiskRelation.Lun));
                }
            }

            //シナリオの関連を作る
            Scenario daoScenario = Session.GetDao<Scenario>();
            ScenarioRelation daoScenarioRelation = Session.GetDao<ScenarioRelation>();
            // Holds the scenario-to-image pairs for one scenario at a time and is cleared after
            // each scenario.
            Dictionary<System.Guid, System.Guid> relationItem = new Dictionary<Guid, Guid>();
            // Initial value only; Relate is called only after a match in the same pass has
            // assigned the point.
            ScenarioPoint point = ScenarioPoint.After;
            //シナリオリストをElementから取得する
            IEnumerable<ZenvoNor.Model.ScenarioRelation> sRelational = daoScenarioRelation.Enumerate();
            foreach (ZenvoNor.Model.Scenario item in daoScenario.Enumerate(source))
            {
                foreach (ZenvoNor.Model.ScenarioRelation im in sRelational)
                {
                    if (im.TargetId == source.Identifier && im.ScenarioId == item.Identifier)
                    {
                        // Keys are scenario ids, and each inner pass matches a single ScenarioId.
                        // A second relation for the same scenario and target would therefore make
                        // Dictionary.Add throw ArgumentException. The point taken is that of the
                        // last match.
                        relationItem.Add(im.ScenarioId, im.ScenarioImageId);
                        point = im.ScenarioPoint;
                    }
                }
                // Skipped when no relation ties the scenario to the source. Example: scenario S
                // with a relation (target = source, image I, point Before) yields Relate(newId,
                // {S: I}, Before).
                if (relationItem.Count != 0)
                {
                    daoScenario.Relate(model.Identifier, relationItem, point);
                }
                relationItem.Clear();
            }

            //ネットワークの関連を作る(グループ配下）
            Network daoNetWork = Session.GetDao<Network>();
            GroupRelation daoGroupRelation = Session.GetDao<GroupRelation>();
            //Elementからネットワークリストを取得する
            IEnumerable<ZenvoNor.Model.GroupRelation> gRelational = daoGroupRelation.Enumerate();
            // Each network of the source is connected to the new group once for every matching
            // group relation, reusing that relation's NIC number and tag type.
            foreach (ZenvoNor.Model.Network item in daoNetWork.Enumerate(source))
            {
                foreach (ZenvoNor.Model.GroupRelation im in gRelational)
                {
                    if ((im.TargetId == item.Identifier) && (im.GroupId == source.Identifier))
                    {
                        daoNetWork.Connect(model, item, im.NicNumber, im.TagType);
                    }
                }
            }

            //ロードバランサグループの関連を作る
            LoadBalancerGroup daoLoadBalancerGroup = Session.GetDao<LoadBalancerGroup>();
            // Load balancer groups are collected into a list and connected in one call, only when
            // there is at least one.
            List<ZenvoNor.Model.LoadBalancerGroup> loadBalancerGroups = new List<ZenvoNor.Model.LoadBalancerGroup>(daoLoadBalancerGroup.Enumerate(source));
            if (loadBalancerGroups.Count != 0)
            {
                daoLoadBalancerGroup.Connect(model, loadBalancerGroups);
            }


            //プロファイル関係(物理サーバ用のプロファイル)
            CopyHostProfile(source.Identifier, model.Identifier);

            //プロファイル関係(グループ用のプロファイル)
            ComputerSystemProfile daoHostProfile = Session.GetDao<ComputerSystemProfile>();
            NetworkProfile daoNetworkProfile = Session.GetDao<NetworkProfile>();
            StorageProfile daoStorageProfile = Session.GetDao<StorageProfile>();
            ResourceAllocationBase daoResourceAllocationBase = Session.GetDao<ResourceAllocationBase>();
            ZenvoNor.Model.ComputerSystemProfile machine = null;
            // Named profiles are shared by connecting them to the new group. Unnamed ones get a
            // new record, and CopyMachineProfile then clones that record's network, storage and
            // resource-allocation children.
            foreach (ZenvoNor.Model.ComputerSystemProfile item in daoHostProfile.Enumerate(source))
            {
                if (item.NamedFlag)
                {
                    daoHostProfile.Connect(model, item);
                    continue;
                }
                machine = new ZenvoNor.Model.ComputerSystemProfile();
                machine.Copy(item);
                daoHostProfile.Create(machine);
                daoHostProfile.Connect(model, machine);
                //プロファイル関係(物理サーバのプロファイルをマシンプロファイルにコピー)
                this.CopyMachineProfile(item, machine);
            }

            #region 監視設定、プロファイル
            //監視設定の区画をコピーする。
            AliveMonitoringDefinition daoAliveMonitoringDefinition = Session.GetDao<AliveMonitoringDefinition>();
            ZenvoNor.Model.AliveMonitoringDefinition daoAliveMonitoring = new ZenvoNor.Model.AliveMonitoringDefinition();
            // At most one alive-monitoring definition is read for the source; if one exists, its
            // copy is created with TargetId pointing at the new group.
            ZenvoNor.Model.AliveMonitoringDefinition alive = daoAliveMonitoringDefinition.ReadByTargetId(source.Identifier);
            if (alive != null)
            {
                daoAliveMonitoring.Copy(alive);
                daoAliveMonitoring.TargetId = model.Identifier;

                daoAliveMonitoringDefinition.Create(daoAliveMonitoring);
            }
            #endregion

            #region モニタリング
            MonitoringProfile daoMonitoringProfile = Session.GetDao<MonitoringProfile>();
            ZenvoNor.Model.MonitoringProfile monitoringProfile = new ZenvoNor.Model.MonitoringProfile();
            // Settings and thresholds are rebuilt with new parent ids. Each threshold is created
            // with the new setting's Identifier, and each setting with the new profile's
            // Identifier, before the profile itself is created.
            ZenvoNor.Model.MonitoringProfile monitoringConfiguration = daoMonitoringProfile.Read(source);
            if (monitoringConfiguration != null)
            {
                monitoringProfile.Copy(monitoringConfiguration);
                MonitoringSetting monitoringSetting = Session.GetDao<MonitoringSetting>();
                MonitoringThreshold monitoringThreshold = Session.GetDao<MonitoringThreshold>();
                ZenvoNor.Model.MonitoringSetting newSetting = null;
                ZenvoNor.Model.MonitoringThreshold newThreshold = null;

                monitoringProfile.TargetId = model.Identifier;
                //新グループに紐づけるためにID等を更新する。
                monitoringProfile.MonitoringSettings.Clear();
                foreach (ZenvoNor.Model.MonitoringSetting setting in monitoringConfiguration.MonitoringSettings)
                {
                    newSetting = new ZenvoNor.Model.MonitoringSetting();
                    newSetting.Copy(setting);
                    newSetting.MonitoringProfileId = monitoringProfile.Identifier;
                    newSetting.MonitoringThresholds.Clear();
                    foreach (ZenvoNor.Model.MonitoringThreshold threShold in setting.MonitoringThresholds)
                    {
                        newThreshold = new ZenvoNor.Model.MonitoringThreshold();
                        newThreshold.Copy(threShold);
                        newThreshold.MonitoringSettingId = newSetting.Identifier;
                        monitoringThreshold.Create(newThreshold);
                        newSetting.MonitoringThresholds.Add(newThreshold);
                    }
                    monitoringSetting.Create(newSetting);
                    monitoringProfile.MonitoringSettings.Add(newSetting);
                }
            }
            daoMonitoringProfile.Create(monitoringProfile);
            #endregion

            #region //ロールリレーションの再作成
            Role daoRoleModel = Session.GetDao<Role>();
            RoleRelation daoRoleRelation = Session.GetDao<RoleRelation>();
            ZenvoNor.Model.RoleRelation newRoleRelation = null;

            // Role relations are scanned across the whole table. Each one that targets the source
            // group is recreated for the new group with the same role, user account, target type
            // and takeover flag.
            IEnumerable<ZenvoNor.Model.RoleRelation> rRelational = daoRoleRelation.Enumerate();
            foreach (ZenvoNor.Model.RoleRelation role in rRelational)
            {
                if (role.TargetResourceId == source.Identifier)
                {
                    newRoleRelation = new ZenvoNor.Model.RoleRelation(role.RoleId, role.UserAccountId, model.Identifier, role.TargetType, role.IsTakeOverRole);
                    daoRoleRelation.Create(newRoleRelation);
                }
            }

            //物理グループリレーションの再作成
            PhysicalGroupRelation daoPhysicalGroup = Session.GetDao<PhysicalGroupRelation>();
            ZenvoNor.Model.PhysicalGroupRelation newPhysical = null;

            // Each physical group relation whose target is the source group gets a twin that
            // targets the new group with the same PhysicalGroupId.
            IEnumerable<ZenvoNor.Model.PhysicalGroupRelation> pRelational = daoPhysicalGroup.Enumerate();
            foreach (ZenvoNor.Model.PhysicalGroupRelation physical in pRelational)
            {
                if (physical.TargetId == source.Identifier)
                {
                    newPhysical = new ZenvoNor.Model.PhysicalGroupRelation(physical.PhysicalGroupId, model.Identifier);
                    daoPhysicalGroup.Create(newPhysical);
                }
            }

            SmartGroupCondition daoCondition = Session.GetDao<SmartGroupCondition>();
            ZenvoNor.Model.SmartGroupCondition newCon = null;
            // Smart group conditions whose parent is the source group are copied in full and
            // reparented to the new group.
            IEnumerable<ZenvoNor.Model.SmartGroupCondition> conlist = daoCondition.Enumerate();
            foreach (ZenvoNor.Model.SmartGroupCondition con in conlist)
            {
                if (con.ParentId == source.Identifier)
                {
                    newCon = new ZenvoNor.Model.SmartGroupCondition();
                    newCon.Copy(con);
                    newCon.ParentId = model.Identifier;
                    daoCondition.Create(newCon);
                }
            }
            #endregion
        }

        /// <summary>物理サーバ配下の関係をコピー
        /// </summary>
        private void CopyHostRelation(ZenvoNor.Model.ServerDefinition source, ZenvoNor.Model.ServerDefinition model)
        {
            // Mirrors the group relation copy for one server definition. It copies IP definitions,
            // logical disks, scenarios, OS custom settings, computer system profiles and alive
            // monitoring, plus machine accounts with their protocols and the service profile.
            IpAddressDefinition daoIpAddressDefinition = Session.GetDao<IpAddressDefinition>();
            ZenvoNor.Model.IpAddressDefinition blankIP = null;

            //IPアドレス定義をコピーする
            foreach (ZenvoNor.Model.IpAddressDefinition ipaddress in daoIpAddressDefinition.Enumerate(source))
            {
                // Each IP definition is copied and reassigned to the new server definition through
                // ServerDefinitionId.
                blankIP = new ZenvoNor.Model.IpAddressDefinition();
                blankIP.Copy(ipaddress);
                blankIP.ServerDefinitionId = model.Identifier;
                daoIpAddressDefinition.Create(blankIP);
            }

            //論理ディスクの関連を作る
            DiskPartition daoDiskPartition = Session.GetDao<DiskPartition>();
            LogicalDiskRelation daoLogicalDiskRelation = Session.GetDao<LogicalDiskRelation>();
            ZenvoNor.Model.DiskPartition diskPartition = null;
            // Uses the same in-memory ParentId filter as for groups, here matching relations owned
            // by the source server definition.
            foreach (ZenvoNor.Model.LogicalDiskRelation logicalDiskRelation in daoLogicalDiskRelation.Enumerate())
            {
                if (logicalDiskRelation.ParentId == source.Identifier)
                {
                    diskPartition = daoDiskPartition.Read(logicalDiskRelation.DiskPartitionId);
                    daoDiskPartition.Connect(model, diskPartition, new ZenvoNor.Model.LogicalDiskRelation(model.Identifier, diskPartition.Identifier, logicalDiskRelation.DiskIndex, logicalDiskRelation.HbaNumber, logicalDiskRelation.BootDevice, logicalDiskRelation.Lun));
                }
            }

            //シナリオの関連を作る
            Scenario daoScenario = Session.GetDao<Scenario>();
            ScenarioRelation daoScenarioRelation = Session.GetDao<ScenarioRelation>();
            Dictionary<System.Guid, System.Guid> relationItem = new Dictionary<Guid, Guid>();
            ScenarioPoint point = ScenarioPoint.After;
            //シナリオリストをElementから取得する
            IEnumerable<ZenvoNor.Model.ScenarioRelation> sRelational = daoScenarioRelation.Enumerate();
            foreach (ZenvoNor.Model.Scenario item in daoScenario.Enumerate(source))
            {
                foreach (ZenvoNor.Model.ScenarioRelation im in sRelational)
                {
                    if (im.TargetId == source.Identifier && im.ScenarioId == item.Identifier)
                    {
                        // Follows the same pairing rule as in CopyGroupRelation: one key per
                        // scenario, with the point taken from the last match.
                        relationItem.Add(im.ScenarioId, im.ScenarioImageId);
                        point = im.ScenarioPoint;
                    }
                }
                if (relationItem.Count != 0)
                {
                    daoScenario.Relate(model.Identifier, relationItem, point);
                }
                relationItem.Clear();
            }

            //プロファイル関係(物理サーバ用）
            CopyHostProfile(source.Identifier, model.Identifier);
            //プロファイル関係(マシンプロファイル)
            ComputerSystemProfile daoHostProfile = Session.GetDao<ComputerSystemProfile>();

            ResourceAllocationBase daoResource = Session.GetDao<ResourceAllocationBase>();
            ZenvoNor.Model.ComputerSystemProfile machine = null;

            // Named computer system profiles are linked to the new server definition; unnamed ones
            // are cloned together with their children, as for groups.
            foreach (ZenvoNor.Model.ComputerSystemProfile item in daoHostProfile.Enumerate(source))
            {
                if (item.NamedFlag)
                {
                    daoHostProfile.Connect(model, item);
                    continue;
                }
                machine = new ZenvoNor.Model.ComputerSystemProfile();
                machine.Copy(item);
                daoHostProfile.Create(machine);
                daoHostProfile.Connect(model, machine);
                //プロファイル関係(物理サーバのプロファイルをマシンプロファイルにコピー)
                CopyMachineProfile(item, machine);
            }

            #region 監視設定の区画をコピーする。
            AliveMonitoringDefinition daoAliveMonitoringDefinition = Session.GetDao<AliveMonitoringDefinition>();
            ZenvoNor.Model.AliveMonitoringDefinition daoAliveMonitoring = new ZenvoNor.Model.AliveMonitoringDefinition();
            // Alive monitoring is copied only when the source server definition has a definition.
            ZenvoNor.Model.AliveMonitoringDefinition alive = daoAliveMonitoringDefinition.ReadByTargetId(source.Identifier);
            if (alive != null)
            {
                daoAliveMonitoring.Copy(alive);
                daoAliveMonitoring.TargetId = model.Identifier;

                daoAliveMonitoringDefinition.Create(daoAliveMonitoring);
            }
            #endregion

            MachineAccount daoMachineAccount = Session.GetDao<MachineAccount>();
            ZenvoNor.Model.MachineAccount newMachineAccount = null;

            Protocol daoProtocol = Session.GetDao<Protocol>();
            ZenvoNor.Model.Protocol newProtocol = null;
            // Each account's protocols are created before the account, each with ParentId set to
            // the new account's Identifier. The account's Protocols list is emptied and refilled
            // with these copies.
            foreach (ZenvoNor.Model.MachineAccount maItem in daoMachineAccount.Enumerate(source.Identifier))
            {
                newMachineAccount = new ZenvoNor.Model.MachineAccount();
                newMachineAccount.Copy(maItem);
                newMachineAccount.Protocols.Clear();
                foreach (ZenvoNor.Model.Protocol pItem in daoProtocol.Enumerate(maItem.Identifier))
                {
                    newProtocol = new ZenvoNor.Model.Protocol();
                    newProtocol.Copy(pItem);
                    newProtocol.ParentId = newMachineAccount.Identifier;
                    daoProtocol.Create(newProtocol);
                    newMachineAccount.Protocols.Add(newProtocol);
                }
                // The account is reparented to the new server definition only after its protocols
                // are built, and then created.
                newMachineAccount.ParentId = model.Identifier;
                daoMachineAccount.Create(newMachineAccount);
            }
            ServiceProfile daoServiceProfile = Session.GetDao<ServiceProfile>();
            // At most one service profile is read; when present, it is copied under the new server
            // definition.
            ZenvoNor.Model.ServiceProfile service = daoServiceProfile.Read(source);
            ZenvoNor.Model.ServiceProfile newService = null;
            if (service != null)
            {
                newService = new ZenvoNor.Model.ServiceProfile();
                newService.Copy(service);
                newService.ParentId = model.Identifier;
                daoServiceProfile.Create(newService);
            }
        }


        /// <summary>　ホストプロファイルをコピー
        /// </summary>
        /// <param name="ParentId">コピー元ID</param>
        /// <param name="DestId">コピー先ID</param>
        private void CopyHostProfile(Guid ParentId, Guid DestId)
        {
            // Takes plain ids so one routine serves both group and server-definition owners. For
            // each OS custom setting of ParentId, named settings are connected to DestId
            // unchanged. The others are cloned, connected, and have their child rows copied under
            // the clone.
            OsCustomSetting daoOsSetting = Session.GetDao<OsCustomSetting>();
            OrganizedDefinition daoOrganizedDefinition = Session.GetDao<OrganizedDefinition>();
            OsCustomDefinition daoOsDefinition = Session.GetDao<OsCustomDefinition>();
            NetworkCustomDefinition daoNetDefinition = Session.GetDao<NetworkCustomDefinition>();
            FirstLogonCommand daoCommand = Session.GetDao<FirstLogonCommand>();
            OsServiceProfile daoOsService = Session.GetDao<OsServiceProfile>();

            ZenvoNor.Model.OsCustomSetting osModel = null;               /* オペレーションシステムこだわり設定 */
            ZenvoNor.Model.OrganizedDefinition organized = null;         /* 所属組織 */
            ZenvoNor.Model.OsCustomDefinition osdefine = null;           /* オペレーションシステム導入 */
            ZenvoNor.Model.NetworkCustomDefinition ipdefine = null;      /* ネットワークのこだわり設定 */
            ZenvoNor.Model.FirstLogonCommand command = null;             /* 初回ログオン実行コマンド */
            ZenvoNor.Model.OsServiceProfile service = null;              /* サービスの起動設定   */

            foreach (ZenvoNor.Model.OsCustomSetting item in daoOsSetting.Enumerate(ParentId))
            {
                // continue skips the cloning below, so a named setting's children stay with the
                // shared setting.
                if (item.NamedFlag)
                {
                    daoOsSetting.Connect(DestId, item);
                    continue;
                }

                osModel = new ZenvoNor.Model.OsCustomSetting();
                osModel.Copy(item);
                daoOsSetting.Create(osModel);
                daoOsSetting.Connect(DestId, osModel);

                //所属組織を登録する
                foreach (ZenvoNor.Model.OrganizedDefinition org in daoOrganizedDefinition.Enumerate(item))
                {
                    // Child rows are enumerated from the source setting item and reparented to
                    // osModel.Identifier, the clone.
                    organized = new ZenvoNor.Model.OrganizedDefinition();
                    organized.Copy(org);
                    organized.ParentId = osModel.Identifier;
                    daoOrganizedDefinition.Create(organized);
                }
                //オペレーションシステム導入状態を作る
                foreach (ZenvoNor.Model.OsCustomDefinition os in daoOsDefinition.Enumerate(item))
                {
                    osdefine = new ZenvoNor.Model.OsCustomDefinition();
                    osdefine.Copy(os);
                    osdefine.ParentId = osModel.Identifier;
                    daoOsDefinition.Create(osdefine);
                }
                //ネットワーク構成を作る
                foreach (ZenvoNor.Model.NetworkCustomDefinition nics in daoNetDefinition.Enumerate(item))
                {
                    ipdefine = new ZenvoNor.Model.NetworkCustomDefinition();
                    ipdefine.Copy(nics);
                    ipdefine.ParentId = osModel.Identifier;
                    daoNetDefinition.Create(ipdefine);
                }

                //初回ログオン実行コマンドを作る
                foreach (ZenvoNor.Model.FirstLogonCommand cmd in daoCommand.Enumerate(item))
                {
                    command = new ZenvoNor.Model.FirstLogonCommand();
                    command.Copy(cmd);
                    command.ParentId = osModel.Identifier;
                    daoCommand.Create(command);
                }
                //サービス作る
                foreach (ZenvoNor.Model.OsServiceProfile cmd in daoOsService.Enumerate(item))
                {
                    // Service start settings follow the same read-from-source, reparent-to-clone
                    // pattern as the four collections above.
                    service = new ZenvoNor.Model.OsServiceProfile();
                    service.Copy(cmd);
                    service.ParentId = osModel.Identifier;
                    daoOsService.Create(service);
                }
            }
        }

        /// <summary>　マシンプロファイルをコピー
        /// </summary>
        /// <param name="source">コピー元ホストプロファイル</param>
        /// <param name="dest">コピー先のマシンプロファイル</param>
        private void CopyMachineProfile(ZenvoNor.Model.ComputerSystemProfile source, ZenvoNor.Model.ComputerSystemProfile dest)
        {
            // Clones the network profiles, storage profiles and resource allocations under a
            // source computer system profile into dest.
            NetworkProfile daoNetwork = Session.GetDao<NetworkProfile>();
            StorageProfile daoStorage = Session.GetDao<StorageProfile>();
            ResourceAllocationBase daoResource = Session.GetDao<ResourceAllocationBase>();
            ZenvoNor.Model.NetworkProfile modelNetwork = null;
            ZenvoNor.Model.StorageProfile modelStorage = null;
            ZenvoNor.Model.ResourceAllocationBase modelResource = null;

            foreach (ZenvoNor.Model.NetworkProfile network in daoNetwork.Enumerate(source))
            {
                modelNetwork = new ZenvoNor.Model.NetworkProfile();
                modelNetwork.Copy(network);
                modelNetwork.ParentId = dest.Identifier;
                // Guid.Empty means no resource allocation is referenced. Otherwise the referenced
                // allocation is duplicated and the copy's id is switched to the duplicate, so the
                // two profiles no longer point at the same record.
                if (modelNetwork.ResourceAllocationBaseId != System.Guid.Empty)
                {
                    ZenvoNor.Model.ResourceAllocationBase res = daoResource.Read(modelNetwork.ResourceAllocationBaseId);
                    // When the referenced allocation cannot be read, the copied profile keeps the
                    // original ResourceAllocationBaseId.
                    if (res != null)
                    {
                        modelResource = new ZenvoNor.Model.ResourceAllocationBase();
                        modelResource.Copy(res);
                        // Created before the profile so the profile can store the duplicate's
                        // Identifier.
                        daoResource.Create(modelResource);
                        modelNetwork.ResourceAllocationBaseId = modelResource.Identifier;

                    }
                }
                daoNetwork.Create(modelNetwork);
            }

            //ストレージプロファイルをコピー
            foreach (ZenvoNor.Model.StorageProfile storage in daoStorage.Enumerate(source))
            {
                modelStorage = new ZenvoNor.Model.StorageProfile();
                modelStorage.Copy(storage);
                modelStorage.ParentId = dest.Identifier;
                // Storage profiles follow the same duplicate-the-referenced-allocation rule as
                // network profiles.
                if (modelStorage.ResourceAllocationBaseId != System.Guid.Empty)
                {
                    ZenvoNor.Model.ResourceAllocationBase res = daoResource.Read(modelStorage.ResourceAllocationBaseId);
                    if (res != null)
                    {
                        modelResource = new ZenvoNor.Model.ResourceAllocationBase();
                        modelResource.Copy(res);
                        daoResource.Create(modelResource);
                        modelStorage.ResourceAllocationBaseId = modelResource.Identifier;

                    }
                }
                daoStorage.Create(modelStorage);
            }

            //リソースアロケーションをコピー
            foreach (ZenvoNor.Model.ResourceAllocationBase resource in daoResource.Enumerate(source))
            {
                // Allocations parented directly to the source profile are copied under dest; these
                // are separate from the ones duplicated through the references above.
                modelResource = new ZenvoNor.Model.ResourceAllocationBase();
                modelResource.Copy(resource);
                modelResource.ParentId = dest.Identifier;
                daoResource.Create(modelResource);
            }
        }

        #endregion

        #region 特殊メソッド

        /// <summary>グループの場合の名称重複チェック
        /// </summary>
        /// <param name="model">グループモデル</param>
        /// <param name="name">チェック対象の名称</param>
        /// <returns>true:同じ名称が既に存在している  false:存在しなかった</returns>
        private bool IsSameName(ZenvoNor.Model.ServerGroup model, string name)
        {
            // Siblings are the top-level groups when the model has no parent, and otherwise the
            // children of its parent.
            IEnumerable<ZenvoNor.Model.ServerGroup> groupList = null;
            ZenvoNor.Model.ServerGroup parent = DaoSG.GetParent(model);
            if (parent == null)
            {
                groupList = DaoSG.EnumerateTop();
            }
            else
            {
                groupList = DaoSG.Enumerate(parent);
            }
            foreach (var group in groupList)
            {
                // string.Equals compares ordinally and case-sensitively, so 'web' does not clash
                // with 'Web'.
                if (group.Name.Equals(name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary> 新しいグループ名称を取得する。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="newName">新しいグループ名</param>
        /// <returns>コピー先に新しくグループ名称を表示するためコピーチェックをした新しいグループ名。</returns>
        private string MakeNewGroupName(ZenvoNor.Model.ServerGroup model, string newName)
        {
            // Collects the names of the same sibling set IsSameName uses and passes them with the
            // source name to MakeUniqueName, whose result becomes the new group name.
            List<string> groupList = new List<string>();
            IEnumerable<ZenvoNor.Model.ServerGroup> groupNames = null;
            ZenvoNor.Model.ServerGroup parent = DaoSG.GetParent(model);
            if (parent == null)
            {
                groupNames = DaoSG.EnumerateTop();
            }
            else
            {
                groupNames = DaoSG.Enumerate(parent);
            }
            foreach (ZenvoNor.Model.ServerGroup names in groupNames)
            {
                groupList.Add(names.Name);
            }
            return ZenvoNor.Utility.MakeUniqueName(newName, groupList);
        }
        #endregion


    }
}
