/*
 * Base class for parts that share a file transfer identified by a ticket parameter. It holds the
 * current FileTransferInfo, which CreateTransferInfo builds or which is taken from the shared
 * FileTransferInfo repository by Find or Remove. The cancel and server-notification helpers read
 * that field. A ManualResetEventSlim, unset at construction, lets WaitForCompleted poll every
 * three seconds until something sets it; any ErrorMessage stored by then becomes a
 * failed-operation error. CallbackMethod turns per-fragment handlers into transfer event handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor.FileTransferService;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class FileTransferBase : PartBase
    {
        /// <summary>
        /// Key of the ticket parameter; derived parts such as AcquireTransferFile register it in
        /// ParamKeyList.
        /// </summary>
        public const string TICKET = "ticket";

        protected ManualResetEventSlim transferCompleted;

        protected string ticket
        {
            get
            {
                // Null when the parameter is absent or is not a string.
                return PartsParams[TICKET] as string;
            }
        }

        protected FileTransferInfo transferInfo { get; set; }
        /// <summary>
        /// Cancel要求の有無を返します。
        /// </summary>
        protected bool IsCancelRequested
        {
            get
            {
                // Reads transferInfo without a null check, so transferInfo must be set first.
                // Either a cancel recorded on the transfer or a cancel of the part counts.
                return transferInfo.RequestedCancel || this.IsCanceled;
            }
        }
        /// <summary>
        /// エラーメッセージを取得・設定します。
        /// </summary>
        protected string ErrorMessage { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected FileTransferBase()
        {
            transferCompleted = new ManualResetEventSlim();
        }

        /// <summary>
        /// 引数がnullかどうかチェックを行います。<br />
        /// nullの場合は例外<see cref="ArgumentException"/>を発生させます。
        /// </summary>
        /// <param name="value">確認する値</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        protected void CheckParameterIsNotNull(object value, string errorMessage)
        {
            if (value == null)
            {
                this.ThrowArgumentException(errorMessage);
            }
        }

        /// <summary>
        /// ファイル転送に必要な情報を作成します。<br />
        /// </summary>
        /// <param name="request">ファイル情報</param>
        protected void CreateTransferInfo(DirectoryContents request, string workingDir)
        {
            FileTransfer.FileTransferContext context = new FileTransfer.FileTransferContext
            {
                DirectoryContents = request,
                Id = this.ticket,
                JobId = this.JobId
            };

            // Replaces any earlier transferInfo; the context carries the ticket as Id and the
            // part's JobId.
            this.transferInfo = new FileTransferInfo(context, workingDir);
        }

        /// <summary>
        /// ファイル転送に必要な情報をリポジトリに追加します。<br />
        /// リポジトリに存在しているIDを指定した場合から<see cref="ArgumentException"/>を発生させます。
        /// </summary>
        protected void AddTransferInfoToRepository(string errorMessage)
        {
            // A false result from FileTransferInfo.Add is reported with the message given by the
            // caller.
            if (!FileTransferInfo.Add(this.transferInfo))
            {
                this.ThrowArgumentException(errorMessage);
            }
        }

        /// <summary>
        /// リポジトリからファイル転送に必要な情報を削除します。<br />
        /// リポジトリからTransferInfoが取得できなかった場合は、falseを返却します。
        /// </summary>
        protected bool RemoveTransferInfoFromRepository()
        {
            FileTransferInfo info = null;
            // On failure the warning names the ticket and transferInfo keeps its previous value.
            if (!FileTransferInfo.Remove(this.ticket, out info))
            {
                this.Logger(DLevel.WARN, "can not delete file transfer info : {0}", this.ticket);

                return false;
            }
            
            this.transferInfo = info;

            return true;
        }

        /// <summary>
        /// リポジトリからファイル転送に必要な情報を検索します。<br />
        /// リポジトリからTransferInfoが取得できなかった場合は、一定時間待機した後に再度実行します。
        /// </summary>
        protected void FindTransferInfoFromRepository()
        {
            FileTransferInfo info = null;
            // Polls every 3000 ms with no upper limit; only a cancel of the part ends the wait
            // early.
            while (!FileTransferInfo.Find(this.ticket, out info))
            {
                //Cancelが実行されていた場合
                if (this.IsCanceled) this.ThrowCancelException();

                Thread.Sleep(3000);
            }

            this.transferInfo = info;
        }
        protected EventHandler<FileTransferEventArgs> CallbackMethod(Action<FileTransfer.FileTransferFragment> method)
        {
            return (o, e) =>
            {
                // Events without a fragment are ignored. Exceptions from the handler are logged as
                // warnings and do not reach the code that raised the event.
                if (e.Fragment != null)
                {
                    try
                    {
                        method(e.Fragment);
                    }
                    catch (Exception ex)
                    {
                        this.Logger(DLevel.WARN, "Callback : {0}", ex.Message);
                    }
                }
            };
        }

        /// <summary>
        /// Server側からCancel要求がきたことを通知を受け取ります。
        /// </summary>
        protected void CancelRequestFromServer()
        {
            // Does nothing while transferInfo is unset; exceptions from the notification are
            // logged at trace level only.
            if (this.transferInfo == null) return;

            try
            {
                this.transferInfo.CancelRequestFromServer();
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.TRACE, e.Message);
            }
        }

        /// <summary>
        /// Server側でCancel完了したときに呼ばれます。
        /// </summary>
        protected void CanceledFromServer()
        {
            // Same guard and trace-level logging as CancelRequestFromServer.
            if (this.transferInfo == null) return;

            try
            {
                this.transferInfo.Canceled();
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.TRACE, e.Message);
            }
        }

        /// <summary>
        /// cancelがリクエストされていた場合に例外を発生させます。
        /// </summary>
        protected void ThrownIfCanceled()
        {
            // Passes an empty action, so a requested cancel only throws the cancel exception.
            ThrownIfCanceled(() => { });
        }

        /// <summary>
        /// cancelを発生させるまえにアクションを起こします。
        /// cancelが要求されているかどうかは値の更新をしません。
        /// 値の更新は<seealso cref="IsCancelRequested"/>，
        /// Cancelがリクエストされていた場合は<see cref="PartBase.ThrowCancelException"/>を使用してください。
        /// </summary>
        /// <param name="preMethod">cancel発生前に実行するメソッド</param>
        protected void ThrownIfCanceled(Action preMethod)
        {
            // preMethod runs only when a cancel is requested, and always before
            // ThrowCancelException.
            if (this.IsCancelRequested)
            {
                preMethod();
                this.ThrowCancelException();
            }
        }

        /// <summary>
        /// 転送が完了するまで待ち続ける
        /// </summary>
        protected void WaitForCompleted(Action methodInProcess)
        {
            // Each three-second timeout calls methodInProcess once, so it runs again and again
            // while the event is unset and not at all if the event is already set. Once the event
            // is set, a non-null ErrorMessage becomes a failed-operation error.
            while (!this.transferCompleted.Wait(3000))
            {
                //Queueに残っているFragmentがあれば処理なしなら待機
                methodInProcess();
            }

            //エラーメッセージが残っていれば例外を出す
            if (this.ErrorMessage != null) this.ThrowFailOperationException(this.ErrorMessage);
        }
    }
}
