using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using ZenvoNor.ConfigurationManagement.Condition;


namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 固定情報からサーバグループIDを取得し、条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.FixedParentServerGroupId, ValueType = typeof(Guid))]
    public class FixedParentServerGroupId : ServerGroup
    {
        /// <summary>
        /// These are stored so that filter building can wait until a session is available.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentGroupId;
        ElementType _elementType;
        /// <summary>
        /// 引数情報を指定して、<see cref="FixedParentServerGroupId"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">グループID。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="conditionPattern">条件で使用される演算子のパターン。</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public FixedParentServerGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            //first
            _formula = formula;
            // The constructor adds no filter; filters are built only in BeforehandGetSqlInternal.
            _parentGroupId = value;
            // This decides both whether the group is expanded and which column SetParam uses.
            _elementType = elementType;
        }

        /// <summary>
        /// 事前にここでApplyConditionして必要な情報を生成する。
        /// これで生成した条件は、内部でIRelatedParametersというインターフェースを経由して、
        /// 最終条件としてBuildSqlCondition(SqlCondition)で使用される。
        /// </summary>
        /// <param name="session"></param>
        /// <param name="elementType"></param>
        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            //WhereParamsの初期化
            this.WhereParams = null;
            //条件の作成
            if (_elementType == ElementType.ServerGroup)
            {
                //指定したサーバグループが所有するサーバグループと配下を探す
                Dao.ServerGroup dao = session.GetDao<Dao.ServerGroup>();

                //所有するサーバグループと、配下のサーバグループを条件生成
                ConditionJoinType? join = null;
                //クラスタ（=サーバグループとは厳密には違う）が持つサーバグループを取得
                if (_parentGroupId == FixedDummyId.OperationTopDummyId)
                {
                    //Clusterが親の場合
                    foreach (ZenvoNor.Model.ServerGroup serverGroup in dao.EnumerateRelated(dao.Read(_parentGroupId)))
                    {
                        // When the parent is FixedDummyId.OperationTopDummyId, each related server
                        // group's Identifier becomes one filter.
                        SetParam(_formula, serverGroup.Identifier, join);
                        // Only the first filter has no join; every later one is ORed, so any
                        // listed group matches.
                        join = ConditionJoinType.Or;
                    }
                }
                else
                {
                    //配下のサーバグループを取得
                    foreach (Guid id in dao.EnumerateAllGroupInParent(_parentGroupId, 2))
                    {
                        // For any other parent, the IDs come from EnumerateAllGroupInParent with 2
                        // as the second argument. Each ID becomes one filter, ORed after the
                        // first.
                        SetParam(_formula, id, join);
                        // Every filter after the first is joined with Or.
                        join = ConditionJoinType.Or;
                    }
                }
            }
            else
            {
                //普通の方法
                SetParam(_formula, _parentGroupId, null);
            }
        }

        /// <summary>
        /// このインスタンスに条件を追加します。
        /// 必ず親クラスに呼ばれるメソッドです。
        /// </summary>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="join">条件値計算式と条件値を指定したあと、次の条件値計算式と条件値の指定がある場合にどの様式で 2 つを結合するかを表す値。</param>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            //条件値リスト
            if (WhereParams == null)
            {
                // This list is nulled at the start of each build, so the filters come only from
                // the current run.
                WhereParams = new List<DataFilters>();
            }

            //使用するカラムの決定
            string column = "";
            // The same column mapping as ServerGroupId: cluster and default use svrgrp.Identifier,
            // relations use grprel.GroupId, and server definitions use svrdef.OwnerGroupId.
            switch(_elementType)
            {
                // Cluster elements compare the group's own identifier.
                case ElementType.ServerGroup:
                    //クラスタ（という名のサーバグループ）
                    column = "svrgrp.Identifier";
                    break;
                // Relation rows compare grprel.GroupId.
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.ServerGroupRelation:
                    //サーバグループとサーバグループのリレーション
                    column = "grprel.GroupId";
                    break;
#endif
                // Both server definition kinds compare the owner group ID.
                case ElementType.ServerDefinition:
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.ServerDefinitionGroup:
#endif
                    //サーバ定義は自分が持つオーナーグループIDを参照
                    column = "svrdef.OwnerGroupId";
                    break;
                // Unlisted element types fall back to svrgrp.Identifier.
                default:
                    //その他
                    column = "svrgrp.Identifier";
                    break;
            }

            //条件と join
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn(column, ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}
