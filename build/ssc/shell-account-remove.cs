// csharp script (Mono's C# shell), run beside the service's ZenvoNor.dll: removes the account and the role that
// shell-account-add.cs registered, so that the CMDB holds no administrator again (the connector takes its
// initial admin/admin account only then).
using Dao = ZenvoNor.ConfigurationManagement.Dao;
var tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction();
foreach (var u in new List<ZenvoNor.Model.UserAccount>(tx.GetDao<Dao.UserAccount>().Enumerate(ZenvoNor.UserType.NotSpecified))) { if (u.Name == "<USER_NAME>") { tx.GetDao<Dao.UserAccount>().Delete(u); } }
foreach (var r in new List<ZenvoNor.Model.Role>(tx.GetDao<Dao.Role>().Enumerate())) { if (r.Name == "ssc-administrators") { tx.GetDao<Dao.Role>().Delete(r); } }
tx.Commit();
Console.WriteLine("removed");
