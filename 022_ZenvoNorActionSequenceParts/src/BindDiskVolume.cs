/*
 * Creates a disk volume from a storage profile through a provider operation, copies the new
 * volume's number back into the profile, and then optionally applies an IOPS setting. Invoke gets
 * a bind operation from OperationFactory and reserves the profile's storage pool under this part's
 * type name, releasing it after the provider call. It then reads the created volume by its
 * returned id inside a configuration-database transaction. The IOPS step reuses the Operation
 * property, and an IOPS failure is reported as a warning rather than failing the part.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using StorageProfile = ZenvoNor.Model.StorageProfile;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class BindDiskVolume : PartBase
    {
        #region #define
        private const string STORAGEPROFILE = "storageProfile";
        #endregion #define

        #region constructor
        public BindDiskVolume()
        {
            // Description
            this.PartsDescription = Resource.BindDiskVolume_PartsDescription;

            // Parameter description
            PartsParamsDescription.Add(STORAGEPROFILE, new ParamsDescription(Resource.BindDiskVolume_ParamDescription_StorageProfile));

            // 必要なパラメータキー、変数の型を登録する
            ParamKeyList.Add(new KeyValuePair<string, Type>(STORAGEPROFILE, typeof(StorageProfile)));

            // Event ids reported at the start, end, cancel and error of this part.
            this.EventStart = 3208;
            this.EventEnd = 3209;
            this.EventCancel = 3210;
            this.EventError = 3211;
        }
        #endregion

        #region method
        public override void Invoke()
        {
            // パラメータから値を取り出す
            StorageProfile storageProfile = PartsParams[STORAGEPROFILE] as StorageProfile;
            if (storageProfile == null)
            {
                this.ThrowArgumentNullException(STORAGEPROFILE);
            }
            this.Logger(DLevel.VerboseLevel, "StorageProfile(TargetGuid:{0}/PoolId:{1}/Number:{2}/Name:{3}/DiskType:{4}/Size:{5})",
                storageProfile.TargetGuid.ToString(), storageProfile.PoolId, storageProfile.Number.ToString(), storageProfile.Name, storageProfile.DiskType.ToString(), storageProfile.Size.ToString());

            // ディスクボリューム作成
            try
            {
                // Factory exceptions are logged by type and message and rethrown unchanged; a null
                // result is handled separately below as an unsupported request.
                this.Operation = OperationFactory.BindDiskVolume(storageProfile);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.Error, e.GetType().Name);
                this.Logger(DLevel.Error, e.Message);
                throw;
            }

            // Operationでエラーがあった場合、Partsの処理の失敗とする
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.BindDiskVolume_NotSupport);
            }

            // Providerの処理を実行する
            Guid vguid = Guid.Empty;
            try
            {
                // The reservation covers only the provider call; the finally block releases the
                // pool whether the operation succeeded or threw.
                ReserveStoragePool.Reserve(storageProfile, this.GetType().Name);
                ProviderOperation op = new ProviderOperation(this);
                op.InvokeOperation(this.Operation);
                // CreatedId is read only after InvokeOperation returns; if the call throws, vguid
                // stays Guid.Empty and the exception propagates out of Invoke.
                vguid = ((IBindDiskVolume)(this.Operation)).CreatedId;
            }
            catch (Exception e)
            {
                this.Logger(DLevel.Error, e.GetType().Name);
                this.Logger(DLevel.Error, e.Message);
                throw;
            }
            finally
            {
                ReserveStoragePool.Release(storageProfile);
            }

            // DiskVolumeからProfileへの値設定
            string name = null;
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // The created volume is read so that its assigned Number can be copied into the
                // profile, from which the IOPS operation is built next; its name is kept for the
                // warning message.
                ZenvoNor.Model.DiskVolume diskVolume = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>().Read(vguid);
                if (diskVolume != null)
                {
                    storageProfile.Number = diskVolume.Number;
                    name = diskVolume.Name;
                }
                else
                {
                    this.ThrowArgumentNullException(STORAGEPROFILE); // ここにはこないはず。
                }
            }

            // SetIOPSToDiskVolumeの値がnullの場合はIOPS設定を実施しない。
            this.Operation = OperationFactory.SetIOPSToDiskVolume(storageProfile);
            // A null IOPS operation ends the part successfully with no IOPS setting applied.
            if (this.Operation == null)
            {
                this.Logger(DLevel.VerboseLevel, "SetIOPSToDiskVolume is not supported.");
                return;
            }

            // IPOS設定処理を実行する
            try
            {
                ProviderOperation op = new ProviderOperation(this);
                op.InvokeOperation(this.Operation);
            }
            catch (Exception e)
            {
                // The failure is logged and reported as a warning status at the current progress,
                // and Invoke then returns normally.
                this.Logger(DLevel.Warning, string.Format( Resource.ModifyDiskVolume_IOPS_Fail, name, e.Message));

                string description = string.Format(Resource.ModifyDiskVolume_IOPS_Fail, name, e.Message);
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(description, EventHistoryLevel.Warning, Progress));
            }
        }
        #endregion
    }
}
