namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// プロバイダタイプを表す
    /// </summary>
    public enum ProviderType
    {
        /// <summary>
        /// Windows用プロバイダ
        /// </summary>
        Windows = 1,

        /// <summary>
        /// VMware ESXホスト用プロバイダ
        /// </summary>
        VMwareEsxHost,

        /// <summary>
        /// VMware ESXゲストOS用プロバイダ
        /// </summary>
        VMwareEsxGuest,

        /// <summary>
        /// スクリプトプロバイダ
        /// </summary>
        Script
    };
}
