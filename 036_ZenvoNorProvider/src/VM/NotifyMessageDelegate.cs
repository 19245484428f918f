namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// メッセージを通知するデリゲートです。
    /// </summary>
    /// <param name="level">イベント履歴のレベル</param>
    /// <param name="messageFormat">メッセージの書式</param>
    /// <param name="args">書式に埋め込む値</param>
    public delegate void NotifyMessageDelegate(EventHistoryLevel level, string messageFormat, params object[] args);
}
