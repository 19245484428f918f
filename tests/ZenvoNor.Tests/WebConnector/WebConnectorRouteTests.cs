using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using S = ZenvoNor.Tests.WebConnector.WebConnectorServerTests;

namespace ZenvoNor.Tests.WebConnector
{
    // Signed REST calls through the web connector as the service starts it (PvmService's App.config, moved to
    // free ports), whose operations log on to a connector hosted here: routes with a {*name} wildcard, replies
    // declared as object, PUTs with a query and a body, and the restriction group PUT.
    public class WebConnectorRouteTests : IClassFixture<WebConnectorRouteTests.HostFixture>
    {
        public class HostFixture : IDisposable
        {
            readonly string configFile = Path.GetTempFileName();
            readonly Guid roleId;
            readonly S.Host host;
            readonly ManualResetEvent stop = new ManualResetEvent(false);
            readonly Thread worker;
            public readonly string BaseAddress;
            public readonly ServerGroup Category = new ServerGroup { Name = "wc-cat", Type = ServerGroupType.Category };
            public readonly ServerGroup Group = new ServerGroup { Name = "wc-grp", Type = ServerGroupType.General };
            public readonly ServerGroup Model = new ServerGroup { Name = "wc-vm", Type = ServerGroupType.VM };

            public HostFixture()
            {
                int port = S.FreePort();
                string connector = "net.tcp://127.0.0.1:" + S.FreePort() + "/UniversalConnectorServer";
                string appConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/PvmService/App.config");
                File.WriteAllText(configFile, File.ReadAllText(appConfig)
                    .Replace("http://127.0.0.1:8085/Api", "http://127.0.0.1:" + port + "/Api")
                    .Replace("net.tcp://127.0.0.1:26102/UniversalConnectorServer", connector));
                BaseAddress = "http://127.0.0.1:" + port;
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.ServerGroup>().Create(Category);
                    Group.ParentGroupId = Category.Identifier;
                    tx.GetDao<Dao.ServerGroup>().Create(Group);
                    Model.ParentGroupId = Group.Identifier;
                    tx.GetDao<Dao.ServerGroup>().Create(Model);
                    tx.Commit();
                }
                roleId = S.CreateApiAccount("route-api", "route-key-id", "route-secret");
                // The domain stays loaded (WebConnectorServerTests says why).
                var domain = AppDomain.CreateDomain("WebConnectorRoutes", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
                host = (S.Host)domain.CreateInstanceAndUnwrap(typeof(S.Host).Assembly.FullName, typeof(S.Host).FullName);
                Assert.True(host.Start());
                // The connector, opened and closed on a thread of its own (Mono's opens leave an ambient transaction).
                var opened = new ManualResetEvent(false);
                worker = new Thread(() =>
                {
                    var uc = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(connector));
                    uc.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue }, "");
                    uc.Open();
                    opened.Set();
                    stop.WaitOne();
                    uc.Close();
                });
                worker.Start();
                opened.WaitOne();
            }

            // Status and body of a signed call; a body goes as JSON.
            public Tuple<HttpStatusCode, string> Call(string method, string pathAndQuery, string body = null)
            {
                var req = (HttpWebRequest)WebRequest.Create(BaseAddress + pathAndQuery);
                req.Method = method;
                req.Headers["X-Taltanor-Api-Version"] = "20160708";
                req.Headers[HttpRequestHeader.Authorization] = "SharedKeyLite route-key-id:" + S.Sign("route-secret", method, pathAndQuery);
                if (body != null)
                {
                    req.ContentType = "application/json";
                    using (var writer = new StreamWriter(req.GetRequestStream()))
                    {
                        writer.Write(body);
                    }
                }
                HttpWebResponse r;
                try { r = (HttpWebResponse)req.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { r = (HttpWebResponse)ex.Response; }
                using (r)
                using (var reader = new StreamReader(r.GetResponseStream()))
                {
                    return Tuple.Create(r.StatusCode, reader.ReadToEnd());
                }
            }

            public void Dispose()
            {
                host.Stop();
                stop.Set();
                worker.Join();
                S.RemoveApiAccount("route-api", roleId);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (RestrictionGroup rg in tx.GetDao<Dao.RestrictionGroup>().Enumerate(Group))
                    {
                        tx.GetDao<Dao.RestrictionGroup>().Delete(rg);
                    }
                    tx.GetDao<Dao.ServerGroup>().Delete(Model);
                    tx.GetDao<Dao.ServerGroup>().Delete(Group);
                    tx.GetDao<Dao.ServerGroup>().Delete(Category);
                    tx.Commit();
                }
                File.Delete(configFile);
            }
        }

        readonly HostFixture fixture;

        public WebConnectorRouteTests(HostFixture fixture)
        {
            this.fixture = fixture;
        }

        // groups/{*group} hands the operation the group's path below "groups/" (Mono bound "groups/wc-cat/wc-grp").
        [Fact]
        public void GroupIsAnsweredByItsPath()
        {
            var r = fixture.Call("GET", "/Api/groups/wc-cat/wc-grp");
            Assert.True(r.Item1 == HttpStatusCode.OK, r.Item2);
            Assert.Contains("\"Type\":\"Group\"", r.Item2);
            // its machine type by the name the PUT reads (it gave another version's VmGroup, which the PUT refused)
            Assert.Contains("\"MachineType\":\"VM\"", r.Item2);
        }

        // A reply declared as object is serialized with the list types the operation lists (it was an empty 200).
        [Fact]
        public void ListDeclaredAsObjectIsAnsweredWithItsKnownType()
        {
            var r = fixture.Call("GET", "/Api/resourcepools");
            Assert.Equal(HttpStatusCode.OK, r.Item1);
            Assert.Contains("\"ResourcePools\":[", r.Item2);
        }

        // A PUT with a query part and a body runs its operation whether the query value is given or not; left
        // out, Mono read it from the body, and the operation's later calls never ran.
        [Fact]
        public void PutWithAQueryAndABodyReachesItsOperation()
        {
            var without = fixture.Call("PUT", "/Api/storagepools/da1/sp1", "{}");
            var with = fixture.Call("PUT", "/Api/storagepools/da1/sp1?serialNumber=x", "{}");
            Assert.True(without.Item1 == HttpStatusCode.NotFound, without.Item2);
            Assert.True(with.Item1 == HttpStatusCode.NotFound, with.Item2);
            Assert.Contains("DiskArray not found: diskArray=da1, serialNumber=x", with.Item2);
        }

        // The restriction group PUT finds the group of its name in any group (a null group path: it answered a
        // NullReferenceException) and refuses renaming it to a name taken.
        [Fact]
        public void RestrictionGroupPutFindsItsNameInAnyGroup()
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (string name in new[] { "wc-rg-a", "wc-rg-b" })
                {
                    tx.GetDao<Dao.RestrictionGroup>().Create(new RestrictionGroup { Name = name, ParentGroupId = fixture.Group.Identifier, Type = RestrictionGroupType.VM });
                }
                tx.Commit();
            }
            var r = fixture.Call("PUT", "/Api/restrictiongroups/wc-rg-a", "{\"Name\":\"wc-rg-b\",\"Group\":\"wc-cat/wc-grp\",\"Hosts\":[]}");
            Assert.True(r.Item1 == HttpStatusCode.Conflict, r.Item2);
            Assert.Contains("RestrictionGroup already exists: name=wc-rg-b", r.Item2);
        }

        // A new restriction group of a general group with a VM model is created (030 refused every parent: its
        // model types were another version's), then updated, and listed under its group.
        [Fact]
        public void RestrictionGroupPutCreatesItUnderAGroupWithAVmModel()
        {
            const string body = "{\"Name\":\"wc-rg-new\",\"Group\":\"wc-cat/wc-grp\",\"Hosts\":[]}";
            var created = fixture.Call("PUT", "/Api/restrictiongroups/wc-rg-new", body);
            Assert.True(created.Item1 == HttpStatusCode.Created, created.Item2);
            Assert.Equal(HttpStatusCode.OK, fixture.Call("PUT", "/Api/restrictiongroups/wc-rg-new", body).Item1);
            Assert.Contains("\"Name\":\"wc-rg-new\",\"Type\":\"VM\"", fixture.Call("GET", "/Api/restrictiongroups?group=wc-cat/wc-grp").Item2);
        }

        // A host looked up by an unknown UUID answers the route's 404 (the condition sent was no data contract:
        // 500, and under Mono every later call of the account hung), and the account's next calls answer.
        [Fact]
        public void HostByUnknownUuidAnswersNotFoundAndLaterCallsAnswer()
        {
            var r = fixture.Call("GET", "/Api/hosts/00000000-0000-0000-0000-0000000000aa");
            Assert.True(r.Item1 == HttpStatusCode.NotFound, r.Item2);
            Assert.Contains("Host not found", r.Item2);
            Assert.Equal(HttpStatusCode.OK, fixture.Call("GET", "/Api/resourcepools").Item1);
            Assert.Equal(HttpStatusCode.OK, fixture.Call("GET", "/Api/groups/wc-cat/wc-grp").Item1);
        }

        // A VM server registered without machine settings (as the VM builders leave it) is listed and answered as a host
        // system (a NullReferenceException reading its vendor: 500).
        [Fact]
        public void AVmServerWithoutSettingsIsAHostSystem()
        {
            using (var vc = new global::ZenvoNor.Tests.UniversalConnector.VirtualResourceTests.VCenter())
            {
                var list = fixture.Call("GET", "/Api/hostsystems");
                Assert.True(list.Item1 == HttpStatusCode.OK, list.Item2);
                Assert.Contains(vc.Vms.Uuid.ToString(), list.Item2);
                var one = fixture.Call("GET", "/Api/hostsystems/" + vc.Category.Name + "/g/" + vc.Vms.Name);
                Assert.True(one.Item1 == HttpStatusCode.OK, one.Item2);
            }
        }

        // 82.2: so is a VM server in the vCenter's datacenter that runs on no host (a null host reached the profile reads: 500).
        [Fact]
        public void AVmServerOnNoHostIsAHostSystem()
        {
            using (var vc = new global::ZenvoNor.Tests.UniversalConnector.VirtualResourceTests.VCenter())
            {
                var free = new Machine { Name = "free-" + vc.Vms.Name, Type = MachineType.VMServer, PowerStatus = PowerStatus.On, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
                var esx = new Manager { Type = ManagerType.Esx, HostName = free.Name };
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Create(free);
                    esx.InstalledMachineId = free.Identifier;
                    tx.GetDao<Dao.Machine>().Connect(vc.Datacenter, new[] { free });
                    tx.GetDao<Dao.Manager>().Create(esx);
                    tx.Commit();
                }
                try
                {
                    var list = fixture.Call("GET", "/Api/hostsystems");
                    Assert.True(list.Item1 == HttpStatusCode.OK, list.Item2);
                    Assert.Contains(free.Uuid.ToString(), list.Item2);
                }
                finally
                {
                    using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        tx.GetDao<Dao.Manager>().Delete(esx);
                        tx.GetDao<Dao.Machine>().Delete(free);
                        tx.Commit();
                    }
                }
            }
        }

        // A disk volume's and a storage pool's tags given in a PUT are stored (the request held no member) and read back.
        [Fact]
        public void VolumeAndPoolTagsPutAreReadBack()
        {
            using (var storage = new global::ZenvoNor.Tests.UniversalConnector.StorageSettingTests.Storage())
            {
                string array = storage.Array.Name;
                Assert.Equal(HttpStatusCode.OK, fixture.Call("PUT", "/Api/diskvolumes/" + array + "/" + storage.Volumes[0].Name, "{\"Tags\":[\"t1\"]}").Item1);
                Assert.Equal(HttpStatusCode.OK, fixture.Call("PUT", "/Api/storagepools/" + array + "/" + storage.Pool.Name, "{\"Tags\":[\"t2\"]}").Item1);
                Assert.Contains("\"Name\":\"" + storage.Volumes[0].Name + "\"", fixture.Call("GET", "/Api/diskvolumes/" + array).Item2);
                Assert.Contains("\"Tags\":[\"t1\"]", fixture.Call("GET", "/Api/diskvolumes/" + array).Item2);
                Assert.Contains("\"Tags\":[\"t2\"]", fixture.Call("GET", "/Api/storagepools/" + array).Item2);
            }
        }

        // The deploy history without a software given lists every record (it filtered by a software of no name: none).
        [Fact]
        public void TheDeployHistoryWithoutASoftwareListsEveryRecord()
        {
            string name = "wc-dh-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var machine = new Machine { Name = name, Uuid = Guid.NewGuid() };
            var software = new Scenario { Name = name };
            global::ZenvoNor.DataAccess.Scenario.Create(software);
            var image = new ScenarioImage { Name = name, ScenarioId = software.Identifier };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.GetDao<Dao.ScenarioImage>().Create(image);
                tx.Commit();
            }
            Assert.True(global::ZenvoNor.DataAccess.DeploymentUtl.RegSingleDeploymentedImageToMachine(machine, image));
            var r = fixture.Call("GET", "/Api/deployhistory");
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (var history in tx.GetDao<Dao.DeployHistory>().EnumerateAll(machine).ToList())
                {
                    tx.GetDao<Dao.DeployHistory>().Delete(history);
                }
                tx.GetDao<Dao.ScenarioImage>().Delete(tx.GetDao<Dao.ScenarioImage>().Read(image.Identifier));
                tx.GetDao<Dao.Machine>().Delete(tx.GetDao<Dao.Machine>().Read(machine.Identifier));
                tx.Commit();
            }
            global::ZenvoNor.DataAccess.Scenario.Delete(software);
            Assert.True(r.Item1 == HttpStatusCode.OK, r.Item2);
            Assert.Contains(name, r.Item2);
        }

        // resourcepools?group= reaches its own operation (Mono matched the path alone and listed every pool).
        [Fact]
        public void ResourcePoolsOfAGroupAreListedByItsOperation()
        {
            var unknown = fixture.Call("GET", "/Api/resourcepools?group=nosuch/x");
            Assert.True(unknown.Item1 == HttpStatusCode.NotFound, unknown.Item2);
            Assert.Contains("Group not found: group=nosuch", unknown.Item2);
            Assert.Contains("\"ResourcePools\":[]", fixture.Call("GET", "/Api/resourcepools?group=wc-cat/wc-grp").Item2);
        }
    }
}
