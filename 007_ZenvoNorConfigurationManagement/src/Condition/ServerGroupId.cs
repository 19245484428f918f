using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;

using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// サーバグループに応じた条件を指定します。
    /// </summary>
    [Condition(TargetType = ConditionTargetType.ServerGroupId, ValueType = typeof(Guid))]
    public class ServerGroupId : ServerGroup
    {
        //要素の保持
        ElementType _elementType;
        /// <summary>
        /// 引数情報を指定して、<see cref="ServerGroupId"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="elementType">要素タイプ。</param>
        /// <param name="formula">条件値計算式。</param>
        /// <param name="value">条件値。</param>
        /// <param name="conditionPattern">条件で使用する演算子のパターン。</param>
        [ConditionInitializer, SupportComparisonValidiate]
        public ServerGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // This must be stored before SetParam is called, because SetParam chooses the column
            // from this field.
            _elementType = elementType;
            // Only a single value is added, with no join, so the condition holds one filter.
            SetParam(formula, value, null);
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
                // Created on first use; repeated calls add more filters.
                WhereParams = new List<DataFilters>();
            }

            //使用するカラムの決定
            string column = "";
            // The compared column depends on which element is being queried. The same group ID is
            // matched against the group itself, a relation row, or a server definition's owner
            // group.
            switch(_elementType)
            {
                // Cluster and the default case both use svrgrp.Identifier.
                case ElementType.ServerGroup:
                    //クラスタ（という名のサーバグループ）
                    column = "svrgrp.Identifier";
                    break;
                // For relation rows, the ID is matched against grprel.GroupId.
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.ServerGroupRelation:
                    //サーバグループとサーバグループのリレーション
                    column = "grprel.GroupId";
                    break;
#endif
                // Both server definition kinds compare against the owner group they reference, not
                // against a group table.
                case ElementType.ServerDefinition:
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.ServerDefinitionGroup:
#endif
                    //サーバ定義は自分が持つオーナーグループIDを参照
                    column = "svrdef.OwnerGroupId";
                    break;
                // Any element type not listed falls back to the group's own identifier.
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
