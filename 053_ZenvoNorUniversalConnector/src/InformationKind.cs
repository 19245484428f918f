// The kinds of information entries that the connector writes to the event log (their event ids), another
// version's enum that no file holds; written from its callers (UniversalConnectorServer.StatusReset.cs), which write
// the entry of a reset hardware status and of a reset execute status.
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// イベントログに出力する情報の種類 (イベントID)
    /// </summary>
    internal enum InformationKind
    {
        /// <summary>ハードウェア状態のリセット</summary>
        ResetHardwareStatus = 1,

        /// <summary>実行状態のリセット</summary>
        ResetExcecuteStatus = 2,
    }
}
