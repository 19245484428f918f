/*
 * Looks up a registered file transfer by its ticket parameter and returns that transfer's file
 * list moved onto the transfer's own folder. Invoke waits in FindTransferInfoFromRepository until
 * the ticket is known. It then writes a new DirectoryContents under the contents key. Its base
 * path is the transfer's FolderFullPath, and its relative paths are the ones recorded in the
 * transfer context.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.FileTransferService;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class AcquireTransferFile : FileTransferBase
    {
        #region 構造体、列挙体

        public const string CONTENTS = "contents";

        #endregion

        #region プロパティ

        DirectoryContents contents
        {
            get
            {
                return PartsParams[CONTENTS] as DirectoryContents;
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// <see cref="AcquireTransferFile"/>クラスのコンストラクタです。
        /// </summary>
        public AcquireTransferFile()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(TICKET, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CONTENTS, typeof(DirectoryContents)));

            //説明
            PartsDescription = ZenvoNor.ActionSequence.Resource.AcquireTransferFile_PartsDescription;
            PartsParamsDescription.Add(TICKET, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AcquireTransferFile_Param_Ticket, true));
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AcquireTransferFile_Param_Contents));
        }
        #endregion

        #region メソッド

        /// <summary>
        /// A blank or whitespace ticket ends the part at once, so no repository lookup happens and
        /// no contents value is set.
        /// </summary>
        public override void Invoke()
        {
            //Nullチェック
            if (string.IsNullOrWhiteSpace(this.ticket)) return;

            // Blocks, polling every three seconds, until the ticket is in the repository or the
            // part is canceled; after it returns, transferInfo is non-null.
            this.FindTransferInfoFromRepository();

            // A transfer registered without directory contents is reported as a bad ticket
            // argument.
            if (this.transferInfo.Context.DirectoryContents == null)
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.AcquireTransferFile_Param_Ticket);

            //親のフォルダを設定しなおす
            DirectoryContents dirContents = new DirectoryContents
            {
                BaseFullPath = this.transferInfo.FolderFullPath,
                RelativeFilePathList = this.transferInfo.Context.DirectoryContents.RelativeFilePathList
            };

            this.SetReturnValue(CONTENTS, dirContents);
        }
        #endregion
    }
}
