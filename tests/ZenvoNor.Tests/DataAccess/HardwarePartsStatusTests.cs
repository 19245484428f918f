using System;
using Xunit;
using ZenvoNor;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tests.DataAccess
{
    // 008 HardwarePartsStatusSetting keeps each machine's parts states (another version's state
    // names): a Fail report leaves a part that is shut down as it is; a Normal report clears it.
    public class HardwarePartsStatusTests
    {
        [Fact]
        public void AFailReportLeavesAShutDownPartAndANormalReportClearsIt()
        {
            Guid machine = Guid.NewGuid();
            HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine, HardwarePartsStatusName.Fan, HardwarePartsState.UtilityShutdown);
            HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine, HardwarePartsStatusName.Fan, HardwarePartsState.Fail);
            Assert.Equal(HardwarePartsState.UtilityShutdown,
                HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine, HardwarePartsStatusName.Fan).PartsState);

            HardwarePartsStatusSetting.UpdateHardwarePartsStatus(machine, HardwarePartsStatusName.Fan, HardwarePartsState.Normal);
            Assert.Equal(HardwarePartsState.Normal,
                HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine, HardwarePartsStatusName.Fan).PartsState);
        }
    }
}
