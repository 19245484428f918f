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
    // keeps its user while another session signs out.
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
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";
            string spring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/WebConsole/Config/spring.xml");

            TALTANORTree tree = null;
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
                        HttpContext session = Session("s3", address);
                        var appContext = new Spring.Context.Support.XmlApplicationContext(Path.GetFullPath(spring));
                        session.Application["AppContext"] = appContext;
                        Assert.Equal(global::ZenvoNor.UserAccountType.Administrators, Users(session).LogOn("admin", "admin", "{}"));
                        ((IPerspectiveManager)appContext.GetObject("PerspectiveManager")).ChangePerspective("Resource");
                        DefaultTreeView treeView = TALTANORUtility.GetDefaultTreeView();
                        treeView.Init();
                        tree = (TALTANORTree)treeView[DefaultTreeView.TreeModel];
                        Users(session).LogOff();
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
