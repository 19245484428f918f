using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// Networks, load balancers and software as the providers and the shell leave them in the CMDB (007's DAO), read and
    /// written back as the shell's network commands, the REST API and the console do.
    /// </summary>
    public class NetworkSoftwareTests
    {
        readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);

        public NetworkSoftwareTests()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
        }

        // 1: a network's firewall setting is read with its profile and the profile's rules, and written back as read
        // (the shell's other network changes) it keeps them (the relations were rebuilt from an empty list).
        [Fact]
        public void AFirewallSettingKeepsItsProfileAndRulesWhenWrittenBack()
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var network = new M.Network { Identifier = Guid.NewGuid(), Name = "nsn-" + n };
                tx.GetDao<Dao.Network>().Create(network);
                var profile = new M.FirewallProfile { Name = "nsp-" + n, DirectFlag = true };
                profile.PacketFilteringProfiles.Add(new M.PacketFilteringProfile { Number = 1, SourceIpAddress = "10.0.0.1", DestinationIpAddress = "10.0.0.2" });
                var setting = new M.FirewallSetting { NetworkId = network.Identifier, FirewallName = "nsf-" + n };
                setting.FirewallProfiles.Add(profile);
                tx.GetDao<Dao.FirewallSetting>().Create(setting);

                var read = tx.GetDao<Dao.FirewallSetting>().Enumerate(network).Single();
                Assert.Equal(1, Assert.Single(read.FirewallProfiles).PacketFilteringProfiles.Count);
                tx.GetDao<Dao.FirewallSetting>().Update(read);
                Assert.Single(tx.GetDao<Dao.FirewallSetting>().Enumerate(network).Single().FirewallProfiles);
                tx.Rollback();
            }
        }

        // 2 and 3: a load balancer group attaches to a device of this version's type LoadBalancer (it was refused) and is
        // listed under it (the list read another table than the one written).
        [Fact]
        public void ALoadBalancerGroupAttachesToALoadBalancerAndIsListedUnderIt()
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var device = new M.NetworkDevice { Name = "nsl-" + n, Type = NetworkDeviceType.LoadBalancer };
                tx.GetDao<Dao.NetworkDevice>().Create(device);
                var group = new M.LoadBalancerGroup { Name = "nsg-" + n };
                tx.GetDao<Dao.LoadBalancerGroup>().Create(group);
                tx.GetDao<Dao.LoadBalancerGroup>().Connect(device, new[] { group });

                Assert.Equal(group.Identifier, Assert.Single(tx.GetDao<Dao.LoadBalancerGroup>().Enumerate(device)).Identifier);
                tx.Rollback();
            }
        }

        // 4 and 5: a switch as the switch providers register it (type Switch) is a general switch, which the shell's VLAN
        // list and the console's external VLANs take (they left it out), and its custom object is read with the others
        // (every listing of custom objects failed on it).
        [Fact]
        public void AProvidersSwitchIsAGeneralSwitchAndItsCustomObjectIsRead()
        {
            var device = new M.NetworkDevice { Name = "nsw-" + n, Type = NetworkDeviceType.Switch, ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.NetworkDevice>().Create(device);
                tx.Commit();
            }
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    Assert.Equal(NetworkDeviceType.GeneralSwitch, client.EnumerateNetworkDevice().Single(d => d.Identifier == device.Identifier).Type);
                    Assert.Contains(client.EnumerateCustomObjectAll(), o => o.ProductName == device.Name);
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.NetworkDevice>().Delete(tx.GetDao<Dao.NetworkDevice>().Read(device.Identifier));
                    tx.Commit();
                }
            }
        }

        // 97/56: a device's new password is stored when the update asks for it (only status, description and model were
        // taken from the input).
        [Fact]
        public void ANetworkDevicesNewPasswordIsStoredWhenTheUpdateAsksForIt()
        {
            var device = new M.NetworkDevice { Name = "nsu-" + n, Type = NetworkDeviceType.Switch, ManagedStatus = ManagedStatus.Managed, LogOnPassword = "old" };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.NetworkDevice>().Create(device);
                tx.Commit();
            }
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    M.NetworkDevice read = client.EnumerateNetworkDevice().Single(d => d.Identifier == device.Identifier);
                    read.LogOnPassword = "new";
                    client.UpdateNetworkDevice(new[] { read }, true);
                });
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Assert.Equal("new", tx.GetDao<Dao.NetworkDevice>().Read(device.Identifier).LogOnPassword);
                }
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.NetworkDevice>().Delete(tx.GetDao<Dao.NetworkDevice>().Read(device.Identifier));
                    tx.Commit();
                }
            }
        }

        // 6, 8 and 9: a template, a script and a deploy file as the DPM provider leaves them are filed in the console's
        // Software tree by their kind (other versions' nodes, which the console leaves out), a group's software is listed
        // once a point (other versions' names of the points were listed again), and a template's images are read (another
        // version's type was required).
        [Fact]
        public void SoftwareIsFiledByKindListedOnceAndATemplatesImagesAreRead()
        {
            var template = new M.Scenario { Name = "nst-" + n, Type = ScenarioType.Template | ScenarioType.FullClone };
            var script = new M.Scenario { Name = "nss-" + n, Type = ScenarioType.DeploymentManager | ScenarioType.Script };
            var file = new M.Scenario { Name = "nsd-" + n, Type = ScenarioType.DeploymentManager | ScenarioType.DeployFile };
            var category = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "nsc-" + n, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            var general = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            foreach (var s in new[] { template, script, file })
            {
                ZenvoNor.DataAccess.Scenario.Create(s);
            }
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // the group's software at a point, as the shell's add software and the console's tab set it
                tx.GetDao<Dao.Scenario>().Relate(general.Identifier, new System.Collections.Generic.Dictionary<Guid, Guid> { { script.Identifier, Guid.Empty } }, ScenarioPoint.OnlineGroup);
                tx.Commit();
            }
            try
            {
                global::ZenvoNor.UniversalConnector.TALTANORNode[] top = null;
                ConnectorContractTests.WithAdmin(client =>
                {
                    top = client.EnumerateTreeNode(NodeType.SoftwareGroupTop);
                    var listed = Assert.Single(client.EnumerateSoftwareDetailByServerGroupId(general.Identifier), d => d.Identifier == script.Identifier);
                    // this version's relation of software to its target, which the console's group software tab keeps (7)
                    Assert.Equal(ScenarioRelationType.ScenarioToTarget, listed.RelationType);
                    Assert.Empty(client.EnumerateScenarioImageOfTemplate(template.Identifier));
                });
                Func<NodeType, string[]> under = t => top.Where(g => g.NodeType == t).SelectMany(g => g.ChildNodes).Select(c => c.Name).ToArray();
                Assert.Contains(template.Name, under(NodeType.TemplateGroup));
                Assert.Contains(script.Name, under(NodeType.ScriptGroup));
                Assert.Contains(file.Name, under(NodeType.DeployFileGroup));
            }
            finally
            {
                ConnectorContractTests.DeleteGroupTree(category.Identifier);
                foreach (var s in new[] { template, script, file })
                {
                    ZenvoNor.DataAccess.Scenario.Delete(s);
                }
            }
        }
    }
}
