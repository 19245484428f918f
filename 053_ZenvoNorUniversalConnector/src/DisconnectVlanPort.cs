/*
 * Builds job orders that unregister a set of ports from one VLAN, grouping the ports by the switch
 * that owns them. GetActionOrder reads the VLAN and indexes its current member ports by ID. It
 * rejects any requested port that is not a member or that serves a running machine outside
 * maintenance, and groups the rest by ParentId. It then reads each switch and emits one unregister
 * order per port, numbered across all switches in dictionary enumeration order. An empty result is
 * refused with an exception. GetResult rethrows the first action frame's exception for a
 * synchronous job or returns the job ID.
 */
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// VlanとPortの関係を削除するジョブオペレーション
    /// </summary>
    internal class DisconnectVlanPort : JobOperation<string>
    {
        #region 定数

        /// <summary>
        /// Keys shared by the constructor and GetActionOrder.
        /// </summary>
        private const string vlanIdParamKey = "vlanId";
        private const string devicePortIdsParamKey = "devicePortIds";

        #endregion
 
        #region プロパティ

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        #endregion

        #region コンストラクタ／デストラクタ

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="vlanId">VLAN ID</param>
        /// <param name="devicePortIds">切断対象のDevicePort ID一覧</param>
        public DisconnectVlanPort(Guid vlanId, Guid[] devicePortIds)
        {
            this.ParameterList[vlanIdParamKey] = vlanId;
            this.ParameterList[devicePortIdsParamKey] = devicePortIds;
        }

        #endregion

        #region 内部メソッド


        protected override ActionOrder[] GetActionOrder()
        {
            Guid vlanId = (Guid)this.ParameterList[vlanIdParamKey];
            // A stored value of another type yields null, and the port loop below then throws.
            Guid[] devicePortIds = this.ParameterList[devicePortIdsParamKey] as Guid[];

            List<ActionOrder> orderList = new List<ActionOrder>();
            int index = 0;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DeviceVlan daoDeviceVlan = tran.GetDao<Dao.DeviceVlan>();
                Dao.NetworkDevice daoDevice = tran.GetDao<Dao.NetworkDevice>();
                Dao.VlanDefinition daoVlanDef = tran.GetDao<Dao.VlanDefinition>();
                Dao.DevicePort daoPort = tran.GetDao<Dao.DevicePort>();
                Dao.Machine daoMachine = tran.GetDao<Dao.Machine>();

                // VLAN対象取得
                DeviceVlan vlan = daoDeviceVlan.Read(vlanId);
                if (vlan == null)
                {
                    // The resource text goes in as the message and "DeviceVlan" as the parameter
                    // name, without string.Format.
                    throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan");
                }

                // Port対象取得
                Dictionary<Guid, DevicePort> devicePortDic = new Dictionary<Guid, DevicePort>();
                // Maps the VLAN's current member ports by identifier; Dictionary.Add throws
                // ArgumentException if the enumeration yields the same identifier twice.
                foreach (DevicePort addDevicePort in daoPort.Enumerate(vlan))
                {
                    devicePortDic.Add(addDevicePort.Identifier, addDevicePort);
                }

                // SwitchIDごとにクラスわけ
                Dictionary<Guid, List<DevicePort>> deviceRelationsDic = new Dictionary<Guid, List<DevicePort>>();
                // Each requested ID must be a current member. For a VLAN with ports {P1, P2}, a
                // request for {P1, P3} throws at P3 before any order is built. A repeated
                // requested ID is added to its switch's list twice and produces two orders.
                foreach (Guid portId in devicePortIds)
                {
                    if (!devicePortDic.ContainsKey(portId))
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "PortId");
                    }

                    // 起動しているスイッチに接続されているサーバチェック
                    foreach (Machine machine in daoMachine.Enumerate(devicePortDic[portId]))
                    {
                        // Blocks only a machine that is running and not in maintenance; stopped
                        // machines, or running ones with maintenance On, pass.
                        if (machine.RunningStatus == RunningStatus.Running &&
                            machine.MaintenanceStatus != MaintenanceStatus.On)
                        {
                            throw new ExecuteException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ExecuteExceptionCannotChange,
                                machine.Name,
                                devicePortDic[portId].Name));
                        }
                    }

                    // ParentId serves as the switch key. P1 and P2 on switch S1 with P4 on S2 give
                    // {S1: [P1, P2], S2: [P4]}.
                    Guid deviceId = devicePortDic[portId].ParentId;
                    if (deviceRelationsDic.ContainsKey(deviceId))
                    {
                        // 切断しなければいけないポートをそれぞれのスイッチごとにまとめる
                        deviceRelationsDic[deviceId].Add(devicePortDic[portId]);
                    }
                    else
                    {
                        List<DevicePort> addPortList = new List<DevicePort>();
                        addPortList.Add(devicePortDic[portId]);
                        deviceRelationsDic.Add(deviceId, addPortList);
                    }
                }

                foreach (KeyValuePair<Guid, List<DevicePort>> relation in deviceRelationsDic)
                {
                    // Each grouping key must resolve to a network device, or the whole call
                    // throws.
                    NetworkDevice relationDevice = daoDevice.Read(relation.Key);
                    if (relationDevice == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "NetworkDevice");
                    }

                    foreach (DevicePort port in relation.Value)
                    {
                        // VlanからPortを切断します
                        ActionOrder order = ActionOrder.UnregisterPortToVLANOrder(Guid.Empty, index, relationDevice,
                            vlan, port);

                        // Stores the enum member's name as the order condition.
                        order.Condition = PolicyActionCondition.None.ToString();

                        string vlanName = string.IsNullOrEmpty(vlan.Name) ? "" : vlan.Name;
                        string portName = string.IsNullOrEmpty(port.Name) ? "" : port.Name;
                        // VLAN "v10" and port "p3" append " (v10, p3)".
                        order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", vlanName + ", " + portName);

                        orderList.Add(order);
                        // index runs on across switches; in the example, P1=0, P2=1 and P4=2 when
                        // S1 is enumerated first.
                        index++;
                    }
                }
            }

            // Reached only when devicePortIds is empty, because every requested ID either throws
            // above or yields an order.
            if (orderList.Count == 0)
            {
                Logger.DebugLogging(DLevel.INFO, "Target == null");
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, "not target"));
            }
            return orderList.ToArray();
        }

        /// <summary>
        /// ジョブの結果取得を行います。
        /// </summary>
        /// <param name="job">実行したジョブ。</param>
        /// <returns>結果</returns>
        protected override string GetResult(Job job)
        {
            // A synchronous job surfaces the first action's exception as a throw; otherwise the
            // caller gets the job ID.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception jobException = job.GetActionFrame()[0].HappenedException;

                if (jobException != null)
                {
                    throw jobException;
                }
            }
            return job.JobId;
        }

        #endregion
    }
}
