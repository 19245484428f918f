/*
 * Reads one custom object node by identifier in a short-lived transaction, wrapped in TryInvoke
 * for logging, and checks the identifier before any session is opened.
 */
using System;

using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// カスタムオブジェクトの永続化を担当するデータアクセスクラスです。
    /// </summary>
    public class CustomObjectNode : DataAccessBase<ZenvoNor.Model.CustomObjectNode, ZenvoNor.Model.CustomObjectNodeCollection> {

        public static ZenvoNor.Model.CustomObjectNode Read(Guid id) {
            return TryInvoke(delegate() {
                if (id == Guid.Empty) {
                    throw new ArgumentNullException("id");
                }
                ZenvoNor.Model.CustomObjectNode model;
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ZenvoNor.ConfigurationManagement.Dao.CustomObjectNode dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomObjectNode>();
                    // The model is held outside the using block so the session is disposed before
                    // the result is returned. Guid.Empty is refused earlier with
                    // ArgumentNullException.
                    model = dao.Read(id);
                }
                return model;
            }) as ZenvoNor.Model.CustomObjectNode;
        }

    }
}
