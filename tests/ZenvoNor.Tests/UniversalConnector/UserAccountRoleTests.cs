using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    public class UserAccountRoleTests
    {
        // Two accounts hold one role for the whole system (the same role and the empty target): taking it from one
        // through UpdateUserAccountSetting (the console's and the connector's account edit) leaves the other's.
        [Fact]
        public void TakingARoleFromOneAccountLeavesTheOtherAccountsRelation()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var role = new Role { Name = "rr-" + tag, RoleType = RoleType.ForAll | RoleType.Administrator };
            var kept = new UserAccount { Name = "rr-kept-" + tag, Password = global::ZenvoNor.Encoding.Encode("Passw0rd1"), CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Administrators };
            var changed = new UserAccount { Name = "rr-changed-" + tag, Password = kept.Password, CertificationType = CertificationType.LocalUser, Type = UserType.User, Authority = UserAccountType.Administrators };
            RoleRelation[] left;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    // Written once the initial administrator is logged on (the connector takes admin/admin only while the
                    // CMDB holds no administrator), on a thread of its own as WithAdmin's CMDB work is.
                    Task.Run(() =>
                    {
                        using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            tx.GetDao<Dao.Role>().Create(role);
                            foreach (UserAccount user in new[] { kept, changed })
                            {
                                tx.GetDao<Dao.UserAccount>().Create(user);
                                tx.GetDao<Dao.RoleRelation>().Create(new RoleRelation(role.Identifier, user.Identifier, Guid.Empty, "all", true));
                            }
                            tx.Commit();
                        }
                    }).Wait();
                    client.UpdateUserAccountSetting(changed, false, new Guid[0], new global::ZenvoNor.UniversalConnector.RoleSetting[0]);
                });
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    left = tx.GetDao<Dao.RoleRelation>().Enumerate(role).ToArray();
                }
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.UserAccount>().Delete(kept);
                    tx.GetDao<Dao.UserAccount>().Delete(changed);
                    tx.GetDao<Dao.Role>().Delete(role);
                    tx.Commit();
                }
            }

            Assert.Equal(kept.Identifier, Assert.Single(left).UserAccountId);
        }
    }
}
