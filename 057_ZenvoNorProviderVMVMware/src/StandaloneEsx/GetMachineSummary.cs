using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Reviewed. machines is already set and not null.")]
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "VM", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Reviewed.")]
    public class GetMachineSummary : GetMachineSummaryBase
    {
        /// <summary>
        /// Constructs instance.
        /// </summary>
        public GetMachineSummary(Manager manager, ICollection<Machine> machines, MachineSummaryScope scope)
            : base(manager, machines, scope)
        {
        }

        /// <summary>
        /// Creates list to commnunicate with esx.
        /// </summary>
        protected override void CreateMachineList()
        {
            // Machines are grouped by their managing ESX, and each new identifier gets empty VM
            // and host lists before AddMachineList is called.
            foreach (var vm in Machines)
            {
                // discover managed esx hosts.
                var esx = DbUtil.GetVmsManager(vm);

                // esx is null... it means the VM can't be controlled by this operation.
                // example of such a VM.
                //   - manual (the VM already exists at registered by other address).
                //   - single controller (internal vm)
                if (esx == null)
                {
                    VMwareOperation.Trace.Log("Invalid type : " + vm.Name);
                    continue;
                }

                if (!TargetManagerList.ContainsKey(esx.Identifier))
                {
                    TargetManagerList.Add(esx.Identifier, esx);
                    TargetVirtualMachineList[esx.Identifier] = new List<Machine>();
                    TargetEsxMachineList[esx.Identifier] = new List<Machine>();
                }

                AddMachineList(esx, vm);
            }
        }
    }
}
