namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 孤立条件
    /// </summary>
    public abstract class Isolated : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public Isolated(ElementType elementType)
            : base(elementType) { }
    }
}
