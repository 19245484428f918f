namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// パーツ(ディスク)
    /// </summary>
    public abstract class DiskPartitionType : Isolated
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">エレメント階層</param>
        public DiskPartitionType(ElementType elementType)
            : base(elementType) { }
    }
}
