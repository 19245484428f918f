/*
 * Stores and removes links between managers and their targets through the
 * TBL_ManagerRelationTableAdapter that the constructor takes from the session. The Manager Dao
 * calls it to create, update and delete these links, and each operation here runs through the
 * inherited ModifyModel.
 */
using ZenvoNor.ConfigurationManagement.Adapter.ManagerRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// マネージャ間リレーション操作Daoクラス
    /// </summary>
    public class ManagerRelation :
        Relation<ZenvoNor.Model.ManagerRelation>
    {
        /// <summary>
        /// インスタンスの初期化を行います
        /// </summary>
        /// <param name="session">所属するセッション</param>
        internal ManagerRelation(Transaction session)
            : base(session)
        {
            // Every method below casts TableAdapter back to this concrete adapter type.
            TableAdapter = session.GetAdapter<TBL_ManagerRelationTableAdapter>();
        }

        /// <summary>
        /// 双方向でのリレーション情報を削除します
        /// </summary>
        /// <param name="model">削除対象のリレーション</param>
        public void DeleteWithReverse(ZenvoNor.Model.ManagerRelation model)
        {
            // Manager.Disconnect calls this once per pair, so the adapter removes the relation in
            // both orders.
            ModifyModel(
                delegate
                {
                    ((TBL_ManagerRelationTableAdapter)TableAdapter).DeleteWithReverse(model);
                });
        }

        /// <summary>
        /// ManagerRelationを更新します
        /// </summary>
        /// <param name="model">更新対象の操作</param>
        public override void Update(ZenvoNor.Model.ManagerRelation model)
        {
            // This override routes updates to the adapter's own Update(model), which
            // Manager.SetManagementKey uses to write a key.
            ModifyModel(
                delegate
                {
                    ((TBL_ManagerRelationTableAdapter)TableAdapter).Update(model);
                });
        }

        /// <summary>
        /// 指定管理/監視サーバに関連する、機器・サーバ、エージェントを削除します
        /// </summary>
        /// <param name="elementId">管理/監視サーバのデータ</param>
        public void DeleteRelated(System.Guid elementId)
        {
            // Deletes by manager id and then by target id, removing every relation with elementId
            // on either side. Manager.Delete calls this before deleting the manager row.
            ModifyModel(
                delegate
                {
                    ((TBL_ManagerRelationTableAdapter)TableAdapter).DeleteByManagerId(elementId);
                    ((TBL_ManagerRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
                });
        }
    }
}
