/*
 * Builds job orders that unregister one switch port from several VLANs. The constructor stores the
 * port ID and the VLAN IDs. GetActionOrder checks that the port exists, is not protected, has an
 * owning network device and serves no running machine outside maintenance. For each VLAN it then
 * emits an unregister order only when the port is currently a member. VLANs without the port are
 * skipped, so the result can be empty. GetResult rethrows the first action frame's exception for a
 * synchronous job and otherwise returns the job ID.
 */
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// PortとVlanの関係を削除するジョブオペレーション
    /// </summary>
    internal class DisconnectPortFromVlan : JobOperation<string>
    {
        private const string vlanIdsParamKey = "vlanIds";
        private const string portIdParamKey = "portId";

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="portId">接続解除対象port ID</param>
        /// <param name="vlanIds">接続解除対象VLAN ID一覧</param>
        public DisconnectPortFromVlan(Guid portId, Guid[] vlanIds)
        {
            this.ParameterList[vlanIdsParamKey] = vlanIds;
            this.ParameterList[portIdParamKey] = portId;
        }

        /// <summary>
        /// ジョブオーダーの取得を行います。
        /// </summary>
        /// <returns>ジョブオーダー</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // A stored value of another type yields null, and the VLAN loop below then throws.
            Guid[] vlanIds = this.ParameterList[vlanIdsParamKey] as Guid[];
            Guid portId = (Guid)this.ParameterList[portIdParamKey];

            List<ActionOrder> orderList = new List<ActionOrder>();
            int index = 0;

            // DAO作成            
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DeviceVlan daoVlan = tran.GetDao<Dao.DeviceVlan>();
                Dao.NetworkDevice daoSwitch = tran.GetDao<Dao.NetworkDevice>();
                Dao.DevicePort daoPort = tran.GetDao<Dao.DevicePort>();
                Dao.Machine daoMachine = tran.GetDao<Dao.Machine>();

                DevicePort port = daoPort.Read(portId);
                if (port == null)
                {
                    throw new System.ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "port"));
                }

                // A protected port is refused before its device or machines are looked at.
                if (port.ProtectFlag)
                {
                    throw new System.ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotUsed,
                        port.Name));
                }

                // NetworkDeviceの取得、切断命令の作成のため
                NetworkDevice switchDevice = daoSwitch.Read(port);
                // The device is found from the port itself, so the order targets the switch that
                // owns this port.
                if (switchDevice == null)
                {
                    throw new System.ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "networkdevice"));
                }

                // 起動しているスイッチに接続されているサーバチェック
                foreach (Machine machine in daoMachine.Enumerate(port))
                {
                    // A machine blocks the change only while it is running and not in maintenance.
                    // A stopped machine, or a running one with maintenance On, is allowed. This
                    // raises ExecuteException rather than ArgumentException.
                    if (machine.RunningStatus == RunningStatus.Running &&
                        machine.MaintenanceStatus != MaintenanceStatus.On)
                    {
                        throw new ExecuteException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionCannotChange,
                            machine.Name,
                            port.Name));
                    }
                }

                // Any VLAN ID that does not resolve throws, discarding the orders already built.
                foreach (Guid vlanId in vlanIds)
                {
                    DeviceVlan vlan = daoVlan.Read(vlanId);
                    if (vlan == null)
                    {
                        throw new System.ArgumentException(string.Format(
                        this.Culture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "vlan"));
                    }

                    // 接続中確認
                    List<Guid> portIds = new List<Guid>();
                    // Gathers the VLAN's current member port IDs for the membership test.
                    foreach (DevicePort vlanPort in daoPort.Enumerate(vlan))
                    {
                        portIds.Add(vlanPort.Identifier);
                    }
                    // For VLANs {V1, V2} where only V2 contains the port, one order with index 0
                    // is built, for V2.
                    if (portIds.Contains(port.Identifier))
                    {
                        ActionOrder order = ActionOrder.UnregisterPortToVLANOrder(Guid.Empty, index, switchDevice,
                            vlan, port);
                        // Stores the enum member's name as the order condition.
                        order.Condition = PolicyActionCondition.None.ToString();
                        string vlanName = string.IsNullOrEmpty(vlan.Name) ? "" : vlan.Name;
                        string portName = string.IsNullOrEmpty(port.Name) ? "" : port.Name;
                        // VLAN "v10" and port "p3" append " (v10, p3)"; a null or empty name
                        // renders as nothing.
                        order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", vlanName + ", " + portName);
                        orderList.Add(order);
                        index++;
                    }
                }
            }

            return orderList.ToArray();
        }

        /// <summary>
        /// ジョブの結果取得を行います。
        /// </summary>
        /// <param name="job">実行したジョブ</param>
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

    }
}
