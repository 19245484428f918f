using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;
using ZenvoNor.WebConnector;

namespace ZenvoNor.Tests.WebConnector
{
    // The web connector as the service starts it: WebConnectorHost.Start opens WebConnectorServer with the
    // endpoint PvmService's App.config gives it (moved to a free port on 127.0.0.1), and a REST call goes
    // through the server's operation (WebOperationFactory, the operation's Invoke and its request check).
    public class WebConnectorServerTests
    {
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static HttpWebResponse Get(string url)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            try { return (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        public class Host : MarshalByRefObject
        {
            public bool Start() { return WebConnectorHost.Start(); }
            public void Stop() { WebConnectorHost.Stop(); }
        }

        [Fact]
        public void GroupListingIsRefusedUnsignedAndAnUnknownRouteRunsNoOperation()
        {
            int port = FreePort();
            string appConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/PvmService/App.config");
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, File.ReadAllText(appConfig).Replace("http://127.0.0.1:8085/Api", "http://127.0.0.1:" + port + "/Api"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            var domain = AppDomain.CreateDomain("WebConnector", null, setup);
            try
            {
                var host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
                Assert.True(host.Start());
                try
                {
                    string baseAddress = "http://127.0.0.1:" + port + "/Api";
                    // No request can be signed (the signed string is not in the tree): the listing answers 401.
                    using (var groups = Get(baseAddress + "/groups"))
                    using (var reader = new StreamReader(groups.GetResponseStream()))
                    {
                        Assert.Equal(HttpStatusCode.Unauthorized, groups.StatusCode);
                        Assert.StartsWith("application/json", groups.ContentType);
                        Assert.Contains("The request signature cannot be verified.", reader.ReadToEnd());
                    }
                    // No route matches: no operation runs (Mono's web dispatcher answers 405 there).
                    using (var wrong = Get(baseAddress + "/nosuchresource/x"))
                    {
                        Assert.Equal(HttpStatusCode.MethodNotAllowed, wrong.StatusCode);
                    }
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                // The domain stays loaded: Mono's HTTP listener loop is still waiting in it after the
                // host closes, and unloading the domain under it aborts the process.
                File.Delete(configFile);
            }
        }
    }
}
