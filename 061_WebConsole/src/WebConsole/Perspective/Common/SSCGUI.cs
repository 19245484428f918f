using System;



using ZenvoNor;
using ZenvoNor.UniversalConnector;

using ZenvoNor.DataAccess;


namespace WebConsole.Perspective.Common
{
    #region TALTANORSmartGroup
    /// <summary>
    /// Data shape for a rule-based smart group: a name, a join type, target groups and the
    /// condition results. It holds no logic; every member is a plain get/set pair, so null arrays
    /// pass through unchanged.
    /// </summary>
    public class TALTANORSmartGroup
    {
        private string groupName;
        /// <summary>
        /// Kept as an int here, while TALTANORConditionFormula.JoinType is a string, so the two cannot
        /// be assigned to each other without a conversion.
        /// </summary>
        private int joinType;
        private TALTANORTargetGroup[] targetGroup;
        private WebConsole.Serialize.TALTANORConditionResult[] conditions;

        /// <summary>
        /// GroupName
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public int JoinType
        {
            get { return joinType; }
            set { joinType = value; }
        }

        /// <summary>
        /// 新しいデータタイプSSCTargetGroup
        /// </summary>
        public TALTANORTargetGroup[] TargetGroup
        {
            get { return targetGroup; }
            set { targetGroup = value; }
        }

        /// <summary>
        /// Conditions is a WebConsole.Serialize type, unlike the other members of this file, so
        /// this class depends on the Serialize namespace.
        /// </summary>
        public WebConsole.Serialize.TALTANORConditionResult[] Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

    }
    #endregion

    #region  TALTANORTargetGroup
    /// <summary>
    /// Groups condition targets under an index. Sorting an array or list of these orders by
    /// TargetGroupId alone, so two groups with equal ids compare as equal whatever their names or
    /// targets.
    /// </summary>
    public class TALTANORTargetGroup : IComparable
    {
        private int targetGroupId;
        private string targetGroupName;
        private TALTANORConditionTarget[] targets;

        /// <summary>
        /// TargetGroup Index
        /// </summary>
        public int TargetGroupId
        {
            get { return targetGroupId; }
            set { targetGroupId = value; }
        }

        /// <summary>
        /// Condition combination relation display name (not operation parameter)
        /// </summary>
        public string TargetGroupName
        {
            get { return targetGroupName; }
            set { targetGroupName = value; }
        }

        /// <summary>
        /// Condition Result
        /// </summary>
        public TALTANORConditionTarget[] Targets
        {
            get { return targets; }
            set { targets = value; }
        }

        /// <summary>
        /// Implements the CompareTo() method that is part of the IComparable interface.
        /// this method compares the current instance of type TALTANORTargetGroup with
        /// the instance passed in by argument "obj" based on TargetGroupId
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // A null or foreign-typed argument throws InvalidCastException rather than being
            // ordered first, so a mixed or null-containing collection cannot be sorted.
            if (!(obj is TALTANORTargetGroup))
            {
                throw new InvalidCastException("This object is not of type TALTANORTargetGroup");
            }

            TALTANORTargetGroup objTargetGroup = (TALTANORTargetGroup)obj;
            // Int32.CompareTo is used instead of subtraction, so large opposite-signed ids cannot
            // overflow into the wrong sign.
            return (this.TargetGroupId.CompareTo(objTargetGroup.TargetGroupId));
        }
    }
    #endregion

    #region TALTANORConditionTarget
    /// <summary>
    /// One selectable condition item. FormulaValue is typed object, so callers must know the
    /// expected runtime type from TargetType.
    /// </summary>
    public class TALTANORConditionTarget
    {
        private string targetName;
        private TALTANORConditionFormula[] candidateFormulas;
        private object formulaValue;
        private bool isSelected;
        private string targetType;

        /// <summary>
        /// Condition item name
        /// </summary>
        public string TargetName
        {
            get { return targetName; }
            set { targetName = value; }
        }


        /// <summary>
        /// Candidate comparison formulas
        /// </summary>
        public TALTANORConditionFormula[] CandidateFormulas
        {
            get { return candidateFormulas; }
            set { candidateFormulas = value; }
        }

        /// <summary>
        /// Comparison target value
        /// </summary>
        public object FormulaValue
        {
            get { return formulaValue; }
            set { formulaValue = value; }
        }

        /// <summary>
        /// Selection state lives on both the target and each candidate formula; nothing here keeps
        /// the two consistent.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public string TargetType
        {
            get { return targetType; }
            set { targetType = value; }
        }
    }
    #endregion

    #region  TALTANORConditionFormula
    /// <summary>
    /// TALTANORConditionFormula 的摘要説明です。
    /// </summary>
    public class TALTANORConditionFormula
    {
        private string formulaName;
        private bool needFormulaValue;
        private bool isSelected;
        private string joinType;

        /// <summary>
        /// Comparison Method
        /// compare method name
        /// </summary>
        public string FormulaName
        {
            get { return formulaName; }
            set { formulaName = value; }
        }

        /// <summary>
        /// FormulaValue is required or not required
        /// </summary>
        public bool NeedFormulaValue
        {
            get { return needFormulaValue; }
            set { needFormulaValue = value; }
        }
        /// <summary>
        /// Whether this formula is selected
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        /// <summary>
        /// String join type, unlike the int JoinType on TALTANORSmartGroup.
        /// </summary>
        public string JoinType
        {
            get { return joinType; }
            set { joinType = value; }
        }
    }
    #endregion
}
