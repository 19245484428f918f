using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// Machine and host profiles of a general group and its VM model as the console and the shell set them through the
    /// connector (parts tagged with this version's Group and Model), and a named host profile edited and deleted.
    /// </summary>
    public class GroupProfileTests : IDisposable
    {
        private readonly string name = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly M.ServerGroup category;
        private readonly M.ServerGroup general;
        private readonly M.ServerGroup model;

        public GroupProfileTests()
        {
            category = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "gpc-" + name, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            general = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "gpg-" + name, Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            model = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "gpm-" + name, Type = ServerGroupType.VM, ParentGroupId = general.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(model);
        }

        public void Dispose()
        {
            ConnectorContractTests.DeleteGroupTree(category.Identifier);
            ConnectorContractTests.DeleteNamedProfiles("gph-" + name, "gpr-" + name);
        }

        // 82.5, 82.6: a named machine profile is read back with its system and extended disks, as the shell and the
        // console store them (only other versions' Disk and Lun were); one without a name is refused.
        [Fact]
        public void ANamedMachineProfileKeepsItsDisksAndNeedsAName()
        {
            M.MachineProfile read = null;
            Exception nameless = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                var profile = new M.MachineProfile { ComputerSystemProfile = new M.ComputerSystemProfile { ProfileName = "gpd-" + name }, CpuProfile = new M.ResourceAllocationBase { VirtualQuantity = 2 } };
                profile.StorageProfiles.Add(new M.StorageProfile { Type = StorageType.SystemDisk, DiskType = DiskType.Thin, Size = 30 });
                profile.StorageProfiles.Add(new M.StorageProfile { Type = StorageType.ExtendedDisk, DiskType = DiskType.Thick, Size = 40 });
                read = client.CreateNamedMachineProfile(profile);
                client.DeleteNamedMachineProfile(new[] { read.ComputerSystemProfile.Identifier });
                profile.ComputerSystemProfile.ProfileName = "";
                nameless = Record.Exception(() => client.CreateNamedMachineProfile(profile));
            });
            Assert.Equal(new[] { 30, 40 }, read.StorageProfiles.OrderBy(s => s.Type).Select(s => s.Size));
            Assert.IsAssignableFrom<System.ServiceModel.FaultException>(nameless);
        }

        private static M.MachineProfile ReadBackMachineProfile(M.ServerGroup group, ProfileSource source)
        {
            M.MachineProfile read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                M.MachineProfile profile = client.GetMachineProfile(ElementType.ServerGroup, group.Identifier, Guid.Empty);
                profile.CpuProfile = new M.ResourceAllocationBase { Source = source, VirtualQuantity = 2, Weight = 1000 };
                profile.NetworkProfiles.Add(new M.NetworkProfile { Source = source, IndexId = 1, ConnectedDevice = "vnet1", Type = NetworkType.NetworkAdapter | NetworkType.Logical });
                client.SetMachineProfile(ElementType.ServerGroup, group.Identifier, profile);
                read = client.GetMachineProfile(ElementType.ServerGroup, group.Identifier, Guid.Empty);
            });
            return read;
        }

        // 1: the console's group settings (MachineProfileSettingAction) send the general group.
        [Fact]
        public void AGeneralGroupsMachineProfileIsReadBack()
        {
            M.MachineProfile read = ReadBackMachineProfile(general, ProfileSource.Group);

            Assert.Equal(2, read.CpuProfile.VirtualQuantity);
            Assert.Equal("vnet1", Assert.Single(read.NetworkProfiles).ConnectedDevice);
        }

        // 2: the console's model settings (GeneralModelSettingAction) tag the parts Model.
        [Fact]
        public void AVmModelsMachineProfileIsReadBack()
        {
            M.MachineProfile read = ReadBackMachineProfile(model, ProfileSource.Model);

            Assert.Equal(ProfileSource.Model, read.CpuProfile.Source);
            Assert.Equal("vnet1", Assert.Single(read.NetworkProfiles).ConnectedDevice);
        }

        // 3: ssc update group -domain/-dns send the group's own OS settings tagged Group.
        [Fact]
        public void AGeneralGroupsOsSettingsAreStored()
        {
            M.CustomProfile read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                M.CustomProfile profile = new M.CustomProfile();
                profile.OsCustomSetting = new M.OsCustomSetting { Source = ProfileSource.Group, OperatingSystemType = OperatingSystemType.Linux, DefaultPassword = "secret1" };
                profile.OsCustomDefinition = new M.OsCustomDefinition { Source = ProfileSource.Group, DomainType = DomainType.Domain, DomainSuffix = "example.local" };
                profile.OrganizedDefinition = new M.OrganizedDefinition { Source = ProfileSource.Group };
                profile.NetworkCustomDefinitions.Add(new M.NetworkCustomDefinition { Source = ProfileSource.Group, NicNumber = 1, NameServerType = NameServerType.Dns, PrimaryIpAddress = IPAddress.Parse("10.0.5.53") });
                // a password given alone, as the shell's update group -p sends it: the OS's default account takes it
                client.SetHostProfile(ElementType.ServerGroup, general.Identifier, profile, new Dictionary<string, bool> { { "AccountPassword", true } });
                read = client.GetHostProfile(ElementType.ServerGroup, general.Identifier);
            });

            Assert.Equal("root", read.OsCustomSetting.DefaultAccount);
            Assert.Equal("example.local", read.OsCustomDefinition.DomainSuffix);
            Assert.Equal(IPAddress.Parse("10.0.5.53"), Assert.Single(read.NetworkCustomDefinitions).PrimaryIpAddress);
        }

        private M.CustomProfile CreateNamedProfile(global::UniversalConnectorServerClient client)
        {
            M.CustomProfile profile = new M.CustomProfile();
            profile.OsCustomSetting = new M.OsCustomSetting { ProfileName = "gph-" + name, NamedFlag = true, Source = ProfileSource.NamedHostProfile, OperatingSystemType = OperatingSystemType.Linux, ResourcePoolType = ResourcePoolType.Shared, DefaultAccount = "root" };
            profile.OsCustomDefinition = new M.OsCustomDefinition { Source = ProfileSource.NamedHostProfile, DomainType = DomainType.Domain, DomainSuffix = "h4.local" };
            profile.OrganizedDefinition = new M.OrganizedDefinition { Source = ProfileSource.NamedHostProfile };
            profile.NetworkCustomDefinitions.Add(new M.NetworkCustomDefinition { Source = ProfileSource.NamedHostProfile, NicNumber = 1, NameServerType = NameServerType.Dns, PrimaryIpAddress = IPAddress.Parse("10.0.4.53") });
            client.CreateHostProfile(profile, new Dictionary<string, bool>());
            return client.EnumerateHostProfile().Single(p => p.ProfileName == "gph-" + name);
        }

        // 4: ssc set hostprofile and the console's HostProfileSettingAction link a named profile to the group.
        [Fact]
        public void AGeneralGroupsHostProfileIsReadBack()
        {
            M.CustomProfile read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                M.CustomProfile named = client.GetHostProfile(ElementType.CustomProfile, CreateNamedProfile(client).Identifier);
                client.SetHostProfile(ElementType.ServerGroup, general.Identifier, named, new Dictionary<string, bool>());
                read = client.GetHostProfile(ElementType.ServerGroup, general.Identifier);
            });

            Assert.Equal("h4.local", read.OsCustomDefinition.DomainSuffix);
            Assert.Equal(OperatingSystemType.Linux, read.OsCustomSetting.OperatingSystemType);
        }

        // 5: the console's AddHostProfileAction edit sends the profile it read, its parts tagged NamedHostProfile and its
        // domain suffix changed.
        [Fact]
        public void AnEditedHostProfilesDomainSuffixIsReadBack()
        {
            M.CustomProfile read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                M.CustomProfile profile = client.GetHostProfile(ElementType.CustomProfile, CreateNamedProfile(client).Identifier);
                profile.OsCustomSetting.Source = profile.OsCustomDefinition.Source = profile.OrganizedDefinition.Source = ProfileSource.NamedHostProfile;
                profile.OsCustomDefinition.DomainSuffix = "h4b.local";
                client.UpdateHostProfile(profile, new Dictionary<string, bool>());
                read = client.GetHostProfile(ElementType.CustomProfile, profile.Identifier);
            });

            Assert.Equal("h4b.local", read.OsCustomDefinition.DomainSuffix);
        }

        // 6: HostProfileListAction's delete, which deletes the OS custom definition by its id.
        [Fact]
        public void ADeletedHostProfileIsGone()
        {
            M.CustomProfile[] left = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.DeleteHostProfile(new[] { CreateNamedProfile(client).Identifier });
                left = client.EnumerateHostProfile();
            });

            Assert.DoesNotContain(left, p => p.ProfileName == "gph-" + name);
        }

        // 7: a second named profile of the same name is refused, as the shell's create is (the name check read Name).
        [Fact]
        public void ASecondProfileOfTheSameNameIsRefused()
        {
            ConnectorContractTests.WithAdmin(client =>
            {
                CreateNamedProfile(client);
                var e = Assert.ThrowsAny<System.ServiceModel.FaultException>(() => CreateNamedProfile(client));
                Assert.Contains("gph-" + name, e.Message);
            });
        }

        // 8: a public profile reads back public and is offered to a general group (it was stored Unspecified); renamed
        // and made private by the console's edit, it reads back so (the edit wrote nothing).
        [Fact]
        public void AProfilesScopeAndRenameAreReadBack()
        {
            M.CustomProfile created = null, read = null;
            M.CustomProfile[] offered = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                created = CreateNamedProfile(client);
                offered = client.EnumerateReferenceHostProfile(general.Identifier, ElementType.ServerGroup);
                M.CustomProfile profile = client.GetHostProfile(ElementType.CustomProfile, created.Identifier);
                profile.OsCustomSetting.Source = profile.OsCustomDefinition.Source = profile.OrganizedDefinition.Source = ProfileSource.NamedHostProfile;
                profile.OsCustomSetting.ProfileName = "gpr-" + name;
                profile.OsCustomSetting.ResourcePoolType = ResourcePoolType.Dedicated;
                client.UpdateHostProfile(profile, new Dictionary<string, bool>());
                read = client.GetHostProfile(ElementType.CustomProfile, profile.Identifier);
            });

            Assert.Equal(ResourcePoolType.Shared, created.OsCustomSetting.ResourcePoolType);
            Assert.Contains(offered, p => p.ProfileName == "gph-" + name && p.OsCustomSetting.ResourcePoolType == ResourcePoolType.Shared);
            Assert.Equal("gpr-" + name, read.OsCustomSetting.ProfileName);
            Assert.Equal(ResourcePoolType.Dedicated, read.OsCustomSetting.ResourcePoolType);
        }

        // 9: a profile a general group uses is not deleted (the check looked for another version's groups).
        [Fact]
        public void AProfileInUseIsNotDeleted()
        {
            M.CustomProfile[] left = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                M.CustomProfile named = client.GetHostProfile(ElementType.CustomProfile, CreateNamedProfile(client).Identifier);
                client.SetHostProfile(ElementType.ServerGroup, general.Identifier, named, new Dictionary<string, bool>());
                var e = Assert.ThrowsAny<System.ServiceModel.FaultException>(() => client.DeleteHostProfile(new[] { named.Identifier }));
                Assert.Contains(general.Name, e.Message);
                left = client.EnumerateHostProfile();
            });

            Assert.Contains(left, p => p.ProfileName == "gph-" + name);
        }
    }
}
