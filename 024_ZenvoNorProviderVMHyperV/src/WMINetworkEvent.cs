/*
 * Sends cluster network notifications. WMINetworkEvent addresses the event to the cluster's
 * manager and appends the network name. WMINetworkInterfaceEvent tries to address it to the host
 * machine recorded in the CMDB, finding the node from the interface name. It falls back to the raw
 * interface name when no machine is found. Both return false without sending when their event id
 * is disabled.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// NW状態遷移イベント
    /// </summary>
    class WMINetworkEvent : WMIEvent
    {
        /// <summary>
        /// イベントモニター
        /// </summary>
        EventMonitor monitor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ev">NW状態遷移イベント</param>
        /// <param name="id">イベントID</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINetworkEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster) 
        {
            this.monitor = monitor;
        }

        /// <summary>
        /// イベント通知処理クラス
        /// </summary>
        /// <returns>実行結果(true:成功 false:失敗)</returns>
        internal override Boolean ProcessEvent()
        {
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ResourceEvent ev = ToResourceEvent();
            ev.Target = new HyperVTarget(cluster.Manager);
            // targetname comes from the WMI event through the base constructor.
            ev.Detail.Messages += String.Format(" Network Name:{0}", targetname);
            ev.SendEvent();
            return true;
        }
    }


    /// <summary>
    /// NW状態遷移イベント
    /// </summary>
    class WMINetworkInterfaceEvent : WMIEvent
    {
        /// <summary>
        /// イベントモニター
        /// </summary>
        EventMonitor monitor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ev">NW状態遷移イベント</param>
        /// <param name="id">イベントID</param>
        /// <param name="monitor">イベントモニター</param>
        public WMINetworkInterfaceEvent(System.Management.ManagementBaseObject ev, String id, EventMonitor monitor)
            : base(ev, id, monitor.Cluster)
        {
            this.monitor = monitor;
        }

        /// <summary>
        /// イベント通知処理クラス
        /// </summary>
        /// <returns>実行結果(true:成功 false:失敗)</returns>
        internal override Boolean ProcessEvent()
        {
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ResourceEvent ev = ToResourceEvent();
            // GetHost gives null on any lookup failure, so the event is always sent, addressed
            // either to the machine or to the name string.
            Model.Machine machine = GetHost();
            if (machine == null)
            {
                ev.Target = new HyperVTarget(targetname);
            }
            else
            {
                ev.Target = new HyperVTarget(machine);
            }
            ev.Detail.Messages  += String.Format(" Interface Name:{0}", targetname);
            ev.SendEvent();
            return true;
        }

        /// <summary>
        /// CMDB上のホストマシンオブジェクトを取得する。
        /// </summary>
        private Model.Machine GetHost()
        {
            Model.Machine result = null;
            String space = " ";
            // Exceptions from the lookups are swallowed and result stays null, which sends the
            // event under the interface name.
            try
            {
                // The node name is the text before the first space: "node1 - Ethernet" yields
                // "node1". A name with no space yields null at once.
                int index = targetname.IndexOf(space);      // NW IF 名に空白が含まれているか。
                if (index == -1)
                {
                    return null;                            // 見つからない
                }
                String nodename = targetname.Substring(0, index);
                // The manager and machine lookups run only when GetNodeScope finds a scope for the
                // node.
                HyperVScope nodeScope = cluster.GetNodeScope(nodename);

                if (nodeScope != null)                      // CMDBに登録されたMangerが見つかった
                {
                    result = DaoUtility.GetMachineByHostManager(DaoUtility.GetHostManagerByScope(nodeScope));
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }


}
