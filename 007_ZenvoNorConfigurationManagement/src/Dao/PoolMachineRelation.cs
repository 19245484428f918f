/*
 * Relation DAO for server group and machine pairs, adding one bulk delete to the inherited
 * relation handling. DeleteRelated removes rows where the given Guid is the server group id and
 * rows where it is the machine id.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PoolMachineRelationTableAdapters;

/**
 * @file   PoolMachineRelation.cs
 *
 * @brief  PoolMachineRelation クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /**
     * @brief  プールマシン情報の機能を提供します。
     */
    public class PoolMachineRelation : Relation<ZenvoNor.Model.PoolMachineRelation> {

        internal PoolMachineRelation(Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<TBL_PoolMachineRelationTableAdapter>();
        }

        /**
         *  @brief  指定した要素に紐づくマシン情報を削除する。
         *
         *  @param[in]  elementId  要素の ID。
         */
        public void DeleteRelated(Guid elementId)
        {
            // Two deletes run in one command, server group side first, so a single identifier
            // clears the element's rows on either side of the relation.
            ModifyModel(new ModifyCommand(
                () =>
                {
                    ((TBL_PoolMachineRelationTableAdapter)TableAdapter).DeleteByServerGroupId(elementId);
                    ((TBL_PoolMachineRelationTableAdapter)TableAdapter).DeleteByMachineId(elementId);
                }
            ));
        }
    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
