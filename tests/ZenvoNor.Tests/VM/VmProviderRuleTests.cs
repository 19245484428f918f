using Xunit;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Tests.VM
{
    // Rules of the Hyper-V and VMware providers that run without their hosts.
    public class VmProviderRuleTests
    {
        // Hyper-V cluster collection names a shared disk by the identifier read from the SCSI
        // device identification page (0x83): EUI-64 before NAA, and never the host RAID's own NAA.
        [Fact]
        public void DiskIdentifierPrefersEuiAndRejectsTheHostRaidNaa()
        {
            byte[] naa = { 0x01, 0x03, 0x00, 0x08, 0x60, 0x0A, 0x0B, 0x80, 0x00, 0x11, 0x22, 0x33 };
            byte[] eui = { 0x01, 0x02, 0x00, 0x08, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77 };
            byte[] raid = { 0x01, 0x03, 0x00, 0x08, 0x60, 0x00, 0x80, 0x5E, 0x00, 0x00, 0x00, 0x00 };

            var both = new DiskIdentifier(Page(0x83, naa, eui));
            Assert.Equal("eui", both.Type());
            Assert.Equal("0011223344556677", both.Identifier);

            var onlyNaa = new DiskIdentifier(Page(0x83, naa));
            Assert.Equal("naa", onlyNaa.Type());
            Assert.Equal("600a0b8000112233", onlyNaa.Identifier);

            Assert.Null(new DiskIdentifier(Page(0x83, raid)).Identifier);
            Assert.Null(new DiskIdentifier(Page(0x80, naa)).Identifier);
        }

        private static byte[] Page(byte code, params byte[][] descriptors)
        {
            var page = new System.Collections.Generic.List<byte> { 0x00, code, 0x00, 0x00 };
            foreach (var d in descriptors) page.AddRange(d);
            return page.ToArray();
        }

        // Hyper-V looks its objects up with WQL built from names the user typed: a quote or
        // backslash in a value stays inside its literal.
        [Fact]
        public void WqlConditionsEscapeValuesAndWmiPathsYieldTheirKeys()
        {
            Assert.Equal(@"ElementName='it\'s a\\b' and EnabledState=2",
                HyperVWMIBase.Condition("ElementName", (object)@"it's a\b") + " and " + HyperVWMIBase.Condition("EnabledState", 2));
            Assert.Equal("Name='x' OR Name='y'", HyperVWMIBase.ConditionOr("Name", new object[] { "x", "y" }));

            string path = @"\\HV1\root\virtualization\v2:Msvm_ComputerSystem.CreationClassName=""Msvm_ComputerSystem"",Name=""1B2C3D4E-0000-1111-2222-333344445555""";
            Assert.Equal("1B2C3D4E-0000-1111-2222-333344445555", HyperVWMIBase.GetPropertyFromWMIPath(path, "Name"));
            Assert.Equal("1B2C3D4E-0000-1111-2222-333344445555", HyperVWMIBase.GetGuidFromWMIPath(path));
            Assert.Null(HyperVWMIBase.GetPropertyFromWMIPath(path, "ElementName"));
        }

        // Import accepts a .vhd/.vhdx only when the file really is one: a VHD carries "conectix" in
        // its 512-byte footer, a VHDX starts with "vhdxfile".
        [Fact]
        public void VirtualDiskFilesAreRecognisedByTheirSignature()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(dir);
            try
            {
                var vhd = new byte[2048];
                System.Text.Encoding.ASCII.GetBytes("conectix").CopyTo(vhd, 2048 - 512);
                string vhdPath = System.IO.Path.Combine(dir, "a.vhd");
                System.IO.File.WriteAllBytes(vhdPath, vhd);
                string vhdxPath = System.IO.Path.Combine(dir, "b.vhdx");
                System.IO.File.WriteAllBytes(vhdxPath, System.Text.Encoding.ASCII.GetBytes("vhdxfile" + new string('\0', 100)));

                Assert.True(HyperVWMIBase.IsVhdFile(vhdPath));
                Assert.False(HyperVWMIBase.IsVhdxFile(vhdPath));
                Assert.True(HyperVWMIBase.IsVhdxFile(vhdxPath));
                Assert.False(HyperVWMIBase.IsVhdFile(vhdxPath));
                Assert.False(HyperVWMIBase.IsVhdFile(System.IO.Path.Combine(dir, "missing.vhd")));
                Assert.True(HyperVWMIBase.IsAvhdSuffix(@"C:\vm\disk_1234.AVHDX"));
                Assert.False(HyperVWMIBase.IsVhdSuffix(@"C:\vm\disk_1234.avhdx"));
            }
            finally
            {
                System.IO.Directory.Delete(dir, true);
            }
        }

        // VMware splits a datastore path "[ds] folder/file.vmx" to find a VM's datastore and
        // folder (failover re-registration, summaries); a path without a folder is not one.
        [Fact]
        public void DatastorePathSplitsIntoDatastoreFolderAndFile()
        {
            Assert.Equal(new[] { "ds 01", "vm01", "vm01.vmx" }, SdkUtils.GetVmxPath("[ds 01] vm01/vm01.vmx"));
            Assert.Equal(new[] { "ds1", "a/b", "disk.vmdk" }, SdkUtils.GetVmdkPath("[ds1] a/b/disk.vmdk"));
            Assert.Null(SdkUtils.GetVmxPath("[ds1] vm01.vmx"));
            Assert.Null(SdkUtils.GetVmtxPath("[ds1] vm01/vm01.vmx"));
        }

        // The VMware collection and event handling read a VM's power and OS state from vSphere's:
        // a suspended or powered-off VM's OS is stopped whatever the guest says, a VM without
        // VMware Tools has an OS of state Other, and only a running guest counts as running.
        // Its failure messages come from the provider's embedded resources.
        [Fact]
        public void VMwareStatesMapToPowerAndOsStatusAndMessagesAreEmbedded()
        {
            Assert.Equal(PowerStatus.On, VMwareVirtualMachine.ConvertPS(VimApi.VirtualMachinePowerState.poweredOn));
            Assert.Equal(PowerStatus.Suspend, VMwareVirtualMachine.ConvertPS(VimApi.VirtualMachinePowerState.suspended));
            Assert.Equal(OperatingSystemStatus.Stop, VMwareVirtualMachine.ConvertOSS(VimApi.VirtualMachinePowerState.suspended, "running", VimApi.VirtualMachineToolsStatus.toolsOk));
            Assert.Equal(OperatingSystemStatus.Other, VMwareVirtualMachine.ConvertOSS(VimApi.VirtualMachinePowerState.poweredOn, "running", VimApi.VirtualMachineToolsStatus.toolsNotInstalled));
            Assert.Equal(OperatingSystemStatus.Running, VMwareVirtualMachine.ConvertOSS(VimApi.VirtualMachinePowerState.poweredOn, "running", VimApi.VirtualMachineToolsStatus.toolsOk));
            Assert.Equal(OperatingSystemStatus.Stop, VMwareVirtualMachine.ConvertOSS(VimApi.VirtualMachinePowerState.poweredOn, "shuttingDown", VimApi.VirtualMachineToolsStatus.toolsOk));
            Assert.Equal("The script run.bat failed on vm01 (exit code 2).", string.Format(ZenvoNor.Provider.VM.VMware.Resource.FailedToExecuteScript, "vm01", "run.bat", 2));
        }
    }
}
