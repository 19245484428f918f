// csharp script (Mono's C# shell), run beside the service's ZenvoNor.dll (README, Programs, ssc): registers in the
// CMDB the account that MainShell logs on with, with the name and password MainShell holds, and a role for the
// whole system with administrator authority (the CMDB here holds no role). It writes them as the connector's
// CreateUserAccount does, through the CMDB's DAO: the connector refuses '<' and '>' in a user name, so it takes
// the placeholders that the product's build fills only this way. Its description is the one by which 053's
// UserManagement knows the shell's system account (the connector hands it passwords, as change-passwd reads them).
using Dao = ZenvoNor.ConfigurationManagement.Dao;
var tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction();
var role = new ZenvoNor.Model.Role { Name = "ssc-administrators", RoleType = ZenvoNor.RoleType.ForAll | ZenvoNor.RoleType.Administrator };
tx.GetDao<Dao.Role>().Create(role);
var user = new ZenvoNor.Model.UserAccount { Name = "<USER_NAME>", Password = ZenvoNor.Encoding.Encode("<PASSWORD>"), CertificationType = ZenvoNor.CertificationType.LocalUser, Type = ZenvoNor.UserType.User, Authority = ZenvoNor.UserAccountType.Administrators, Description = "SystemCenterSuperUser_PrivateInternalProduct" };
tx.GetDao<Dao.UserAccount>().Create(user);
tx.GetDao<Dao.RoleRelation>().Create(new ZenvoNor.Model.RoleRelation(role.Identifier, user.Identifier) { IsTakeOverRole = true, TargetResourceId = Guid.Empty, TargetType = "all" });
tx.Commit();
Console.WriteLine("registered " + user.Name);
