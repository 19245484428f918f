/*
 * Reserves CPU and memory amounts for virtual machines through the HostReservation singleton and
 * records each host and machine pair in the base cache. For an equivalent group, each member is
 * reserved with its own estimates. Release goes back to HostReservation.Instance.Unreserve.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    internal class HostReservationManager : ReservationManager
    {
        // HostReservationを使用する場合の予約
        public void Reserve(HostMachinePerformance host, VirtualMachinePerformance vm,
            int cpuIncrement, int memoryIncrement, TargetCpuRange targetCpuRange, bool useMemorySizeAsUsage)
        {
            // For a group, the cpuIncrement and memoryIncrement arguments are ignored; each
            // member's estimate is computed against this host and targetCpuRange.
            if (vm.IsEqGroup)
            {
                vm.EqGroup.ForEach(eqm =>
                    Reserve(host.Manager, eqm.Machine,
                        eqm.EstimatedCpuIncrement(host, targetCpuRange),
                        useMemorySizeAsUsage ? eqm.MemorySize : eqm.EstimatedMemoryIncrement(host), 
                        eqm.ReservedCpuMHz, eqm.ReservedMemorySize));
            }
            else Reserve(host.Manager, vm.Machine, cpuIncrement, 
                         useMemorySizeAsUsage ? vm.MemorySize : memoryIncrement, vm.ReservedCpuMHz, vm.ReservedMemorySize);
        }

        private void Reserve(Model.Manager host, Model.Machine vm, 
            int cpu, int memory, int cpuReservation, int memoryReservation)
        {
            // 割り当てる値がなければホスト空きリソースの予約操作は行わない
            // （仮想マシンがない最適化対象グループに対しリソースを予約できなくしてしまい、
            //   リソースは余っているのに他の起動処理を失敗させることになってしまうのを防ぐ）
            if (cpu <= 0 && memory <= 0 && cpuReservation <= 0 && memoryReservation <= 0)
                return;

            // Reached only when at least one of the four values is positive; with cpu 0, memory 0
            // and both reservations 0 nothing is reserved or cached, so a later Unreserve finds
            // nothing.
            HostReservation.Instance.Reserve(host, vm, cpu, memory, cpuReservation, memoryReservation);
            AddReserved(host, vm);
        }

        protected sealed override void Unreserve(Model.Manager host, Model.Machine vm)
        {
            HostReservation.Instance.Unreserve(host, vm);
        }
    }
}
