/*
 * Reads the logical disk relation that links a server definition to a disk partition. Read checks
 * both models inside the TryInvoke lambda, fetches the relation through the DAO of a Cmdb.Default
 * transaction that is never committed, and casts the returned object back with `as`.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using ConfigurationManagement;
    using ConfigurationManagement.Dao;
    using Model;

    /// <summary>
    /// LogicalDiskRelation 関連モデルの入出力クラスです。
    /// </summary>
    public class LogicalDiskRelation : DataAccessBase<Model.LogicalDiskRelation, LogicalDiskRelationCollection>
    {
        #region メソッド

        #region Read

        /// <summary>
        /// LogicalDiskRelation を取得し、返送します。
        /// </summary>
        /// <param name="serverDefinition">サーバ定義モデルクラス</param>
        /// <param name="diskPartition">ディスク パーティション モデルクラス</param>
        /// <returns>LogicalDiskRelation</returns>
        /// <exception cref="System.ArgumentNullException">引数が null です。</exception>
        /// <exception cref="System.ArgumentException">引数の値が不正です。</exception>
        /// <exception cref="DataAccessException">対象の取得に失敗した場合</exception>
        public static Model.LogicalDiskRelation Read(Model.ServerDefinition serverDefinition, Model.DiskPartition diskPartition)
        {
            return TryInvoke(() =>
            {
                // The checks run in order, server definition first, so when both arguments are
                // invalid the exception names serverDefinition.
                if (null == serverDefinition)
                {
                    throw new System.ArgumentNullException("serverDefinition");
                }

                if (serverDefinition.Identifier == Guid.Empty)
                {
                    // string.Format with a null provider uses the current culture, the same result
                    // as passing CultureInfo.CurrentCulture.
                    throw new System.ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "serverDefinition.Identifier"));
                }

                if (null == diskPartition)
                {
                    throw new System.ArgumentNullException("diskPartition");
                }

                if (diskPartition.Identifier == Guid.Empty)
                {
                    throw new System.ArgumentException(
                        string.Format(null, Resource.NOT_APPOINT_IDENTIFIER, "diskPartition.Identifier"));
                }

                Model.LogicalDiskRelation result;

                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var dao = transaction.GetDao<ConfigurationManagement.Dao.LogicalDiskRelation>();
                    // Only the two identifiers reach the DAO, so no other property of either model
                    // affects the lookup; the DAO result is returned unchanged after the
                    // transaction is disposed.
                    result = dao.Read(serverDefinition.Identifier, diskPartition.Identifier);
                }

                return result;
            })
            as Model.LogicalDiskRelation;
        }
        #endregion

        #endregion
    }
}
