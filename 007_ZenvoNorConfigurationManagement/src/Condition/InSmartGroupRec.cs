using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// The machines in a physical group or in the physical groups under it: the condition
    /// SmartGroupDetailBase.GetRecursiveParentGroupIdCondition puts on a smart group placed in a physical group. Each
    /// group is one filter on the machine's physical group, ORed.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.InSmartGroupRec, ValueType = typeof(Guid))]
    public class InSmartGroupRec : PhysicalGroup
    {
        readonly ConditionFormulaType formula;
        readonly Guid groupId;

        [ConditionInitializer, SupportComparisonValidiate]
        public InSmartGroupRec(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            this.formula = formula;
            this.groupId = value;
        }

        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            this.WhereParams = null;
            SetParam(formula, groupId, null);
            foreach (Guid id in session.GetDao<Dao.PhysicalGroup>().EnumerateAllGroupInParent(groupId, null))
            {
                SetParam(formula, id, ConditionJoinType.Or);
            }
        }

        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (WhereParams == null)
            {
                WhereParams = new List<DataFilters>();
            }
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("phygrp.Identifier", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}
