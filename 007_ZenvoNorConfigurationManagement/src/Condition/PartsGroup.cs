namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// パーツグループ
    /// </summary>
    public abstract class PartsGroup : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public PartsGroup(ElementType elementType)
            : base(elementType) { }
    }
}
