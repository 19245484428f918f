/*
 * Looks up domain definitions by identifier or by server group. Each Read checks its argument
 * inside a lambda. It then opens a transaction from Cmdb.Default, fetches the record through the
 * transaction's DAO and passes the lambda to TryInvoke in a ModifyCommand. The result is cast back
 * with as, so an object of any other type comes back as null.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    public class DomainDefinition : DataAccessBase<Model.DomainDefinition, Model.DomainDefinitionCollection>
    {
        /// <summary>
        /// Because this is const, its value is compiled into each calling assembly, so a change
        /// reaches callers only after they are rebuilt.
        /// </summary>
        public const string defaultWorkGroupName = "workgroup";

        /// <summary>
        /// ドメイン定義情報を取得します。
        /// </summary>
        /// <param name="id">ドメイン定義の識別子</param>
        /// <returns>ドメイン定義情報</returns>
        public static Model.DomainDefinition Read(Guid id)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                // Guid.Empty counts as no identifier and is reported as ArgumentNullException for
                // id before any transaction opens.
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("id");
                }
                Model.DomainDefinition domainDefinition;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.DomainDefinition domainDefinitionDao = transaction.GetDao<Dao.DomainDefinition>();
                    domainDefinition = domainDefinitionDao.Read(id);
                }
                return domainDefinition;
            })) as Model.DomainDefinition;
        }

        /// <summary>
        /// サーバーグループに対応するドメイン定義情報を取得します。
        /// </summary>
        /// <param name="serverGroup">サーバーグループ</param>
        /// <returns>ドメイン定義情報</returns>
        public static Model.DomainDefinition Read(Model.ServerGroup serverGroup)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                // Only null is rejected here; the group's Identifier is not checked, and the
                // object goes to the DAO as given.
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                Model.DomainDefinition domainDefinition;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.DomainDefinition domainDefinitionDao = transaction.GetDao<Dao.DomainDefinition>();
                    domainDefinition = domainDefinitionDao.Read(serverGroup);
                }
                return domainDefinition;
            })) as Model.DomainDefinition;
        }
    }
}
