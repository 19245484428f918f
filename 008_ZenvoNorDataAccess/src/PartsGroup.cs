/*
 * Static entry points that look up part groups for a kind of part and attach part groups to a
 * machine kind, each running its body through the inherited TryInvoke. Every method checks its
 * arguments first, then opens a transaction from Cmdb.Default, gets the part group DAO from it and
 * hands the query or link to that DAO. The lookups copy the DAO's results into a new collection
 * and never commit, while Connect commits before the transaction is disposed.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// 部品グループクラス
    /// </summary>
    public class PartsGroup
        : DataAccessBase<Model.PartsGroup, Model.PartsGroupCollection>
    {
        #region メソッド

        /// <summary>
        /// 部品の種類に該当する部品グループを抽出する
        /// </summary>
        /// <param name="parts">部品の種類</param>
        /// <returns>部品グループの一覧</returns>
        public static Model.PartsGroupCollection Enumerate(Model.Parts parts)
        {
            // The lambda's result comes back through TryInvoke and is cast with as, so anything
            // other than a PartsGroupCollection reaches the caller as null instead of throwing.
            return TryInvoke(() =>
            {
                if (parts == null)
                {
                    throw new ArgumentNullException("parts");
                }

                // A non-null part with an empty Guid is rejected before any transaction is opened;
                // the message comes from the NOT_APPOINT_IDENTIFIER resource with the property
                // path filled in, formatted with the current culture.
                if (parts.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "parts.Identifier"));
                }

                var collection = new Model.PartsGroupCollection();

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                    // The loop runs inside the using block, so every group is taken from the DAO
                    // while the transaction is still open; no Commit is called on this read path.
                    foreach (var group in partsGroupDao.Enumerate(parts))
                    {
                        collection.Add(group);
                    }
                }

                return collection;
            }) as Model.PartsGroupCollection;
        }

        /// <summary>
        /// 部品の種類、部品グループの種類に該当する部品グループを抽出する
        /// </summary>
        /// <param name="parts">部品の種類</param>
        /// <param name="type">部品グループの種類</param>
        /// <returns>部品グループの一覧</returns>
        public static Model.PartsGroupCollection Enumerate(Model.Parts parts, PartsGroupType type)
        {
            return TryInvoke(() =>
            {
                if (parts == null)
                {
                    throw new ArgumentNullException("parts");
                }

                if (parts.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "parts.Identifier"));
                }

                var collection = new Model.PartsGroupCollection();

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                    // The group kind is passed to the DAO together with the part; validation and
                    // copying are the same as in the single-argument overload.
                    foreach (var group in partsGroupDao.Enumerate(parts, type))
                    {
                        collection.Add(group);
                    }
                }

                return collection;
            }) as Model.PartsGroupCollection;
        }

        /// <summary>
        /// 設備種類のオブジェクトに部品グループのオブジェクトを所属させる
        /// </summary>
        /// <param name="machine">設備種類のオブジェクト</param>
        /// <param name="partsGroupCollection">設備種類に所属させたい部品グループのオブジェクトの一覧</param>
        public static void Connect(Model.Machine machine, Model.PartsGroupCollection partsGroupCollection)
        {
            TryInvoke(() =>
            {
                if (machine == null)
                {
                    throw new ArgumentNullException("machine");
                }

                if (machine.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "machine.Identifier"));
                }

                if (partsGroupCollection == null)
                {
                    throw new ArgumentNullException("partsGroupCollection");
                }

                // A collection with zero items raises ArgumentException from
                // NOT_DATA_FOR_COLLECTION instead of opening a transaction with nothing to link.
                if (partsGroupCollection.Count <= 0)
                {
                    throw new ArgumentException(
                        string.Format(null, Resource.NOT_DATA_FOR_COLLECTION, "partsGroupCollection"));
                }

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                    partsGroupDao.Connect(machine, partsGroupCollection);
                    // Commit runs only after the DAO call returns; if that call throws, the using
                    // block disposes the transaction without reaching this line.
                    t.Commit();
                }

                // The true value only gives the lambda a result; Connect returns void and discards
                // it.
                return true;
            });
        }
        #endregion
    }
}
