using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;
using ZenvoNor.Provider.NetvisorPro;

namespace ZenvoNor.Tests.Providers
{
    // NetvisorPro's WBEM client selects a port's VLAN binds by status: the applied and processing
    // ones (what a remove works on) or the initial and failed ones (what an apply works on). The
    // switch manager is an HTTP peer on this machine that answers CIM-XML.
    public class NetvisorProVlanBindTests
    {
        [Fact]
        public void BindsOfAPortAreSelectedByStatusAndReadFromTheAnswer()
        {
            string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><CIM CIMVERSION=\"2.0\" DTDVERSION=\"2.0\">"
                + "<MESSAGE ID=\"1\" PROTOCOLVERSION=\"1.0\"><SIMPLERSP><IMETHODRESPONSE NAME=\"ExecQuery\"><IRETURNVALUE>"
                + "<INSTANCE CLASSNAME=\"NVP_VLANBind\">"
                + "<PROPERTY NAME=\"vlanName\" TYPE=\"string\"><VALUE>vlan10</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"interfaceName\" TYPE=\"string\"><VALUE>port'1</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"ipaddress\" TYPE=\"string\"><VALUE>127.0.0.2</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"tag\" TYPE=\"boolean\"><VALUE>true</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"status\" TYPE=\"uint16\"><VALUE>1</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"message\" TYPE=\"string\"><VALUE></VALUE></PROPERTY>"
                + "</INSTANCE></IRETURNVALUE></IMETHODRESPONSE></SIMPLERSP></MESSAGE></CIM>";
            var requests = new List<string>();

            var binds = Serve(reply, 2, body => requests.Add(body), (call, url) => call.Binds(url));

            Assert.Equal(new[] { 1, 1 }, binds.Select(b => (int)b[0]));
            Assert.Equal("vlan10", binds[0][1]);
            Assert.Equal(new[]
            {
                "SELECT * FROM NVP_VLANBind WHERE  ipaddress = '127.0.0.2' AND interfaceName = 'port\\'1' AND (status = '1' Or status = '2')",
                "SELECT * FROM NVP_VLANBind WHERE  ipaddress = '127.0.0.2' AND interfaceName = 'port\\'1' AND (status = '0' Or status = '3')",
            }, requests.Select(r => (string)XDocument.Parse(r).Descendants("IPARAMVALUE")
                .Single(p => (string)p.Attribute("NAME") == "Query").Element("VALUE")));
        }

        // The client runs in an AppDomain of its own: its HTTP protocol base emits a dynamic assembly.
        public class ClientCall : MarshalByRefObject
        {
            public List<object[]> Binds(string url)
            {
                var protocol = new NetvisorProClientProtocol(10000) { Url = url, CIMNameSpace = "root/netvisorpro" };
                var binds = protocol.GetVlanBind(IPAddress.Parse("127.0.0.2"), "port'1", true);
                binds.AddRange(protocol.GetVlanBind(IPAddress.Parse("127.0.0.2"), "port'1", false));
                return binds.Select(b => new object[] { b.Status, b.VlanName }).ToList();
            }
        }

        private static T Serve<T>(string reply, int calls, Action<string> inspect, Func<ClientCall, string, T> call)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            try
            {
                var server = Task.Run(() =>
                {
                    for (int i = 0; i < calls; i++)
                    {
                        var ctx = listener.GetContext();
                        inspect(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(reply);
                        ctx.Response.ContentType = "application/xml; charset=utf-8";
                        ctx.Response.Headers["CIMOperation"] = "MethodResponse";
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                });
                var domain = AppDomain.CreateDomain("netvisorpro", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var client = (ClientCall)domain.CreateInstanceAndUnwrap(typeof(ClientCall).Assembly.FullName, typeof(ClientCall).FullName);
                    return call(client, string.Format("http://127.0.0.1:{0}/", port));
                }
                finally
                {
                    server.Wait(5000);
                    AppDomain.Unload(domain);
                }
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
