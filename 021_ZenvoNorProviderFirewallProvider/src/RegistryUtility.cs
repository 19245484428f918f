/*
 * Reads the SSH response timeout in seconds from the local machine registry and returns it in
 * milliseconds, falling back to 60 seconds.
 */
using Microsoft.Win32;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// プロビジョニング側で取得したレジストリ情報をロードするクラスです。
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// PvmのSSHサーバー情報が格納されているレジストリパス
        /// </summary>
        private const string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\NetworkProvider\SSH";
        private const string REGISTRY_RESPONSETIMEOUT = "ResponseTimeOut";

        /// <summary>
        /// SSHの応答待ち秒
        /// </summary>
        private const int TIMEOUT = 60;

        /// <summary>
        /// ResponseTimeOutを取得します
        /// </summary>
        /// <returns>成功で秒数、失敗したら60秒</returns>
        public static int GetResposeTimeOut()
        {
            int value = TIMEOUT;
            try
            {
                // A missing key makes OpenSubKey return null, and the resulting exception is
                // swallowed, as is a non-integer value failing the cast; either way the result
                // stays at 60.
                using (RegistryKey pvmServerConfig = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                {
                    // The GetValue default supplies 60 when the key exists but has no
                    // ResponseTimeOut value.
                    value = (int)pvmServerConfig.GetValue(REGISTRY_RESPONSETIMEOUT, TIMEOUT);
                    pvmServerConfig.Close();
                }
            }
            catch
            {
            }
            // Seconds become milliseconds, so the default of 60 returns 60000.
            return value * 1000; //秒をミリ秒に変換
        }
    }
}
