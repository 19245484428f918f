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
    // ErrorHandlerElement putting ErrorHandler on it), here on a tiny test service: one route answers, the
    // other fails with a WebOperationException as the operations do.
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

        // The system.serviceModel entries PvmService's App.config carries for the WebConnector; only the
        // service and contract names point at the probe here. Mono wants the service's behaviorConfiguration
        // named even when it is empty.
        const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <system.serviceModel>
    <extensions>
      <behaviorExtensions>
        <add name=""webConnectorErrorHandler"" type=""ZenvoNor.WebConnector.Base.ErrorHandlerElement, ZenvoNor"" />
      </behaviorExtensions>
    </extensions>
    <bindings>
      <webHttpBinding>
        <binding name=""WebConnectorBinding"" maxReceivedMessageSize=""2147483647"">
          <readerQuotas maxStringContentLength=""2147483647"" maxArrayLength=""2147483647"" />
        </binding>
      </webHttpBinding>
    </bindings>
    <behaviors>
      <serviceBehaviors>
        <behavior name=""WebConnectorServerBehavior"" />
      </serviceBehaviors>
      <endpointBehaviors>
        <behavior name=""WebConnectorEndpointBehavior"">
          <webConnectorErrorHandler />
        </behavior>
      </endpointBehaviors>
    </behaviors>
    <services>
      <service name=""ZenvoNor.Tests.WebConnector.ErrorHandlerTests+Probe"" behaviorConfiguration=""WebConnectorServerBehavior"">
        <host>
          <baseAddresses>
            <add baseAddress=""http://127.0.0.1:{0}/Api"" />
          </baseAddresses>
        </host>
        <endpoint address="""" binding=""webHttpBinding"" bindingConfiguration=""WebConnectorBinding"" behaviorConfiguration=""WebConnectorEndpointBehavior"" contract=""ZenvoNor.Tests.WebConnector.ErrorHandlerTests+IProbe"" />
      </service>
    </services>
  </system.serviceModel>
</configuration>";

        // Opens the host as WebConnectorHost does (new ServiceHost(type), all else from the configuration),
        // inside a domain whose configuration file is the one above.
        public class ConfiguredHost : MarshalByRefObject
        {
            ServiceHost host;

            public void Open()
            {
                host = new ServiceHost(typeof(Probe));
                // WebGet on each operation, as IWebConnectorServer's attributes put it there (System.ServiceModel.Web is not referenced by the tests).
                var webGet = Type.GetType("System.ServiceModel.Web.WebGetAttribute, System.ServiceModel.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
                foreach (var endpoint in host.Description.Endpoints)
                    foreach (var operation in endpoint.Contract.Operations)
                        operation.Behaviors.Add((IOperationBehavior)Activator.CreateInstance(webGet));
                host.Open();
            }

            public void Close()
            {
                host.Abort();
            }
        }

        [Fact]
        public void RouteAnswersAndWebOperationExceptionComesBackAsItsStatusInJson()
        {
            int port = FreePort();
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, string.Format(Config, port));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            var domain = AppDomain.CreateDomain("WebConnectorConfig", null, setup);
            try
            {
                var host = (ConfiguredHost)domain.CreateInstanceAndUnwrap(typeof(ConfiguredHost).Assembly.FullName, typeof(ConfiguredHost).FullName);
                host.Open();
                try
                {
                    string baseAddress = "http://127.0.0.1:" + port + "/Api";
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
                    host.Close();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }
    }
}
