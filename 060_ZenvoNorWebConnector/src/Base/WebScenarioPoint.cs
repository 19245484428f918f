/*
 * Scenario point codes with gaps between values, such as from 0x04 to 0x07, so members cannot be
 * found by counting.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebScenarioPoint : int // 計画に表示する順で定義
    {

#pragma warning disable 1591
        PreOnlineHost = 0x01, // PreActivateStart,
        OnlineHost = 0x03, // ActivateStart,
        PostOnlineHost = 0x04, // ActivateEnd,
        PreOfflineHost = 0x07, // PreDeactivateStart,
        OfflineHost = 0x09, // DeactivateStart,
        PostOfflineHost = 0x0A, // DeactivateEnd,
        AfterShutdown = 0x0C, // AfterShutdown,
        /// <summary>
        /// Startup has 0x15, the largest code, yet it is declared before 0x12 and 0x13; sorting by
        /// value would move it to the end.
        /// </summary>
        Startup = 0x15,
        OnlineAtReplace = 0x12, // 起動指示(置換)
        OnlineAtAssign = 0x13, // 起動指示(割当)

        OnBackupImage = 0x0E, // バックアップ完了時（開局以外）
        OnRestoreImage = 0x0F, // リストア完了時（切離以外）
        OnApplyConfiguration = 0x10, // コンフィグレーション。LBとFW。
        OnReleaseConfiguration = 0x11, // 解除コンフィグレーション。LBとFW。
#pragma warning restore
    }
}
