using System;
using System.Linq;
using System.Net;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // Cmdb.Default as the service starts it (registry settings written by test.sh, the SQL Server
    // stand-in behind them), then a router with its routes written through the DAOs in one
    // transaction and read back, routes attached, in another.
    public class CmdbRoundTripTests
    {
        [Fact]
        public void ARouterWrittenInOneTransactionIsReadBackWithItsRoutesInAnother()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();

            M.RouterDefinition router = new M.RouterDefinition();
            router.Identifier = Guid.NewGuid();
            router.Name = "rt-" + router.Identifier.ToString("N").Substring(0, 8);
            router.DefaultGateway = IPAddress.Parse("192.168.10.1");
            router.InterfaceList = new M.NetworkProfile[0];
            router.RoutingList = new[] { Route("10.1.0.0", 10), Route("10.2.0.0", 20) };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.RouterDefinition>().Create(router);
                tx.Commit();
            }

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.RouterDefinition read = tx.GetDao<Dao.RouterDefinition>().Read(router.Identifier);
                Assert.Equal(router.Name, read.Name);
                Assert.Equal(IPAddress.Parse("192.168.10.1"), read.DefaultGateway);
                Assert.Equal(new[] { "10.1.0.0/10", "10.2.0.0/20" },
                    read.RoutingList.Select(r => r.DestinationAddress + "/" + r.Metric).OrderBy(s => s).ToArray());
                Assert.All(read.RoutingList, r => Assert.Equal(router.Identifier, r.ParentId));
                tx.GetDao<Dao.RouterDefinition>().Delete(read);
                tx.Commit();
            }
        }

        // A network's VLAN definition keeps its primary VLAN number, which 007's reader reads back (the
        // adapter left it out, so every read of a network with a port group failed).
        [Fact]
        public void AVlanDefinitionIsReadBackWithItsPrimaryId()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.Network network = new M.Network { Identifier = Guid.NewGuid() };
            M.VlanDefinition vlan = new M.VlanDefinition { NetworkId = network.Identifier, Name = "vd", PrimaryId = 101, SecondaryId = 7 };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.VlanDefinition>().Create(vlan);
                tx.Commit();
            }

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.VlanDefinition read = tx.GetDao<Dao.VlanDefinition>().Enumerate(network).Single();
                Assert.Equal(new[] { 101, 7 }, new[] { read.PrimaryId, read.SecondaryId });
                tx.GetDao<Dao.VlanDefinition>().Delete(read);
                tx.Commit();
            }
        }

        private static M.RoutingDefinition Route(string destination, int metric)
        {
            M.RoutingDefinition route = new M.RoutingDefinition();
            route.DestinationAddress = IPAddress.Parse(destination);
            route.Netmask = IPAddress.Parse("255.255.0.0");
            route.NextHopAddress = IPAddress.Parse("192.168.10.254");
            route.Metric = metric;
            return route;
        }
    }
}
