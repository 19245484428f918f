/*
 * Compares the ports now attached to a device VLAN with the port IDs the caller wants attached,
 * and reports the difference grouped by network device. VLAN ports that are in the requested list
 * go to "apply", and VLAN ports that are not go to "delete". Requested ports not yet on the VLAN
 * are read and added to "apply". Every reported port must belong to a device under one of the
 * VLAN's managers, or an ArgumentException is thrown. All reads happen in one transaction, and a
 * successful result holds both keys, each possibly with an empty map.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// 差分情報をDictionary{string, Dictionary{PFC,List{PortDetail}}}で返却する。
    /// </summary>
    internal class GetDifferencePortInfo : OperationContract<Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>>>
    {
        /// <summary>
        /// VlanIdパラメータキー名
        /// </summary>
        private const string vlanIdParamKey = "vlanId";

        /// <summary>
        /// 権限。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.SecurityAdministrator;
            }
        }

        /// <summary>
        /// Requested port IDs; null is treated as an empty list, which marks every current VLAN
        /// port for deletion.
        /// </summary>
        private List<Guid> devicePortIds;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="devicePortIds">デバイスポートIdのリスト</param>
        /// <param name="vlanId">VLANのId</param>
        public GetDifferencePortInfo(Guid vlanId, List<Guid> devicePortIds)
        {
            // The VLAN ID is stored in ParameterList under "vlanId" and read back in InvokeImpl.
            ParameterList[vlanIdParamKey] = vlanId;
            this.devicePortIds = devicePortIds;
        }

        /// <summary>
        /// 引数で指定した処理を実行します。
        /// </summary>
        /// <returns>戻り値</returns>
        protected override Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>> InvokeImpl()
        {
            Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>> result = new Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>>();
            Guid vlanId = (Guid)ParameterList[vlanIdParamKey];

            List<Guid> addPortIds = this.devicePortIds ?? new List<Guid>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // 対象取得用
                Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
                Dao.NetworkDevice networkDeviceDao = session.GetDao<Dao.NetworkDevice>();
                Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();

                // Maps every port now on the VLAN to its detail, keyed by port Identifier.
                Dictionary<Guid, PortDetail> targetPorts = new Dictionary<Guid, PortDetail>();

                // 適用
                Dictionary<Guid, PortDetail> applyPorts = new Dictionary<Guid, PortDetail>();

                // 削除
                Dictionary<Guid, PortDetail> deletePorts = new Dictionary<Guid, PortDetail>();

                // Network devices of the VLAN's managers, keyed by Identifier; used to check port
                // ownership and to turn ParentId keys back into devices.
                Dictionary<Guid, NetworkDevice> devices = new Dictionary<Guid, NetworkDevice>();

                // Both maps group ports by parent device ID before those IDs are swapped for
                // device objects in the result.
                Dictionary<Guid, List<PortDetail>> applyPortDictionary = new Dictionary<Guid, List<PortDetail>>();
                Dictionary<Guid, List<PortDetail>> deletePortDictionary = new Dictionary<Guid, List<PortDetail>>();

                DeviceVlan vlan = vlanDao.Read(vlanId);

                //Metadata取得
                if (vlan == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vlan"));
                }

                // DeviceVlanに紐付いたポートをすべて取得
                foreach (DevicePort port in portDao.Enumerate(vlan))
                {
                    targetPorts.Add(port.Identifier, NetworkUtility.ConvertPortDetail(session, port));
                }

                // 削除対象と、適用対象を振り分け
                foreach (Guid targetId in targetPorts.Keys)
                {
                    // Worked example: the VLAN has ports A and B, and B and C are requested. A is
                    // not in the request and goes to delete, while B goes to apply.
                    if (!addPortIds.Contains(targetId))
                    {
                        // 適用対象Idリストに含まれていない場合
                        deletePorts[targetId] = targetPorts[targetId];
                        continue;
                    }

                    applyPorts[targetId] = targetPorts[targetId];
                }

                // In the example, C is neither in apply nor in delete, so it is read from the
                // database and added to apply. Duplicate requested IDs only overwrite the same
                // entry.
                foreach (Guid id in addPortIds)
                {
                    if (!applyPorts.ContainsKey(id) && !deletePorts.ContainsKey(id))
                    {
                        DevicePort apply = portDao.Read(id);

                        // A requested port ID that does not exist aborts the whole operation.
                        if (apply == null)
                        {
                            throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Port"));
                        }

                        PortDetail portDetailApply = NetworkUtility.ConvertPortDetail(session, apply);

                        applyPorts[id] = portDetailApply;
                    }
                }

                // DeviceVlanからPFCを取得し登録
                foreach (Manager manager in managerDao.Enumerate(vlan))
                {
                    // PFCに紐付いたNetworkDeviceをすべて取得
                    foreach (NetworkDevice networkDevice in networkDeviceDao.Enumerate(manager))
                    {
                        // 所持しているPortのPFCの情報を格納
                        devices.Add(networkDevice.Identifier, networkDevice);
                    }
                }

                // Dictionary<NetworkDevice, List<PortDetail>>を結合していく
                foreach (PortDetail applyDivicePort in applyPorts.Values)
                {
                    // A port whose parent device is not among those devices belongs to another
                    // subsystem and is rejected. In the example, C's device must be managed by one
                    // of the VLAN's managers.
                    if (!devices.ContainsKey(applyDivicePort.DevicePort.ParentId))
                    {
                        // 武装Vlanに紐付いたPFCに紐付にNetwrokDeviceではなく、他のサブシステムに紐付いたNetworkDeviceのポートの場合はここで弾く
                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageExistsOtherSubSystem));
                    }
                    else if (!applyPortDictionary.ContainsKey(applyDivicePort.DevicePort.ParentId))
                    {
                        applyPortDictionary.Add(applyDivicePort.DevicePort.ParentId, new List<PortDetail>());
                    }

                    applyPortDictionary[applyDivicePort.DevicePort.ParentId].Add(applyDivicePort);
                }

                // Dictionary<NetworkDevice, List<PortDetail>>を結合していく
                foreach (PortDetail deleteDevicePort in deletePorts.Values)
                {
                    // The same ownership check for ports to delete, but it reports the not-found
                    // message for "NetworkDevice".
                    if (!devices.ContainsKey(deleteDevicePort.DevicePort.ParentId))
                    {
                        // 武装Vlanに紐付いたPFCに紐付にNetwrokDeviceではなく、他のサブシステムに紐付いたNetworkDeviceのポートの場合はここで弾く
                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice"));
                    }
                    else if (!deletePortDictionary.ContainsKey(deleteDevicePort.DevicePort.ParentId))
                    {
                        deletePortDictionary.Add(deleteDevicePort.DevicePort.ParentId, new List<PortDetail>());
                    }

                    deletePortDictionary[deleteDevicePort.DevicePort.ParentId].Add(deleteDevicePort);
                }

                // 返却用の出力情報作成
                result.Add("apply", new Dictionary<NetworkDevice, List<PortDetail>>());

                foreach (KeyValuePair<Guid, List<PortDetail>> pair in applyPortDictionary)
                {
                    // The device map uses the same Identifier keys, so every ParentId that passed
                    // the checks above resolves here.
                    result["apply"].Add(devices[pair.Key], pair.Value);
                }

                result.Add("delete", new Dictionary<NetworkDevice, List<PortDetail>>());

                foreach (KeyValuePair<Guid, List<PortDetail>> pair in deletePortDictionary)
                {
                    result["delete"].Add(devices[pair.Key], pair.Value);
                }
            }

            return result;
        }
    }
}
