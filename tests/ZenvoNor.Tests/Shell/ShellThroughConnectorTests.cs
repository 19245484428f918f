using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.Shell
{
    // ssc through the universal connector: 053's server hosted here, 001's client logged on as the administrator,
    // and the shell (build/ssc) logging on with the account MainShell holds.
    public class ShellThroughConnectorTests
    {
        // The values MainShell logs on with (placeholders that the product's build fills).
        private const string ShellUserName = "<USER_NAME>";
        private const string ShellPassword = "<PASSWORD>";

        private static NetTcpBinding Binding()
        {
            return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
        }

        // Hosts the connector on a free port of 127.0.0.1 and runs the work against it. Mono's ServiceHost and
        // channel opens leave an ambient transaction on the thread that opens them, in which later CMDB
        // connections of that thread would try to enlist: the WCF work runs on a thread of its own.
        private static void WithConnector(Action<string> work)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string address = "net.tcp://127.0.0.1:" + port + "/UniversalConnectorServer";

            Exception failure = null;
            Thread worker = new Thread(() =>
            {
                try
                {
                    ServiceHost host = new ServiceHost(typeof(global::ZenvoNor.UniversalConnector.UniversalConnectorServer), new Uri(address));
                    host.AddServiceEndpoint(typeof(global::ZenvoNor.UniversalConnector.IUniversalConnectorServer), Binding(), "");
                    host.Open();
                    try
                    {
                        work(address);
                    }
                    finally
                    {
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
            if (failure != null)
            {
                throw new Exception("connector work failed", failure);
            }
        }

        private static global::UniversalConnectorServerClient AdminClient(string address)
        {
            var client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
            Assert.Equal(UserAccountType.Administrators, client.LogOn("admin", "admin", null));
            return client;
        }

        // A role for the whole system with administrator authority. The CMDB holds no role of its own; the role
        // is written through the CMDB's DAO, as build/ssc/shell-account-add.cs does for the shell's account.
        private static Guid CreateAdministratorRole(string name)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var role = new Role { Name = name, RoleType = RoleType.ForAll | RoleType.Administrator };
                tx.GetDao<Dao.Role>().Create(role);
                tx.Commit();
                return role.Identifier;
            }
        }

        // Removes what a test made, so that the CMDB holds no administrator again (the connector takes
        // admin/admin only then, and other tests rely on it).
        private static void Remove(string userName, string roleName, string groupName)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (UserAccount user in tx.GetDao<Dao.UserAccount>().Enumerate(UserType.NotSpecified))
                {
                    if (user.Name == userName)
                    {
                        tx.GetDao<Dao.UserAccount>().Delete(user);
                    }
                }
                foreach (Role role in tx.GetDao<Dao.Role>().Enumerate())
                {
                    if (role.Name == roleName)
                    {
                        tx.GetDao<Dao.Role>().Delete(role);
                    }
                }
                foreach (ServerGroup group in tx.GetDao<Dao.ServerGroup>().Enumerate())
                {
                    if (group.Name == groupName)
                    {
                        tx.GetDao<Dao.ServerGroup>().Delete(group);
                    }
                }
                tx.Commit();
            }
        }

        private static int RunShell(string address, string arguments, out string output)
        {
            // ssc reads the connector's address from ssc.exe.config beside it: a copy of the program points
            // at the connector hosted here, so the service's own port is left alone.
            string dir = Path.GetDirectoryName(typeof(ShellThroughConnectorTests).Assembly.Location);
            string bin = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", "build", "ssc", "bin", "Debug"));
            string copy = Path.Combine(Path.GetTempPath(), "ssc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(copy);
            try
            {
                foreach (string file in Directory.GetFiles(bin))
                {
                    File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
                }
                string config = Path.Combine(copy, "ssc.exe.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("net.tcp://127.0.0.1:26102/UniversalConnectorServer", address));

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(copy, "ssc.exe") + "\" " + arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    WorkingDirectory = copy,
                };
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process process = Process.Start(start))
                {
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            finally
            {
                Directory.Delete(copy, true);
            }
        }

        [Fact]
        public void ShowGroupPrintsAGroupTheAdministratorCreated()
        {
            string output = null;
            int code = -1;
            try
            {
                WithConnector(address =>
                {
                    var admin = AdminClient(address);
                    admin.CreateGroup(new ServerGroup { Name = "shell-e2e", Type = ServerGroupType.Category });
                    admin.Close();
                });

                // The shell's account, with the values MainShell holds and an administrator role, as the
                // connector's CreateUserAccount writes it: the connector refuses '<' and '>' in a user name, so
                // the unfilled placeholder is written through the CMDB's DAO.
                Guid roleId = CreateAdministratorRole("shell-admins");
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    var user = new UserAccount { Name = ShellUserName, Password = global::ZenvoNor.Encoding.Encode(ShellPassword), CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Administrators };
                    tx.GetDao<Dao.UserAccount>().Create(user);
                    tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(roleId, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
                    tx.Commit();
                }

                WithConnector(address => code = RunShell(address, "show group /", out output));
            }
            finally
            {
                Remove(ShellUserName, "shell-admins", "shell-e2e");
            }

            Assert.True(code == 0, output);
            Assert.Contains("shell-e2e", output);
        }

        // The first administrator, registered through the connector as the console and the shell's
        // 'create user' do (a local account with a role for the whole system), logs on as an administrator,
        // and from then on the connector no longer takes admin/admin.
        [Fact]
        public void FirstAdministratorRegisteredThroughTheConnectorLogsOnAsAdministrator()
        {
            UserAccountType authority = UserAccountType.Unknown;
            Exception initialAdmin = null;
            try
            {
                Guid roleId = CreateAdministratorRole("e2e-admins");
                WithConnector(address =>
                {
                    var admin = AdminClient(address);
                    admin.CreateUserAccount(new UserAccount { Name = "e2e-admin", Password = "e2e-Pass1", CertificationType = CertificationType.LocalUser }, roleId);
                    admin.Close();

                    var client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                    authority = client.LogOn("e2e-admin", "e2e-Pass1", null);
                    client.Close();
                    client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                    initialAdmin = Record.Exception(() => client.LogOn("admin", "admin", null));
                    client.Abort();
                });
            }
            finally
            {
                Remove("e2e-admin", "e2e-admins", null);
            }

            Assert.Equal(UserAccountType.Administrators, authority);
            Assert.IsAssignableFrom<FaultException>(initialAdmin);
        }

        // create group and set profile read their option words through Utility (SetKeyParameter's
        // words, -vnet's and -bandcontrol's lists) in their own ParseParams, with the shell's account.
        [Fact]
        public void GroupAndProfileCommandsReadTheirOptionWords()
        {
            var codes = new System.Collections.Generic.List<int>();
            var outputs = new System.Collections.Generic.List<string>();
            ServerGroup group = null;
            try
            {
                Guid roleId = CreateAdministratorRole("shell-words");
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    var user = new UserAccount { Name = ShellUserName, Password = global::ZenvoNor.Encoding.Encode(ShellPassword), CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Administrators };
                    tx.GetDao<Dao.UserAccount>().Create(user);
                    tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(roleId, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
                    tx.Commit();
                }

                WithConnector(address =>
                {
                    foreach (string arguments in new[]
                    {
                        "create group /shell-words -modeltype nosuch",
                        "create group /shell-words -category",
                        "create group /shell-words/shell-words-g -ostype windowsserver -pool groupandshared",
                        "create group /shell-words/shell-words-g/shell-words-m -modeltype VM -vnet netA,,netB",
                        "create group /shell-words/shell-words-g/shell-words-m -modeltype VM",
                        "set profile /shell-words/shell-words-g/shell-words-m -bandcontrol 1,in,100,200,300,maybe",
                    })
                    {
                        string output;
                        codes.Add(RunShell(address, arguments, out output));
                        outputs.Add(output);
                    }
                });

                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (ServerGroup item in tx.GetDao<Dao.ServerGroup>().Enumerate())
                    {
                        if (item.Name == "shell-words-g")
                        {
                            group = item;
                        }
                    }
                }
            }
            finally
            {
                // The general group's models go with it.
                foreach (string name in new[] { "shell-words-m", "shell-words-g", "shell-words" })
                {
                    try
                    {
                        Remove(ShellUserName, "shell-words", name);
                    }
                    catch (DataAccessException)
                    {
                    }
                }
            }

            Assert.Equal(new[] { 1, 0, 0, 1, 0, 1 }, codes.ToArray());
            Assert.Contains("The GroupType \"nosuch\" is unknown.", outputs[0]);
            Assert.NotNull(group);
            Assert.Equal(OperatingSystemType.WindowsServer, group.OperatingSystemType);
            Assert.Equal(PoolRange.GroupAndShared, group.PoolServerSearchMode);
            Assert.Contains("-vnet", outputs[3]);
            Assert.Contains("The value of -bandcontrol is invalid: \"1,in,100,200,300,maybe\".", outputs[5]);
        }
    }
}
