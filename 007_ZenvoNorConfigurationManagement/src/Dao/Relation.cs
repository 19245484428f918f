/*
 * Base class for link DAOs whose rows are identified by a pair of keys rather than a single
 * ElementId. Read hands both keys to IRelationTableAdapter<T>, and Create and Delete pass the
 * model straight to the adapter inside ModifyModel. Unlike Element<T>, nothing here touches
 * extended parameters, tags, custom properties, role references or an update timestamp, so links
 * are added and removed without that bookkeeping.
 */
using System;

using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 要素情報 のデータアクセスを行うクラスです
    /// </summary>
    /// <typeparam name="T">ConfigurationManagement.Model.ModelBaseを継承する型</typeparam>
    public abstract class Relation<T> : DaoBase<T>
        where T : ModelBase
    {
        /// <summary>
        /// コンストラクション
        /// </summary>
        /// <param name="session">Transaction</param>
        protected Relation(Transaction session)
            : base(session)
        { }

        /// <summary>
        /// 指定したオブジェクトを永続化要素から取得します
        /// </summary>
        /// <param name="primaryKey">対象オブジェクトのElementId</param>
        /// <param name="secondaryKey">対象オブジェクトのElementId</param>
        /// <returns>取得したオブジェクトを返却</returns>
        public virtual T Read(Guid primaryKey, Guid secondaryKey)
        {
            return ReadModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), primaryKey, "primaryKey");
                Utility.ThrowNullException(Utility.GetMethodName(), secondaryKey, "secondaryKey");
                // The two keys are passed to the adapter in the order given.
                return ((IRelationTableAdapter<T>)TableAdapter).Read(primaryKey, secondaryKey);
            });
        }

        /// <summary>
        /// 指定したオブジェクトを永続化要素に追加します
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public override void Create(T model)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The model's key values decide what is inserted; Acl.ConnectAcl sends AclRelation
                // models built from (aclIdentifier, targetId) here.
                TableAdapter.Create(model);
            });
        }

        /// <summary>
        ///引数で受けたオブジェクトを永続化要素から削除します
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public override void Delete(T model)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // Only the model's key values are needed, which is why Acl.DisconnectAcl can build
                // a fresh AclRelation instead of reading the stored one.
                TableAdapter.Delete(model);
            });
        }
    }
}
