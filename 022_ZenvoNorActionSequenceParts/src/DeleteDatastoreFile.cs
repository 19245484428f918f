/*
 * Deletes one file from a datastore through the VM server manager's provider operation. Every
 * parameter is a property that reads PartsParams on each access, so nothing is cached except
 * cmdbFile. Invoke runs in a fixed order. First ValidateParameter does null checks and
 * type-specific usage checks, and sets cmdbFile. Next CheckAsLock requires that the manager and
 * datastore are not Free for this job. Then Reload refreshes both objects from the CMDB.
 * LockDatastoreFile locks the CMDB record of the file and re-runs the usage checks under that
 * lock. Finally DeleteFile runs the provider operation. Paths are compared after FindFilePath
 * removes any bracketed prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Text.RegularExpressions;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// データストアのファイル削除操作を定義するクラスです。
    /// </summary>
    [Accessible]
    public class DeleteDatastoreFile : PartBase
    {
        /// <summary>
        /// パスの正規表現パターン
        /// </summary>
        private const string FilePathRegFormat = @"^(\[[^\]]+\]\s*)?(?<filePath>.+)$";

        /// <summary>
        /// VMサーバマネージャパラメータキー
        /// </summary>
        public const string VMSERVER_MANAGER = "vmServerManager";

        /// <summary>
        /// VMサーバマネージャパラメータ
        /// </summary>
        private Manager vmServerManager
        {
            get
            {
                // A missing value or a value of another type reads as null, which
                // ValidateParameter rejects.
                return PartsParams[VMSERVER_MANAGER] as Manager;
            }
        }

        /// <summary>
        /// データストアパラメータキー
        /// </summary>
        public const string DATASTORE = "datastore";

        /// <summary>
        /// データストアパラメータ
        /// </summary>
        private DiskPartition datastore
        {
            get
            {
                return PartsParams[DATASTORE] as DiskPartition;
            }
        }

        /// <summary>
        /// フォルダパスパラメータキー
        /// </summary>
        public const string FOLDER_PATH = "folderPath";

        /// <summary>
        /// フォルダパスパラメータ
        /// </summary>
        private string folderPath
        {
            get
            {
                // May be null or empty, in which case filePath is just the file name.
                return PartsParams[FOLDER_PATH] as string;
            }
        }

        /// <summary>
        /// ファイルパラメータキー
        /// </summary>
        public const string FILE = "file";

        /// <summary>
        /// 削除対象データストアファイル
        /// </summary>
        private DatastoreFile file
        {
            get
            {
                return PartsParams[FILE] as DatastoreFile;
            }
        }

        /// <summary>
        /// ISOイメージかどうか
        /// </summary>
        private bool IsIsoImage
        {
            get
            {
                // IsIsoImage and IsVirtualDisk both dereference file, so they are only safe after
                // the null check in ValidateParameter.
                return file.Type == DatastoreFileType.IsoImage;
            }
        }

        /// <summary>
        /// 仮想ディスクかどうか
        /// </summary>
        private bool IsVirtualDisk
        {
            get
            {
                return file.Type == DatastoreFileType.VirtualDisk;
            }
        }

        /// <summary>
        /// 処理対象になる、データストアファイルのパスの取得
        /// </summary>
        private string filePath
        {
            get
            {
                // folderPath is joined to the name with no separator added, so the folder must
                // already end with one. For example, "iso/" plus "a.iso" gives "iso/a.iso", but
                // "iso" plus "a.iso" gives "isoa.iso".
                if (!string.IsNullOrEmpty(folderPath))
                {
                    return string.Format("{0}{1}", folderPath, file.Name);
                }

                return file.Name;
            }
        }

        /// <summary>
        /// ファイル情報を取得
        /// </summary>
        private DatastoreFile cmdbFile;

        /// <summary>
        /// The pattern drops an optional leading bracketed part and any spaces after it, and
        /// captures the rest as filePath. For example, "[store] vm/disk.vmdk" gives "vm/disk.vmdk",
        /// while "vm/disk.vmdk" comes back unchanged.
        /// </summary>
        private readonly Regex FilePathRegex = new Regex(FilePathRegFormat);

        /// <summary>
        /// DeleteDatastoreFileコンストラクタ
        /// </summary>
        public DeleteDatastoreFile()
        {
            // 入力・出力パラメータの定義
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVER_MANAGER, typeof(Manager)));
            // FOLDER_PATH is declared as a string even though ValidateParameter never null-checks
            // it.
            ParamKeyList.Add(new KeyValuePair<string, Type>(DATASTORE, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(FOLDER_PATH, typeof(string)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(FILE, typeof(DatastoreFile)));

            PartsParamsDescription.Add(
                VMSERVER_MANAGER,
                new ParamsDescription(Resource.DeleteDatastoreFile_Param_VMSERVER_MANAGER, true));
            PartsParamsDescription.Add(
                DATASTORE,
                new ParamsDescription(Resource.DeleteDatastoreFile_Param_DATASTORE, true));
            PartsParamsDescription.Add(
                FOLDER_PATH,
                new ParamsDescription(Resource.DeleteDatastoreFile_Param_FOLDER, true));
            PartsParamsDescription.Add(
                FILE,
                new ParamsDescription(Resource.DeleteDatastoreFile_Param_FILE, true));
            //動的に操作名を設定
            PartsDescription = Resource.DeleteDatastoreFile_PartsDescription;

            //アクティビティに通知するイベント番号
            //開始
            EventStart = 3324;
            //正常終了
            EventEnd = 3325;
            //キャンセル
            EventCancel = 3326;
            //異常終了
            EventError = 3327;
        }

        /// <summary>
        /// 操作処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            // パラメータのチェック
            ValidateParameter();
            // ロック対象設定チェック
            CheckAsLock();
            // CMDBから情報を再取得する
            Reload();
            // 処理対象のファイルオブジェクトをロック
            LockDatastoreFile();

            // データストアファイルの削除処理
            DeleteFile();
        }

        /// <summary>
        /// パラメータのチェックを行う
        /// </summary>
        private void ValidateParameter()
        {
            // 引数チェック
            CheckParameterIsNotNull(vmServerManager, Resource.Part_ManagerInfo);
            // The folder path is not checked, because an empty folder is valid.
            CheckParameterIsNotNull(datastore, Resource.Part_DatastoreInfo);
            CheckParameterIsNotNull(file, Resource.Part_DatastoreFileInfo);

            // ファイルの種類に応じた処理
            CheckDatastoreFile();
        }

        /// <summary>
        /// 引数チェック
        /// </summary>
        /// <param name="value">引数値</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        private void CheckParameterIsNotNull(object value, string errorMessage)
        {
            if (value == null)
            {
                ThrowArgumentException(errorMessage);
            }
        }

        /// <summary>
        /// ファイルの種類に応じた処理を行う
        /// </summary>
        private void CheckDatastoreFile()
        {
            // ファイルの種類がISOイメージの場合
            if (IsIsoImage)
            {
                // The two type checks are independent ifs. A file of any other type skips both, so
                // it is not checked for use at all.
                CheckIsoDatastoreFile();
            }
            // ファイルの種類が仮想ディスクの場合
            if (IsVirtualDisk)
            {
                CheckVmDiskDatastoreFile();
            }
        }

        /// <summary>
        /// ISOイメージの情報をチェック
        /// </summary>
        private void CheckIsoDatastoreFile()
        {
            // CMDBファイル情報の取得
            cmdbFile = GetDatastoreFileFromCmdb();
            // For ISO images, a file missing from the CMDB skips the usage check and deletion goes
            // ahead.
            if (cmdbFile == null)
            {
                return;
            }

            // ファイルを利用しているVMまたは、テンプレートの名前取得
            string usedName = GetFileUsedMachineName();
            // A null or empty name means no machine uses the file, so the check passes.
            if (string.IsNullOrEmpty(usedName))
            {
                return ;
            }

            // 削除対象のファイルが利用中の場合
            string message = string.Format(Resource.DeleteDatastoreFile_UsedFile, usedName, filePath);
            // The message names the user of the file and the joined path.
            ThrowFailOperationException(message);
        }

        /// <summary>
        /// 仮想ディスクの情報をチェック
        /// </summary>
        private void CheckVmDiskDatastoreFile()
        {
            // マシンプロファイルの設定チェック
            CheckMachineProfile();

            // CMDBファイル情報の取得
            cmdbFile = GetDatastoreFileFromCmdb();

            // ファイルを利用しているVMまたは、テンプレートの名前取得
            string usedName = GetFileUsedMachineName();
            // For virtual disks, the usage lookup runs whether or not the file was found in the
            // CMDB. It searches disk partitions, not cmdbFile.
            if (string.IsNullOrEmpty(usedName))
            {
                return;
            }

            // 削除対象のファイルが利用中の場合
            string message = string.Format(Resource.DeleteDatastoreFile_UsedFile, usedName, filePath);
            ThrowFailOperationException(message);
        }

        /// <summary>
        /// マシンプロファイルの設定チェック
        /// </summary>
        private void CheckMachineProfile()
        {
            // 対象ファイルを利用するマシンプロファイルを取得する
            IEnumerable<StorageProfile> findedProfiles = ZenvoNor.DataAccess.StorageProfileAccess
                .FindIsRelatedTargetByName(filePath)
                .Where(p => string.Compare(p.Location, datastore.Name, true) == 0);

            // Any storage profile related to this path whose Location equals the datastore name
            // blocks deletion. The name comparison ignores case.
            if (findedProfiles.Count() != 0)
            {
                string message = string.Format(Resource.DeleteDatastoreFile_SettingMachineProfile, filePath);
                ThrowFailOperationException(message);
            }
        }

        /// <summary>
        /// ファイルを利用しているVMまたは、テンプレートの名前取得
        /// </summary>
        /// <returns>VMまたは、テンプレート名前</returns>
        private string GetFileUsedMachineName()
        {
            // Each disk partition on the datastore is compared by its DeviceFilePath with the
            // bracket prefix removed.
            foreach (DiskPartition targetDiskpartition in ZenvoNor.DataAccess.DiskPartition.Enumerate(datastore))
            {
                string findedPath = FindFilePath(targetDiskpartition.DeviceFilePath);

                // This uses a case-sensitive string.Compare. A null path from FindFilePath never
                // equals a non-empty filePath, so that partition is skipped.
                if (string.Compare(findedPath, filePath) != 0)
                {
                    continue;
                }

                // Returns the name of the first machine attached to the matching partition.
                foreach (Machine machine in ZenvoNor.DataAccess.Machine.Enumerate(targetDiskpartition))
                {
                    return machine.Name;
                }

                // The search stops at the first partition whose path matches. If no machine uses
                // it, null is returned even when a later partition has the same path.
                return null;
            }

            return null;
        }

        /// <summary>
        /// CMDBから削除対象になるファイル情報の取得
        /// </summary>
        /// <returns>ファイル情報</returns>
        private DatastoreFile GetDatastoreFileFromCmdb()
        {
            // Returns the first CMDB file record on the datastore whose stripped name equals
            // filePath, or null if none matches.
            foreach (DatastoreFile targetDatastoreFile in ZenvoNor.DataAccess.DatastoreFile.Enumerate(datastore))
            {
                string findedPath = FindFilePath(targetDatastoreFile.Name);
                if (string.Compare( findedPath, filePath ) == 0)
                {
                    return targetDatastoreFile;
                }
            }

            return null;
        }

        /// <summary>
        /// ターゲットファイルパスの中から、データストアファイルのパスを取得する
        /// </summary>
        /// <param name="targetFilePath">検索対象ファイルパス</param>
        /// <returns>検索後のファイルパス</returns>
        private string FindFilePath(string targetFilePath)
        {
            // Null or empty input gives null, and that null never equals filePath in the
            // comparisons.
            if (string.IsNullOrEmpty(targetFilePath))
            {
                return null;
            }

            Match match = FilePathRegex.Match(targetFilePath);
            // If the pattern does not match, the named group's Value is an empty string rather
            // than null.
            return match.Groups["filePath"].Value;
        }

        /// <summary>
        /// ロック対象設定チェック
        /// </summary>
        private void CheckAsLock()
        {
            // VMサーバマネージャのロック状態が、設定したチェック内容に含まれているか
            CheckAsLock(vmServerManager.Identifier
                , string.Format(Resource.DeleteDatastoreFile_Lock_VMServer,
                    string.IsNullOrEmpty(vmServerManager.HostName) ? vmServerManager.IpAddress.ToString() : vmServerManager.HostName));

            // データストアのロック状態が、設定したチェック内容に含まれているか
            CheckAsLock(datastore.Identifier
                , string.Format(Resource.DeleteDatastoreFile_Lock_Datastore, datastore.Name));
        }

        /// <summary>
        /// ロック対象設定チェック
        /// </summary>
        /// <param name="identifier">ロック機能で利用する識別子</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        private void CheckAsLock(Guid identifier, string errorMessage)
        {
            // The check passes for any lock state other than Free. Only a Free result from
            // LockCheck for this JobId leads to the failure with the given message.
            if (ASLockManager.LockReturn.Free != ASLockManager.GetInstance().LockCheck(JobId, identifier))
            {
                return;
            }

            ThrowFailOperationException(errorMessage);
        }

        /// <summary>
        /// CMDBから情報を再取得する
        /// </summary>
        private void Reload()
        {
            // Both objects are refreshed after the lock check and before the second usage check.
            // The first check in ValidateParameter used the objects as they were passed in.
            ZenvoNor.DataAccess.Manager.Reload(vmServerManager);
            ZenvoNor.DataAccess.DiskPartition.Reload(datastore);
        }

        /// <summary>
        /// 処理対象のファイルオブジェクトをロック
        /// </summary>
        private void LockDatastoreFile()
        {
            // With no CMDB record there is nothing to lock, and the second usage check is skipped
            // as well.
            if ( cmdbFile == null )
            {
                return;
            }

            // ロック対象の設定
            LockTarget.AddLockTargetId(cmdbFile.Identifier, ASLockManager.LockAction.DiskPartitionUpdate, true);
            // Both lock and reservation failures become the same failure message, which names the
            // file.
            try
            {
                // ロック処理
                Lock();
            }
            catch (LockResourceException)
            {
                string message = string.Format(Resource.Search_LockFail, cmdbFile.Name);
                ThrowFailOperationException(message);
            }
            catch (ReserveResourceException)
            {
                string message = string.Format(Resource.Search_LockFail, cmdbFile.Name);
                ThrowFailOperationException(message);
            }

            // データストアファイルのチェック
            CheckDatastoreFile();
        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        private void DeleteFile()
        {
            // プロバイダの操作を作成する
            Operation = OperationFactory.DeleteDatastoreFile(vmServerManager, datastore, folderPath, file);

            //操作取得が失敗した場合
            if (Operation == null)
            {
                //例外
                ThrowNotSupportedException(Resource.DeleteDatastoreFile_NotSupport);
            }

            // 操作呼出
            // 操作のラップオブジェクト
            ProviderOperation providerOperation = new ProviderOperation(this);

            // 操作の呼び出し
            providerOperation.InvokeOperation(this.Operation);
        }
    }
}
