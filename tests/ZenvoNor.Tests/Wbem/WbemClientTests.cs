using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;
using ZenvoNor.WBEM;

namespace ZenvoNor.Tests.Wbem
{
    // The WBEM client posts CIM-XML operations to <url>/cimom and reads the CIM-XML reply; the
    // CIM server is an HTTP peer on this machine here.
    public class WbemClientTests
    {
        private const string Head = "<?xml version=\"1.0\" encoding=\"utf-8\"?><CIM CIMVERSION=\"2.0\" DTDVERSION=\"2.0\">"
            + "<MESSAGE ID=\"1\" PROTOCOLVERSION=\"1.0\"><SIMPLERSP><IMETHODRESPONSE NAME=\"EnumerateInstances\">";
        private const string Tail = "</IMETHODRESPONSE></SIMPLERSP></MESSAGE></CIM>";

        [Fact]
        public void EnumerateInstancesPostsTheCallAndReturnsTheNamedInstances()
        {
            string reply = Head + "<IRETURNVALUE><VALUE.NAMEDINSTANCE>"
                + "<INSTANCENAME CLASSNAME=\"CIM_StorageVolume\"><KEYBINDING NAME=\"DeviceID\"><KEYVALUE VALUETYPE=\"string\">vol1</KEYVALUE></KEYBINDING></INSTANCENAME>"
                + "<INSTANCE CLASSNAME=\"CIM_StorageVolume\"><PROPERTY NAME=\"DeviceID\" TYPE=\"string\"><VALUE>vol1</VALUE></PROPERTY>"
                + "<PROPERTY NAME=\"BlockSize\" TYPE=\"uint64\"><VALUE>512</VALUE></PROPERTY></INSTANCE>"
                + "</VALUE.NAMEDINSTANCE></IRETURNVALUE>" + Tail;
            string request = null, cimMethod = null, path = null;

            var instances = Serve(reply, ctx =>
            {
                cimMethod = ctx.Request.Headers["CIMMethod"];
                path = ctx.Request.Url.AbsolutePath;
                request = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            }, (call, url) => call.Enumerate(url, "CIM_StorageVolume"));

            Assert.Equal("/cimom", path);
            Assert.Equal("EnumerateInstances", cimMethod);
            var call = XDocument.Parse(request).Descendants("IMETHODCALL").Single();
            Assert.Equal("EnumerateInstances", (string)call.Attribute("NAME"));
            Assert.Equal(new[] { "root", "emc" },
                call.Element("LOCALNAMESPACEPATH").Elements("NAMESPACE").Select(n => (string)n.Attribute("NAME")));
            Assert.Equal("CIM_StorageVolume", (string)call.Elements("IPARAMVALUE")
                .Single(p => (string)p.Attribute("NAME") == "ClassName").Element("CLASSNAME").Attribute("NAME"));
            var volume = Assert.Single(instances);
            Assert.Equal("512", volume._Properties["BlockSize"].ConvertToString());
            Assert.Equal("DeviceID=\"vol1\"", volume._InstanceName._KeyBindings["DeviceID"].ToString());
        }

        [Fact]
        public void ErrorReplyIsThrownAsWbemExceptionWithItsStatusCode()
        {
            string reply = Head + "<ERROR CODE=\"6\" DESCRIPTION=\"no such class\" />" + Tail;

            var error = Serve(reply, ctx => { }, (call, url) => call.EnumerateError(url, "CIM_Nothing"));

            Assert.Equal(CIMStatusCode.CIM_ERR_NOT_FOUND, error._ErrorCode);
        }

        // 99/85: a 401 on a request's only try (or its last) is the credential error callers tell apart from other
        // HTTP errors (it went out as a plain WebException).
        [Fact]
        public void UnauthorizedReplyOnTheOnlyTryIsACredentialError()
        {
            var failure = Serve(Head + Tail, ctx => ctx.Response.StatusCode = 401, (call, url) => call.EnumerateOnceFailure(url, "CIM_StorageVolume"));

            Assert.Equal(typeof(WBEMCertificationException).FullName, failure);
        }

        // The client runs in an AppDomain of its own: under Mono its HTTP protocol base emits a
        // dynamic assembly, which would stay loaded for the tests that run after these.
        public class ClientCall : MarshalByRefObject
        {
            public List<INSTANCE> Enumerate(string url, string className)
            {
                return new WbemClient(new Uri(url), "user", "pass", "root/emc").EnumerateInstances(className);
            }

            public string EnumerateOnceFailure(string url, string className)
            {
                try
                {
                    new WbemClient(new Uri(url), "user", "pass", "root/emc") { IsRequestRetry = false }.EnumerateInstances(className);
                    return null;
                }
                catch (Exception ex)
                {
                    return ex.GetType().FullName;
                }
            }

            public ERROR EnumerateError(string url, string className)
            {
                try
                {
                    Enumerate(url, className);
                    return null;
                }
                catch (WBEMException ex)
                {
                    return ex.ERROR;
                }
            }
        }

        private static T Serve<T>(string reply, Action<HttpListenerContext> inspect, Func<ClientCall, string, T> call)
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
                    var ctx = listener.GetContext();
                    inspect(ctx);
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(reply);
                    ctx.Response.ContentType = "application/xml; charset=utf-8";
                    ctx.Response.Headers["CIMOperation"] = "MethodResponse";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                });
                var domain = AppDomain.CreateDomain("wbem", null, AppDomain.CurrentDomain.SetupInformation);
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
