namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// パーツ
    /// </summary>
    public abstract class Parts : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public Parts(ElementType elementType)
            : base(elementType) { }
    }
}
