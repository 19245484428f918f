/*
 * Looks up custom objects by identifier, IP address or name and attaches a policy to one, each
 * call running through TryInvoke so it is logged and its argument errors are logged and rethrown.
 * Every method opens its own transaction from Cmdb.Default, takes the custom object DAO from it
 * and disposes the session before returning. Only the policy link commits. Reads cast the
 * delegate's result with as, so the caller gets null if it is not a custom object.
 */
using System;
using System.Net;

using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// カスタムオブジェクトの永続化を担当するデータアクセスクラスです。
    /// </summary>
    public class CustomObject : DataAccessBase<ZenvoNor.Model.CustomObject, ZenvoNor.Model.CustomObjectCollection> {

        public static ZenvoNor.Model.CustomObject Read(Guid id) {
            return TryInvoke(delegate() {
                // Guid.Empty counts as a missing identifier and is reported as
                // ArgumentNullException, not ArgumentException.
                if (id == Guid.Empty) {
                    throw new ArgumentNullException("id");
                }
                ZenvoNor.Model.CustomObject model;
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ZenvoNor.ConfigurationManagement.Dao.CustomObject dao = session.GetDao <ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
                    model = dao.Read(id);
                }
                return model;
            }) as ZenvoNor.Model.CustomObject;
        }

        public static ZenvoNor.Model.CustomObject Read(IPAddress ipAddress) {
            return TryInvoke(delegate() {
                if (ipAddress == null) {
                    throw new ArgumentNullException("ipAddress");
                }
                // The result is returned from inside the using block, so the session is disposed
                // after dao.Read has produced the object, and no commit is made.
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
                    return dao.Read(ipAddress);
                }
            }) as ZenvoNor.Model.CustomObject;
        }

        public static ZenvoNor.Model.CustomObject Read(string name) {
            return TryInvoke(delegate() {
                // Both null and empty names are rejected before a session is opened.
                if (String.IsNullOrEmpty(name)) {
                    throw new ArgumentNullException("name");
                }
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
                    return dao.Read(name);
                }
            }) as ZenvoNor.Model.CustomObject;
        }

        /// <summary>
        /// カスタムオブジェクトにポリシーを紐付けます
        /// </summary>
        /// <param name="customobjectIdentifier">カスタムオブジェクトの識別子</param>
        /// <param name="policyName">ポリシーの識別子</param>
        public static void SetPolicyToCustomObject(Guid customobjectIdentifier, string policyName) {
            TryInvoke(delegate() {
                if (customobjectIdentifier == Guid.Empty) {
                    throw new ArgumentException("customobject.Identifier must not be Guid.Empty", "customobjectIdentifier");
                }
                using (Transaction session = Cmdb.Default.GetTransaction()) {

                    // カスタムオブジェクトの取得
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObject>();
                    // The object is read in the same session that writes the link, so the lookup
                    // and the Connect are committed together.
                    var model = dao.Read(customobjectIdentifier);
                    if (model == null) {
                        throw new ArgumentException("Customobject not found.");
                    }
                    // ポリシーを取得してカスタムオブジェクトと紐つける
                    var policyDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                    // With a null or empty policyName no link is made. The session still commits
                    // and the call succeeds, having only checked that the object exists.
                    if (!String.IsNullOrEmpty(policyName)) {
                        var policy = policyDao.GetPolicy(policyName);
                        var customobjects = new Model.PolicyCollection();
                        customobjects.Add(policy);
                        policyDao.Connect(model, customobjects);
                    }
                    session.Commit();
                }
                return true;
            });
        }

    }
}
