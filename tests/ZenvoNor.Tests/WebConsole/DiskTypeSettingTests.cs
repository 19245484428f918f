using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // The VM import and create-from-template actions (061) set a disk's type from the form: the
    // provisioning flags offered (thin, thick, independent) are replaced by the one chosen, the
    // disk's other flags (system disk) stay.
    public class DiskTypeSettingTests
    {
        [Fact]
        public void TheChosenProvisioningReplacesTheOldOneAndTheSystemDiskFlagStays()
        {
            DiskType old = DiskType.Thin | DiskType.SystemDisk;

            DiskType set = MachineProfileUtility.SetDiskType(old, DiskType.Thick,
                DiskType.Thin, DiskType.Thick, DiskType.Independent_RW, DiskType.Independent_RO);

            Assert.Equal(DiskType.Thick | DiskType.SystemDisk, set);
        }
    }
}
