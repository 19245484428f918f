/*
 * Relation DAO for port relations, adding one bulk delete to the inherited relation handling.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PortRelationTableAdapters;

/**
 * @file   PortRelation.cs
 *
 * @brief  PortRelation クラスを表すソースファイル
 */

using System.Data.SqlClient;
namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     * @brief  リソース関係の機能を提供します。
     */
    public class PortRelation : Relation<ZenvoNor.Model.PortRelation> {
        internal PortRelation(Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<TBL_PortRelationTableAdapter>();
        }

        /**
         *  @brief  指定した要素に紐づくポート情報を削除する。
         *
         *  @param[in]  elementId  要素の ID。
         */
        public void DeleteRelated(Guid elementId)
        {
            // The same Guid is matched first as the port id and then as the target id, inside one
            // command. One call thus removes the element's relations on both the port side and the
            // target side.
            ModifyModel(new ModifyCommand(
                () =>
                {
                    ((TBL_PortRelationTableAdapter)TableAdapter).DeleteByPortId(elementId);
                    ((TBL_PortRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
                }
            ));
        }
    }
} // namespace ZenvoNor.ConfigurationManagement.Dao
