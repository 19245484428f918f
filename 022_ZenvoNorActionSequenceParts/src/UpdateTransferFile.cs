/*
 * Replaces the file list of an existing transfer, found by its ticket, with the list given in the
 * contents parameter. A blank ticket makes Invoke return without doing anything. Otherwise the
 * transfer must already hold directory contents and the contents parameter must be present, or an
 * argument error is raised.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.FileTransfer;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ドラッグアンドドロップで送信するファイル情報を更新するクラス
    /// </summary>
    [AccessibleAttribute]
    public class UpdateTransferFile : FileTransferBase
    {
        /// <summary>
        /// Read from the parameters each time it is used; it is null when the value is missing or
        /// of another type.
        /// </summary>
        private DirectoryContents contents { get { return PartsParams[CONTENTS] as DirectoryContents; } }

        public const string CONTENTS = "contents";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateTransferFile()
        {   
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(TICKET, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(CONTENTS, typeof(DirectoryContents)));

            PartsDescription = Resource.UpdateTransferFile_PartsDescription;
            PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.UpdateTransferFile_Param_Ticket, true));
            // Contents is optional in its description but Invoke raises an argument error when it is absent.
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(Resource.UpdateTransferFile_Param_Contents));
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            if (string.IsNullOrWhiteSpace(ticket)) return;

            // オペレーションで取得したTransferInfoを取得
            FindTransferInfoFromRepository();

            if (transferInfo.Context.DirectoryContents == null)
            {
                ThrowArgumentException(Resource.AcquireTransferFile_Param_Ticket);
            }
            // Checked after the transfer lookup; then only the transfer's relative path list is
            // replaced, and its base path stays as it was.
            if (contents == null)
            {
                ThrowArgumentException(Resource.UpdateTransferFile_Param_Contents);
            }
            // ReceiveTransferFileから取得したDirectoryContents情報を反映する
            transferInfo.Context.DirectoryContents.RelativeFilePathList = contents.RelativeFilePathList;
        }
    }
}
