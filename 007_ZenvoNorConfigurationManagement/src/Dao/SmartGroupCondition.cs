/*
 * Manages smart group conditions, which form a tree: a condition whose ParentId is Guid.Empty is a
 * top node and links to a physical group through a PhysicalGroupRelation. CreateCondition saves a
 * condition and then walks its ConditionList depth first, and ConnectTopNode adds the group link.
 * Deleting by group enumerates the group's conditions and sends each through the overridden
 * Delete, which removes a top node's group relations before its row.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.SmartGroupConditionTableAdapters;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// スマートグループ条件管理クラス
    /// </summary>
    public class SmartGroupCondition : Element<ZenvoNor.Model.SmartGroupCondition>
    {
        internal SmartGroupCondition( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_SmartGroupConditionTableAdapter>(); }

        /// <summary>
        /// 引数で渡されたスマートグループに紐付いた全てのスマートグループ条件を抽出し返す
        /// </summary>
        public IEnumerable<ZenvoNor.Model.SmartGroupCondition> Enumerate( Guid smartGroupId )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowArgumentException( Utility.GetMethodName(), smartGroupId, "smartGroupId" );
                return ( TableAdapter as TBL_SmartGroupConditionTableAdapter ).Enumerate(smartGroupId);
            } );
        }

        /// <summary>
        /// 親条件の場合は物理グループとのリレーションを削除した上で条件を削除する
        /// </summary>
        public override void Delete( ZenvoNor.Model.SmartGroupCondition model )
        {
            ModifyModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                PhysicalGroupRelation dao = Session.GetDao<PhysicalGroupRelation>();

                // Only top nodes have relations to a physical group, so child conditions skip
                // straight to the row delete.
                if ( model.ParentId == Guid.Empty )
                {
                    dao.DeleteRelated( model.Identifier );
                }

            } );
            // Runs after the relation delete, so the group link is gone before the condition row
            // is removed.
            base.Delete( model );
        }

        /// <summary>
        /// 引数で渡されたスマートグループに関連するスマートグループ条件を削除
        /// </summary>
        public void Delete( ZenvoNor.Model.PhysicalGroup smartGroup )
        {
            // Each condition returned for the group goes through the override above, so every top
            // node also loses its relations.
            IEnumerable<ZenvoNor.Model.SmartGroupCondition> models = Enumerate( smartGroup.Identifier );
            foreach ( ZenvoNor.Model.SmartGroupCondition model in models )
            {
                Delete( model );
            }
        }

        /// <summary>
        /// 引数で渡されたスマートグループ条件を再帰登録する
        /// </summary>
        public void CreateCondition( Model.SmartGroupCondition model )
        {
            // The parent is saved before its children are visited. Each child then takes
            // model.Identifier as its ParentId. The top model's own ParentId is left as the caller
            // set it.
            Create( model );
            if ( model.ConditionList != null )
            {
                foreach ( Model.SmartGroupCondition child in model.ConditionList )
                {
                    child.ParentId = model.Identifier;
                    // Recursion goes one level deeper for each nesting level in ConditionList. A
                    // null list ends the branch.
                    CreateCondition( child );
                }
            }
        }

        /// <summary>
        /// 親条件と物理グループを繋ぐリレーションを作成
        /// </summary>
        public void ConnectTopNode( ZenvoNor.Model.SmartGroupCondition smartGroupCondition, ZenvoNor.Model.PhysicalGroup smartGroup )
        {
            ModifyModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), smartGroupCondition, "smartGroupCondition" );
                Utility.ThrowNullException( Utility.GetMethodName(), smartGroup, "smartGroup" );

                // The relation pairs the group's Identifier with the top condition's Identifier.
                // Nothing here checks whether that condition is really a top node.
                Model.PhysicalGroupRelation relation = new Model.PhysicalGroupRelation( smartGroup.Identifier, smartGroupCondition.Identifier );
                PhysicalGroupRelation dao = Session.GetDao<PhysicalGroupRelation>();
                dao.Create( relation );
            } );
        }
    }
}
