using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // Signing in to the console (061) as the connector keeps it (053): each ASP.NET session signs in on its
    // own connector client (WcfClientFactory keeps it in the session) through the managers of the console's
    // Config/spring.xml, reads its account (QueryUserAccountByName, a call any signed-in user may make), and
    // keeps its user while another session signs out. The pages of a signed-in session answer its requests.
    public class ConsoleSessionTests
    {
        [Fact]
        public void EachSessionKeepsItsSignedInUserWhenAnotherSignsOut()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";
            string spring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/WebConsole/Config/spring.xml");

            // Mono's ServiceHost and channel opens leave an ambient transaction on the thread that opens them:
            // the WCF work runs on a thread of its own. Under Mono a configuration read made while
            // HttpContext.Current is set switches the process to the web configuration, which fails outside a
            // web application: the client's first call (which reads WCF's diagnostics settings) and log4net's
            // first logger come first.
            string afterSignOut = null;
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
                        client.GetPvmProductVersion();
                        client.Close();
                        log4net.LogManager.GetLogger(typeof(ConsoleSessionTests));
                        HttpContext first = Session("s1", address);
                        first.Application["AppContext"] = new Spring.Context.Support.XmlApplicationContext(Path.GetFullPath(spring));
                        HttpContext second = Session("s2", address);
                        Assert.Equal(global::ZenvoNor.UserAccountType.Administrators, Users(first).LogOn("admin", "admin", "{}"));
                        Assert.Equal(global::ZenvoNor.UserAccountType.Administrators, Users(second).LogOn("admin", "admin", "{}"));
                        Users(first).LogOff();
                        afterSignOut = Users(second).QueryUserAccountByName("admin").Name;
                        ((global::UniversalConnectorServerClient)HttpContext.Current.Session["WcfClient"]).Close();
                    }
                    finally
                    {
                        HttpContext.Current = null;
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

            Assert.Null(failure);
            Assert.Equal("admin", afterSignOut);
        }

        // The Resource perspective builds its tree as BodyAction does (TALTANORUtility.GetDefaultTreeView): the
        // session's perspective manager of Config/spring.xml, the perspective's CENTER/WEST views, its tree node
        // provider and the tree nodes' resources, named after the view, with the connector's trees (signed in).
        [Fact]
        public void ResourcePerspectiveBuildsItsTreeThroughTheConsolesManagers()
        {
            TALTANORTree tree = null;
            SignedIn("Resource", session =>
            {
                DefaultTreeView treeView = TALTANORUtility.GetDefaultTreeView();
                treeView.Init();
                tree = (TALTANORTree)treeView[DefaultTreeView.TreeModel];
            });

            Assert.Equal(Resources.Messages.TreeNode_Resource_Root, tree.rootnode.text);
            var children = new System.Collections.Generic.List<string>();
            foreach (TALTANORTreeNode child in tree.rootnode.children)
            {
                // (the Device node stands only while the CMDB holds custom objects)
                if (child.text != Resources.Messages.TreeNode_Resource_Device)
                {
                    children.Add(child.text);
                }
            }
            Assert.Equal(new[] { Resources.Messages.TreeNode_Resource_Machine, Resources.Messages.TreeNode_Resource_Storage,
                Resources.Messages.TreeNode_Resource_NetworkDevice, Resources.Messages.TreeNode_Resource_Software,
                Resources.Messages.TreeNode_Resource_Profile }, children);
        }

        // 97/66: the software chosen for distribution is listed in the confirmation table the page answers (it was
        // always empty).
        [Fact]
        public void TheSoftwareChosenForDistributionIsListedForConfirmation()
        {
            var script = new global::ZenvoNor.Model.Scenario { Name = "cds-" + Guid.NewGuid().ToString("N").Substring(0, 6), Type = ScenarioType.DeploymentManager | ScenarioType.Script };
            global::ZenvoNor.DataAccess.Scenario.Create(script);
            // (a page made while a request is current reads the web configuration, which a test has not)
            var page = new Operating_Action_DistributeSoftwareAction();
            string answer = null;
            try
            {
                SignedIn("Operating", session => answer = Answer(session, page, "Operating/Action/DistributeSoftwareAction.aspx",
                    "action=saveselectedoption&selected=" + script.Identifier.ToString("N")));
            }
            finally
            {
                global::ZenvoNor.DataAccess.Scenario.Delete(script);
            }
            Assert.Contains("\"rowId\":\"" + script.Identifier.ToString("N") + "\"", answer);
        }

        // 97/68: adding with no load balancer group chosen keeps the group's load balancer groups (it removed them all).
        [Fact]
        public void AddingNoLoadBalancerGroupKeepsAGroupsLoadBalancerGroups()
        {
            string n = Guid.NewGuid().ToString("N").Substring(0, 6);
            var category = new global::ZenvoNor.Model.ServerGroup { Identifier = Guid.NewGuid(), Name = "clc-" + n, Type = ServerGroupType.Category };
            global::ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            var general = new global::ZenvoNor.Model.ServerGroup { Identifier = Guid.NewGuid(), Name = "g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux };
            global::ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);
            var device = new global::ZenvoNor.Model.NetworkDevice { Name = "cll-" + n, Type = NetworkDeviceType.LoadBalancer, ManagedStatus = ManagedStatus.Managed };
            var lbGroup = new global::ZenvoNor.Model.LoadBalancerGroup { Name = "clg-" + n, ManagedStatus = ManagedStatus.Managed, VirtualPort = "80",
                VirtualIpAddress = IPAddress.Parse("10.97.0.10"), Segment = IPAddress.Parse("10.97.0.0"), NetMask = IPAddress.Parse("255.255.255.0") };
            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>().Create(device);
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>().Create(lbGroup);
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>().Connect(device, new[] { lbGroup });
                tx.Commit();
            }
            var pages = new[] { new Operating_Action_GroupPropertyTabForm_LoadBalancerSettingAction(), new Operating_Action_GroupPropertyTabForm_LoadBalancerSettingAction() };
            string answer = null;
            try
            {
                SignedIn("Operating", session =>
                {
                    string path = "Operating/Action/GroupPropertyTabForm/LoadBalancerSettingAction.aspx";
                    string query = "action=addloadbalancergrouptogroup&id=" + general.Identifier.ToString("N") + "&rowsid=";
                    Answer(session, pages[0], path, query + lbGroup.Identifier.ToString("N"));
                    answer = Answer(session, pages[1], path, query);
                });
            }
            finally
            {
                using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>().Delete(lbGroup);
                    tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>().Delete(device);
                    tx.Commit();
                }
                global::ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree(category.Identifier);
            }
            Assert.Contains("\"text\":\"" + lbGroup.Name + "\"", answer);
        }

        // 99/86: updating the resource information of a VM server that no manager holds is refused as not found (it
        // failed with a null reference).
        [Fact]
        public void UpdatingTheResourceInfoOfAVmServerNoManagerHoldsIsRefusedAsNotFound()
        {
            var vms = new global::ZenvoNor.Model.Machine { Name = "cvs-" + Guid.NewGuid().ToString("N").Substring(0, 6), Type = MachineType.VMware | MachineType.VirtualMachineServer, ManagedStatus = ManagedStatus.Managed, Uuid = Guid.NewGuid() };
            using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.Machine>().Create(vms);
                tx.Commit();
            }
            var page = new Virtual_Action_VMServerDetailAction();
            Exception refused = null;
            try
            {
                SignedIn("Virtual", session => refused = Record.Exception(() => Answer(session, page, "Virtual/Action/VMServerDetailAction.aspx",
                    "action=updateResourceInfo&id=" + vms.Identifier.ToString("N"))));
            }
            finally
            {
                using (var tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<global::ZenvoNor.ConfigurationManagement.Dao.Machine>().Delete(vms);
                    tx.Commit();
                }
            }
            Assert.IsType<global::WebConsole.Web.Util.TALTANORWebException>(refused.InnerException);
        }

        // A session signed in as admin (the connector hosted by the test, the managers of Config/spring.xml), in the
        // perspective of that name, hands to work, on the thread that hosts the connector.
        private static void SignedIn(string perspective, Action<HttpContext> work)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";
            string spring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/WebConsole/Config/spring.xml");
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
                        client.GetPvmProductVersion();
                        client.Close();
                        log4net.LogManager.GetLogger(typeof(ConsoleSessionTests));
                        // the console's customization file, as its Web.config names it (the answers' serializer reads it)
                        var settings = System.Configuration.ConfigurationManager.AppSettings;
                        typeof(System.Collections.Specialized.NameObjectCollectionBase).GetField("_readOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(settings, false);
                        settings["CustomizationConfig"] = "/../../../../build/WebConsole/Config/Customization.xml";
                        JsonSerializer.GetInstance();
                        // the site's root, which the pages' error codes are named from
                        AppDomain.CurrentDomain.SetData(".appVPath", "/");
                        HttpContext session = Session("s" + port, address);
                        var appContext = new Spring.Context.Support.XmlApplicationContext(Path.GetFullPath(spring));
                        session.Application["AppContext"] = appContext;
                        Assert.Equal(global::ZenvoNor.UserAccountType.Administrators, Users(session).LogOn("admin", "admin", "{}"));
                        ((IPerspectiveManager)appContext.GetObject("PerspectiveManager")).ChangePerspective(perspective);
                        work(session);
                        Users(session).LogOff();
                        ((global::UniversalConnectorServerClient)session.Session["WcfClient"]).Close();
                    }
                    finally
                    {
                        HttpContext.Current = null;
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
            Assert.Null(failure);
        }

        // What the page at the path of the site answers to a request of the session with the query (the page's Page_Load,
        // as its request runs it).
        private static string Answer(HttpContext session, System.Web.UI.Page page, string path, string query)
        {
            StringWriter answer = new StringWriter();
            HttpContext request = new HttpContext(new HttpRequest("", "http://127.0.0.1/" + path, query), new HttpResponse(answer));
            SessionStateUtility.AddHttpSessionStateToContext(request, SessionStateUtility.GetHttpSessionStateFromContext(session));
            const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(System.Web.UI.Page).GetField("_context", own).SetValue(page, request);
            typeof(System.Web.UI.Page).GetField("_request", own).SetValue(page, request.Request);
            typeof(System.Web.UI.Page).GetField("_response", own).SetValue(page, request.Response);
            HttpContext.Current = request;
            try
            {
                page.GetType().GetMethod("Page_Load", own).Invoke(page, new object[] { page, EventArgs.Empty });
                request.Response.Flush();
            }
            finally
            {
                HttpContext.Current = session;
            }
            return answer.ToString();
        }

        // A console request of the session id: its session holds the client WcfClientFactory would make
        // (the console's Web.config names the endpoint; here it points at the test's host).
        private static HttpContext Session(string id, string address)
        {
            // the global resources' provider that Web.config names (Mono reads it from the site's configuration, which a test has not)
            typeof(HttpContext).GetField("provider_factory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, new global::WebConsole.GlobalResourceProviderFactory());
            HttpContext context = new HttpContext(new HttpRequest("", "http://127.0.0.1/Default.aspx", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(id, new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["WcfClient"] = new global::UniversalConnectorServerClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
            return context;
        }

        // The user manager a page of that session gets (TALTANORUtility.GetManagerByType).
        private static IUserManager Users(HttpContext context)
        {
            HttpContext.Current = context;
            return TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        }
    }
}
