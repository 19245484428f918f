/*
 * Resolves the directory where reports write their logs. The common setting is loaded once through
 * CommonSettingFactory and kept in a static field for later calls. If the configured path is
 * missing, it is created. If that creation fails, a "log" folder under the parent of the startup
 * directory is used instead, and its creation is attempted without reporting failure.
 */
using System.IO;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 共通設定値管理ユーティリティ
    /// </summary>
    public class CommonSettingUtility
    {
        private static CommonSetting CommonSetting;

        /// <summary>
        /// レポートのログパスを取得
        /// </summary>
        /// <returns>レポートのログパス</returns>
        public static string GetLogPath()
        {
            if (CommonSetting == null)
            {
                CommonSettingFactory factory = new CommonSettingFactory();
                CommonSetting = factory.Load();
            }
            string logPath = CommonSetting.LogPath;

            if (!Directory.Exists(logPath))
            {
                //logフォルダが存在しなかった場合では大抵の場合では失敗するので例外に行く場合が多い
                try
                {
                    Directory.CreateDirectory(logPath);
                }
                catch
                {
                    // For example, a startup path of C:\App\bin gives C:\App\log.
                    logPath = Directory.GetParent
                        (System.Windows.Forms.Application.StartupPath).FullName + "\\log";
                    if (!Directory.Exists(logPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(logPath);
                        }
                        catch
                        {
                            //下に行く
                        }
                    }
                }
            }
            // Both creation attempts can fail, so the returned path may not exist and callers must
            // cope with that.
            return logPath;
        }
    }
}
