/*
 * Reads values under the ResourcePoolMonitor key of HKEY_LOCAL_MACHINE.
 */
namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// PvmAgentResourcePoolMonitorが記録するレジストリへのアクセスを提供する。
    /// </summary>
    public static class MonitorRegistry
    {
        private const string registryPath = @"SOFTWARE\CALTETIX\PVM\ResourcePoolMonitor";

        /// <summary>
        /// 引数のキーから値を取得する。
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="key">レジストリキー</param>
        /// <param name="defaultValue">取得で来なかった場合の既定値</param>
        /// <returns>キーを元に取得したレジストリ上の値。失敗した場合は既定値。</returns>
        public static T GetValue<T>(string key, T defaultValue)
        {
            // Delegates with this fixed path, so any failed read returns defaultValue.
            return EngineRegistry.GetValue<T>(registryPath, key, defaultValue);
        }
    }
}
