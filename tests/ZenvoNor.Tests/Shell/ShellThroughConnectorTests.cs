using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
    public class ShellThroughConnectorTests : IDisposable
    {
        // The reservation table that the connector's operations reserve in (change-passwd reserves the account; 008's
        // ReserveResource opens the table as a client), which the service holds in Host mode: on a new machine its file
        // did not exist yet, and change-passwd failed ("Change password.") until another test had made it.
        private readonly Reservation host;

        public ShellThroughConnectorTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        // The values MainShell logs on with (placeholders that the product's build fills).
        private const string ShellUserName = "<USER_NAME>";
        private const string ShellPassword = "<PASSWORD>";

        internal static NetTcpBinding Binding()
        {
            return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
        }

        // Hosts the connector on a free port of 127.0.0.1 and runs the work against it. Mono's ServiceHost and
        // channel opens leave an ambient transaction on the thread that opens them, in which later CMDB
        // connections of that thread would try to enlist: the WCF work runs on a thread of its own.
        internal static void WithConnector(Action<string> work)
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

        // The shell's account, with the values MainShell holds, an administrator role and the description by which 053
        // knows the shell's system account, as build/ssc/shell-account-add.cs writes it: the connector refuses '<' and
        // '>' in a user name, so the unfilled placeholder is written through the CMDB's DAO (in place of one a try left).
        private static void RegisterShellAccount(string roleName)
        {
            Remove(ShellUserName, null, null);
            Guid roleId = CreateAdministratorRole(roleName);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var user = new UserAccount { Name = ShellUserName, Password = global::ZenvoNor.Encoding.Encode(ShellPassword), CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Administrators, Description = "SystemCenterSuperUser_PrivateInternalProduct" };
                tx.GetDao<Dao.UserAccount>().Create(user);
                tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(roleId, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
                tx.Commit();
            }
        }

        // Runs the shell once for each argument line against a connector hosted here, with the shell's account.
        private static string[] RunShellLines(string roleName, params string[] lines)
        {
            var outputs = new System.Collections.Generic.List<string>();
            RegisterShellAccount(roleName);
            WithConnector(address =>
            {
                foreach (string arguments in lines)
                {
                    string output;
                    int code = RunShell(address, arguments, out output);
                    outputs.Add("Exit " + code + ": " + output);
                }
            });
            return outputs.ToArray();
        }

        // Removes what a test made, so that the CMDB holds no administrator again (the connector takes
        // admin/admin only then, and other tests rely on it), and the groups of the name with the groups below them.
        private static void Remove(string userName, string roleName, string groupName)
        {
            var groups = new System.Collections.Generic.List<Guid>();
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
                        groups.Add(group.Identifier);
                    }
                }
                tx.Commit();
            }
            groups.ForEach(global::ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree);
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

                RegisterShellAccount("shell-admins");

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
                RegisterShellAccount("shell-words");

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

        // hostprofile create stores a host profile and reads it back as one (GetHostProfile takes a host profile's
        // element type). A name of its own each run: the CMDB's delete of a host profile fails here.
        [Fact]
        public void HostProfileCreateReadsTheStoredProfileBack()
        {
            string[] outputs;
            CustomProfile stored = null;
            string name = "shell-hp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // the second, a Linux profile without options, as the command's own check lets it go (Input data is invalid)
                outputs = RunShellLines("shell-hp", "hostprofile create " + name + " linux -os password=Passw0rd1 license=AAAAA-BBBBB-CCCCC-DDDDD-EEEEE -dns4 1,10.0.0.54",
                    "hostprofile create " + name + "b linux");
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    stored = System.Linq.Enumerable.FirstOrDefault(tx.GetDao<Dao.CustomProfile>().EnumerateNamedHostProfile(), p => p.ProfileName == name);
                }
            }
            finally
            {
                Remove(ShellUserName, "shell-hp", null);
                global::ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteNamedProfiles(name, name + "b");
            }

            Assert.StartsWith("Exit 0:", outputs[0]);
            Assert.StartsWith("Exit 0:", outputs[1]);
            Assert.NotNull(stored);
        }

        // 82.1: deleting a Windows host profile's OS services leaves every account's system-wide role (each service's
        // delete removed the role links of the empty target, so the shell's next command had no administrator authority).
        [Fact]
        public void DeletingAHostProfilesOsServicesLeavesTheAccountsRoles()
        {
            string name = "shell-os" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] outputs;
            try
            {
                outputs = RunShellLines("shell-os", "hostprofile create " + name + " windows -osservice svc1 svc2",
                    "hostprofile create " + name + " windows -delete osservice", "show group /");
            }
            finally
            {
                Remove(ShellUserName, "shell-os", null);
                global::ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteNamedProfiles(name);
            }

            Assert.All(outputs, o => Assert.StartsWith("Exit 0:", o));
        }

        // 95.42: vlan delete takes -manager after -type pfc as before it (it asked for -manager when -type came first).
        [Fact]
        public void VlanDeleteTakesTheManagerAfterTheType()
        {
            string[] outputs;
            try
            {
                outputs = RunShellLines("shell-vlan", "vlan delete shell-vlan-v -type pfc -manager shell-vlan-m");
            }
            finally
            {
                Remove(ShellUserName, "shell-vlan", null);
            }

            Assert.Contains("The VlanName \"shell-vlan-v\" was not found.", outputs[0]);
        }

        // change-passwd reads the user's password from the connector, which hands it only to the shell's system account.
        [Fact]
        public void ChangePasswdChangesAUsersPassword()
        {
            string[] outputs;
            UserAccountType authority = UserAccountType.Unknown;
            Exception oldPassword = null;
            try
            {
                outputs = RunShellLines("shell-pw", "create user shell-u1 Passw0rd1", "change-passwd user shell-u1 Passw0rd2 -p Passw0rd1");
                Assert.True(outputs[0].StartsWith("Exit 0:"), outputs[0]);
                Assert.True(outputs[1].StartsWith("Exit 0:"), outputs[1]);
                WithConnector(address =>
                {
                    var client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                    authority = client.LogOn("shell-u1", "Passw0rd2", null);
                    client.Close();
                    client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                    oldPassword = Record.Exception(() => client.LogOn("shell-u1", "Passw0rd1", null));
                    client.Abort();
                });
            }
            finally
            {
                Remove("shell-u1", null, null);
                Remove(ShellUserName, "shell-pw", null);
            }

            Assert.StartsWith("Exit 0:", outputs[1]);
            Assert.NotEqual(UserAccountType.Unknown, authority);
            Assert.IsAssignableFrom<FaultException>(oldPassword);
        }

        // create user -permission operator picks the operators' initial role (none stood, and it fell back to the
        // administrators'): the account signs in as an operator.
        [Fact]
        public void CreateUserWithPermissionOperatorMakesAnOperator()
        {
            string[] outputs;
            UserAccountType authority = UserAccountType.Unknown;
            try
            {
                outputs = RunShellLines("shell-op", "create user shell-op1 Passw0rd1 -permission operator");
                WithConnector(address =>
                {
                    var client = new global::UniversalConnectorServerClient(Binding(), new EndpointAddress(address));
                    authority = client.LogOn("shell-op1", "Passw0rd1", null);
                    client.Abort();
                });
            }
            finally
            {
                Remove("shell-op1", null, null);
                Remove(ShellUserName, "shell-op", null);
            }

            Assert.StartsWith("Exit 0:", outputs[0]);
            Assert.Equal(UserAccountType.Operators, authority);
        }

        // A smart group under a category: its parent is found by path (a recursive CTE with two anchor and two
        // recursive members, run by the SQL Server stand-in) and taken as a parent by this version's group types.
        [Fact]
        public void CreateSmartGroupUnderACategoryIsReadBack()
        {
            string[] outputs;
            try
            {
                outputs = RunShellLines("shell-sg", "create group /shell-sg -category",
                    "create smartgroup operations:/shell-sg/shell-sg1 -target MachineName -formula BeginWith -value sw",
                    "show smartgroup operations:/shell-sg/shell-sg1",
                    "show smartgroup operations:/shell-sg",
                    "delete smartgroup operations:/shell-sg/shell-sg1");
            }
            finally
            {
                Remove(ShellUserName, "shell-sg", "shell-sg");
            }

            Assert.StartsWith("Exit 0:", outputs[1]);
            Assert.Contains("shell-sg1", outputs[2]);
            // 72.4: listed under the category it is placed in (its place's condition had no class)
            Assert.Contains("shell-sg1", outputs[3]);
        }

        // 75.4, 75.5: a custom property added to a group's machine profile reads back and the profile's cost stays (the
        // profile was read under another version's group types, and saved empty); the change history of a category and
        // of a group lists their machines' (a full path was taken for a partial one, and a category held no machine); a
        // group's priority stays after another update.
        [Fact]
        public void AGroupsProfilePropertyAndHistoryAreReadByItsPath()
        {
            string[] outputs;
            Machine machine = new Machine { Name = "shell-ch1", Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, PowerStatus = PowerStatus.On, Uuid = Guid.NewGuid() };
            try
            {
                outputs = RunShellLines("shell-cp", "create group /shell-cp -category", "create group /shell-cp/g -ostype linux",
                    "set profile /shell-cp/g -cost 7");
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ServerGroup group = tx.GetDao<Dao.ServerGroup>().Enumerate().Single(g => g.Name == "g" && tx.GetDao<Dao.ServerGroup>().Read(g.ParentGroupId) != null && tx.GetDao<Dao.ServerGroup>().Read(g.ParentGroupId).Name == "shell-cp");
                    ServerGroup model = tx.GetDao<Dao.ServerGroup>().Enumerate(group).First();
                    tx.GetDao<Dao.Machine>().Create(machine);
                    var host = new ServerDefinition { HostName = machine.Name, OwnerGroupId = group.Identifier };
                    tx.GetDao<Dao.ServerDefinition>().Create(host);
                    tx.GetDao<Dao.Machine>().ToRunning(tx.GetDao<Dao.Machine>().Read(machine.Identifier), model, host);
                    tx.Commit();
                }
                outputs = RunShellLines("shell-cp", "customproperty add machineprofile /shell-cp/g -property cp1 v1",
                    "customproperty show machineprofile /shell-cp/g", "profile show /shell-cp/g",
                    "changehistory show -path /shell-cp/g -all", "changehistory show -path /shell-cp -all",
                    "update group /shell-cp/g -priority 3", "update group /shell-cp/g -pool groupandshared", "show group /shell-cp/g");
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Machine>().Delete(machine);
                    tx.Commit();
                }
                Remove(ShellUserName, "shell-cp", "shell-cp");
            }

            Assert.Contains("\"cp1\",\"v1\"", outputs[1]);
            Assert.Contains("\"7\"", outputs[2]);
            Assert.Contains("shell-ch1", outputs[3]);
            Assert.Contains("shell-ch1", outputs[4]);
            // 73.5: the priority given stays after another update (the default model's was copied onto the group)
            Assert.Contains("Priority             : 3", outputs[7]);
        }

        // Commands that change a list of an object read from the connector (a network's address pools, a firewall
        // profile's rules) and the show commands that list them.
        [Fact]
        public void AddressPoolAndFirewallRuleAreAddedToObjectsReadFromTheConnector()
        {
            string[] outputs;
            try
            {
                outputs = RunShellLines("shell-lists", "network create shell-net1",
                    "network add-addresspool shell-net1 shell-pool1 10.9.0.10 10.9.0.20",
                    "network show shell-net1",
                    "firewallprofile create shell-fw1",
                    "firewallprofile add shell-fw1 tcp accept -dport 80",
                    "firewallprofile show shell-fw1",
                    "network delete shell-net1",
                    "firewallprofile delete shell-fw1");
            }
            finally
            {
                Remove(ShellUserName, "shell-lists", null);
            }

            Assert.StartsWith("Exit 0:", outputs[1]);
            Assert.Contains("\"shell-pool1\"", outputs[2]);
            Assert.Contains("\"10.9.0.20\"", outputs[2]);
            Assert.StartsWith("Exit 0:", outputs[4]);
            Assert.Contains("\"80\",\"Accept\"", outputs[5]);
        }

        // 99/94: a network's router (a router device as its provider registers it) takes a route and loses it again, and an
        // interface it has not is reported as not found: the router's lists that the CMDB gives back empty (null) are
        // taken as empty (the shell's list copies and the connector's router check failed with a null reference).
        [Fact]
        public void ARoutersRouteIsAddedAndDeletedAndAMissingInterfaceIsNotFound()
        {
            var router = new NetworkDevice { Name = "shell-r" + Guid.NewGuid().ToString("N").Substring(0, 6), Type = NetworkDeviceType.Router };
            string[] outputs;
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.NetworkDevice>().Create(router);
                tx.Commit();
            }
            try
            {
                string route = " -dest 10.8.0.0 255.255.0.0";
                outputs = RunShellLines("shell-router", "network create shell-net2",
                    "network add-router shell-net2 " + router.Name,
                    "network add-router-rt shell-net2 " + router.Name + route + " -fwd 10.8.0.1",
                    "network delete-router-if shell-net2 " + router.Name + " if1",
                    "network delete-router-rt shell-net2 " + router.Name + route,
                    "network delete-router-rt shell-net2 " + router.Name + route,
                    "network delete shell-net2");
            }
            finally
            {
                Remove(ShellUserName, "shell-router", null);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.NetworkDevice>().Delete(router);
                    tx.Commit();
                }
            }

            Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 0 }, outputs.Select(o => o.Substring(0, 7) == "Exit 0:" ? 0 : 1).ToArray());
            Assert.Contains("The InterfaceName \"if1\" was not found.", outputs[3]);
        }

        // 99/93: create group -dpmweb stores a VM model's DPM web server address, and update group -dpmweb replaces it
        // (the address was checked and dropped).
        [Fact]
        public void CreateAndUpdateGroupStoreAVmModelsDpmWebAddress()
        {
            Func<string> stored = () =>
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    return tx.GetDao<Dao.ServerGroup>().Enumerate().Single(g => g.Name == "shell-dw-m").DpmWebIpAddress.ToString();
                }
            };
            string created, updated;
            try
            {
                RunShellLines("shell-dw", "create group /shell-dw -category", "create group /shell-dw/g -ostype linux",
                    "create group /shell-dw/g/shell-dw-m -modeltype VM -dpmweb 192.0.2.7");
                created = stored();
                RunShellLines("shell-dw", "update group /shell-dw/g/shell-dw-m -dpmweb 192.0.2.8");
                updated = stored();
            }
            finally
            {
                Remove(ShellUserName, "shell-dw", "shell-dw");
            }

            Assert.Equal("192.0.2.7", created);
            Assert.Equal("192.0.2.8", updated);
        }

        // A category, a general group with a VM and a VM server model, a host of the group running in the VM model and
        // one not running, made through the connector by the administrator (hv's running group written as a VM's is).
        private static void CreateGroupWithModels(string name)
        {
            ServerGroup general = null, vm = null, vsm = null;
            WithConnector(address =>
            {
                var admin = AdminClient(address);
                admin.CreateGroup(new ServerGroup { Name = name, Type = ServerGroupType.Category });
                ServerGroup category = admin.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name);
                admin.CreateGroup(new ServerGroup { Name = "g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, OperatingSystemType = OperatingSystemType.Linux });
                general = admin.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name + "\\g");
                admin.CreateGroup(new ServerGroup { Name = "vm", Type = ServerGroupType.VM, ParentGroupId = general.Identifier });
                admin.CreateGroup(new ServerGroup { Name = "vsm", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier });
                admin.CreateHost(general.Identifier, new ServerDefinition { HostName = "h1" }, 1, null, null);
                admin.CreateHost(general.Identifier, new ServerDefinition { HostName = "hv" }, 1, null, null);
                vm = admin.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name + "\\g\\vm");
                vsm = admin.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name + "\\g\\vsm");
                admin.Close();
            });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (ServerDefinition host in tx.GetDao<Dao.ServerDefinition>().Enumerate(general))
                {
                    // hv runs in the VM model, h1 in the VM server model
                    host.RunningGroupId = host.HostName == "hv" ? vm.Identifier : vsm.Identifier;
                    tx.GetDao<Dao.ServerDefinition>().Update(host);
                }
                tx.Commit();
            }
        }

        // add software -host names a host of the group (the path's last level was looked up among the group view's
        // groups and machines only): the second add finds it registered.
        [Fact]
        public void SoftwareIsAddedToAHostOfAGroup()
        {
            string[] outputs;
            try
            {
                CreateGroupWithModels("shell-sw");
                global::ZenvoNor.DataAccess.Scenario.Create(new Scenario { Name = "shell-sw1" });
                outputs = RunShellLines("shell-swr", "add software /shell-sw/g -host h1 -soft shell-sw1 -point preonline",
                    "add software /shell-sw/g -host h1 -soft shell-sw1 -point preonline");
            }
            finally
            {
                Remove(ShellUserName, "shell-swr", "shell-sw");
            }

            Assert.True(outputs[0].StartsWith("Exit 0:"), outputs[0]);
            Assert.Contains("\"shell-sw1\" is already registered to \"h1\"", outputs[1]);
        }

        // vmop add-member takes a bare host name of the model's general group, and set-position a host of a group that
        // holds a VM server model (the host's own group is general): both read back.
        [Fact]
        public void VmOperationMembersAndPositionsTakeHostsOfTheGeneralGroup()
        {
            string[] outputs;
            string rg = "rg-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                CreateGroupWithModels("shell-vmop");
                outputs = RunShellLines("shell-vmopr", "vmop create-group shell-vmop/g/vsm " + rg, "vmop add-member shell-vmop/g/vsm " + rg + " h1",
                    "vmop show-group shell-vmop/g/vsm", "vmop set-position shell-vmop/g/vm hv shell-vmop/g/h1 -key k1",
                    "vmop show-position shell-vmop/g/vm", "vmop set-position shell-vmop/g/vm h1 shell-vmop/g/h1 -key k2");
            }
            finally
            {
                Remove(ShellUserName, "shell-vmopr", "shell-vmop");
            }

            Assert.True(outputs[0].StartsWith("Exit 0:"), outputs[0]);
            Assert.True(outputs[1].StartsWith("Exit 0:"), outputs[1]);
            Assert.Contains("\"" + rg + "\",\"h1\"", outputs[2]);
            Assert.True(outputs[3].StartsWith("Exit 0:"), outputs[3]);
            Assert.Contains("\"k1\"", outputs[4]);
            // a model's hosts are those that run in it: h1 runs in the VM server model, not in the VM model
            Assert.Contains("The HostName \"h1\" was not found.", outputs[5]);
        }
    }
}
