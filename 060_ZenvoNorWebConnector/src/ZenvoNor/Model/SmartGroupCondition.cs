using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ã¹ãã¼ãã°ã«ã¼ãã®æ¤ç´¢æ¡ä»¶ã¢ãã«ã¯ã©ã¹ãæã¤ã¯ã©ã¹ã§ãã
    /// </summary>
    [DataContract(Name = "SmartGroupCondition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SmartGroupCondition : ModelBase
    {
        private SmartGroupCondition[] ConditionListField;
        private int ConditionOrderField;
        private ZenvoNor.ConditionFormulaType FormulaTypeField;
        private string FormulaValueField;
        private Guid IdentifierField;
        private ZenvoNor.ConditionJoinType JoinTypeField;
        private Guid ParentIdField;
        private ZenvoNor.ConditionTargetType TargetTypeField;

        [DataMember]
        public SmartGroupCondition[] ConditionList
        {
            get { return ConditionListField; }
            set { ConditionListField = value; }
        }

        [DataMember]
        public int ConditionOrder
        {
            get { return ConditionOrderField; }
            set { ConditionOrderField = value; }
        }

        [DataMember]
        public ZenvoNor.ConditionFormulaType FormulaType
        {
            get { return FormulaTypeField; }
            set { FormulaTypeField = value; }
        }

        [DataMember]
        public string FormulaValue
        {
            get { return FormulaValueField; }
            set { FormulaValueField = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public ZenvoNor.ConditionJoinType JoinType
        {
            get { return JoinTypeField; }
            set { JoinTypeField = value; }
        }

        [DataMember]
        public Guid ParentId
        {
            get { return ParentIdField; }
            set { ParentIdField = value; }
        }

        [DataMember]
        public ZenvoNor.ConditionTargetType TargetType
        {
            get { return TargetTypeField; }
            set { TargetTypeField = value; }
        }

        public SmartGroupCondition()
        {
        }
    }
}
