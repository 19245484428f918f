/*
 * Waits for a registered file transfer to finish, then removes its repository entry, releases its
 * resources and deletes its folder. Errors while finding or waiting are only logged, so the
 * cleanup still runs.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using ZenvoNor;
    using ZenvoNor.FileTransferService;

    /// <summary>
    /// 転送ファイル削除を定義したクラスです
    /// </summary>
    [Accessible]
    public class CleanupTransferFile : FileTransferBase
    {
        public CleanupTransferFile()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(TICKET, typeof(String)));
            PartsDescription = ZenvoNor.ActionSequence.Resource.CleanupTransferFile_PartsDescription;

            PartsParamsDescription.Add(TICKET, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CleanupTransferFile_Param_Ticket, true));
        }

        /// <summary>
        /// 転送ファイルの削除を行うPartsを実行します
        /// </summary>
        public override void Invoke()
        {
            try
            {
                FindTransferInfoFromRepository();
                // 転送終了イベント発生時に呼び出すハンドラの追加
                transferInfo.OnTransferAllCompleted += (object o, FileTransferEventArgs e) =>
                {
                    // The handler sets the transferCompleted event when all transfers of this
                    // transfer info have completed.
                    transferCompleted.Set();
                };
                int count = 0;
                // The callback counts its own calls and throws a cancel exception on the sixth,
                // which ends the wait.
                WaitForCompleted(delegate()
                {
                    if (++count > 5)
                    {
                        ThrowCancelException();
                    }
                });
            }
            catch (Exception e)
            {
                // Swallowing the error here lets the removal steps below still run.
                Logger(DLevel.ERROR, e.Message);
            }

            // If the repository entry cannot be removed, the resources and folder are left as they
            // are.
            if (!RemoveTransferInfoFromRepository())
            {
                return;
            }
            transferInfo.ClearResources();
            if (Directory.Exists(transferInfo.FolderFullPath))
            {
                // The recursive delete removes the folder together with everything inside it.
                Directory.Delete(transferInfo.FolderFullPath, true);
            }

        }
    }
}
