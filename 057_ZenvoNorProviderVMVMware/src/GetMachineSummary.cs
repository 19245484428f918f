/*
 * Gathers machine running status with every requested machine grouped under the single Manager
 * passed in, instead of per-machine managers. CreateMachineList registers that manager with empty
 * VM and ESX lists and sorts each machine into them through AddMachineList. The
 * connection-exception fallback is emptied, so no CMDB-based summary is produced on failure.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;
using VimWsman;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>マシン稼働情報の取得
    /// </summary>
    public class GetMachineSummary : GetMachineSummaryBase
    {
        public GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
            : base(manager, machines, scope)
        {
        }

        // VMware のマシン稼働情報取得は、VC/ESX サーバ配下で取得する方針なので、CreateMachineList()を上書き定義する
        protected override void CreateMachineList()
        {
            TargetManagerList.Add(Manager.Identifier, Manager);
            // Both lists use the same identifier key as the manager entry and start empty; every
            // machine is then sorted into them by AddMachineList.
            TargetVirtualMachineList[Manager.Identifier] = new List<Machine>();
            TargetEsxMachineList[Manager.Identifier] = new List<Machine>();
            foreach (Machine machine in Machines)
            {
                AddMachineList(Manager, machine);
            }
        }

        // 基本ではUnmanagedVMwareEsx.MachineSummaryFromCmdbByConnectionException(）を継承するので、
        // VMwareは継承しないよう、処理なしの実装とする
        protected override void MachineSummaryFromCmdbByConnectionException(
            List<Machine> vmMachineList,
            List<Machine> esxMachineList,
            Dictionary<Machine, MachineSummary> output)
        {
        }
    }
}
