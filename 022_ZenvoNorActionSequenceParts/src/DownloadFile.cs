/*
 * Performs a ticket-based file download. It checks the parameters, loads the transfer info for the
 * ticket, optionally narrows it to given relative file paths, and registers logging, progress,
 * success, failure and completion callbacks. It then signals ready and waits for every file to
 * finish, checking for cancellation while waiting. Progress adds up an equal share per file that
 * succeeded, plus the current file's share of that slice. On any error it asks for the transfer to
 * be cancelled, waits for the transfer to end, and rethrows the error.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.FileTransferService;
using ZenvoNor.FileTransfer;

namespace ZenvoNor.ActionSequence.Parts
{
    #region Declare

    /*
	 * 名称：ファイルダウンロード
	 *
	 * 概要：
	 * ファイルをダウンロードします。
	 * 
	 */

    #endregion

    [Accessible]
    public class DownloadFile : FileTransferBase
    {
        #region パラメータキー

        /// <summary>
        /// Keys of the part parameters. TICKET comes from the base class.
        /// </summary>
        public const string TYPE = "type";
        public const string CONTENTS = "contents";

        #endregion


        /// <summary>
        /// Set and null-checked only in ValidateParameter; nothing else in this class reads it.
        /// </summary>
        private VirtualMachineFormat format;
        /// <summary>
        /// Sum of the per-file shares of the files that succeeded, in whole percent.
        /// </summary>
        private int totalProgress;


        #region グルーパティ

        private FileExtensionType type
        {
            get
            {
                // A direct cast rather than as. A null value cannot be unboxed to the enum, so it
                // throws.
                return (FileExtensionType)PartsParams[TYPE];
            }
        }

        private DirectoryContents contents
        {
            get
            {
                // Null when the value is null or is not a DirectoryContents. In that case Invoke
                // keeps the file list from the transfer info.
                return PartsParams[CONTENTS] as DirectoryContents;
            }
        }

        #endregion


        #region コンストラクター
        public DownloadFile()
        {
            ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(TICKET, typeof(string)));
            ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(TYPE, typeof(FileExtensionType)));
            ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(CONTENTS, typeof(DirectoryContents)));

            PartsDescription = Resource.DownloadFile_PartsDescription;
            PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.DownloadFile_Param_Ticket, true));
            PartsParamsDescription.Add(TYPE, new ParamsDescription(Resource.DownloadFile_Param_Type, true));
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(Resource.DownloadFile_Param_Contents));

            // Progress starts from zero and grows only in TransferSuccess.
            totalProgress = 0;

            EventStart = 3348;
            EventEnd = 3349;
            EventCancel = 3350;
            EventError = 3351;
        }
        #endregion

        #region Override

        public override void Invoke()
        {
            #region パラメータをチェック
            // Validation comes first, so an empty ticket or an unknown file type fails before the
            // repository is read.
            ValidateParameter();
            #endregion

            #region チケット情報を読む
            // Fills the inherited transferInfo that every later step uses.
            FindTransferInfoFromRepository();
            #endregion

            #region Context情報をセット
            if (contents != null)
            {
                // Replaces the ticket's file list. The progress arithmetic later divides by the
                // length of this list.
                transferInfo.Context.DirectoryContents.RelativeFilePathList = contents.RelativeFilePathList;
            }
            #endregion

            #region FileTransferInfoをセットアップ
            SetupFileTransferInfo();
            #endregion

            // Checks for cancellation before the transfer is marked ready.
            ThrownIfCanceled(CancelRequestFromServer);

            #region 準備
            try
            {
                transferInfo.TransferReady();

                this.Logger(ZenvoNor.DLevel.DEBUG3, "file downloading is ready!({0}).", ticket);

                #region 転送が終るまで待つ
                // The callback checks for cancellation each time it is called; the final check
                // after the wait catches a cancel that came in at the end.
                WaitForCompleted(
                    delegate { ThrownIfCanceled(); }
                    );
                ThrownIfCanceled();
                #endregion
            }
            catch (Exception ex)
            {
                this.Logger(ZenvoNor.DLevel.DEBUG3, "file downloading is error!({0}).", ex.Message);

                #region 転送ステータスを取消に修正
                // Marks the transfer as cancelled so that it winds down before this method
                // rethrows.
                CancelRequestFromServer();
                #endregion

                int count = 0;

                // The callback counts its calls and throws the caught exception on the eleventh,
                // which bounds how long this cleanup wait can last.
                WaitForCompleted(
                    delegate
                    {
                        count++;

                        if (count > 10)
                        {
                            throw ex;
                        }
                    }
                    );
                
                // Reached when the wait ends before the eleventh callback; rethrows the original
                // exception with its stack trace.
                throw;
            }
            #endregion
        }

        #endregion

        #region ParameterValidate

        /// <summary>
        /// パラメータのチェックを行います。
        /// </summary>
        private void ValidateParameter()
        {
            CheckParameterIsNotNull(ticket, Resource.DownloadFile_Param_Ticket);

            // ファイルフォーマット
            format = VirtualMachineFormatUtility.Get(type);
            // Null here means the file type has no matching virtual machine format.
            CheckParameterIsNotNull(format, Resource.Part_FileFormat);

            // ファイルフォーマットとコンテンツの組み合わせはOK
            if (contents != null)
            {
                // If contents are supplied, their file list must be present, since Invoke copies
                // it into the transfer context.
                CheckParameterIsNotNull(contents.RelativeFilePathList, Resource.Part_Contents);
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Must run before TransferReady in Invoke so that no event is missed. Every handler except
        /// the all-completed one goes through CallbackMethod.
        /// </summary>
        private void SetupFileTransferInfo()
        {
            // コールバックメソッドを登録
            transferInfo.OnTransferStarted += CallbackMethod(
                delegate (FileTransferFragment f)
                {
                    this.Logger(ZenvoNor.DLevel.DEBUG3, "{0} : {1}", "Downloading", f.FileName);
                });

            // コールバックメソッドを登録
            transferInfo.OnTransferCompleted += CallbackMethod(
                delegate (FileTransferFragment f)
                {
                    this.Logger(ZenvoNor.DLevel.DEBUG3, "{0} : {1}", "Downloaded", f.FileName);
                });

            // 経過率のコールバック
            transferInfo.OnProgressChanged += 
                CallbackMethod(
                    (FileTransferFragment f) =>
                    {
                        UpdateProgress(f.Progress);
                    }
                    );

            // 成功しのコールバック
            transferInfo.OnTransferSuccessed +=
                CallbackMethod(
                    (FileTransferFragment f) =>
                    {
                        TransferSuccess(f.FileName);
                    }
                    );

            // 失敗のコールバック
            transferInfo.OnTransferFailed +=
                CallbackMethod(
                    (FileTransferFragment f) =>
                    {
                        TransferFailed(f.ErrorMessage);
                    }
                    );

            // すべてのファイル転送を完了するコールバック
            transferInfo.OnTransferAllCompleted +=
                (object o, FileTransferEventArgs e) =>
                {
                    // This handler is registered directly, without CallbackMethod, and only sets
                    // transferCompleted.
                    transferCompleted.Set();
                };

        }

        private void UpdateProgress(int progress)
        {
            // Splits 100 percent evenly across the files, using integer division. Example: with 4
            // files and 2 done, totalProgress is 50; a current file at 60 adds 60/4 = 15, giving
            // 65.
            this.Progress = totalProgress + (progress / transferInfo.Context.DirectoryContents.RelativeFilePathList.Length);
        }

        private void TransferSuccess(string fileName)
        {
            // Each success adds 100 divided by the file count, rounded down. With 3 files each
            // adds 33, so the total tops out at 99. An empty file list makes this and
            // UpdateProgress throw DivideByZeroException.
            totalProgress += (100 / transferInfo.Context.DirectoryContents.RelativeFilePathList.Length);
        }

        private void TransferFailed(string errorMessage)
        {
            // Only the most recent failure message is kept.
            ErrorMessage = errorMessage;
        }

        #endregion

    }
}
