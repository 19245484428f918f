/*
 * Shared base for Hyper-V manager-level operations such as adding a cluster. Most helpers are
 * pre-registration checks that query the CMDB through DaoUtility and throw OperationException, or
 * AddressConflictException for ID or UUID clashes, so the calling WorkerImpl stops before writing
 * anything. The remaining helpers warn about a missing default VHD path, apply MAC address
 * settings through WMI jobs using the inherited job field, and convert WMI exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV 
{
    /// <summary>
    /// HyperVManager 操作クラスの共通の親（HyperV 用の Manager のオペレーション用）
    /// </summary>
    public abstract class HyperVManagerOperation : HyperVOperation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="timeout">てイムアウト値</param>
        protected HyperVManagerOperation(Manager manager, int timeout) : base(manager, timeout, true) { }

        /// <summary>
        /// Uses the default timeout from HyperVOperation, 600 seconds held as 600000 ms.
        /// </summary>
        protected HyperVManagerOperation(Manager manager) : base(manager) { }

        /// <summary>
        /// A null or empty UserId or Password raises OperationException with the empty ID/password
        /// message.
        /// </summary>
        protected void CheckIDPW(Manager manager)
        {
            if (string.IsNullOrEmpty(manager.UserId) || string.IsNullOrEmpty(manager.Password))
            {
                throw new OperationException(Resources.MSG_EMPTY_ID_PW);
            }
        }

        protected HyperVManagerOperation(Manager manager, int timeout, bool canceled)
            : base(manager, timeout, true)
        {
        }
        /// <summary>
        /// 同じアドレスの Manager があるかどうかをチェック
        /// </summary>
        /// <param name="manager"></param>
        protected void CheckNotAlreadyExists(Manager manager)
        {
            // The set of stored managers to compare against is chosen by this operation's
            // Manager.Type, not by the argument's type.
            CheckNotAlreadyExists(manager, Manager.Type);
        }

        /// <summary>
        /// A duplicate is a stored manager with the same HostName but a different Identifier, so
        /// checking a manager against its own stored record passes. For example, adding hostname
        /// hv01 while another stored manager already uses hv01 throws. Types other than the three
        /// Hyper-V manager types are only logged and are never rejected.
        /// </summary>
        protected void CheckNotAlreadyExists(Manager manager, ManagerType type)
        {
            IList<Manager> list;
            switch (type)
            {
                case ManagerType.Hyperv_Cluster:
                case ManagerType.Hyperv_VMS:
                case ManagerType.Hyperv_ScVMM: list = DaoUtility.GetAllManagers(type); break;
                default:
                    Warning.Log("Unknown Manager Type({0})", type);
                    return;
            }
            foreach (Manager m in list)
            {
                if (manager.Identifier != m.Identifier && manager.HostName == m.HostName)
                {
                    throw new OperationException(String.Format(Resources.MSG_DUPLICATE, manager.HostName));
                }
            }
        }

        /// <summary>
        /// 同じ Cluster の Manager があるかどうかをチェック
        /// </summary>
        /// <param name="cluster"></param>
        internal void CheckNotAlreadyExists(HyperVCluster cluster)
        {
            // AddCluster stores the ID with the same Guid.ToString() call, so both sides use the
            // same text format. Stored managers without ExtendedParameters or without an "ID"
            // entry are skipped.
            Guid clusterId = cluster.GetClusterID();
            Debug.Log("Cluster ID: {0}", clusterId);

            IList<Manager> list = DaoUtility.GetAllClusterManagers();
            foreach (Manager m in list)
            {
                if (m.ExtendedParameters != null)
                {
                    string id;
                    if (m.ExtendedParameters.TryGetValue("ID", out id))
                    {
                        if (clusterId.ToString() == id)
                        {
                            Error.Log("Already registered: {0}({1})", id, m.HostName);
                            throw new AddressConflictException(string.Format(Resources.MSG_DUPLICATED_HOST, m.HostName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 追加するホストのリストがクラスタと衝突しないかどうかをチェック
        /// </summary>
        /// <param name="cluster"></param>
        internal void CheckNotAlreadyExistsHosts(HyperVCluster cluster)
        {
            // Node UUIDs equal to Guid.Empty are left out, so a node whose UUID is unknown can
            // never conflict. The first registered host whose UUID equals a node's UUID aborts the
            // check, and the message names that host's manager.
            Dictionary<Guid, string> Nodes = new Dictionary<Guid, string>();
            Guid gid;
            foreach (HyperVScope scope in cluster.GetNodeScopes())
            {
                gid = scope.Uuid;
                if (gid != Guid.Empty)
                {
                    Debug.Log("Node: {0} {1}", scope.Uuid, scope.Hostname);
                    Nodes.Add(scope.Uuid, scope.Hostname);
                }
            }
            Manager m;
            foreach (Machine machine in DaoUtility.GetAllHosts())
            {
                Debug.Log("Registered: {0} {1}", machine.Uuid, machine.Name);
                if (Nodes.ContainsKey(machine.Uuid))
                {
                    Debug.Log("Detect!");
                    m = DaoUtility.GetHostManagerByHost(machine);
                    throw new AddressConflictException(String.Format(Resources.MSG_DUPLICATED_NODE, m.HostName));
                }
            }
        }

        /// <summary>
        /// 同名の場所が無いかどうかチェックする
        /// </summary>
        /// <param name="newdc"></param>
        protected void CheckNotAlreadyExists(PhysicalGroup newdc)
        {
            // Only datacenters under this operation's Manager are compared; the same name with a
            // different Identifier is a conflict.
            IList<PhysicalGroup> dcs = DaoUtility.GetDatacenters(Manager);

            foreach (PhysicalGroup dc in dcs)
            {
                if (newdc.Identifier != dc.Identifier && dc.Name == newdc.Name)
                {
                    throw new OperationException(String.Format(Resources.MSG_DUPLICATE, dc.Name));
                }
            }
        }

        /// <summary>
        /// 同じUUIDの物理マシンが無いかどうかチェック
        /// </summary>
        /// <param name="newMachine"></param>
        protected void CheckNotAlreadyExists(Machine newMachine)
        {
            // Same pattern keyed on UUID among the host machines of this operation's Manager; the
            // error names the manager that owns the clashing host.
            IList<Machine> hosts = DaoUtility.GetHostMachines(Manager);

            foreach (Machine host in hosts)
            {
                if (newMachine.Identifier != host.Identifier && host.Uuid == newMachine.Uuid)
                {
                    Manager manager = DaoUtility.GetHostManagerByHost(host);
                    Error.Log("UUID is duplicated: {0}({1})", host.Uuid, manager.HostName);
                    throw new AddressConflictException(string.Format(Resources.MSG_DUPLICATED_HOST, manager.HostName));
                }
            }
        }

        /// <summary>
        /// VM かどうかを判断する
        /// </summary>
        /// <param name="machine"></param>
        protected bool IsVM(ZenvoNor.Model.Machine machine)
        {
            return HyperVOperation.IsVM(machine);
        }

        /// <summary>
        /// VHD Path等のチェック
        /// </summary>
        /// <returns></returns>
        internal void CheckScope()
        {
            // This check only warns and notifies and never throws. The empty case is tested first,
            // so IsExistDirectory is only asked about a non-empty path.
            string vhddir = Scope.DefaultVirtualHardDiskPath;
            if (string.IsNullOrEmpty(vhddir))
            {
                Warning.Log("Default VHD Path is not set on {0}", Scope.Hostname);
                NotifyMessage(EventHistoryLevel.Unspecified, Resources.MSG_NOT_FOUND_VHDPATH, Scope.Hostname);
            }
            else if (!Scope.IsExistDirectory(vhddir))
            {
                Warning.Log("Default VHD Path not exist: {0} on {1}", vhddir, Scope.Hostname);
                NotifyMessage(EventHistoryLevel.Unspecified, Resources.MSG_NOT_EXIST_VHDPATH, vhddir, Scope.Hostname);
            }
        }

        // VMコントローラーに設定されているホストのIDが　hostnameと IPアドレスの両方でnullだった場合に
        // それを例外として出すためのチェック メソッド
        protected void CheckHostname(ZenvoNor.Model.Manager TargetManager,string ParameterName)
        {
            // A null or empty HostName is replaced by the IP address text, which changes
            // TargetManager itself. With no IP address either, OperationException names
            // ParameterName, for example "ClusterName" from AddCluster.
            if (string.IsNullOrEmpty(TargetManager.HostName))
            {
                if (TargetManager.IpAddress != null)
                {
                    TargetManager.HostName = TargetManager.IpAddress.ToString();
                }
                else
                {
                    throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, ParameterName));
                }
            }        
        }

        // IPアドレスの変更確認
        protected bool IsModifyNetworkInfo(Manager oldManager)
        {
            // Only HostName is compared, so a change of IpAddress alone returns false.
            if (Manager.HostName == oldManager.HostName)
            {
                Trace.Log("Server Address is not changed.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// MACアドレスの設定を変更する。
        /// </summary>
        /// <param name="vmlist">vmのリスト</param>
        /// <param name="datacenterManagedStatus">実施中のmanagedstatus</param>
        internal void UpdateMacAddressSetting(Dictionary<Guid, HyperVVM> vmlist, ManagedStatus datacenterManagedStatus)
        {
            // Only powered-on VMs are processed. ModifyResources places its WMI job in the shared
            // job field, which WaitForJobCompleted then waits on, so the two calls must stay in
            // this order. NIC info is refreshed only after the job has finished, and a VM with no
            // devices to change starts no job.
            foreach (HyperVVM vm in vmlist.Values)
            {
                if (vm.PowerStatus == PowerStatus.POWER_ON)
                {
                    // 動いてないVMはやらないし、できない。
                    List<string> DeviceNames = vm.UpdateMacaddressSetting(datacenterManagedStatus);
                    if (DeviceNames.Count > 0)
                    {
                        uint result = vm.ModifyResources(DeviceNames.ToArray(), out job);
                        WaitForJobCompleted(result);
                        vm.UpdateNICInfo();
                    }
                }
            }
        }

        /// <summary>
        /// ManagementExceptionをExceptionに自動置換えするメソッド
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        internal void ManagementErrorException(string message, Exception e)
        {    
            // Only a ManagementException is converted, to an OperationException carrying the
            // message plus the WMI-prefixed detail. Any other exception, or null, returns normally
            // and the caller carries on.
            if (e != null && e is System.Management.ManagementException)
            {
                // ManagementException だったら 置換えられる
                throw new OperationException(String.Format("{0} {1}",message,String.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message)));
            }

            // ManagementException以外だったら無視する

        }
    }
}
