using System;
using Xunit;
using DpmUtility = ZenvoNor.Provider.DpmProvider.Utility;

namespace ZenvoNor.Tests.Providers
{
    // The DPM providers (009) read a scenario's kinds from the deployment manager as a list of
    // flags, one per kind (Hardware, OS, ServicePack, HotFix, Application, ApplicationPatch,
    // Backup, Restore, Probe, Script), and turn them into the CMDB's ScenarioType.
    public class DpmScenarioTypeTests
    {
        [Fact]
        public void ConvertFuncToSnrTypeMapsEachFlagToItsKind()
        {
            ScenarioType os = DpmUtility.ConvertFuncToSnrType(new ValueType[] { 1, 1 });
            Assert.True(DpmUtility.IsOperatingSystem(os));
            Assert.False(DpmUtility.IsBackup(os));

            // A flag that is not set still moves on to the next kind: the seventh is Backup.
            ScenarioType backup = DpmUtility.ConvertFuncToSnrType(new ValueType[] { 0, 0, 0, 0, 0, 0, 1 });
            Assert.True(DpmUtility.IsBackup(backup));
            Assert.False(DpmUtility.IsOperatingSystem(backup));

            // A value that is no flag makes the whole list unreadable.
            Assert.Equal(ScenarioType.None, DpmUtility.ConvertFuncToSnrType(new ValueType[] { 1, 256 }));
        }
    }
}
