using System;
using System.Linq;
using System.Net;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // A host's IP addresses and a machine's accounts as the shell's 'add ipaddress' and 'machine-account create'
    // set them through the connector.
    public class HostSettingsTests : IDisposable
    {
        private readonly ServerGroup category = new ServerGroup { Name = "hs-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ServerGroupType.Category };
        private readonly ServerDefinition host = new ServerDefinition { HostName = "hs-h1" };
        private readonly Machine machine = new Machine { Name = "hs-m-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = MachineType.Unitary };

        public HostSettingsTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerGroup>().Create(category);
                host.OwnerGroupId = category.Identifier;
                tx.GetDao<Dao.ServerDefinition>().Create(host);
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (IpAddressDefinition ip in tx.GetDao<Dao.IpAddressDefinition>().Enumerate().Where(i => i.ServerDefinitionId == host.Identifier).ToList())
                {
                    tx.GetDao<Dao.IpAddressDefinition>().Delete(ip);
                }
                tx.GetDao<Dao.ServerDefinition>().Delete(host);
                tx.GetDao<Dao.ServerGroup>().Delete(category);
                tx.GetDao<Dao.Machine>().Delete(machine);
                tx.Commit();
            }
        }

        [Fact]
        public void AnAddedIpAddressIsReadBackWithItsMask()
        {
            IpAddressDefinition[] read = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                client.CreateIPAddressDefinition(host.Identifier, new IpAddressDefinition { NicNumber = 1, IpAddress = IPAddress.Parse("192.0.2.70"), NetMask = IPAddress.Parse("255.255.255.0") });
                read = client.EnumerateIPAddressDefinitionByServerDefinitionId(host.Identifier).ToArray();
            });

            IpAddressDefinition stored = Assert.Single(read);
            Assert.Equal(IPAddress.Parse("192.0.2.70"), stored.IpAddress);
            Assert.Equal(IPAddress.Parse("255.255.255.0"), stored.NetMask);
        }

        // The account check reads the machine the job works on; with the licence table empty no job manager
        // runs the job, which is the answer once the check has passed.
        [Fact]
        public void AMachineAccountPassesTheParameterCheckToItsJob()
        {
            Exception answer = null;
            ConnectorContractTests.WithAdmin(client =>
            {
                var account = new MachineAccount { Type = ConnectType.OOB, UserName = "sxuser", Password = "sxpass", Hostname = "127.0.0.1", HostnameType = HostnameType.IPv4 };
                answer = Record.Exception(() => client.CreateMachineAccount(machine.Identifier, account, TargetRange.DefaultRange, new Protocol[0], false, false));
            });

            Assert.Equal(global::ZenvoNor.Core.Resource.NoModulePerformsJob, Assert.IsType<System.ServiceModel.FaultException<global::ZenvoNor.UniversalConnector.ExecuteException>>(answer).Detail.Message);
        }
    }
}
