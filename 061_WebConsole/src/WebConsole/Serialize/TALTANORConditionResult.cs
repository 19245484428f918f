using System;

namespace WebConsole.Serialize
{
    /// <summary>
    /// 判断结果类
    /// </summary>
    public class TALTANORConditionResult:TALTANORDataType
    {

        #region 需要进行序列化的属性

        /// <summary>
        /// 类型
        /// </summary>
        private String target;

        /// <summary>
        /// 公式
        /// </summary>
        private String formula;

        /// <summary>
        /// 公式值
        /// </summary>
        private Object formulaValue;

        /// <summary>
        /// 联合方式
        /// </summary>
        private String joinType;

        /// <summary>
        /// 类型
        /// </summary>
        [Serialize(true)]
        public String Target
        {
            // All four properties carry Serialize(true), so the converter writes and reads each of
            // them; an empty string here is left out of the JSON.
            get { return target; }
            set { target = value; }
        }

        /// <summary>
        /// 公式
        /// </summary>
        [Serialize(true)]
        public String Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        /// <summary>
        /// 公式值
        /// </summary>
        [Serialize(true)]
        public Object FormulaValue
        {
            // On reading, this receives whatever value the serializer parsed from JSON, such as a
            // string, a number, a dictionary or an array, with no conversion.
            get { return formulaValue; }
            set { formulaValue = value; }
        }

        /// <summary>
        /// 联合方式
        /// </summary>
        [Serialize(true)]
        public String JoinType
        {
            get { return joinType; }
            set { joinType = value; }
        }

        #endregion
    }
}
