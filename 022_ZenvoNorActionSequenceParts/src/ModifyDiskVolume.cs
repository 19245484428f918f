/*
 * Changes a disk volume described by a StorageProfile, then applies its IOPS setting as a
 * best-effort follow-up. Invoke validates the profile and builds the modify operation. It reserves
 * the storage pool for the profile while that operation runs and releases it in a finally block,
 * so the reservation is dropped whether the run succeeds or fails. It then reads the volume's name
 * from the configuration database and runs an IOPS operation. Any failure in that second stage
 * becomes a warning status message instead of an error, and an unsupported IOPS operation simply
 * ends the part.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ディスクボリューム操作パートクラスです。
    /// </summary>
    [AccessibleAttribute]
    public class ModifyDiskVolume : PartBase
    {
        #region パート定義定数
        /// <summary>パラメタキー StorageProfile</summary>
        private const string STORAGEPROFILE = "storageProfile";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ディスクボリューム操作パートが使用するパートのパラメタの
        /// 説明の設定をします。
        /// </summary>
        public ModifyDiskVolume()
        {
            this.PartsDescription = Resource.ModifyDiskVolume_PartsDescription;

            //各パラメタの説明を設定する
            PartsParamsDescription.Add(STORAGEPROFILE, new ParamsDescription(Resource.ModifyDiskVolume_ParamDescription_StorageProfile));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(STORAGEPROFILE, typeof(Model.StorageProfile)));

            EventStart = 3180;      // ディスクボリューム　開始が（3180）
            EventEnd = 3181;        // ディスクボリューム　終了が（3181）
            EventCancel = 3182;     // ディスクボリューム　中断が（3182）
            EventError = 3183;      // ディスクボリューム　異常終了が（3183）
        }
        #endregion

        #region オーバーライドされた処理
        /// <summary>
        /// ディスクボリューム操作処理を呼び出す
        /// </summary>
        public override void Invoke()
        {
            // StorageProfileを取得
            Model.StorageProfile storageProfile = PartsParams[STORAGEPROFILE] as Model.StorageProfile;

            //ストレージプロファイルが取り出せない場合は、ArgumentNullExceptionをthrow
            if (storageProfile == null)
            {
                ThrowArgumentNullException(STORAGEPROFILE);
            }

            // The profile's identifying fields are logged before anything runs, so a failed run
            // can be matched to the profile it used.
            Logger(DLevel.Info, "StorageProfile(TargetGuid:{0}/Number:{1}/Name:{2}/DiskType:{3})", storageProfile.TargetGuid.ToString(), storageProfile.Number.ToString(), storageProfile.Name, storageProfile.DiskType.ToString());

            try
            {
                // オペレーションを生成
                Operation = OperationFactory.ModifyDiskVolume(storageProfile);
            }
            catch (System.Exception e)
            {
                Logger(DLevel.Trace, e.GetType().Name);
                Logger(DLevel.Trace, e.Message);
                throw;
            }

            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.ModifyDiskVolume_NotSupport);
            }

            // ここから予約解放が必要
            try
            {
                try
                {
                    // Reserve sits inside the try whose finally calls Release, so Release runs
                    // even when Reserve itself throws.
                    ZenvoNor.ReserveStoragePool.Reserve(storageProfile, this.GetType().Name);        //Reserve

                    // オペレーションを実行
                    var providerOperation = new ProviderOperation(this);
                    providerOperation.InvokeOperation(Operation);
                }
                catch (System.Exception e)
                {
                    Logger(DLevel.Trace, e.GetType().Name);
                    Logger(DLevel.Trace, e.Message);
                    throw;
                }
            }
            finally
            {
                ZenvoNor.ReserveStoragePool.Release(storageProfile);      // Release
            }

            // ここにIOPS設定のコード
            String volumeName = null;
            try
            {
                // The transaction is used only to read the volume name and is disposed by the
                // using block. Nothing is written through it.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var diskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                    // The volume id comes from the profile's extended parameters as text. If it is
                    // not a valid GUID, the Guid constructor throws FormatException, which the
                    // catch below turns into a warning.
                    Guid diskVolumeIdentifier = new Guid(storageProfile.ExtendedParameters["DiskVolumeIdentifier"]);
                    var diskVolume = diskVolumeDao.Read(diskVolumeIdentifier);
                    if (diskVolume != null)
                    {
                        volumeName = diskVolume.Name;
                    }
                    else
                    {
                        // Because this call is inside the try, whatever the helper raises for a
                        // missing volume is handled by the catch below. It therefore also ends as
                        // a warning, with volumeName still null.
                        ThrowArgumentNullException(STORAGEPROFILE);
                    }
                }

                // Operation is overwritten here. From this line on it refers to the IOPS
                // operation, not to the volume change that has already finished.
                Operation = OperationFactory.SetIOPSToDiskVolume(storageProfile);
                if (Operation == null)
                {
                    Logger(DLevel.Info, "SetIOPSToDiskVolume is not supported.");
                    // A missing IOPS operation is not an error, because the volume change above
                    // has already completed, so the part simply ends.
                    return;     // 未サポートならば、処理を抜ける
                }

                // オペレーションを実行
                var providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(Operation);
            }
            catch (Exception e)
            {
                // IOPSの設定に失敗しても処理を中断しない
                Logger(DLevel.Error, string.Format(Resource.ModifyDiskVolume_IOPS_Fail, volumeName, e.Message));

                var message = string.Format(Resource.ModifyDiskVolume_IOPS_Fail, volumeName, e.Message);
                // The warning is also posted to the event history with the current progress. The
                // run completes, but the failed IOPS setting stays visible.
                StatusDescriptionWithLevel(this, new MessageEventArgs(message, EventHistoryLevel.Warn, this.Progress));
            }

        }
        #endregion
    }
}
