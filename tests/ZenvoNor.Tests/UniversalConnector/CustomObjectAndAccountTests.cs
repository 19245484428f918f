using System;
using System.IO;
using System.Linq;
using Xunit;
using M = ZenvoNor.Model;
using UC = ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// Custom objects, a running machine's group and logical machine accounts through the connector, as the shell's
    /// update/delete/add-relate/show object, show machine and logicalmachine commands call it.
    /// </summary>
    public class CustomObjectAndAccountTests
    {
        private readonly string name = Guid.NewGuid().ToString("N").Substring(0, 8);

        // A custom object of a name and an address of its own (an object's address is unique in the CMDB, and earlier
        // runs' objects stay).
        private M.CustomObject CreateObject(string objectName)
        {
            byte[] random = Guid.NewGuid().ToByteArray();
            string address = "10." + random[0] + "." + random[1] + "." + (random[2] % 254 + 1);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<customobject version=\"1.0\"><name>" + objectName + "</name><identifier>" + address + "</identifier><class>switch</class><managedstatus>on</managedstatus></customobject>");
            ConnectorContractTests.WithAdmin(client => client.CreateCustomObject(new UC.CreateCustomObjectSpec { FilePath = file }));
            File.Delete(file);
            return ZenvoNor.DataAccess.CustomObject.Read(objectName);
        }

        private M.ServerGroup CreateGeneralGroup()
        {
            M.ServerGroup category = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "coc-" + name, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            M.ServerGroup general = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "cog-" + name, Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            return general;
        }

        // 1: update object -policy (the DAO's Disconnect was called with its arguments the other way round).
        [Fact]
        public void AnObjectsPolicyIsStored()
        {
            M.CustomObject target = CreateObject("cop-" + name);
            ZenvoNor.DataAccess.Policy.Create(new M.Policy { Name = "cop-" + name, Type = PolicyType.LogicalGroup });
            M.Policy policy = ZenvoNor.DataAccess.Policy.GetPolicy("cop-" + name);
            target.Policies.Add(policy);
            ConnectorContractTests.WithAdmin(client => client.UpdateObject(target.Identifier, ElementType.CustomObject, target, true));

            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(policy.Identifier, Assert.Single(tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.Policy>().Enumerate(target)).Identifier);
            }
        }

        // 2 and 3: delete object finds the conf folder's customobject/ that the build makes (it failed for every object),
        // and a relation added both ways reads back both ways (its direction was stored nowhere).
        [Fact]
        public void ARelationsDirectionIsReadBackAndAnObjectIsDeleted()
        {
            M.CustomObject source = CreateObject("cos-" + name);
            M.CustomObject destination = CreateObject("cod-" + name);
            UC.CustomObjectDetail detail = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.ConnectTargetResource(source.Identifier, destination.Identifier, ElementType.CustomObject, ObjectDirection.both);
                detail = client.QueryCustomObjectDetail(source.Identifier);
                client.DeleteCustomObject(new UC.DeleteCustomObjectSpec { Name = "cod-" + name });
            });

            Assert.Equal(ObjectDirection.both, Assert.Single(detail.RelationSetting).Bound);
            Assert.Null(ZenvoNor.DataAccess.CustomObject.Read("cod-" + name));
        }

        // 4 and 5: a machine running in a general group is read with that group (show machine's OperatingGroup was
        // empty), and a logical machine account of its host is listed with and without the group (none was).
        [Fact]
        public void AHostsMachineAndAccountAreListedUnderItsGroup()
        {
            M.ServerGroup general = CreateGeneralGroup();
            M.Machine machine = new M.Machine { Name = "com-" + name, Type = MachineType.Physical, Uuid = Guid.NewGuid() };
            M.ServerDefinition host = new M.ServerDefinition { HostName = "coh-" + name, OwnerGroupId = general.Identifier };
            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.Machine>().Create(machine);
                host.MachineId = machine.Identifier;
                host.RunningGroupId = general.Identifier;
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>().Create(host);
                tx.Commit();
            }
            M.MachineDetail detail = null;
            M.MachineAccount[] all = null, inGroup = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                detail = client.EnumerateMachineDetail().Single(d => d.Machine.Identifier == machine.Identifier);
                client.CreateMachineAccountDefinition(host.Identifier, new M.MachineAccount { Type = ConnectType.OOB, UserName = "u1", Password = "p1", Hostname = "10.254.3.1", HostnameType = HostnameType.IPv4 },
                    new[] { new M.Protocol { Enable = true, AccountProtocol = AccountProtocolType.IPMI } }, false);
                all = client.EnumerateMachineAccountRelatedHost();
                inGroup = client.EnumerateMachineAccountByGroup(general.Identifier);
            });

            ConnectorContractTests.DeleteGroupTree(general.ParentGroupId);
            Assert.Equal(general.Identifier, detail.ServerGroupId);
            Assert.Contains(all, a => a.ParentId == host.Identifier && a.UserName == "u1");
            Assert.Equal(host.Identifier, Assert.Single(inGroup).ParentId);
        }
    }
}
