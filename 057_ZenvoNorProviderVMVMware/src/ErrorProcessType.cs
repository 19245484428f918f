using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// エラー発生時の処理内容をあらわす列挙型。
    /// </summary>
    public enum ErrorProcessType
    {
        /// <summary>
        /// エラーを無視する。
        /// ワーニングメッセージ管理データに登録せず、ステートを変更しない。
        /// </summary>
        Ignore,
        /// <summary>
        /// ワーニングメッセージ管理データに登録し、ステートを変更しない。
        /// </summary>
        Warning,
        /// <summary>
        /// ワーニングメッセージ管理データに登録し、ステートを変更しFAILEDとする。
        /// </summary>
        Exception,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        NoOperation = 631,
    }
}
