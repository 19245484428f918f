/*
 * Static entry points for physical groups: listing them by manager kind, by machine kind, or by
 * machine kind and group kind, reading one by identifier, and linking or unlinking a set of groups
 * under a target group. Each method runs its body through the inherited TryInvoke, checks its
 * arguments, opens a transaction from Cmdb.Default and hands the work to the physical group DAO
 * obtained from it. Reads collect or fetch their results while the transaction is open and never
 * commit; Connect and Disconnect commit after the DAO call, so an exception from the DAO leaves
 * the commit unreached.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// 物理グループクラス
    /// </summary>
    public class PhysicalGroup
        : DataAccessBase<Model.PhysicalGroup, Model.PhysicalGroupCollection>
    {
        #region メソッド

        /// <summary>
        /// 管理区種類のオブジェクトに所属する物理グループのオブジェクトを抽出する
        /// </summary>
        /// <param name="manager">管理区種類のオブジェクト</param>
        /// <returns>物理グループのオブジェクトの一覧</returns>
        public static Model.PhysicalGroupCollection Enumerate(Model.Manager manager)
        {
            return TryInvoke(() =>
            {
                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }

                var collection = new Model.PhysicalGroupCollection();
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    // Results are copied into a new collection inside the using block, so the
                    // caller gets a filled collection after the transaction is disposed; the as
                    // cast on TryInvoke's result yields null for any other type.
                    foreach (var group in physicalGroupDao.Enumerate(manager))
                    {
                        collection.Add(group);
                    }
                }

                return collection;
            }) as Model.PhysicalGroupCollection;
        }


        /// <summary>
        /// 設備種類のオブジェクトに所属する物理グループのオブジェクトを抽出する
        /// </summary>
        /// <param name="machine">設備種類のオブジェクト</param>
        /// <returns>物理グループのオブジェクトの一覧</returns>
        public static Model.PhysicalGroupCollection Enumerate(Model.Machine machine)
        {
            return TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }

                var collection = new Model.PhysicalGroupCollection();
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    foreach (var group in physicalGroupDao.Enumerate(machine))
                    {
                        collection.Add(group);
                    }
                }

                return collection;
            }) as Model.PhysicalGroupCollection;
        }

        /// <summary>
        /// 設備種類のオブジェクトに所属する物理グループのオブジェクトを種類で抽出する
        /// </summary>
        /// <param name="machine">設備種類のオブジェクト</param>
        /// <param name="type">物理グループの種類のオブジェクト</param>
        /// <returns>物理グループのオブジェクトの一覧</returns>
        public static Model.PhysicalGroupCollection Enumerate(Model.Machine machine, PhysicalGroupType type)
        {
            return TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }

                var collection = new Model.PhysicalGroupCollection();
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    // The group kind is handed to the DAO together with the machine; the result
                    // has the same shape as the single-argument overload's.
                    foreach (var group in physicalGroupDao.Enumerate(machine, type))
                    {
                        collection.Add(group);
                    }
                }

                return collection;
            }) as Model.PhysicalGroupCollection;
        }

        /// <summary>
        /// グループとして抽出する
        /// </summary>
        /// <param name="id">物理グループの識別子</param>
        /// <returns>物理グループのオブジェクト</returns>
        public static Model.PhysicalGroup Read(Guid id)
        {
            return TryInvoke(() =>
            {
                // An empty Guid is rejected before a transaction is opened, and it is reported as
                // an ArgumentNullException naming id.
                if (id == Guid.Empty)
                {
                    throw new ArgumentNullException("id");
                }

                Model.PhysicalGroup group;
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    // Whatever the DAO returns is held in group and returned after the transaction
                    // is disposed; the as cast turns any result that is not a PhysicalGroup into
                    // null.
                    group = physicalGroupDao.Read(id);
                }

                return group;
            }) as Model.PhysicalGroup;
        }

        /// <summary>
        /// 所属する
        /// </summary>
        /// <param name="physicalGroup">接続先の物理グループのオブジェクト</param>
        /// <param name="physicalGroupCollection">接続する物理グループのオブジェクトの一覧</param>
        public static void Connect(Model.PhysicalGroup physicalGroup, Model.PhysicalGroupCollection physicalGroupCollection)
        {
            TryInvoke(() =>
            {
                if (physicalGroup == null)
                {
                    throw new ArgumentNullException("physicalGroup");
                }

                // The target group must carry an identifier: a group whose Identifier is
                // Guid.Empty fails here with a message formatted from NOT_APPOINT_IDENTIFIER.
                if (physicalGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "physicalGroup.Identifier"));
                }

                if (physicalGroupCollection == null)
                {
                    throw new ArgumentNullException("physicalGroupCollection");
                }

                // A collection with zero items raises ArgumentException from
                // NOT_DATA_FOR_COLLECTION, so the DAO is only reached with at least one group to
                // link.
                if (physicalGroupCollection.Count <= 0)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_DATA_FOR_COLLECTION, "physicalGroupCollection"));
                }

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    physicalGroupDao.Connect(physicalGroup, physicalGroupCollection);
                    // Commit follows the DAO call within the same transaction, so the whole
                    // Connect call is committed once; if the DAO throws, the transaction is
                    // disposed without a commit.
                    t.Commit();
                }

                // The true result is only there for the lambda; Connect returns void.
                return true;
            });
        }

        /// <summary>
        /// 所属を解除する
        /// </summary>
        /// <param name="physicalGroup">解除元の物理グループのオブジェクト</param>
        /// <param name="physicalGroupCollection">接続解除したい物理グループのオブジェクトの一覧</param>
        public static void Disconnect(Model.PhysicalGroup physicalGroup, Model.PhysicalGroupCollection physicalGroupCollection)
        {
            TryInvoke(() =>
            {
                if (physicalGroup == null)
                {
                    throw new ArgumentNullException("physicalGroup");
                }

                // Disconnect applies the same checks as Connect: a non-null target with a
                // non-empty identifier and a non-null, non-empty list of groups.
                if (physicalGroup.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "physicalGroup.Identifier"));
                }

                if (physicalGroupCollection == null)
                {
                    throw new ArgumentNullException("physicalGroupCollection");
                }

                if (physicalGroupCollection.Count <= 0)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_DATA_FOR_COLLECTION, "physicalGroupCollection"));
                }

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PhysicalGroup physicalGroupDao = t.GetDao<Dao.PhysicalGroup>();
                    // Commit is reached only when the DAO's Disconnect returns normally.
                    physicalGroupDao.Disconnect(physicalGroup, physicalGroupCollection);
                    t.Commit();
                }

                // As in Connect, the returned true is discarded.
                return true;
            });
        }
        #endregion
    }
}
