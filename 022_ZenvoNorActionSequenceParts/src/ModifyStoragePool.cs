/*
 * Applies the IOPS settings in a StorageProfile parameter to a storage pool through a provider
 * operation. It first reads the pool from the configuration database, using the identifier in the
 * profile's extended parameters, and keeps only the pool name for error messages. If the factory
 * returns no operation, the part logs at debug level and returns without error. Any failure in the
 * lookup or the operation is logged, posted as an error status naming the pool, and rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// [ID:0000696]代表Storagepool の変更操作に対応する部品を定義
    /// </summary>
    [Accessible]
    public class ModifyStoragePool : PartBase
    {
        private const String STORAGEPROFILE = "storageProfile";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModifyStoragePool() : base()
        {
            base.PartsDescription = ZenvoNor.ActionSequence.Resource.ModifyStoragePool_PartsDescription;
            // パラメータ一覧
            base.PartsParamsDescription.Add(STORAGEPROFILE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.ModifyStoragePool_ParamDescription_StorageProfile));
            base.ParamKeyList.Add(new KeyValuePair<String, Type>(STORAGEPROFILE, typeof(StorageProfile)));
            EventStart = 3404;
            EventEnd = 3405;
            EventCancel = 3406;
            EventError = 3407;
        }

        /// <summary>
        /// 呼び出し
        /// </summary>
        public override void Invoke()
        {
            // The as cast gives null both when the entry holds another type and when it holds
            // null, so either case reaches the argument check.
            StorageProfile profile = this.PartsParams[STORAGEPROFILE] as StorageProfile;
            if (profile == null)
            {
                this.ThrowArgumentNullException(STORAGEPROFILE);
            }

            Logger(DLevel.DEBUG, "StorageProfile(TargetGuid:{0}/PoolId:{1})", profile.TargetGuid.ToString(), profile.PoolId);

            String storageName = null;
            try
            {
                using (var txn = Cmdb.Default.GetTransaction())
                {
                    // The identifier string is parsed with new Guid, which throws FormatException
                    // for a malformed value. That exception is handled by the catch below like any
                    // other failure.
                    StoragePool pool = txn.GetDao<ConfigurationManagement.Dao.StoragePool>().Read(new Guid(profile.ExtendedParameters["StoragePoolIdentifier"]));
                    if (pool != null)
                    {
                        storageName = pool.Name;
                    }
                    else
                    {
                        this.ThrowArgumentNullException(STORAGEPROFILE);
                    }
                }

                // The transaction has already been disposed here, so the provider call runs
                // outside it.
                base.Operation = OperationFactory.SetIOPSToStoragePool(profile);
                if (base.Operation == null)
                {
                    Logger(DLevel.DEBUG, "SetIOPSToStoragePool is not supported.");
                    // A missing operation counts as success here: no exception is raised and no
                    // status is posted.
                    return;
                }
                var po = new ProviderOperation(this);
                po.InvokeOperation(base.Operation);
            }
            catch (Exception e)
            {
                // storageName is still null if the failure came before the pool was read, so the
                // message then shows an empty pool name.
                this.Logger(DLevel.ERROR, String.Format(ZenvoNor.ActionSequence.Resource.ModifyStoragePool_IOPS_Fail, storageName, e.Message),new Object[]{});
                string msg = String.Format(ZenvoNor.ActionSequence.Resource.ModifyStoragePool_IOPS_Fail, storageName, e.Message);
                this.StatusDescriptionWithLevel(this, new ZenvoNor.MessageEventArgs(msg, EventHistoryLevel.ERROR, this.Progress));
                throw;
            }
        }
    }
}
