/*
 * Deletes a managed disk array as one step of an action sequence. The constructor registers the
 * single "diskArray" parameter, its description, a write lock keyed on that parameter, and event
 * numbers 3100 to 3103. Invoke checks the parameter and rereads the array from the data store by
 * its identifier. It then asks OperationFactory for a remove operation and runs it through
 * ProviderOperation. Exceptions from the factory or the provider are logged by type name and
 * message, then rethrown unchanged.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// 管理対象のDiskArrayを削除します
    /// </summary>
    [Accessible]
    public class DeleteDiskArray : PartBase
    {
        /// <summary>
        /// DiskArray
        /// </summary>
        private const string DISKARRAY = "diskArray";

        /// <summary>
        /// Initializes a new instance of the DeleteDiskArray class.
        /// </summary>
        public DeleteDiskArray()
        {
            this.PartsDescription = Resource.DeleteDiskArray_PartsDescription;
            this.PartsParamsDescription.Add(DISKARRAY, new PartBase.ParamsDescription(Resource.DeleteDiskArray_ParamDescription_DiskArray));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DISKARRAY, typeof(DiskArray)));
            // The lock is keyed by parameter name, so the array passed in as "diskArray" is
            // write-locked before Invoke runs.
            this.LockTarget.AddLockTargetKey(DISKARRAY, LockAction.Write, true);

            this.EventStart = 3100;
            this.EventEnd = 3101;
            this.EventCancel = 3102;
            this.EventError = 3103;
        }

        /// <summary>
        /// DiskArrayを削除します。
        /// </summary>
        public override void Invoke()
        {
            DiskArray diskArray = this.PartsParams[DISKARRAY] as DiskArray;
            if (diskArray == null)
            {
                this.ThrowArgumentNullException(DISKARRAY);
            }

            // Only the identifier of the passed object is used, so the operation works on the
            // stored record; a record missing from the store ends the part with a fail-status
            // error instead of a null reference.
            diskArray = DataAccess.DiskArray.Read(diskArray.Identifier);
            if (diskArray == null)
            {
                this.ThrowFailStatusException(Resource.DataRead_InformationNotFound, new object[] { DISKARRAY });
            }

            try
            {
                this.Operation = OperationFactory.RemoveDiskArray(diskArray);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                throw;
            }

            // A null operation means the factory offers no remove operation for this array, and it
            // is reported as not supported.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.DeleteDiskArray_NotSupport);
            }

            try
            {
                /* ProviderCommonの機能を使用して、Providerをコールする */
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                throw;
            }
        }
    }
}
