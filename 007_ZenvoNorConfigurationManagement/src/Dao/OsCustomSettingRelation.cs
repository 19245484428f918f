/*
 * Gives access to the table that links OS custom settings to targets. Creates and single deletes
 * come from the Relation base class, and DeleteRelated clears the rows that touch a given
 * identifier.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class OsCustomSettingRelation : Relation<Model.OsCustomSettingRelation>
    {
        internal OsCustomSettingRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingRelationTableAdapters.TBL_OsCustomSettingRelationTableAdapter>();
        }

        /// <summary>
        /// 指定した要素とターゲットエンティティとの関連、及びターゲットエンティティそのものを削除する
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes run inside one ModifyModel call. The first removes rows whose setting
            // column matches and the second removes rows whose target column matches, so an
            // identifier used on either side is cleared.
            ModifyModel(
                () =>
                {
                    //OSカスタム設定関連付け情報テーブル
                    ((Adapter.OsCustomSettingRelationTableAdapters.TBL_OsCustomSettingRelationTableAdapter)TableAdapter).DeleteByOsCustomSettingId(elementId);
                    ((Adapter.OsCustomSettingRelationTableAdapters.TBL_OsCustomSettingRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
                });
        }
       
    }
}
