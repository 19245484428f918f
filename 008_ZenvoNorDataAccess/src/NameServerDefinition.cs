/*
 * Reads name server definitions, either all those registered to a server group or a single one by
 * identifier. Each method checks its argument, opens a transaction from Cmdb.Default and queries
 * the NameServerDefinition DAO taken from it. It disposes the transaction and returns through
 * TryInvoke with an as cast to the expected model type.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    public class NameServerDefinition : DataAccessBase<Model.NameServerDefinition, Model.NameServerDefinitionCollection>
    {
        /// <summary>
        /// サーバグループに登録されたネームサーバ定義一覧を取得します。
        /// </summary>
        /// <param name="serverGroup">サーバグループ</param>
        /// <returns>ネームサーバ定義一覧</returns>
        public static Model.NameServerDefinitionCollection Enumerate(Model.ServerGroup serverGroup)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                // A group that exists but has an empty Identifier is rejected with
                // ArgumentException, whose message is built from Resource.NOT_APPOINT_IDENTIFIER
                // and the property path.
                if (serverGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "serverGroup.Identifier"));
                }

                // The collection is created before the transaction, so a group with no definitions
                // returns an empty collection rather than null.
                Model.NameServerDefinitionCollection nameServerDefinitionCollection = new Model.NameServerDefinitionCollection();
                Transaction transaction = null;
                try
                {
                    transaction = Cmdb.Default.GetTransaction();

                    Dao.NameServerDefinition nameServerDefinitionDao = transaction.GetDao<Dao.NameServerDefinition>();
                    // Copying happens inside the try, so the DAO's sequence is walked to its end
                    // before the finally disposes the transaction; the collection keeps the items
                    // in the order the DAO yields them.
                    foreach (Model.NameServerDefinition nameServerDefinition in nameServerDefinitionDao.Enumerate(serverGroup))
                    {
                        nameServerDefinitionCollection.Add(nameServerDefinition);
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                return nameServerDefinitionCollection;
            })) as Model.NameServerDefinitionCollection;
        }

        /// <summary>
        /// ネームサーバ定義を取得します。
        /// </summary>
        /// <param name="id">ネームサーバ定義識別子</param>
        /// <returns>ネームサーバ定義</returns>
        public static Model.NameServerDefinition Read(Guid id)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                // An empty Guid is treated as missing and raises ArgumentNullException naming id.
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("id");
                }
                Model.NameServerDefinition nameServerDefinition;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.NameServerDefinition nameServerDefinitionDao = transaction.GetDao<Dao.NameServerDefinition>();
                    nameServerDefinition = nameServerDefinitionDao.Read(id);
                }
                return nameServerDefinition;
            })) as Model.NameServerDefinition;
        }
    }
}
