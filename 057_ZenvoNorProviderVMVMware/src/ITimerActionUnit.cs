using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 条件付きで実行するアクション処理化対象の処理。
    /// </summary>
    public interface ITimerActionUnit : IConditionalActionUnit
    {
        /// <summary>
        /// 処理を開始する時刻を取得する。
        /// </summary>
        DateTime Started { get; }
        /// <summary>
        /// このインスタンスの使用可能期限を取得する。
        /// </summary>
        DateTime Expired { get; }
        /// <summary>
        /// 次に実行すべき時刻を取得する。
        /// </summary>
        DateTime Next { get; }
        /// <summary>
        /// 時間ちょっと延ばす値を取得する。
        /// </summary>
        Int32 DelaySecond { get; }
    }
}
