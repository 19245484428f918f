/*
 * Brings the VLAN records held in the configuration store for one manager into line with what the
 * device protocol reports. Worker opens the protocol, runs updateDeviceVlan and then
 * collectDeviceVlan, and closes the protocol in a finally block. Each pass reserves the records it
 * may touch with GetReserveData, acts only on identifiers found in that reserve set, and releases
 * the set in a finally block. For every VLAN that is created or matched, collectVlanBind
 * reconciles its port relations, bind status and port tag type, then deletes relations the device
 * no longer reports. Each change runs in its own short transaction and is committed item by item,
 * so earlier items stay written if a later one fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using DevicePortDao = ZenvoNor.ConfigurationManagement.Dao.DevicePort;
using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
using DeviceVlanRelationDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlanRelation;
using ManagerRelationDao = ZenvoNor.ConfigurationManagement.Dao.ManagerRelation;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using VlanDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.VlanDefinition;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using NetworkUtility = ZenvoNor.Provider.NetworkProvider.NetworkUtility;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    ///     VLANの収集クラス
    /// </summary>
    public class CollectVLANBase : NetvisorProOperationBase
    {
        public CollectVLANBase(Model.Manager manager)
            : base(manager)
        {
        }

        public CollectVLANBase(Model.Manager manager, bool refreshSkip)
            : base(manager, refreshSkip)
        {
        }

        /// <summary>
        ///     ワーカスレッド本体処理
        /// </summary>
        protected override void Worker()
        {
            // The protocol is created before the try, so DeleteProtocol in the finally block runs
            // only after creation has returned.
            CreateProtocol(Manager);

            try
            {
                // updateDeviceVlan runs first because collectDeviceVlan matches records by name,
                // VlanId and type. A record whose VlanId is still 0 has to be filled in before
                // that match, or it would be left over and handled as a deletion target.
                updateDeviceVlan();
                collectDeviceVlan();
            }
            finally
            {
                DeleteProtocol();
            }
        }

        /// <summary>
        /// Takes the records returned by getUnknownDeviceVlans and resolves each reserved one. If
        /// another record of this manager carries the same name, its port relations are handed over
        /// through ChangeConnectVlan. Otherwise the device is queried by name, and the matching
        /// entry fills in the record's fields and links the record to the manager.
        /// </summary>
        private void updateDeviceVlan()
        {
            List<DeviceVlan> deviceVlans = null;
            // This transaction is only read from and is disposed without a commit.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                deviceVlans = getUnknownDeviceVlans(session, Manager);
            }
            // An empty list returns before anything is reserved, so there is nothing to release.
            if (deviceVlans.Count == 0) {
                return;
            }

            // The finally block at the end of this method releases the reservation even if a
            // protocol call throws.
            var reserveModels = GetReserveData(deviceVlans);
            try
            {



            foreach (DeviceVlan remainVlan in deviceVlans)
            {
                // An unreserved record is logged at error level and left unchanged.
                if (!reserveModels.Contains(remainVlan.Identifier))
                {
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                  string.Format(
                                                      CultureInfo.CurrentCulture,
                                                      Resources.ErrorNotReserve,
                                                      typeof(DeviceVlan).Name,
                                                      NetworkOperationBase.getVlanString(remainVlan)));
                    continue;
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // ChangeConnectVlan returns false when the same-name record it finds is
                    // remainVlan itself. In that case the transaction is disposed without a commit
                    // and the device query below runs instead.
                    if (containsDeviceVlan(remainVlan.Name, getDeviceVlans(session, Manager)))
                    {
                        if (ChangeConnectVlan(session, remainVlan))
                        {
                            session.Commit();
                            continue;
                        }
                    }
                }

                // The query by name can return several entries. Only an entry whose converted name
                // equals the record's name exactly, case included, is used.
                List<Vlan> details = protocol.GetVlan(remainVlan.Name);
                foreach (Vlan detail in details)
                {
                    var detailDeviceVlan = ConvertDeviceVlan(detail);
                    // 収集したVLAN詳細情報のログ
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDETAIL,
                                                       string.Format(
                                                           "Collect Vlan [Name={0}, VlanId={1}, Type={2}]", detailDeviceVlan.Name,
                                                           detailDeviceVlan.VlanId, detailDeviceVlan.Type));

                    if (detailDeviceVlan.Name != remainVlan.Name)
                    {
                        continue;
                    }

                    // 名称が一致するVLANが検索できたので、IDを上書き更新する
                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDEBUG,
                                                       string.Format("Update Vlan [Name={0}, VlanId={1}]",
                                                                     remainVlan.Name, remainVlan.VlanId));

                    // The body fields and VLAN definitions are overwritten only while VlanId is
                    // still 0. Example: record "web" with VlanId 0 and a device entry with VlanId
                    // 100 set VlanId to 100, and a Reserved definition named "WEB" with PrimaryId
                    // 0 becomes Name "web" with PrimaryId 100.
                    if (remainVlan.VlanId == 0)
                    {
                        // VLAN 本体情報のアップデート
                        remainVlan.VlanId = detailDeviceVlan.VlanId;
                        remainVlan.Type = detailDeviceVlan.Type;
                        remainVlan.ProtectFlag = detailDeviceVlan.ProtectFlag;
                        remainVlan.ManagedStatus = detailDeviceVlan.ManagedStatus;
                        remainVlan.ManagedSubStatus = detailDeviceVlan.ManagedSubStatus;
                        // The VLAN update is committed on its own, so it stays written even if the
                        // definition merge that follows fails.
                        using (var trans = Cmdb.Default.GetTransaction())
                        {
                            var dao = trans.GetDao<DeviceVlanDao>();
                            dao.Update(remainVlan);
                            trans.Commit();
                        }

                        // Vlan Def情報の統合
                        using (var trans = Cmdb.Default.GetTransaction())
                        {
                            var dao = trans.GetDao<VlanDefinitionDao>();
                            // The definitions are read into a list first, so the Update calls run
                            // over a fixed snapshot.
                            var vlanDefs = new List<VlanDefinition>(dao.Enumerate());

                            // The name is compared without regard to case, and the definition then
                            // takes the record's exact spelling.
                            foreach (VlanDefinition targetDef in vlanDefs.FindAll(targetDef =>
                                                                                  targetDef.Name.ToUpper() ==
                                                                                  remainVlan.Name.ToUpper()
                                                                                  && targetDef.PrimaryId == 0
                                                                                  && targetDef.Type == VlanType.Reserved))
                            {
                                targetDef.Name = remainVlan.Name;
                                targetDef.PrimaryId = remainVlan.VlanId;
                                dao.Update(targetDef);
                            }

                            trans.Commit();
                        }
                    }

                    // 紐づきが未作成なら、紐づきを作成する。
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        DeviceVlanRelationDao deviceVlanRelationDao = session.GetDao<DeviceVlanRelationDao>();
                        ManagerRelationDao managerRelationDao = session.GetDao<ManagerRelationDao>();

                        // The manager link is created only when it is missing, so reruns add no
                        // duplicate.
                        if (managerRelationDao.Read(Manager.Identifier, remainVlan.Identifier) == null)
                        {
                            DeviceVlanDao deviceVlanDao = session.GetDao<DeviceVlanDao>();
                            deviceVlanDao.Connect(Manager, remainVlan, "");
                        }

                        // Relations between this VLAN and every network device enumerated for it
                        // are removed in the same transaction as the manager link.
                        DisconnectSwitch(session, remainVlan);
                        session.Commit();
                    }
                }
            }


            }
            finally
            {
                // Released here so the reservation does not outlive this pass, whichever way the
                // loop ends.
                ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// Works from a snapshot of the manager's stored VLANs and the device's full VLAN list.
        /// Reported VLANs with no match by name, VlanId and type are created. Matched ones are
        /// taken out of the snapshot, so whatever is left at the end was not reported. Example:
        /// stored {A, B, C} and reported {A, C, D} create D, keep A and C, and leave B to be
        /// handled as gone.
        /// </summary>
        private void collectDeviceVlan()
        {
            // 収集処理
            List<DeviceVlan> oldDeviceVlans;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                oldDeviceVlans = getDeviceVlans(session, Manager);
            }

            var reserveModels = GetReserveData(oldDeviceVlans);
            try
            {

            List<Vlan> currentVlans = protocol.GetVlan();
            foreach (Vlan currentVlan in currentVlans)
            {
                DeviceVlan currentDeviceVlan = ConvertDeviceVlan(currentVlan);
                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDETAIL,
                                                   string.Format("Collect Vlan [Name={0}, VlanId={1}, Type={2}]",
                                                                 currentDeviceVlan.Name, currentDeviceVlan.VlanId,
                                                                 currentDeviceVlan.Type));

                // 同一のVLAN情報が存在しない場合、新規に作成する。
                if(!containsDeviceVlan(currentDeviceVlan.Name, currentDeviceVlan.VlanId, currentDeviceVlan.Type, oldDeviceVlans))
                {
                    // DB操作
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // The new identifier is added to the reserve set, and the returned set
                        // replaces the old one, so the finally block also releases it.
                        createDeviceVlan(session, Manager, currentDeviceVlan);
                        reserveModels = AddReserveData(currentDeviceVlan.Identifier, reserveModels);
                        session.Commit();
                    }

                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDEBUG,
                                                       string.Format("Create Vlan [Name={0}, VlanId={1}]",
                                                                     currentDeviceVlan.Name, currentDeviceVlan.VlanId));

                    // Bindings are collected only if the new identifier is actually in the reserve
                    // set.
                    if (reserveModels.Contains(currentDeviceVlan.Identifier))
                    {
                        collectVlanBind(currentDeviceVlan);
                    }
                    continue;
                }

                // 残ったVLAN情報は削除対象となるので、これは取り除く
                DeviceVlan targetVlan = getDeviceVlan(currentDeviceVlan.Name, currentDeviceVlan.VlanId,
                                                      currentDeviceVlan.Type, oldDeviceVlans);
                // Removing the match leaves only records that the device did not report.
                oldDeviceVlans.Remove(targetVlan);

                // A matched record outside the reserve set keeps its delete-pending state, and its
                // bindings are not collected.
                if (reserveModels.Contains(targetVlan.Identifier))
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // A VLAN that the device reports again has its delete-pending mark
                        // cleared.
                        changeDeletePending(session, targetVlan, false);        
                        session.Commit();
                    }
                    collectVlanBind(targetVlan);
                }
            }

            // 残った VLAN情報を削除対象として設定する
            List<DeviceVlan> deleteTargetVlans = oldDeviceVlans.FindAll(vlan => reserveModels.Contains(vlan.Identifier));
            // Only reserved leftovers are logged, reported to the user and deleted or marked.
            foreach (DeviceVlan deleteTargetVlan in deleteTargetVlans)
            {
                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.ERROR,
                                                   string.Format(
                                                       CultureInfo.CurrentCulture,
                                                       Resources.WarningCollect,
                                                       typeof(DeviceVlan).Name,
                                                       NetworkOperationBase.getVlanString(deleteTargetVlan)));

                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDosentExist, deleteTargetVlan.Name));
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // An Unmanaged VLAN is only marked delete-pending. Any other leftover is
                    // removed at once.
                    if (deleteTargetVlan.ManagedStatus == ManagedStatus.Unmanaged)
                    {
                        changeDeletePending(session, deleteTargetVlan, true);
                    }
                    else
                    {
                        removeDeviceVlan(session, deleteTargetVlan);
                    }

                    session.Commit();
                }
            }

            }
            finally
            {
                ReleaseReserveModels(reserveModels);
            }

        }

        /// <summary>
        /// 指定VLANを収容するPortの関係情報を収集する
        /// </summary>
        private void collectVlanBind(DeviceVlan vlan)
        {
            // 削除された紐づき情報を削除するために旧情報を収集する。
            List<DevicePort> devicePorts = null;
            List<DeviceVlanRelation> removeTemp = null;
            // Reads all ports, plus the existing relations whose ElementId is this VLAN. Each
            // relation matched to a reported bind is taken out of removeTemp, so whatever remains
            // after the loop is deleted.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                var devicePortDao = session.GetDao<DevicePortDao>();
                devicePorts = new List<DevicePort>(devicePortDao.Enumerate());

                var relationDao = session.GetDao<DeviceVlanRelationDao>();
                removeTemp =
                    new List<DeviceVlanRelation>(
                        relationDao.Enumerate()).FindAll(serchRelation => serchRelation.ElementId.Equals(vlan.Identifier));
            }

            // Every known port is reserved, not only those bound to this VLAN.
            var reserveModels = GetReserveData(devicePorts);
            try
            {



            List<VlanBind> bindList = protocol.GetVlanBind(vlan.Name);
            foreach (VlanBind vlanBind in bindList)
            {
                NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDETAIL,
                                                   string.Format(
                                                       "Collect VlanBind [Name={0}, InterfaceName={1}, IpAddress={2}]",
                                                       vlanBind.VlanName, vlanBind.InterfaceName, vlanBind.IpAddress));

                // A bind whose IP address and interface name match no stored port is ignored.
                if (!containsDevicePort(vlanBind.IpAddress, vlanBind.InterfaceName, devicePorts))
                {
                    continue;
                }

                DevicePort targetPort = getDevicePort(vlanBind.IpAddress, vlanBind.InterfaceName, devicePorts);
                // An unreserved port is skipped completely, including its tag update.
                if (!reserveModels.Contains(targetPort.Identifier))
                {
                    continue;
                }

                DeviceVlanRelation relationTemp =
                    removeTemp.Find(serchRelation => serchRelation.TargetId.Equals(targetPort.Identifier));
                if (relationTemp == null)
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        DeviceVlanRelationDao relationDao = session.GetDao<DeviceVlanRelationDao>();
                        // The relation is checked again inside the transaction. If it already
                        // exists, continue disposes the transaction without a commit and also
                        // skips the tag update.
                        if (relationDao.Read(vlan.Identifier, targetPort.Identifier) != null)
                        {
                            continue;
                        }

                        connectDeviceVlanRalation(session, vlan, targetPort, ConvertBindStatus(vlanBind.Status));
                        session.Commit();
                    }

                    NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDEBUG,
                                                       string.Format("Create VlanBind [Vlan={0}, Port={1}]",
                                                                     vlan.Name, targetPort.Name));
                }
                else
                {
                    // 残ったのは削除するリレーション
                    removeTemp.Remove(relationTemp);

                    // 状態情報を更新する
                    if (relationTemp.ConnectionStatus != ConvertBindStatus(vlanBind.Status))
                    {
                        // The status is written only when the converted device status differs from
                        // the stored one.
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            updateBindStatus(session, vlan, targetPort, ConvertBindStatus(vlanBind.Status));
                            session.Commit();
                        }
                    }
                }

                // Portのtag情報を更新する
                if (targetPort.TagType != vlanBind.Tag)
                {
                    // The cached port object is changed as well, so later comparisons in this loop
                    // see the new tag.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        var portDao = session.GetDao<DevicePortDao>();
                        targetPort.TagType = vlanBind.Tag;
                        portDao.Update(targetPort);
                        session.Commit();
                    }
                }
            }

            // 削除された紐づき情報を削除する
            foreach (DeviceVlanRelation relationTemp in removeTemp)
            {
                // Declared outside the transaction so that ReleseVlanTag can use the port after
                // the commit.
                DevicePort targetPort;
                // 削除保留中のVLANまたはPortの紐づき情報はスキップする
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    DeviceVlanDao deviceVlanDao = session.GetDao<DeviceVlanDao>();
                    DevicePortDao devicePortDao = session.GetDao<DevicePortDao>();

                    // Relations whose VLAN or port is pending deletion are left for the deletion
                    // process. Relations whose VLAN or port record is missing are skipped as well.
                    var relationVlan = deviceVlanDao.Read(relationTemp.ElementId);
                    targetPort = devicePortDao.Read(relationTemp.TargetId);
                    if (relationVlan == null || targetPort == null ||
                        NetworkUtility.IsDeletePending(relationVlan.ManagedSubStatus) ||
                        NetworkUtility.IsDeletePending(targetPort.ManagedSubStatus))
                    {
                        continue;
                    }

                    // Ports outside the reserve set keep their relation.
                    if (targetPort == null || !reserveModels.Contains(targetPort.Identifier))
                    {
                        continue;
                    }

                    DeviceVlanRelationDao relationDao = session.GetDao<DeviceVlanRelationDao>();
                    // The relation is deleted only if it is still in the store.
                    if (relationDao.Read(relationTemp.ElementId, relationTemp.TargetId) != null)
                    {
                        relationDao.Delete(relationTemp);
                    }

                    session.Commit();
                }

                // Runs only for relations that reached the delete step, and is given the port read
                // back from the store.
                ReleseVlanTag(targetPort);
            }
            } finally {
            // The port reservation is released even when a protocol or store call throws.
            ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// Finds the manager's VLAN with the same name. If it is this same record, the method
        /// returns false and changes nothing. Otherwise it detaches every port from vlan, removes
        /// vlan, and reattaches those ports to the other record with BindStatus.Up. All of this
        /// runs in the caller's transaction, which is committed only when the method returns true.
        /// </summary>
        private bool ChangeConnectVlan(Transaction session, DeviceVlan vlan) {
            DeviceVlan newNameVlan = getDeviceVlan(vlan.Name, getDeviceVlans(session, Manager));
            if (vlan.Identifier == newNameVlan.Identifier) {
                return false;
            }

            var portDao = session.GetDao<DevicePortDao>();
            // The ports are copied into a list before they are disconnected, so the same ports can
            // be reconnected after vlan is removed.
            List<DevicePort> devicePorts = new List<DevicePort>(portDao.Enumerate(vlan));
            foreach (DevicePort connectedPort in devicePorts) {
                disconnectDeviceVlanRalation(session, vlan, connectedPort);
            }

            removeDeviceVlan(session, vlan);

            foreach(DevicePort connectedPort in devicePorts) {
                connectDeviceVlanRalation(session, newNameVlan, connectedPort, BindStatus.Up);
            }
            NetvisorProProviderLog.NetDebugLog(NetworkUtility.GetMethodName(), DLevel.DDEBUG,
                                   string.Format("ChangeConnectVlan VLAN:{0}", NetworkOperationBase.getVlanString(newNameVlan)));
            return true;
        }
        /// <summary>
        /// Removes the relation between vlan and each network device enumerated for it, inside the
        /// caller's transaction. The caller commits.
        /// </summary>
        private void DisconnectSwitch(Transaction session, DeviceVlan vlan)
        {
            var deviceDao = session.GetDao<NetworkDeviceDao>();
            foreach(NetworkDevice device in deviceDao.Enumerate(vlan)) {
                disconnectDeviceVlanRalation(session, vlan, device);
            }
        }
    }
}
