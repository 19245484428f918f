using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;


namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 固定情報から物理グループIDを取得し、条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.FixedParentPhysicalGroupId, ValueType = typeof(Guid))]
    public class FixedParentPhysicalGroupId : PhysicalGroup
    {
        /// <summary>
        /// These values are kept until BeforehandGetSqlInternal runs, because building the filters
        /// may need a database session.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentGroupId;
        ElementType _elementType;
        /// <summary>
        /// 引数情報を指定して、<see cref="FixedParentPhysicalGroupId"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素タイプ。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="conditionPattern">条件で使用する演算子のパターン</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public FixedParentPhysicalGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            //first
            _formula = formula;
            // The constructor adds no filter; filters are built only in BeforehandGetSqlInternal.
            _parentGroupId = value;
            // This chooses both the expansion path and the column in SetParam.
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
            //HavingParamsの初期化
            this.HavingParams = null;
            //条件の作成
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
            if (_elementType == ElementType.ServerGroupRelation)
            {
                //指定したサーバグループが所有する物理グループから配下と自分を探す
                Dao.PhysicalGroup dao = session.GetDao<Dao.PhysicalGroup>();
                
                //所有する物理グループと、配下の物理グループを条件生成
                ConditionJoinType? join = null;
                // Each group ID returned becomes one filter. The first has no join and the rest
                // are joined with Or, so the condition matches any of them. If the enumeration
                // returns nothing, no filter is added.
                foreach (Guid id in dao.EnumerateAllGroupInParent(_parentGroupId, 2))
                {
                    // The caller's operator is applied to every ID.
                    SetParam(_formula, id, join);
                    // Every filter after the first is ORed with the one before it.
                    join = ConditionJoinType.Or;
                }
            }
            else
#endif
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
            if (HavingParams == null)
            {
                // BeforehandGetSqlInternal resets this to null beforehand, so each build starts
                // from an empty list and does not pile up filters from earlier runs.
                HavingParams = new List<DataFilters>();
            }

            //使用するカラムの決定
            string column = "";
            // The column depends on the element type: for server definitions it is the relation's
            // physical group ID, otherwise the group's own identifier.
            switch(_elementType)
            {
                // Both server definition kinds compare against phygrprel.PhysicalGroupId.
                case ElementType.ServerDefinition:
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.ServerDefinitionGroup:
#endif
                    //物理グループのリレーションを参照
                    column = "phygrprel.PhysicalGroupId";
                    break;
                // Any other element type compares against phygrp.Identifier.
                default:
                    //その他
                    column = "phygrp.Identifier";
                    break;
            }

            //物理グループは物理グループに関する情報テーブルを作っているので、そこから取得
            //条件と join
            HavingParams.Add(new DataFilters() { Target = new HavingTargetData() { TargetField = new TargetColumn(column, ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}
