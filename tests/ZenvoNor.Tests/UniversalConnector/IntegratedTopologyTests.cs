using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // A group's topology and popup as the console asks for them (IntegratedTopologyNodeType.OperationGroup),
    // while 053's GetIntegratedTopology switches on another version's GROUP and GetPopupTopology on ServerGroup;
    // a general group answers its category's node (the tree's CategoryGroup/OperationGroup nodes are groups, which start
    // its walk, of the kinds the console places).
    public class IntegratedTopologyTests
    {
        [Fact]
        public void GroupTopologyAndPopupAnswerTheConsolesNodeType()
        {
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var group = new global::ZenvoNor.Model.ServerGroup { Name = "topology-test", Type = ServerGroupType.Category };
            var general = new global::ZenvoNor.Model.ServerGroup { Name = "topology-grp", Type = ServerGroupType.General };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerGroup>().Create(group);
                general.ParentGroupId = group.Identifier;
                tx.GetDao<Dao.ServerGroup>().Create(general);
                tx.Commit();
            }

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";

            // WCF on a thread of its own (Mono leaves an ambient transaction on the thread that opens it).
            string popupName = null;
            int nodes = 0;
            Exception failure = null;
            Thread worker = new Thread(() =>
            {
                try
                {
                    ServiceHost host = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(address));
                    host.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), new NetTcpBinding(SecurityMode.None), "");
                    host.Open();
                    try
                    {
                        var client = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
                        client.LogOn("admin", "admin", null);
                        Assert.NotNull(client.GetIntegratedTopology(group.Identifier, IntegratedTopologyNodeType.OperationGroup));
                        popupName = client.GetPopupTopology(group.Identifier, IntegratedTopologyNodeType.OperationGroup).Name;
                        nodes = client.GetIntegratedTopology(general.Identifier, IntegratedTopologyNodeType.OperationGroup).TopologyNodes.FindAll(n => n.TopologyNodeType == IntegratedTopologyNodeType.Category).Count;
                        client.LogOff();
                        client.Close();
                    }
                    finally
                    {
                        host.Close();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            worker.Start();
            worker.Join();
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ServerGroup>().Delete(general);
                tx.GetDao<Dao.ServerGroup>().Delete(group);
                tx.Commit();
            }

            Assert.Null(failure);
            Assert.Equal("topology-test", popupName);
            Assert.True(nodes > 0);
        }
    }
}
