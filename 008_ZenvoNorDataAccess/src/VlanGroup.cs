/*
 * Reads VLAN groups, one by identifier or all those registered to a server group, through a
 * VlanGroup DAO taken from a Cmdb.Default transaction. Each method checks its argument first and
 * disposes the transaction once the data is in hand. It returns through TryInvoke with an as cast,
 * so Read gives a single model and Enumerate a filled collection.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    public class VlanGroup : DataAccessBase<Model.VlanGroup, Model.VlanGroupCollection>
    {
        /// <summary>
        /// VLANグループを取得します。
        /// </summary>
        /// <param name="id">VLANグループの識別子</param>
        /// <returns>VLANグループ</returns>
        public static Model.VlanGroup Read(Guid id)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                // Guid.Empty is rejected as ArgumentNullException before any transaction is
                // opened.
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("id");
                }

                Model.VlanGroup vlanGroup;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.VlanGroup vlanGroupDao = transaction.GetDao<Dao.VlanGroup>();
                    vlanGroup = vlanGroupDao.Read(id);
                }
                return vlanGroup;
            })) as Model.VlanGroup;
        }

        /// <summary>
        /// サーバグループに登録されたVLANグループを取得します。
        /// </summary>
        /// <param name="serverGroup">サーバグループ</param>
        /// <returns>VLANグループ</returns>
        public static Model.VlanGroupCollection Enumerate(Model.ServerGroup serverGroup)
        {
            return TryInvoke(new ModifyCommand(() =>
            {
                if (serverGroup == null)
                {
                    throw new ArgumentNullException("serverGroup");
                }
                // Besides null, a group whose Identifier is Guid.Empty is refused, with a message
                // from Resource.NOT_APPOINT_IDENTIFIER naming serverGroup.Identifier.
                if (serverGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "serverGroup.Identifier"));
                }
                Model.VlanGroupCollection vlanGroupCollection = new Model.VlanGroupCollection();
                // The transaction stays null until GetTransaction succeeds, so the finally block
                // disposes only a transaction that was actually obtained.
                Transaction transaction = null;
                try
                {
                    transaction = Cmdb.Default.GetTransaction();

                    Dao.VlanGroup vlanGroupDao = transaction.GetDao<Dao.VlanGroup>();
                    // Every group is added inside the try, so enumeration ends before disposal;
                    // when nothing matches, the empty collection made above is returned.
                    foreach (Model.VlanGroup vlanGroup in vlanGroupDao.Enumerate(serverGroup))
                    {
                        vlanGroupCollection.Add(vlanGroup);
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                return vlanGroupCollection;
            })) as Model.VlanGroupCollection;
        }
    }
}
