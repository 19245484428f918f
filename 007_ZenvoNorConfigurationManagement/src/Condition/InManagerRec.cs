using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// The machines a manager or the managers under it manage: the condition
    /// SmartGroupDetailBase.GetRecursiveParentGroupIdCondition puts on a smart group placed under a manager. Each
    /// manager is one filter on the machine's manager, ORed.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.InManagerRec, ValueType = typeof(Guid))]
    public class InManagerRec : Manager
    {
        readonly ConditionFormulaType formula;
        readonly Guid managerId;

        [ConditionInitializer, SupportComparisonValidiate]
        public InManagerRec(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            this.formula = formula;
            this.managerId = value;
        }

        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            this.WhereParams = null;
            SetParam(formula, managerId, null);
            foreach (Guid id in session.GetDao<Dao.Manager>().EnumerateAllGroupInParent(managerId))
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
            WhereParams.Add(new DataFilters() { Target = new WhereTargetData() { TargetField = new TargetColumn("mgr.Identifier", ParamValueType, BitComparison, InitialValue), Formula = formula, ParamValue = value }, Join = join });
        }
    }
}
