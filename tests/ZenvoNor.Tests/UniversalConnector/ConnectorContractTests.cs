using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // 053's service contract as 001's clients meet it: the operations they call and the faults the connector's
    // wrappers hand on (Mono's WCF passes a client only the faults an operation declares).
    public class ConnectorContractTests
    {
        private static NetTcpBinding Binding()
        {
            return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
        }

        // Deletes a group and the groups below it through the CMDB's DAO, deepest first: groups a test leaves pile up in
        // the CMDB of a machine that runs the tests again, and every group listing reads (and the connector logs) them all.
        internal static void DeleteGroupTree(Guid rootId)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tx.GetDao<Dao.ServerGroup>();
                var all = dao.Enumerate().ToList();
                var tree = all.Where(g => g.Identifier == rootId).ToList();
                for (int i = 0; i < tree.Count; i++)
                {
                    tree.AddRange(all.Where(g => g.ParentGroupId == tree[i].Identifier));
                }
                for (int i = tree.Count - 1; i >= 0; i--)
                {
                    dao.Delete(tree[i]);
                }
                tx.Commit();
            }
        }

        // Deletes the named host profiles of these names as the connector's delete does (DeleteNamedCustomProfile): like
        // groups, profiles a test leaves pile up, and every profile listing reads them all.
        internal static void DeleteNamedProfiles(params string[] names)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tx.GetDao<Dao.CustomProfile>();
                dao.DeleteNamedCustomProfile(names.Select(dao.Find).Where(p => p != null).ToList());
                tx.Commit();
            }
        }

        // Hosts the connector on a free port of 127.0.0.1 on a thread of its own (Mono's opens leave an
        // ambient transaction on the opening thread) and runs the work with an administrator's client.
        internal static void WithAdmin(Action<global::UniversalConnectorServerClient> work)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";
            Exception failure = null;
            Thread worker = new Thread(() =>
            {
                // the reservation table the service holds in Host mode (039 ComponentManager); a running service may hold it
                global::ZenvoNor.Reservation table = null;
                try { table = new global::ZenvoNor.Reservation(global::ZenvoNor.MappedFileMode.Host); } catch (System.IO.IOException) { }
                try
                {
                    ServiceHost host = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(address));
                    host.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), Binding(), "");
                    host.Open();
                    try
                    {
                        var client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                        client.LogOn("admin", "admin", null);
                        work(client);
                        client.Abort();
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
                finally
                {
                    if (table != null) table.Dispose();
                }
            });
            worker.Start();
            worker.Join();
            if (failure != null)
            {
                throw new Exception("connector work failed", failure);
            }
        }

        // Each operation with its parameters' names in order, the elements its request carries: a parameter named
        // otherwise on the other side reaches the connector as null or default; and its reply's data contract.
        [Fact]
        public void TheServiceContractServesEveryOperationOfTheClientsContract()
        {
            var exporter = new System.Runtime.Serialization.XsdDataContractExporter();
            Func<OperationDescription, string> wire = o => o.Name + "(" + string.Join(", ", o.Messages[0].Body.Parts.Select(p => p.Name)) + ")"
                + (o.Messages.Count > 1 && o.Messages[1].Body.ReturnValue != null && o.Messages[1].Body.ReturnValue.Type != typeof(void) ? ": " + exporter.GetSchemaTypeName(o.Messages[1].Body.ReturnValue.Type) : "");
            var served = ContractDescription.GetContract(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer)).Operations.Select(wire);
            var called = ContractDescription.GetContract(typeof(global::IUniversalConnectorServer)).Operations.Select(wire);

            Assert.Empty(called.Except(served));
        }

        // Scale-in (ReleaseResource without machines): a group that doesn't exist is refused with an
        // ArgumentException, a category's scale-in job fails for want of a job manager (another kind).
        [Fact]
        public void ARefusalReachesTheClientAsArgumentFaultAndAnotherFailureAsExecuteFault()
        {
            ServerGroup category = new ServerGroup { Name = "fault-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ServerGroupType.Category };
            Exception refused = null, failed = null;
            try
            {
                WithAdmin(client =>
                {
                    client.CreateGroup(category);
                    category = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, category.Name);
                    refused = Record.Exception(() => client.ReleaseResource(Guid.NewGuid(), null, true, true, true, true));
                    failed = Record.Exception(() => client.ReleaseResource(category.Identifier, null, true, true, true, true));
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (ServerGroup group in tx.GetDao<Dao.ServerGroup>().Enumerate().Where(g => g.Name == category.Name).ToList())
                    {
                        tx.GetDao<Dao.ServerGroup>().Delete(group);
                    }
                    tx.Commit();
                }
            }

            Assert.Equal(global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, Assert.IsType<FaultException<ArgumentException>>(refused).Detail.Message);
            Assert.Equal(global::ZenvoNor.Core.Resource.NoModulePerformsJob, Assert.IsType<FaultException<global::ZenvoNor.UniversalConnector.ExecuteException>>(failed).Detail.Message);
        }
    }
}
