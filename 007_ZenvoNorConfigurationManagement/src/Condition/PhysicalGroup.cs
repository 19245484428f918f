namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// 物理ツリーのグループ
    /// </summary>
    public abstract class PhysicalGroup : Core.ParamCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public PhysicalGroup(ElementType elementType)
            : base(elementType) { }
    }
}
