/*
 * Runs one progress notification against a live transfer. It checks that a fragment and a context
 * were given, finds the transfer by context.Id and hands it to the supplied action.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;
using System;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class NotifyProcess : OperationContractVoid
    {
        /// <summary>
        /// チャンク情報
        /// </summary>
        private FileTransferFragment Fragment { get; set; }

        /// <summary>
        /// 対象転送
        /// </summary>
        private FileTransferContext Context { get; set; }

        /// <summary>
        /// FileTransferInfoに対する処理
        /// </summary>
        private Action<FileTransferInfo> Notify { get; set; }

        public NotifyProcess(FileTransferFragment fragment, FileTransferContext context, Action<FileTransferInfo> notify)
        {
            this.Fragment = fragment;
            this.Context = context;
            this.Notify = notify;
        }

        protected sealed override void InvokeVoid()
        {
            if (Fragment == null)
            {
                // Thrown before any lookup is made, and OperationContractMethod turns it into a
                // FaultException<ArgumentNullException>.
                throw new ArgumentNullException("fragment");
            }
            if (Context == null)
            {
                throw new ArgumentNullException("context");
            }

            FileTransferInfo info = null;
            // An unknown Id is not an error: the action is skipped and the call returns normally.
            if (FileTransferInfo.Find(Context.Id, out info))
            {
                Notify(info);
            }
        }
    }
}
