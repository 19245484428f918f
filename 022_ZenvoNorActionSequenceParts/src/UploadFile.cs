/*
 * Receives one or more files for a ticket into a temporary folder and returns the names of the
 * files that arrived. Invoke validates the parameters and builds the list of expected file names.
 * It then creates and registers the transfer with its event handlers, signals that it is ready and
 * waits for it to finish. The success and progress handlers update the shared name list and the
 * running progress total. For convertible formats the text contents passed in are also written
 * into the folder afterwards, and the received names are written back to the transfer and
 * returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenvoNor.ActionSequence;
using ZenvoNor.FileTransfer;
using ZenvoNor.Model;
using ZenvoNor.Ovf;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ファイルを送信するクラス
    /// </summary>
    [AccessibleAttribute]
    public class UploadFile : FileTransferBase
    {
        public const string TYPE = "type";
        public const string CONTENTS = "contents";
        public const string UPLOADEDCONTENTS = "uploadedcontents";

        public const string SERVERDEFINITIONS = "serverDefinitions";

        /// <summary>
        /// VMファイル形式情報
        /// </summary>
        private VirtualMachineFormat format;
        /// <summary>
        /// Filled by TransferSuccess during the transfer and by SaveFileFromWebUI afterwards; its
        /// contents become the return value.
        /// </summary>
        private List<string> uploadedFileNameList;
        /// <summary>
        /// Sum of the whole-file shares of the files received so far, to which UpdateProgress adds
        /// the share of the file in progress.
        /// </summary>
        private int totalProgress;

        /// <summary>
        /// Unboxing cast, so a null type value fails here with an exception.
        /// </summary>
        private FileExtensionType type { get { return (FileExtensionType)PartsParams[TYPE]; } }
        private FileContents[] contents { get { return PartsParams[CONTENTS] as FileContents[]; } }
        private DirectoryContents uploadedContents { get { return PartsParams[UPLOADEDCONTENTS] as DirectoryContents; } }
  
        private ServerDefinition[] serverDefinitions { get { return PartsParams[SERVERDEFINITIONS] as ServerDefinition[]; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploadFile()
        {
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(TICKET, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(TYPE, typeof(FileExtensionType)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(CONTENTS, typeof(FileContents[])));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(UPLOADEDCONTENTS, typeof(DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(SERVERDEFINITIONS, typeof(ServerDefinition[])));

            PartsDescription = Resource.UploadFile_PartsDescription;
            PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.UploadFile_Param_Ticket, true));
            PartsParamsDescription.Add(TYPE, new ParamsDescription(Resource.UploadFile_Param_Type, true));
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(Resource.UploadFile_Param_Contents));
            PartsParamsDescription.Add(UPLOADEDCONTENTS, new ParamsDescription(Resource.UploadFile_Param_UploadedContents));
            PartsParamsDescription.Add(SERVERDEFINITIONS, new ParamsDescription(Resource.UploadFile_Param_ServerDefinition));

            uploadedFileNameList = new List<string>();
            totalProgress = 0;

            EventStart = 3344;
            EventEnd = 3345;
            EventCancel = 3346;
            EventError = 3347;
        }

        /// <summary>
        /// ロックを取得する。
        /// </summary>
        public override void Lock()
        {
            // With no definitions only the base locks are taken; definitions with an empty
            // identifier are skipped, and the rest are locked for both read and update.
            if (serverDefinitions != null)
            {
                foreach (var sd in serverDefinitions)
                {
                    if (sd.Identifier != System.Guid.Empty)
                    {
                        LockTarget.AddLockTargetId(sd.Identifier, ASLockManager.LockAction.Read | ASLockManager.LockAction.Update, true);
                    }
                }
            }
            base.Lock();
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();

            // The working folder path comes from the ticket, but the folder is created only after
            // the transfer is registered.
            string tempFolderFullPath = GetTempWorkingDir(ticket);
            DirectoryContents requestContents = CreateUploadRequestContents();

            CreateTransferInfo(requestContents, tempFolderFullPath);
            // Handlers are attached before the transfer is registered or marked ready, so no event
            // is missed; a cancel at this point ends the part before anything is registered.
            SetupFileTransferInfo();

            // 処理開始前ならここで終了
            if (IsCanceled) ThrowCancelException();

            try
            {
                AddTransferInfoToRepository(Resource.UploadFile_Param_Ticket);
                Directory.CreateDirectory(tempFolderFullPath);
                transferInfo.TransferReady();
                Logger(DLevel.INFO, "file uploading is ready!({0}).", ticket);
                // The delegate passed to the wait throws if the part is cancelled, and the check
                // is repeated once the wait returns.
                WaitForCompleted((() => ThrownIfCanceled()));
                ThrownIfCanceled();
            }
            catch (System.Exception ex)
            {
                Logger(DLevel.INFO, "file uploading is error!({0}).", ex.Message);
                // On any failure the server side is asked to cancel and the wait resumes; the
                // delegate throws the original exception on its eleventh call, and otherwise the
                // exception is rethrown once the wait ends.
                CancelRequestFromServer();
                int count = 0;
                WaitForCompleted(() => { 
                    count++; 
                    if (count > 10) 
                        throw ex; 
                });
                throw;
            }
 
            // Runs only after a successful transfer, so these file names follow the received ones
            // in the list.
            SaveFileFromWebUI();

            // アップロードしたファイルの情報
            DirectoryContents uploadedContents = new DirectoryContents
            {
                BaseFullPath = this.transferInfo.FolderFullPath,
                RelativeFilePathList = uploadedFileNameList.ToArray(),
            };

            // The transfer's file list is replaced by the received names, so it no longer holds
            // the requested names used to size the progress steps.
            this.transferInfo.Context.DirectoryContents.RelativeFilePathList = uploadedFileNameList.ToArray();

            // アップロードしたファイルをセットする
            SetReturnValue(UPLOADEDCONTENTS, uploadedContents);
        }

        /// <summary>
        /// パラメーターのチェック
        /// </summary>
        private void ValidateParameter()
        {
            // The ticket, a known format for the type, a non-empty contents array and a full path
            // on every entry are all required, and an empty array raises an argument error.
            CheckParameterIsNotNull(ticket, Resource.Part_FileTransferTicket);
            format = VirtualMachineFormatUtility.Get(type);
            CheckParameterIsNotNull(format, Resource.Part_FileFormat);
            CheckParameterIsNotNull(contents, Resource.Part_Contents);
            if (contents.Length == 0)
            {
                ThrowArgumentException(Resource.Part_Contents);
            }
            foreach (FileContents fc in contents)
            {
                CheckParameterIsNotNull(fc, Resource.Part_Contents);
                CheckParameterIsNotNull(fc.FullPath, Resource.Part_Contents);
            }
        }

        /// <summary>
        /// リクエストに使用するファイル情報を作成する。
        /// </summary>
        /// <returns>
        /// リクエストに使用するファイル情報
        /// </returns>
        private DirectoryContents CreateUploadRequestContents()
        {
            DirectoryContents requestContents = new DirectoryContents();
            // Only the first entry's folder is used as the base path for every entry.
            requestContents.BaseFullPath = Path.GetDirectoryName(contents[0].FullPath);
            if (!format.IsConvertable)
            {
                // Without conversion, the expected names are the plain file names of the entries.
                requestContents.RelativeFilePathList = contents.Select(c => Path.GetFileName(c.FullPath)).ToArray();
                return requestContents;
            }
            // Convertableなら
            foreach (FileContents fc in contents)
            {
                CheckParameterIsNotNull(fc.Contents, Resource.Part_Contents);
            }
            // With conversion, each entry's text is parsed into a machine profile and its storage
            // profile names are expected instead, so two entries with two disks each give four
            // names.
            requestContents.RelativeFilePathList = contents.SelectMany(c => GetFileNameForVirtualDisk(c.Contents)).ToArray();
            return requestContents;
        }

        /// <summary>
        /// 入力情報から、ファイル名を取得します。
        /// </summary>
        /// <param name="fileContents">入力情報</param>
        /// <returns>
        /// ファイル名
        /// </returns>
        private IEnumerable<string> GetFileNameForVirtualDisk(string fileContents)
        {
            ToMachineProfile convert = new ToMachineProfile(fileContents);
            MachineProfile machine = convert.Convert();

            return machine.StorageProfiles.Select(s => s.Name);
        }

        /// <summary>
        /// ドラッグアンドドロップ用の情報を設定する
        /// </summary>
        private void SetupFileTransferInfo()
        {
            // 進捗通知用のイベントを登録
            transferInfo.OnTransferStarted += CallbackMethod(f => Logger(DLevel.INFO, "{0} : {1}", "Uploading", f.FileName));
            transferInfo.OnTransferCompleted += CallbackMethod(f => Logger(DLevel.INFO, "{0} : {1}", "Uploaded", f.FileName));

            transferInfo.OnProgressChanged += CallbackMethod(f => UpdateProgress(f.Progress));
            transferInfo.OnTransferSuccessed += CallbackMethod(f => TransferSuccess(f.FileName));
            transferInfo.OnTransferFailed += CallbackMethod(f => TransferFailed(f.ErrorMessage));
            // 送信完了後に実行するイベントを登録
            transferInfo.OnTransferAllCompleted += (o, e) => transferCompleted.Set();
        }

        /// <summary>
        /// 進捗を更新する
        /// </summary>
        /// <param name="progress">進捗</param>
        private void UpdateProgress(int progress)
        {
            // Each file gets an equal integer share: with 3 expected files, after the first
            // succeeds totalProgress is 33, and the second at 50 percent gives 33 + 50 / 3 = 49.
            this.Progress = totalProgress + (progress / transferInfo.Context.DirectoryContents.RelativeFilePathList.Length);
        }

        /// <summary>
        /// 送信成功処理
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        private void TransferSuccess(string fileName)
        {
            uploadedFileNameList.Add(fileName);
            // Integer division, so with 3 files all three successes add up to 99, not 100.
            totalProgress += (100 / transferInfo.Context.DirectoryContents.RelativeFilePathList.Length);
        }

        /// <summary>
        /// 送信失敗処理
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        private void TransferFailed(string errorMessage)
        {
            // Only the last failure message is kept.
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// WebUI側で読み込んだファイルを保存する。
        /// </summary>
        private void SaveFileFromWebUI()
        {
            // Non-convertible formats have nothing more to save.
            if (!format.IsConvertable)
            {
                return;
            }
            // Convertableなら
            foreach (FileContents fc in contents)
            {
                string fileName = System.IO.Path.GetFileName(fc.FullPath);
                // Each entry's text is written under its own file name into the transfer folder,
                // replacing any file with that name, and the name is added to the returned list.
                using (StreamWriter sw = new StreamWriter(System.IO.File.Create(System.IO.Path.Combine(this.transferInfo.FolderFullPath, fileName))))
                {
                    sw.Write(fc.Contents);
                    uploadedFileNameList.Add(fileName);
                }
            }
        }
    }
}
