namespace ZenvoNor.Provider {

    using System;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// コマンドの共通仕様を定義するインターフェースです。
    /// </summary>
    public interface IOperation {

        /// <summary>
        /// 操作が開始された時点で通知されます。
        /// </summary>
        event EventHandler ExecutionStarted;

        /// <summary>
        /// 操作が完了した時点で通知されます。
        /// </summary>
        event EventHandler AsyncCompleted;

        /// <summary>
        /// 操作の進捗状況が更新された時点で通知されます。
        /// </summary>
        event EventHandler ProgressChanged;

        /// <summary>
        /// 操作中のメッセージが出力された時点で通知されます。
        /// </summary>
        event EventHandler<MessageEventArgs> MessageNotified;

        /// <summary>
        /// 実行中の操作をキャンセルできるかどうかを返します。
        /// </summary>
        bool CancelSupported { get; }

        /// <summary>
        /// アスキンク実行中の場合はtrueを返します。
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// 完了しているかどうかを返します。
        /// </summary>
        bool Completed { get; }

        /// <summary>
        /// キャンセルされたかどうかを返します。
        /// </summary>
        bool Canceled { get; }

        /// <summary>
        /// 実行した操作の完了した割合を返します。
        /// </summary>
        int ProgressPercentage { get; }

        /// <summary>
        /// コマンドの優先度を取得または設定します。数値が大きいほど優先度が高くなります。
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// 操作の実行中に発生した例外を返します。
        /// </summary>
        Exception Exception { get; }

        /// <summary>
        /// OperationBase が管理している Manager を取得します。
        /// </summary>
        Manager Manager { get; }

        /// <summary>
        /// 同期処理を実行します。
        /// </summary>
        void Invoke();

        /// <summary>
        /// 非同期処理を実行します。
        /// </summary>
        void InvokeAsync();

        /// <summary>
        /// InvokeAsyncが実行中で、キャンセル要求が受けられる状態になっている場合にキャンセル要求を送ります。
        /// </summary>
        void Cancel();

        /// <summary>
        /// 非同期処理の完了を待ちます。
        /// </summary>
        void WaitAsync();

    }

}
