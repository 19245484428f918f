using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class ConditionXml
    {

        private string joinTypeField;

        private string targetTypeField;

        private string formulaTypeField;

        private string formulaValueField;

        private ConditionXml[] conditionXml1Field;

        /// <remarks/>
        public string JoinType
        {
            get
            {
                return this.joinTypeField;
            }
            set
            {
                this.joinTypeField = value;
            }
        }

        /// <remarks/>
        public string TargetType
        {
            get
            {
                return this.targetTypeField;
            }
            set
            {
                this.targetTypeField = value;
            }
        }

        /// <remarks/>
        public string FormulaType
        {
            get
            {
                return this.formulaTypeField;
            }
            set
            {
                this.formulaTypeField = value;
            }
        }

        /// <remarks/>
        public string FormulaValue
        {
            get
            {
                return this.formulaValueField;
            }
            set
            {
                this.formulaValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ConditionXml")]
        public ConditionXml[] ConditionXml1
        {
            get
            {
                return this.conditionXml1Field;
            }
            set
            {
                this.conditionXml1Field = value;
            }
        }

        public ConditionXml() { }

        /// <summary>
        /// SmartGroupCondition のコンストラクタ
        /// </summary>
        /// <param name="modelCondition">モデルとしての条件情報</param>
        internal ConditionXml(SmartGroupCondition modelCondition)
        {
            if (modelCondition.JoinType != 0)
            {
                JoinType = Convert.ToString(modelCondition.JoinType);
            }
            else
            {
                TargetType = Convert.ToString(modelCondition.TargetType);
                FormulaType = Convert.ToString(modelCondition.FormulaType);
                FormulaValue = modelCondition.FormulaValue;
            }

            if (modelCondition.ConditionList != null)
            {
                ConditionXml1 = new ConditionXml[modelCondition.ConditionList.Count];
                for (int i = 0; i < modelCondition.ConditionList.Count; i++)
                {
                    ConditionXml1[i] = new ConditionXml(modelCondition.ConditionList[i]);
                }
            }
        }

        /// <summary>
        /// ModelのSmartGroupCondition作成
        /// </summary>
        /// <returns>条件情報</returns>
        internal SmartGroupCondition createModel()
        {
            SmartGroupCondition condition = new SmartGroupCondition();
            if (JoinType != null)
            {
                condition.JoinType = (ConditionJoinType)ConditionUtility.ConvertValue(JoinType, typeof(ConditionJoinType));
            }
            if (TargetType != null)
            {
                condition.TargetType = (ConditionTargetType)ConditionUtility.ConvertValue(TargetType, typeof(ConditionTargetType));
            }
            if (FormulaType != null)
            {
                condition.FormulaType = (ConditionFormulaType)ConditionUtility.ConvertValue(FormulaType, typeof(ConditionFormulaType));
            }
            condition.FormulaValue = getFormulaValue(condition.TargetType);
            if (ConditionXml1 != null)
            {
                condition.ConditionList = new List<SmartGroupCondition>();
                for (int i = 0; i < ConditionXml1.Length; i++)
                {
                    condition.ConditionList.Add(ConditionXml1[i].createModel());
                }
            }

            return condition;
        }


        /// <summary>
        /// 条件値の文字列を取得
        /// </summary>
        /// <returns>条件値</returns>
        private string getFormulaValue(ConditionTargetType targetType)
        {

            object formulaValue = null;
            if (targetType != 0)
            {
                Type valueType = ConditionUtility.GetConditionValueType(targetType);
                if (!valueType.IsEnum)
                {
                    // 文字列、数値、ブール値はそのまま入れる
                    formulaValue = ConditionUtility.ConvertValue(FormulaValue, valueType);
                }
                else
                {
                    // 列挙型は合わせて変更する
                    formulaValue = Convert.ToInt32(ConditionUtility.ConvertValue(FormulaValue, valueType));
                }
            }
            return Convert.ToString(formulaValue);
        }

        /// <summary>
        /// ログ書き込み
        /// </summary>
        /// <param name="indent">インデントの数</param>
        internal void writeXmlLog(int indent)
        {

            string indentWriter = "    ";
            string indentString = "";
            for (int i = 0; i < indent; i++)
            {
                indentString += indentWriter;
            }

            Console.WriteLine(indentString + "===== ConditionXmlInfo ==================================================");
            Console.WriteLine(JoinType == null ? indentString + "JoinType = null" : indentString + "JoinType = " + JoinType.ToString());
            Console.WriteLine(TargetType == null ? indentString + "TargetType = null" : indentString + "TargetType = " + TargetType.ToString());
            Console.WriteLine(FormulaType == null ? indentString + "FormulaType = null" : indentString + "FormulaType = " + FormulaType.ToString());
            Console.WriteLine(FormulaValue == null ? indentString + "FormulaValue = null" : indentString + "FormulaValue = " + FormulaValue.ToString());
            if (ConditionXml1 != null)
            {
                indent++;
                foreach (ConditionXml condXml in ConditionXml1)
                {
                    condXml.writeXmlLog(indent);
                }
                indent--;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class SmartGroupXml
    {

        private string nameField;

        private string nodeCapabilityField;

        private ConditionXml[] conditionXmlField;

        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string NodeCapability
        {
            get
            {
                return this.nodeCapabilityField;
            }
            set
            {
                this.nodeCapabilityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ConditionXml")]
        public ConditionXml[] ConditionXml
        {
            get
            {
                return this.conditionXmlField;
            }
            set
            {
                this.conditionXmlField = value;
            }
        }

        public SmartGroupXml() { }

        /// <summary>
        /// SmartGroupXmlのコンストラクタ
        /// </summary>
        internal SmartGroupXml(PhysicalGroup modelGroup, SmartGroupCondition modelCondition)
        {
            Name = modelGroup.Name;
            NodeCapability = modelGroup.NodeCapability.ToString();

            if (modelCondition != null)
            {
                this.ConditionXml = new ConditionXml[1];
                this.ConditionXml[0] = new ConditionXml(modelCondition);
            }
        }

        /// <summary>
        /// ModelのSmartGroup作成
        /// </summary>
        /// <returns>スマートグループ</returns>
        internal PhysicalGroup createModel()
        {
            PhysicalGroup group = new PhysicalGroup()
            {
                Name = Name,
                NodeCapability = (NodeCapability)ConditionUtility.ConvertValue(NodeCapability, typeof(NodeCapability)),
                Uuid = Guid.Empty,
                Type = PhysicalGroupType.SmartGroup,
                SerialNo = null,
                Capacity = 0,
                Description = null,
                ManagedStatus = ManagedStatus.Active,
                SubstanceFlag = false,
                NodeType = NodeType.SmartGroup
            };

            return group;
        }

        /// <summary>
        /// ModelのSmartGroupCondition作成
        /// </summary>
        /// <returns>条件情報</returns>
        internal SmartGroupCondition createConditionModel()
        {
            SmartGroupCondition condition = null;

            if (this.ConditionXml == null) return condition;

            if (this.ConditionXml.Length > 1)
            {
                throw new ExecuteException(string.Format(CultureInfo.InvariantCulture,
                                                         Resource.ExecuteExceptionMessageSpecifiedFileFormatIllegal));
            }
            condition = this.ConditionXml[0].createModel();
            return condition;
        }

        /// <summary>
        /// ログ書き込み
        /// </summary>
        internal void writeXmlLog()
        {

            Console.WriteLine("===== GroupInfo ==================================================");
            Console.WriteLine(Name == null ? "    Name = null" : "    Name = " + Name.ToString());
            Console.WriteLine(NodeCapability == null ? "    NodeCapability = null" : "    NodeCapability = " + NodeCapability.ToString());

            if (ConditionXml != null)
            {
                for (int i = 0; i < ConditionXml.Length; i++)
                {
                    ConditionXml[i].writeXmlLog(1);
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class SmartGroupListXml
    {

        private string viewTypeField;

        private SmartGroupXml[] smartGroupXmlField;

        private List<SmartGroupXml> tempList;

        /// <remarks/>
        public string ViewType
        {
            get
            {
                return this.viewTypeField;
            }
            set
            {
                this.viewTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SmartGroupXml")]
        public SmartGroupXml[] SmartGroupXml
        {
            get
            {
                return this.smartGroupXmlField;
            }
            set
            {
                this.smartGroupXmlField = value;
            }
        }

        public SmartGroupListXml() { }

        /// <summary>
        /// SmartGroupListXmlのコンストラクタ
        /// </summary>
        /// <param name="viewType">ビュー名</param>
        internal SmartGroupListXml(string viewType)
        {
            ViewType = viewType;
        }

        /// <summary>
        /// スマートグループを追加する
        /// </summary>
        /// <param name="modelGroup">スマートグループ</param>
        /// <param name="modelCondition">スマートグループ条件情報</param>
        internal void AppendSmartGroup(PhysicalGroup modelGroup, SmartGroupCondition modelCondition)
        {
            if (tempList == null)
            {
                tempList = new List<SmartGroupXml>();
            }

            tempList.Add(new SmartGroupXml(modelGroup, modelCondition));

            SmartGroupXml = tempList.ToArray();
        }

        /// <summary>
        /// ログ書き込み
        /// </summary>
        internal void writeXmlLog()
        {
            Console.WriteLine("===== XmlInfo ==================================================");
            Console.WriteLine("ViewType = " + ViewType.ToString());
            for (int i = 0; i < SmartGroupXml.Length; i++)
            {
                SmartGroupXml[i].writeXmlLog();
            }
        }
    }
}
