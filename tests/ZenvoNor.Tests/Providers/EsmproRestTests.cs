using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.Model;
using ZenvoNor.Provider.ESMPRO;

namespace ZenvoNor.Tests.Providers
{
    // The ESMPRO provider (026) reads a server's hardware from the ESMPRO/ServerManager web API on
    // this machine: it logs on, finds the machine among the components by UUID, then takes the
    // processors, the memory and the NICs (a job whose result is fetched when completed).
    public class EsmproRestTests : IDisposable
    {
        private const string Key = @"SOFTWARE\CALTETIX\PVM\InformationCollect\ESMPRO";
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        private readonly Dictionary<string, int> failures = new Dictionary<string, int>();
        private readonly Guid uuid = Guid.NewGuid();

        public EsmproRestTests()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
            {
                key.SetValue("Protocol", "http");
                key.SetValue("Port", port);
                key.SetValue("RetryWait", 10);
                key.SetValue("CollectRetryWait", 10);
            }
            this.listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            this.listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Close();
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try { context = this.listener.GetContext(); }
                catch (Exception) { return; }
                string path = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
                string body;
                int failure;
                if (this.failures.TryGetValue(path, out failure))
                {
                    context.Response.StatusCode = failure;
                    body = "";
                }
                else if (!this.answers.TryGetValue(path, out body))
                {
                    context.Response.StatusCode = 404;
                    body = "";
                }
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private void Answer(string path, string json)
        {
            this.answers[path] = json;
        }

        private Machine Server()
        {
            return new Machine { Name = "server1", Uuid = this.uuid, PowerStatus = PowerStatus.On, OperatingSystemStatus = OperatingSystemStatus.On };
        }

        [Fact]
        public void ProcessorsMemoryAndPhysicalNicsOfTheMachineAreCollected()
        {
            Answer("POST /esmpro/api/login-session", "{\"sessionId\":\"s1\"}");
            Answer("GET /esmpro/api/sm", "{\"smName\":\"sm\",\"smVersion\":\"6.0\"}");
            Answer("GET /esmpro/api/components", "{\"components\":[{\"guid\":\"" + this.uuid + "\"}]}");
            Answer("GET /esmpro/api/components/server/hw/" + this.uuid,
                "{\"productName\":\"Express\",\"memoryTotalCapacity\":\"16777216\",\"physicalCPU\":[" +
                "{\"name\":\"Xeon\",\"version\":\"E5\",\"internalSpeed\":\"2.40 GHz\",\"operationalStatus\":2}," +
                "{\"name\":\"Xeon\",\"version\":\"E5\",\"internalSpeed\":\"2.40 GHz\",\"operationalStatus\":9}]}");
            Answer("GET /esmpro/api/components/server/system-info/" + this.uuid, "{\"osName\":\"Linux\"}");
            Answer("GET /esmpro/api/components/server/connection-settings/" + this.uuid, "{\"systemManagementType\":\"ServerAgent\"}");
            Answer("GET /esmpro/api/components/server/networkinterface/" + this.uuid, "{\"url\":\"/esmpro/api/jobs/1\"}");
            Answer("GET /esmpro/api/jobs/1", "{\"jobStatus\":\"completed\",\"url\":\"/esmpro/api/jobs/1/result\"}");
            Answer("GET /esmpro/api/jobs/1/result", "{\"networkInterface\":[" +
                "{\"macAddress\":\"00-11-22-33-44-55\",\"adapterType\":2,\"manufacturer\":\"Intel\"}," +
                "{\"macAddress\":\"00-11-22-33-44-55\",\"adapterType\":2,\"manufacturer\":\"Intel\"}," +
                "{\"macAddress\":\"00-11-22-33-44-66\",\"adapterType\":1,\"manufacturer\":\"Microsoft\"}," +
                "{\"macAddress\":\"0011.2233.4477\",\"adapterType\":2,\"manufacturer\":\"Intel\"}]}");
            // Disposing logs the session out (a finalizer would send it at unload otherwise).
            using (var rest = new EsmproServerRest())
            {
                Assert.True(rest.IsConnect(false));
                Assert.True(rest.GetServerInfo(Server()));

                Assert.Equal(1, rest.CpuSocketCount);
                Assert.Equal("Linux", rest.osName);
                Assert.Equal(AgentType.agent, rest.EsmAgentType);
                var parts = new List<Parts>(rest.partsList);
                Assert.Equal(2400, parts.Find(p => p.Type == PartsType.Processor).Spec);
                Assert.Equal(16384, parts.Find(p => p.Type == PartsType.Memory).Spec);
                // The team NIC of Microsoft, the second copy and the address that is no EUI-48 are left out.
                Assert.Equal(new[] { "00-11-22-33-44-55" }, parts.FindAll(p => p.Type == PartsType.NIC).ConvertAll(p => p.Address).ToArray());
            }
        }

        [Fact]
        public void AMachineTheServerManagerDoesNotKnowOrAnApiErrorGivesNoInformation()
        {
            Answer("POST /esmpro/api/login-session", "{\"sessionId\":\"s1\"}");
            Answer("GET /esmpro/api/sm", "{\"smName\":\"sm\",\"smVersion\":\"6.0\"}");
            Answer("GET /esmpro/api/components", "{\"components\":[{\"guid\":\"" + Guid.NewGuid() + "\"}]}");
            this.failures["GET /esmpro/api/components/server/server-status/" + this.uuid] = 403;
            using (var rest = new EsmproServerRest())
            {
                Assert.True(rest.IsConnect(false));

                Assert.False(rest.GetServerInfo(Server()));
                Assert.Null(rest.partsList);
                // The API's error answer stands for the status.
                Assert.Equal(403, rest.ServerStatus(Server()));
            }
        }
    }
}
