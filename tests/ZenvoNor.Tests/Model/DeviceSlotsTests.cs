using Xunit;
using ZenvoNor;

namespace ZenvoNor.Tests.Model
{
    // DeviceSlots (051) lists, per hypervisor, the disk controllers of a VM and the device numbers
    // free on each; the web console asks for one controller by a name such as "SCSI0".
    public class DeviceSlotsTests
    {
        [Fact]
        public void AControllerNamedWithoutRegardToCaseGivesItsFreeDeviceNumbers()
        {
            var slots = DeviceSlots.EnumDeviceSlots(MachineType.VMware, "SCSI0");

            var slot = Assert.Single(slots);
            Assert.Equal(ControllerType.Scsi, slot.Type);
            Assert.Equal(0, slot.BusNumber);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14, 15 }, slot.SupportedNumbers);
        }
    }
}
