namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Poolマシン情報
    /// </summary>
    public abstract class PoolMachineRel : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public PoolMachineRel(ElementType elementType)
            : base(elementType) { }
    }
}
