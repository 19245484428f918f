/*
 * Records virtual machine reservations made through the CostReservation singleton so they can be
 * released later through the base class. The performance-based Reserve picks between a single
 * machine and its EqMachines list. A machine is added to the base cache only after CostReservation
 * accepts it, and releasing goes back to CostReservation.Instance.Unreserve.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    internal class CostReservationManager : ReservationManager
    {
        public bool Reserve(HostMachinePerformance host, VirtualMachinePerformance vm)
        {
            if (!vm.IsEqGroup) return Reserve(host.Manager, vm.Machine);
            else               return Reserve(host.Manager, vm.EqMachines);
        }

        // ComputeResourceCostを使用する場合の予約。戻り値は成否。
        public bool Reserve(Model.Manager host, Model.Machine vm)
        {
            // On refusal nothing is cached, so a later Unreserve for this machine finds nothing to
            // release.
            if (!CostReservation.Instance.Reserve(host, vm))
                return false;

            AddReserved(host, vm);
            return true;
        }

        public bool Reserve(Model.Manager host, List<Model.Machine> vmList)
        {
            // 仮想マシンが1つだけの場合は、Reserveメソッドに処理を委譲する
            if (1 == vmList.Count)
                return Reserve(host, vmList[0]);

            // calculate_one_by_oneの処理は、CostReservationのResercveメソッド内で行う
            if (!CostReservation.Instance.Reserve(host, vmList))
                return false;

            // Each machine is cached under its own identifier, and only after the whole list was
            // accepted.
            foreach (var vm in vmList)
                AddReserved(host, vm);

            return true;
        }

        // CostReservationを使用する場合の予約解除
        protected sealed override void Unreserve(Model.Manager host, Model.Machine vm)
        {
            CostReservation.Instance.Unreserve(host, vm);
        }
    }
}
