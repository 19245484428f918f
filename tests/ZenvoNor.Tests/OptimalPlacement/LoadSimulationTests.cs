using Xunit;
using ZenvoNor.OptimalPlacement;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.OptimalPlacement
{
    // The placement strategies (030) try moves on PerformanceSimulator: a move carries the VM's
    // cost and CPU load (scaled to its host's CPUs) from its host to the other, and a host takes
    // a load only while its usage per CPU and its cost stay within the limits.
    public class LoadSimulationTests
    {
        private static HostMachinePerformance Host(string name, int cpus, int usagePercent)
        {
            var host = new HostMachinePerformance(new M.Machine { Name = name, Capacity = 100, PowerStatus = PowerStatus.On }, null, true, true);
            host.CpuCount = cpus;
            host.EstimatedUsage = usagePercent * cpus;
            return host;
        }

        [Fact]
        public void AMovedVMTakesItsLoadToTheNewHostWhichThenRefusesALoadOverItsLimitAndUndoBringsItBack()
        {
            var h1 = Host("h1", 4, 50);
            var h2 = Host("h2", 4, 10);
            var vm = new VirtualMachinePerformance(new M.Machine { Name = "vm1", Capacity = 30, PowerStatus = PowerStatus.On }, h1);
            vm.CpuCount = 2;
            vm.CpuUsage = 80;      // 80% of 2 vCPUs on a 4-CPU host: 40 of each host CPU
            h1.EstimatedCost = 30;
            var simulator = new PerformanceSimulator();

            simulator.Move(vm, h2);

            Assert.Same(h2, vm.SimulatedParent);
            Assert.Equal(0, h1.EstimatedCost);
            Assert.Equal(30, h2.EstimatedCost);
            Assert.Equal(50 * 4 - 40 * 4, h1.EstimatedUsage);
            Assert.Equal(10 * 4 + 40 * 4, h2.EstimatedUsage);
            // 200 of 4 CPUs used: another 40 fits under 70% per CPU (280), not under 59% (236).
            Assert.True(h2.CanMigrate(70, 40, 30));
            Assert.False(h2.CanMigrate(59, 40, 30));
            Assert.True(h2.IsUsageOver(49));

            simulator.Undo(vm);

            Assert.Same(h1, vm.SimulatedParent);
            Assert.Equal(30, h1.EstimatedCost);
            Assert.Equal(0, h2.EstimatedCost);
            Assert.Equal(200, h1.EstimatedUsage);
            Assert.Equal(40, h2.EstimatedUsage);
        }

        // 95.36: a datastore whose desired maximum is unset is limited to the default 80% of its size (the limit was
        // worked out from the unset value, below zero, so every placement on it was over the limit).
        [Fact]
        public void ADatastoreWithoutADesiredMaximumIsLimitedToTheDefaultShareOfItsSize()
        {
            var datastore = new StoragePerformance(new M.DiskPartition { Name = "ds1", Type = DiskType.Datastore, Size = 1000, Capacity = -1, DesiredMax = -1 }, new M.DiskVolume());

            Assert.Equal(800, datastore.DesiredMaxUsage);
        }
    }
}
