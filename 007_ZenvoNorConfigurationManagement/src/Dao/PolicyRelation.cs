/*
 * Relation DAO for policy attachments, adding one bulk delete to the inherited relation handling.
 * Policy.Connect and Policy.Disconnect create and delete its rows, and Policy.Delete calls
 * DeleteRelated.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PolicyRelationTableAdapters;
using System.Data.SqlClient;

/**
 * @file   PolicyRelation.cs
 *
 * @brief  PolicyRelation クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    public class PolicyRelation : Relation<ZenvoNor.Model.PolicyRelation> {
        internal PolicyRelation(Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<TBL_PolicyRelationTableAdapter>();
        }

        /**
         *  @brief  指定した要素に紐づくポリシー情報を削除する。
         *
         *  @param[in]  elementId  要素の ID。
         */
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes use the same Guid, once as the policy id and once as the target id. One
            // call therefore clears relations where the element is the attached policy as well as
            // those where it is the target. Both run in one command, in that order.
            ModifyModel(new ModifyCommand(
                () =>
                {
                    ((TBL_PolicyRelationTableAdapter)TableAdapter).DeleteByPolicyId(elementId);
                    ((TBL_PolicyRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
                }
            ));
        }
    }
} // namespace ZenvoNor.ConfigurationManagement.Dao
