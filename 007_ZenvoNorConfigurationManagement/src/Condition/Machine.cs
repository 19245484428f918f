namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// マシン
    /// </summary>
    public abstract class Machine : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public Machine(ElementType elementType)
            : base(elementType) { }
    }
}
