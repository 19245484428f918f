using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// アクション処理化対象の処理を表す。
    /// </summary>
    public interface IActionUnit
    {
        /// <summary>
        /// アクション処理化の完了時に発生する。
        /// </summary>
        event EventHandler<EventArgs> OnCompleted;
        /// <summary>
        /// アクション処理の完了を通知する。
        /// </summary>
        void RaiseCompleted();
        /// <summary>
        /// アクション処理対象の処理。
        /// </summary>
        void Execute();
    }
}
