using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.WebConnector
{
    // The web connector as the service starts it: WebConnectorHost.Start opens WebConnectorServer with the
    // endpoint PvmService's App.config gives it (moved to a free port on 127.0.0.1), and a REST call goes
    // through the server's operation (WebOperationFactory, the operation's Invoke and its request check) to the
    // universal connector.
    public class WebConnectorServerTests
    {
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static HttpWebResponse Get(string url, string authorization = null)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            // The newest API (the oldest, which the service answers by default, lists no groups without a group).
            req.Headers["X-Taltanor-Api-Version"] = "20160708";
            if (authorization != null)
            {
                req.Headers[HttpRequestHeader.Authorization] = authorization;
            }
            try { return (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        public class Host : MarshalByRefObject
        {
            public bool Start() { return WebConnectorHost.Start(); }
            public void Stop() { WebConnectorHost.Stop(); }
        }

        // An API account as 048's 'create apikey' writes it (access key id plain, secret and password encoded,
        // a role for the whole system), written through the CMDB's DAO.
        internal static Guid CreateApiAccount(string name, string accessKeyId, string secret)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var role = new Role { Name = name, RoleType = RoleType.ForAll | RoleType.Administrator };
                tx.GetDao<Dao.Role>().Create(role);
                var user = new UserAccount { Name = name, Password = global::ZenvoNor.Encoding.Encode("web-Pass1"), CertificationType = CertificationType.LocalUser, Type = UserType.User };
                user.ExtendedParameters["AccessKeyId"] = accessKeyId;
                user.ExtendedParameters["SecretAccessKey"] = global::ZenvoNor.Encoding.Encode(secret);
                tx.GetDao<Dao.UserAccount>().Create(user);
                tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(role.Identifier, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
                tx.Commit();
                return role.Identifier;
            }
        }

        internal static void RemoveApiAccount(string name, Guid roleId)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (UserAccount user in tx.GetDao<Dao.UserAccount>().Enumerate(UserType.NotSpecified))
                {
                    if (user.Name == name)
                    {
                        tx.GetDao<Dao.UserAccount>().Delete(user);
                    }
                }
                foreach (Role role in tx.GetDao<Dao.Role>().Enumerate())
                {
                    if (role.Identifier == roleId)
                    {
                        tx.GetDao<Dao.Role>().Delete(role);
                    }
                }
                tx.Commit();
            }
        }

        // The signature of the string this tree signs: the method and the path with its query, joined by CRLF.
        internal static string Sign(string secret, string method, string pathAndQuery)
        {
            using (var hmac = new HMACSHA256(System.Text.Encoding.UTF8.GetBytes(secret)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(method + "\r\n" + pathAndQuery)));
            }
        }

        [Fact]
        public void GroupListingAnswersASignedRequestAndRefusesAChangedOrMissingSignature()
        {
            int port = FreePort();
            int connectorPort = FreePort();
            string connector = "net.tcp://127.0.0.1:" + connectorPort + "/UniversalConnectorServer";
            string appConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../build/PvmService/App.config");
            string configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, File.ReadAllText(appConfig)
                .Replace("http://127.0.0.1:8085/Api", "http://127.0.0.1:" + port + "/Api")
                .Replace("net.tcp://127.0.0.1:26102/UniversalConnectorServer", connector));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            var domain = AppDomain.CreateDomain("WebConnector", null, setup);
            Guid roleId = CreateApiAccount("web-api", "web-key-id", "web-secret");
            HttpStatusCode signed = 0, changed = 0, unsigned = 0, wrongRoute = 0;
            string body = null, unsignedBody = null;
            Exception failure = null;
            try
            {
                var host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
                Assert.True(host.Start());
                try
                {
                    // The connector the web connector logs on to, hosted here on a thread of its own (Mono's
                    // ServiceHost opens leave an ambient transaction on the thread that opens them).
                    Thread worker = new Thread(() =>
                    {
                        try
                        {
                            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                            var uc = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(connector));
                            uc.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), binding, "");
                            uc.Open();
                            try
                            {
                                string baseAddress = "http://127.0.0.1:" + port + "/Api";
                                string signature = Sign("web-secret", "GET", "/Api/groups");
                                using (var r = Get(baseAddress + "/groups", "SharedKeyLite web-key-id:" + signature))
                                using (var reader = new StreamReader(r.GetResponseStream()))
                                {
                                    signed = r.StatusCode;
                                    body = reader.ReadToEnd();
                                }
                                string other = (signature[0] == 'A' ? "B" : "A") + signature.Substring(1);
                                using (var r = Get(baseAddress + "/groups", "SharedKeyLite web-key-id:" + other))
                                {
                                    changed = r.StatusCode;
                                }
                                using (var r = Get(baseAddress + "/groups"))
                                using (var reader = new StreamReader(r.GetResponseStream()))
                                {
                                    unsigned = r.StatusCode;
                                    unsignedBody = reader.ReadToEnd();
                                }
                                // No route matches: no operation runs (Mono's web dispatcher answers 405 there).
                                using (var r = Get(baseAddress + "/nosuchresource/x"))
                                {
                                    wrongRoute = r.StatusCode;
                                }
                            }
                            finally
                            {
                                uc.Close();
                            }
                        }
                        catch (Exception e)
                        {
                            failure = e;
                        }
                    });
                    worker.Start();
                    worker.Join();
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
                RemoveApiAccount("web-api", roleId);
                File.Delete(configFile);
            }

            Assert.Null(failure);
            Assert.True(signed == HttpStatusCode.OK, body);
            Assert.Equal(HttpStatusCode.Unauthorized, changed);
            Assert.Equal(HttpStatusCode.Unauthorized, unsigned);
            Assert.Contains("The request signature cannot be verified.", unsignedBody);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, wrongRoute);
        }
    }
}
