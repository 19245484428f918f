namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 接続情報取得規則
    /// </summary>
    [System.Flags]
    public enum AcquireConnectionSettingRule
    {
        /// <summary>
        /// 親設定を使用する
        /// </summary>
        UseParentSetting = 0x00,
        /// <summary>
        /// カスタマイズ設定を使用する
        /// </summary>
        UseCustomizeSetting = 0x01,
        /// <summary>
        /// SM設定を使用する
        /// </summary>
        UseSysmonSetting = 0x02,
        /// <summary>
        /// PVM設定を使用する
        /// </summary>
        UsePVMSetting = 0x04
    }
}
