using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Xunit;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.Tests.WebConnector
{
    // The endpoint the WebConnector's configuration builds (webHttpBinding under http://127.0.0.1:<port>/Api,
    // ErrorHandler as its endpoint behaviour), here on a tiny test service: one route answers, the other
    // fails with a WebOperationException as the operations do.
    public class ErrorHandlerTests
    {
        [ServiceContract]
        public interface IProbe
        {
            [OperationContract] string Answer();
            [OperationContract] string Missing();
        }

        public class NotFound : WebOperationException
        {
            public NotFound(string message) : base(HttpStatusCode.NotFound, message) { }
        }

        public class Probe : IProbe
        {
            public string Answer() { return "ok"; }
            public string Missing() { throw new NotFound("Host not found: name=none"); }
        }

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

        [Fact]
        public void RouteAnswersAndWebOperationExceptionComesBackAsItsStatusInJson()
        {
            string baseAddress = "http://127.0.0.1:" + FreePort() + "/Api";
            var host = new ServiceHost(typeof(Probe), new Uri(baseAddress));
            // WebHttpBinding and WebHttpBehavior live in System.ServiceModel.Web, which the tests do not reference.
            var binding = (Binding)Activator.CreateInstance(Type.GetType("System.ServiceModel.WebHttpBinding, System.ServiceModel.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true));
            var endpoint = host.AddServiceEndpoint(typeof(IProbe), binding, "");
            // WebGet on each operation, as IWebConnectorServer's attributes put it there.
            var webGet = Type.GetType("System.ServiceModel.Web.WebGetAttribute, System.ServiceModel.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
            foreach (var operation in endpoint.Contract.Operations)
                operation.Behaviors.Add((IOperationBehavior)Activator.CreateInstance(webGet));
            endpoint.Behaviors.Add((IEndpointBehavior)Activator.CreateInstance(typeof(ErrorHandler)));
            host.Open();
            try
            {
                using (var ok = Get(baseAddress + "/Answer"))
                {
                    Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
                }
                using (var missing = Get(baseAddress + "/Missing"))
                using (var reader = new StreamReader(missing.GetResponseStream()))
                {
                    Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
                    Assert.StartsWith("application/json", missing.ContentType);
                    Assert.Contains("Host not found: name=none", reader.ReadToEnd());
                }
            }
            finally
            {
                host.Abort();
            }
        }
    }
}
