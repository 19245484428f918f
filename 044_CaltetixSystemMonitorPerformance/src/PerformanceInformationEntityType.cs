namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// プロバイダタイプを表す
    /// </summary>
    public enum PerformanceInformationEntityType
    {
        /// <summary>
        /// Builtin
        /// </summary>
        Builtin,

        /// <summary>
        /// Custom
        /// </summary>
        Custom,
        /// <summary>
        /// Linuxの監視項目
        /// </summary>
        Linux,

        /// <summary>
        /// Xenの監視項目
        /// </summary>
        Xen
    }
}
