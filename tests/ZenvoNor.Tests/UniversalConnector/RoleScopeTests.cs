using System;
using System.Linq;
using System.ServiceModel;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using RoleUtility = ZenvoNor.UniversalConnector.RoleUtility;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// An account limited to a tenant (053 RoleUtility, Authority; the privileges 007's pvminf.sql seeds): an administrator
    /// makes an operator's role with the seeded privileges (CreateRoleSetting, the console's role screen) and gives it on
    /// the tenant and at the system (AddRolesToResource, the console's privilege screen); the account, holding that one
    /// role, works inside the tenant and is refused outside it. Each category has a general group, its VM model and a
    /// machine running there, made through 007's DAO.
    /// </summary>
    public class RoleScopeTests : IDisposable
    {
        readonly string n = Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly M.ServerGroup tenant = new M.ServerGroup { Type = ServerGroupType.Category };
        readonly M.ServerGroup other = new M.ServerGroup { Type = ServerGroupType.Category };
        readonly M.ServerGroup general = new M.ServerGroup { Name = "g", Type = ServerGroupType.General, OperatingSystemType = OperatingSystemType.Linux };
        readonly M.Machine inside = new M.Machine { Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, PowerStatus = PowerStatus.On, SummaryStatus = SummaryStatus.Normal, Uuid = Guid.NewGuid() };
        readonly M.Machine outside = new M.Machine { Type = MachineType.Unitary, ManagedStatus = ManagedStatus.Managed, PowerStatus = PowerStatus.On, SummaryStatus = SummaryStatus.Normal, Uuid = Guid.NewGuid() };
        readonly M.UserAccount user = new M.UserAccount { Password = global::ZenvoNor.Encoding.Encode("rs-Pass1"), CertificationType = CertificationType.LocalUser, Type = UserType.User };
        readonly global::ZenvoNor.Reservation table;
        readonly System.Collections.Generic.List<M.Privilege> seeded;

        public RoleScopeTests()
        {
            try { table = new global::ZenvoNor.Reservation(MappedFileMode.Host); } catch (System.IO.IOException) { }
            global::ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            tenant.Name = "rst-" + n;
            other.Name = "rso-" + n;
            inside.Name = "rsh1-" + n;
            outside.Name = "rsh2-" + n;
            user.Name = "rsu-" + n;
            Place(tenant, general, inside);
            Place(other, new M.ServerGroup { Name = "g", Type = ServerGroupType.General, OperatingSystemType = OperatingSystemType.Linux }, outside);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.UserAccount>().Create(user);
                seeded = tx.GetDao<Dao.Privilege>().Enumerate().ToList();
                tx.Commit();
            }
        }

        static void Place(M.ServerGroup category, M.ServerGroup group, M.Machine machine)
        {
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            group.ParentGroupId = category.Identifier;
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(group);
            var model = new M.ServerGroup { Name = "vm", Type = ServerGroupType.VM, ParentGroupId = group.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(model);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var machines = tx.GetDao<Dao.Machine>();
                machines.Create(machine);
                var host = new M.ServerDefinition { HostName = machine.Name, OwnerGroupId = group.Identifier };
                tx.GetDao<Dao.ServerDefinition>().Create(host);
                machines.ToRunning(machines.Read(machine.Identifier), model, host);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            // the account first: deleting a group deletes the accounts given a role on it
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (M.RoleRelation relation in tx.GetDao<Dao.RoleRelation>().Enumerate(user).ToList())
                {
                    tx.GetDao<Dao.RoleRelation>().Delete(relation);
                }
                tx.GetDao<Dao.UserAccount>().Delete(tx.GetDao<Dao.UserAccount>().Enumerate(UserType.NotSpecified).Single(u => u.Name == user.Name));
                foreach (M.Role role in tx.GetDao<Dao.Role>().Enumerate().Where(r => r.Name.EndsWith("-" + n)).ToList())
                {
                    // its privileges first, as the connector's DeleteRole does
                    tx.GetDao<Dao.Privilege>().Disconnect(role, tx.GetDao<Dao.Privilege>().Enumerate(role));
                    tx.GetDao<Dao.Role>().Delete(role);
                }
                tx.GetDao<Dao.Machine>().Delete(inside);
                tx.GetDao<Dao.Machine>().Delete(outside);
                tx.Commit();
            }
            ConnectorContractTests.DeleteGroupTree(tenant.Identifier);
            ConnectorContractTests.DeleteGroupTree(other.Identifier);
            if (table != null) table.Dispose();
        }

        // The operator's role with every seeded privilege but the tops (the views among them), as the console saves it.
        // (The CMDB is read off the connector's thread, which Mono's WCF leaves an ambient transaction on.)
        Guid MakeOperatorRole(global::UniversalConnectorServerClient admin)
        {
            var role = new M.Role { Name = "rsop-" + n, RoleType = RoleType.ForResource | RoleType.Operator };
            admin.CreateRoleSetting(role, seeded.Where(p => !p.Keyword.StartsWith("all")).ToArray(), new Guid[0], new Guid[0]);
            return admin.EnumerateRole("en").Single(r => r.Name == role.Name).Identifier;
        }

        void Give(global::UniversalConnectorServerClient admin, Guid roleId, params Guid[] targets)
        {
            foreach (Guid target in targets)
            {
                admin.AddRolesToResource(new M.RoleRelation { TargetResourceId = target, UserAccountId = user.Identifier, IsTakeOverRole = true }, new[] { roleId });
            }
        }

        // Runs the work as the account, after an administrator gave it the operator's role on the tenant and at the system.
        void AsTenantOperator(Action<global::UniversalConnectorServerClient> work)
        {
            global::ZenvoNor.Tests.Shell.ShellThroughConnectorTests.WithConnector(address =>
            {
                var admin = new global::UniversalConnectorServerClient(global::ZenvoNor.Tests.Shell.ShellThroughConnectorTests.Binding(), new EndpointAddress(address));
                admin.LogOn("admin", "admin", null);
                Give(admin, MakeOperatorRole(admin), tenant.Identifier, RoleUtility.TARGET_SYSTEM_ID);
                admin.Close();
                var client = new global::UniversalConnectorServerClient(global::ZenvoNor.Tests.Shell.ShellThroughConnectorTests.Binding(), new EndpointAddress(address));
                Assert.Equal(UserAccountType.GeneralUser, client.LogOn(user.Name, "rs-Pass1", null));
                work(client);
                client.Abort();
            });
        }

        // 1: a role is given on a category and on a general group (the relation's target type was set only for another
        // version's group types, and the relation refused).
        [Fact]
        public void ARoleIsGivenOnACategoryAndOnAGeneralGroup()
        {
            ConnectorContractTests.WithAdmin(admin => Give(admin, MakeOperatorRole(admin), tenant.Identifier, general.Identifier));
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var relations = tx.GetDao<Dao.RoleRelation>().Enumerate(user).ToList();
                Assert.Equal(RoleUtility.TARGET_Category, relations.Single(r => r.TargetResourceId == tenant.Identifier).TargetType);
                Assert.Equal(RoleUtility.TARGET_Group, relations.Single(r => r.TargetResourceId == general.Identifier).TargetType);
            }
        }

        // 2-3: holding one role, the account sees only its tenant in the group tree (one role skipped the role check), and
        // runs the operator's calls inside it: the maintenance of its machine, the machine's access history (the
        // machine page) and the resource tree's storage (both refused by the account's type).
        [Fact]
        public void AnAccountLimitedToATenantWorksInsideIt()
        {
            AsTenantOperator(client =>
            {
                var names = client.EnumerateGroupTreeNode().Select(node => node.Name).ToList();
                Assert.Contains(tenant.Name, names);
                Assert.DoesNotContain(other.Name, names);
                Assert.Empty(client.SetMaintenanceMode(new[] { inside.Identifier }, MaintenanceStatus.On));
                client.EnumerateMachineAccessHistoryDetailNotGather(true, false, new[] { inside.Identifier });
                client.EnumerateStorageTreeNode();
            });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(MaintenanceStatus.On, tx.GetDao<Dao.Machine>().Read(inside.Identifier).MaintenanceStatus);
            }
        }

        // The account lists its own role settings, and none of an account it doesn't manage (it was given all of them).
        [Fact]
        public void AnAccountListsItsOwnRoleSettingsAndNotAnothers()
        {
            var stranger = new M.UserAccount { Name = "rsx-" + n, Password = global::ZenvoNor.Encoding.Encode("rs-Pass1"), CertificationType = CertificationType.LocalUser, Type = UserType.User };
            var role = new M.Role { Name = "rsx-" + n, RoleType = RoleType.ForResource | RoleType.Operator };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.UserAccount>().Create(stranger);
                tx.GetDao<Dao.Role>().Create(role);
                tx.GetDao<Dao.RoleRelation>().Create(new M.RoleRelation { RoleId = role.Identifier, UserAccountId = stranger.Identifier, TargetResourceId = other.Identifier, TargetType = RoleUtility.TARGET_Category });
                tx.Commit();
            }
            try
            {
                AsTenantOperator(client =>
                {
                    Assert.Equal(2, client.EnumerateRoleSettingByUserId(user.Identifier, "en").Length);
                    Assert.Empty(client.EnumerateRoleSettingByUserId(stranger.Identifier, "en"));
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (M.RoleRelation relation in tx.GetDao<Dao.RoleRelation>().Enumerate(stranger).ToList())
                    {
                        tx.GetDao<Dao.RoleRelation>().Delete(relation);
                    }
                    tx.GetDao<Dao.UserAccount>().Delete(stranger);
                    tx.Commit();
                }
            }
        }

        // 4: outside its tenant the account is refused the maintenance and the power of a machine with the connector's
        // own message (the operations' keywords weren't privileges, so every machine passed), and nothing is changed.
        [Fact]
        public void AnAccountLimitedToATenantIsRefusedOutsideIt()
        {
            Exception maintenance = null, power = null;
            AsTenantOperator(client =>
            {
                maintenance = Record.Exception(() => client.SetMaintenanceMode(new[] { outside.Identifier }, MaintenanceStatus.On));
                power = Record.Exception(() => client.StartupMachine(new[] { outside.Identifier }));
            });
            Assert.Equal(string.Format(global::ZenvoNor.UniversalConnector.Resource.ExecuteExceptionUserNotAuthority, user.Name, "SetMaintenanceMode"), Assert.IsAssignableFrom<FaultException>(maintenance).Message);
            Assert.Contains("StartupMachine_physical", Assert.IsAssignableFrom<FaultException>(power).Message);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.NotEqual(MaintenanceStatus.On, tx.GetDao<Dao.Machine>().Read(outside.Identifier).MaintenanceStatus);
            }
        }

        // 4: a viewer's role is made with a view among its privileges, and refused without one (no view was a privilege).
        [Fact]
        public void AViewersRoleNeedsAView()
        {
            Exception withoutView = null;
            ConnectorContractTests.WithAdmin(admin =>
            {
                admin.CreateRoleSetting(new M.Role { Name = "rsview-" + n, RoleType = RoleType.ForSystem | RoleType.Observer }, seeded.Where(p => p.Keyword == "enumerategrouptreenode").ToArray(), new Guid[0], new[] { user.Identifier });
                withoutView = Record.Exception(() => admin.CreateRoleSetting(new M.Role { Name = "rsview2-" + n, RoleType = RoleType.ForSystem | RoleType.Observer }, seeded.Where(p => p.Keyword == "createrole").ToArray(), new Guid[0], new Guid[0]));
            });
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(RoleUtility.TARGET_SYSTEM_ID, tx.GetDao<Dao.RoleRelation>().Enumerate(user).Single().TargetResourceId);
            }
            Assert.Equal(global::ZenvoNor.UniversalConnector.Resource.ExecuteExceptionNotExistViewPrivilege, Assert.IsAssignableFrom<FaultException>(withoutView).Message);
        }

        // 71.4: a view role made as the console makes it (its scope with the Observer bit) is renamed and its
        // privileges changed, while the observers' initial role stays refused (every role with the bit was refused),
        // also when the request carries a view role's type: the stored type decides.
        [Fact]
        public void AViewRoleIsEditedAndTheInitialRolesAreNot()
        {
            Exception initial = null, disguised = null;
            M.Role edited = null;
            var builtIn = new M.Role { Name = "rsb-" + n, RoleType = RoleType.ForAll | RoleType.Observer };
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Role>().Create(builtIn);
                tx.Commit();
            }
            ConnectorContractTests.WithAdmin(admin =>
            {
                M.Privilege[] views = seeded.Where(p => p.Keyword == "enumerategrouptreenode").ToArray();
                admin.CreateRoleSetting(new M.Role { Name = "rsv-" + n, RoleType = RoleType.ForSystem | RoleType.Observer }, views, new Guid[0], new Guid[0]);
                M.Role role = admin.EnumerateRole("en").Single(r => r.Name == "rsv-" + n);
                role.Name = "rsv2-" + n;
                admin.UpdateRole(role, views.Concat(seeded.Where(p => p.Keyword == "createrole")).ToArray());
                edited = admin.EnumerateRole("en").Single(r => r.Identifier == role.Identifier);
                initial = Record.Exception(() => admin.UpdateRole(new M.Role { Identifier = Guid.NewGuid(), Name = "rsi-" + n, RoleType = RoleType.ForAll | RoleType.Observer }, views));
                disguised = Record.Exception(() => admin.UpdateRole(new M.Role { Identifier = builtIn.Identifier, Name = builtIn.Name, RoleType = RoleType.ForSystem | RoleType.Observer }, views));
            });
            Assert.Equal("rsv2-" + n, edited.Name);
            Assert.IsAssignableFrom<FaultException>(initial);
            Assert.IsAssignableFrom<FaultException>(disguised);
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.Equal(RoleType.ForAll | RoleType.Observer, tx.GetDao<Dao.Role>().Read(builtIn.Identifier).RoleType);
            }
        }
    }
}
