/*
 * Collects remote console connection details for a running VM. WorkerImpl connects to the manager,
 * finds and refreshes the VM, and refuses unless it is powered on. Below 4.0 it adds one entry
 * from an MKS ticket, and below 6.0 one entry built with a session manager. From 6.0 on it adds
 * both a webmks-ticket entry and an mks session entry, with the configured preference first.
 * ConsoleInfo returns the first collected entry and CandidateConsoleInfo returns all of them.
 */
using System.Collections.Generic;
using System;
using ZenvoNor.Provider.VM.VMware;
using VimApi;
using Model = ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// リモートコンソール取得
    /// </summary>
    public class GetConsoleInfo : EntityOperation, IGetConsoleInfo
    {
        protected Model.Machine machine;    // 管理されている VMを表すオブジェクト
        private Connection conn = null;     // VMが存在するマネージャへのWebサービスのコネクションオブジェクト
        private VirtualMachine vm;

        /// <summary>
        /// VMを表すオブジェクトを返す
        /// </summary>
        public Model.Machine Machine
        {
            get { return machine; }
        }

        private readonly List<ZenvoNor.ConsoleInfo> ConsoleInfoList;

        /// <summary>
        /// コンソール情報を返す
        /// </summary>
        public ZenvoNor.ConsoleInfo ConsoleInfo
        {
            // The List indexer throws ArgumentOutOfRangeException while the list is empty, that
            // is, until WorkerImpl has added an entry.
            get { return ConsoleInfoList[0]; }
        }

        public ZenvoNor.ConsoleInfo[] CandidateConsoleInfo
        {
            get { return ConsoleInfoList.ToArray(); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="machine"></param>
        public GetConsoleInfo(Model.Manager manager, Model.Machine machine)
            : base(manager, VMwareOperation.GetTimeout("GetConsoleInfo", 60))
        {
            this.Logger = VMware.Logger.Information;
            this.machine = machine;
            ConsoleInfoList = new List<ZenvoNor.ConsoleInfo>();
        }

        /// <summary>
        /// 実処理
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : vm = " + machine.Name);

            conn = GetConnection(Manager);
            vm = FindVirtualMachine(conn, machine);
            vm.RefreshAll();
            // A suspended or powered-off VM raises InvalidStateException before any console data
            // is requested.
            if (vm.PowerState != VirtualMachinePowerState.poweredOn)
            {
                VMwareOperation.Trace.Log(string.Format("Power Status : {0}", Enum.GetName(typeof(VirtualMachinePowerState), vm.PowerState)));
                string message = string.Format(Resource.PowerStatusNotOn, Machine.Name);
                throw new InvalidStateException(message);
            }

            //コンソール情報取得
            try
            {
                // VMware vSphere (ESX) 4.0 未満
                if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
                {
                    var consoleInfo = ConsoleUtil.ConvertInfo(conn.ServiceContent.about.version, vm.AcquireMksTicket());
                    ConsoleInfoList.Add(consoleInfo);
                    
                }
                // VMware vSphere (ESXi) 6.0 未満
                else if (conn.ValidateManagerVersion60Under(conn.ServiceContent.about))
                {
                    var consoleInfo = ConsoleUtil.ConvertInfo(conn.ServiceContent.about.version, Manager, vm, new SessionManager(conn, conn.ServiceContent.sessionManager));
                    ConsoleInfoList.Add(consoleInfo);
                }
                // VMware vSphere (ESXi) 6.0 以降
                else
                {
                    var dic = new Dictionary<string, Action>();

                    dic.Add("webmks", () =>
                    {
                        var consoleInfo = ConsoleUtil.ConvertInfo(conn.ServiceContent.about.version, Manager, vm, vm.AcquireTicket("webmks"));
                        ConsoleInfoList.Add(consoleInfo);

                    });

                    dic.Add("mks", () =>
                    {
                        var consoleInfo = ConsoleUtil.ConvertInfo(conn.ServiceContent.about.version, Manager, vm, new SessionManager(conn, conn.ServiceContent.sessionManager));
                        ConsoleInfoList.Add(consoleInfo);

                    });

                    // 設定されているコンソールタイプを優先的に実行
                    var key = RegistryUtility.ConsolePreference;
                    // ConsolePreference must be "webmks" or "mks". Any other key makes the
                    // Dictionary indexer throw KeyNotFoundException, which the catch below wraps.
                    var command = dic[key];
                    command();
                    // Removing the preferred key leaves only the other action for the loop. A
                    // preference of "mks", for example, yields [mks, webmks], so ConsoleInfo
                    // returns the mks entry.
                    dic.Remove(key);

                    foreach (var cmd in dic.Values)
                    {
                        // If the second action throws, the whole operation fails even though the
                        // preferred entry was already added.
                        cmd();
                    }
                }
            }
            catch (Exception ex)
            {
                VMwareOperation.Trace.Log(ex.Message);
                // Every failure while building console data becomes an OperationException that
                // keeps the original as its inner exception.
                throw new OperationException(string.Format(Resource.OperationReason, ex.Message), ex);
            }

            VMwareOperation.Trace.Log("ok");
        }
    }
}
